namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    /// <summary>
    /// Used to indicate which report type view model is being presented.
    /// </summary>
    public enum ReportType
    {
        /// <summary>
        /// Selects the report view; each member pairs with a Reports task wizard type.
        /// </summary>
        OobManageability,           // Indicates an OOB Manageability View (OOB Manageability Status).
        Provisioning,               // Indicates a Provisioning report type view.
        BatteryHealth,              // Indicates a Battery Health report type view.
        HardwareInventory           // Indicates a Hardware Inventory report type view.
    }
}
