using System.Collections.Generic;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    /// <summary>A signal (pin) that can be connected with other signals.</summary>
    public interface ISignal : IInventoryInfo, IUpdateInventory
    {
        string Name { get; }

        IPinPosition Pin { get; }

        string Type { get; }

        ISignal[] Connected { get; }
    }

    /// <summary>A signal as the library connects it internally.</summary>
    public interface IInternalSignal : ISignal
    {
        void Add(ISignal signal, bool isFixed);

        void ClearConnected();
    }

    /// <summary>Position of a pin in the system.</summary>
    public interface IPinPosition
    {
        uint System { get; }

        uint Rack { get; }

        uint Layer { get; }

        uint Board { get; }

        uint Slot { get; }

        string SlotType { get; }

        uint PinNumber { get; }

        string Type { get; }
    }

    /// <summary>A signal of a HW module.</summary>
    public interface IHWSignal : ISignal
    {
        IHWModule Parent { get; }

        SignalPosition SignalPosition { get; }
    }

    /// <summary>A channel of a HW module.</summary>
    public interface IHWChannel : IHWSignalCreator, IMountingHWAccess
    {
        uint ChannelNo { get; }

        IHWObjectConfiguration ExistingBlock { get; }

        string Name { get; }

        IHWModule Parent { get; }

        INode Properties { get; }

        uint RelativeSlot { get; }

        ICollection<IHWSignal> Signals { get; }

        IList<IHWSystemTreeItem> SubTreeItems { get; }

        string TreeItemType { get; }
    }

    /// <summary>Creates the signals of a channel.</summary>
    public interface IHWSignalCreator
    {
        IHWSignal AddSignal(SignalPosition position);
    }

    /// <summary>A pin of a connector.</summary>
    public interface IConnectorPin : ISignal
    {
    }
}
