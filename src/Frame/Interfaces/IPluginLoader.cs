using System;
using System.Collections.Generic;
using System.IO;
using torneTec.HostCoreServer.HWSystem.Frame.Plugins;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    /// <summary>Gives the plug-in loader of a system.</summary>
    public interface IPluginLoaderCreator
    {
        IPluginLoader GetPluginLoader(string system);
    }

    /// <summary>Gives each hardware object its plug-in tasks.</summary>
    public interface IPluginLoader
    {
        ICollection<ITask> GetPlugin(ModulePosition position);
    }

    /// <summary>A task that reports changes of the topology.</summary>
    public interface ITopologyDataEvents
    {
        event EventHandler TopologyChanged;
    }

    /// <summary>Saves a topology.</summary>
    public interface ISerializer
    {
        void Serialize(ITopology topology, string filename);

        void Serialize(ITopology topology, Stream filename);
    }

    /// <summary>Reads a topology.</summary>
    public interface IDeserializer
    {
        ITopology Deserialize(Stream stream);

        ITopology Deserialize(string filename);
    }

    /// <summary>A library of hardware objects.</summary>
    public interface IHWLib
    {
        IHWLib this[string index] { get; }

        IList<IHardwareObject> GetAllElements();

        IList<IHardwareObject> GetObjectByDsNumber(uint dsNumber);
    }

    /// <summary>Maps a position to its tree item type.</summary>
    public interface IItemTypeConverter
    {
        ICollection<string> GetAllTypes();

        string GetTreeItemType(ModulePosition item);
    }
}
