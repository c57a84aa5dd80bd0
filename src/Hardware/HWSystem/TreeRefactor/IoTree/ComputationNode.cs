/*
 * Models a computation node as a tree of components, channels and signals, alongside a pin-keyed
 * sorted index of its CNSignals. The tree is built through AddComponent and the creator objects it
 * hands out. That happens either from a memento in the constructor or in Clone, which feeds an
 * empty memento into the constructor and then copies the tree. GetSignal, SignalPins and Signals
 * read only the sorted index, which Add fills, while GetMemento and GetChannel walk the component
 * tree instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using torneTec.HostCoreServer.HWSystem.Frame.Builder;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.Hcs.HWSystem.Services;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    [Serializable,
    ComVisible(true),
    System.Diagnostics.DebuggerDisplay("Computation node with {components.Count} CNComponents ({channels.Count} channels)")]
    public class ComputationNode : HardwareObject, IIONode, IIOComponentCreator
    {
        [NonSerialized]
        private List<IIOComponent> components = new List<IIOComponent>();
        [NonSerialized]
        private readonly List<IIOChannel> channels = new List<IIOChannel>();
        /// <summary>
        /// Index of signals by pin position, ordered by PinPositionComparer, so SignalPins and
        /// Signals list signals in that order rather than in insertion order.
        /// </summary>
        private readonly SortedDictionary<IPinPosition, CNSignal> signals = new SortedDictionary<IPinPosition, CNSignal>(new PinPositionComparer());

        #region Initialization + Checked Accessor Functions
        internal ComputationNode(IIONodeMemento memento, Topology topology)
            : base(memento, topology)
        {
            // Field initializers run before the base constructor, so components is already an
            // empty list when this loop calls AddComponent.
            foreach (IIOComponentMemento component in memento.Components)
            {
                IIOChannelCreator copiedComponent = this.AddComponent().GetChannelCreator();
                foreach (IIOChannelMemento channel in component.Channels)
                {
                    IIOSignalCreator copiedChannel = copiedComponent.AddChannel(channel.ChannelNumber).GetSignalCreator();
                    foreach (IIOSignalMemento signal in channel.Signals)
                    {
                        // Only name, pin number and pin type are carried over: the slot is set to
                        // 0 and no inventory data is passed to the new signal.
                        copiedChannel.AddSignal(signal.Name, new SignalPosition(0, signal.Pin.PinNumber, signal.Pin.Type));
                    }
                }
            }
        }

        internal ComputationNode(string name,
                                  ModulePosition pos,
                                  INode data,
                                  Topology topology,
                                  IDictionary<string, object> inventoryData)
            : base(name, pos, data, topology, inventoryData)
        {
        }

        #endregion

        #region Hardware Object Interface Methods
        public override IHWMemento GetMemento()
        {
            // Components are snapshotted in the order they were added; each entry is cast to
            // CNComponent, which holds for everything AddComponent creates.
            IOComponentMemento[] componentMementos = new IOComponentMemento[components.Count];
            for (int i = 0; i < components.Count; i++)
            {
                componentMementos[i] = ((CNComponent)components[i]).GetMemento();
            }
            return new IONodeMemento(this.Name, this.DeviceType, this.ModulePosition,
                                this.InventoryData, this.Properties, componentMementos, componentMementos.Length);
        }

        #endregion

        internal void Add(CNSignal signal)
        {
            // The first signal registered for a pin is kept; a later one whose pin compares equal
            // is ignored instead of throwing.
            if (!signals.ContainsKey(signal.Pin))
            {
                signals.Add(signal.Pin, signal);
            }
        }

        #region IIoModule メンバ

        public ICollection<IIOComponent> Components
        {
            get
            {
                lock (this.SyncRoot)
                {
                    // AsReadOnly wraps the live list, so callers cannot change it through this
                    // view, but components added later still show up in it.
                    return components.AsReadOnly();
                }
            }
        }

        public override ISignal GetSignal(IPinPosition position)
        {
            CNSignal signal;
            // TryGetValue leaves signal null on a miss, so an unknown position yields null.
            signals.TryGetValue(position, out signal);
            return signal;
        }

        public override ISignal GetSignal(SignalPosition position)
        {
            // Turns a relative signal position into an absolute pin by combining it with this
            // node's module position.
            return GetSignal(new PinInfo(this.ModulePosition, position));
        }

        /// <summary>
        /// The start signal is not consulted; the lookup is the same direct index read as the
        /// public overload.
        /// </summary>
        protected override IInternalSignal GetSignal(IPinPosition position, IInternalSignal start)
        {
            CNSignal signal;
            signals.TryGetValue(position, out signal);
            return signal;
        }

        public override ICollection<ISignal> SignalPins
        {
            get
            {
                // A new list is built on every call, so changing it does not touch the index.
                ICollection<ISignal> col = new List<ISignal>(signals.Count);
                foreach (CNSignal s in signals.Values)
                {
                    col.Add(s);
                }
                return col;
            }
        }

        #endregion

        #region IIOComponentCreator メンバ
        
        public IIOComponentCreator GetComponentCreator()
        {
            return this;
        }

        public IIOComponent AddComponent()
        {
            CNComponent component = new CNComponent(this);
            components.Add(component);
            return component;

        }

        #endregion

        #region IIONode メンバ

        public ICollection<IIOSignal> Signals
        {
            get
            {
                // Same snapshot as SignalPins, typed as IIOSignal.
                ICollection<IIOSignal> col = new List<IIOSignal>(signals.Count);
                foreach (CNSignal s in signals.Values)
                {
                    col.Add(s);
                }
                return col;
            }
        }

        #endregion

        #region IHardwareObject メンバ


        public override IHardwareObject Clone(ModulePosition position, ITopology topology)
        {
            //Create Clone of node
            INode nodeWithoutInventory = this.CloneProperties();
            // The clone starts from an empty memento with copied properties, the new position and
            // no topology, so the constructor adds no components and the tree is copied below.
            ComputationNode clonedComputationNode = new ComputationNode(new IONodeMemento(
                                                                        this.Name,                          //Name
                                                                        this.DeviceType,                    //Device Type
                                                                        position,                           //Position
                                                                        this.InventoryData,                 //Inventory Information
                                                                        nodeWithoutInventory,               //Properties
                                                                        new IIOComponentMemento[0],         //Components
                                                                        0                                   //IOComponentMemento Count
                                                                        ), null);
            

            //Iterate over components
            foreach (IIOComponent component in components) {
                // Components, channels and signals are recreated in the source's order; copied
                // signals keep name, pin number and type, with slot 0 and no inventory data.
                IIOComponent copiedComponent = clonedComputationNode.AddComponent();
                //Iterate over channels
                foreach (IIOChannel channel in component.Channels) {


                    //Add channel to cloned module
                    IIOChannel copiedChannel = copiedComponent.GetChannelCreator().AddChannel(
                                                            channel.ChannelNumber                       //ChannelNumber of copied channel
                                                            );

                     //Iterate over signals of the channel
                     foreach (IIOSignal signal in channel.Signals) {
                        //Add signals to cloned channel
                        copiedChannel.GetSignalCreator().AddSignal(
                                                                signal.Name,                               //Name of signal
                                                                new SignalPosition(
                                                                    0,                                     //Slot of signal
                                                                    signal.Pin.PinNumber,                  //Pinnumber of signal
                                                                    signal.Type                            //Type of signal
                                                                ));
                     }
                }
            }

            // Once the tree is copied, the clone runs "Editing.Update" and then "Init.InitModule",
            // and only after that is it attached to the target topology.
            clonedComputationNode.Run("Editing.Update");
            clonedComputationNode.Run("Init.InitModule");
            clonedComputationNode.AddTopology(topology);
            
            return clonedComputationNode;
        }

        #endregion

        /// <summary>
        /// Searches all components in order and returns the first channel with this number, or
        /// null; channel numbers are not checked for uniqueness across components.
        /// </summary>
        public IIOChannel GetChannel(uint channelNumber) {
            foreach (var component in components) {
                foreach (var channel in component.Channels) {
                    if (channel.ChannelNumber == channelNumber) return channel;
                }
            }
            return null;
        }
    }
}
