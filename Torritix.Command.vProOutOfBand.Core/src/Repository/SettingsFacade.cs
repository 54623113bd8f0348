using Torritix.Command.vProOutOfBand.Data.Storage;
using Torritix.Command.vProOutOfBand.Utils.Settings;
using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Data.Settings.KVM;
using Torritix.Command.vProOutOfBand.Defs;

namespace Torritix.Command.vProOutOfBand.Core.Repository
{
    /// <summary>
    /// Each call fetches the storage from StorageFacade and delegates to it.
    /// </summary>
    public static class SettingsFacade
    {
        /// <summary>
        /// Stores the windows credentials and the management engine credentials
        /// </summary>
        /// <param name="winDomain">Windows domain name</param>
        /// <param name="winUsername">Windows username</param>
        /// <param name="winPassword">Windows password</param>
        /// <param name="meDomain">Management engine domain name</param>
        /// <param name="meUsername">Management engine username</param>
        /// <param name="mePassword">Managemnet engine password</param>
        /// <returns>Result of storing the credentials</returns>
        public static bool SetCredentials(string winDomain, string winUsername, string winPassword, string meDomain, string meUsername, string mePassword)
        {
            IStorage storage = StorageFacade.GetStorage();
            string windowsUsername = winDomain.Trim().Length == 0 ? winUsername : string.Format(@"{0}\{1}", winDomain, winUsername);
            string kerberosUsername = meDomain.Trim().Length == 0 ? meUsername : string.Format(@"{0}\{1}", meDomain, meUsername);

            // Kerberos is switched on globally when a management-engine domain is given or the
            // user name already holds a backslash, as in "CORP\admin". The flag is set before
            // storing, so it stays changed even if storing fails.
            if(!string.IsNullOrEmpty(meDomain.Trim()) || meUsername.Contains("\\"))
            {
                Log.Write(LogLevelEnum.Error, "RPOSIT-SCS1","Kerberos true "); 
                ProgramConfigData.Kerberos = true;
            }
            else
            {
                Log.Write(LogLevelEnum.Error, "RPOSIT-SCS2","Kerberos false "); 
                ProgramConfigData.Kerberos = false;
            }
            return storage.SetCredentials(kerberosUsername, mePassword, windowsUsername, winPassword);
        }
         public static KVMSettings LoadKVMSettings()
         {
             Log.Write(LogLevelEnum.Verbose, "RPOSIT-LKS1","Returning KVM");
             IStorage storage = StorageFacade.GetStorage();
             return storage.GetKVMSettings();
         }


         public static bool SaveKVMSettings(KVMSettings kvmSettings)
         {
             Log.Write(LogLevelEnum.Verbose, "RPOSIT-SKS1","Setting KVM ");
             IStorage storage = StorageFacade.GetStorage();
             return storage.SetKVMSettings(kvmSettings);
         }

          //!  [Export to USB drive for use with "vProOOB setup"]
        /// <summary> exports the certificate hashes and setup data to the USB drive</summary>
        /// <returns>true if the export succeeded</returns> 
         
         public static bool CreateCertificate(string currentPassword, string newPassword, string usbDrive, string setupVersion, bool requireKvmUserConsent, bool formatUSBDrive, bool oobProvisioning, bool consumable, int systems, FileSystemType fileSystem, Certificate certificates)
         {
             Log.Write(LogLevelEnum.Verbose, "RPOSIT-CCT", "Creating Certificate ");
             IStorage storage = StorageFacade.GetStorage();
             
             // When consumable is false, 0 is passed instead of the systems count.
             return storage.ExportCertificateHash(currentPassword, newPassword, usbDrive, setupVersion, fileSystem, oobProvisioning, consumable?systems:0, requireKvmUserConsent, certificates);
         }    
    }
}
