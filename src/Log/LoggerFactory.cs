/*
 * Hands out loggers that write every message to System.Diagnostics.Trace under the short name of
 * the requesting type, for example "PinInfo" for typeof(PinInfo). Each GetLogger call builds a new
 * logger; none are cached.
 */
using System;
using System.Diagnostics;

namespace torneTec.HostCoreServer.HWSystem.Log
{
    /// <summary>Gives the logger of a type; the loggers write through <see cref="Trace"/>.</summary>
    public static class LoggerFactory
    {
        public static ILogger GetLogger(Type type)
        {
            return new TraceLogger(type.Name);
        }

        private class TraceLogger : ILogger
        {
            private readonly string category;

            internal TraceLogger(string category)
            {
                this.category = category;
            }

            public void Debug(string message)
            {
                Trace.WriteLine(message, category);
            }

            public void DebugFormat(string format, params object[] args)
            {
                Trace.WriteLine(string.Format(format, args), category);
            }

            public void WarnFormat(string format, params object[] args)
            {
                // Warnings and errors carry the category inside the message text, as TraceWarning
                // and TraceError take no category.
                Trace.TraceWarning(category + ": " + format, args);
            }

            public void Error(string message, Exception exception)
            {
                // A null exception appends nothing.
                Trace.TraceError(category + ": " + message + " " + exception);
            }
        }
    }
}
