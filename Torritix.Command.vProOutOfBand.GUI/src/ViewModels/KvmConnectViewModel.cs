/*
 * Backs the KVM connect page. It loads the video output choice and the consent prompt setting from
 * per-user registry values and writes each change straight back. The connect command builds a
 * UserKVMSettings from those two values and asks KVMFacade to open a session for the client
 * selected in the inherited available list. A false result and an exception both show the same
 * localized message in ConnectMessage, and an exception is also reported through
 * MainViewModel.ApplicationError.
 */
using System;
using Torritix.Clarity.MVVM;
using System.Windows.Forms;
using Torritix.Command.vProOutOfBand.Core.Repository;
using Torritix.Command.vProOutOfBand.Defs;
using Torritix.Command.vProOutOfBand.GUI.Data;

namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    public class KvmConnectViewModel : ClientsViewModel
    {
        /// <summary>
        /// ReadValue falls back to these values when the registry entry is missing or cannot be
        /// converted.
        /// </summary>
        private static readonly VideoOutputType DEFAULT_VIDEO_OUTPUT = VideoOutputType.Primary;
        private static readonly bool DEFAULT_PROMPT_FOR_CONSENT = true;
        private VideoOutputType? _videoOutput;
        private bool _userConsent;
        private DelegateCommand _connectCmd;
        private string _connectMessage;

        /// <summary>
        /// Initializes a new instance of the <see cref="KvmConnectViewModel"/> class.
        /// </summary>
        public KvmConnectViewModel()
        {
            Initialize();
        }

        /// <summary>
        /// Initializes the KVM connection page.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // Assigning through the properties rather than the fields raises change notifications,
            // and the setters also write the value just read, or the default, back to the
            // registry.
            this.VideoOutput = RegistryPath.ReadValue(RegistryPath.UserInterface.KvmVideoOutput, DEFAULT_VIDEO_OUTPUT);
            this.UserConsent = RegistryPath.ReadValue(RegistryPath.UserInterface.KvmPromptForConsent, DEFAULT_PROMPT_FOR_CONSENT);
        }
        /// <summary>
        /// Gets and sets the video output property.
        /// </summary>
        public VideoOutputType? VideoOutput
        {
            get
            {
                return _videoOutput;
            }

            set
            {
                _videoOutput = value;
                RaisePropertyChanged(() => VideoOutput);
                // This write runs on every assignment, including the ones made in Initialize.
                RegistryPath.SaveValue(RegistryPath.UserInterface.KvmVideoOutput, value);
            }
        }

        /// <summary>
        /// Gets and sets the user consent property.
        /// </summary>
        public bool UserConsent
        {
            get
            {
                return _userConsent;
            }

            set
            {
                _userConsent = value;
                RaisePropertyChanged(() => UserConsent);
                RegistryPath.SaveValue(RegistryPath.UserInterface.KvmPromptForConsent, value);
            }
        }

        /// <summary>
        /// Establishes KVM session with AMT client. Called when "Connect" button is clicked.
        /// </summary>
        public System.Windows.Input.ICommand ConnectCommand
        {
            get
            {
                if (this._connectCmd == null)
                {
                    // Created once on first access; CanConnect enables it only while a client is
                    // selected.
                    this._connectCmd = new DelegateCommand(DoConnect, CanConnect);
                }
                return this._connectCmd;
            }
        }

        private void DoConnect()
        {
            try
            {
                // Cleared first so that a message from an earlier failed attempt does not stay on
                // screen after a retry.
                this.ConnectMessage = String.Empty;
                Data.ClientSystem client = AvailableListSelection;
                // KVMFacade takes the task data model's Client, which is built here from only the
                // selected system's name.
                Torritix.Command.vProOutOfBand.Data.Tasks.Client model_client = new Torritix.Command.vProOutOfBand.Data.Tasks.Client(client.Name);
                UserKVMSettings kvmSettings = MapKvmSettings();
                bool result = KVMFacade.EstablishKVMSession(model_client, kvmSettings);

                if (!result)
                {
                    this.ConnectMessage = App.LoadResource<string>("localKvmConnectionErrorMessage");
                }

            }
            catch (Exception ex)
            {
                MainViewModel.ApplicationError(ex, "GUI-OPS-KCVM1", ApplicationErrorType.Error, false);
                this.ConnectMessage = App.LoadResource<string>("localKvmConnectionErrorMessage");
            }
        }

        private bool CanConnect()
        {
            return AvailableListSelection != null;
        }

        private UserKVMSettings MapKvmSettings()
        {
            UserKVMSettings kvmSettings = new UserKVMSettings();


            // Any value other than Secondary, including null, is sent as Primary.
            if (VideoOutput == VideoOutputType.Secondary)
            {
                kvmSettings.VideoOutput = Defs.VideoOutputType.Secondary;
            }
            else
            {
                kvmSettings.VideoOutput = Defs.VideoOutputType.Primary;
            }

            kvmSettings.UserConsent = this.UserConsent;

            return kvmSettings;
        }

        /// <summary>
        /// Gets the message the UI displays when the KVM session cannot be established.
        /// </summary>
        public string ConnectMessage
        {
            get { return _connectMessage; }
            // The setter is private: only DoConnect sets the message, and it raises a change
            // notification so the UI refreshes.
            private set
            {
                _connectMessage = value;
                RaisePropertyChanged(() => ConnectMessage);
            }
        }
    }
}
