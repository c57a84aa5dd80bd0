/*
 * Builds the configuration view of one HWModule. The constructor takes the module's position,
 * properties and inventory data and creates a fresh data node. It then builds ports for the
 * module-specific signals and a channel with its own ports for each hardware channel. Finally it
 * loads the plugin tasks for the position and runs four Init tasks, logging any failures. Run
 * looks up a task by its full name and skips Init tasks that already ran. It adds this block as
 * ConfigurationElement and wraps execution in CyclicTaskExecutor.PreExecute and PostRun. Ports are
 * also indexed by SignalPosition for lookup.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using torneTec.HostCoreServer.HWSystem.Frame.Plugins;
using torneTec.HostCoreServer.HWSystem.Log;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    public class ModuleBlock : IModuleConfiguration, ICoreGeneralConfigBlock, IRunTask
    {
        private ConfigurationUpdateOnTopology configurationDependsOnTopology;
        private INode data;
        private IDictionary<string, object> inventoryData;
        private readonly ModulePosition mPos;
        private readonly HWModule hwModule;
        private ICollection<ITask> tasks;
        private INode topologyData;

        /// <summary>
        /// Index of module ports and, through AddChannelPort, channel ports. Dictionary.Add throws
        /// if two ports share a SignalPosition.
        /// </summary>
        private readonly Dictionary<SignalPosition, ModulePort> allModulePorts = new Dictionary<SignalPosition, ModulePort>();
        private readonly ILogger logger = LoggerFactory.GetLogger(typeof(ModuleBlock));
        /// <summary>
        /// Only the module-level ports, in creation order. Channel ports are not kept here.
        /// </summary>
        private readonly ModulePortList<ModulePort> moduleSpecific = new ModulePortList<ModulePort>();
        private readonly ModuleChannelList<ModuleChannel> subBlocks = new ModuleChannelList<ModuleChannel>();
        private readonly object syncRoot = new object();

        /// <summary>
        /// Stores already run commands as a fail-safe against stackoverflow error if e.g. Init.Name calls Read.Parameter and vice versa
        /// </summary>
        List<string> executedTasks = new List<string>();

        /// <summary>
        /// Ports and channels are created before the tasks are loaded, so they already exist when
        /// the Init tasks run. InitStructure is called with a null topology, so no HardwareAccess
        /// entry is passed and HardwareObject is null.
        /// </summary>
        internal ModuleBlock(HWModule hwObject)
        {
            mPos = hwObject.ModulePosition;
            hwModule = hwObject;
            topologyData = hwObject.Properties;
            inventoryData = hwObject.InventoryData;
            data = Topology.NodeCreator.CreateNode(hwObject.DefaultName);
            CreateModuleRelatedPorts(hwObject);
            CreateConfigChannels(hwObject);
            tasks = CreatorFactory.GetPluginCreator.GetPluginLoader("RapidPro").GetPlugin(ModulePosition);
            var tasksNames = new[] { "Init.DefaultConfiguration", "Init.Configuration", "Init.TranslatorDomain" , "Init.TranslatorDomain.Configuration"};
            foreach (var task in tasksNames)
            {
                // Each Init task gets its own try block. One failing task is logged and does not
                // stop the remaining ones or the constructor.
                try
                {
                    InitStructure(task, null);
                }
                catch (Exception ex)
                {
                    Logger.Error("Error while executing task " + task, ex);
                }
            }
        }

        #region IModuleConfiguration Members 
        /// <summary>
        /// List of all Module and Channel Ports
        /// </summary>
        /// <value>Return Module ports and Channel ports</value>
        public IList<IModulePort> AllModulePorts
        {
            get
            {
                // Copies the values into a new list, so callers can change the result without
                // touching the index.
                var ports = new ModulePort[allModulePorts.Values.Count];
                allModulePorts.Values.CopyTo(ports, 0);
                IModulePort[] retVal = ports;
                return new List<IModulePort>(retVal);
            }
        }

        public IList<IModuleChannel> Channels
        {
            get
            {
                // Returns the live channel list rather than a copy, unlike AllModulePorts.
                return subBlocks;
            }
        }

       /// <summary>
       /// The data node which contains all configuration data
       /// </summary>
       /// initialized in the constructor
        public INode ConfigData
        {
            get
            {
               return data;
            }
        }

        public IHWObjectConfiguration ConfigurableBlock
        {
            get { return this; }
        }

        public IList<IModulePort> ModulePorts
        {
            get { return moduleSpecific; }
        }

        /// <summary>
        /// The module position contains the absolut position, typ, rack etc... of the module. 
        /// </summary>
        /// 
        public ModulePosition ModulePosition
        {
            [DebuggerStepThrough]
            get { return mPos; }
        }


        public string ModuleType
        {
            [DebuggerStepThrough]
            get { return mPos.ModuleType; }
        }

        public string Name
        {
            get
            {
                return data.Name;
            }
        }

        /// <summary>
        /// stores all creator /database releated information about the module
        /// </summary>
        public INode Properties
        {
            get
            {
                return topologyData;
            }
        }

        #endregion

        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }
            var block = obj as ModuleBlock;
            if (block == null)
            {
                return false;
            }
            // Equality depends only on module position, which matches GetHashCode being derived
            // from mPos.
            return mPos == block.mPos;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return inventoryData.GetEnumerator();
        }

        public override int GetHashCode()
        {
            return mPos.GetHashCode();
        }


        /// <summary>
        /// Gets the inventory data with the corresponding <paramref name="name"/>
        /// </summary>
        /// <param name="name">Name of the requested inventory data. </param>
        /// <returns>Null references if it is not known.</returns>
        public object GetInventoryData(string name)
        {
            // Returns null when no entry with that name exists.
            inventoryData.TryGetValue(name, out object retVal);
            return retVal;
        }

        /// <summary>
        /// Gets the <see cref="IModulePort"/> at the specified <paramref name="position"/>
        /// </summary>
        public IModulePort GetModulePort(SignalPosition position)
        {
            allModulePorts.TryGetValue(position, out ModulePort modp);
            return modp;
        }

        /// <summary>
        /// Creates and gets the wizard tasks
        /// </summary>
        /// <param name="fullname">Name of the task. e.g. Init.Name</param>
        /// <returns>The ITask or null</returns>
        public ITask GetTask(string fullname)
        {
            // Linear search that returns the first task whose FullName matches exactly. Returns
            // null if no plugins were loaded or none match.
            if (tasks != null)
            {
                foreach (var task in tasks)
                {
                    if (task.FullName == fullname)
                    {
                        return task;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Initializes the structure of a defined workflow
        /// </summary>
        /// <param name="task">The workflow constraint</param>
        /// <param name="topology">The hardware topology</param>
        public void InitStructure(string task, IHardwareObject topology)
        {
            var dic = new Dictionary<string, object>();
            if (topology != null)
            {
                // A non-null topology must implement ITopologyGetter, or this cast throws
                // InvalidCastException.
                dic.Add("HardwareAccess", ((ITopologyGetter)topology).HWTopology.HardwareAccess);
            }

            // The HardwareObject key is added even when topology is null, so tasks always find the
            // key.
            dic.Add("HardwareObject", topology);
            dic.Add("ConfigurationElement", this);
            Run(task, dic);
        }

        /// <summary>
        /// Reads the configuration data from target
        /// </summary>
        public void ReadConfiguration()
        {
            Run("Read.Configuration");
        }


        public void Run(string task, IDictionary<string, object> parameters)
        {
            // Only names starting with "Init" are recorded, so Read and Write tasks can run any
            // number of times. The name is recorded before the lookup, so an Init task with no
            // plugin also counts as done. For example, if Init.Name triggers Read.Parameter, which
            // calls Init.Name again, the second call returns here.
            if(executedTasks.Contains(task))
            {
                return;
            }

            if(task.StartsWith("Init"))
                executedTasks.Add(task);
            
            var ITask = GetTask(task);
            if (ITask == null)
            {
                return;
            }

            // A null parameter set is replaced with an empty dictionary, so the ContainsKey check
            // below cannot throw.
            if (parameters == null)
            {
                parameters = new Dictionary<string, object>();
            }

            try
            {
                // A ConfigurationElement supplied by the caller, such as the one from
                // InitStructure, is kept and not overwritten.
                if (!parameters.ContainsKey("ConfigurationElement"))
                    parameters.Add("ConfigurationElement", this);
                // The task runs only if PreExecute accepts it. A refusal is logged as a warning
                // and not raised as an error.
                if(CyclicTaskExecutor.PreExecute(ITask, parameters))
                    ITask.Execute();
                else
                {
                    Logger.WarnFormat("Cannot execute task {0} for {1}", ITask.FullName, ModulePosition);
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // PostRun is called in the finally block, so it runs whether the task executed,
                // was refused or threw.
                CyclicTaskExecutor.PostRun(ITask);
            }
        }


        public void Run(string taskName)
        {
            Run(taskName, null);
        }


        public void Stop(string taskName)
        {
        }

        public override string ToString()
        {
            // Shows the data node name followed by layer and slot. For example, layer 2 and slot 5
            // give "name [2,5]".
            return data.Name + " [" + mPos.Layer.ToString() + "," + mPos.Slot.ToString() + "]";
        }

        /// <summary>
        /// Writes the configutation to the target
        /// </summary>
        public void WriteConfiguration()
        {
            Run("Write.Configuration");
        }

        #region ICoreConfigBlock Members
        bool ICoreGeneralConfigBlock.PluginMissing
        {
            get { return PluginIsMissing; }
        }

        #endregion


        internal HWModule HWModule
        {
            get { return hwModule; }
        }

        internal void AddChannelPort(ModulePort port)
        {
            // Adds the port only to the lookup index, not to ModulePorts, and throws on a
            // duplicate SignalPosition.
            allModulePorts.Add(port.SignalPosition, port);
        }

        internal IModuleChannel GetModuleChannel(int index)
        {
            // Channel numbers here are 1-based: index 1 returns the first channel, and 0 is out of
            // range.
            return subBlocks[index - 1];
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return inventoryData.GetEnumerator();
        }

        private bool ConfigurationDependsOnTopology
        {
            get { return configurationDependsOnTopology == ConfigurationUpdateOnTopology.Yes; }
        }

        private ILogger Logger
        {
            get { return logger; }
        }

        private bool PluginIsMissing
        {
            get
            {
                // Reports false unconditionally, so the PluginMissing flag exposed through the
                // interface is always false.
                return false;
            }
        }

        private void AddChannel(ModuleChannel channel)
        {
            subBlocks.Add(channel);
        }

        private void AddModulePort(ModulePort signal)
        {
            // A module-level port goes into both the ModulePorts list and the position index.
            moduleSpecific.Add(signal);
            allModulePorts.Add(signal.SignalPosition, signal);
        }

        private void CreateConfigChannels(HWModule module)
        {
            // A module without a channel collection simply gets no channels.
            if (module.Channels == null)
            {
                return;
            }
            foreach (HWChannel sc in module.Channels)
            {
                var channel = new ModuleChannel(this, sc.ChannelNo, sc.RelativeSlot);
                AddChannel(channel);
                CreateModulePorts(channel, sc);
            }
        }

        private void CreateModulePorts(ModuleChannel parent, HWChannel scChannel)
        {
            // Numbering restarts at 1 for every channel, so a channel with three signals gets
            // ports 1, 2 and 3. Each port is attached to its channel's data node.
            var createIndex = 1;
            foreach (HWSignal configSignal in scChannel.Signals)
            {
                var port = new ModulePort(this, configSignal, parent.ConfigData, createIndex);
                createIndex++;
                parent.AddHWConfigSignal(port);
            }
        }

        private void CreateModuleRelatedPorts(HWModule module)
        {
            // Module-level ports are numbered from 1 in signal order and attached to the block's
            // own data node.
            var createIndex = 1;
            foreach (HWSignal configSignal in module.ModuleSpecificSignals)
            {
                var port = new ModulePort(this, configSignal, data, createIndex);
                createIndex++;
                AddModulePort(port);
            }
        }
    }


    /// <threadsafety static="false" instance="true"/>
    public enum ConfigurationUpdateOnTopology
    {
        /// <summary>
        /// Values start at 1, so an unassigned field of this type holds 0, which matches none of
        /// the members.
        /// </summary>
        Yes = 1,
        No = 2,
        Undefined = 3
    }
}
