/*
 * Collects the inputs for preparing a USB drive across several form pages and passes them to
 * Core.UsbProvisioning, which formats the drive and creates a certificate on it. These inputs are
 * the current and new passwords, the target drive, a file system, a hash algorithm with option
 * flags and a system count, and a certificate file with a friendly name. Each bound setter stores
 * its value and raises change notification, and most setters also rerun a validator or
 * EvalSelections. EvalSelections recomputes the single _isCreateKeyReady flag that CanCreateKey
 * reads. Initialize resets every field and is reused by the constructor, by Cancel and after a
 * successful run. CreateKeyCommand runs the core work on a background task, and the result comes
 * back to the UI thread through the dispatcher.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Core = Torritix.Command.vProOutOfBand.Core;
using Defs = Torritix.Command.vProOutOfBand.Defs;
using Torritix.Clarity.Controls;
using Torritix.Clarity.MVVM;
using Microsoft.Win32;
using Forms = System.Windows.Forms;

namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    /// <summary>
    /// Holds all form state in private fields behind notifying properties; nothing in this class
    /// shares one core instance between calls.
    /// </summary>
    public class ProvisioningViewModel : ViewModel
    {
        /// <summary>
        /// True only while Initialize runs; ValidateNewPassword checks it so emptying the password
        /// fields does not run the strength check or alter PasswordProblem.
        /// </summary>
        private bool _isInitializing;

        // 2.5 page
        private string _pwdMessage;
        private string _currentPwd;
        private string _newPwd;
        private string _newPwdConfirm;
        /// <summary>
        /// Null means no password problem, and EvalSelections treats any value as blocking; values
        /// are combined with |, so a mismatch flags both the new password and its confirmation.
        /// </summary>
        private PasswordProblemType? _passwordProblem = (PasswordProblemType?)null;

        // 2.6 page
        private string _usbDriveMessage;
        private string _usbDrivePath;
        private DelegateCommand<Torritix_Window> _selectUsbDrivePathCmd;

        // 2.7 page
        private Defs.FileSystemType? _filesystem;

        // 2.8 page
        private string _provisioningMessage;
        private bool _kvmUserConsentConfig;
        private Defs.HashAlgorithmType? _hashAlgorithm;
        private bool _oobProvisioning;
        private bool _consumableRecords;
        private int _numberOfSystems;
        /// <summary>
        /// It stays at int.MaxValue in this class, so an entry passes the range check unless it
        /// fails to parse.
        /// </summary>
        private int _numberOfSystemsMax = int.MaxValue;
        /// <summary>
        /// Null means the provisioning options are acceptable; any value blocks Create Key.
        /// </summary>
        private ProvisioningProblemType? _provisioningProblem = (ProvisioningProblemType?)null;

        // 2.9 page
        private string _certificateFilePath;
        private DelegateCommand<Torritix_Window> _selectCertificateFileCmd;
        private string _friendlyName;
        private int _friendlyNameMaximumLength;

        // 2.10 page
        private DelegateCommand _cancelCmd;
        private DelegateCommand _createKeyCmd;
        /// <summary>
        /// Cached result of EvalSelections, read by CanCreateKey together with _isProcessing.
        /// </summary>
        private bool _isCreateKeyReady;

        // 2.11 page
        private bool _isProcessing;
        private string _createKeyMessage;
        /// <summary>
        /// DoCreateKeyComplete switches this to Hand on failure, and Initialize does not reset it.
        /// </summary>
        private MessageBoxImage _createKeyMessageType = System.Windows.MessageBoxImage.Asterisk;

        public ProvisioningViewModel()
            : base()
        {
            Initialize();
        }

        /// <summary>
        /// Asks the core for the friendly-name length limit and the default system count; if that
        /// throws, the error is reported and 32 and "1000" are used instead. Every field is then
        /// reset through its property, so bound controls are notified.
        /// </summary>
        private void Initialize()
        {
            _isInitializing = true;
            try
            {
                Core.UsbProvisioning core = new Core.UsbProvisioning();
                this.FriendlyNameMaximumLength = core.GetFriendlyNameCertMaxLength();
                // Goes through the string setter, which parses the value back into the int field
                // and runs the range check.
                this.NumberOfSystems = core.GetDefaultNumberOfSystems().ToString();
            }
            catch (Exception ex)
            {
                MainViewModel.ApplicationError(ex, "GUI-PVM1", ApplicationErrorType.Error, false);
                this.FriendlyNameMaximumLength = 32;
                this.NumberOfSystems = "1000";
            }

            // 2.5 page
            this.PasswordMessage = string.Empty;
            this.PasswordProblem = (PasswordProblemType?)null; ;
            this.CurrentPassword = string.Empty;
            this.NewPassword = string.Empty;
            this.NewPasswordConfirmation = string.Empty;

            // 2.6 page
            this.UsbDriveMessage = string.Empty;
            this.UsbDrivePath = string.Empty;

            // 2.7 page
            this.FileSystem = (Defs.FileSystemType?)null;

            // 2.8 page
            this.ProvisioningMessage = string.Empty;
            // Clears any problem the NumberOfSystems setter may have recorded in the try block
            // above.
            this.ProvisioningProblem = (ProvisioningProblemType?)null;
            // KVM user consent defaults to on; the other two options default to off.
            this.KvmUserConsentConfiguration = true;
            this.HashAlgorithm = (Defs.HashAlgorithmType?)null;
            this.OobProvisioning = false;
            this.ConsumableRecords = false;

            // 2.9 page
            this.CertificateFilePath = string.Empty;
            this.FriendlyName = string.Empty;

            // 2.10 page
            this.IsProcessing = false;
            this.CreateKeyMessage = string.Empty;
            // Forced false at the end, after the setters above have each rerun EvalSelections.
            _isCreateKeyReady = false;

            _isInitializing = false;
        }
        /// <summary>
        /// Starts with the flag false and walks the pages in order, returning at the first missing
        /// or flagged input. The flag becomes true only when all of these are set: current
        /// password, drive path, file system, hash algorithm, certificate path and friendly name.
        /// No password problem, drive message or provisioning problem may be pending. The new
        /// password counts only through PasswordProblem. Example: with everything filled but
        /// FriendlyName empty, it returns at the last check and Create Key stays disabled.
        /// </summary>
        private void EvalSelections()
        {
            _isCreateKeyReady = false;

            // 2.5 page
            if (String.IsNullOrEmpty(this.CurrentPassword))
                return;
            if (PasswordProblem != null)
                return;

            // 2.6 page
            if (String.IsNullOrEmpty(this.UsbDrivePath))
                return;
            // A non-empty drive message means ValidateUsbDrivePath rejected the path.
            if (!String.IsNullOrEmpty(this.UsbDriveMessage))
                return;

            // 2.7 page
            if (!this.FileSystem.HasValue)
                return;

            // 2.8 page
            if (!this.HashAlgorithm.HasValue)
                return;
            if (ProvisioningProblem != null)
                return;

            // 2.9 page
            if (string.IsNullOrEmpty(this.CertificateFilePath))
                return;

            if (string.IsNullOrEmpty(this.FriendlyName))
                return;

            _isCreateKeyReady = true;
        }

        #region 2.5 page

        public string PasswordMessage
        {
            get { return _pwdMessage; }
            private set { _pwdMessage = value; RaisePropertyChanged<string>(() => this.PasswordMessage); }
        }
        public PasswordProblemType? PasswordProblem
        {
            get { return _passwordProblem; }
            private set { _passwordProblem = value; RaisePropertyChanged<PasswordProblemType?>(() => this.PasswordProblem); }
        }

        /// <summary>
        /// Only tested for emptiness here; the value goes unchanged to CreateCertificate.
        /// </summary>
        public string CurrentPassword
        {
            get { return _currentPwd; }
            set 
            { 
                _currentPwd = value;
                EvalSelections();
                RaisePropertyChanged<string>(() => this.CurrentPassword);
            }
        }
        /// <summary>
        /// Both new-password setters notify first and then validate, so the validator reads the
        /// freshly stored pair.
        /// </summary>
        public string NewPassword
        {
            get { return _newPwd; }
            set 
            { 
                _newPwd = value;
                RaisePropertyChanged<string>(() => this.NewPassword);
                ValidateNewPassword();
            }
        }
        public string NewPasswordConfirmation
        {
            get { return _newPwdConfirm; }
            set 
            { 
                _newPwdConfirm = value;
                RaisePropertyChanged<string>(() => this.NewPasswordConfirmation);
                ValidateNewPassword();
            }
        }
        /// <summary>
        /// The strength check runs first and returns on failure once the ready flag is
        /// recomputed, so the confirmation is compared only with a strong new password. An empty
        /// new password skips the strength check, and if either field is empty any earlier
        /// problem is cleared.
        /// </summary>
        private void ValidateNewPassword()
        {
            // Skips validation while Initialize empties the fields.
            if (_isInitializing)
                return;

            try
            {
                Core.UsbProvisioning core = new Core.UsbProvisioning();

                if (!String.IsNullOrEmpty(NewPassword))
                {
                    if (!core.VerifyStrongAmtPassword(NewPassword))
                    {
                        PasswordProblem = PasswordProblemType.NewPasswordIssue;
                        PasswordMessage = App.LoadResource<string>("localStrongPasswordErrorMessage");
                        EvalSelections();
                        return;
                    }
                }

                // The confirmation is compared only when both fields hold text, using exact,
                // case-sensitive string equality.
                if (!String.IsNullOrEmpty(NewPasswordConfirmation) && !String.IsNullOrEmpty(NewPassword))
                {
                    if (NewPassword.Equals(NewPasswordConfirmation))
                    {
                        PasswordMessage = string.Empty;
                        PasswordProblem = (PasswordProblemType?)null;
                    }
                    else
                    {
                        // Example: "Abc!1234" against "abc!1234" differs only in case, so both
                        // flags are set and the mismatch message is shown.
                        PasswordProblem = PasswordProblemType.NewPasswordIssue | PasswordProblemType.NewPasswordConfirmationIssue;
                        PasswordMessage = App.LoadResource<string>("localPasswordConfirmationFailed");
                    }
                }
                else
                {
                    PasswordProblem = (PasswordProblemType?)null;
                    PasswordMessage = string.Empty;
                }
            }
            catch (Exception ex)
            {
                // The error is reported, PasswordProblem keeps whatever it held when the exception
                // occurred, and EvalSelections still runs below.
                MainViewModel.ApplicationError(ex, "GUI-PVM2", ApplicationErrorType.Error, false);
            }

            EvalSelections();
        }
        #endregion

        #region 2.6 page
        public string UsbDriveMessage
        {
            get { return _usbDriveMessage; }
            private set { _usbDriveMessage = value; RaisePropertyChanged<string>(() => this.UsbDriveMessage); }
        }
        public string UsbDrivePath
        {
            get { return _usbDrivePath; }
            set { _usbDrivePath = value; RaisePropertyChanged<string>(() => this.UsbDrivePath); ValidateUsbDrivePath(); }
        }

        /// <summary>
        /// Clears the message first so an earlier rejection does not outlive a new selection, then
        /// asks the core whether the path lies on a USB drive. A false return code and a non-USB
        /// answer produce the same message. An empty path gets no message, but EvalSelections still
        /// blocks it.
        /// </summary>
        private void ValidateUsbDrivePath()
        {
            UsbDriveMessage = string.Empty;

            try
            {
                if (!String.IsNullOrEmpty(UsbDrivePath))
                {
                    bool isUsb;
                    string driveType;
                    Core.UsbProvisioning core = new Core.UsbProvisioning();
                    bool rc = core.GetDriveInformation(UsbDrivePath, out isUsb, out driveType);
                    if (!rc || !isUsb)
                    {
                        UsbDriveMessage = App.LoadResource<string>("localSelectedDeviceNotUsbErrorMessage");
                    }
                }
            }
            catch (Exception ex)
            {
                MainViewModel.ApplicationError(ex, "GUI-PVM3", ApplicationErrorType.Error, false);
                UsbDriveMessage = App.LoadResource<string>("localApplicationActionErrorMessage");
                // Assigning through the setter reruns this method with an empty path.
                UsbDrivePath = string.Empty;
            }

            EvalSelections();
        }

        /// <summary>
        /// Created on first access and reused afterwards; the owning window arrives as the command
        /// parameter.
        /// </summary>
        public ICommand SelectUsbDrivePathCommand
        {
            get
            {
                if (_selectUsbDrivePathCmd == null)
                    _selectUsbDrivePathCmd = new DelegateCommand<Torritix_Window>(DoSelectUsbDrivePath, CanSelectUsbDrivePath);

                return _selectUsbDrivePathCmd;
            }
        }
        /// <summary>
        /// Does nothing without an owner window. The owner is shaded while the folder dialog is
        /// open, and the dialog starts at the current path. Only the root of the chosen folder is
        /// kept, so E:\Keys\Site1 becomes E:\, and the setter then validates it. Cancelling the
        /// dialog leaves the path unchanged.
        /// </summary>
        private void DoSelectUsbDrivePath(Torritix_Window owner)
        {
            if (owner == null)
                return;

            owner.ShadeDown();
            Forms.FolderBrowserDialog dlg = new Forms.FolderBrowserDialog();
            dlg.ShowNewFolderButton = true;
            dlg.Description = App.LoadResource<string>("localSelectUsbDrive");
            dlg.SelectedPath = this.UsbDrivePath;
            Forms.DialogResult result = dlg.ShowDialog();
            if (result == Forms.DialogResult.OK)
            {
                UsbDrivePath = System.IO.Directory.GetDirectoryRoot(dlg.SelectedPath);
            }
            owner.ShadeUp();
        }
        private bool CanSelectUsbDrivePath(Torritix_Window owner)
        {
            // The picker is always enabled.
            return true;
        }
        #endregion

        #region 2.7 page
        public Defs.FileSystemType? FileSystem
        {
            get { return _filesystem; }
            // A null file system blocks readiness, and DoCreateKeyWorker skips formatting only for
            // FS_UNKNOWN.
            set { _filesystem = value; EvalSelections(); RaisePropertyChanged<Defs.FileSystemType?>(() => this.FileSystem); }
        }
        #endregion

        #region 2.8 page
        public string ProvisioningMessage
        {
            get { return _provisioningMessage; }
            set { _provisioningMessage = value; RaisePropertyChanged<string>(() => this.ProvisioningMessage); }
        }
        public ProvisioningProblemType? ProvisioningProblem
        {
            get { return _provisioningProblem; }
            private set { _provisioningProblem = value; RaisePropertyChanged<ProvisioningProblemType?>(() => this.ProvisioningProblem); }
        }

        /// <summary>
        /// EvalSelections accepts either value of this flag and of the two flags below; only
        /// HashAlgorithm and ProvisioningProblem can block this page.
        /// </summary>
        public bool KvmUserConsentConfiguration
        {
            get { return _kvmUserConsentConfig; }
            set {  _kvmUserConsentConfig = value;  EvalSelections();  RaisePropertyChanged<bool>(() => this.KvmUserConsentConfiguration); }
        }
        /// <summary>
        /// Null means no algorithm was chosen, which keeps Create Key disabled.
        /// </summary>
        public Defs.HashAlgorithmType? HashAlgorithm
        {
            get { return _hashAlgorithm; }
            set {  _hashAlgorithm = value;  EvalSelections();  RaisePropertyChanged<Defs.HashAlgorithmType?>(() => this.HashAlgorithm); }
        }
        public bool OobProvisioning
        {
            get { return _oobProvisioning; }
            set {  _oobProvisioning = value;  EvalSelections();  RaisePropertyChanged<bool>(() => this.OobProvisioning); }
        }
        public bool ConsumableRecords
        {
            get { return _consumableRecords; }
            set {  _consumableRecords = value;  EvalSelections();  RaisePropertyChanged<bool>(() => this.ConsumableRecords); }
        }
        /// <summary>
        /// The value is exposed as a string for the text box and stored as an int. Text that is not
        /// a number, or that is outside Int32 range, counts as invalid. The stored count then
        /// becomes _numberOfSystemsMax, the maximum message is formatted and
        /// NumberOfSystemsExceedsMax is set. Example: "3000000000" fails TryParse, so the count
        /// becomes 2147483647. An empty string keeps the previous count and clears any provisioning
        /// problem.
        /// </summary>
        public string NumberOfSystems
        {
            get { return _numberOfSystems.ToString(); }
            set
            {
                // Could not set a user string directly to an "int"
                bool bNumerForamtInvalid = false;

                if (!string.IsNullOrEmpty(value))
                {
                    int i;
                    bNumerForamtInvalid = !Int32.TryParse(value, out i);

                    if (!bNumerForamtInvalid)
                        _numberOfSystems = i;
                }

                // This notification comes before the range check; the second one after clamping
                // refreshes the box with the corrected value.
                RaisePropertyChanged<string>(() => this.NumberOfSystems);

                // Validate the number of systems range
                if (_numberOfSystems > _numberOfSystemsMax || bNumerForamtInvalid)
                {
                    _numberOfSystems = _numberOfSystemsMax;
                    ProvisioningMessage = string.Format(App.LoadResource<string>("localMaximumNumberOfSystemsMessageFormat"), _numberOfSystemsMax);
                    ProvisioningProblem = ProvisioningProblemType.NumberOfSystemsExceedsMax;
                    RaisePropertyChanged<string>(() => this.NumberOfSystems);
                }
                else
                {
                    ProvisioningMessage = string.Empty;
                    ProvisioningProblem = (ProvisioningProblemType?)null;
                }

                EvalSelections();
            }
        }
        #endregion

        #region 2.9 page
        public string CertificateFilePath
        {
            get { return _certificateFilePath; }
            // For readiness only non-emptiness counts; the setter itself does not check that the
            // file exists.
            set { _certificateFilePath = value; EvalSelections(); RaisePropertyChanged<string>(() => this.CertificateFilePath); }
        }
        public ICommand SelectCertificateFileCommand
        {
            get
            {
                if (_selectCertificateFileCmd == null)
                    _selectCertificateFileCmd = new DelegateCommand<Torritix_Window>(DoSelectCertificateFile, CanSelectCertificateFile);

                return _selectCertificateFileCmd;
            }
        }
        /// <summary>
        /// Does nothing without an owner window and shades the owner while the dialog is open. The
        /// dialog starts in the user's Documents folder, with the file name, extension and filter
        /// taken from resources. Accepting a file stores it through the setter, which reruns
        /// EvalSelections. The working directory is saved before the dialog and restored
        /// afterwards, whether or not a file was picked.
        /// </summary>
        private void DoSelectCertificateFile(Torritix_Window owner)
        {
            if (owner == null)
                return;

            owner.ShadeDown();
            var currentPath = Environment.CurrentDirectory;
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Title = App.LoadResource<string>("localCertificateDialogTitle");
            dlg.FileName = App.LoadResource<string>("localCertificateDefaultFileName");  // Default file name
            dlg.DefaultExt = App.LoadResource<string>("localCertificateDefaultExt");  // Default file extension
            dlg.Filter = App.LoadResource<string>("localCertificateDefaultFileFilter"); // Filter files by extension
            dlg.FilterIndex = 0; // Filter by first in list
            dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);  // My Documents folder
            dlg.CheckPathExists = true;
            dlg.Multiselect = false;  // Only one file at a time
            // The WPF dialog returns a nullable bool, and only an explicit true counts as
            // acceptance.
            bool? result = dlg.ShowDialog(owner);
            if (result == true)
            {
                // Open document 
                CertificateFilePath = dlg.FileName;
            }
            // Need to restore the CWD after the change in the file selection
            Environment.CurrentDirectory = currentPath;
            owner.ShadeUp();
        }
        private bool CanSelectCertificateFile(Torritix_Window owner)
        {
            return true;
        }

        public string FriendlyName
        {
            get { return _friendlyName; }
            // This setter does not compare the value with FriendlyNameMaximumLength.
            set { _friendlyName = value; EvalSelections(); RaisePropertyChanged<string>(() => this.FriendlyName); }
        }
        /// <summary>
        /// Set by Initialize from the core, or to 32 when the core call fails.
        /// </summary>
        public int FriendlyNameMaximumLength
        {
            get { return _friendlyNameMaximumLength; }
            private set { _friendlyNameMaximumLength = value; RaisePropertyChanged<int>(() => this.FriendlyNameMaximumLength); }
        }
        #endregion

        #region 2.10 page
        public ICommand CancelCommand
        {
            get
            {
                if (_cancelCmd == null)
                    _cancelCmd = new DelegateCommand(DoCancel, CanCancel);
                return _cancelCmd;
            }
        }
        /// <summary>
        /// Resets every page through Initialize; CanCancel keeps this enabled even while
        /// IsProcessing is true.
        /// </summary>
        private void DoCancel()
        {
            Initialize();
        }
        private bool CanCancel()
        {
            return true;
        }

        public ICommand CreateKeyCommand
        {
            get
            {
                if (_createKeyCmd == null)
                    _createKeyCmd = new DelegateCommand(DoCreateKey, CanCreateKey);
                return _createKeyCmd;
            }
        }
        /// <summary>
        /// Runs on the UI thread. It clears the previous message and sets IsProcessing, which makes
        /// CanCreateKey false so a second run cannot start. It then starts the worker as a task
        /// that is not awaited; completion returns through the dispatcher.
        /// </summary>
        private void DoCreateKey()
        {
            this.CreateKeyMessage = string.Empty;
            IsProcessing = true;
            Task.Factory.StartNew(DoCreateKeyWorker);
        }

        /// <summary>
        /// Runs off the UI thread and reads the bound properties directly. It formats the drive
        /// first unless FS_UNKNOWN was chosen, mapping each known format error code to its own
        /// resource message and any other code to a generic one. The certificate is created only if
        /// formatting succeeded or was skipped. rc and msg carry the outcome, and on success msg
        /// stays empty.
        /// </summary>
        private void DoCreateKeyWorker()
        {
            bool rc = false;
            string msg = string.Empty;

            try
            {
                Core.UsbProvisioning core = new Core.UsbProvisioning();

                // if we are suppose to format the USB key
                if(this.FileSystem != Defs.FileSystemType.FS_UNKNOWN)
                {
                    // Formats the selected drive path with the chosen file system; only
                    // FORMATDRIVE_ERR_NONE counts as success.
                    Defs.FormatDriveErrorType usbDriveFormatResult = core.FormatUSBDrive(this.UsbDrivePath, this.FileSystem);
                    rc = (usbDriveFormatResult == Defs.FormatDriveErrorType.FORMATDRIVE_ERR_NONE);
                    if (rc == false)
                    {
                        switch (usbDriveFormatResult)
                        {
                            case Defs.FormatDriveErrorType.FORMATDRIVE_ERR_GENERAL_ERROR:
                                msg = App.LoadResource<string>("localFormatUsbKeyUnsupportedFileSystemErrorMessage");
                                break;

                            case Defs.FormatDriveErrorType.FORMATDRIVE_ERR_INCOMPATIBLE_MEDIA_IN_DRIVE:
                                msg = App.LoadResource<string>("localFormatUsbKeyIncompatibleMediaInDriveErrorMessage");
                                break;

                            case Defs.FormatDriveErrorType.FORMATDRIVE_ERR_ACCESS_DENIED:
                                msg = App.LoadResource<string>("localFormatUsbKeyAccessDeniedErrorMessage");
                                break;

                            case Defs.FormatDriveErrorType.FORMATDRIVE_ERR_CALL_IS_CANCELED:
                                msg = App.LoadResource<string>("localFormatUsbKeyCallCanceledErrorMessage");
                                break;

                            case Defs.FormatDriveErrorType.FORMATDRIVE_ERR_CALL_CANCELLATION_REQUEST_TOO_LATE:
                                msg = App.LoadResource<string>("localFormatUsbKeyCallCancellationRequestTooLateErrorMessage");
                                break;

                            case Defs.FormatDriveErrorType.FORMATDRIVE_ERR_VOLUME_WRITE_PROTECTED:
                                msg = App.LoadResource<string>("localFormatUsbKeyVolumeWriteProtectedErrorMessage");
                                break;

                            case Defs.FormatDriveErrorType.FORMATDRIVE_ERR_VOLUME_LOCK_FAILED:
                                msg = App.LoadResource<string>("localFormatUsbKeyVolumeLockFailedErrorMessage");
                                break;

                            case Defs.FormatDriveErrorType.FORMATDRIVE_ERR_UNABLE_TO_QUICK_FORMAT:
                                msg = App.LoadResource<string>("localFormatUsbKeyUnableToQuickFormatErrorMessage");
                                break;

                            case Defs.FormatDriveErrorType.FORMATDRIVE_ERR_INPUT_OUTPUT:
                                msg = App.LoadResource<string>("localFormatUsbKeyInputOutputErrorMessage");
                                break;

                            case Defs.FormatDriveErrorType.FORMATDRIVE_ERR_INVALID_VOLUME_LABEL:
                                msg = App.LoadResource<string>("localFormatUsbKeyInvalidVolumeLabelErrorMessage");
                                break;

                            case Defs.FormatDriveErrorType.FORMATDRIVE_ERR_MEDIA_NOT_PRESENT:
                                msg = App.LoadResource<string>("localFormatUsbKeyNoMediaInDriveErrorMessage");
                                break;

                            case Defs.FormatDriveErrorType.FORMATDRIVE_ERR_VOLUME_TOO_SMALL:
                                msg = App.LoadResource<string>("localFormatUsbKeyVolumeIsTooSmallErrorMessage");
                                break;

                            case Defs.FormatDriveErrorType.FORMATDRIVE_ERR_VOLUME_TOO_LARGE:
                                msg = App.LoadResource<string>("localFormatUsbKeyVolumeIsTooLargeErrorMessage");
                                break;

                            case Defs.FormatDriveErrorType.FORMATDRIVE_ERR_VOLUME_NOT_MOUNTED:
                                msg = App.LoadResource<string>("localFormatUsbKeyVolumeIsNotMountedErrorMessage");
                                break;

                            case Defs.FormatDriveErrorType.FORMATDRIVE_ERR_CLUSTER_SIZE_TOO_SMALL:
                                msg = App.LoadResource<string>("localFormatUsbKeyClusterSizeIsTooSmallErrorMessage");
                                break;

                            case Defs.FormatDriveErrorType.FORMATDRIVE_ERR_CLUSTER_SIZE_TOO_LARGE:
                                msg = App.LoadResource<string>("localFormatUsbKeyClusterSizeIsTooLargeErrorMessage");
                                break;

                            case Defs.FormatDriveErrorType.FORMATDRIVE_ERR_CLUSTER_SIZE_BEYOND_32_BITS:
                                msg = App.LoadResource<string>("localFormatUsbKeyClusterSizeIsBeyond32BitsErrorMessage");
                                break;

                            // Any format error code without its own case gets the generic format
                            // message.
                            default:
                                msg = App.LoadResource<string>("localFormatUsbKeyErrorMessage");
                                break;
                        }
                    }
                }
                else
                {
                    // Not formatting: the key is written to the drive as it is.
                    rc = true;
                }

                if (rc == true)
                {
                    // Passes the OOB setup version, the three option flags, the int system count,
                    // the file system, the hash algorithm and the certificate inputs; a false
                    // return gets the generic create-key message.
                    rc = core.CreateCertificate(this.CurrentPassword, this.NewPassword, this.UsbDrivePath, Defs.SetupFileVersionType.SETUP_VERSION_OOB,
                                                                  KvmUserConsentConfiguration, OobProvisioning, ConsumableRecords, _numberOfSystems, FileSystem, HashAlgorithm, this.FriendlyName, this.CertificateFilePath);
                    if (!rc) msg = App.LoadResource<string>("localCreateUsbKeyErrorMessage");
                }
            }
            catch (Exception ex)
            {
                // Any exception from formatting or certificate creation is reported, and msg
                // becomes the general action error text.
                MainViewModel.ApplicationError(ex, "GUI-PVM4", ApplicationErrorType.Error, false);
                msg = App.LoadResource<string>("localApplicationActionErrorMessage");
            }
            finally
            {
                // Placed in finally so the completion step is queued however the work ends;
                // BeginInvoke schedules DoCreateKeyComplete on the UI thread with rc and msg and
                // does not block the worker.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action<bool, string>(DoCreateKeyComplete), rc, msg);
            }
        }
        /// <summary>
        /// Runs on the UI thread. A failure keeps every input and shows msg with the Hand icon. A
        /// success resets the form through Initialize, which also clears CreateKeyMessage.
        /// InvalidateRequerySuggested then makes WPF query CanExecute again, since IsProcessing
        /// changed without any user input.
        /// </summary>
        private void DoCreateKeyComplete(bool value, string msg = "")
        {
            IsProcessing = false;

            if (!value)
            {
                CreateKeyMessageType = MessageBoxImage.Hand;
                CreateKeyMessage = msg;
            }
            else
            {
                // need to clear out all the text fields
                this.Initialize();
            }

            CommandManager.InvalidateRequerySuggested();
        }
        private bool CanCreateKey()
        {
            // Enabled only when EvalSelections last found every input complete and no run is in
            // progress.
            return _isCreateKeyReady && _isProcessing == false;
        }
        #endregion

        #region 2.11 page
        /// <summary>
        /// True from DoCreateKey until DoCreateKeyComplete, and it raises change notification on
        /// each change so the view can show the running state.
        /// </summary>
        public bool IsProcessing
        {
            get { return _isProcessing; }
            private set { _isProcessing = value; RaisePropertyChanged<bool>(() => this.IsProcessing); }
        }

        /// <summary>
        /// Cleared when a run starts and by Initialize, and filled with the failure text by
        /// DoCreateKeyComplete.
        /// </summary>
        public string CreateKeyMessage
        {
            get { return _createKeyMessage; }
            set { _createKeyMessage = value; RaisePropertyChanged<string>(() => this.CreateKeyMessage); }
        }
        public MessageBoxImage CreateKeyMessageType
        {
            get { return _createKeyMessageType; }
            private set { _createKeyMessageType = value; RaisePropertyChanged<MessageBoxImage>(() => this.CreateKeyMessageType); }
        }
        #endregion
    }
}
