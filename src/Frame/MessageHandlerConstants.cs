namespace torneTec.HostCoreServer.HWSystem.Frame
{
    /// <summary>
    /// This class contains messaging constants for tackling the issues
    /// pertaining to the message system integration of HostCoreServer
    /// </summary>
    internal static class MessageHandlerConstants
    {
        /// <summary>
        /// The main module number
        /// </summary>
        internal static int mainModuleNo = 211;
        /// <summary>
        /// The submodule number
        /// </summary>
        internal static int subModuleNo = 13;
        /// <summary>
        /// Module name for message system integration, kept alongside the main module and submodule
        /// numbers.
        /// </summary>
        internal static string moduleString = "HWSystem";
    }
}
