using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Torritix.Clarity.MVVM;
using Torritix.Command.vProOutOfBand.Core;
using Torritix.Command.vProOutOfBand.Core.Settings;

namespace Torritix.Command.vProOutOfBand.GUI.ViewModels.Settings
{
    /// <summary>
    /// Allows viewing and editing of data stored within the account database.
    /// </summary>
    public class AccountSetupViewModel : SettingPageViewModel
    {
        #region Member variables

        /// <summary>
        /// Specifies what account setup type we are wanting to setup
        /// </summary>
        private AccountSetupType _accountSetup;

        /// <summary>
        /// Gets and sets the list of sql servers
        /// </summary>
        private ObservableCollection<string> _sqlServerList;

        /// <summary>
        /// Gets and sets the selection of sql server
        /// </summary>
        private string _sqlServerSelection;

        /// <summary>
        /// Gets or sets a value indicating whether this is searching for sql servers
        /// </summary>
        private bool _isSearchingForSqlServers;

        /// <summary>
        /// Gets or sets a value indicating whether this is sql server list is opened
        /// </summary>
        private bool _isSqlServerListOpened;

        /// <summary>
        /// Gets and sets the sql server search command
        /// </summary>
        private DelegateCommand _sqlServerSearchCmd;

        /// <summary>
        /// Gets or sets the setting for SQL login for the database operations.
        /// </summary>
        private SqlAuthenticationModeType? _sqlAuthenticationMode;

        /// <summary>
        /// Gets and sets the name of the SQL user to login with.
        /// </summary>
        private string _sqlUsername;

        /// <summary>
        /// Gets and sets the password for the SQL user.
        /// </summary>
        private string _sqlPassword;

        /// <summary>
        /// Gets and sets the list of sql datbases
        /// </summary>
        private ObservableCollection<string> _sqlDatabaseList;

        /// <summary>
        /// Gets and sets the selection of sql database
        /// </summary>
        private string _sqlDatabaseSelection;

        /// <summary>
        /// Gets or sets a value indicating whether this is searching for sql databases
        /// </summary>
        private bool _isSearchingForSqlDatabases;

        /// <summary>
        /// Gets or sets a value indicating whether this is sql database list is opened
        /// </summary>
        private bool _isSqlDatabaseListOpened;

        /// <summary>
        /// Gets and sets the sql database search command
        /// </summary>
        private DelegateCommand _sqlDatabaseSearchCmd;

        /// <summary>Gets or sets the operating system account</summary>
        private AccountViewModel _os;

        /// <summary>Gets or sets the AMT management engine account</summary>
        private AccountViewModel _amt;
        #endregion Member variables

        /// <summary>
        /// Initializes a new instance of the <see cref="AccountSetupViewModel"/> class
        /// </summary>
        public AccountSetupViewModel()
        {
            Initialize();

            // The subscriptions come after Initialize. Initialize never touches the account
            // objects, but any future defaults given to them there would then happen before the
            // handlers are attached and would not mark the credentials as changed. The getters
            // create both objects on first access, so they are never null here.
            OperatingSystem.PropertyChanged += OperatingSystem_PropertyChanged;
            AmtManagementEngine.PropertyChanged += AmtManagementEngine_PropertyChanged;
        }

        /// <summary>
        /// Initializes this instance using default values
        /// </summary>
        public override void Initialize()
        {
            // In the integration suite both flags are set, so HasErrors checks the database fields
            // and the client credentials. Otherwise only the credential fields are checked. The
            // two checks are independent HasFlag tests, not an either/or.
            AccountSetup = App.IsIntegrationSuite ? AccountSetupType.DataConfiguration | AccountSetupType.ClientCredentials : AccountSetupType.ClientCredentials;

            IsSqlServerListOpened = false;
            IsSearchingForSqlServers = false;
            SqlServerSelection = null;
            SqlAuthenticationMode = SqlAuthenticationModeType.IntegratedAuthentication;
            SqlUsername = string.Empty;
            SqlPassword = string.Empty;

            // These two resets must stay after every assignment above. The SqlServerSelection,
            // SqlAuthenticationMode, SqlUsername and SqlPassword setters each set
            // DatabaseConfigurationChanged to true, so resetting earlier would leave the page
            // marked as changed straight after initialisation.
            DatabaseConfigurationChanged = false;
            ClientConfigurationChanged = false;

        }

        /// <summary>
        /// Gets a value indicating whether validation has generated errors
        /// </summary>
        public override bool HasErrors
        {
            get
            {
                // A new FirstLaunch is created on every read of HasErrors, so its setup-required
                // answers reflect current state each time rather than a cached value.
                FirstLaunch fl = new FirstLaunch();

                // For integration suite, validate the database account setup
                if (AccountSetup.HasFlag(AccountSetupType.DataConfiguration))
                {
                    // The database fields are only required on first setup or after an edit. An
                    // already configured, untouched database passes even with empty selections,
                    // because Save is still given whatever values the fields hold.
                    if (fl.IsDatabaseSetupRequired() || DatabaseConfigurationChanged)
                    {
                        // Validate the remaining fields if the user is setting up the database for the
                        // first time or is making changes to the database configuration   
                        if (string.IsNullOrEmpty(SqlServerSelection) || string.IsNullOrEmpty(SqlDatabaseSelection))
                        {
                            return true;
                        }

                        // User name and password are only required for SQL logins. Integrated
                        // authentication, or a null mode, skips this check.
                        if (SqlAuthenticationMode == SqlAuthenticationModeType.SqlUsernameAndPassword)
                        {
                            if (string.IsNullOrEmpty(SqlUsername) || string.IsNullOrEmpty(SqlPassword))
                            {
                                return true;
                            }
                        }
                    }
                }

                if (AccountSetup.HasFlag(AccountSetupType.ClientCredentials))
                {
                    // As with the database, credentials are only enforced on first setup or after
                    // any property of either account has changed.
                    if (fl.IsClientCredentialSetupRequired() || ClientConfigurationChanged)
                    {
                        // Only the operating-system domain is required. The management-engine
                        // domain may be empty.
                        if (string.IsNullOrEmpty(OperatingSystem.Domain))
                        {
                            return true;
                        }

                        if (string.IsNullOrEmpty(OperatingSystem.Username) ||
                            string.IsNullOrEmpty(AmtManagementEngine.Username))
                        {
                            return true;
                        }

                        // Validate the remaining fields
                        if (string.IsNullOrEmpty(OperatingSystem.Password) || string.IsNullOrEmpty(OperatingSystem.PasswordConfirmation)
                            || string.IsNullOrEmpty(AmtManagementEngine.Password) || string.IsNullOrEmpty(AmtManagementEngine.PasswordConfirmation))
                        {
                            // Missing field
                            return true;
                        }

                        // A non-empty Message means the password and its confirmation differ. This
                        // check relies on AccountViewModel clearing Message whenever the pair
                        // matches or either is empty.
                        if (!string.IsNullOrEmpty(OperatingSystem.Message) || !string.IsNullOrEmpty(AmtManagementEngine.Message))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Returns whether the database configuration has been changed.
        /// </summary>
        private bool DatabaseConfigurationChanged { get; set; }

        /// <summary>
        /// Returns whether the client credential configuration has been changed.
        /// </summary>
        private bool ClientConfigurationChanged { get; set; }

        //************************ General Settings *************************************

        /// <summary>
        /// Gets and sets the accountSetupType
        /// </summary>
        public AccountSetupType AccountSetup
        {
            get
            {
                return this._accountSetup;
            }

            set
            {
                this._accountSetup = value;
                this.RaisePropertyChanged(() => this.AccountSetup);
            }
        }

        //********************** Database Settings *****************************
        #region Account Setup - Database Settings

        /// <summary>
        /// Gets or sets the Sql Servers
        /// </summary>
        public ObservableCollection<string> SqlServerList
        {
            get
            {
                if (this._sqlServerList == null)
                {
                    this._sqlServerList = new ObservableCollection<string>();
                }

                return this._sqlServerList;
            }

            private set
            {
                this._sqlServerList = value;
                this.RaisePropertyChanged(() => SqlServerList);
            }
        }

        /// <summary>
        /// Gets or sets the selected sql server
        /// </summary>
        public string SqlServerSelection
        {
            get
            {
                return this._sqlServerSelection;
            }

            set
            {
                this._sqlServerSelection = value;
                this.RaisePropertyChanged(() => SqlServerSelection);

                // Any assignment counts as a change, including assigning the same value again or
                // null. That forces database validation and a DatabaseChanged notification on the
                // next Save.
                this.DatabaseConfigurationChanged = true;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if we are searching for Sql Servers
        /// </summary>
        public bool IsSearchingForSqlServers
        {
            get
            {
                return this._isSearchingForSqlServers;
            }

            private set
            {
                this._isSearchingForSqlServers = value;
                this.RaisePropertyChanged(() => IsSearchingForSqlServers);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether either the Sql instance dropdown is visible
        /// </summary>
        public bool IsSqlServerListOpened
        {
            get
            {
                return this._isSqlServerListOpened;
            }

            set
            {
                this._isSqlServerListOpened = value;
                this.RaisePropertyChanged(() => IsSqlServerListOpened);
            }
        }

        /// <summary>
        /// Gets the command that searches for Sql servers
        /// </summary>
        public ICommand SqlServerSearchCommand
        {
            get
            {
                if (this._sqlServerSearchCmd == null)
                {
                    // The command is created once and reused. CanExecute is re-evaluated only when
                    // WPF requeries, which is why the result handlers call
                    // InvalidateRequerySuggested.
                    this._sqlServerSearchCmd = new DelegateCommand(
                        DoSqlServerSearch,
                        CanSqlServerSearch,
                        false);
                }

                return this._sqlServerSearchCmd;
            }
        }


        /// <summary>
        /// Notifies the infrastructure about whether the search command is executable
        /// </summary>
        /// <returns>True if the search command is executable, false otherwise</returns>
        private bool CanSqlServerSearch()
        {
            // Only enabled when the search is not running
            return !this.IsSearchingForSqlServers;
        }

        /// <summary>
        /// Starts a background search for the available Sql Servers
        /// </summary>
        private void DoSqlServerSearch()
        {
            // Set on the UI thread before the task starts, so CanSqlServerSearch returns false at
            // once and a second click cannot start a parallel search.
            this.IsSearchingForSqlServers = true;

            Task.Factory.StartNew(DoSqlServerSearchWorker);
        }

        /// <summary>
        /// Retrieves the available Sql Servers and hands the results to the UI thread
        /// </summary>
        private void DoSqlServerSearchWorker()
        {
            List<string> sqlServers = new List<string>();
            try
            {
                AccountSetup setup = new AccountSetup();
                sqlServers = setup.GetAvailableSqlServers();
            }
            catch (Exception e)
            {
                MainViewModel.ApplicationError(e, "GUI-SET-ASVM1", ApplicationErrorType.Error, true);
            }
            finally
            {
                // This runs from finally, so the UI thread always gets a result, even when the
                // lookup throws. After a failure the list is empty. The result handler is the only
                // place IsSearchingForSqlServers is cleared, so without this the search command
                // would stay disabled for good.
                Application.Current.Dispatcher.BeginInvoke(
                        DispatcherPriority.Normal,
                        new Action<List<string>>(DoSqlServerSearchResult),
                        sqlServers);
            }
        }

        /// <summary>
        /// Fills the Sql Server list with the search results
        /// </summary>
        private void DoSqlServerSearchResult(List<string> results)
        {
            // ObservableCollection bound to the view must be changed on the dispatcher thread,
            // which is why the worker hands the list over instead of filling it. Clearing first
            // means a new search replaces the old results and never appends to them.
            this.SqlServerList.Clear();
            foreach (string item in results)
            {
                this.SqlServerList.Add(item);
            }

            this.IsSearchingForSqlServers = false;
            // The dropdown is opened only when something was found. An empty result leaves it in
            // whatever state it was in.
            if (this.SqlServerList.Count > 0)
            {
                this.IsSqlServerListOpened = true;
            }

            // CanSqlServerSearch depends on IsSearchingForSqlServers, which WPF does not watch.
            // This call makes bound commands query CanExecute again so the search button
            // re-enables.
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Gets and sets the Sql authentication mode
        /// </summary>
        public SqlAuthenticationModeType? SqlAuthenticationMode
        {
            get
            {
                return this._sqlAuthenticationMode;
            }

            set
            {
                this._sqlAuthenticationMode = value;
                this.RaisePropertyChanged(() => SqlAuthenticationMode);

                this.DatabaseConfigurationChanged = true;
            }
        }

        /// <summary>
        /// Gets and sets the account name to be given to the database
        /// </summary>
        public string SqlUsername
        {
            get
            {
                return this._sqlUsername;
            }

            set
            {
                this._sqlUsername = value;
                this.RaisePropertyChanged(() => SqlUsername);

                this.DatabaseConfigurationChanged = true;
            }
        }

        /// <summary>
        /// Gets and sets the Sql password
        /// </summary>
        public string SqlPassword
        {
            get
            {
                return this._sqlPassword;
            }

            set
            {
                this._sqlPassword = value;
                this.RaisePropertyChanged(() => SqlPassword);

                this.DatabaseConfigurationChanged = true;
            }
        }

        /// <summary>
        /// Gets or sets the Sql Databases
        /// </summary>
        public ObservableCollection<string> SqlDatabaseList
        {
            get
            {
                if (this._sqlDatabaseList == null)
                {
                    this._sqlDatabaseList = new ObservableCollection<string>();
                }

                return this._sqlDatabaseList;
            }

            private set
            {
                this._sqlDatabaseList = value;
                this.RaisePropertyChanged(() => SqlServerList);
            }
        }

        /// <summary>
        /// Gets or sets the selected sql database
        /// </summary>
        public string SqlDatabaseSelection
        {
            get
            {
                return this._sqlDatabaseSelection;
            }

            set
            {
                this._sqlDatabaseSelection = value;
                this.RaisePropertyChanged(() => SqlDatabaseSelection);

                this.DatabaseConfigurationChanged = true;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if we are searching for Sql Dastabases
        /// </summary>
        public bool IsSearchingForSqlDatabases
        {
            get
            {
                return this._isSearchingForSqlDatabases;
            }

            private set
            {
                this._isSearchingForSqlDatabases = value;
                this.RaisePropertyChanged(() => IsSearchingForSqlDatabases);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Sql database dropdown is visible
        /// </summary>
        public bool IsSqlDatabaseListOpened
        {
            get
            {
                return this._isSqlDatabaseListOpened;
            }

            set
            {
                this._isSqlDatabaseListOpened = value;
                this.RaisePropertyChanged(() => IsSqlDatabaseListOpened);
            }
        }

        /// <summary>
        /// Gets the command that searches for Sql Databases
        /// </summary>
        public ICommand SqlDatabaseSearchCommand
        {
            get
            {
                if (this._sqlDatabaseSearchCmd == null)
                {
                    // Created lazily and reused, like the server search command. Its CanExecute
                    // also depends on the authentication fields.
                    this._sqlDatabaseSearchCmd = new DelegateCommand(
                        DoSqlDatabaseSearch,
                        CanSqlDatabaseSearch,
                        false);
                }

                return this._sqlDatabaseSearchCmd;
            }
        }


        /// <summary>
        /// Notifies the infrastructure about whether the search command is executable
        /// </summary>
        /// <returns>True if the search command is executable, false otherwise</returns>
        private bool CanSqlDatabaseSearch()
        {
            // Searching needs usable credentials. With integrated authentication none are needed.
            // With a SQL login, both the user name and the password must be non-empty. A null
            // authentication mode falls into the SQL-login branch.
            bool canSearch = false;

            if (!this.IsSearchingForSqlServers)
            {
                if (this.SqlAuthenticationMode == SqlAuthenticationModeType.IntegratedAuthentication)
                {
                    canSearch = true;
                }
                else
                {
                    canSearch = (!string.IsNullOrEmpty(this.SqlUsername) && !string.IsNullOrEmpty(this.SqlPassword));
                }
            }

            return canSearch;
        }

        /// <summary>
        /// Retrieves the available sql database 
        /// </summary>
        private void DoSqlDatabaseSearch()
        {
            // Set before the task is queued. The result handler clears it again on the UI thread.
            this.IsSearchingForSqlDatabases = true;

            Task.Factory.StartNew(DoSqlDatabaseSearchWorker);
        }

        /// <summary>
        /// Retrieves the databases of the selected Sql Server and hands the results to the UI thread
        /// </summary>
        private void DoSqlDatabaseSearchWorker()
        {
            List<string> sqlDatabases = new List<string>();
            try
            {
                AccountSetup setup = new AccountSetup();
                // This runs on a pool thread and reads the selection and credentials at the moment
                // it runs, not at the moment the search was clicked. Edits made in between are
                // picked up.
                sqlDatabases = setup.GetCurrentDatabases(
                                    this.SqlServerSelection,
                                    this.SqlAuthenticationMode == SqlAuthenticationModeType.SqlUsernameAndPassword,
                                    this.SqlUsername,
                                    this.SqlPassword);
            }
            catch (Exception e)
            {
                MainViewModel.ApplicationError(e, "GUI-SET-ASVM2", ApplicationErrorType.Error, true);
            }
            finally
            {
                // Posted from finally so that IsSearchingForSqlDatabases is always cleared on the
                // UI thread. When the lookup fails, an empty list is delivered and the database
                // list ends up cleared.
                Application.Current.Dispatcher.BeginInvoke(
                        DispatcherPriority.Normal,
                        new Action<List<string>>(DoSqlDatabaseSearchResult),
                        sqlDatabases);
            }
        }

        /// <summary>
        /// Fills the Sql Database list with the search results
        /// </summary>
        private void DoSqlDatabaseSearchResult(List<string> results)
        {
            this.SqlDatabaseList.Clear();
            foreach (string item in results)
            {
                this.SqlDatabaseList.Add(item);
            }

            this.IsSearchingForSqlDatabases = false;
            if (this.SqlDatabaseList.Count > 0)
            {
                this.IsSqlDatabaseListOpened = true;
            }

            // Forces CanExecute to be re-evaluated now that the search flag has been cleared.
            // Otherwise the button state would only refresh on the next input event.
            CommandManager.InvalidateRequerySuggested();
        }

        #endregion

        #region Client Configuration - Client Credentials

        /// <summary>
        /// Gets or sets the operating system account credentials
        /// </summary>
        public AccountViewModel OperatingSystem
        {
            get
            {
                if (this._os == null)
                {
                    // The resource id selects the localized mismatch message specific to this
                    // account. The lazy creation guarantees a non-null instance before the
                    // constructor subscribes to it.
                    this._os = new AccountViewModel("localOsPasswordConfirmationFailed");
                }

                return this._os;
            }

            private set
            {
                this._os = value;
                this.RaisePropertyChanged(() => this.OperatingSystem);
            }
        }

        /// <summary>
        /// Processes a property changed event from the OperatingSystem
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event arguments</param>
        private void OperatingSystem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any property change on the account, including its Message, is re-raised as a change
            // of the whole OperatingSystem property. That lets bindings on HasErrors-dependent
            // state refresh, and marks the credentials as edited.
            this.RaisePropertyChanged(() => this.OperatingSystem);
            this.ClientConfigurationChanged = true;
        }

        /// <summary>
        /// Gets or sets the AMT management engine account credentials
        /// </summary>
        public AccountViewModel AmtManagementEngine
        {
            get
            {
                if (this._amt == null)
                {
                    this._amt = new AccountViewModel("localAmtPasswordConfirmationFailed");
                }

                return this._amt;
            }

            private set
            {
                this._amt = value;
                this.RaisePropertyChanged(() => this.AmtManagementEngine);
            }
        }

        /// <summary>
        /// Processes a property changed event from the AmtManagementEngine
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event arguments</param>
        private void AmtManagementEngine_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Same as for OperatingSystem. Any change on the management-engine account re-raises
            // the property and marks the client credentials as edited.
            this.RaisePropertyChanged(() => this.AmtManagementEngine);
            this.ClientConfigurationChanged = true;
        }

        #endregion

        /// <summary>
        /// Saves the current settings to the database.
        /// </summary>
        public override void Save()
        {
            // Save is called with all fields even when the client-credentials-only setup is
            // active. In that case the SQL values are whatever Initialize and the user left, for
            // example an empty user name and password and a null database.
            AccountSetup setup = new AccountSetup();

            // Save the current settings to the database.
            if (setup.Save(this.OperatingSystem.Domain, this.OperatingSystem.Username, this.OperatingSystem.Password,
                this.AmtManagementEngine.Domain, this.AmtManagementEngine.Username, this.AmtManagementEngine.Password,
                this.SqlServerSelection,
                this.SqlAuthenticationMode == SqlAuthenticationModeType.SqlUsernameAndPassword ? "true" : "false",
                this.SqlUsername, this.SqlPassword, this.SqlDatabaseSelection))
            {
                // DatabaseChanged is raised before the flag below is cleared, and only in the
                // integration suite. A successful save with unchanged database settings raises
                // nothing.
                if (App.IsIntegrationSuite && this.DatabaseConfigurationChanged)
                {
                    MainViewModel.DatabaseChanged(this);
                }
            }
            else
            {
                // Unable to save the values to the database.
                throw new ApplicationException(@"Account Setup save setting values failed.");
            }

            // Changes saved, reset the tracking flag
            this.DatabaseConfigurationChanged = false;
            // Reached only when setup.Save returned true. A failed save throws first, so both
            // flags stay set and the next validation still checks the edited fields.
            this.ClientConfigurationChanged = false;
        }
    }
}
