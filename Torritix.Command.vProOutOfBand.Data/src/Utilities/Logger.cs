using System;

using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.Utilities
{
    /// <summary>
    /// Static Logger class
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// Logs an exception object
        /// </summary>
        /// <param name="ex">The exception that is being logged.</param>
        [Obsolete("Replace this call with one to Log object e.g. LogLevelEnum logLevel, Exception err, string prefix")]
        public static void LogError(Exception ex)
        {
            // The empty string is passed as the prefix so the overload that takes an exception can
            // be used with no context text.
            Log.Write(LogLevelEnum.Error, ex, "");
        }

        /// <summary>
        /// Logs a custom error message
        /// </summary>
        /// <param name="message">The message that is being logged.</param>
        [Obsolete("Replace this call with one that specifies a prefix argument. e.g. Write(LogLevelEnum logLevel, string prefix, string message)")]
        public static void LogError(string message)
        {
            // This overload takes no prefix, so messages logged through here carry no source
            // context.
            Log.Write(LogLevelEnum.Error, message);
        }
    }
}
