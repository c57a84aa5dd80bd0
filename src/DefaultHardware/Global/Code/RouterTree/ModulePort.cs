/*
 * Wraps one hardware signal of a module block as a port. The constructor copies the signal's
 * key/value entries into a private inventory dictionary and records the signal's slot position. It
 * also builds a property node named "Port N" with empty Name and Description values and attaches
 * it under a "ModulePorts" or "ConnectorPorts" child of the given parent node. GetHWSignals later
 * finds the live signal again by matching the stored slot and pin against the module's signal
 * list. Direction, GetInventoryData and enumeration read only the copied inventory. Name,
 * Properties and GetHWSignals take the lock; the other readers do not.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using torneTec.HostCoreServer.HWSystem.Frame.Plugins;
using torneTec.HostCoreServer.HWSystem.Log;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class ModulePort : IModulePort
    {
       
        private readonly ModuleBlock module;
        private INode data;
        private const string ModulePortsConst = "ModulePorts";
        private const string ConnectorPortConst = "ConnectorPorts";
        private const string Port = "Port ";
        /// <summary>
        /// Created with capacity one and filled with exactly one position by the constructor;
        /// SignalPosition reads index 0 and GetHWSignals iterates the list.
        /// </summary>
        private readonly List<SignalPosition> signalPosition = new List<SignalPosition>(1);
        /// <summary>
        /// Holds a copy of the signal's entries taken at construction; a signal with two entries
        /// under the same key makes the Dictionary add throw.
        /// </summary>
        private IDictionary<string, object> inventoryData = new Dictionary<string, object>();
        private readonly object syncRoot = new object();

        internal ModulePort(ModuleBlock module, HWSignal signal, INode parent, int portNo)
        {
            this.module = module;
            signalPosition.Add(signal.SignalPosition);
            foreach (var entry in signal)
            {
                inventoryData.Add(entry);
            }

            // The node must exist before AddPropertiesToParent attaches it to the parent; for
            // example, portNo 3 gives a node named "Port 3".
            CreatedataData(Port + portNo.ToString());
            AddPropertiesToParent(parent, signal.Type);
        }

        #region IModulePort Members


        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        public event EventHandler PortChanged;

        public string Name
        {
            get
            {
                lock (syncRoot)
                {
                    return data.Name;
                }
            }
        }

        public INode Properties
        {
            get
            {
                lock (syncRoot)
                {
                    return data;
                }
            }
        }

        public SignalPosition SignalPosition
        {
            get { return signalPosition[0]; }
        }

        public IHWSignal[] GetHWSignals()
        {
            lock (syncRoot)
            {
                var list = new List<IHWSignal>();
                foreach (var pos in signalPosition)
                {
                    var signal = GetHWSignal(pos);
                    if (signal != null)
                    {
                        list.Add(signal);
                    }
                }
                return list.ToArray();
            }
        }

        #endregion
        internal IModuleConfiguration Module
        {
            get { return module; }
        }

        internal string Description
        {
            get
            {
                // Falls back to an empty string when the key is absent, which matches the empty
                // value written at creation.
                if (data.TryGetValue("Description", out IValue val))
                {
                    return (string)val.Value;
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Builds a matcher from the stored slot and pin number and returns the first signal in the
        /// module's hardware list that it accepts, or null; GetHWSignals drops nulls, so an
        /// unmatched position simply adds nothing to its result.
        /// </summary>
        IHWSignal GetHWSignal(SignalPosition position)
        {
            var helper = new FindSignalHelper(position.Slot, position.SlotPinNumber);
            foreach (HWSignal signal in module.HWModule.Signals)
            {
                if (helper.SignalComparer(signal))
                {
                    return signal;
                }
            }
            return null;
        }

        private void CreatedataData(string name)
        {
            data = Topology.NodeCreator.CreateNode(name);
            data.AddValue("Name", "");
            data.AddValue("Description", "");
        }

        private void AddPropertiesToParent(INode parentData, string portType)
        {
            // Signals of type "Connector" go under "ConnectorPorts" and every other type goes
            // under "ModulePorts"; the group node is created on the parent for the first port of
            // that kind and reused by later ones.
            var path = ModulePortsConst;
            if (portType == "Connector")
            {
                path = ConnectorPortConst;
            }
            if (!parentData.TryGetNode(path, out INode node))
            {
                node = Topology.NodeCreator.CreateNode(path);
                parentData.Add(node);
            }
            node.Add(data);
        }


        public SignalDirection Direction
        {
            get
            {
                // A string entry must match a SignalDirection member name or Enum.Parse throws; a
                // missing or non-string entry yields Bidirectional.
                var value = GetInventoryData("Direction") as string;
                if (value != null)
                {
                    return (SignalDirection)Enum.Parse(typeof(SignalDirection), value);
                }
                return SignalDirection.Bidirectional;
            }
        }
        public string OwnType
        {
            get
            {
                // CreatedataData does not write SignalType, so this returns an empty string unless
                // the value is stored on the node elsewhere.
                if (data.TryGetValue("SignalType", out IValue val))
                {
                    return (string)val.Value;
                }
                return "";
            }
        }

        /// <summary>
        /// Gets the inventory data with the corresponding name
        /// </summary>
        /// <param name="name">Name of the requested inventory data.</param>
        /// <returns>Null references if it is not known.</returns>
        public object GetInventoryData(string name)
        {
            // Dictionary lookup with a null name throws ArgumentNullException rather than
            // returning null.
            inventoryData.TryGetValue(name, out var val);
            return val;
        }

        #region IEnumerable<KeyValuePair<string,object>> Members

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            // Enumerates the inventory copied from the signal, not the values on the property
            // node.
            return inventoryData.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return inventoryData.GetEnumerator();
        }

        #endregion
    }
}
