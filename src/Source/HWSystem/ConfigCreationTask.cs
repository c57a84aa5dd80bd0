/*
 * When executed, the task casts the hardware object supplied through the HardwareObject parameter
 * to the concrete HardwareObject class, has it initialise its configuration, and reports false.
 */
using System;
using System.Collections.Generic;

using torneTec.HostCoreServer.AssemblyLoad;
using torneTec.HostCoreServer.HWSystem.Frame.Plugins;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    internal class ConfigCreationTask : ITask
    {
        IHardwareObject module;

        #region ITask Members

        public ICollection<string> DependsOn
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public string FullName
        {
            get { return "Init.ConfigurationCreation"; }
        }

        [Parameter("HardwareObject")]
        public IHardwareObject HardwareObject
        {
            set { module = value; }
            get { return module; }
        }

        /// <summary>
        /// HardwareObject must be set first: a null module, or any other IHardwareObject
        /// implementation, makes the cast throw.
        /// </summary>
        public bool Execute()
        {
            ((HardwareObject)module).InitConfig();
            
            return false;
            
        }

        #endregion
    }
}
