/*
 * Models one pin of a hardware module. Its display name is not stored but looked up in the
 * module's configuration each time Name is read.
 */
using System.Collections.Generic;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    /// <summary>
    /// A specific HWModule signal/pin
    /// </summary>
    public class HWSignal : StandardSignal, IHWSignal
    {
        #region Member Data
        private HWModule parentModule;
        private SignalPosition signalPosition;
        private readonly object syncRoot = new object();

        #endregion

        #region Init + Accessor methods

        internal HWSignal(HWModule parentModule, SignalPosition pos,uint channelNo, IDictionary<string, object> inventoryData)
            : base(new PinInfo(parentModule,pos),channelNo,inventoryData)
        {
            this.signalPosition = pos;
            this.parentModule = parentModule;
        }
        #endregion

        #region IHWSignal Members

        public override string Name
        {
            get 
            {
                // With a topology set, the parent's ConfigElement is taken as a ModuleBlock and
                // asked for the port at this signal's position. A missing topology, a
                // non-ModuleBlock element or an unknown port each yield an empty string rather
                // than null.
                lock (this.syncRoot)
                {
                    if (this.parentModule.Topology != null)
                    {
                        // Parent returns the HWModule passed to the constructor, so this cast
                        // succeeds.
                        ModuleBlock moduleBlock = ((HWModule)this.Parent).ConfigElement as ModuleBlock;
                        IModulePort port = moduleBlock != null ? moduleBlock.GetModulePort(this.signalPosition) : null;
                        if (port != null)
                        {
                            return port.Name;
                        }
                    }
                    return "";
                }
            }
        }

        public IHWModule Parent
        {
            get { return this.parentModule; }
        }
        
        public SignalPosition SignalPosition
        {
            get { return this.signalPosition; }
        }
        #endregion

        internal HWModule Module
        {
            get { return this.parentModule; }
        }
    }
}
