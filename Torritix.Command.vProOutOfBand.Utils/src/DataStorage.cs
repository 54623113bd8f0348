namespace Torritix.Command.vProOutOfBand.Utils
{
    /// <summary>
    /// Storage type for application data
    /// </summary>
    public enum DataStorage
    {
        /// <summary>
        /// Same numbering as ProgramConfigData.DataStorageEnum, so values can be converted between
        /// them by number.
        /// </summary>
        Database = 1,
        File
    }

    /// <summary>
    /// Type of scheduler to use to schedule recurring tasks
    /// </summary>
    public enum SchedulerPreference
    {
        /// <summary>
        /// Not set
        /// </summary>
        None = 0,

        /// <summary>
        /// Windows "AT" service (compatible with XP and Win7)  
        /// </summary>
        AT,

        /// <summary>
        /// Windows schtasks (compatible with 2008, 2008R2, 2012, and Win7 and higher)
        /// </summary>
        SchTasks
    }

}
