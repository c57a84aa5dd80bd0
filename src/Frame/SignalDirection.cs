namespace torneTec.HostCoreServer.HWSystem.Frame
{
    /// <summary>Direction of a signal.</summary>
    public enum SignalDirection
    {
        Bidirectional,
        Input,
        Output
    }
}
