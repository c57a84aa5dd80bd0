using System;
using System.Collections.Generic;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    /// <summary>A hardware object of the topology.</summary>
    public interface IHardwareObject : IInventoryInfo, IUpdateInventory
    {
        ModulePosition ModulePosition { get; }

        INode Properties { get; }

        bool UpdateRequired { get; }

        ICollection<ISignal> SignalPins { get; }

        IDiagnosisHelper DiagnoseHelper { get; }

        IHWObjectConfiguration CreateConfigElement();

        ISignal GetSignal(IPinPosition position);

        ISignal GetSignal(SignalPosition position);

        IHardwareObject Clone(ModulePosition position, ITopology topology);

        void Stop(string taskName);

        event EventHandler NameChanged;
    }

    /// <summary>An item of the hardware system tree.</summary>
    public interface IHWSystemTreeItem
    {
    }

    /// <summary>Gives the topology an object belongs to.</summary>
    public interface ITopologyGetter
    {
        string TreeItemType { get; }

        ITopology HWTopology { get; }
    }

    /// <summary>Generic inventory data.</summary>
    public interface IInventoryInfo : IEnumerable<KeyValuePair<string, object>>
    {
        object GetInventoryData(string name);
    }

    /// <summary>Updates generic inventory data.</summary>
    public interface IUpdateInventory
    {
        void Update(string key, object value);
    }

    /// <summary>Runs plug-in tasks by name.</summary>
    public interface IRunTask
    {
        void Run(string taskName);

        void Run(string taskName, IDictionary<string, object> parameters);

        void Stop(string taskName);
    }

    /// <summary>Adds generic inventory data.</summary>
    public interface IDataAdder
    {
    }

    /// <summary>A hardware object that can be cloned.</summary>
    public interface IHWObjectCloneable
    {
    }

    /// <summary>Identifies a module.</summary>
    public interface IModuleId
    {
    }
}
