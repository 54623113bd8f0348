/*
 * Holds the KVM session and user consent timeouts as plain settable integers; KvmSetup fills them
 * from storage in Initialize and reads them back in Save, with no range checks here.
 */
using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Core;
using Torritix.Command.vProOutOfBand.Core.Repository;
using Torritix.Command.vProOutOfBand.Data.Settings.KVM;
using Torritix.Command.vProOutOfBand.Data;
using Torritix.Command.vProOutOfBand.Data.Storage;

namespace Torritix.Command.vProOutOfBand.Core.Settings
{
    public class KvmSettingsCore
    {

        /// <summary>
        /// userconsent Timeout Value
        /// </summary>
        public int UserConsentTimeOut { get; set; }
        /// <summary>
        /// Session Timeout Value
        /// </summary>
        public int SessionTimeOut { get; set; }

    }
}
