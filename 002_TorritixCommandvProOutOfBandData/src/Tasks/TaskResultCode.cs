namespace Torritix.Command.vProOutOfBand.Data.Tasks
{
    /// <summary>
    /// Result Codes
    /// </summary>
    public enum TaskResultCode
    {
        /// <summary>
        /// Task not run
        /// </summary>
        NotRun = 0,

        /// <summary>
        /// Successful
        /// </summary>
        Successful = 1,

        /// <summary>
        /// AMT system not unavailable (powered off etc)
        /// </summary>
        Unavailable = 2,

        /// <summary>
        /// AMT system does not support request
        /// </summary>
        Unsupported = 3,

        /// <summary>
        /// Non Specific Error
        /// </summary>
        Error = 4,

        /// <summary>
        /// Invalid Bios Password Length
        /// </summary>
        InvalidBIOSPasswordLength = 6,

        /// <summary>
        /// No change
        /// </summary>
        NoChange,

        /// <summary>
        /// Warning
        /// </summary>
        Warning,

        /// <summary>
        /// Wipe data-btn is armed
        /// </summary>
        Armed,

        /// <summary>
        /// Wipe data-btn is unarmed
        /// </summary>
        UnArmed,
        /// <summary>
        /// Failed when BIOS password is set
        /// </summary>
        AccessDeniedBiosPwdIsSet
    }
}
