using System.Collections.Generic;

namespace torneTec.HostCoreServer.HWSystem.Frame.Plugins
{
    /// <summary>A plug-in task; its inputs are the properties marked with a Parameter attribute.</summary>
    public interface ITask
    {
        ICollection<string> DependsOn { get; }

        string FullName { get; }

        bool Execute();
    }
}
