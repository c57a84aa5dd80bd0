/*
 * Represents a component beneath a computation-node I/O node and acts as its own channel factory.
 * AddChannel wraps each new channel in a CNChannel tied back to this component and appends it to
 * an internal list. The public views are read-only wrappers over that list, and GetMemento
 * snapshots the channels in creation order.
 */
using System;
using System.Collections.Generic;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.HWSystem.Frame.Builder;
using System.ComponentModel;
using torneTec.Hcs.HWSystem.Services;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    public class CNComponent : IIOComponent, IIOChannelCreator
    {
        private const string ComponentPrefix = "Component ";

        private readonly IIONode cnNode;
        private readonly string name;
        private INode properties;
        private readonly string typename;

        private readonly uint unitno;
        [NonSerialized]
        private readonly List<IIOChannel> channels = new List<IIOChannel>();

        [NonSerialized]
        private List<IIOComponent> components = new List<IIOComponent>();
        #region IIOComponent メンバ

        public ICollection<IIOChannel> Channels
        {
            // AsReadOnly wraps the list rather than copying it, so callers see channels added
            // later but cannot add or remove any themselves.
            get { return channels.AsReadOnly(); }
        }

        public INode Properties
        {
            get { return properties; }
        }

        public ICollection<IIOComponent> SubComponents
        {
            get { return components.AsReadOnly(); }
        }

        public string TypeName
        {
            get { return typename; }
        }

        public uint UnitNo
        {
            get { return unitno; }
        }

        #endregion

        #region IIOChannelCreator メンバ
        #region IIOChannelCreator メンバ

        /// <summary>
        /// channelNo is not checked for duplicates, so calling this twice with the same number adds
        /// two channels.
        /// </summary>
        public IIOChannel AddChannel(uint channelNo)
        {
            CNChannel channel = new CNChannel(this, channelNo);
            channels.Add(channel);
            return channel;
        }

        #endregion

        #region IIOChannelCreator メンバ


        /// <summary>
        /// Returns this instance, so channels made through the creator land in this component's own
        /// list.
        /// </summary>
        public IIOChannelCreator GetChannelCreator()
        {
            return this;
        }

        #endregion


        #endregion

        #region Member functions
        internal CNComponent(IIONode cnNode)
        {
            this.cnNode = cnNode;
            // Adds a child property node named "Component 0" under the I/O node's properties; the
            // index is 0 for every instance.
            this.properties = cnNode.Properties.AddNode(string.Format("Component {0}", 0));
        }

        internal IIONode CnNode
        {
            get { return cnNode; }
        }

        internal IOComponentMemento GetMemento()
        {
            IIOChannelMemento[] channelMementos = new IIOChannelMemento[channels.Count];
            for (int i = 0; i < channels.Count; i++)
            {
                // The cast holds because AddChannel only ever inserts CNChannel instances.
                channelMementos[i] = ((CNChannel)channels[i]).GetMemento();
            }
            return new IOComponentMemento(channelMementos, channelMementos.Length);
        }
        #endregion
    }
}
