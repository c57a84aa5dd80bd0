/*
 * Implements one channel of an HWModule by mostly delegating to that module. It shares the
 * module's lock objects, reads its name from the module's configuration block and its properties
 * from the module itself, and lists signals through the module's SignalFinder by channel number.
 * New signals are created with this channel number, kept in a local array and also registered in
 * the module's pin table. Mounting read and write calls pass straight to the module.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using torneTec.HostCoreServer.HWSystem.Frame.Builder;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    /// <summary>
    /// Channel/port of a HWModule
    /// </summary>
    [Serializable,
    ComVisible(true)]
    internal class HWChannel : IHWChannel
    {

        #region Member Data
        private readonly uint channelNo;
        private readonly object diagnosisSyncRoot;
        private readonly HWModule parent;
        private readonly ChannelPosition position;
        private readonly object syncRoot;
        private HWSignal[] signals = new HWSignal[0];
        #endregion

        #region Initialization + Checked Accessor Functions
        internal HWChannel(uint channelNo, uint slot, HWModule parent,uint channelNoOnSlot)
        {
            this.channelNo = channelNo;
            this.parent = parent;
            // Sharing the module's SyncRoot means that locking on a channel also blocks the module
            // and every sibling channel.
            this.syncRoot = parent.SyncRoot;
            this.diagnosisSyncRoot = parent.DiagnosiSyncRoot;
            // The position is the slot plus the channel number on that slot; HWModule.AddChannel
            // always passes 0 for the latter.
            this.position = new ChannelPosition(slot, channelNoOnSlot);
        }
        #endregion

        #region IHWChannel Members

        public uint ChannelNo
        {
            get { return this.channelNo; }
        }

        public IHWObjectConfiguration ExistingBlock
        {
            get { return null; }
        }

        public string Name
        {
            get 
            {
                lock (this.syncRoot)
                {
                    // Looks the name up in the module's ModuleBlock by this channel number; when
                    // that lookup returns null, including when the module has no ModuleBlock, the
                    // name is an empty string.
                    IModuleChannel modChannel = this.parent.GetChannel( (int)this.channelNo);
                    if (modChannel != null)
                    {
                        return modChannel.Name;
                    }
                    return "";
                }
            }
        }
        
        public IHWModule Parent
        {
            get { return this.parent; }
        }

        public INode Properties
        {
            get 
            {
                lock (this.syncRoot)
                {
                    // There is no per-channel properties node; every channel returns its module's
                    // node.
                    return this.parent.Properties;
                }
            }
        }
        
        public uint RelativeSlot
        {
            get { return this.position.Slot; }
        }
        
        public ICollection<IHWSignal> Signals
        {
            // Built from the module's pins for this channel number, not from the local signals
            // array.
            get { return this.parent.SignalFinder.CopyPins<IHWSignal>(this.channelNo); }
        }

        public IList<IHWSystemTreeItem> SubTreeItems
        {
            get { return null; }
        }

        public string TreeItemType
        {
            get { return "Channel"; }
        }
        #endregion


        public IHWSignal AddSignal(SignalPosition position)
        {
            return AddSignal(position, null);
        }

        public void AddSignal(IHWSignal signal)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public IHWSignal AddSignal(SignalPosition position, IDictionary<string, object> inventoryData)
        {
            int oldLen = 0;
            if (this.signals != null)
            {
                oldLen = signals.Length;
            }
            HWSignal signal = new HWSignal(this.parent, position, this.channelNo, inventoryData);
            // The array grows by one element per call, so adding n signals copies the array n
            // times.
            Array.Resize<HWSignal>(ref this.signals, oldLen + 1);
            this.signals[oldLen] = signal;
            // Registering in the module's pin dictionary throws ArgumentException when another
            // signal already has an equal pin.
            this.parent.AddSignal(signal);
            return signal;
        }

        #region IHWChannelCreator メンバ

        public IHWSignalCreator GetBuilder()
        {
            return this;
        }
        #endregion

        #region IMountingHWAccess メンバ

        public void ReadMountingParameters()
        {
            this.parent.ReadMountingParameters();
        }

        public override string ToString()
        {
            return this.Name;
        }

        public void WriteMountingParameters()
        {
            this.parent.WriteMountingParameters();
        }
        #endregion

        #region Misc Accessor Functions
        internal ChannelPosition Position
        {
            get { return this.position; }
        }
        #endregion
    }
}
