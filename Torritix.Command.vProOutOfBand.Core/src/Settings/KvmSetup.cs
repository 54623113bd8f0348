/*
 * Loads and stores the KVM user consent and session timeouts through the storage facade, copying
 * them between the storage's KVMSettings and the KvmSettingsCore value object. Initialize reads
 * from storage only when a database connection string is configured. Save writes unconditionally
 * and turns any exception into a logged false. The minimum and maximum properties expose fixed
 * bounds, 10 to 4095 for user consent and 0 to 255 for session, that neither method applies.
 */
using System;
using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Core;
using Torritix.Command.vProOutOfBand.Core.Repository;
using Torritix.Command.vProOutOfBand.Data.Settings.KVM;
using Torritix.Command.vProOutOfBand.Data;
using Torritix.Command.vProOutOfBand.Data.Storage;
using Torritix.Command.vProOutOfBand.Utils.Settings;

namespace Torritix.Command.vProOutOfBand.Core.Settings
{
    public class KvmSetup
    {
        public int UserConsentTimeoutMinimum
        {
            get
            {
                return 10;
            }
        }

        public int UserConsentTimeoutMaximum
        {
            get
            {
                return 4095;
            }
        }


        public int SessionTimeoutMinimum
        {
            get
            {
                return 0;
            }
        }

        public int SessionTimeoutMaximum
        {
            get
            {
                return 255;
            }
        }

        public KvmSetup() { }

        /// <summary>
        /// This method will retrieve the EHC usersconsent timetout and Session timeout values.
        /// </summary>
       
        public KvmSettingsCore Initialize()
        {
            KvmSettingsCore settingsItem = new KvmSettingsCore();

            // Without a connection string the storage is not queried, so both timeouts in the
            // returned object stay at the int default of 0.
            if (!string.IsNullOrEmpty(ProgramConfigData.DBConnString))
            {
                IStorage storage = StorageFacade.GetStorage();

                KVMSettings kvmSettings = storage.GetKVMSettings();

                settingsItem.SessionTimeOut = kvmSettings.SessionTimeout;
                settingsItem.UserConsentTimeOut = kvmSettings.UserConsentTimeout;
            }

            return settingsItem;
        }

        /// <summary>
        /// This method will store the EHC Usersconsent timetout and Session timeout values.
        /// </summary>
        /// <param name="kvmValues"></param>
        /// <returns></returns>
        public bool Save(KvmSettingsCore kvmValues)
        {
            try
            {
                // A fresh KVMSettings is built so only the two timeouts are set, and the values
                // are passed through as given.
                KVMSettings kvmSettings = new KVMSettings();
                kvmSettings.UserConsentTimeout = kvmValues.UserConsentTimeOut;
                kvmSettings.SessionTimeout = kvmValues.SessionTimeOut;

                IStorage storage = StorageFacade.GetStorage();

                return storage.SetKVMSettings(kvmSettings);
            }
            catch (Exception ex)
            {

                // Any failure, including a null kvmValues or an error raised by storage, is logged
                // under the code SKS-SV01 and reported as false instead of being rethrown.
                Log.Write(LogLevelEnum.Error, ex, "SKS-SV01");

                return false;
            }
        }

    }
}
