/*
 * Extends the device memento with the I/O component mementos of a device. The base class stores
 * name, position, inventory and topology node, and this class adds the components and a count. A
 * null component sequence becomes an empty array, so Components can always be enumerated.
 * ComponentCount still returns the count passed in.
 */
using System.Collections.Generic;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    /* ==============================================================================\

						DESCRIPTION

					Synopsis:	Basic implementation of a Memento for
								HW devices that contain I/O components.

	\============================================================================== */


    internal class IONodeMemento : HWMemento, IIONodeMemento
    {
        #region fields
        readonly IEnumerable<IIOComponentMemento> components;
        readonly int count;
        #endregion

        #region construction
        internal IONodeMemento(
            string name,
            string deviceName,
            ModulePosition position,
            IDictionary<string, object> inventory,
            INode topologyData,
            IEnumerable<IIOComponentMemento> components,
            int count)
            : base(name, deviceName, position, inventory, topologyData)
        {
            this.components = components;
            this.count = count;
            if (this.components == null)
            {
                // The count is not adjusted. For example, null components with a count of 3 give
                // an empty sequence while ComponentCount reports 3.
                this.components = new IIOComponentMemento[0];
            }
        }
        #endregion


        #region IIONodeMemento Members

        public int ComponentCount
        {
            get
            {
                return this.count;
            }
        }

        public IEnumerable<IIOComponentMemento> Components
        {
            get { return this.components; }
        }

        #endregion
    }
}
