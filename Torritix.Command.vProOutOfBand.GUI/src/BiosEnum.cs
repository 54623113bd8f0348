namespace Torritix.Command.vProOutOfBand.GUI
{
    /// <summary>
    /// Bios category type of the bios settings.
    /// </summary>
    public enum BiosCategoryType
    {
        General,
        Password,
        SystemConfiguration,
        Performance,
        Security,
        Wireless,
        PowerManagement,
        SystemLogs,
        PostBehavior,
        VirtualizationSupport,
        SecureBoot,
    }

    /// <summary>
    /// Input type of the bios settings.
    /// </summary>
    public enum BiosInputType
    {
        /// <summary>
        /// Determines which editor a setting shows; NoSelection has no user choice.
        /// </summary>
        NoSelection,
        SingleSelection,
        Integer,
        Password
    }
}
