using System.Collections.Generic;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    /// <summary>An IO node with components, channels and signals.</summary>
    public interface IIONode : IHardwareObject
    {
        ICollection<IIOSignal> Signals { get; }
    }

    /// <summary>A signal of an IO channel.</summary>
    public interface IIOSignal : ISignal
    {
        INode Properties { get; }
    }
}
