namespace torneTec.HostCoreServer.HWSystem.Frame
{
    /// <summary>
    /// Hardware core general config block interface.
    /// </summary>
    internal interface ICoreGeneralConfigBlock : IHWObjectConfiguration, IHardwareConfig
    {
        /// <summary>
        /// Plugin availability
        /// </summary>
        bool PluginMissing
        {
            get;
        }
    }
}
