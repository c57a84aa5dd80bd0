/*
 * Declares the logging calls: plain and formatted debug messages, formatted warnings, and error
 * messages that carry an exception.
 */
using System;

namespace torneTec.HostCoreServer.HWSystem.Log
{
    /// <summary>Writes log messages.</summary>
    public interface ILogger
    {
        void Debug(string message);

        void DebugFormat(string format, params object[] args);

        void WarnFormat(string format, params object[] args);

        void Error(string message, Exception exception);
    }
}
