using System;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    /// <summary>
    /// Position of a pin: the position of the module that owns it and the signal's pin number and type.
    /// Equal by the fields that <see cref="PinPositionComparer"/> compares; the fixed flag is not part of it.
    /// </summary>
    [Serializable]
    public class PinInfo : IPinPosition
    {
        private readonly ModulePosition module;
        private readonly SignalPosition signal;
        private readonly bool isFixed;

        public PinInfo(IHardwareObject owner, SignalPosition signal)
            : this(owner.ModulePosition, signal)
        {
        }

        public PinInfo(ModulePosition module, SignalPosition signal)
            : this(module, signal, true)
        {
        }

        private PinInfo(ModulePosition module, SignalPosition signal, bool isFixed)
        {
            this.module = module;
            this.signal = signal;
            this.isFixed = isFixed;
        }

        public uint System => module.System;

        public uint Rack => module.Rack;

        public uint Layer => module.Layer;

        public uint Board => module.Board;

        public uint Slot => module.Slot;

        public string SlotType => module.ModuleType;

        public uint PinNumber => signal.SlotPinNumber;

        public string Type => signal.PortType;

        /// <summary>
        /// Returns a copy of <paramref name="position"/> with the given fixed flag.
        /// </summary>
        public static IPinPosition CopyWithNewFixed(IPinPosition position, bool isFixed)
        {
            var info = (PinInfo)position;
            return new PinInfo(info.module, info.signal, isFixed);
        }

        public override bool Equals(object obj)
        {
            var other = obj as IPinPosition;
            return other != null && new PinPositionComparer().Compare(this, other) == 0;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Type, PinNumber, Slot, Board, Layer, Rack, System);
        }
    }
}
