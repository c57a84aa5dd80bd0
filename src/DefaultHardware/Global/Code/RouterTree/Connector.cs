using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using torneTec.HostCoreServer.HWSystem.Frame.Builder;
using torneTec.HostCoreServer.HWSystem.Frame.Plugins;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    /// <summary>
    /// Serializable, but the pin table is marked NonSerialized, so pins are not part of the
    /// serialized state. Each pin is keyed by its position.
    /// </summary>
    [Serializable]
    public class Connector : HardwareObject, IConnector, IConnectorPinCreator
    {
        /// <summary>
        /// Keyed by pin position, so a connector holds at most one pin per position.
        /// </summary>
        [NonSerialized] private Dictionary<IPinPosition, IConnectorPin> completePins = new Dictionary<IPinPosition, IConnectorPin>();

        /// <summary>
        /// Initializes a new instance of the <see cref="Connector"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="pos">The POS.</param>
        public Connector(string name, ModulePosition pos, INode data, Topology topology) : base(name, pos, data, topology)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Connector"/> class.
        /// </summary>
        /// <param name="memento">The memento.</param>
        /// <param name="topology">The topology.</param>
        internal Connector(IHWMemento memento, Topology topology)
            : base(memento, topology)
        {
        }

        #region IConnector Members

        public IList<IConnectorPin> Pins
        {
            // Returns a new list on each call, so callers can add or remove entries without
            // changing the connector's pins.
            get { return new List<IConnectorPin>(completePins.Values); }
        }

        /// <summary>
        /// Gets all signals which can be connected.
        /// </summary>
        /// <returns>A collection of the type <see cref="ISignal"/>.</returns>
        /// <remarks>They are grouped by there types (e.g. ADC signals will be grouped together).</remarks>
        public override ICollection<ISignal> SignalPins
        {
            get
            {
                // Snapshot array sized to the current pin count; adding pins later does not change
                // an array already returned.
                var arr = new ISignal[completePins.Values.Count];
                var i = 0;
                foreach (var item in completePins.Values)
                {
                    arr[i] = item;
                    i++;
                }
                return arr;

            }
        }

        /// <summary>
        /// Adds the signal.
        /// </summary>
        /// <param name="signal">The signal.</param>
        public void AddSignal(IConnectorPin signal)
        {
            // Dictionary.Add throws ArgumentException when a pin already sits at that position.
            // The position-based overloads return the existing pin instead.
            completePins.Add(signal.Pin, signal);
        }

        /// <summary>
        /// Adds a signal with the specified <paramref name="position"/> and a name;
        /// </summary>
        /// <param name="position">The <see cref="SignalPosition"/></param>
        /// <returns>The new <see cref="IConnectorPin"/></returns>
        public IConnectorPin AddSignal(SignalPosition position)
        {
            return AddSignal(position, null);
        }


        /// <summary>
        /// Adds a signals with the specified <paramref name="position"/> and a name and various inventory informations.
        /// </summary>
        /// <param name="position">The <see cref="SignalPosition"/></param>
        /// <param name="inventoryData">A name-value collection containing inventory informations</param>
        /// <returns>The new <see cref="IConnectorPin"/></returns>
        public IConnectorPin AddSignal(SignalPosition position, IDictionary<string, object> inventoryData)
        {
            return AddSignal("", position, inventoryData);
        }

        /// <summary>
        /// If a pin already exists at the position, that pin is returned and the new name and
        /// inventory data are dropped. Only the first pin added at a position is kept.
        /// </summary>
        public IConnectorPin AddSignal(string name, SignalPosition position, IDictionary<string, object> inventoryData)
        {
            var pin = new ConnectorPin(this, name, position, inventoryData);
            if (completePins.ContainsKey(pin.Pin))
            {
                return completePins[pin.Pin];
            }
            else
            {
                completePins.Add(pin.Pin, pin);
            }
            return pin;
        }

        /// <summary>
        /// Adds the specified <paramref name="position"/> and a name.
        /// </summary>
        /// <param name="name">The name of the signal.</param>
        /// <param name="position">The <see cref="SignalPosition"/></param>
        /// <returns>The new <see cref="IConnectorPin"/></returns>
        public IConnectorPin AddSignal(string name, SignalPosition position)
        {
            return AddSignal(name, position, null);
        }

        /// <summary>
        /// Clones the specified position.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <returns>The Hardware Object.</returns>
        public override IHardwareObject Clone(ModulePosition position, ITopology topology)
        {
            var properties = CloneProperties();
            var con = new Connector(new HWMemento(InternalName, DeviceType, position, InventoryData, properties), (Topology)topology);
            // Each pin is recreated on the clone with its name, position and a fresh copy of its
            // inventory entries, so the two connectors share no inventory dictionary. The foreach
            // cast throws InvalidCastException for any pin that is not a ConnectorPin.
            foreach (ConnectorPin pin in completePins.Values)
            {
                var inventory = new Dictionary<string, object>();
                foreach (var entry in pin)
                {
                    inventory.Add(entry.Key, entry.Value);
                }
                con.AddSignal(new ConnectorPin(con, pin.Name, pin.Pin, inventory));
            }
            return con;
        }

        /// <summary>
        /// Gets the connector pin creator.
        /// </summary>
        public IConnectorPinCreator GetConnectorPinCreator()
        {
            return this;
        }

        /// <summary>
        /// Gets the signal for the specified <paramref name="position"/>.
        /// </summary>
        /// <param name="position">The signal position.</param>
        /// <returns>The signal which is connected at the given <paramref name="position"/>.</returns>
        public override ISignal GetSignal(IPinPosition position)
        {
            // Returns null when no pin is stored at the position.
            completePins.TryGetValue(position, out IConnectorPin ip);
            return ip;
        }

        public override ISignal GetSignal(SignalPosition position)
        {
            // The lookup key is a PinInfo built for this connector. A pin is found only when this
            // key equals the key its ConnectorPin stored.
            completePins.TryGetValue(new PinInfo(this, position), out IConnectorPin ip);
            return ip;
        }

        #endregion

        /// <remarks>Use this method only if you know what you are doing.
        /// After calling the HWConfiguration object must be serialized or the SystemTopology will get out of sync.
        /// </remarks>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Collections.Generic.List`1.Remove(!0)")]
        public void Clear()
        {
            // Each peer's links are cleared before the pin's own list, because the pin's Connected
            // list is what leads to the peers. Clearing it first would leave nothing to walk.
            foreach (IInternalSignal signal in completePins.Values)
            {
                foreach (ISignal connectedSignal in signal.Connected)
                {
                    ((IInternalSignal)connectedSignal).ClearConnected();
                }
                signal.ClearConnected();
            }
            completePins.Clear();
        }
    }
}
