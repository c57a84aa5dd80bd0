using System;

namespace torneTec.HostCoreServer.AssemblyLoad
{
    /// <summary>Marks a property of a plug-in that receives the parameter of the given name.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ParameterAttribute : Attribute
    {
        private readonly string name;

        public ParameterAttribute(string name)
        {
            this.name = name;
        }

        public string Name => name;
    }
}
