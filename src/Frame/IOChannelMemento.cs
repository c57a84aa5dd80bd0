/*
 * Holds a snapshot of one I/O channel: channel number, name, device name, module position,
 * topology node and the mementos of its signals. SignalCount returns the count passed in, which is
 * stored apart from the signals sequence and never checked against it. GetInventory returns null
 * for every name, and both enumerators return null.
 */
using System.Collections;
using System.Collections.Generic;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    /* ==============================================================================\

						DESCRIPTION

					Synopsis:	Basic implementation of a Memento for
								I/O channels.

	\============================================================================== */


    internal class IOChannelMemento : IIOChannelMemento
    {
        #region fields
        readonly uint channelNo;
        /// <summary>
        /// Kept independently of signals. For example, three signal mementos may be passed with a
        /// count of 0, and SignalCount then reports 0.
        /// </summary>
        readonly int count;
        readonly string deviceName;
        readonly string name;
        readonly ModulePosition position;
        /// <summary>
        /// Stored as given with no null check. The sequence is neither enumerated nor copied here.
        /// </summary>
        readonly IEnumerable<IIOSignalMemento> signals;
        readonly INode topologyData;
        #endregion

        #region construction
        internal IOChannelMemento(
            string name,
            uint channelNo,
            INode data,
            string deviceName,
            ModulePosition position,
            IEnumerable<IIOSignalMemento> signals,
            int count)
        {
            this.channelNo = channelNo;
            this.topologyData = data;
            this.deviceName = deviceName;
            this.position = position;
            this.name = name;
            this.count = count;
            // A deferred query passed here is evaluated again each time a caller enumerates
            // Signals.
            this.signals = signals;
        }
        #endregion

        #region IIOChannelMemento Members

        public uint ChannelNumber
        {
            get
            {
                return this.channelNo;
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

        #endregion

        #region IIOCategory Members

        public int SignalCount
        {
            get
            {
                return this.count;
            }
        }

        public IEnumerable<IIOSignalMemento> Signals
        {
            get { return this.signals; }
        }

        #endregion

        #region IEnumerable<KeyValuePair<string,object>> Members

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return null;
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return null;
        }

        #endregion

        #region IHWMemento Members

        /// <summary>
        /// Returns null for any name, whatever was passed to the constructor.
        /// </summary>
        public object GetInventory(string name)
        {
            return null;
        }

        #endregion

    }
}
