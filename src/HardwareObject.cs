using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using torneTec.HostCoreServer.HWSystem.Frame.Builder;
using torneTec.HostCoreServer.HWSystem.Frame.Plugins;
using torneTec.HostCoreServer.HWSystem.Log;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    /// <summary>Default implementation of a hardware object.</summary>
    [Serializable]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class HardwareObject
        : IHardwareObject,
            IHWSystemTreeItem,
            ITopologyGetter,
            IInventoryInfo,
            IEnumerable<KeyValuePair<string, object>>,
            IEnumerable,
            IUpdateInventory,
            IRunTask,
            IDataAdder,
            IHWObjectCloneable,
            IModuleId
    {
        private readonly object diagnosiSyncRoot = new object();

        private readonly IDictionary<string, object> inventoryData;
        private readonly ILogger logger = LoggerFactory.GetLogger(typeof(ModuleBlock));
        private readonly string name;
        private readonly object syncRoot = new object();
        private readonly ModulePosition position;
        private IHWObjectConfiguration configBlock;

        private const string deviceName = "RapidPro";
        private INode dmData;

        private bool initialized;
        private bool oldFirmware;
        private ICollection<ITask> tasks;

        private Topology topology;

        /// <summary>
        /// Initializes a new instance of the HardwareObject class.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="pos"></param>
        /// <param name="data"></param>
        /// <param name="topology"></param>
        public HardwareObject(string name, ModulePosition pos, INode data, Topology topology)
            : this(name, pos, data, topology, new Dictionary<string, object>(0))
        {
        }

        /// <summary>
        /// Initializes a new instance of the HardwareObject class.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="pos"></param>
        /// <param name="properties"></param>
        public HardwareObject(string name, ModulePosition pos, INode properties)
        {
            this.name = name;
            position = pos;
            dmData = properties;
            // A topology is only present here when this instance is itself a Topology; otherwise
            // it stays null and no registration happens below.
            topology = this as Topology;
            if (dmData == null)
            {
                dmData = Topology.NodeCreator.CreateNode(name);
            }

            // CreateTasks reads ModulePosition, so position must be assigned before this call in
            // every constructor.
            CreateTasks(deviceName);
            // CreateTasks always leaves a writable collection. When the plugin's collection is
            // writable it is kept by reference, so this Add goes into that same collection
            // instance.
            Tasks.Add(new ConfigCreationTask());
            CreatePropertiesIfNull();
            inventoryData = new Dictionary<string, object>(0);
            topology?.AddToTopology(this);
        }

        /// <summary>
        /// Initializes a new instance of the HardwareObject class.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="pos"></param>
        /// <param name="data"></param>
        /// <param name="topology"></param>
        /// <param name="inventoryData"></param>
        public HardwareObject(string name, ModulePosition pos, INode data, Topology topology,
            IDictionary<string, object> inventoryData)
        {
            position = pos;
            this.name = name;
            dmData = data;
            this.topology = topology;
            // The dictionary is kept by reference, so Add and Update also change the caller's
            // dictionary.
            this.inventoryData = inventoryData;
            CreateTasks(deviceName);
            Tasks.Add(new ConfigCreationTask());
            CreatePropertiesIfNull();
            if (topology != null)
            {
                this.topology.AddToTopology(this);
            }
        }

        /// <summary>
        /// Initializes a new instance of the HardwareObject class.
        /// </summary>
        /// <param name="memento"></param>
        /// <param name="topology"></param>
        public HardwareObject(IHWMemento memento, Topology topology)
        {
            position = memento.ModulePosition;
            name = memento.Name;
            dmData = memento.Properties;
            CreateTasks(deviceName);
            Tasks.Add(new ConfigCreationTask());
            CreatePropertiesIfNull();
            inventoryData = new Dictionary<string, object>();
            // Dictionary.Add throws ArgumentException if the memento yields the same key twice.
            foreach (var pair in memento)
            {
                inventoryData.Add(pair);
            }

            // The field is assigned before AddTopology, so AddTopology first removes this position
            // from that same topology and then adds the object again. A null topology leaves the
            // field null and skips registration.
            this.topology = topology;
            AddTopology(topology);
        }

        /// <summary>
        /// Returns the DS DeviceType.
        /// </summary>
        /// <result>The DS device type.</result>
        protected string DeviceType
        {
            [DebuggerStepThrough]
            get { return deviceName; }
            // The setter discards the value; the device type is always the constant.
            [DebuggerStepThrough]
            set { }
        }

        private ILogger Logger
        {
            [DebuggerStepThrough]
            get { return logger; }
        }

        internal IDictionary<string, object> InventoryData
        {
            [DebuggerStepThrough]
            get { return inventoryData; }
        }

        internal object DiagnosiSyncRoot => diagnosiSyncRoot;

        protected internal object SyncRoot => syncRoot;

        #region ITopologyGetter Members

        /// <summary>
        /// Returns the DS TreeItemType.
        /// </summary>
        /// <value></value>
        /// <result>The DS TreeItemType.</result>
        public string TreeItemType
        {
            [DebuggerStepThrough]
            get { return position.ModuleType; }
        }

        private CyclicTaskExecutor TaskExecutor
        {
            get
            {
                if (Topology != null)
                {
                    return Topology.TaskExecutor;
                }

                // Without a topology each read returns a new executor, so Run and Stop never share
                // executor state.
                return new CyclicTaskExecutor((Topology)null);
            }
        }

        internal string DefaultName => name;

        internal Topology Topology => topology;

        #endregion

        /// <summary>
        /// Checks whether the hardware object is configurable.
        /// </summary>
        /// <result>True, if the hardware object is configurable.</result>
        private bool IsConfigurable
        {
            get
            {
                var found = false;
                foreach (var task in Tasks)
                {
                    // Ordinal, case-sensitive comparison of full task names; any one of the two
                    // names is enough.
                    if (task.FullName == "Init.Configuration" || task.FullName == "Init.DefaultConfiguration")
                    {
                        found = true;
                        break;
                    }
                }

                return found;
            }
        }

        /// <summary>
        /// Adds an entry from the generic memento in which information of the generic inventory is available.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public void Add(string name, object value)
        {
            // An existing key is replaced instead of throwing, as in Update.
            if (inventoryData.ContainsKey(name))
            {
                inventoryData.Remove(name);
            }

            inventoryData.Add(name, value);
        }

        /// <summary>
        /// Returns the configuration element of the hardware object.
        /// </summary>
        /// <result>The configuration element of the hardware object.</result>
        public IHWObjectConfiguration ConfigElement
        {
            get
            {
                if (!initialized)
                {
                    InitConfig();
                }

                return configBlock;
            }
        }

        /// <summary>
        /// Visible in COM: Checks whether a firmware update is required for the hardware object.
        /// </summary>
        /// <result>True, if a firmware update is required for the hardware object.</result>
        public bool UpdateRequired
        {
            [DebuggerStepThrough]
            get { return oldFirmware; }
            [DebuggerStepThrough]
            internal set { oldFirmware = value; }
        }

        /// <summary>
        ///   Returns the DS Number of the board.
        /// </summary>
        /// <value>The DS Number of the hardware object in the DS system.</value>
        /// <result>The DS Number of the hardware object in the DS system.</result>
        public uint DSNumber
        {
            [DebuggerStepThrough]
            get { return position.DSNumber; }
        }

        /// <summary>
        ///   Exposes the board position of the hardware object within the hardware.
        /// </summary>
        /// <value>The position of the hardware object within the hardware.</value>
        /// <result>The position of the hardware object within the hardware.</result>
        public ModulePosition ModulePosition
        {
            [DebuggerStepThrough]
            get { return position; }
        }

        /// <summary>
        ///   Exposes the topology of the hardware object.
        /// </summary>
        /// <value>The topology of the hardware object.</value>
        /// <result>The topology of the hardware object.</result>
        public ITopology HWTopology
        {
            [DebuggerStepThrough]
            get { return topology; }
        }

        /// <summary>
        /// Returns the configuration block of the hardware object.
        /// </summary>
        /// <result>The configuration block of the hardware object.</result>
        public IHWObjectConfiguration ExistingBlock
        {
            // Does not trigger initialization, so this is null until ConfigElement or InitConfig
            // has been used.
            [DebuggerStepThrough]
            get { return configBlock; }
        }

        /// <summary>
        ///   Exposes the properties of the object in the data manager.
        /// </summary>
        /// <value>The properties of the object in the data manager.</value>
        /// <result>The properties of the object in the data manager.</result>
        public virtual INode Properties
        {
            [DebuggerStepThrough]
            get
            {
                // The lock covers only reading the reference, not later use of the node.
                lock (syncRoot)
                {
                    return dmData;
                }
            }
        }

        /// <summary>
        /// Returns the memento of the hardware object.
        /// </summary>
        /// <returns>The memento of the hardware object.</returns>
        public virtual IHWMemento GetMemento()
        {
            return new HWMemento(name, deviceName, position, inventoryData, Properties);
        }

        /// <summary>
        /// Returns a user-configurable name of the hardware object.
        /// </summary>
        /// <result>The user-configurable name of the hardware object.</result>
        public string Name
        {
            get
            {
                lock (syncRoot)
                {
                    if (dmData != null)
                    {
                        // A stored name that is empty falls back to the construction name.
                        // Properties takes syncRoot again, which Monitor allows on the same
                        // thread.
                        if (Properties.TryGetValue("General\\Name", out IValue o))
                        {
                            var name = (string) o.Value;
                            if (name.Length != 0)
                            {
                                return name;
                            }
                        }
                    }

                    return this.name;
                }
            }
        }

        /// <summary>
        /// Visible in COM: Returns the signals of the hardware object as signal collection.
        /// </summary>
        /// <result>The signals of the hardware object as signal collection.</result>
        public virtual ICollection<ISignal> SignalPins => new ISignal[0];

        /// <summary>
        /// Marks the hardware object as requiring a firmware update.
        /// </summary>
        public void SetOldFirmware()
        {
            oldFirmware = true;
        }

        /// <summary>
        /// Visible in COM: Creates the configuration block of the hardware object.
        /// </summary>
        /// <result>The configuration block of the hardware object.</result>
        public virtual IHWObjectConfiguration CreateConfigElement()
        {
            // Builds a new block on every call without caching it, and returns null when neither
            // configuration task is present.
            if (IsConfigurable)
            {
                return new GeneralConfigBlock(this);
            }

            return null;
        }

        /// <summary>
        /// Visible in COM: Returns the diagnosis handler helper of the hardware object.
        /// </summary>
        /// <result>The diagnosis handler helper of the hardware object.</result>
        public IDiagnosisHelper DiagnoseHelper
        {
            // Null whenever the object has no topology.
            get { return topology?.DiagnosisHandler.GetModuleHandler(this); }
        }

        /// <summary>
        /// Visible in COM: Returns the signal at the specified position.
        /// </summary>
        /// <param name="position"></param>
        /// <result>The signal at the specified position.</result>
        public virtual ISignal GetSignal(IPinPosition position)
        {
            return null;
        }

        /// <summary>
        /// Visible in COM: Returns the signal at the specified position.
        /// </summary>
        /// <param name="position"></param>
        /// <result>The signal at the specified position.</result>
        public virtual ISignal GetSignal(SignalPosition position)
        {
            return null;
        }

        /// <summary>
        /// Visible in COM: Clones the hardware object.
        /// </summary>
        /// <param name="position"></param>
        /// <param name="topology"></param>
        /// <result>The cloned hardware object.</result>
        public virtual IHardwareObject Clone(ModulePosition position, ITopology topology)
        {
            var properties = CloneProperties();
            // The clone takes the construction name, not the user name from the properties, and no
            // inventory data. When the properties cannot be cloned they are null and the memento
            // constructor creates a fresh node. A topology that is not a Topology throws
            // InvalidCastException.
            return new HardwareObject(new HWMemento(InternalName, DeviceType, position, null, properties),
                (Topology) topology);
        }

        /// <summary>
        /// Visible in COM: Returns data of the generic inventory.
        /// </summary>
        /// <param name="name"></param>
        /// <result>The data of the generic inventory.</result>
        public object GetInventoryData(string name)
        {
            // A missing key returns null, which cannot be told apart from a stored null.
            inventoryData.TryGetValue(name, out var o);
            return o;
        }

        /// <summary>
        /// Visible in COM: Returns an enumerator that iterates through the generic inventory data.
        /// </summary>
        /// <result>An enumerator that iterates trough the generic inventory data.</result>
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            // The live dictionary enumerator; changing the inventory while enumerating throws
            // InvalidOperationException.
            return inventoryData.GetEnumerator();
        }

        /// <summary>
        /// Visible in COM: Returns an enumerator that iterates through the generic inventory data.
        /// </summary>
        /// <result>An enumerator that iterates trough the generic inventory data.</result>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return inventoryData.GetEnumerator();
        }

        /// <summary>
        /// Returns the InternalName of the inventory information.
        /// </summary>
        /// <value>The internal name of the inventory.</value>
        /// <result>The internal name of the inventory.</result>
        public string InternalName => name;

        /// <summary>
        /// Returns the tasks of the hardware object.
        /// </summary>
        /// <value>The tasks of the hardware object.</value>
        /// <result>The tasks of the hardware object.</result>
        protected ICollection<ITask> Tasks => tasks;

        public void Run(string taskName)
        {
            // Runs the task synchronously on the calling thread, not through TaskExecutor.
            InitStructure(taskName);
            FireTopologyChangedEvent(taskName);
        }

        public void Run(string taskName, IDictionary<string, object> parameters)
        {
            // Adds to the caller's dictionary; an existing "HardwareObject" entry is left as it
            // is.
            if (!parameters.ContainsKey("HardwareObject"))
            {
                parameters.Add("HardwareObject", this);
            }

            // GetTask returns null for an unknown name, and that null is still handed to the
            // executor.
            TaskExecutor.Execute(GetTask(taskName), parameters);
            FireTopologyChangedEvent(taskName);
        }

        /// <summary>
        /// Visible in COM: Stops all executing tasks.
        /// </summary>
        /// <param name="taskName"></param>
        public void Stop(string taskName)
        {
            TaskExecutor.Stop(taskName);
        }

        /// <summary>
        /// Visible in COM: Updates data of the generic inventory.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void Update(string key, object value)
        {
            // Remove returns false for a missing key, so this also inserts new keys.
            inventoryData.Remove(key);
            inventoryData.Add(key, value);
        }

        /// <summary>
        /// Visible in COM: Is called when the name of the hardware object has changed.
        /// </summary>
        public event EventHandler NameChanged;

        internal void AddTopology(ITopology topology)
        {
            // A null argument keeps the current topology instead of detaching.
            if (topology == null)
            {
                return;
            }

            RemoveTopology();
            // Any ITopology that is not a Topology throws InvalidCastException here, after the
            // object has already left its previous topology.
            this.topology = (Topology) topology;
            this.topology.AddToTopology(this);
        }

        internal virtual void RemoveTopology()
        {
            if (topology != null)
            {
                // Removal is by position, so whatever the topology holds at this position is
                // removed.
                topology.Remove(ModulePosition);
                topology = null;
            }
        }

        internal void CreateTasks(string deviceName)
        {
            var pluginLoader = CreatorFactory.GetPluginCreator.GetPluginLoader(deviceName);
            var tasks = pluginLoader.GetPlugin(ModulePosition);
            // No plugin tasks gives an empty list, so Tasks is never null after construction.
            if (tasks == null)
            {
                this.tasks = new List<ITask>();
                return;
            }

            // A read-only plugin collection is copied so the constructors can add
            // ConfigCreationTask to it.
            if (tasks.IsReadOnly)
            {
                this.tasks = new List<ITask>(tasks);
                return;
            }

            this.tasks = tasks;
        }

        private void CreatePropertiesIfNull()
        {
            if (dmData == null)
            {
                dmData = Topology.NodeCreator.CreateNode(name);
            }
        }

        /// <summary>Returns a string that represents the current object.</summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Format is Name[DSNumber:ModulePosition], e.g. a board named "A" with DSNumber 3
            // gives "A[3:" followed by the position text and "]".
            return Name + "[" + DSNumber.ToString() + ":" + ModulePosition + "]";
        }

        private ITask GetTask(string fullname)
        {
            if (Tasks != null)
            {
                foreach (var task in Tasks)
                {
                    // First task with an exactly matching full name wins; duplicates after it are
                    // never reached.
                    if (task.FullName == fullname)
                    {
                        return task;
                    }
                }
            }

            return null;
        }

        internal void InitStructure(string s)
        {
            var parameter = new Dictionary<string, object>();
            parameter.Add("Properties", Properties);
            if (topology != null)
            {
                // Without a topology the "HardwareAccess" key is absent rather than null.
                parameter.Add("HardwareAccess", topology.HardwareAccess);
            }

            // Reads the field directly, so the value is null until ConfigElement or InitConfig has
            // run.
            parameter.Add("ConfigurationElement", configBlock);
            parameter.Add("HardwareObject", this);
            var task = GetTask(s);
            if (task != null)
            {
                try
                {
                    // PostRun runs in the finally block whether PreExecute refused, the task
                    // threw, or it completed. Exceptions are logged and never reach the caller.
                    if (CyclicTaskExecutor.PreExecute(task, parameter))
                    {
                        task.Execute();
                    }
                    else
                    {
                        Logger.WarnFormat("Cannot execute task {0} for {1}", task.FullName, position);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("Error while executing task " + task.FullName, ex);
                }
                finally
                {
                    CyclicTaskExecutor.PostRun(task);
                }
            }
        }

        protected internal class InternalPinInfo
        {
            private IPinPosition position;
            private bool updated;

            internal InternalPinInfo(IPinPosition pos)
            {
                position = pos;
            }

            internal InternalPinInfo(IPinPosition pos, bool updated)
            {
                position = pos;
                this.updated = updated;
            }

            internal IPinPosition Position
            {
                get => position;
                set => position = value;
            }

            internal bool Updated
            {
                get => updated;
                set => updated = value;
            }
        }

        /// <summary>
        /// Returns the signal of the specified position.
        /// </summary>
        /// <param name="position"></param>
        /// <param name="start"></param>
        /// <result>The signal of the specified position, if exits; null otherwise.</result>
        protected virtual IInternalSignal GetSignal(IPinPosition position, IInternalSignal start)
        {
            foreach (IInternalSignal signal in SignalPins)
            {
                // == on an interface type compares references, so only the same pin instance
                // matches. Every entry of SignalPins must implement IInternalSignal or the loop
                // cast throws.
                if (signal.Pin == position)
                {
                    return signal;
                }
            }

            return null;
        }

        private bool HardwareObjectUseInternally()
        {
            if (topology == null)
            {
                return false;
            }

            return true;
        }

        internal IHWObjectConfiguration InitConfig()
        {
            if (!initialized)
            {
                initialized = true;
                configBlock = DoInitConfig();
            }

            // The flag is set before DoInitConfig so the ConfigElement read below returns the
            // stored block instead of calling InitConfig again. If DoInitConfig throws, the flag
            // stays set and configBlock stays null, so later reads return null and never retry.
            return ConfigElement;
        }

        internal virtual IHWObjectConfiguration DoInitConfig()
        {
            return new GeneralConfigBlock(this);
        }

        protected internal IHWObjectConfiguration GetConfigurationElement()
        {
            return configBlock;
        }

        private void FireTopologyChangedEvent(string taskName)
        {
            // Listeners are only notified for the routing task, and only when a topology is
            // present.
            if (topology != null && taskName == "Init.Routing")
            {
                topology.FireTopologyChanged();
            }
        }

        protected INode CloneProperties()
        {
            // Returns null when the node does not implement ICloneable.
            ICloneable cloneably = Properties as ICloneable;
            INode properties = null;
            if (cloneably != null)
            {
                properties = (INode) cloneably.Clone();
            }

            return properties;
        }
    }
}
