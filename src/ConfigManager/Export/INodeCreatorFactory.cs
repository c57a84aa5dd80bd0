using torneTec.HostCoreServer.HWSystem.Frame.Builder;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    /// <summary>
    /// Node creator interface.
    /// </summary>
    internal interface INodeCreatorFactory
    {
        /// <summary>
        /// Gets the NodeCreator based on system type.
        /// </summary>
        /// <param name="system">System type.</param>
        /// <returns>NodeCreator instance.</returns>
        INodeCreator GetNodeCreator(string system);
    }
}
