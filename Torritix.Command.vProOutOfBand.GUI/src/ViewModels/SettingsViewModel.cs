/*
 * Coordinates the settings dialog: it owns four settings-page view models, records which pages
 * changed, and saves or discards them through the dialog's save and cancel commands. The
 * constructor subscribes to each page's PropertyChanged, and any change sets IsSaveRequired and
 * puts that page once into a dirty list. Saving calls Save on the account page first, then on the
 * other dirty pages, and tells the main view model when the task-queue page was saved. Cancelling
 * reloads dirty pages from stored settings, unless account setup is still required, in which case
 * the user is asked whether to quit the application.
 */
using Torritix.Clarity.Controls;
using Torritix.Clarity.MVVM;
using Torritix.Command.vProOutOfBand.Core;
using Torritix.CommonFramework.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    public class SettingsViewModel : Clarity.MVVM.ViewModel
    {
        #region Fields

        bool _isSaveRequired = false;
        SettingsTab _selectedTab;
        private DelegateCommand<Torritix_Window> _cancelSettingChangesCmd;
        private DelegateCommand<Torritix_Window> _saveSettingChangesCmd;
        /// <summary>
        /// Holds the pages changed since the last save or cancel, in the order they first changed
        /// and with no duplicates; save and cancel act only on these.
        /// </summary>
        List<Torritix.Command.vProOutOfBand.GUI.ViewModels.Settings.SettingPageViewModel> _dirtySettingsList = new List<Settings.SettingPageViewModel>();
        /// <summary>
        /// Null means not yet computed; the property below fills it on first read, and saving
        /// resets it to null.
        /// </summary>
        bool? _isAccountSetupRequired = null;    // Used to track IsAccountSetupRequired.

        #endregion

        #region Constructor

        public SettingsViewModel()
        {
            // Build sub-VM's
            AccountSetup = new Settings.AccountSetupViewModel();
            // Subscribing after the page is built means the property changes raised by its
            // constructor (TaskQueueViewModel calls Initialize there) do not mark it dirty.
            AccountSetup.PropertyChanged += new PropertyChangedEventHandler(SubViewModel_PropertyChanged);

            KvmSetup = new Settings.KvmSetupViewModel();
            KvmSetup.PropertyChanged += new PropertyChangedEventHandler(SubViewModel_PropertyChanged);

            Logging = new Settings.LoggingViewModel();
            Logging.PropertyChanged += new PropertyChangedEventHandler(SubViewModel_PropertyChanged);

            TaskQueue = new Settings.TaskQueueViewModel();
            TaskQueue.PropertyChanged += new PropertyChangedEventHandler(SubViewModel_PropertyChanged);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the AccountSetup view model.
        /// </summary>
        public Settings.AccountSetupViewModel AccountSetup { get; private set; }

        public Settings.KvmSetupViewModel KvmSetup { get; private set; }

        public Settings.LoggingViewModel Logging { get; private set; }

        public Settings.TaskQueueViewModel TaskQueue { get; private set; }

        public bool IsSaveRequired
        {
            get { return _isSaveRequired; }
            private set { _isSaveRequired = value; RaisePropertyChanged(() => IsSaveRequired); }
        }

        public SettingsTab SelectedTab
        {
            get { return _selectedTab; }
            set { _selectedTab = value; RaisePropertyChanged(() => SelectedTab); }
        }

        /// <summary>
        /// Determines if the database was destroyed, or a new database was
        /// created, or if the client crendentials were reset.
        /// If any of those three occur, the Account Setup settings must be
        /// set by the user.
        /// </summary>
        private bool? IsAccountSetupRequired
        {
            get
            {
                // The check runs at most once until DoSaveSettingChanges resets the field, so
                // later reads reuse the cached answer.
                if (!_isAccountSetupRequired.HasValue)
                {
                    FirstLaunch launchSetup = new FirstLaunch();
                    // Short-circuit: the client-credential check is only made when no database
                    // setup is needed.
                    _isAccountSetupRequired = launchSetup.IsDatabaseSetupRequired() || launchSetup.IsClientCredentialSetupRequired();
                }
                return _isAccountSetupRequired;
            }
        }

        #endregion

        #region Commands
        public ICommand CancelChangesCommand
        {
            get
            {
                if (_cancelSettingChangesCmd == null)
                {
                    // There is no canExecute delegate, so cancel is always available.
                    _cancelSettingChangesCmd = new DelegateCommand<Torritix_Window>(
                        process: this.DoCancelSettingChanges,
                        canExecute: null);
                }
                return _cancelSettingChangesCmd;
            }
        }

        public ICommand SaveChangesCommand
        {
            get
            {
                if (_saveSettingChangesCmd == null)
                {
                    // CanSaveSettingChanges is both the guard and, as a side effect, the place
                    // where the account page is forced into the dirty list.
                    _saveSettingChangesCmd = new DelegateCommand<Torritix_Window>(
                        process: this.DoSaveSettingChanges,
                        canExecute: this.CanSaveSettingChanges);
                }
                return _saveSettingChangesCmd;
            }
        }
        #endregion

        #region Methods : Commands
        private void DoCancelSettingChanges(Torritix_Window dialog)
        {
            // The nullable result is compared with true; in this branch nothing is reloaded, and
            // the dialog is left open if the user answers No.
            if (IsAccountSetupRequired == true)
            {
                // User has NOT configured settings.  User must do so, before they can Save-and-Exit.
                // Is it okay for user to leave incomplete/invalid settings behind?
                string questionTitle = App.TryLoadResource<string>("localWarning");
                string questionMessage = App.TryLoadResource<string>("localCancelAccountSetupMessage");

                MessageBoxResult result = Torritix_MessageBox.Show(questionTitle,
                    questionMessage,
                    MessageBoxButton.YesNo, 
                    MessageBoxImage.Warning, 
                    MessageBoxResult.None,
                    false);

                if (result == MessageBoxResult.Yes)
                {
                    Log.Write(LogLevelEnum.Info, "GUI-SetVM2", "Account Setup cancelled by user.");
                    try
                    {
                        // Shutdown exits with the SetupCancelledByUser return code; any error from
                        // it is reported without an alert.
                        Application.Current.Shutdown((int)App.ReturnCodes.SetupCancelledByUser);
                    }
                    catch (Exception ex)
                    {
                        MainViewModel.ApplicationError(ex, "GUI-SetVM3", ApplicationErrorType.Error, alert: false);
                    }
                }
            }
            else
            {
                try
                {
                    // Initialize raises PropertyChanged, so SubViewModel_PropertyChanged fires for
                    // each page. The page is already in the list, so the list is not changed while
                    // ForEach walks it, but IsSaveRequired is set to true again.
                    _dirtySettingsList.ForEach(viewmodel =>
                        {
                            viewmodel.Initialize();
                        });

                    // Clearing the list and resetting IsSaveRequired must follow the reloads,
                    // since the reloads themselves mark the pages as changed again.
                    _dirtySettingsList.Clear();
                    IsSaveRequired = false;
                    this.RaiseAllPropertiesChanged();
                }
                catch (Exception ex)
                {
                    MainViewModel.ApplicationError(ex, "GUI-SetVM4", ApplicationErrorType.Error);
                }
                finally
                {
                    // Runs even if a reload threw, so the dialog always closes with a false
                    // result.
                    if (dialog != null)
                    {
                        dialog.DialogResult = false;
                        dialog.Close();
                    }
                }
            }
        }

        private void DoSaveSettingChanges(Torritix_Window dialog)
        {
            try
            {
                // If account is being modified, we must save to update ClarityCredentials, before we save anything else.
                Settings.SettingPageViewModel vm = _dirtySettingsList.FirstOrDefault(viewModel => viewModel is Settings.AccountSetupViewModel);
                if (vm != null)
                {
                    vm.Save();
                    // Removed so the loop below does not save the account page twice.
                    _dirtySettingsList.Remove(vm);
                }

                if (_dirtySettingsList.Count > 0)
                {
                    foreach (var item in _dirtySettingsList)
                    {
                        item.Save();
                        if (item is Settings.TaskQueueViewModel)
                        {
                            // The main view model is notified after that page's Save returns, once
                            // per save.
                            MainViewModel.TaskQueueSettingsChanged(this);
                        }
                    }
                }

                // The dialog closes before the state below is reset. If any Save above throws,
                // execution jumps to the catch, the dialog stays open, and the dirty list and
                // IsSaveRequired keep their values, apart from an account page already saved and
                // removed.
                if (dialog != null)
                {
                    dialog.DialogResult = true;
                    dialog.Close();
                }

                IsSaveRequired = false;
                _dirtySettingsList.Clear();
                _isAccountSetupRequired = null;    // Force this to update, if/when needed.
            }
            catch (Exception ex)
            {
                MainViewModel.ApplicationError(ex, "GUI-SetVM1", ApplicationErrorType.Error);
            }
        }

        private bool CanSaveSettingChanges(Torritix_Window dialog)
        {
            bool canExecute = false;

            // While setup is required, the account page is added even if unchanged, so a save
            // always rewrites it first.
            if (IsAccountSetupRequired == true && !_dirtySettingsList.Contains(AccountSetup))
            {
                // Force Account setup to get saved, if needed.
                _dirtySettingsList.Add(AccountSetup);
            }

            // All on an empty list yields true, so with no dirty pages the command can still run
            // and just closes the dialog with a true result.
            canExecute = _dirtySettingsList.All(viewmodel => !viewmodel.HasErrors);

            return canExecute;
        }
        #endregion

        #region Methods 

        /// <summary>
        /// Ensures that "SaveChanges" button is enabled.
        /// This event handler monitors the PropertyChanged event on all SettingsViewModels, allowing us to track when any settings change.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">eventargs</param>
        void SubViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change from any page counts, whatever the property's name; the event's
            // argument is not inspected.
            IsSaveRequired = true;
            // The Contains check keeps each page in the list once, so each is saved or reloaded
            // once.
            if (sender is Torritix.Command.vProOutOfBand.GUI.ViewModels.Settings.SettingPageViewModel && !_dirtySettingsList.Contains(sender))
            {
                _dirtySettingsList.Add(sender as Torritix.Command.vProOutOfBand.GUI.ViewModels.Settings.SettingPageViewModel);
            }
        }
        #endregion
    }
}
