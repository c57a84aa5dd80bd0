/*
 * Represents a named connector pin: a StandardSignal on channel 0 whose Name and ToString come
 * from the name given at construction. The position arrives either as a SignalPosition, wrapped in
 * a PinInfo together with the parent, or as a ready IPinPosition.
 */
using System.Collections.Generic;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    public class ConnectorPin : StandardSignal, IConnectorPin
    {
        private string name = "";

        /// <summary>
        /// A fresh SignalPosition is built from the slot, pin number and port type of the given one
        /// before being wrapped.
        /// </summary>
        internal ConnectorPin(HardwareObject parent, string name, SignalPosition position, IDictionary<string, object> inventoryData)
            : base(new PinInfo(parent, new SignalPosition(position.Slot, position.SlotPinNumber, position.PortType)), 0, inventoryData)
        {
            this.name = name;

        }

        /// <summary>
        /// Uses an empty inventory dictionary when none is given.
        /// </summary>
        internal ConnectorPin(HardwareObject parent, string name, SignalPosition position)
            : this(parent, name, position, new Dictionary<string, object>())
        {
        }

        internal ConnectorPin(HardwareObject parent, string name, IPinPosition position, IDictionary<string, object> inventoryData)
            : base(position, 0, inventoryData)
        {
            this.name = name;
        }

        public override string Name
        {
            get { return this.name; }
        }

        public override string ToString()
        {

            // For example, the name X gives [X].
            return "[" + this.name + "]";
        }
    }
}
