using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Torritix.CommonFramework.Logging {
    /// <summary>
    ///     This class provides robust logging functionality to manage most any logging need.
    /// </summary>
    /// <remarks>
    /// <para>This is a singleton class and is easy to use throughout the solution.</para>
    /// <para>Set the configuration values first (location, level, product name, etc.) and then call one
    ///     of the four "Write" methods. There are two string only methods and two versions that allow
    ///     use of '{#}' style tokens and values, but otherwise work identical to the two string only versions.
    /// </para>
    /// </remarks>
    public static class Log
    {
        // For the borders of classname output e.g.:  " | { ClassName } | "
        public static string CLASS_BEGIN        = "{ ";
        public static string CLASS_END          =  " }";
        public static string STR_DELIM          =  " | ";

        /// <summary>
        /// Holds the last "# time #" heading that was written. Default DateTime formatting stops at
        /// seconds, so writes within the same second share one heading.
        /// </summary>
        static string __lastTimestamp = String.Empty;
        /// <summary>
        /// Set to 1 on the first write attempt and never reset. This limits the environment header
        /// to the process's first write.
        /// </summary>
        static int __logcount = 0;

        /// <summary>
        /// Represent the string and equivalent Log Levels in 
        /// a dictionary structure
        /// </summary>
        public static Dictionary<string, LogLevelEnum> LogLevelDict =
                       new Dictionary<string, LogLevelEnum>()
                       { {"None", LogLevelEnum.NONE}, 
            {"Normal",LogLevelEnum.NORMAL}, 
            {"Debug", LogLevelEnum.DEBUG} };

        /// <summary>
        /// Filename alone of the log file used by this application
        /// </summary>
        public static string LogFileName { get; set; }

        /// <summary>
        /// The Log Level used when writing to the log file
        /// </summary>
        /// <remarks><para>A message will be written to the log file IFF its individual LogLevelEnum value is less than or
        ///     equal to the value of this Log.LogLevel property.</para></remarks>
        public static LogLevelEnum LogLevel { get; set; }

        /// <summary>
        /// Overwrite the existing Log location due to invalid characters present in the local hard drive information
        /// </summary>
        public static string LogLocation
        {
            get;
            set;
        }

        /// <summary>
        /// Name of the product/application for the log file header
        /// </summary>
        public static string ProductName { get; set; }

        /// <summary>
        /// Version of the product/application for the log file header
        /// </summary>
        public static string ProductVersion { get; set; }

        /// <summary>
        /// When true, includes some identifying information at the beginning of the log file.
        /// </summary>
        public static bool LogHeaderEnabled { get; set; }

        /// <summary>
        /// Maximum Log size in bytes
        /// </summary>
        public static long LogFileSize { get; set; }

        /// <summary>
        /// Enable queueing of log file writes
        /// </summary>
        public static bool UseLogQueueing { get; set; }

        /// <summary>
        /// Write a string to the log file
        /// </summary>
        /// <param name="logLevel">The minimum level necessary to log the message</param>
        /// <param name="message">The message to log</param>
        [Obsolete("Replace this call with one that specifies a prefix argument. e.g. Write(LogLevelEnum logLevel, string prefix, string message)")]
        public static void Write(LogLevelEnum logLevel, string message) {
            // Every Write overload swallows all exceptions, so logging failures never reach
            // callers. A null path, a bad format string or a null exception drops the entry
            // silently.
            try {
                if (IsLogLevelSufficent(logLevel)) {
                    WriteToLog(message);
                }
            }
            catch (Exception) {
                // NOP - fail silently
            }
        }

        /// <summary>
        /// Write a string to the log file
        /// </summary>
        /// <param name="logLevel">The minimum level necessary to log the message</param>
        /// <param name="prefix">Name of the calling method, like 'Write'</param>
        /// <param name="message">The message to log</param>
        public static void Write(LogLevelEnum logLevel, string prefix, string message) {
            try {
                if (IsLogLevelSufficent(logLevel)) {
                    message = String.Format("{0}: {1}", prefix, message);
                    WriteToLog(message);
                }
            }
            catch (Exception) {
                // NOP - fail silently
            }
        }

        /// <summary>
        /// Write an exception to the log file
        /// </summary>
        /// <param name="logLevel">The minimum level necessary to log the message</param>
        /// <param name="err">The error to log</param>
        /// <param name="prefix">Name of the calling method, like 'Write'</param>
        public static void Write(LogLevelEnum logLevel, Exception err, string prefix = "") {
            try {
                if (IsLogLevelSufficent(logLevel)) {
                    if (String.IsNullOrEmpty(prefix)) {
                        // With no prefix given, the exception's Source names the origin.
                        prefix = err.Source;
                    }

                    string errorMessage = FormatExceptionDetail(err);

                    StringBuilder errLines = new StringBuilder();
                    errLines.AppendLine();
                    errLines.AppendFormat("Error ({0}) at {1}:", err.GetType(), prefix);
                    errLines.AppendLine();
                    errLines.AppendLine(errorMessage);

                    // The inner exception chain is written outermost first, each with its type and
                    // detail.
                    while (err.InnerException != null) {
                        err = err.InnerException;
                        errLines.AppendFormat("Inner Error: ({0})", err.GetType());
                        errLines.AppendLine();
                        errLines.Append(FormatExceptionDetail(err));
                    }

                    WriteToLog(errLines.ToString());
                }
            }
            catch (Exception) {
                // NOP - fail silently
            }
        }

        private static string FormatExceptionDetail(Exception exception) {
            StringBuilder exceptionInfo = new StringBuilder();
            exceptionInfo.AppendLine(exception.Message);

            if (exception.Data.Count > 0) {
                exceptionInfo.AppendLine("Miscellaneous Error Information:");
                foreach (object key in exception.Data.Keys) {
                    // Each entry is guarded on its own, so one value that fails to format does not
                    // lose the rest. Null values are skipped.
                    try {
                        if (exception.Data[key] != null) {
                            exceptionInfo.AppendFormat("{0}: {1}{2}", key, exception.Data[key], Environment.NewLine);
                        }
                    }
                    catch {
                    }
                }
            }

            return exceptionInfo.ToString();
        }

        /// <summary>
        /// Write a string to the log file using '{#}' string tokens and a series of
        ///     matching 'values' arguments
        /// </summary>
        /// <param name="logLevel">The minimum level necessary to log the message</param>
        /// <param name="message">The message to log</param>
        /// <param name="values"></param>
        [Obsolete("Replace this call with one that specifies a prefix argument. e.g. Write(LogLevelEnum logLevel, string message, string prefix, params object[] values)")]
        public static void Write(LogLevelEnum logLevel, string message,
        params object[] values) {
            try {
                if (IsLogLevelSufficent(logLevel)) {
                    // Braces in the message are parsed as format tokens. Unmatched braces, or a
                    // token with no value, throw here and the entry is dropped.
                    WriteToLog(String.Format(message, values));
                }
            }
            catch (Exception) {
                // NOP - fail silently
            }
        }

        /// <summary>
        /// Write a string to the log file using '{#}' string tokens and a series of
        ///     matching 'values' arguments
        /// </summary>
        /// <param name="logLevel">The minimum level necessary to log the message</param>
        /// <param name="prefix">Name of the calling method, like 'Write'</param>
        /// <param name="message">The message to log</param>
        /// <param name="values"></param>
        public static void Write(LogLevelEnum logLevel, string prefix, string message,
                                params object[] values) {
            try {
                if (IsLogLevelSufficent(logLevel)) {
                    string parsedMessage = String.Format(message, values);
                    WriteToLog(String.Format("{0}: {1}", prefix, parsedMessage));
                }
            }
            catch (Exception) {
                // NOP - fail silently
            }
        }

        public static bool AssureLogDirectoryExists() {
            return CreateLogDirectory();
        }

        private static string GetLogPath() {
            return Path.Combine(LogLocation, LogFileName);
        }

        #region Private Members

        /// <summary>
        /// A message at NONE is never written. Otherwise the message is written when its level is
        /// at or below LogLevel, which relies on more verbose levels comparing higher in
        /// LogLevelEnum.
        /// </summary>
        private static bool IsLogLevelSufficent(LogLevelEnum logLevel) {
            // check to see if logging is turned off or the requested level is invalid
            //  for some reason
            if (logLevel == LogLevelEnum.NONE) {
                return false;
            }

            // log level is valid (turned on), now compare the level being logged to the current log level
            // in Log.LogLevel. The lower the number (i.e. log level), the higher the severity or precedence
            // the message will have.
            // e.g. If AppConfig.LogLevel = 1/Normal and message( LogLevelEnum.DEBUG = 2) then we don’t want to write
            // the message to a log file when the log level is normal. We only want to write the message
            // to the log file if the LogLevelEnum value is less than or equal to the Log Level which is set.
            // ({Level being requested} <= {AppConfig.LogLevel} then log, else (don't log))
            return (logLevel <= LogLevel);
        }

        private static void WriteToLog(string message) {
            string logPath = GetLogPath();
            if (FilePathHasInvalidChars(logPath)) {
                Console.Write("Invalid file Path " + logPath);
                return;
            }

            string headerGap = String.Empty;  // inserted between groups of messages that all share the same timestamp
            // A heading is written only when the timestamp text changes. Example: three writes in
            // the same second produce one blank line and one heading, followed by three lines.
            string logHeading = string.Format("# {0} #{1}", DateTime.Now, Environment.NewLine);

            if (logHeading != Log.__lastTimestamp) {
                Log.__lastTimestamp = logHeading;
                headerGap = Environment.NewLine;
            } else {
                logHeading = String.Empty;
            }

            try {
                if (CreateLogDirectory()) {
                    string finalMsg = string.Empty;
                    // A trailing newline is added only when missing, so entries end with exactly
                    // one line break.
                    if (message.EndsWith(Environment.NewLine)) {  //keep the number of blank lines constant between log entries
                        finalMsg = String.Format("{0}{1}{2}", headerGap, logHeading, message);
                    } else                                        // append a hard return by default
                    {
                        finalMsg = String.Format("{0}{1}{2}{3}", headerGap, logHeading, message, Environment.NewLine);
                    }

                    // FileInfo caches Exists at its first read below. Later checks of
                    // logFileInfo.Exists therefore show the state before the file was created
                    // here, not after.
                    FileInfo logFileInfo = new FileInfo(logPath);

                    // Check if log file exists. Create if no exists.
                    // Create empty file only. File will be filled when write is called next time.
                    try {
                        if (!logFileInfo.Exists) {
                            FileStream createFileHandler = logFileInfo.Create();
                            createFileHandler.Close();
                        }
                    }
                    catch (Exception error) {
                        Console.WriteLine(error.Message.ToString());
                    }

                    // Check log file size and archive it if over threshold
                    // Check if file exists first - to evaluate edge cases
                    long tlogFileSize;
                    // The size is checked before this write, so the file can exceed LogFileSize by
                    // up to one entry. Example: with LogFileSize 1048576 and a 1048577-byte
                    // "app.log", the file is moved to "app-Archive.log" and a new file starts.
                    if (logFileInfo.Exists) {
                        tlogFileSize = logFileInfo.Length;
                        if (Log.LogFileSize < tlogFileSize) {
                            string newFileName = Path.Combine(Path.GetDirectoryName(logPath), Path.GetFileNameWithoutExtension(logPath) + "-Archive" + Path.GetExtension(logPath));

                            try {

                                // Only one archive is kept; File.Move fails if the target exists,
                                // so the old archive is deleted first.
                                if (File.Exists(newFileName))           // remove any previous archive
                                    File.Delete(newFileName);

                                File.Move(logPath, newFileName);
                            } catch (Exception error) {
                                Console.Write("Error attempting to create an archive file "  + error.Message);
                            }
                        }
                    }

                    if ( Log.__logcount == 0 ) {
                        // The counter is raised before LogEnvironment runs. LogEnvironment calls
                        // Write, which re-enters this method, and the raised counter stops it from
                        // triggering the header again.
                        ++__logcount;
                        // The header lines go in before this call's own message. They are written
                        // at NORMAL level, so a lower LogLevel suppresses them.
                        if (!logFileInfo.Exists) LogEnvironment();  // only do this when Log.Write is first called when the file doesn't exist
                    }

                    if (UseLogQueueing) {
                        LogQueue logQueue = LogQueue.GetInstance(logPath);
                        if (logQueue != null) {
                            // The queue is keyed by log path. A null instance means nothing is
                            // written for this entry.
                            logQueue.WriteToLog(message);
                        }
                    }
                    else {
                        File.AppendAllText(logPath, finalMsg);
                    }

                    //Change the properties of the file
                    System.Security.AccessControl.FileSecurity fsec = File.GetAccessControl(logPath);
                    System.Security.Principal.SecurityIdentifier everyone = new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.WorldSid, null);
                    bool everyoneCanModify = false;
                    // The ACL is rewritten only when no Allow rule already gives the world SID
                    // Modify. This avoids a SetAccessControl call on every write.
                    foreach (System.Security.AccessControl.FileSystemAccessRule rule in fsec.GetAccessRules(true, true, typeof(System.Security.Principal.SecurityIdentifier))) {
                        if (everyone.Equals(rule.IdentityReference)
                            && rule.AccessControlType == System.Security.AccessControl.AccessControlType.Allow
                            && (rule.FileSystemRights & System.Security.AccessControl.FileSystemRights.Modify) == System.Security.AccessControl.FileSystemRights.Modify) {
                            everyoneCanModify = true;
                            break;
                        }
                    }
                    if (!everyoneCanModify) {
                        // Allows processes running under other accounts to append to and archive
                        // the same log file.
                        fsec.AddAccessRule(new System.Security.AccessControl.FileSystemAccessRule(everyone, System.Security.AccessControl.FileSystemRights.Modify, System.Security.AccessControl.AccessControlType.Allow));
                        File.SetAccessControl(logPath, fsec);
                    }
                }
            }
            catch (Exception ex) {
                Console.Write(
                    "Error attempting to write to log file: " +
                    logPath + " " +
                    ex.ToString());
            }
        }

        private static void LogEnvironment()
        {
            // Each header line goes through Write, so each also gets the usual timestamp grouping
            // and level filter.
            if (!LogHeaderEnabled)
            {
                return;
            }

            Write(LogLevelEnum.NORMAL, String.Empty, "-------------------------------------------------------------------------");

            try
            {
                string logPath = GetLogPath();
                if (!String.IsNullOrEmpty(logPath))
                {
                    Write(LogLevelEnum.NORMAL, String.Empty, "Log File: " + logPath);
                }

                Write(LogLevelEnum.NORMAL, String.Empty, "Log Level: " + LogLevel.ToString());

                if (!String.IsNullOrEmpty(ProductName))
                {
                    Write(LogLevelEnum.NORMAL, String.Empty, "Product Name: " + ProductName);
                }

                if (!String.IsNullOrEmpty(ProductVersion))
                {
                    Write(LogLevelEnum.NORMAL, String.Empty, "Product Version: " + ProductVersion);
                }

                Write(LogLevelEnum.NORMAL, String.Empty, "OS: " + Environment.OSVersion);

            }
            catch (Exception exc)
            {
                Write(LogLevelEnum.NORMAL, String.Empty, "Exception encountered while generating the log file header lines: " + exc.Message);
            }

            Write(LogLevelEnum.NORMAL, String.Empty, "-------------------------------------------------------------------------");
        }

        /// <summary>
        /// Returns false only when the directory is missing and cannot be created. Callers then
        /// skip the write.
        /// </summary>
        private static bool CreateLogDirectory() {
            bool result = true;
            string logDirectory = String.Empty;

            try {
                logDirectory = LogLocation;
                if (!Directory.Exists(logDirectory)) {
                    try {
                        Directory.CreateDirectory(logDirectory);
                    }
                    catch {
                        result = false;
                        Console.Write("Error attempting to create log file directory: " + logDirectory);
                    }
                }
            }
            catch {
                result = false;
                Console.WriteLine("Error getting log file directory info: " + logDirectory);
            }

            return result;
        }

        /// <summary>
        /// Rejects any path with a character outside Path.GetInvalidPathChars or any "..",
        /// including names such as "a..b.log". A rejected path is reported to the console, not
        /// thrown.
        /// </summary>
        private static bool FilePathHasInvalidChars(string path) {
            string invalidChars = String.Empty;
            foreach (char invalidChar in Path.GetInvalidPathChars()) {
                invalidChars += invalidChar.ToString();
            }

            Regex invalidCharsRegex = new Regex("[" + Regex.Escape(invalidChars) + "]");
            if (invalidCharsRegex.IsMatch(path)) {
                return true;
            }

            // parent directory references are rejected as well
            if (path.Contains("..")) {
                return true;
            }

            return false;
        }
        #endregion

      

    }
}
