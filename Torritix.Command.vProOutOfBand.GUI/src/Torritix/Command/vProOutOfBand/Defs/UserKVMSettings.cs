namespace Torritix.Command.vProOutOfBand.Defs
{
    /// <summary>
    /// The choices a user makes for one KVM session.
    /// </summary>
    public class UserKVMSettings
    {
        public VideoOutputType VideoOutput { get; set; }

        public bool UserConsent { get; set; }
    }
}
