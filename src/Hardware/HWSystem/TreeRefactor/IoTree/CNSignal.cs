/*
 * Defines a signal that belongs to a computation-node channel. The StandardSignal base receives
 * its pin info and channel number, and the constructor creates a property node under the channel
 * and registers the signal with its owning node. GetMemento later captures its pin and name.
 */
using System;
using System.Collections.Generic;
using torneTec.HostCoreServer.HWSystem.Frame.Builder;
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    [Serializable,
     System.Diagnostics.DebuggerDisplay("{Pin.Type}, {Pin.PinNumber}")]
    public class CNSignal : StandardSignal, IIOSignal
    {
        private const string SignalPrefix = "Signal ";

        private readonly string name;
        private INode properties;
        private readonly object syncRoot = new object();


        /// <summary>
        /// cnNode must actually be a ComputationNode, because the constructor casts it to that type
        /// and adds this signal to it.
        /// </summary>
        internal CNSignal(IHardwareObject cnNode, string name, SignalPosition position, CNChannel channel, IDictionary<string, object> inventoryData)
            : base(new PinInfo(cnNode, position), channel.ChannelNumber, inventoryData)
        {
            this.name = name;
            // For a position with SlotPinNumber 7, the node path is "Signals\Signal 7" relative to
            // the channel's properties.
            this.properties = channel.Properties.AddNode("Signals\\Signal " + position.SlotPinNumber.ToString());
            ((ComputationNode)cnNode).Add(this);
            this.CheckInvariant();
        
        }

        #region IIOSignal メンバ

        public override string Name
        {
            get { return name; }
        }

        public INode Properties
        {
            get
            {
                return properties;
            }
        }

        #endregion

        internal IIOSignalMemento GetMemento()
        {
            return new IOSignalMemento(this.Pin, this.Name);
        }

        private void CheckInvariant()
        { 
        }
    }
}
