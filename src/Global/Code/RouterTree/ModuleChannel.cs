/*
 * Represents one numbered channel of a module block. The constructor adds a "Channel N" node under
 * the block's configuration data, stamps it with the block's slot and layer, and keeps the block
 * as its parent. Ports are registered through AddHWConfigSignal, which adds them to the channel's
 * own list and also passes them to the block. Public readers take a per-channel lock; ConfigPorts
 * returns an array copy, while ModulePorts returns the internal list itself.
 */
using System;
using System.Collections.Generic;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    public class ModuleChannel : IModuleChannel
    {
        private readonly uint channelNo;
        private INode data;
        private ModuleBlock parent;
        private readonly uint relativeSlot;
        private ModulePortList<ModulePort> innerPorts = new ModulePortList<ModulePort>();
        private readonly object syncRoot = new object();

        internal ModuleChannel(ModuleBlock parent, uint channelNr, uint relativeSlot)
        {
            this.parent = parent;
            channelNo = channelNr;
            this.relativeSlot = relativeSlot;
            // For example, channel number 2 produces a child node named "Channel 2" under the
            // block's configuration node.
            data = parent.ConfigData.AddNode("Channel " + channelNo.ToString());
            data.AddValue("Slot", parent.ModulePosition.Slot);
            data.AddValue("Layer", parent.ModulePosition.Layer);
            AddDataModelEvents(parent);
        }

        #region IModuleChannel Members

        public uint ChannelNo
        {
            get
            {
                lock (syncRoot)
                {
                    return channelNo;
                }
            }
        }


        public INode ConfigData
        {
            get
            {
                lock (syncRoot)
                {
                    return data;
                }
            }
        }


        public ICollection<IModulePort> ConfigPorts
        {
            get
            {
                lock (syncRoot)
                {
                    return innerPorts.ToArray();
                }
            }
        }


        public IList<IModulePort> ModulePorts
        {
            get
            {
                lock (syncRoot)
                {
                    // Returns the backing list, so callers can change the channel's ports outside
                    // the lock and without the block being told.
                    return innerPorts;
                }
            }
        }


        public string Name
        {
            get
            {
                lock (syncRoot)
                {
                    // Reads a nested path below the channel node; the constructor never writes it,
                    // so the result stays empty until a value is stored at that path.
                    if (ConfigData.TryGetValue(@"Configuration\GlobalConfiguration\Name", out IValue value))
                    {
                        return (string)value.Value;
                    }
                    else
                    {
                        return "";
                    }
                }
            }
        }

        public uint RelativeSlot
        {
            get
            {
                lock (syncRoot)
                {
                    return relativeSlot;
                }
            }
        }
        #endregion

        /// <summary>
        /// Adding the port to both the channel and the parent block keeps the two port sets in
        /// step; no lock is taken here.
        /// </summary>
        internal void AddHWConfigSignal(ModulePort signal)
        {
            innerPorts.Add(signal);
            parent.AddChannelPort(signal);
        }


        private void AddDataModelEvents(ModuleBlock parent)
        {
        }
    }

    /// <summary>
    /// Stores IModuleChannel items whatever T is; T only has to be ModuleChannel or a type derived
    /// from it.
    /// </summary>
    [Serializable]
    internal class ModuleChannelList<T> : List<IModuleChannel> where T : ModuleChannel
    {
    }
}
