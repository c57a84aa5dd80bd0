using System;
using System.Collections.Generic;
using torneTec.HostCoreServer.HWSystem.Frame.Builder;
using torneTec.HostCoreServer.HWSystem.Frame.Plugins;
using torneTec.HostCoreServer.HWSystem.Log;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    /// <summary>Base implementation of a hardware board.</summary>
    [Serializable]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class Board : HardwareObject, IBoard
    {
        private Connector[] connectors = new Connector[0];

        private ComputationNode[] mcModules = new ComputationNode[0];
        [NonSerialized]
        private HWModule[] scModules = new HWModule[0];

        /// <summary>Initializes a new instance of the Board class.</summary>
        /// <param name="name"></param>
        /// <param name="pos"></param>
        /// <param name="dmData"></param>
        /// <param name="topology"></param>
        public Board(string name, ModulePosition pos, INode dmData, Topology topology) : this(name, pos, dmData,
            topology, new Dictionary<string, object>(0))
        {
        }

        /// <summary>Initializes a new instance of the Board class.</summary>
        /// <param name="name"></param>
        /// <param name="pos"></param>
        /// <param name="dmData"></param>
        /// <param name="topology"></param>
        /// <param name="inventoryData"></param>
        public Board(string name, ModulePosition pos, INode dmData, Topology topology,
            IDictionary<string, object> inventoryData) : base(name, pos, dmData, topology, inventoryData)
        {
        }
    }
}
