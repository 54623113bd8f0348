namespace Torritix.Command.vProOutOfBand.Data.Tasks
{
    /// <summary>
    /// Type of Task Filter
    /// </summary>
    public enum FilterType
    {
        /// <summary>
        /// Starts at 1, so a value of 0 matches no filter type.
        /// </summary>
        TaskType = 1,

        Status,

        Client,

        ScheduledTime,

        TaskStatus = Status,
        ScheduledDate = ScheduledTime
    }
}
