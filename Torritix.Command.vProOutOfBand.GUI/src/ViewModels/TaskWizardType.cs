namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    /// <summary>
    /// Informs ProvisionTaskWizardViewModel which kind of wizard should be presented.
    /// </summary>
    public enum TaskWizardType
    {
        /// <summary>
        /// Members are grouped by navigation area: client configuration, operations, then reports.
        /// Each one selects a wizard for the matching navigation item, so a new task kind needs
        /// both a member here and a navigation entry.
        /// </summary>
        ClientConfigPowerProfile,           // Power Profile client configuration task.
        ClientConfigBootOrder,              // Boot Order client configuration task.
        ClientConfigBiosSettings,           // Bios Settings client configuration task.
        ClientConfigBiosPasswords,          // Bios Password client configuration task.
        OperationsRemoteDiskWipe,           // Remote Disk Wipe Operation task.
        OperationsPowerManagement,          // Power Management Operation task.
        ReportsOobManageability,            // Oob Manageability Reports task.
        ReportsProvisioning,                // Provisioning Manageability Reports task.
        ReportsBatteryHealth,               // Battery Health Reports task.
        ReportsHardwareInventory,           // Hardware Inventory Reports task.
    }
}
