/*
 * Declares a delegate that checks a signal against a list of type names, and two flag enums for
 * plugin need and diagnostic priority bits.
 */
using System;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    internal delegate bool CompareSignalType(ISignal signal, string[] signalTypes);

    [Flags] 
    internal enum GenericFlags
    {
        None = 0, 
        PluginNotRequired = 1,
        PluginRequired = 2,
       
    }

    [Flags]
    internal enum DiagInfoMask
    {
        None = 0,
        Prio1 = 1,
        Prio2 = 2,
        InfoAvailable = 128,
        /// <summary>
        /// Sums both priority bits into the value 3.
        /// </summary>
        DiagnoseAvailable = Prio1 + Prio2
    }
}
