/*
 * Holds the coordinates of a hardware object in read-only fields and compares them by value, so
 * equal positions work as dictionary keys and with ==. ToString prints the type, the dotted
 * coordinates and the DS number, adding the channel only when it is not zero.
 */
using System;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    /// <summary>
    /// Position of a hardware object in the system: system, rack, layer, board, slot, DS number and module type.
    /// Equal by value.
    /// </summary>
    [Serializable]
    public class ModulePosition
    {
        private readonly uint system;
        private readonly uint rack;
        private readonly uint layer;
        private readonly uint board;
        private readonly uint slot;
        private readonly uint dsNumber;
        private readonly string moduleType;
        /// <summary>
        /// Has no getter and is set only by the eight-argument constructor. It still takes part in
        /// equality, hash and ToString, so positions that differ only here are unequal.
        /// </summary>
        private readonly uint channelNo;

        /// <summary>
        /// Leaves the channel at 0, which ToString omits.
        /// </summary>
        public ModulePosition(uint system, uint rack, uint layer, uint board, uint slot, uint dsNumber, string moduleType)
            : this(system, rack, layer, board, slot, dsNumber, moduleType, 0)
        {
        }

        public ModulePosition(uint system, uint rack, uint layer, uint board, uint slot, uint dsNumber, string moduleType, uint channelNo)
        {
            this.system = system;
            this.rack = rack;
            this.layer = layer;
            this.board = board;
            this.slot = slot;
            this.dsNumber = dsNumber;
            this.moduleType = moduleType;
            this.channelNo = channelNo;
        }

        public uint System => system;

        public uint Rack => rack;

        public uint Layer => layer;

        public uint Board => board;

        public uint Slot => slot;

        public uint DSNumber => dsNumber;

        public string ModuleType => moduleType;

        public override bool Equals(object obj)
        {
            var other = obj as ModulePosition;
            return !ReferenceEquals(other, null) && system == other.system && rack == other.rack && layer == other.layer
                   && board == other.board && slot == other.slot && dsNumber == other.dsNumber
                   && moduleType == other.moduleType && channelNo == other.channelNo;
        }

        public override int GetHashCode()
        {
            // Combines the same eight fields that Equals compares.
            return HashCode.Combine(system, rack, layer, board, slot, dsNumber, moduleType, channelNo);
        }

        public static bool operator ==(ModulePosition x, ModulePosition y)
        {
            // Two nulls are equal and a null on one side alone is not; Equals is never called on
            // null.
            return ReferenceEquals(x, null) ? ReferenceEquals(y, null) : x.Equals(y);
        }

        public static bool operator !=(ModulePosition x, ModulePosition y)
        {
            return !(x == y);
        }

        public override string ToString()
        {
            // new ModulePosition(1, 1, 0, 0, 2, 1234, "SC") prints "SC 1.1.0.0.2 DS1234"; with
            // channel 3 the text ends in " Ch3".
            return string.Format("{0} {1}.{2}.{3}.{4}.{5} DS{6}", moduleType, system, rack, layer, board, slot, dsNumber)
                   + (channelNo != 0 ? " Ch" + channelNo : "");
        }
    }
}
