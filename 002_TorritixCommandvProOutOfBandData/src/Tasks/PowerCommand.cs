namespace Torritix.Command.vProOutOfBand.Data.Tasks
{
    /// <summary>
    /// Power command types
    /// </summary>
    public enum PowerCommand
    {
        /// <summary>
        /// Undefined
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// Turn system power on
        /// </summary>
        AMTPowerOn = 1,

        /// <summary>
        /// Turn system power off
        /// </summary>
        AMTPowerOff,

        /// <summary>
        /// Shutdown
        /// </summary>
        GracefulShutdown,

        /// <summary>
        /// Graceful Restart
        /// </summary>
        GracefulRestart,

        /// <summary>
        /// Power Status Query
        /// </summary>
        GetSystemPowerState
    }
}
