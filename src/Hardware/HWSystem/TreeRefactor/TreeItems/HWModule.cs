/*
 * Models a hardware module whose signals are all held in one dictionary keyed by pin position,
 * whether added directly at channel 0 or through one of its HWChannel objects. Channels are kept
 * in an array that grows by one element per AddChannel call. Per-channel and module-level views
 * are produced by the SignalFinder created over this module. Channel names and module-channel data
 * come from the ModuleBlock used as its configuration element, and mounting reads and writes run
 * named InitStructure steps.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using torneTec.HostCoreServer.HWSystem.Frame.Builder;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    [Serializable,
     ComVisible(true)]
     public class HWModule : HardwareObject, IHWModule, IMountingHWAccess
    {

        #region Member Data
        private HWChannel[] channels;

        /// <summary>
        /// Every signal of the module, keyed by pin. Dictionary.Add is used throughout, so a second
        /// signal with an equal pin throws ArgumentException.
        /// </summary>
        private readonly Dictionary<IPinPosition, ISignal> completePins;

        private readonly SignalFinder signalFinder;

        #endregion

        #region Properties

        internal SignalFinder SignalFinder
        {
            get { return signalFinder; }
        }

        internal ICollection<ISignal> CompletePins
        {
            get { return completePins.Values; }
        }
        #endregion

        #region Initialization + Checked Accessor Functions
        public HWModule(string name,
                            ModulePosition pos,
                            INode data,
                            Topology topology,
                            IDictionary<string, object> inventoryData)
            : base(name, pos, data, topology, inventoryData)
        {
            this.signalFinder = new SignalFinder(this);
            this.completePins = new Dictionary<IPinPosition, ISignal>();
            // Only this constructor writes the Layer value; the memento constructor leaves the
            // properties as the base class set them.
            this.InitDataModel();
        }

        public HWModule(IHWMemento memento, Topology topology)
            : base(memento, topology)
        {
            this.signalFinder = new SignalFinder(this);
            this.completePins = new Dictionary<IPinPosition, ISignal>();
        }
        #endregion

        internal IList<StandardSignal> ConnectorSidePins
        {
            // Channel number 0 is the number that the module's own AddSignal gives its signals;
            // Pins and ModuleSpecificSignals ask for the same number with other element types.
            get { return this.SignalFinder.CopyPins<StandardSignal>(0); }
        }

        private void AddSignal(ISignal signal)
        {
            completePins.Add(signal.Pin, signal);
        }

        /// <SUMMARY>
        /// Function checks if the TempProperties block for this HWModule is setup correctly.
        /// If not, it creates the necesarry values.
        /// </SUMMARY>
        private void InitDataModel()
        {
            IValue layer;
            if (this.Properties.TryGetValue("Layer", out layer))
            {
                // An existing Layer value is overwritten with the module position's layer, and a
                // missing one is added, so the property matches the position at construction.
                layer.SetValue(this.ModulePosition.Layer);
            }
            else
            {
                this.Properties.AddValue("Layer", this.ModulePosition.Layer);
            }
        }


        #region IHWModule メンバ

        public IList<IConnectorPin> Pins
        {
            get { return this.SignalFinder.CopyPins<IConnectorPin>(0); }
        }

        public IList<IHWChannel> Channels
        {
            get
            {
                // Returns null, not an empty list, when no channel has been added; otherwise it
                // returns a fresh list, so callers cannot change the array.
                if (channels != null)
                {
                    IHWChannel[] copyList = new IHWChannel[this.channels.Length];
                    channels.CopyTo(copyList, 0);
                    return new List<IHWChannel>(copyList);
                }
                else
                {
                    return null;
                }
            }
        }

        public IList<IHWSignal> Signals
        {
            get
            {
                List<IHWSignal> signals = new List<IHWSignal>();
                foreach (ISignal pin in this.completePins.Values)
                {
                    // Entries in the dictionary that are not IHWSignal are left out.
                    IHWSignal signal = pin as IHWSignal;
                    if (signal != null)
                    {
                        signals.Add(signal);
                    }
                }
                return signals;
            }
        }


        public IHWChannel GetHWChannel(uint channelNo)
        {
            // Linear search under the module lock; with duplicate channel numbers, the first
            // channel added wins.
            lock (this.SyncRoot)
            {
                if (this.channels == null)
                {
                    return null;
                }
                foreach (HWChannel channel in this.channels)
                {
                    if (channel.ChannelNo == channelNo)
                    {
                        return channel;
                    }
                }
                return null;
            }
        }
        #endregion

        internal IList<IHWSignal> ModuleSpecificSignals
        {
            get
            {
                return this.SignalFinder.CopyPins<IHWSignal>(0);
            }
        }

        internal IModuleChannel GetChannel(int channelNo)
        {
            // Returns null when the configuration element is missing or is not a ModuleBlock.
            ModuleBlock moduleBlock = this.ConfigElement as ModuleBlock;
            if (moduleBlock != null)
            {
                return moduleBlock.GetModuleChannel(channelNo);
            }
            return null;
        }


        internal ConnectorPin GetConnectorPin(IPinPosition position)
        {
            ISignal startPin;
            this.completePins.TryGetValue(position, out startPin);
            // Follows the first connection of the signal at this position and returns it only if
            // it is a ConnectorPin; every other case returns null.
            if (startPin != null && startPin.Connected != null && startPin.Connected.Length > 0)
            {
                return startPin.Connected[0] as ConnectorPin;
            }
            return null;
        }

        #region IHardwareObject methods

        #region Create test data block
        internal override IHWObjectConfiguration DoInitConfig()
        {
            // Both this and CreateConfigElement build a new ModuleBlock on each call.
            return this.CreateModuleBlock();
        }
        #endregion

        public override IHWObjectConfiguration CreateConfigElement()
        {
            return new ModuleBlock(this);
        }

        internal ModuleBlock CreateModuleBlock()
        {
            return new ModuleBlock(this);
        }
        #endregion

        public override ICollection<ISignal> SignalPins
        {
            get { return this.completePins.Values; }
        }

        #region IHWModuleCreator メンバ

        public IHWModuleCreator GetBuilder()
        {
            return this;
        }

        public IHWSignalCreator AddChannel(uint channelNo, uint slot)
        {
            int oldLen = 0;
            if (this.channels != null)
            {
                oldLen = channels.Length;
            }
            // The channel number on the slot is always 0 here; the channel is returned as the
            // creator for its own signals.
            HWChannel channel = new HWChannel(channelNo, slot, this, 0);
            Array.Resize<HWChannel>(ref this.channels, oldLen + 1);
            this.channels[oldLen] = channel;
            return channel;
        }

        public IHWSignal AddSignal(SignalPosition position)
        {
            return AddSignal(position, null);
        }

        public IHWSignal AddSignal(SignalPosition position, IDictionary<string, object> inventoryData)
        {
            // Module-level signals get channel number 0.
            HWSignal signal = new HWSignal(this, position, 0, inventoryData);
            this.completePins.Add(signal.Pin, signal);
            return signal;
        }


        #endregion

        public void AddSignal(IHWSignal signal)
        {
            this.completePins.Add(signal.Pin, signal);
        }

        #region IMountingHWAccess メンバ

        public void ReadMountingParameters()
        {
            // Mounting parameters are read and written for the whole module; HWChannel forwards
            // its calls here too.
            this.InitStructure("Read.Mounting");
        }

        public void WriteMountingParameters()
        {
            this.InitStructure("Write.Mounting");
        }

        #endregion

    }
}
