using System;
using System.Collections.Generic;
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem.Frame.Builder
{
    /// <summary>
    /// Class for building a <see cref="Topology"/>.
    /// Contains methods for creating elements, finalizing the build process, and getting instances.
    /// </summary>
    public class TopologyBuilder : ITopologyBuilder
    {
        #region FIELD

        /// <summary>
        /// <see cref="Topology"/> property field.
        /// </summary>
        private Topology topology;

        /// <summary>
        /// The system that will be used to build the topology.
        /// </summary>
        private string system = "";

        #endregion

        /// <summary>
        /// Raised when the underlying <see cref="Topology"/> has been modified. [Not Supported Yet, Reserved for future support.]
        /// </summary>
        public event EventHandler? TopologyModified;

        #region METHODS

        /// <summary>
        /// Creates a <see cref="IBoard"/> instance.
        /// </summary>
        /// <param name="name">Device name.</param>
        /// <param name="position">Device position in the topology.</param>
        /// <param name="data">The <see cref="INode"/> properties of the device.</param>
        /// <returns>A <see cref="IBoard"/> instance.</returns>
        public IBoard CreateBoard(string name, ModulePosition position, INode data)
        {
            // Elements are handed whatever topology the builder holds at call time, which is null
            // until CreateTopology or SetTopology has run.
            return new Board(name, position, data, topology);
        }

        /// <summary>
        /// Creates a <see cref="IBoard"/> instance.
        /// </summary>
        /// <param name="name">Device name.</param>
        /// <param name="position">Device position in the topology.</param>
        /// <param name="data">The <see cref="INode"/> properties of the device.</param>
        /// <param name="inventoryData">The inventory data of the device.</param>
        /// <returns>A <see cref="IBoard"/> instance.</returns>
        public IBoard CreateBoard(string name, ModulePosition position, INode data, IDictionary<string, object> inventoryData)
        {
            return new Board(name, position, data, topology, inventoryData);
        }

        /// <summary>
        /// Creates a <see cref="IConnector"/> instance.
        /// </summary>
        /// <param name="name">Device name.</param>
        /// <param name="position">Device position in the topology.</param>
        /// <param name="properties">The <see cref="INode"/> properties of the device.</param>
        /// <returns>A <see cref="IConnector"/> instance.</returns>
        public IConnector CreateConnector(string name, ModulePosition position, INode properties)
        {
            // The current system type is copied into the memento here, so a later SetSystemType
            // call does not change connectors that already exist.
            return new Connector(new HWMemento(name, this.system, position, null, properties), topology);
        }

        /// <summary>
        /// Creates a <see cref="IHWModule"/> instance.
        /// </summary>
        /// <param name="name">Device name.</param>
        /// <param name="data">The <see cref="INode"/> properties of the device.</param>
        /// <param name="position">Device position in the topology.</param>
        /// <param name="inventoryData">The inventory data of the device.</param>
        /// <returns>The <see cref="IHWModule"/> instance created.</returns>
        public IHWModule CreateHWModule(string name, INode data, ModulePosition position
            , IDictionary<string, object> inventoryData)
        {
            return new HWModule(name, position, data, topology, inventoryData);
        }

        /// <summary>
        /// Creates a <see cref="IHWModule"/> instance.
        /// </summary>
        /// <param name="name">Device name.</param>
        /// <param name="data">The <see cref="INode"/> properties of the device.</param>
        /// <param name="position">Device position in the topology.</param>
        /// <returns>The <see cref="IHWModule"/> instance created.</returns>
        public IHWModule CreateHWModule(string name, INode data, ModulePosition position)
        {
            // An empty dictionary with capacity 0 keeps HWModule's inventory non-null when the
            // caller has no inventory data.
            return this.CreateHWModule(name, data, position
                , new Dictionary<string, object>(0));
        }

        /// <summary>
        /// Creates a <see cref="IHardwareObject"/> instance.
        /// </summary>
        /// <param name="name">Device name.</param>
        /// <param name="position">Device position in the topology.</param>
        /// <param name="data">The <see cref="INode"/> properties of the device.</param>
        /// <returns>A <see cref="IHardwareObject"/> instance.</returns>
        public IHardwareObject CreateHardwareObject(string name, ModulePosition position, INode data)
        {
            return new HardwareObject(new HWMemento(name, this.system, position, null, data), topology);
        }

        /// <summary>
        /// Creates a <see cref="IHardwareObject"/> instance.
        /// </summary>
        /// <param name="name">Device name.</param>
        /// <param name="position">Device position in the topology.</param>
        /// <param name="data">The <see cref="INode"/> properties of the device.</param>
        /// <param name="inventoryData">The inventory data of the device.</param>
        /// <returns>A <see cref="IHardwareObject"/> instance.</returns>
        public IHardwareObject CreateHardwareObject(string name, ModulePosition position, INode data, IDictionary<string, object> inventoryData)
        {
            return new HardwareObject(name, position, data, topology, inventoryData);
        }

        /// <summary>
        /// Creates a <see cref="IHardwareObject"/> instance.
        /// </summary>
        /// <param name="memento">Device itself.</param>
        /// <returns>A <see cref="IHardwareObject"/> instance.</returns>
        public IHardwareObject CreateHardwareObject(IHWMemento memento)
        {
            IHardwareObject res;

            // ModuleType is compared case-sensitively against fixed tags. Any other value,
            // including a differently cased one, falls to the default branch and yields a plain
            // HardwareObject.
            switch (memento.ModulePosition.ModuleType)
            {
                case "PS":
                case "SC":
                case "TRX":
                    res = new HWModule(memento, topology);
                    break;
                case "IONode":
                    // An "IONode" position requires the memento to implement IIONodeMemento; any
                    // other memento type makes this cast throw InvalidCastException.
                    res = new ComputationNode((IIONodeMemento)memento, topology);
                    break;
                case "CON":
                    res = new Connector(memento, topology);
                    break;
                default:
                    res = new HardwareObject(memento, topology);
                    break;
            }

            return res;
        }

        /// <summary>
        /// Creates a <see cref="IIONode"/> instance.
        /// </summary>
        /// <param name="name">Device name.</param>
        /// <param name="position">Device position in the topology.</param>
        /// <param name="data">The <see cref="INode"/> properties of the device.</param>
        /// <returns>A <see cref="IIONode"/> instance.</returns>
        public IIONode CreateIONode(string name, ModulePosition position, INode data)
        {
            // The null-forgiving operator only silences the nullable warning; the memento receives
            // a null inventory, while CreateHWModule without inventory passes an empty dictionary.
            return this.CreateIONode(name, position, data, null!);
        }

        /// <summary>
        /// Creates a <see cref="IIONode"/> instance.
        /// </summary>
        /// <param name="name">Device name.</param>
        /// <param name="position">Device position in the topology.</param>
        /// <param name="data">The <see cref="INode"/> properties of the device.</param>
        /// <param name="inventoryData">The inventory data of the device.</param>
        /// <returns>A <see cref="IIONode"/> instance.</returns>
        public IIONode CreateIONode(string name, ModulePosition position, INode data
            , IDictionary<string, object> inventoryData)
        {
            // The system type is fixed into the IO node memento at creation, just as it is for
            // connectors and memento-based hardware objects.
            return new ComputationNode(new IONodeMemento(name, this.system, position, inventoryData, data, null, 0), topology);
        }

        /// <summary>
        /// Creates a <see cref="IRack"/> instance.
        /// </summary>
        /// <param name="name">Device name.</param>
        /// <param name="position">Device position in the topology.</param>
        /// <param name="data">The <see cref="INode"/> properties of the device.</param>
        /// <returns>A <see cref="IRack"/> instance.</returns>
        public IRack CreateRack(string name, ModulePosition position, INode data)
        {
            return new Rack(name, position, data, topology);
        }

        /// <summary>
        /// Creates a <see cref="Topology"/> instance.
        /// </summary>
        /// <param name="name">Topology name.</param>
        /// <returns>A <see cref="Topology"/> instance.</returns>
        public ITopology CreateTopology(string name)
        {
            // create null-bare <see cref="Topology"/> instance
            this.topology = new Topology(name, new ModulePosition(1, 0, 0, 0, 0, 0, "System"), null);
            // DeviceName takes the system type set so far; if SetSystemType runs later, it updates
            // this value through the guarded branch there.
            this.topology.DeviceName = this.system;

            ((IRunTask)this.topology).Run("Init.InitModule");
            // Only this overload runs the init task, after DeviceName is set. The topology gets a
            // fixed position with the tag "System" and no properties.
            return this.topology;
        }

        /// <summary>
        /// Creates a <see cref="Topology"/> instance.
        /// </summary>
        /// <param name="name">Topology name.</param>
        /// <param name="position">Topology position in the topology.</param>
        /// <returns>A <see cref="Topology"/> instance.</returns>
        public ITopology CreateTopology(string name, ModulePosition position)
        {
            // This delegates to the three-argument overload with null properties, so the init task
            // is not run here either.
            return CreateTopology(name, position, null!);
        }

        /// <summary>
        /// Returns a <see cref="IDeserializer"/> instance.
        /// </summary>
        /// <param name="type">The system type to deserialize.</param>
        /// <returns>A <see cref="IDeserializer"/> instance.</returns>
        public IDeserializer GetDeserializer(string type)
        {
            // The lookup goes through the static CreatorFactory and uses neither the builder's
            // system type nor its topology.
            return CreatorFactory.GetSerializer.GetDeserializer(type);
        }

        /// <summary>
        /// Returns a <see cref="INodeCreator"/> instance.
        /// </summary>
        /// <param name="type">The system type to create.</param>
        /// <returns>A <see cref="INodeCreator"/> instance.</returns>
        public Frame.Builder.INodeCreator GetNodeCreator(string type)
        {
            // The type argument is passed to the factory as given; the builder's stored system
            // type is not used.
            return CreatorFactory.GetNodeCreator.GetNodeCreator(type);
        }

        /// <summary>
        /// Remove device from a particular module position.
        /// </summary>
        /// <param name="position">The position to remove.</param>
        public void Remove(ModulePosition position)
        {
            // A topology must already be created or set; with a null field this call throws
            // NullReferenceException.
            this.topology.Remove(position);
        }

        /// <summary>
        /// Sets the system type used to create the <see cref="Topology"/> instance.
        /// </summary>
        /// <param name="system">The system type.</param>
        public void SetSystemType(string system)
        {
            this.system = system;
            // The system type may be set before any topology exists; in that case it is applied
            // when CreateTopology runs.
            if (this.topology != null)
            {
                this.topology.DeviceName = system;
            }
        }

        /// <summary>
        /// Sets the <see cref="Topology"/> underlying.
        /// </summary>
        /// <param name="topology">The <see cref="Topology"/> instance.</param>
        public void SetTopology(ITopology topology)
        {
            // Only the concrete Topology class is accepted; any other ITopology implementation
            // makes this cast throw InvalidCastException. A null reference passes and clears the
            // builder's topology.
            this.topology = (Topology)topology;
        }

        #endregion

        #region Overloads

        /// <summary>
        /// Creates a <see cref="Topology"/> instance.
        /// </summary>
        /// <param name="name">Topology name.</param>
        /// <param name="position">Topology position in the topology.</param>
        /// <param name="properties">The <see cref="INode"/> properties of the topology.</param>
        /// <returns>A <see cref="Topology"/> instance.</returns>
        public ITopology CreateTopology(string name, ModulePosition position, INode properties)
        {
            // create null-bare <see cref="Topology"/> instance
            this.topology = new Topology(name, position, properties);
            // Unlike the name-only overload, this path keeps the caller's position and properties
            // and does not run the "Init.InitModule" task.
            this.topology.DeviceName = this.system;
            return this.topology;
        }

        #endregion

        /// <summary>
        /// The underlying <see cref="Topology"/>, null by default.
        /// </summary>
        public ITopology Topology => this.topology;
    }
}
