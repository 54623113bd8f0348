namespace Torritix.Command.vProOutOfBand.Execution
{
    /// <summary>
    /// A system's power state: the numbers are the CIM power state codes that AMT reports and takes.
    /// </summary>
    public enum PowerState
    {
        Unknown = 0,
        PowerOn = 2,
        SleepLight = 3,
        SleepDeep = 4,
        PowerOffHard = 6,
        Hibernate = 7,
        PowerOffSoft = 8,
        PowerOffSoftGraceful = 12,
        MasterBusResetGraceful = 14
    }
}
