/*
 * Acts as a facade over hardware libraries registered through HWLibAttribute, marked as the
 * singleton named "HWLib". Libraries are created by name on first request through AssemblyLoader
 * and cached in libs. If creation throws or yields null, the shared DefaultHWLib is cached under
 * that name instead. GetAllElements and GetObjectByDsNumber first load every installed library
 * once, then merge the results of every cached library.
 */
using System;
using System.Collections.Generic;

using torneTec.HostCoreServer;
using torneTec.HostCoreServer.HWSystem.Log;
using torneTec.HostCoreServer.HWSystem.Frame;
using System.Security;
using torneTec.HostCoreServer.AssemblyLoad;

namespace torneTec.HostCoreServer.HWSystem.HWLib
{
    /// <summary>
    /// Specialized ModelLibrary. It implements IHWLib
    /// </summary>
    [Singleton(Name = "HWLib")]
    public class HWLib : IHWLib
    {
        #region Fields
        /// <summary>
        /// Set after the first full load, so later calls skip the attribute scan. Libraries
        /// installed afterwards are reached only through the indexer by name.
        /// </summary>
        private bool allLibrariesLoaded;
        /// <summary>
        /// Created on first use, and the one instance is shared by every name that falls back.
        /// </summary>
        private IHWLib defaultHWLib;
        private ILogger logger;
        private Dictionary<string, IHWLib> libs = new Dictionary<string, IHWLib>();
        #endregion
        /// <summary>
        /// Gets IHWLib which dose not contain any element
        /// </summary>
        internal IHWLib DefaultHWLib
        {
            get
            {
                if (defaultHWLib == null)
                {
                    defaultHWLib = new DefaultHWLib(this);
                }
                return defaultHWLib;
            }
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public HWLib()
        {
            this.logger = LoggerFactory.GetLogger(typeof(HWLib));
        }
        #region IHWLib Members

        /// <summary>
        /// Gets a submodel indexed by the supplied categories
        /// </summary>
        /// <param name="index">Name of the category</param>
        /// <returns>HW library</returns>
        public IHWLib this[string index]
        {
            get
            {
                // Both null and empty return this facade, so a lookup with no category stays at
                // the top level.
                if (string.IsNullOrEmpty(index))
                {
                    return this;
                }
                return LoadLibrary(index);
            }
        }

        /// <summary>
        /// Implements IHWLib
        /// </summary>
        /// <returns>
        /// All devices in the library
        /// </returns>
        public IList<IHardwareObject> GetAllElements()
        {
            LoadAllLibraries();
            List<IHardwareObject> objects = new List<IHardwareObject>();
            // Walks every cached entry, including libraries loaded earlier through the indexer and
            // fallbacks, which contribute nothing.
            foreach (IHWLib lib in libs.Values)
            {
                IList<IHardwareObject> gotObjects = lib.GetAllElements();
                // Null or empty results are skipped, so the merged list holds only real objects.
                if (gotObjects != null && gotObjects.Count > 0)
                {
                    objects.AddRange(gotObjects);
                }
            }

            return objects;
        }

        /// <summary>
        /// Implements IHWLib
        /// </summary>
        /// <param name="dsNumber">uint</param>
        /// <returns>IHardwareObject</returns>
        public IList<IHardwareObject> GetObjectByDsNumber(uint dsNumber)
        {
            LoadAllLibraries();
            
            List<IHardwareObject> objects=new List<IHardwareObject>();
 
            foreach (IHWLib lib in libs.Values)
            {
                IList<IHardwareObject> gotObjects = lib.GetObjectByDsNumber(dsNumber);
                if (gotObjects != null&& gotObjects.Count > 0)
                {
                    objects.AddRange(gotObjects);
                }
            }

            logger.DebugFormat("{0} hardwareobjects found", objects.Count);
            return objects;
        }

        #endregion
        private void LoadAllLibraries()
        {
            if (allLibrariesLoaded == false)
            {
               // Each installed name goes through LoadLibrary, so names already cached are reused
               // rather than created again.
               IList<HWLibAttribute> allLibs=AssemblyLoader.ShowAllInstalledAttributes<HWLibAttribute>();
           
            
                foreach(HWLibAttribute attribute in  allLibs)
                {
                    LoadLibrary(attribute.Name);
                }
                allLibrariesLoaded = true;

            }
        }

        private IHWLib LoadLibrary(string index)
        {
            IHWLib lib = null;
            if (libs.ContainsKey(index))
            {
                lib = libs[index];
                
            }
            else
            {
                try
                {
                    // An exception is logged and then treated like a null result, so the fallback
                    // below applies.
                    lib = AssemblyLoader.CreateObjectHavingAttribute<IHWLib>(new HWLibAttribute(index));
                }
                catch (Exception exc)
                {
                    this.logger.Error("Exception occured while creating HWLib", exc);
                }

                // For example, a name "X" with no creatable library gets DefaultHWLib cached under
                // "X", and later lookups return it without trying again.
                if (lib == null)
                {
                    logger.WarnFormat("Default Logger created for system {0}", index);
                    lib = this.DefaultHWLib;
                    Dictionary<string, object> hwLibDict = new Dictionary<string, object>();
                    hwLibDict.Add("HWLib", this);
                    // The back reference is set on the shared fallback again for each name that
                    // falls back.
                    PropertySetter.Set(lib, hwLibDict);
                }
                // Die Library zum Cache hinzuf³gen
                libs.Add(index, lib);
            }
            return lib;
        }
    }
}
