using System;

namespace torneTec.HostCoreServer.AssemblyLoad
{
    /// <summary>Marks a class of which the host keeps one instance under the given name.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SingletonAttribute : Attribute
    {
        public string Name { get; set; }
    }
}
