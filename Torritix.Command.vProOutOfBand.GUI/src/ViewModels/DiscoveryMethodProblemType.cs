namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    public enum DiscoveryMethodProblemType
    {
        /// <summary>
        /// Tells which IP range bound failed validation.
        /// </summary>
        IpRangeStart,           // Indicates a problem with the Ip Range Start value.
        IpRangeEnd              // Indicates a problem with the Ip Range End value.
    }
}
