namespace Torritix.Command.vProOutOfBand.Data.Tasks
{
    /// <summary>
    /// Persistence
    /// </summary>
    public enum Persistence
    {
        /// <summary>
        /// Undefined
        /// </summary>
        Undefined,

        /// <summary>
        /// One time
        /// </summary>
        OneTime,

        /// <summary>
        /// Permanent
        /// </summary>
        Permanent,

        FirstBootOnly = OneTime,
        AlwaysUse = Permanent
    }
}
