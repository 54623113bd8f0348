using Torritix.Command.vProOutOfBand.Utils.Settings;

namespace Torritix.Command.vProOutOfBand.Core.Settings
{
    /// <summary>
    /// Class that handles interactions related to
    /// Task Queue settings
    /// </summary>
    public class TaskQueue
    {
        /// <summary>
        /// Gets the current value for the number of allowed
        /// active tasks that may be enqueued
        /// </summary>
        public int TaskQueueLimit
        {
            // Reads the stored task history limit, so the queue limit and the history limit are
            // one and the same setting.
            get
            {
                return ProgramConfigData.TaskHistoryLimit;
            }
        }

        /// <summary>
        /// Gets the minimum value allowed for the task history limit
        /// </summary>
        public int TaskQueueLimitMinimum
        {
            get
            {
                // Lower bound that callers enforce; Save itself does not clamp the limit to this
                // range.
                return 7;
            }
        }

        /// <summary>
        /// Gets the maximum value allowed for the task history limit
        /// </summary>
        public int TaskQueueLimitMaximum
        {
            get
            {
                // Upper bound that callers enforce; Save stores whatever limit it is given.
                return 1095;
            }
        }

        /// <summary>
        /// Gets the current value for the auto refresh of Task Queue
        /// </summary>
        public bool IsAutoRefreshEnabled
        {
            get
            {
                return ProgramConfigData.TaskQueueRefresh;
            }
        }

        /// <summary>
        /// Gets the current value of the time for auto referesh of
        /// Task Queue
        /// </summary>
        public int AutoRefreshPeriod
        {
            get
            {
                return ProgramConfigData.TaskQueueRefreshPeriod;
            }
        }

        /// <summary>
        /// Gets the allowable minimum value to which the
        /// auto refresh period may be set to
        /// </summary>
        public int AutoRefreshPeriodMinimum
        {
            get
            {
                // Lower bound for the refresh period; Save does not check it, so callers must keep
                // the period within 15 to 900.
                return 15;
            }
        }

        /// <summary>
        /// Gets the allowable maximum value to which the
        /// auto refresh period may be set to
        /// </summary>
        public int AutoRefreshPeriodMaximum
        {
            get
            {
                return 900;
            }
        }

        /// <summary>
        /// Save Task Queue Settings
        /// </summary>
        /// <param name="limit">Number of items to be allowed in the Task Queue</param>
        /// <param name="queuerefreshRate">Whether Task Queue has to be refreshed automatically</param>
        /// <param name="period">The periodic time that Task Queue has to be refreshed again</param>
        public void Save(int limit, bool queuerefreshRate, int period)
        {
            // Values are written without validation, so a limit outside 7 to 1095 or a period
            // outside 15 to 900 is stored as given.
            ProgramConfigData.TaskHistoryLimit = limit;
            // The flag only turns auto refresh on or off; the period is saved whether or not
            // refresh is enabled.
            ProgramConfigData.TaskQueueRefresh = queuerefreshRate;
            ProgramConfigData.TaskQueueRefreshPeriod = period;
        }
    }
}
