using System.ComponentModel;

namespace Torritix.Command.vProOutOfBand.Data.Tasks
{
    /// <summary>
    /// Task status types
    /// </summary>
    public enum TaskStatus
    {
        /// <summary>
        /// Status Unknown
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// On Hold
        /// </summary>
        [Description("On Hold")]
        OnHold,

        /// <summary>
        /// Pending
        /// </summary>
        [Description("Pending")]
        Pending,

        /// <summary>
        /// Running
        /// </summary>
        [Description("Running")]
        Running,

        /// <summary>
        /// Complete
        /// </summary>
        [Description("Completed")]
        Completed_NoErrors = 10,

        /// <summary>
        /// Complete
        /// </summary>
        [Description("Completed w/Errors")]
        Completed_WithErrors,

        /// <summary>
        /// Cancelled
        /// </summary>
        [Description("Canceled")]
        Canceled,

        /// <summary>
        /// Aborted
        /// </summary>
        [Description("Aborted")]
        Aborted,

        [Description("Waiting for reply")]
        WaitingForReply = 4,

        // Names the other parts use for the statuses above. New tasks are Pending.
        Current = Pending,
        Completed = Completed_NoErrors,
        Succeeded = Completed_NoErrors,
        CompleteWithError = Completed_WithErrors,
        SucceededWithErrors = Completed_WithErrors,
        SucceededWithUnavailableAttribute = Completed_WithErrors,
        Cancelled = Canceled,
        Failed = Aborted,
        AbortedWithError = Aborted
    }
}
