namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    /// <summary>
    /// Enumerates possible discovery method types.
    /// </summary>
    public enum DiscoveryMethodType
    {
        /// <summary>
        /// Whether systems are found by DNS name or by an IP range.
        /// </summary>
        DNS,
        IpRange
    }
}
