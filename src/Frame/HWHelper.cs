/*
 * Keeps the current Topology and reads or saves it through the nested SerializationSlave.
 * ReadTopology replaces the held topology with what the "RapidPro" deserializer returns for the
 * file. SaveTopology deletes any existing file at the path and then writes the held topology; it
 * does nothing when no topology is held. CreateConfigElement delegates to HardwareObject. The
 * parameterless constructor also creates a CyclicTaskExecutor that reads its topology from this
 * helper.
 */
using System;
using System.Collections.Generic;
using System.IO;

using torneTec.HostCoreServer.HWSystem.Frame.Plugins;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    /// <summary>
    /// This component manages the topology and ModelDesk as supplier
    /// for HardwareObjects
    /// </summary>
    public class HWHelper
    {
        readonly CyclicTaskExecutor taskExecuter;
        SerializationSlave serSlave;
        /// <summary>
        /// Read under syncRoot by the Topology property, while ReadTopology and RealTopology use it
        /// directly.
        /// </summary>
        private Topology topology;
        [NonSerialized]
        private readonly object syncRoot = new object();
        private Dictionary<ModulePosition, IHWSystemTreeItem> actualBrowserElements = new Dictionary<ModulePosition, IHWSystemTreeItem>();




        /// <summary>
        /// Constructor
        /// </summary>
        public HWHelper()
        {

            serSlave = new SerializationSlave(this);
            // The executor is given this helper, not a topology, so it resolves the topology
            // through RealTopology whenever it needs it.
            taskExecuter = new CyclicTaskExecutor(this);
        }

        internal HWHelper(Topology topology)
        {
            serSlave = new SerializationSlave(this);
            if (topology != null)
            {
                this.topology = topology;
            }
        }

        #region IRelativeSystemSpec Members

        /// <summary>
        /// Gets the detailed description of the HW
        /// </summary>
        public ITopology Topology
        {
            get
            {
                lock (syncRoot)
                {
                    return this.topology;
                }
            }
        }

        public IHWObjectConfiguration CreateConfigElement(IHardwareObject obj)
        {
            // The as-cast yields null for any IHardwareObject that is not a HardwareObject, and
            // null is returned then.
            HardwareObject hwObj = obj as HardwareObject;
            if (hwObj != null)
                return hwObj.CreateConfigElement();
            else
                return null;
        }

        public ITopology ReadTopology(string filename)
        {
            // The cast throws InvalidCastException if the deserializer returns another ITopology
            // type. A null result becomes the held topology.
            this.topology = (Topology)this.serSlave.ReadTopology(filename);
            return this.topology;
        }

        public void SaveTopology(string filename)
        {
            this.serSlave.SaveTopology(filename);
        }

        #endregion

        /// <summary>
        /// Unlocked access used by CyclicTaskExecutor, so a topology loaded later by ReadTopology
        /// is seen by the executor.
        /// </summary>
        internal Topology RealTopology
        {
            get
            {
                return this.topology;
            }
        }


        #region oldcode
        /// <summary>
        /// Keeps a back reference to the owning helper so SaveTopology writes whatever topology the
        /// helper holds at call time.
        /// </summary>
        private class SerializationSlave
        {
            private string migrateHtfFile;
            private readonly HWHelper parent;

            internal SerializationSlave(HWHelper sysSpec)
            {
                this.parent = sysSpec;
            }

            internal string MigrateHtfFile
            {
                get
                {
                    return this.migrateHtfFile;
                }
            }
            internal ITopology ReadTopology(string filename)
            {
                CheckIfValidFilename(filename);

                if (IsMigrateRequired(filename))
                {
                    this.migrateHtfFile = filename;
                }

                // The deserializer is looked up by the "RapidPro" name on every call.
                return CreatorFactory.GetSerializer.GetDeserializer("RapidPro").Deserialize(filename);
            }

            internal void SaveTopology(string tempFileName)
            {

                // Without a held topology nothing is written, and an existing file at the path is
                // left untouched.
                if (this.parent.topology != null)
                {

                    // The old file is removed first, so Save always writes to a path with no file
                    // on it.
                    if (File.Exists(tempFileName))
                    {
                        File.Delete(tempFileName);
                    }


                    this.parent.topology.Save(tempFileName);
                }
            }

            private static void CheckIfValidFilename(string filename)
            {
            }

            private bool IsMigrateRequired(string file)
            {
                return false;
            }

            private bool IsValidFileForLoad(string path)
            {

                File.Exists(path);

                return true;
            }

            private ITopology MigrateHWTopology(string filename)
            {
                return null;
            }

        }

        #endregion

    }
}
