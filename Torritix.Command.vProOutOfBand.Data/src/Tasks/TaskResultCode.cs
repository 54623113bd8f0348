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
        AccessDeniedBiosPwdIsSet,

        // Names the other parts use for the codes above.
        NotStarted = NotRun,
        Success = Successful, SUCCESS = Successful, STATUS_SUCCESS = Successful, CMD_SUCCESS = Successful,
        TASK_COMPLETED = Successful, TASK_COMPLETED_SUCCESSFULLY = Successful,
        UNAVAILABLE = Unavailable, CLIENT_UNAVAILABLE = Unavailable, ERROR_CLIENT_UNAVAILABLE = Unavailable,
        TORRITIX_WSMAN_CLIENT_UNAVAILABLE = Unavailable, ConnectionFailure = Unavailable, CommunicationFailed = Unavailable,
        WSMAN_CONNECTION = Unavailable,
        UNSUPPORTED = Unsupported, UNSUPPORTED_BIOS_ATTRIBUTE = Unsupported,
        ERROR = Error, FAILED = Error, FAILURE = Error, Failed = Error, TASK_FAILED = Error, CMD_FAILURE = Error,
        CMD_NOT_FOUND = Error, ERROR_UNKNOWN = Error, ERROR_CIM = Error, ERROR_BADCONFIGURATION = Error,
        INVALID_PARAMETER = Error, INVALID_INPUT = Error, BIOS_ENUMERATION_ERROR = Error, APPLICATION_ERROR = Error,
        APPLICATION_UNAVAILABLE = Error, REMOTE_WIPE_ERROR_STATE = Error, BIOS_PASSWORD_REJECTED = Error,
        UnsuccessfulBiosPasswordConfig = Error,
        NO_CONFIGURATION_CHANGE = NoChange, BIOS_CONFIG_NO_CHANGE = NoChange, TASK_COMPLETED_NO_UPDATES = NoChange,
        WARNING_NO_BIOS_PASSWORD = Warning,
        REMOTE_WIPE_ARMED_STATE = Armed,
        REMOTE_WIPE_UNARMED_STATE = UnArmed,

        /// <summary>
        /// The task failed inside this program
        /// </summary>
        InternalError = 12,

        /// <summary>
        /// Still running on the client
        /// </summary>
        InProgress = 13,
        IN_PROGRESS = InProgress,

        /// <summary>
        /// Done in part
        /// </summary>
        PartialSuccess = 14,

        /// <summary>
        /// The request does not apply to the client
        /// </summary>
        NotApplicable = 15,

        /// <summary>
        /// The disk was wiped
        /// </summary>
        Wiped = 16,

        /// <summary>
        /// The BIOS does not trust AMT with its settings
        /// </summary>
        TRUST_RELATIONSHIP = 17
    }
}
