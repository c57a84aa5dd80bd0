/*
 * Holds a module's configuration node and runs named plugin tasks against it. Construction keeps
 * the topology node, makes a new config node that carries only that node's name, and ensures it
 * has a "Configuration" child. It then loads the module's task set from the "RapidPro" plugin
 * loader and runs four Init tasks in order. Run and InitStructure both find a task by full name
 * and record "Init" names so each runs at most once per block. They set the task's parameters
 * through CyclicTaskExecutor.PreExecute and clear them with PostRun in a finally block.
 * ReadConfiguration and WriteConfiguration are thin wrappers over Run.
 */
using System;
using System.Collections.Generic;

using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.HWSystem.Frame.Plugins;
using torneTec.HostCoreServer.HWSystem.Log;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class GeneralConfigBlock : IHWObjectConfiguration, IHardwareConfig, ICoreGeneralConfigBlock, IRunTask
    {
        readonly ModulePosition position;
        readonly INode configData;
        readonly ILogger logger = LoggerFactory.GetLogger(typeof(GeneralConfigBlock));
        ICollection<ITask> tasks;
        /// <summary>
        /// Names of "Init" tasks already attempted, shared by Run and InitStructure. A name is
        /// added before its task is looked up, so it counts as done even when no task matches or
        /// the task throws.
        /// </summary>
        List<string> executedTasks = new List<string>();
        INode topologyData;

        private ILogger Logger
        {
            get { return logger; }
        }

        internal GeneralConfigBlock(HardwareObject hwObject)
            : this(hwObject.ModulePosition, hwObject.Properties)
        {
        }

        internal GeneralConfigBlock(ModulePosition pos, INode topologyData)
        {
            this.position = pos;
            // Only the name comes from the topology node. The node itself is kept in topologyData
            // and returned by Properties, not merged into ConfigData.
            this.configData = Topology.NodeCreator.CreateNode(topologyData.Name);
            this.topologyData = topologyData;

            if (!configData.Contains("Configuration"))
            {
                configData.AddNode("Configuration");
            }

            // Must come before the init loop because InitStructure looks tasks up in this
            // collection. With a null result, every lookup returns null and every run does
            // nothing.
            tasks = CreatorFactory.GetPluginCreator.GetPluginLoader("RapidPro").GetPlugin(this.ModulePosition);
            string[] defaultInitTasks = new string[] { "Init.DefaultConfiguration", "Init.Configuration", "Init.TranslatorDomain", "Init.TranslatorDomain.Configuration" };

            foreach (string task in defaultInitTasks)
            {
                try
                {
                    // Passing no topology means no "HardwareAccess" entry, and "HardwareObject"
                    // maps to null.
                    this.InitStructure(task, null);
                }
                catch (Exception ex)
                {
                    // Failures are logged, so a failing init task neither stops the later ones nor
                    // the construction.
                    this.Logger.Error(("Error while executing task " + task), ex);
                }
            }
        }

        internal GeneralConfigBlock(GeneralConfigBlock copyBlock)
        {
            this.position = copyBlock.position;
            // This copies the reference, so both blocks share one config node and see each other's
            // changes. The init tasks are not run again, and executedTasks starts empty.
            this.configData = copyBlock.configData;
            this.topologyData = copyBlock.topologyData;
            tasks = CreatorFactory.GetPluginCreator.GetPluginLoader("RapidPro").GetPlugin(this.ModulePosition);
        }

        /// <summary>
        /// Gets the structure data of this block
        /// </summary>
        public INode ConfigData
        {
            get { return configData; }
        }

        /// <summary>
        /// Gets the identifier of the module
        /// </summary>
        public ModulePosition ModulePosition
        {
            get { return position; }
        }

        public string Name
        {
            get { return configData.Name; }
        }

        public INode Properties
        {
            get
            {
                return this.topologyData;
            }
        }

        #region IHardwareConfig Members

        public void ReadConfiguration()
        {
            Run("Read.Configuration");
        }

        public void WriteConfiguration()
        {
            Run("Write.Configuration");
        }

        bool ICoreGeneralConfigBlock.PluginMissing
        {
            get { return false; }
        }

        #endregion

        /// <summary>
        /// Linear search that returns the first task whose FullName matches exactly. It returns
        /// null when the plugin gave no tasks or none matches.
        /// </summary>
        private ITask GetTask(string fullname)
        {
            if (tasks != null)
            {
                foreach (ITask t in tasks)
                {
                    if (t.FullName == fullname)
                    {
                        return t;
                    }
                }
            }
            return null;
        }

        public void Run(string task, IDictionary<string, object> parameters)
        {
            // Names not starting with "Init" are never recorded, so such tasks can run any number
            // of times.
            if (executedTasks.Contains(task))
            {
                return;
            }
            if (task.StartsWith("Init"))
            {
                executedTasks.Add(task);
            }
            ITask t = GetTask(task);
            if (t == null)
            {
                return;
            }

            try
            {
                // The caller's dictionary is modified and must be writable. An existing
                // "ConfigurationElement" entry is left as it is.
                if (!parameters.ContainsKey("ConfigurationElement"))
                {
                    parameters.Add("ConfigurationElement", this);
                }
                // PreExecute drops a "HardwareAccess" entry equal to
                // DefaultHardwareAccess.Instance, then assigns the parameters to the task. A false
                // result only logs a warning.
                if (CyclicTaskExecutor.PreExecute(t, parameters))
                {
                    t.Execute();
                }
                else
                {
                    this.Logger.WarnFormat("Cannot execute task {0} for {1}", t.FullName, this.ModulePosition);
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Clears the task's [Parameter] properties even when Execute throws, so values
                // don't stay on the shared task object until its next run.
                CyclicTaskExecutor.PostRun(t);
            }
        }

        public void Run(string taskName)
        {
            Run(taskName, new Dictionary<string, object>());
        }

        public void Stop(string taskName)
        {
        }

        /// <summary>
        /// Unlike Run, this builds its own parameter dictionary. When a topology object is given,
        /// it must implement ITopologyGetter, because its hardware access is read through that
        /// cast.
        /// </summary>
        public void InitStructure(string task, IHardwareObject topology)
        {
            if (executedTasks.Contains(task))
            {
                return;
            }
            if (task.StartsWith("Init"))
            {
                executedTasks.Add(task);
            }
            ITask t = GetTask(task);
            if (t == null)
            {
                return;
            }

            Dictionary<string, object> parameters = new Dictionary<string, object>();
            if (topology != null)
            {
                parameters.Add("HardwareAccess", ((ITopologyGetter)topology).HWTopology.HardwareAccess);
            }

            // Added even when topology is null, so the task always receives the key.
            parameters.Add("HardwareObject", topology);
            parameters.Add("ConfigurationElement", this);

            try
            {
                if (CyclicTaskExecutor.PreExecute(t, parameters))
                {
                    t.Execute();
                }
                else
                {
                    this.Logger.WarnFormat("Cannot execute task {0} for {1}", t.FullName, this.position);
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                CyclicTaskExecutor.PostRun(t);
            }
        }
    }
}
