/*
 * Keeps a registry of hardware objects keyed by ModulePosition and runs system-wide passes over
 * them: one-time structure initialisation, mounting-parameter reads and writes, firmware checks,
 * cloning and content-based equality. Lookups and mounting passes hold the SyncRoot lock. Adding,
 * removing and several other paths touch the registry without it. A hardware access object can be
 * attached once; its Disconnected event stops the online tasks, drops the subscriptions and
 * reverts to DefaultHardwareAccess, which also makes Online false. Registry changes and
 * task-reported changes raise TopologyModified. DefaultEventBroker is the no-op broker used when
 * no other can be loaded, and TopologyEventArgs carries the objects reported by ParamterChanged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.InteropServices;
using torneTec.HostCoreServer.HWSystem.Frame.Builder;
using torneTec.HostCoreServer.HWSystem.Frame.Plugins;
using torneTec.HostCoreServer.HWSystem.Log;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    [Serializable]
    [ComVisible(true)]
    public class Topology : HardwareObject, ITopology

    {
        /// <summary>
        /// Built in the constructor with this topology as its owner and exposed only through the
        /// internal HWSystem property.
        /// </summary>
        private readonly HWHelper sysSpec;
        /// <summary>
        /// Stays null until the setter runs. The HardwareAccess getter hides null behind
        /// DefaultHardwareAccess.Instance, while Online checks this field directly.
        /// </summary>
        private IHardwareAccess hardwareAccess;
        /// <summary>
        /// Created in the constructor. On a disconnect, only the tasks tied to OnlineAttribute are
        /// stopped through it.
        /// </summary>
        private readonly CyclicTaskExecutor taskExecutor;
        /// <summary>
        /// One-shot guard for InitializeStructure. Nothing in this class sets it back to false, so
        /// later calls are no-ops.
        /// </summary>
        private bool initalized;
        /// <summary>
        /// Created lazily by the DiagnosisHandler getter and then reused.
        /// </summary>
        private IDiagnosisHandler handler;

        /// <summary>
        /// Occurs when the topology got modified
        /// </summary>

        public event EventHandler TopologyModified;

        private readonly ILogger logger = LoggerFactory.GetLogger(typeof (Topology));
        public ILogger Logger
        {
            get { return logger; }
        }

        internal CyclicTaskExecutor TaskExecutor
        {
            get { return taskExecutor; }
        }

        /// <summary>
        /// Sorted by ModulePositionComparer, so every pass over Values visits objects in comparer
        /// order. SortedList.Add throws ArgumentException when a position is already present.
        /// </summary>
        private SortedList<ModulePosition, HardwareObject> hwObjects = new SortedList<ModulePosition, HardwareObject>(new ModulePositionComparer());

        /// <summary>
        /// Initializes a new instance of the <see cref="Topology"/> class.
        /// </summary>
        /// <param name="name">The name of the topology.</param>
        /// <param name="pos">The position.</param>
        public Topology(string name, ModulePosition pos, INode properties) :
            base(name, pos, properties)
        {
            // Adds a "General" child node to the properties that were handed to the base
            // constructor, before the helper and task executor are built.
            Properties.AddNode("General");
            sysSpec = new HWHelper(this);
            taskExecutor = new CyclicTaskExecutor(this);
        }

        /// <summary>
        /// Gets the HW object.
        /// </summary>
        /// <param name="pos">The pos.</param>
        public IHardwareObject GetHWObject(IPinPosition pos)
        {
            // Takes the lock and does a field-by-field linear scan, not a key lookup. A pin
            // position can therefore find its module without building a ModulePosition.
            lock (SyncRoot)
            {
                return GetHardwareObject(pos);
            }
        }

        internal void FireTopologyChanged()
        {
            Logger.Debug("Topology was changed");
            // The null check skips raising the event when nobody is subscribed, which would
            // otherwise throw NullReferenceException. Only the second debug line shows that the
            // event was actually raised.
            if (TopologyModified != null)
            {
                Logger.Debug("Topology event fired");
                TopologyModified(this, new EventArgs());
            }
        }

        public void InitializeStructure()
        {
            // The lock makes the check-and-set of initalized atomic, so two concurrent callers
            // cannot both run the task sequence.
            lock (SyncRoot)
            {
                if (!initalized)
                {
                    initalized = true;
                    // The outer loop is the task, so every object finishes one task before any
                    // object starts the next. For example, all objects get Init.InitModule before
                    // any gets Init.SetVersion. Reordering this array changes which data each
                    // later step can rely on.
                    var tasks = new[]
                                    {
                                        "Init.InitModule", "Init.SetVersion", "Init.Routing", "Init.Routing.Connector",
                                        "Init.VersionCompare", "Init.Mounting", "Read.Mounting",
                                        "Init.ConfigurationCreation", "Init.TranslatorDomain", "Init.Name",
                                        "Init.TranslatorDomain.Configuration", "Read.Configuration", "PluginMonitoring"
                                    };
                    foreach (var task in tasks)
                    {
                        foreach (var obj in hwObjects.Values)
                        {
                            obj.InitStructure(task);
                        }
                    }
                    // Runs after all tasks. Reading the property lazily creates the broker if it
                    // does not exist yet.
                    DataEventBroker.Init();
                }
            }
        }

        public string DeviceName
        {
            get { return DeviceType; }
            // Setting the device name regenerates each object's tasks from the new name. It then
            // rewires change notifications on the topology's own Tasks collection.
            internal set
            {
                DeviceType = value;
                foreach (var obj in hwObjects.Values)
                {
                    obj.CreateTasks(DeviceType);
                }
                foreach (var task in Tasks)
                {
                    var events = task as ITopologyDataEvents;
                    if (events != null)
                    {
                        // Removing before adding keeps exactly one subscription per task, even
                        // when the setter runs repeatedly with the same tasks.
                        events.TopologyChanged -= events_TopologyChanged;
                        events.TopologyChanged += events_TopologyChanged;
                    }
                }
            }
        }

        private void events_TopologyChanged(object sender, EventArgs e)
        {
            FireTopologyChanged();
        }

        /// <summary>
        /// Gets the diagnosis handler.
        /// </summary>
        /// <value>The diagnosis handler.</value>
        public IDiagnosisHandler DiagnosisHandler
        {
            get
            {
                if (handler == null)
                {
                    // Created once with the "RapidPro" key and cached. This check is not locked,
                    // so concurrent first reads may each create a handler.
                    handler = CreatorFactory.GetDiagnosisHandler.GetDiagnosisHandler("RapidPro", this);
                }
                return handler;
            }
        }

        #region ITopology Members

        public IHardwareObject GetHWObject(ModulePosition pos)
        {
            // Exact-key lookup in the sorted list under the lock. Returns null when the position
            // is not registered.
            lock (SyncRoot)
            {
                return GetHardwareObject(pos);
            }
        }

        /// <summary>
        /// Writes the mounting parameters.
        /// </summary>
        public void WriteMountingParameters()
        {
            lock (SyncRoot)
            {
                // Power supplies are written before sensor conditioners. The cast in the inner
                // foreach throws InvalidCastException if an element of either type is not an
                // HWModule.
                foreach (var moduleType in new[] { "PS", "SC" })
                {
                    foreach (HWModule module in GetElements(moduleType))
                    {
                        module.WriteMountingParameters();
                    }
                }
            }
        }

        public void ReadMountingParameters()
        {
            lock (SyncRoot)
            {
                // Same order as the write pass: every "PS" element is read before any "SC"
                // element.
                foreach (HWModule powerSupply in GetElements("PS"))
                {
                    powerSupply.ReadMountingParameters();
                }
                foreach (HWModule sensorCond in GetElements("SC"))
                {
                    sensorCond.ReadMountingParameters();
                }
            }
        }

        #endregion

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns>The hash code.</returns>
        [SuppressMessage("Microsoft.Usage", "CA2303:Do not hardcode repeated string literals", MessageId = "torneTec.HostCoreServer.HWSystem.Frame.Topology")]
        public override int GetHashCode()
        {
            // A constant keeps the hash consistent with Equals, which compares contents that can
            // change after the object is put in a hash set. All topologies share one bucket.
            return 0;
        }

        internal HardwareObject GetHardwareObject(IPinPosition pos)
        {
            // A null position yields null instead of throwing inside CompareModulePostion.
            if (pos == null)
            {
                return null;
            }
            // Linear scan in comparer order. The first object whose six position fields all match
            // wins.
            foreach (var hwObj in hwObjects.Values)
            {
                if (CompareModulePostion(pos, hwObj))
                {
                    return hwObj;
                }
            }
            return null;
        }

        private static bool CompareModulePostion(IPinPosition pos, HardwareObject obj)
        {
            // Compares the module position's ModuleType against the pin position's SlotType; the
            // other five fields are compared by the same name on both sides.
            return obj.ModulePosition.Slot == pos.Slot && obj.ModulePosition.ModuleType == pos.SlotType &&
                   obj.ModulePosition.Board == pos.Board && obj.ModulePosition.Layer == pos.Layer &&
                   obj.ModulePosition.Rack == pos.Rack && obj.ModulePosition.System == pos.System;
        }
        private static bool IsInRunMode(ProcessorState state)
        {
            return state == ProcessorState.Run || state == ProcessorState.DesignSync;
        }

        internal HWHelper HWSystem
        {
            get { return sysSpec; }
        }


        internal HWModule GetHWModule(ModulePosition pos)
        {
            // TryGetValue leaves basicObj null when the key is missing. The as-cast also gives
            // null when the object is present but is not an HWModule.
            hwObjects.TryGetValue(pos, out var basicObj);
            return basicObj as HWModule;
        }

        internal HardwareObject GetHardwareObject(ModulePosition pos)
        {
            hwObjects.TryGetValue(pos, out var basicObj);
            return basicObj;
        }

        public IHardwareAccess HardwareAccess
        {
            get
            {
                // Never returns null: without an attached access, callers get the shared default
                // instance.
                if (hardwareAccess == null)
                {
                    return DefaultHardwareAccess.Instance;
                }
                return hardwareAccess;
            }
            set
            {
                // Replacement only happens while no real access is attached. Once one is set,
                // later assignments are ignored until Disconnected reverts to the default. The
                // value must not be null, because its events are subscribed immediately.
                if (hardwareAccess == null || hardwareAccess == DefaultHardwareAccess.Instance)
                {
                    hardwareAccess = value;
                    hardwareAccess.Disconnected += hardwareAccess_Disconnected;
                    hardwareAccess.ConfigurationChanged += hardwareAccess_ConfigurationChanged;
                    hardwareAccess.HardwareBusy += hardwareAccess_HardwareBusy;
                }
            }
        }

        private void hardwareAccess_HardwareBusy(object sender, HardwareBusyEventArgs e)
        {
        }

        private void hardwareAccess_ConfigurationChanged(object sender, ModulePositionsEventArgs e)
        {
            // Reported positions that are not registered here are skipped. While access is denied,
            // nothing is re-read.
            foreach (ModulePosition modPos in e)
            {
                if (!hardwareAccess.HardwareAccessDenied && hwObjects.TryGetValue(modPos, out HardwareObject device))
                {
                    // Re-reads configuration only for the module whose position was reported. For
                    // example, one changed slot triggers one Read.Configuration.
                    device.Run("Read.Configuration");
                }
            }
        }

        private void hardwareAccess_Disconnected(object sender, EventArgs e)
        {
            // Stops online tasks first, then detaches all three handlers. After that, this access
            // can no longer call back into the topology.
            TaskExecutor.Stop(typeof(OnlineAttribute));
            hardwareAccess.Disconnected -= hardwareAccess_Disconnected;
            hardwareAccess.ConfigurationChanged -= hardwareAccess_ConfigurationChanged;
            hardwareAccess.HardwareBusy -= hardwareAccess_HardwareBusy;
            // Reverting to the default makes Online false and lets the HardwareAccess setter
            // accept a new access object.
            hardwareAccess = DefaultHardwareAccess.Instance;
        }

        /// <param name="obj">The obj.</param>
        public override bool Equals(object obj)
        {
            // Only this topology's lock is taken; the other topology's registry is read without
            // its own lock.
            lock (SyncRoot)
            {
                Topology systemObj = null;
                systemObj = obj as Topology;
                if (systemObj == null)
                {
                    return false;
                }
                if (this == systemObj)
                {
                    return true;
                }
                return CompareTopology(systemObj);
            }
        }

        private bool CompareTopology(Topology topo)
        {
            // Different object counts settle the result at once.
            if (topo.hwObjects.Count != hwObjects.Count)
            {
                return false;
            }
            var keys = new List<ModulePosition>(topo.hwObjects.Keys);
            foreach (var entry in hwObjects)
            {
                // Each position must exist in both topologies with equal Properties. For example,
                // {A,B} against {A,C} fails at B because the lookup misses.
                if (topo.hwObjects.TryGetValue(entry.Key, out var tmp))
                {
                    if (!entry.Value.Properties.Equals(tmp.Properties))
                    {
                        return false;
                    }
                    keys.Remove(entry.Key);
                }
                else
                {
                    return false;
                }
            }
            if (keys.Count != 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks the firmware version.
        /// </summary>
        public void CheckFirmwareVersion()
        {
            // Runs Init.VersionCompare on each object without the lock and without the initalized
            // guard.
            foreach (var device in hwObjects.Values)
            {
                device.Run("Init.VersionCompare");
            }
        }

        internal event TopologyChangedEventHandler ParamterChanged;

        internal void FireParameterChanged(IHardwareObject obj)
        {

            if (ParamterChanged != null)
            {
                // Subscribers always receive a one-element collection containing the changed
                // object.
                var collection = new List<IHardwareObject>();
                collection.Add(obj);
                ParamterChanged(this, new TopologyEventArgs(collection));
            }
        }

        internal static INodeCreator NodeCreator
        {
            // Asks the factory for the "DataModel" creator on every access; nothing is cached
            // here. ModuleBlock uses it to build its configuration node.
            get { return CreatorFactory.GetNodeCreator.GetNodeCreator("DataModel"); }
        }


        private IDataEventBroker dataEventBroker;

        public IDataEventBroker DataEventBroker
        {
            get
            {
                // Tries to load a broker implementation first and falls back to
                // DefaultEventBroker. Whichever is chosen is cached and reused afterwards.
                if (dataEventBroker == null)
                {
                    dataEventBroker = AssemblyLoader.CreateObject<IDataEventBroker>(null, this);
                }
                if (dataEventBroker == null)
                {
                    dataEventBroker = new DefaultEventBroker();
                }
                return dataEventBroker;
            }
        }



        internal void Remove(ModulePosition position)
        {
            // SortedList.Remove ignores an unknown position, yet the debug line and
            // TopologyModified still fire in that case.
            hwObjects.Remove(position);
            Logger.DebugFormat("Removing {0}", position);
            FireTopologyChanged();
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="Topology"/> is online.
        /// </summary>
        /// <value><c>true</c> if online; otherwise, <c>false</c>.</value>
        public bool Online
        {
            get
            {
                // True only while a real access object is attached, meaning neither null nor the
                // shared default.
                var online = true;
                if (hardwareAccess == null)
                {
                    online = false;
                }
                if (hardwareAccess == DefaultHardwareAccess.Instance)
                {
                    online = false;
                }
                return online;
            }
        }

        public object Clone()
        {
            // The copy starts with null properties and, because the constructor runs, with its own
            // helper and task executor.
            var result = new Topology(Name, ModulePosition, null);
            foreach (var obj in hwObjects.Values)
            {
                if (!(obj is Topology))
                {
                    // The returned clone is not stored here. The result only holds whatever each
                    // object's Clone call registers in it; nested Topology entries are skipped.
                    obj.Clone(obj.ModulePosition, result);
                }
            }
            // Assigns DeviceType directly, bypassing the DeviceName setter, so CreateTasks is not
            // run on the cloned objects.
            result.DeviceType = DeviceType;
            return result;
        }

        /// <summary>
        /// Gets a collection of <see cref="IHardwareObject"/> of the specified <paramref name="elementType"/>
        /// </summary>
        /// <param name="elementType">The name of the type of the IHardwareObjects to collected</param>
        /// <returns>collection of <see cref="IHardwareObject"/> implementations</returns>
        public ICollection<IHardwareObject> GetElements(string elementType)
        {
            var result = new List<IHardwareObject>();
            foreach (var obj in hwObjects.Values)
            {
                // Passing null matches every object. Each call builds a new list, so callers can
                // iterate it while the registry changes.
                if (obj.ModulePosition.ModuleType == elementType || elementType == null)
                {
                    result.Add(obj);
                }
            }
            return result;
        }


        internal void AddToTopology(HardwareObject obj)
        {
            // Throws on a duplicate position before logging or notifying. Otherwise the broker is
            // re-initialised and TopologyModified is raised, all without the lock.
            hwObjects.Add(obj.ModulePosition, obj);
            Logger.DebugFormat("Adding {0}", obj.ModulePosition);
            DataEventBroker.Init();
            FireTopologyChanged();
        }

        /// <summary>
        /// Calls to this method are removed from builds without the DEBUG symbol; the body is empty
        /// anyway.
        /// </summary>
        [Conditional("DEBUG")]
        private void CheckTopologyEditingAllowed()
        {
        }


        /// <summary>
        /// Saves the topology to the specified file
        /// </summary>
        /// <param name="fileName">the filename</param>
        public void Save(string fileName)
        {
            // The serializer is chosen by DeviceType, so the device name must be set before
            // saving.
            CreatorFactory.GetSerializer.GetSerializer(DeviceType).Serialize(this, fileName);
        }

        /// <summary>
        /// Saves the topology to the species stream
        /// </summary>
        /// <param name="stream">The stream to write to</param>
        public void Save(Stream stream)
        {
            CreatorFactory.GetSerializer.GetSerializer(DeviceType).Serialize(this, stream);
        }
    }


    /// <summary>
    /// Implements the default <see cref="IDataEventBroker"/>
    /// </summary>
    internal class DefaultEventBroker : IDataEventBroker
    {

        public void Register(ValuesEventDelegate receiver)
        {
            // Registrations are only logged and never stored, so receivers never get events from
            // this broker.
            LoggerFactory.GetLogger(typeof (DefaultEventBroker)).Debug("DefaultEventBroker Register called");
        }


        public void Register(ValuesEventDelegate receiver, IDataEventConstraint constraint)
        {
            LoggerFactory.GetLogger(typeof(DefaultEventBroker)).Debug("DefaultEventBroker Register called");
        }

        public void Init()
        {
        }


        public void Unregister(ValuesEventDelegate receiver)
        {
        }


        public void Register(ValuesEventDelegate receiver, IDataEventConstraint constraint, IHardwareObjectConstraint hwObject)
        {
        }



        public void Register(IValidator validator)
        {
        }

        public void Unregister(IValidator validator)
        {
        }

    }


    public class TopologyEventArgs : EventArgs
    {
        private readonly ICollection<IHardwareObject> changedBlocks;

        /// <summary>
        /// Initializes a new instance of the <see cref="TopologyEventArgs"/> class.
        /// </summary>
        /// <param name="blocks">The blocks.</param>
        public TopologyEventArgs(ICollection<IHardwareObject> blocks)
        {
            // Stores the caller's collection reference as is, without copying it.
            changedBlocks = blocks;
        }

        /// <summary>
        /// Gets the changed blocks.
        /// </summary>
        /// <value>The changed blocks.</value>
        public ICollection<IHardwareObject> ChangedBlocks
        {
            get { return changedBlocks; }
        }
    }
}
