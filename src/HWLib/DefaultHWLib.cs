/*
 * Serves as the fallback library when no library can be created for a name. Its queries return
 * empty arrays, while indexing forwards to the main library given at construction.
 */
using System.Collections.Generic;

using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem.HWLib
{
    internal class DefaultHWLib : IHWLib
    {
        private IHWLib main;

        internal DefaultHWLib(IHWLib main)
        {
            this.main = main;
        }

        #region IHWLib Members

        public IHWLib this[string index]
        {
            get 
            {
                // When main is the HWLib facade, an empty name returns the facade and any other
                // name loads or reuses its cached library.
                return main[index];
            }
        }

        public System.Collections.Generic.IList<IHardwareObject> GetAllElements()
        {
            return new IHardwareObject[] { };
        }

        public System.Collections.Generic.IList<IHardwareObject> GetObjectByDsNumber(uint dsNumber)
        {
            return new IHardwareObject[] { };
        }

        #endregion
    }
}
