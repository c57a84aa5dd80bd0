namespace torneTec.HostCoreServer.HWSystem.Frame
{
    /// <summary>State of the processor.</summary>
    public enum ProcessorState
    {
        Run,
        DesignSync
    }
}
