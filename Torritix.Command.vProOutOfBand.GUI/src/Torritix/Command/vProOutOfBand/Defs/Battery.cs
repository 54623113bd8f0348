/*
 * Maps the numeric codes of battery properties to named members, so that a number read from a
 * client can be cast straight to one of these enums. Each enum keeps the numbers of the property
 * its summary names, gaps included.
 */
namespace Torritix.Command.vProOutOfBand.Defs.Battery
{
    /// <summary>CIM_Battery.Chemistry.</summary>
    public enum Chemistry
    {
        Other = 1, Unknown = 2, LeadAcid = 3, NickelCadmium = 4, NickelMetalHydride = 5, LithiumIon = 6, ZincAir = 7, LithiumPolymer = 8
    }

    /// <summary>CIM_ManagedSystemElement.OperationalStatus.</summary>
    public enum OperationalStatus
    {
        Unknown = 0, Other = 1, OK = 2, Degraded = 3, Stressed = 4, PredictiveFailure = 5, Error = 6, NonRecoverableError = 7,
        Starting = 8, Stopping = 9, Stopped = 10, InService = 11, NoContact = 12, LostCommunication = 13, Aborted = 14,
        Dormant = 15, SupportingEntityInError = 16, Completed = 17, PowerMode = 18
    }

    /// <summary>CIM_ManagedSystemElement.HealthState.</summary>
    public enum HealthState
    {
        /// <summary>
        /// Values step by 5. A value read between them, such as 7, casts to an unnamed HealthState
        /// without error, so a switch over these members needs a default.
        /// </summary>
        Unknown = 0, OK = 5, Degraded = 10, MinorFailure = 15, MajorFailure = 20, CriticalFailure = 25, NonRecoverableError = 30
    }

    /// <summary>CIM_EnabledLogicalElement.EnabledState.</summary>
    public enum EnabledState
    {
        Unknown = 0, Other = 1, Enabled = 2, Disabled = 3, ShuttingDown = 4, NotApplicable = 5, EnabledButOffline = 6,
        InTest = 7, Deferred = 8, Quiesce = 9, Starting = 10
    }

    /// <summary>CIM_EnabledLogicalElement.RequestedState.</summary>
    public enum RequestedState
    {
        /// <summary>
        /// There is no member for 1, unlike EnabledState, where 1 is Other, so casting 1 here gives
        /// an unnamed value.
        /// </summary>
        Unknown = 0, Enabled = 2, Disabled = 3, ShutDown = 4, NoChange = 5, Offline = 6, Test = 7, Deferred = 8,
        Quiesce = 9, Reboot = 10, Reset = 11, NotApplicable = 12
    }

    /// <summary>CIM_Battery.BatteryStatus.</summary>
    public enum BatteryStatus
    {
        Other = 1, Unknown = 2, FullyCharged = 3, Low = 4, Critical = 5, Charging = 6, ChargingAndHigh = 7,
        ChargingAndLow = 8, ChargingAndCritical = 9, Undefined = 10, PartiallyCharged = 11
    }

    /// <summary>Whether the battery charges, discharges or rests.</summary>
    public enum ChargingStatus
    {
        Idle = 0, Charging = 1, Discharging = 2
    }
}
