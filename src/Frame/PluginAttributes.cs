using System;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    // The attributes by which system assemblies plug in. Attribute.Equals compares their fields,
    // so an attribute matches only the one made for the same system.

    /// <summary>Marks the plug-in loader of a system.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginLoaderAttribute : Attribute
    {
        private readonly string system;

        public PluginLoaderAttribute(string system)
        {
            this.system = system;
        }
    }

    /// <summary>Marks the node creator of a data storage.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DataStorageAttribute : Attribute
    {
        private readonly string system;

        public DataStorageAttribute(string system)
        {
            this.system = system;
        }
    }

    /// <summary>Marks the diagnosis handler of a system.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DiagnoseHandlerAttribute : Attribute
    {
        private readonly string system;

        public DiagnoseHandlerAttribute(string system)
        {
            this.system = system;
        }
    }

    /// <summary>Marks the serializer and deserializer of a system.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SerializerAttribute : Attribute
    {
        private readonly string system;

        public SerializerAttribute(string system)
        {
            this.system = system;
        }
    }

    /// <summary>Marks a hardware library.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class HWLibAttribute : Attribute
    {
        private readonly string name;

        public HWLibAttribute(string name)
        {
            this.name = name;
        }

        public string Name => name;
    }

    /// <summary>Marks the tree item type converter of a system.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ItemTypeConverterAttribute : Attribute
    {
        private readonly string system;

        public ItemTypeConverterAttribute(string system)
        {
            this.system = system;
        }
    }

    /// <summary>Marks a task that repeats until its Execute returns false.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CyclicAttribute : Attribute
    {
    }

    /// <summary>Marks a task that needs the hardware.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class OnlineAttribute : Attribute
    {
    }
}
