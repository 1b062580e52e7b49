// Stand-in for the outside logging library's Logger: only the members this library calls, each
// writing its message through System.Diagnostics.Trace under a category that names the call.
using System.Diagnostics;

namespace ArchestrA.Diagnostics
{
    /// <summary>
    /// Writes the library's log messages to the trace listeners.
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// Logs an error trace, such as a caught exception.
        /// </summary>
        public static void LogTrace(string message) => Trace.WriteLine(message, "Trace");

        /// <summary>
        /// Logs a custom error message.
        /// </summary>
        public static void LogCustomMessages(string message) => Trace.WriteLine(message, "Error");

        /// <summary>
        /// Logs a custom information message.
        /// </summary>
        public static void LogCustomInfoMessages(string message) => Trace.WriteLine(message, "Info");

        /// <summary>
        /// Logs the entry to or exit from a method.
        /// </summary>
        public static void LogEntryExit(string message) => Trace.WriteLine(message, "EntryExit");

        /// <summary>
        /// Logs a custom message.
        /// </summary>
        public static void LogCustom(string message) => Trace.WriteLine(message, "Custom");
    }
}
