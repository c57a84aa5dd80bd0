using System.Collections.Generic;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    /// <summary>Memento of a hardware object; enumerates its inventory.</summary>
    public interface IHWMemento : IEnumerable<KeyValuePair<string, object>>
    {
        string DeviceName { get; }

        ModulePosition ModulePosition { get; }

        string Name { get; }

        INode Properties { get; }

        object GetInventory(string name);
    }

    /// <summary>Memento of an IO node.</summary>
    public interface IIONodeMemento : IHWMemento
    {
        int ComponentCount { get; }

        IEnumerable<IIOComponentMemento> Components { get; }
    }

    /// <summary>Memento of an IO component.</summary>
    public interface IIOComponentMemento
    {
        int ChannelCount { get; }

        IEnumerable<IIOChannelMemento> Channels { get; }
    }

    /// <summary>Memento of an IO channel.</summary>
    public interface IIOChannelMemento : IHWMemento
    {
        uint ChannelNumber { get; }

        IEnumerable<IIOSignalMemento> Signals { get; }
    }

    /// <summary>Memento of an IO signal.</summary>
    public interface IIOSignalMemento
    {
        string Name { get; }

        IPinPosition Pin { get; }
    }
}
