using System;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    /// <summary>
    /// Position of a signal on a module: slot, pin number on the slot and port type. Equal by value.
    /// </summary>
    [Serializable]
    public struct SignalPosition
    {
        private readonly uint slot;
        private readonly uint slotPinNumber;
        private readonly string portType;

        public SignalPosition(uint slot, uint slotPinNumber, string portType)
        {
            this.slot = slot;
            this.slotPinNumber = slotPinNumber;
            this.portType = portType;
        }

        public uint Slot => slot;

        public uint SlotPinNumber => slotPinNumber;

        public string PortType => portType;

        public override bool Equals(object obj)
        {
            return obj is SignalPosition other && slot == other.slot && slotPinNumber == other.slotPinNumber
                   && portType == other.portType;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(slot, slotPinNumber, portType);
        }
    }
}
