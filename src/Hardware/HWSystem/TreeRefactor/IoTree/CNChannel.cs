/*
 * Represents one numbered channel of a computation-node component and holds the signals created on
 * it. The constructor registers a "Channel n" properties node under the owning component. Every
 * AddSignal overload ends in the four-argument one, which builds a CNSignal bound to the
 * component's node and appends it to the channel's list. GetMemento snapshots the channel and its
 * signals in insertion order, and GetSignal finds a signal by pin position.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.HWSystem.Frame.Builder;
using torneTec.Hcs.HWSystem.Services;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    [ComVisible(true),
    System.Diagnostics.DebuggerDisplay("{name} (Ch {ChannelNumber})")]
    public class CNChannel : IIOChannel, IIOSignalCreator
    {
        private const string ChannelPrefix = "Channel ";

        private uint channelNo;
        private readonly string name;
        private readonly CNComponent parent;

        [NonSerialized]
        private readonly List<IIOSignal> signals = new List<IIOSignal>();
        internal CNChannel(CNComponent parent, uint channelNo)
        {
            this.channelNo = channelNo;
            this.parent = parent;
            // Each channel gets its own child properties node on the parent component; for
            // example, channel 3 adds a node named "Channel 3".
            this.properties = parent.Properties.AddNode(string.Format("Channel {0}", channelNo));
            this.name = ChannelPrefix + channelNo.ToString();

        }


        #region IIOChannel メンバ

        public uint ChannelNumber
        {
            get { return channelNo; }
        }

        private INode properties;
        public INode Properties
        {
            get { return properties; }
        }

        public ICollection<IIOSignal> Signals
        {
            get { return signals; }
        }

        public IIOSignal AddSignal(SignalPosition position)
        {
            return AddSignal(position, null);
        }

        public IIOSignal AddSignal(string name, SignalPosition position)
        {
            return AddSignal(name, position, null);
        }

        public IIOSignal AddSignal(SignalPosition position, IDictionary<string, object> inventoryData)
        {
            // Signals created without a name get an empty string, not null.
            return AddSignal("", position, inventoryData);
        }

        public IIOSignal AddSignal(string name, SignalPosition position, IDictionary<string, object> inventoryData)
        {
            IIOSignal signal = new CNSignal(parent.CnNode, name, position, this, inventoryData);
            signals.Add(signal);
            return signal;
        }

        #endregion

        #region IIOSignalCreator メンバ

        public IIOSignalCreator GetSignalCreator()
        {
            return this;
        }
        #endregion

        internal IIOChannelMemento GetMemento()
        {
            // The cast expects every entry to be a CNSignal, as AddSignal creates; any other type
            // in the list makes it throw InvalidCastException.
            IIOSignalMemento[] signalMementos = new IIOSignalMemento[signals.Count];
            for (int i = 0; i < signals.Count; i++)
            {
                signalMementos[i] = ((CNSignal)signals[i]).GetMemento();
            }
            // The channel's position reuses the node's system, rack, layer, board, slot and DS
            // number, and tags it as "IOChannel" with this channel number.
            ModulePosition pos = parent.CnNode.ModulePosition;
            return new IOChannelMemento(name,
                                       channelNo,
                                       this.Properties,
                                       "",
                                       new ModulePosition(pos.System, pos.Rack, pos.Layer, pos.Board,
                                                          pos.Slot, pos.DSNumber, "IOChannel", channelNo),
                                           signalMementos, signalMementos.Length);
        }

        public IIOSignal GetSignal(IPinPosition id)
        {
		    // Linear scan: the first signal whose pin equals id wins, and null comes back when
		    // none matches.
		    foreach(IIOSignal signal in signals)
            {
                if (signal.Pin.Equals(id))
                    return signal;
            }

		    return null;
        }
    }
}
