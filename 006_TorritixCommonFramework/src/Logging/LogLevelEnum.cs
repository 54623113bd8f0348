namespace Torritix.CommonFramework.Logging {

    /// <summary>
    /// Levels used when writing to the log file. The lower the number, the higher the precedence.
    /// </summary>
    public enum LogLevelEnum {
        NONE = 0,
        NORMAL = 1,
        DEBUG = 2
    }
}
