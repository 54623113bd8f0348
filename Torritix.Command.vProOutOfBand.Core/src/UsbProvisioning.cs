using System;
using System.Linq;
using Torritix.Command.vProOutOfBand.Core.Repository;
using Torritix.Command.vProOutOfBand.Data.Storage;
using Torritix.Command.vProOutOfBand.Defs;
using Torritix.Command.vProOutOfBand.Utils.Matching;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Core
{
    /// <summary>
    /// Performs the setup required for USB drive provisioning
    /// </summary>
    public class UsbProvisioning
    {
        /// <summary>
        /// Names must match the DriveFormat strings reported by the system, because IsFAT16
        /// compares against ToString() of these values.
        /// </summary>
        public enum driveFormatValue
        {
            FAT16,
            FAT32,
            NTFS
        }

        /// <summary>
        /// Only the DCIV default is exposed through GetDefaultNumberOfSystems.
        /// </summary>
        private const int DEFAULT_NUM_OF_SYSTEMS_DCIV = 25;
        private const int DEFAULT_NUM_OF_SYSTEMS_DCIS = 1000;
        private const int MAX_LENGTH_FRIENDLY_CERT = 32;

        /// <summary>
        /// Verifies if newPassword is Strong AMT password. 
        /// </summary>
        /// <param name="newPassword">Strong Password for AMT</param>
        /// <returns>true if valid AMT Password else false</returns>
        public bool VerifyStrongAmtPassword(string newPassword)
        {
            // The result of the strong-password check is passed through unchanged.
            if (!AMTStrongPassword.IsAMTStrongPassword(newPassword))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Formats usb drive
        /// </summary>
        /// <param name="drive">A drive path letter ('c' , 'c:', 'c:/', 'c:\\')</param>
        /// <returns>formatted string in "C:\\" format</returns>
        private string formatDrive(string drive)
        {
            // Only the first character is kept, so "e", "E:" and "e:\\" all become "e:\\". An
            // empty or whitespace-only string throws from Substring, and a null string throws from
            // Trim.
            string fdrive = drive.Trim().ToLower();
            if (fdrive.StartsWith("/"))
            {
                // A mount point names the drive on this kind of machine.
                return fdrive;
            }

            // The result is lower-case so it can be compared with lower-cased DriveInfo names.
            return string.Format("{0}:\\", fdrive.Substring(0, 1));
        }

        /// <summary>
        /// Checks to see if the USB drive is Fat16 formatted
        /// </summary>
        /// <param name="selectedDrive">Selected Drive</param>
        /// <returns>Does the drive have a formatted version of Fat16</returns>
        public bool IsFAT16(String selectedDrive)
        {
            bool isRemovable;
            string format;
            // The return value is ignored. An unknown or not-ready drive leaves format empty, and
            // the method then returns false.
            GetDriveInformation(formatDrive(selectedDrive),out isRemovable,out format);
            // The outer test only excludes FAT32; the inner exact match against "FAT16" decides
            // the result.
            if (format.Length == 0 || (!String.Equals(format, driveFormatValue.FAT32.ToString())))
            {
                if (String.Equals(format, driveFormatValue.FAT16.ToString()))
                    return true;
            }
            return false;
        }


        /// <summary>
        /// Returns true only when the drive exists and its type and format could be read. The out
        /// values are always assigned, with false and empty as the defaults.
        /// </summary>
        public bool GetDriveInformation(string usbDrive,out bool isRemovable,out string driveFormat)
        {
            bool result = false;
            isRemovable = false;
            driveFormat = string.Empty;
            try
            {
                // The input is normalised again here, so callers may pass either raw or already
                // formatted drive strings.
                string formattedDrive = formatDrive(usbDrive);
                // DriveInfo.Name has the form "E:\\", so after lower-casing it matches the output
                // of formatDrive.
                var driveInfo = System.IO.DriveInfo.GetDrives().FirstOrDefault(d => d.Name.ToLower() == formattedDrive);
                if (driveInfo == null)
                {
                    isRemovable = false;
                    driveFormat = string.Empty;
                    // A missing drive is not logged; it just yields false.
                    return result;
                }
                try
                {
                    //if NotReady this will throw an exception this is known behavior
                    isRemovable = driveInfo.DriveType == System.IO.DriveType.Removable;
                    driveFormat = driveInfo.DriveFormat;
                    result = true;
                }
                catch (Exception)
                {
                    isRemovable = false;
                    driveFormat = string.Empty;
                }
            }
            catch (Exception e)
            {
                // Exceptions at this level, such as from GetDrives or a bad drive string, are
                // logged and return false.
                Log.Write(LogLevelEnum.Error, e, "CUP-GDI01");
            }
            return result;
        }

        /// <summary>
        /// returns certificate structure given valid parameters
        /// </summary>
        /// <param name="hashAlogrithm">Hash Algorithm chosen.</param>
        /// <param name="certificateFriendlyName">friendly name for the certificate</param>
        /// <param name="certificatePath">Certificate file path</param>
        /// <returns></returns>
        public Certificate GetFullyDefinedCertificates(HashAlgorithmType? hashAlogrithm, string certificateFriendlyName, string certificatePath)
        {
            // Both the friendly name and the path must be non-empty; a missing hash algorithm is
            // allowed.
            if (!String.IsNullOrEmpty(certificateFriendlyName) && 
                !String.IsNullOrEmpty(certificatePath))
            {
                return new Certificate(certificatePath, certificateFriendlyName, hashAlogrithm);
            }
            // Null means no server certificate, and it is handed on to the export as is.
            return null;
        }
        /// <summary>
        /// Format the USB Drive to the given format
        /// </summary>
        /// <param name="usbDrive">USB Drive</param>
        /// <param name="fileSystem">File System</param>
        /// <returns>Format Drive Error returned.</returns>
        public FormatDriveErrorType FormatUSBDrive(string usbDrive, FileSystemType? fileSystem)
        {
            Log.Write(LogLevelEnum.Trace, "RPOSIT-CCT1", "Format Drive");
            IStorage store = StorageFacade.GetStorage();
            // The result from storage is passed through without checking or logging.
            return store.FormatDrive(usbDrive, fileSystem);
        }


        /// <summary>
        /// Create USB Certificate.
        /// </summary>
        /// <param name="currentPassword">The current certificate password.</param>
        /// <param name="newPassword">The new certificate password.</param>
        /// <param name="usbDrive">The USB Drive</param>
        /// <param name="setupVersion">Setup version to load</param>
        /// <param name="requireKvmUserConsent">Flag for KVM user consent</param>
        /// <param name="oobProvisioning">Flag for OOB provisioning</param>
        /// <param name="consumable">Flag for number of systems provisioned</param>
        /// <param name="systems">Value for number of systems provisioned if consumable is true</param>
        /// <param name="fileSystem">The file system of the USB drive.</param>
        /// <param name="hashAlgorithm">Hash Algorithm enum value</param>
        /// <param name="friendlyName">friendly name selected for certificate</param>
        /// <param name="certificateFilePath">File path for certificate</param>
        /// <returns></returns>
        public bool CreateCertificate(string currentPassword, string newPassword, string usbDrive, SetupFileVersionType setupVersion,
            bool requireKvmUserConsent, bool oobProvisioning, bool consumable, int systems, 
            FileSystemType? fileSystem, HashAlgorithmType? hashAlgorithm, string friendlyName, string certificateFilePath)
        {
            // The initial value is always overwritten by the switch; any unlisted setup version
            // maps to "4".
            string version = "4";
            switch (setupVersion)
            {
                case SetupFileVersionType.DCIS:
                    version = "3";
                    break;
                case SetupFileVersionType.DCIV:
                    version = "2";
                    break;
                case SetupFileVersionType.WSMAN:
                    version = "2.1";
                    break;
                default:
                    version = "4";
                    break;
            }

            Log.Write(LogLevelEnum.Trace, "CUP-CCT01", "Creating Certificate");
            Certificate serverCertificate = GetFullyDefinedCertificates(hashAlgorithm, friendlyName, certificateFilePath);

            IStorage store = StorageFacade.GetStorage();
            // A non-consumable setup passes zero systems whatever value is given, for example
            // consumable false with systems 25 sends 0.
            return store.ExportCertificateHash(currentPassword, newPassword, usbDrive, version, fileSystem, oobProvisioning, consumable ? systems : 0, requireKvmUserConsent, serverCertificate);
        }

        public int GetDefaultNumberOfSystems()
        {
            return DEFAULT_NUM_OF_SYSTEMS_DCIV;
        }

        /// <summary>
        /// Upper bound for the certificate friendly name entered in the UI.
        /// </summary>
        public int GetFriendlyNameCertMaxLength()
        {
            return MAX_LENGTH_FRIENDLY_CERT;
        }
    }
}
