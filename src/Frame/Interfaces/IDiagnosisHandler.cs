using System;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    /// <summary>Handles the diagnosis of a system.</summary>
    public interface IDiagnosisHandler
    {
        IDiagnosisHelper GetModuleHandler(IHardwareObject module);
    }

    /// <summary>The diagnosis of one hardware object.</summary>
    public interface IDiagnosisHelper
    {
    }

    /// <summary>What diagnosis a channel offers.</summary>
    public interface IDiagnosisInfo
    {
    }

    /// <summary>An entry of a diagnosis.</summary>
    public interface IDiagnosticEntry
    {
    }

    /// <summary>Carries a new diagnosis.</summary>
    public class DiagnosisEventArgs : EventArgs
    {
    }
}
