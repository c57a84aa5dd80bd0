using System.Collections.Generic;
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.Hcs.HWSystem.Services
{
    /// <summary>Creates the components of an IO node.</summary>
    public interface IIOComponentCreator
    {
        IIOComponentCreator GetComponentCreator();

        IIOComponent AddComponent();
    }

    /// <summary>A component of an IO node.</summary>
    public interface IIOComponent : IIOChannelCreator
    {
        ICollection<IIOChannel> Channels { get; }

        INode Properties { get; }

        ICollection<IIOComponent> SubComponents { get; }

        string TypeName { get; }

        uint UnitNo { get; }
    }

    /// <summary>Creates the channels of a component.</summary>
    public interface IIOChannelCreator
    {
        IIOChannel AddChannel(uint channelNo);

        IIOChannelCreator GetChannelCreator();
    }

    /// <summary>A channel of a component.</summary>
    public interface IIOChannel : IIOSignalCreator
    {
        uint ChannelNumber { get; }

        INode Properties { get; }

        ICollection<IIOSignal> Signals { get; }

        IIOSignal AddSignal(SignalPosition position);

        IIOSignal AddSignal(SignalPosition position, IDictionary<string, object> inventoryData);

        IIOSignal AddSignal(string name, SignalPosition position, IDictionary<string, object> inventoryData);
    }

    /// <summary>Creates the signals of a channel.</summary>
    public interface IIOSignalCreator
    {
        IIOSignal AddSignal(string name, SignalPosition position);

        IIOSignalCreator GetSignalCreator();
    }
}
