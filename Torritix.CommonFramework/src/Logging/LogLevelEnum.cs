namespace Torritix.CommonFramework.Logging {

    /// <summary>
    /// Levels used when writing to the log file. The lower the number, the higher the precedence.
    /// </summary>
    /// <remarks>The other names are the spellings the callers use; each stands for one of the
    ///     three levels, so the rule "written when level &lt;= Log.LogLevel, never at NONE" holds.</remarks>
    public enum LogLevelEnum {
        NONE = 0,
        NORMAL = 1,
        DEBUG = 2,

        None = NONE,

        Normal = NORMAL,
        normal = NORMAL,
        Production = NORMAL,
        Error = NORMAL,
        ERROR = NORMAL,
        error = NORMAL,
        Warning = NORMAL,
        WARNING = NORMAL,
        Info = NORMAL,
        INFO = NORMAL,
        Informational = NORMAL,

        Debug = DEBUG,
        Diagnostic = DEBUG,
        Verbose = DEBUG,
        Trace = DEBUG,
        TRACE = DEBUG,
        Trace2 = DEBUG,
        FINE = DEBUG,
        ALL = DEBUG
    }
}
