namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    /// <summary>
    /// Used to indicate the settings tab being selected.
    /// </summary>
    public enum SettingsTab
    {
        /// <summary>
        /// Selects the settings page shown; adding a tab needs a matching view.
        /// </summary>
        AccountSetup,               // Settings/Account Setup selection.
        KvmSetup,                   // Settings/KVM Setup selection (as in KVM Viewer)...
        Logging,                    // Settings/Logging (Level) selection...
        TaskQueue                   // Settings/Task Queue (Polling) selection...
    }
}
