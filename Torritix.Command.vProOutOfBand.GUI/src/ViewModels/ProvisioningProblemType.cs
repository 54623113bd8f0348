namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    public enum ProvisioningProblemType
    {
        /// <summary>
        /// Validation failures reported by the provisioning view model.
        /// </summary>
        NumberOfSystemsExceedsMax,  // Indicates too many IP addresses were provided.
        FriendlyNameNotValid        // Indicates the friendly name is not valid.
    }
}
