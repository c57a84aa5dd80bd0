/*
 * Holds a snapshot of one hardware device: name, device name, module position, topology node and
 * an inventory of named values. A null inventory is replaced by an empty dictionary at
 * construction. Because of that, enumeration yields no pairs and GetInventory returns null for
 * every name. Both enumerators forward to the inventory dictionary.
 */
using System.Collections;
using System.Collections.Generic;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    /* ==============================================================================\

						DESCRIPTION

					Synopsis:	Basic implementation of a Memento for
								HW devices.

	\============================================================================== */


    internal class HWMemento : IHWMemento
    {
        #region fields
        readonly string deviceName;
        /// <summary>
        /// Only assigned in the constructor. It holds the caller's dictionary reference, not a
        /// copy, so later changes made by the caller show through.
        /// </summary>
        IDictionary<string, object> inventory;
        readonly string name;
        readonly ModulePosition position;
        readonly INode topologyData;
        #endregion


        #region construction
        internal HWMemento(
            string name,
            string deviceName,
            ModulePosition position,
            IDictionary<string, object> inventory,
            INode topologyData
            )
        {
            this.topologyData = topologyData;
            this.inventory = inventory;
            this.position = position;
            this.deviceName = deviceName;
            this.name = name;
            // Replacing null here means the null branches below are never taken for objects built
            // by this constructor.
            if (this.inventory == null)
            {
                this.inventory = new Dictionary<string, object>();
            }
        }
        #endregion

        #region IEnumerable<KeyValuePair<string,object>> Members

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            if (inventory != null)
            {
                return inventory.GetEnumerator();
            }
            else
            {
                return null;
            }
        }
        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            if (inventory != null)
            {
                return inventory.GetEnumerator();
            }
            else
            {
                return null;
            }
        }

        #endregion

        #region IHWMemento Members

        public string DeviceName
        {
            get
            {
                return this.deviceName;
            }
        }

        public ModulePosition ModulePosition
        {
            get
            {
                return this.position;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
        }

        public INode Properties
        {
            get
            {
                return this.topologyData;
            }
        }

        /// <summary>
        /// TryGetValue sets obj to null when the key is absent. For example, asking for a name not
        /// in the inventory returns null rather than throwing.
        /// </summary>
        public object GetInventory(string name)
        {
            object obj;
            if (this.inventory != null)
            {
                this.inventory.TryGetValue(name, out obj);
            }
            else
            {
                obj = null;
            }
            return obj;
        }

        #endregion
    }
}
