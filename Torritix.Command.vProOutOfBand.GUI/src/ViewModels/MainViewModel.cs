/*
 * Acts as the application controller for the GUI. The constructor builds the top-level and nested
 * navigation models, formats the assembly version, restores window size and state from the
 * registry, and subscribes to its own static navigation event. It then queues the welcome dialog
 * when first-launch setup is needed, and forces the BIOS attribute configuration and the task
 * queue to load. Child view models are lazily created static singletons shared with the views that
 * bind to them. Static events with raise helpers let any class broadcast navigation, client, task,
 * database and task-queue-settings changes. Each raise helper sends failures to ApplicationError,
 * which logs, may alert, and shuts the application down on fatal errors.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.IO;
using System.Reflection;

using Torritix.CommonFramework.Logging;
using Torritix.Clarity.Controls;
using Torritix.Clarity.MVVM;
using Torritix.CommonFramework.Utilities.XML;

namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    /// <summary>
    /// Main ViewModel can be thought of as the Application Controller.
    /// </summary>
    public class MainViewModel : ViewModel
    {
        #region Members
        #region Child ViewModels
        /// <summary>
        /// Backing fields for the lazily created child view models below. Being static, they are
        /// shared by every MainViewModel instance and by any view that takes one as its
        /// DataContext. This class never sets them back to null, so once created each instance is
        /// reused for the rest of the process.
        /// </summary>
        private static ClientConfigurationViewModel _clientConfiguration = null;
        private static OperationsViewModel _operations = null;
        private static ReportsViewModel _reports = null;
        private static TaskQueueViewModel _taskQueue = null;
        private static ProvisioningViewModel _provisioning = null;
        private static WipeClientDataViewModel _wipeClientData = null;
        private static PowerManagementViewModel _powerManagement = null;
        private static KvmConnectViewModel _kvmConnect = null;
        private static PowerProfileViewModel _powerProfile = null;
        private static BiosSettingsViewModel _biosSettings = null;
        private static BiosPasswordsViewModel _biosPasswords = null;
        private static BootOrderViewModel _bootOrder = null;
        private static SettingsViewModel _settings = null;
        private static SystemDiscoveryViewModel _systemDiscovery = null;
        #endregion
        #region Window Sizing
        // Initial Dimensions
        private const double MIN_WIDTH = 975;
        /// <summary>
        /// The minimums floor the size restored in SetupWindowState and decide whether the size
        /// setters persist a value.
        /// </summary>
        private const double MIN_HEIGHT = 725;
        /// <summary>
        /// Fallback size when the registry holds no saved width or height; it is also the initial
        /// backing value before SetupWindowState runs.
        /// </summary>
        private const double DEFAULT_WIDTH = 1240;
        private const double DEFAULT_HEIGHT = 750;
        private const WindowState DEFAULT_STATE = WindowState.Normal;
        // Fit-To-Screen
        private double _width = DEFAULT_WIDTH;
        /// <summary>
        /// Because _width and _height start at the defaults, a window restored as Maximized, whose
        /// saved size is never read, still has a full normal size: 1240 x 750.
        /// </summary>
        private double _height = DEFAULT_HEIGHT;
        /// <summary>
        /// Holds WindowState.Normal, the enum's zero value, until SetupWindowState assigns the
        /// saved state.
        /// </summary>
        private WindowState _winState;
        #endregion
        #region Navigation
        /// <summary>
        /// AvailableItems on this model is tested with HasFlag, so NavigationItemType values are
        /// combined as bit flags.
        /// </summary>
        private NavigationViewModel _navigation;
        #endregion
        #region Events
        /// <summary>
        /// These delegates back the static events. They are static so classes can subscribe or
        /// raise without holding a MainViewModel, and each subscribed handler stays referenced
        /// until it is removed.
        /// </summary>
        private static EventHandler<NavigationEventArgs> _onNavigation;
        private static EventHandler _onTaskQueueSettingsChanged;
        private static EventHandler _onClientsChanged;
        private static EventHandler<TaskEventArgs> _onTaskEvent;
        private static EventHandler _onDatabaseChanged;

        /// <summary>
        /// Created on the first read of SettingsCommand.
        /// </summary>
        private DelegateCommand _settingsCmd;
        /// <summary>
        /// Cached BIOS attribute configuration. It stays null if loading throws, so the next read
        /// of BiosAttributeConfig tries again.
        /// </summary>
        private static BiosAttributeConfigXml _biosAttributeConfig = null;

        #endregion
        #region Status
        /// <summary>
        /// Set once by SetupVersion during construction.
        /// </summary>
        private string _version = string.Empty;
        #endregion
        #endregion
        #region Constructors
        /// <summary>
        /// SetupNavigation must run before the subscription below, because
        /// MainViewModel_OnNavigationRequest dereferences the ClientConfiguration and Operations
        /// navigation models it creates.
        /// </summary>
        public MainViewModel()
        {
            this.SetupNavigation();
            this.SetupVersion();
            // SetupWindowState assigns through the public setters, so the restored values are also
            // raised to bindings and written back to the registry.
            this.SetupWindowState();

            // Subscribe to events
            MainViewModel.OnNavigationRequest += new EventHandler<NavigationEventArgs>(this.MainViewModel_OnNavigationRequest);

            // Determine if this the first time the user has launched the program
            bool isFirstLaunch = RegistryPath.ReadValue<bool>(RegistryPath.UserInterface.FirstLaunch, true);
            // Determine if the database setup has been performed
            Core.FirstLaunch firstLaunch = new Core.FirstLaunch();
            // Determine if first launch configuration setup is required
            bool firstLaunchConfigSetup = firstLaunch.IsDatabaseSetupRequired() || firstLaunch.IsClientCredentialSetupRequired();

            // Check for required configuration setup on first launch
            if (Dispatcher.CurrentDispatcher != null)
            {
                // The welcome dialog opens on a first-ever launch, where the registry flag reads
                // as true when it is absent, or when database or client credential setup is still
                // required.
                if (isFirstLaunch || firstLaunchConfigSetup)
                {
                    // BeginInvoke only queues LaunchWelcome at Input priority. The modal dialog
                    // therefore opens after this constructor returns and the dispatcher reaches
                    // the queued work, not inside construction.
                    Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Input, (Action)(() => { this.LaunchWelcome(); }));
                }
            }

            // Load the BiosAttributeConfig XML now. Just accessing the property will automatically load it.
            BiosAttributeConfigXml _ = BiosAttributeConfig;
            // Reading TaskQueue creates the shared TaskQueueViewModel if needed, so Initialize
            // always has an instance to act on.
            TaskQueue.Initialize();
        }

        /// <summary>
        /// The main window is focused first, then ShowDialog blocks this dispatcher callback until
        /// the welcome view closes.
        /// </summary>
        private void LaunchWelcome()
        {
            // open the WelcomeView - modal
            Application.Current.MainWindow.Focus();
            GUI.Views.WelcomeView welcomeView = new GUI.Views.WelcomeView();
            welcomeView.ShowDialog();
        }
        #endregion
        #region Window Sizing

        /// <summary>
        /// Exposes the MIN_WIDTH constant for binding; the setter below compares against it.
        /// </summary>
        public double MinWidth
        {
            get { return MIN_WIDTH; }
        }

        /// <summary>
        /// The setter always stores and announces the value, but saves it only when the window is
        /// Normal and the value is at least MinWidth. For example, a width of 900 is applied but
        /// not saved, and sizes set while maximized never overwrite the saved normal width.
        /// </summary>
        public double WindowWidth
        {
            get { return _width; }
            set
            {
                _width = value;
                RaisePropertyChanged(() => this.WindowWidth);

                if (this.WindowState == WindowState.Normal && value >= MinWidth)
                {
                    RegistryPath.SaveValue<double>(RegistryPath.UserInterface.WindowWidth, value);
                }
            }
        }

        public double MinHeight
        {
            get { return MIN_HEIGHT; }
        }

        /// <summary>
        /// Same rule as WindowWidth, with MinHeight (725) as the threshold for saving.
        /// </summary>
        public double WindowHeight
        {
            get { return _height; }
            set
            {
                _height = value;
                RaisePropertyChanged(() => this.WindowHeight);

                if (this.WindowState == WindowState.Normal && value >= MinHeight)
                {
                    RegistryPath.SaveValue<double>(RegistryPath.UserInterface.WindowHeight, value);
                }
            }
        }

        /// <summary>
        /// Every state is saved, Minimized included; SetupWindowState turns a saved Minimized back
        /// into Normal at the next start.
        /// </summary>
        public WindowState WindowState
        {
            get { return _winState; }
            set
            {
                _winState = value;
                RaisePropertyChanged(() => this.WindowState);
                RegistryPath.SaveValue<WindowState>(RegistryPath.UserInterface.WindowState, value);
            }
        }

        /// <summary>
        /// Restores the saved state and size, then clamps the size to the minimums. Example: saved
        /// Normal with 800 x 900 sets the width to 800, which is not saved because it is below 975,
        /// then clamps it to 975 and saves that; the height of 900 is applied and saved. A saved
        /// Maximized state leaves the defaults of 1240 x 750.
        /// </summary>
        private void SetupWindowState()
        {
            WindowState winState = RegistryPath.ReadValue<WindowState>(RegistryPath.UserInterface.WindowState, WindowState.Normal);
            switch (winState)
            {
                case WindowState.Maximized:
                    this.WindowState = winState;
                    break;
                // The state is assigned before the size, so the width and height setters see
                // Normal and persist what they read.
                case WindowState.Normal:
                    this.WindowState = winState;
                    this.WindowWidth = RegistryPath.ReadValue<double>(RegistryPath.UserInterface.WindowWidth, DEFAULT_WIDTH);
                    this.WindowHeight = RegistryPath.ReadValue<double>(RegistryPath.UserInterface.WindowHeight, DEFAULT_HEIGHT);
                    break;
                // This branch does not read a saved width or height, so the default size stays in
                // place.
                case WindowState.Minimized:
                default:
                    // DO NOT LEAVE THE APPLICATION MINIMIZED - THIS IS NOT SUPPORTED! DEFAULT TO NORMAL STATE!
                    this.WindowState = WindowState.Normal;
                    break;
            }

            // The clamp goes through the setter, so the corrected minimum is saved whenever the
            // state is Normal.
            if (this.WindowWidth < MIN_WIDTH)
            {
                this.WindowWidth = MIN_WIDTH;
            }

            if (this.WindowHeight < MIN_HEIGHT)
            {
                this.WindowHeight = MIN_HEIGHT;
            }
        }
        #endregion
        #region Navigation
        /// <summary>
        /// The setter is private: only SetupNavigation replaces this model, and callers change the
        /// selection through SelectedItem.
        /// </summary>
        public NavigationViewModel Navigation
        {
            get { return _navigation; }
            private set
            {
                _navigation = value;
                RaisePropertyChanged(() => this.Navigation);
            }
        }

        /// <summary>
        /// Each model is created only when its property is still null. The child navigation models
        /// live on static singletons, so a later MainViewModel reuses the ones already built
        /// instead of replacing them.
        /// </summary>
        private void SetupNavigation()
        {
            // Create the application level navigation
            if (this.Navigation == null)
            {
                // Under the Integration Suite the top-level list leaves out SystemDiscovery;
                // otherwise the six items appear in the order listed.
                if (App.IsIntegrationSuite)
                {
                    this.Navigation = new NavigationViewModel(new List<NavigationItemType>() {
                        NavigationItemType.UsbProvisioning,
                        NavigationItemType.ClientConfiguration,
                        NavigationItemType.Operations,
                        NavigationItemType.Reports,
                        NavigationItemType.TaskQueue
                        });
                }
                else
                {
                    this.Navigation = new NavigationViewModel(new List<NavigationItemType>() {
                        NavigationItemType.UsbProvisioning,
                        NavigationItemType.SystemDiscovery,
                        NavigationItemType.ClientConfiguration,
                        NavigationItemType.Operations,
                        NavigationItemType.Reports,
                        NavigationItemType.TaskQueue
                        });
                }
            }

            // Create the navigation for client configuration
            if (ClientConfiguration.Navigation == null)
            {
                // The four configuration pages form the sub-navigation inside the
                // ClientConfiguration tab, which MainViewModel_OnNavigationRequest uses to route
                // requests for those items.
                ClientConfiguration.Navigation = new NavigationViewModel(new List<NavigationItemType>() {
                    NavigationItemType.PowerProfile,
                    NavigationItemType.BootOrder,
                    NavigationItemType.BiosSettings,
                    NavigationItemType.BiosPasswords
                });
            }

            // Create the navigation for operations
            if (Operations.Navigation == null)
            {
                Operations.Navigation = new NavigationViewModel(new List<NavigationItemType>() {
                    NavigationItemType.KvmConnect,
                    NavigationItemType.PowerManagement,
                    NavigationItemType.RemoteDiskWipe
                });
            }
        }

        // Navigation events for switching between the task categories
        private void MainViewModel_OnNavigationRequest(object sender, NavigationEventArgs e)
        {
            // Searches the top level first, then the ClientConfiguration and Operations
            // sub-navigation. A sub-item selects itself and also its parent tab. For example,
            // BootOrder is not a top-level item, so it is selected in ClientConfiguration and the
            // top level switches to ClientConfiguration.
            NavigationItemType requestedViewType = e.NavigationItem;
            if (this.Navigation.AvailableItems.HasFlag(requestedViewType))
            {
                this.Navigation.SelectedItem = requestedViewType;
            }
            else if (ClientConfiguration.Navigation.AvailableItems.HasFlag(requestedViewType))
            {
                ClientConfiguration.Navigation.SelectedItem = requestedViewType;
                this.Navigation.SelectedItem = NavigationItemType.ClientConfiguration;
            }
            else if (Operations.Navigation.AvailableItems.HasFlag(requestedViewType))
            {
                Operations.Navigation.SelectedItem = requestedViewType;
                this.Navigation.SelectedItem = NavigationItemType.Operations;
            }
            else
            {
                // A destination found in none of the three models is reported with alert set to
                // true, so the user sees an error dialog as well as a log entry.
                MainViewModel.ApplicationError(new SystemException(String.Format("Unable to locate destination navigation item {0}", requestedViewType)), "GUI-MVM3", Command.vProOutOfBand.GUI.ViewModels.ApplicationErrorType.Error, true);
            }
        }
        #endregion
        #region Status
        public string Version
        {
            get { return _version; }
            private set
            {
                _version = value;
                RaisePropertyChanged(() => this.Version);
            }
        }
        private void SetupVersion()
        {
            Version appVersion = Assembly.GetExecutingAssembly().GetName().Version;
            this.Version = String.Format("v {0}.{1}.{2}", appVersion.Major, appVersion.Minor, appVersion.Build);
        }
        #endregion

        #region Child ViewModels
        /// <summary>
        /// Determines if this application is running as a stand-alone program or from the Integration Suite GUI.
        /// </summary>
        public bool IsIntegrationSuite { get { return App.IsIntegrationSuite; } }

        /// <summary>
        /// Created on first read; every caller, including SetupNavigation and
        /// MainViewModel_OnNavigationRequest, gets this same instance and therefore the same
        /// Navigation.
        /// </summary>
        public static ClientConfigurationViewModel ClientConfiguration
        {
            get
            {
                if (_clientConfiguration == null)
                {
                    _clientConfiguration = new ClientConfigurationViewModel();
                }
                return _clientConfiguration;
            }
        }

        public static OperationsViewModel Operations
        {
            get
            {
                if (_operations == null)
                {
                    _operations = new OperationsViewModel();
                }
                return _operations;
            }
        }

        public static ReportsViewModel Reports
        {
            get
            {
                if (_reports == null)
                {
                    _reports = new ReportsViewModel();
                }
                return _reports;
            }
        }

        /// <summary>
        /// The constructor reads this property too, through TaskQueue.Initialize, so the instance
        /// exists once a MainViewModel has been built.
        /// </summary>
        public static TaskQueueViewModel TaskQueue
        {
            get
            {
                if (_taskQueue == null)
                {
                    _taskQueue = new TaskQueueViewModel();
                }
                return _taskQueue;
            }
        }

        public static ProvisioningViewModel Provisioning
        {
            get
            {
                if (_provisioning == null)
                {
                    _provisioning = new ProvisioningViewModel();
                }
                return _provisioning;
            }
        }

        public static WipeClientDataViewModel WipeClientData
        {
            get
            {
                if (_wipeClientData == null)
                {
                    _wipeClientData = new WipeClientDataViewModel();
                }
                return _wipeClientData;
            }
        }

        public static PowerManagementViewModel PowerManagement
        {
            get
            {
                if (_powerManagement == null)
                {
                    _powerManagement = new PowerManagementViewModel();
                }
                return _powerManagement;
            }
        }
        
        public static KvmConnectViewModel KvmConnect
        {
            get
            {
                if (_kvmConnect == null)
                {
                    _kvmConnect = new KvmConnectViewModel();
                }
                return _kvmConnect;
            }
        }

        public static PowerProfileViewModel PowerProfile
        {
            get
            {
                if (_powerProfile == null)
                {
                    _powerProfile = new PowerProfileViewModel();
                }
                return _powerProfile;
            }
        }

        public static BiosSettingsViewModel BiosSettings
        {
            get
            {
                if (_biosSettings == null)
                {
                    _biosSettings = new BiosSettingsViewModel();
                }
                return _biosSettings;
            }
        }

        public static BiosPasswordsViewModel BiosPasswords
        {
            get
            {
                if (_biosPasswords == null)
                {
                    _biosPasswords = new BiosPasswordsViewModel();
                }
                return _biosPasswords;
            }
        }

        public static BootOrderViewModel BootOrder
        {
            get
            {
                if (_bootOrder == null)
                {
                    _bootOrder = new BootOrderViewModel();
                }
                return _bootOrder;
            }
        }

        public static SettingsViewModel Settings
        {
            get
            {
                if (_settings == null)
                {
                    _settings = new SettingsViewModel();
                }
                return _settings;
            }
        }

        public static SystemDiscoveryViewModel SystemDiscovery
        {
            get
            {
                if (_systemDiscovery == null)
                {
                    _systemDiscovery = new SystemDiscoveryViewModel();
                }
                return _systemDiscovery;
            }
        }
        #endregion
        #region Dialog ViewModels
        /// <summary>
        /// CanLaunchSettings always returns true, so the command is always enabled.
        /// </summary>
        public ICommand SettingsCommand
        {
            get
            {
                if (_settingsCmd == null)
                {
                    _settingsCmd = new DelegateCommand(DoLaunchSettings, this.CanLaunchSettings, false);
                }
                return _settingsCmd;
            }
        }

        /// <summary>
        /// Launches the main window's Settings dialog
        /// </summary>
        public static void LaunchSettings()
        {
            // Static entry point for code without a MainViewModel instance; it opens the same
            // dialog as SettingsCommand.
            DoLaunchSettings();
        }

        /// <summary>
        /// ShowDialog blocks the caller until the settings window closes.
        /// </summary>
        private static void DoLaunchSettings()
        {
            GUI.Views.SettingsView settingsView = new GUI.Views.SettingsView();
            settingsView.ShowDialog();
        }

        private bool CanLaunchSettings()
        {
            return true;
        }
        #endregion
        #region Events
        // To navigate, an event is passed upwards using the NavigationRequest method defined below
        // Navigating is intercepted by the navigation event handler for main view model, subscribed in the MainViewModel Constructor
        /// <summary>
        /// Provides an event handler for switching the main content area
        /// </summary>
        public static event EventHandler<NavigationEventArgs> OnNavigationRequest
        {
            add { _onNavigation += value; }
            remove { _onNavigation -= value; }
        }

        /// <summary>
        /// With no subscribers this does nothing. If a handler throws, the exception is logged as
        /// GUI-MVM4 without an alert, and any handlers after it in the invocation list are not
        /// called.
        /// </summary>
        public static void NavigationRequest(object sender, NavigationItemType destination)
        {
            // Trigger an event and switch to the destination
            try
            {
                if (_onNavigation != null)
                {
                    _onNavigation(sender, new NavigationEventArgs(destination));
                }
            }
            catch (Exception ex)
            {
                ApplicationError(ex, "GUI-MVM4", ApplicationErrorType.Error, false);
            }
        }

        /// <summary>
        /// Provides an event handler for notifying classes that task queue settings changed
        /// </summary>
        public static event EventHandler OnTaskQueueSettingsChanged
        {
            add { _onTaskQueueSettingsChanged += value; }
            remove { _onTaskQueueSettingsChanged -= value; }
        }

        /// <summary>
        /// With no subscribers this does nothing; a handler exception is logged as GUI-MVM5 without
        /// an alert.
        /// </summary>
        public static void TaskQueueSettingsChanged(object sender)
        {
            try
            {
                if (_onTaskQueueSettingsChanged != null)
                {
                    _onTaskQueueSettingsChanged(sender, new EventArgs());
                }
            }
            catch (Exception ex)
            {
                ApplicationError(ex, "GUI-MVM5", ApplicationErrorType.Error, false);
            }
        }

        /// <summary>
        /// Provides an event handler for notifying listening classes that new clients have been added/updated/deleted
        /// </summary>
        public static event EventHandler OnClientsChanged
        {
            add { _onClientsChanged += value; }
            remove { _onClientsChanged -= value; }
        }

        /// <summary>
        /// Same pattern as TaskQueueSettingsChanged; failures are logged as GUI-MVM6 without an
        /// alert.
        /// </summary>
        public static void ClientsChanged(object sender)
        {
            try
            {
                if (_onClientsChanged != null)
                {
                    _onClientsChanged(sender, new EventArgs());
                }
            }
            catch (Exception ex)
            {
                ApplicationError(ex, "GUI-MVM6", ApplicationErrorType.Error, false);
            }
        }

        /// <summary>
        /// Provides an event handler for notifying when tasks have started / changed / ended
        /// </summary>
        public static event EventHandler<TaskEventArgs> OnTaskEvent
        {
            add { _onTaskEvent += value; }
            remove { _onTaskEvent -= value; }
        }

        /// <summary>
        /// Wraps taskId and taskEvent in a new TaskEventArgs for every raise; handler failures are
        /// logged as GUI-MVM7 without an alert.
        /// </summary>
        public static void TaskEvent(object sender, int taskId, TaskEventType taskEvent)
        {
            try
            {
                if (_onTaskEvent != null)
                {
                    _onTaskEvent(sender, new TaskEventArgs(taskId, taskEvent));
                }
            }
            catch (Exception ex)
            {
                ApplicationError(ex, "GUI-MVM7", ApplicationErrorType.Error, false);
            }
        }

        /// <summary>
        /// Provides an event handler for notifying listening classes when data has been wiped from the database
        /// </summary>
        public static event EventHandler OnDatabaseChanged
        {
            add { _onDatabaseChanged += value; }
            remove { _onDatabaseChanged -= value; }
        }

        /// <summary>
        /// Same pattern as the other raise helpers; failures are logged as GUI-MVM8 without an
        /// alert.
        /// </summary>
        public static void DatabaseChanged(object sender)
        {
            try
            {
                if (_onDatabaseChanged != null)
                {
                    _onDatabaseChanged(sender, new EventArgs());
                }
            }
            catch (Exception ex)
            {
                ApplicationError(ex, "GUI-MVM8", ApplicationErrorType.Error, false);
            }
        }
        #endregion
        #region BIOS Attribute Configuration
        /// <summary>
        /// Loads the BIOSAttributeConfig XML
        /// </summary>
        /// <returns>The XML representing the BIOS attribute configuration for the GUI.</returns>
        public static BiosAttributeConfigXml BiosAttributeConfig
        {
            // Loads the file only on the first successful read. When the registry flag is true,
            // BIOSAttributeConfig.xml is read from the executable's directory; otherwise the copy
            // embedded in this assembly is used. A load failure is logged as GUI-MVM2 without an
            // alert, and the property returns null.
            get
            {
                if (_biosAttributeConfig == null)
                {
                    try
                    {
                        // Check the registry value BIOSAttributeConfigExternal
                        bool externalBiosAttributesConfig = RegistryPath.ReadValue<bool>(RegistryPath.ExternalBiosAttributesConfig, false);
                        if (externalBiosAttributesConfig)
                        {
                            // External version of BIOSAttributeConfig
                            string filePath = Path.Combine(App.ExeDirectory, "BIOSAttributeConfig.xml");
                            _biosAttributeConfig = XmlSerialized.LoadFromFile<BiosAttributeConfigXml>(filePath);
                        }
                        else // Embedded version of BIOSAttributeConfig
                        {
                            _biosAttributeConfig = XmlSerialized.FromEmbeddedResource<BiosAttributeConfigXml>(
                                "Torritix.Command.vProOutOfBand.GUI.Resources.BIOSAttributeConfig.xml",
                                Assembly.GetExecutingAssembly());
                        }
                    }
                    catch (Exception ex)
                    {
                        ApplicationError(ex, "GUI-MVM2", ApplicationErrorType.Error, false);
                    }
                }

                return _biosAttributeConfig;
            }
        }
        #endregion
        #region Error Handling
        /// <summary>
        /// Handles application level errors
        /// </summary>
        /// <param name="error">Exception to be evaluated</param>
        /// <param name="location">String representation of the module that generated the error</param>
        /// <param name="type">ApplicationErrorType to apply to the error</param>
        /// <param name="alert">Whether or not to display an alert to the user</param>
        public static void ApplicationError(Exception error, string location, ApplicationErrorType type = ApplicationErrorType.Error, bool alert = true)
        {
            // The outer try/finally makes the fatal-error shutdown run even when logging or the
            // message box throws. The inner catch swallows those failures, so this handler never
            // throws back to its caller.
            try
            {
                try
                {
                    // A null error skips only the exception entry; the generic message below is
                    // still logged.
                    if (error != null)
                    {
                        Log.Write(LogLevelEnum.Normal, error, location);
                    }

                    // The user sees this generic resource text, not the exception message, which
                    // goes only to the log.
                    string logMessage = App.LoadResource<string>(type == ApplicationErrorType.FatalError ? "localLogApplicationFatalError" : "localLogApplicationError");

                    Log.Write(LogLevelEnum.Normal, location, logMessage);

                    // A FatalError always raises the dialog, even when alert is false.
                    if (alert || type == ApplicationErrorType.FatalError)
                    {
                        // Without a main window, such as before one is created, the alert is
                        // skipped but the message is still logged.
                        if (Application.Current.MainWindow != null)
                        {
                            string displayMessage = logMessage;
                            string caption = App.LoadResource<string>(type == ApplicationErrorType.FatalError ? "localFatalApplicationError" : "localApplicationActionError");
                            Torritix_MessageBox.Show(displayMessage, caption, MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.None, false);
                        }
                    }
                }
                catch (Exception) { /* Show nothing */ }
            }
            finally
            {
                // Fatal errors end the application with the FatalError return code whether or not
                // the dialog was shown.
                if (type == ApplicationErrorType.FatalError)
                {
                    // A failed shutdown is logged as GUI-MVM1 instead of being thrown.
                    try
                    { Application.Current.Shutdown((int)App.ReturnCodes.FatalError); }
                    catch (Exception ex)
                    { Log.Write(LogLevelEnum.Normal, ex, "GUI-MVM1"); }
                }
            }
        }
        #endregion
    }
}
