using System;
using Torritix.Command.vProOutOfBand.Defs;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.Reports.IntelManageability
{
    public class IntelManageabilityInfo
    {
        public DateTime LastUpdated { get; set; }
        public ManagementType ManagementType { get; set; }
        public UserConsent UserConsent { get; set; }
        public int UserConsentTimeout { get; set; }
        public bool KVMEnabled { get; set; }
        public bool SolEnabled { get; set; }
        public bool IderEnabled { get; set; }
        /// <summary>
        /// PowerPackage may be null. String concatenation then writes it as empty text.
        /// </summary>
        public string PowerPackage { get; set; }

        /// <summary>
        /// LastUpdated is formatted with the current culture, so this text differs between machines
        /// with different settings.
        /// </summary>
        public override string ToString()
        {
            return Log.CLASS_BEGIN + "lastUpdated: " + LastUpdated + Log.STR_DELIM + "managementType: " + ManagementType +
                Log.STR_DELIM + "userConsent: " + UserConsent + Log.STR_DELIM + "userConsentTimeout: " + UserConsentTimeout +
                Log.STR_DELIM + "kvmEnabled: " + KVMEnabled + Log.STR_DELIM + "solEnabled: " + SolEnabled +
                Log.STR_DELIM + "iderEnabled: " + IderEnabled + Log.STR_DELIM + "powerPackage: " + PowerPackage + Log.CLASS_END;
        }
    }
}
