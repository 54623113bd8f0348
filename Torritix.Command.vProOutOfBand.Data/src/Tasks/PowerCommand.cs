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
        GetSystemPowerState,

        // Names the other parts use for the commands above.
        PowerOn = AMTPowerOn,
        PowerUpAmtOnly = AMTPowerOn,
        PowerOff = AMTPowerOff,
        PowerDownAmtOnly = AMTPowerOff,
        SoftOff = GracefulShutdown,
        PowerDownOSGraceful = GracefulShutdown,
        SoftReboot = GracefulRestart,
        PowerCycleOSReset = GracefulRestart,
        GetPowerState = GetSystemPowerState,
        PowerStateQuery = GetSystemPowerState
    }
}
