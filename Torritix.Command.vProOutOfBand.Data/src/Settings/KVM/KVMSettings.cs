using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.Settings.KVM
{
    /// <summary>
    /// The stored KVM settings: how long the user has to consent, and how long a session lasts.
    /// </summary>
    public class KVMSettings
    {
        public int UserConsentTimeout { get; set; }
        public int SessionTimeout { get; set; }

        public override string ToString()
        {
            return Log.CLASS_BEGIN + "userConsentTimeout: " + UserConsentTimeout + Log.STR_DELIM + "sessionTimeout: " + SessionTimeout + Log.CLASS_END;
        }
    }
}
