/*
 * Represents a rack in the hardware tree. Construction and cloning delegate to HardwareObject,
 * either from explicit values or from a memento.
 */
using System;
using System.Runtime.InteropServices;
using torneTec.HostCoreServer.HWSystem.Frame.Builder;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    [Serializable, ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    public class Rack : HardwareObject, IRack
    {
        #region Init + Accessor Methods
        public Rack(string name,
                    ModulePosition pos,
                    INode data,
                    Topology topology)
            : base(name, pos, data, topology)
        {}

        public Rack(IHWMemento memento, Topology topology)
            : base(memento, topology)
        {}
        #endregion

        #region IHardwareObject Members

        /// <summary>
        /// Clones by building a fresh memento from this rack's internal name and device type, the
        /// given position and the node returned by CloneProperties. Inventory data is passed as
        /// null, so the clone starts without it. The topology argument must be a Topology instance,
        /// because it is cast before use.
        /// </summary>
        public override IHardwareObject Clone(ModulePosition position, ITopology topology)
        {
            INode newNode = this.CloneProperties();
            return new Rack(new HWMemento(
                            this.InternalName,                  //Internal Name
                            this.DeviceType,                    //Device Type
                            position,                           //Position
                            null,         //Inventory Information
                            newNode                             //Properties
                            ),
                            (Topology)topology);
        }

        #endregion
    }
}
