namespace Torritix.Command.vProOutOfBand.Data.Tasks
{
    /// <summary>
    /// Video Screen
    /// </summary>
    public enum VideoScreen
    {
        /// <summary>
        /// Primary
        /// </summary>
        Primary = 0,

        /// <summary>
        /// Secondary
        /// </summary>
        Secondary
    }
}
