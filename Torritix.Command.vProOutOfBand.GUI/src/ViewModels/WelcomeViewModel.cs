/*
 * View model for the welcome dialog. OK closes the dialog, records in the registry that the first
 * launch is done, and then opens the settings on the account setup tab if setup is required.
 * Cancel logs the choice and shuts the application down with the Abort dialog result as its exit
 * code. Commands are created lazily, one instance each.
 */
using System;
using System.Windows;
using Torritix.Clarity.Controls;
using Torritix.Clarity.MVVM;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    public class WelcomeViewModel : ViewModel
    {
        public WelcomeViewModel() { this.IsAccountSetupRequired = true; }

        /// <summary>
        /// The constructor sets this to true, and this class sets it nowhere else.
        /// </summary>
        bool _isAccountSetupRequired = false;
        public bool IsAccountSetupRequired
        {
            get { return _isAccountSetupRequired; }
            private set
            {
                _isAccountSetupRequired = value;
                this.RaisePropertyChanged(() => this.IsAccountSetupRequired);
            }
        }

        #region Window Commands

        DelegateCommand<Torritix_Window> _okCmd;
        public System.Windows.Input.ICommand OkCommand
        {
            get
            {
                // Created on first access, so the same command is returned every time.
                if (_okCmd == null)
                    _okCmd = new DelegateCommand<Torritix_Window>(this.DoOk);

                return _okCmd;
            }
        }
        private void DoOk(Torritix_Window dialog)
        {
            // A null dialog does nothing, and the first-launch flag is then left unchanged.
            if (dialog != null)
            {
                dialog.DialogResult = true;
                dialog.Close();

                // Clearing this flag only after the dialog closes means the welcome screen is not
                // marked as seen unless OK went through with a dialog.
                RegistryPath.SaveValue<bool>(RegistryPath.UserInterface.FirstLaunch, false);

                if (this.IsAccountSetupRequired)
                {
                    // If account setup is needed, open settings

                    // Activate Settings modal
                    MainViewModel.Settings.SelectedTab = SettingsTab.AccountSetup;
                    // The tab is chosen before launch so the settings open directly on account
                    // setup.
                    MainViewModel.LaunchSettings();
                }
            }
        }

        DelegateCommand _cancelCmd;
        public System.Windows.Input.ICommand CancelCommand
        {
            get
            {
                if (_cancelCmd == null)
                    _cancelCmd = new DelegateCommand(this.DoCancel);

                return _cancelCmd;
            }
        }
        private void DoCancel()
        {
            Log.Write(LogLevelEnum.Normal, "GUI-WVM1", "Account Setup cancelled by user.");

            try
            {
                // Any failure to shut down is logged and swallowed, leaving the application
                // running.
                Application.Current.Shutdown((int)System.Windows.Forms.DialogResult.Abort);
            }
            catch (Exception ex) { Log.Write(LogLevelEnum.Normal, ex, "GUI-WVM2"); }
        }

        #endregion
    }
}
