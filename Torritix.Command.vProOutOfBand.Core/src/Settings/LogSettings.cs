using System.IO;

using Torritix.Command.vProOutOfBand.Utils.Settings;

using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Core.Settings
{
    /// <summary>
    /// Class that handles all configurations related to Logging
    /// </summary>
    public class LogSettings
    {
        /// <summary>
        /// Save log settings
        /// </summary>
        /// <param name="logLevel">Level of logging</param>
        /// <param name="logLocation">File path where the log files have to be saved</param>
        public void Save(LogLevelEnum logLevel, string logLocation)
        {
            ProgramConfigData.LogLevel = logLevel;
            ProgramConfigData.LogLocation = logLocation;
        }

        /// <summary>
        /// Gets the currect <see cref="LogLevelEnum"/> which is configured
        /// </summary>
        /// <returns>Configured log level</returns>
        public LogLevelEnum GetCurrentLogLevel()
        {
            return ProgramConfigData.LogLevel;
        }

        /// <summary>
        /// The current log location in configuration
        /// </summary>
        /// <returns>The current and not necessarily the actual log location for logging</returns>
        public string GetCurrentLogLocation()
        {
            return ProgramConfigData.LogLocation;
        }

        /// <summary>
        /// Opens the current log folder
        /// </summary>
        public void OpenCurrentLogLocationFolder()
        {
            // The logger is pointed at the configured location first, so the existence check
            // applies to that folder.
            Log.LogLocation = ProgramConfigData.LogLocation;
            bool logDirExists = Log.AssureLogDirectoryExists();

            // Do not open the directory if its existence could not be ensured
            if (!logDirExists)
            {
                // If the logger cannot ensure the folder exists, Explorer is never opened.
                return;
            }

            var pathRooted = Path.IsPathRooted(ProgramConfigData.LogLocation);
            var logFilepath = string.Empty;

            if (pathRooted)
            {
                logFilepath = ProgramConfigData.LogLocation;
            }
            else
            {
                var executionPath = ProgramConfigData.ExecutionPath;
                if (!Path.IsPathRooted(executionPath))
                {
                    // An unrooted execution path cannot serve as a base, so the process working
                    // directory is used instead.
                    executionPath = Directory.GetCurrentDirectory();
                }

                // Example: an execution path of C:\App and a location of Logs resolve to
                // C:\App\Logs.
                var cleanedupPath = Path.Combine(executionPath, ProgramConfigData.LogLocation);
                logFilepath = cleanedupPath;
            }

            // Create the directory if it does not exist
            if (!Directory.Exists(logFilepath))
            {
                // This resolved path can differ from the one the logger checked, so it is created
                // here if it is missing.
                Directory.CreateDirectory(logFilepath);
            }

            using (System.Diagnostics.Process openExplorerProcess = new System.Diagnostics.Process())
            {
                System.Diagnostics.ProcessStartInfo explorerProcessStartInfo = new System.Diagnostics.ProcessStartInfo();
                explorerProcessStartInfo.FileName = "explorer.exe";
                explorerProcessStartInfo.Arguments = logFilepath;
                explorerProcessStartInfo.CreateNoWindow = false;
                explorerProcessStartInfo.UseShellExecute = true;
                // runas with shell execute asks for elevation, so the user may see a consent
                // prompt before Explorer opens.
                explorerProcessStartInfo.Verb = "runas";
                openExplorerProcess.StartInfo = explorerProcessStartInfo;
                openExplorerProcess.Start();
            }
        }
    }
}
