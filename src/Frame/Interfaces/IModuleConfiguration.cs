using System.Collections.Generic;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    /// <summary>The configuration block of a hardware object.</summary>
    public interface IHWObjectConfiguration
    {
    }

    /// <summary>Reads and writes a configuration from and to the hardware.</summary>
    public interface IHardwareConfig
    {
        void ReadConfiguration();

        void WriteConfiguration();
    }

    /// <summary>The configuration block of a HW module.</summary>
    public interface IModuleConfiguration : IInventoryInfo
    {
        IList<IModulePort> AllModulePorts { get; }

        IList<IModuleChannel> Channels { get; }

        INode ConfigData { get; }

        IHWObjectConfiguration ConfigurableBlock { get; }

        IList<IModulePort> ModulePorts { get; }

        ModulePosition ModulePosition { get; }

        string ModuleType { get; }

        string Name { get; }

        INode Properties { get; }
    }

    /// <summary>The configuration of a module channel.</summary>
    public interface IModuleChannel
    {
        uint ChannelNo { get; }

        INode ConfigData { get; }

        ICollection<IModulePort> ConfigPorts { get; }

        IList<IModulePort> ModulePorts { get; }

        string Name { get; }

        uint RelativeSlot { get; }
    }

    /// <summary>The configuration of a module port.</summary>
    public interface IModulePort : IInventoryInfo
    {
        event System.EventHandler PortChanged;

        string Name { get; }

        INode Properties { get; }

        SignalPosition SignalPosition { get; }

        IHWSignal[] GetHWSignals();
    }
}
