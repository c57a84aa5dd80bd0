/*
 * Carries a slot and a slot pin number so SignalComparer can serve as a predicate matching an
 * HWSignal whose SignalPosition has both the same slot and the same pin number.
 */
namespace torneTec.HostCoreServer.HWSystem.Frame
{
    internal struct FindSignalHelper
    {
        uint slot;
        uint slotPinNo;

        public FindSignalHelper(uint aSlot, uint slotPinNumber)
        {
            slot = aSlot;
            slotPinNo = slotPinNumber;
        }

        public bool SignalComparer(HWSignal sig)
        {
            if (slot == sig.SignalPosition.Slot)
            {
                return slotPinNo == sig.SignalPosition.SlotPinNumber;
            }
            else
            {
                return false;
            }
        }
    }
}
