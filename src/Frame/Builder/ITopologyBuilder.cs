/*
 * Declares how a topology is built element by element. The topology is created or set, then racks,
 * boards, connectors, modules, IO nodes and generic objects are created at module positions. An
 * object can also be rebuilt from a memento or removed by position, and deserializers and node
 * creators are handed out by type name.
 */
using System;
using System.Collections.Generic;

namespace torneTec.HostCoreServer.HWSystem.Frame.Builder
{
    /// <summary>Builds a topology and the elements in it.</summary>
    public interface ITopologyBuilder
    {
        event EventHandler TopologyModified;

        ITopology Topology { get; }

        void SetSystemType(string system);

        void SetTopology(ITopology topology);

        ITopology CreateTopology(string name);

        ITopology CreateTopology(string name, ModulePosition position);

        ITopology CreateTopology(string name, ModulePosition position, INode properties);

        IRack CreateRack(string name, ModulePosition position, INode data);

        IBoard CreateBoard(string name, ModulePosition position, INode data);

        IBoard CreateBoard(string name, ModulePosition position, INode data, IDictionary<string, object> inventoryData);

        IConnector CreateConnector(string name, ModulePosition position, INode properties);

        /// <summary>
        /// Takes the property node before the position, unlike the rack, board and connector
        /// methods.
        /// </summary>
        IHWModule CreateHWModule(string name, INode data, ModulePosition position);

        IHWModule CreateHWModule(string name, INode data, ModulePosition position, IDictionary<string, object> inventoryData);

        IHardwareObject CreateHardwareObject(string name, ModulePosition position, INode data);

        IHardwareObject CreateHardwareObject(string name, ModulePosition position, INode data, IDictionary<string, object> inventoryData);

        IHardwareObject CreateHardwareObject(IHWMemento memento);

        IIONode CreateIONode(string name, ModulePosition position, INode data);

        IIONode CreateIONode(string name, ModulePosition position, INode data, IDictionary<string, object> inventoryData);

        IDeserializer GetDeserializer(string type);

        /// <summary>
        /// Program asks for "DataModel" and builds every property node it passes to the Create
        /// methods with the returned creator.
        /// </summary>
        INodeCreator GetNodeCreator(string type);

        void Remove(ModulePosition position);
    }
}
