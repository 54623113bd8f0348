/*
 * Backs the task queue screen: it keeps an observable list of queue rows built from the tasks
 * stored in the database and runs the per-row commands. A refresh can start from the auto-refresh
 * timer, from settings or database change events, from the Refresh command, or from the first read
 * of Tasks. DoRefresh marks the view model as updating and starts DoRefreshWorker on the thread
 * pool. The worker compares the loaded tasks with the _queueTasks snapshot and builds new rows
 * only when something differs, then DoRefreshComplete applies them on the UI thread. Task created
 * and updated events patch single rows. Edit, duplicate and retrieve hand the selected task to a
 * shared wizard view model and navigate to it.
 */
using Torritix.Clarity.MVVM;
using Torritix.Command.vProOutOfBand.Core;
using Torritix.Command.vProOutOfBand.Core.Settings;
using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.Command.vProOutOfBand.GUI.Data;
using Torritix.Command.vProOutOfBand.GUI.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using DataTaskType = Torritix.Command.vProOutOfBand.Data.Tasks.TaskType;

namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    /// <summary>
    /// 
    /// </summary>
    public class TaskQueueViewModel : ViewModel
    {
        /// <summary>
        /// 30 * 1024 gives 30720 ms; this value only stands until SetAutoRefresh replaces it with
        /// the configured period.
        /// </summary>
        private const int DEFAULT_REFRESH_PERIOD = 30 * 1024; //used as a fallback.
        /// <summary>
        /// Created stopped in Initialize and armed by SetAutoRefresh; each tick calls
        /// DoRefresh(object) on a thread-pool thread.
        /// </summary>
        private Timer _timerAutoRefresh;
        private int _timerAutoRefreshPeriod = DEFAULT_REFRESH_PERIOD;
        /// <summary>
        /// Snapshot of the last task list loaded, keyed by task ID; TaskInfoNeedsUpdating compares
        /// new data against it to decide whether the rows are rebuilt.
        /// </summary>
        private Dictionary<int, Task> _queueTasks = new Dictionary<int, Task>();

        private DateTime _lastUpdated = DateTime.Now;
        /// <summary>
        /// Set to true before the worker starts and reset only in DoRefreshComplete or when
        /// DoRefresh fails; while it is true, further refresh requests are dropped.
        /// </summary>
        private bool _isUpdating = false;
        /// <summary>
        /// Created on first access to Tasks and reused afterwards; refreshes clear and refill this
        /// same instance, so bindings keep pointing at it.
        /// </summary>
        private ObservableCollection<TaskQueueListItem> _tasks = null;
        /// <summary>
        /// The command handlers and CanExecute checks all act on this row; the event and command
        /// handlers set it to the row they have just added.
        /// </summary>
        private TaskQueueListItem _selected = null;
        /// <summary>
        /// Each command clears this at its start and sets it, together with CommandMessageType,
        /// only when the data layer returns no task.
        /// </summary>
        private string _commandMessage = null;
        private MessageBoxImage _commandMessageType = MessageBoxImage.Asterisk;
        
        private DelegateCommand _refreshCmd;
        private DelegateCommand _viewCmd;
        private DelegateCommand _rerunCmd;
        private DelegateCommand _retieveCmd;
        private DelegateCommand _editCmd;
        private DelegateCommand _duplicateCmd;
        private DelegateCommand _cancelCmd;                

        /// <summary>
        /// 
        /// </summary>
        public TaskQueueViewModel()
        {
            // These subscriptions can fire before Initialize has run; SetAutoRefresh then returns
            // early because the timer does not exist yet, but the refresh itself still runs.
            MainViewModel.OnTaskQueueSettingsChanged += MainViewModel_OnChangeEvent_RefreshTaskQueue;
            MainViewModel.OnDatabaseChanged += MainViewModel_OnChangeEvent_RefreshTaskQueue;
            MainViewModel.OnTaskEvent += MainViewModel_OnTaskEvent;
        }

        /// <summary>
        /// 
        /// </summary>
        ~TaskQueueViewModel()
        {
            // The timer is created only in Initialize, so it can still be null here.
            if (_timerAutoRefresh != null)
            {
                _timerAutoRefresh.Dispose();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public void Initialize()
        {
            CommandMessage = string.Empty;
            LastUpdated = DateTime.Now;
            IsUpdating = false;
            Selected = null;
            // Due time and period are both Infinite, so the timer is created without firing;
            // SetAutoRefresh arms it from the settings.
            _timerAutoRefresh = new Timer(DoRefresh, null, Timeout.Infinite, Timeout.Infinite);
            SetAutoRefresh();
        }

        /// <summary>
        /// 
        /// </summary>
        private void SetAutoRefresh()
        {
            // Without this check, a settings or database event that arrives before Initialize
            // would call Change on a null timer.
            if (_timerAutoRefresh == null)
            {
                return;
            }

            try
            {
                // Settings are read fresh on every call, which lets a settings change event apply
                // a new period right away.
                Core.Settings.TaskQueue taskQueueSettings = new Core.Settings.TaskQueue();

                // The setting is in seconds and the timer takes milliseconds; a setting of 60
                // gives 60000 ms.
                _timerAutoRefreshPeriod = taskQueueSettings.AutoRefreshPeriod * 1000;
                if (taskQueueSettings.IsAutoRefreshEnabled)
                {
                    // The same value is used as due time and period, so the first tick comes one
                    // full period after this call, not at once.
                    _timerAutoRefresh.Change(_timerAutoRefreshPeriod, _timerAutoRefreshPeriod);
                }
                else
                {
                    // Infinite for both values stops the timer without disposing it, so it can be
                    // re-armed when the setting is turned back on.
                    _timerAutoRefresh.Change(Timeout.Infinite, Timeout.Infinite);
                }
            }
            catch (Exception ex)
            {
                MainViewModel.ApplicationError(ex, "GUI-TQVM1", ApplicationErrorType.Error, false);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainViewModel_OnTaskEvent(object sender, TaskEventArgs e)
        {
            try
            {
                // Only Created and Updated are handled; any other event type does nothing.
                switch (e.Event)
                {
                    case TaskEventType.Created:
                        {
                            // The task is reloaded by ID, not taken from the event; if it is no
                            // longer found, nothing is added.
                            Task task = Core.TaskQueueData.GetTask(e.TaskID);
                            if (task != null)
                            {
                                TaskQueueListItem item = MakeTaskQueueItem(task);
                                Tasks.Add(item);
                                Selected = item;
                                // Dictionary.Add throws if the ID is already a key; the catch
                                // below reports it, and by then the row has already been added to
                                // Tasks.
                                _queueTasks.Add(e.TaskID, task);
                            }
                            break;
                        }

                    case TaskEventType.Updated:
                        {
                            //remove the current entry
                            TaskQueueListItem item = Tasks.FirstOrDefault(finditem => finditem.Task.ID == e.TaskID);
                            // An update for a task with no row in the list is ignored; no row is
                            // created for it.
                            if (item != null)
                            {
                                // The old row is removed before the reload, so if GetTask returns
                                // null the row stays gone while _queueTasks keeps the old entry.
                                Tasks.Remove(item);

                                // The row is rebuilt from a fresh database read and appended at
                                // the end; a new row is made instead of editing the old one in
                                // place.
                                Task task = Core.TaskQueueData.GetTask(e.TaskID);
                                if (task != null)
                                {
                                    item = MakeTaskQueueItem(task);
                                    Tasks.Add(item);
                                    Selected = item;
                                    // The indexer replaces the snapshot entry, or adds it if the
                                    // ID is missing, so the next timed refresh does not see this
                                    // change as new data.
                                    _queueTasks[e.TaskID] = task;
                                }
                            }
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                MainViewModel.ApplicationError(ex, "GUI-TQVM2", ApplicationErrorType.Error, false);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainViewModel_OnChangeEvent_RefreshTaskQueue(object sender, EventArgs e)
        {
            // DoRefresh runs first so the list reloads with the current database and settings;
            // SetAutoRefresh then re-reads the period and enabled flag.
            DoRefresh();
            SetAutoRefresh();
        }

        /////////////////////////////////////////////////////////////////////////////
        public DateTime LastUpdated
        {
            // Set in DoRefreshComplete after every refresh that finishes, including those where
            // TaskInfoNeedsUpdating found no change.
            get
            {
                return _lastUpdated;
            }
            private set
            {
                _lastUpdated = value;
                RaisePropertyChanged(() => LastUpdated);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public bool IsUpdating
        {
            // Read by CanRefresh and DoRefresh; when DoRefresh runs from the timer, the change
            // notification is raised on a thread-pool thread.
            get
            {
                return _isUpdating;
            }
            private set
            {
                _isUpdating = value;
                RaisePropertyChanged(() => IsUpdating);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public ObservableCollection<TaskQueueListItem> Tasks
        {
            get
            {
                // The first read triggers a background load; it returns the empty collection at
                // once, and the rows arrive later through DoRefreshComplete.
                if (_tasks == null)
                {
                    _tasks = new ObservableCollection<TaskQueueListItem>();
                    DoRefresh();
                }
                return _tasks;
            }
            private set
            {
                _tasks = value;
                RaisePropertyChanged(() => Tasks);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public TaskQueueListItem Selected
        {
            // The command handlers read Selected.Task without their own null check; they depend on
            // the matching Can method having returned true.
            get
            {
                return _selected;
            }
            set
            {
                _selected = value;
                RaisePropertyChanged(() => Selected);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public string CommandMessage
        {
            get
            {
                return _commandMessage;
            }
            set
            {
                _commandMessage = value;
                RaisePropertyChanged(() => CommandMessage);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public MessageBoxImage CommandMessageType
        {
            get
            {
                return _commandMessageType;
            }
            private set
            {
                _commandMessageType = value;
                RaisePropertyChanged(() => CommandMessageType);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                if (_refreshCmd == null)
                {
                    // CanRefresh is false while a refresh is running; DoRefreshComplete calls
                    // InvalidateRequerySuggested so the command is enabled again.
                    _refreshCmd = new DelegateCommand(DoRefresh, CanRefresh);
                }
                return _refreshCmd;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        private void DoRefresh()
        {
            // Overload resolution picks DoRefresh(object) with null here, so every refresh path
            // goes through the same guard.
            DoRefresh(null);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="state"></param>
        private void DoRefresh(object state = null)
        {
            // The flag is only read here; it is set a few steps later, once database setup has
            // been checked.
            if (IsUpdating)
            {
                return;
            }

            try
            {
                FirstLaunch firstLaunch = new FirstLaunch();
                // While database setup is still required, no refresh starts and IsUpdating stays
                // false, so the list stays as it is.
                if (!firstLaunch.IsDatabaseSetupRequired())
                {
                    IsUpdating = true;
                    // The database read and row building run off the UI thread; only
                    // DoRefreshComplete touches Tasks.
                    System.Threading.Tasks.Task.Factory.StartNew(DoRefreshWorker);
                }
            }
            catch (Exception ex)
            {
                // If the setup check or the task start throws, the flag is reset here, because
                // DoRefreshComplete will not run.
                MainViewModel.ApplicationError(ex, "GUI-TQVM3", ApplicationErrorType.Error, true);
                IsUpdating = false;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        private bool CanRefresh()
        {
            bool returnValue = false;
            // True only while no refresh is in flight.
            returnValue = !IsUpdating;
            return returnValue;
        }

        /// <summary>
        /// Worker function to perform the actual refresh task queue data.
        /// </summary>
        private void DoRefreshWorker()
        {
            // result stays null unless the task list changed, and stays null on any exception; the
            // finally block always posts DoRefreshComplete, which resets IsUpdating and keeps the
            // current rows when result is null.
            List<TaskQueueListItem> result = null;
            try
            {
                ICollection<Task> tasks = TaskQueueData.GetTasksList();
                // This compares against _queueTasks, which this worker thread both reads and
                // replaces.
                if (TaskInfoNeedsUpdating(tasks))
                {
                    // ToDictionary throws on a duplicate TaskID; the catch then leaves result null
                    // and the snapshot unchanged.
                    _queueTasks = tasks.ToDictionary(task => task.TaskID);

                    result = new List<TaskQueueListItem>();
                    // Every item is rebuilt from its task, so a change to one task rebuilds the
                    // whole list.
                    tasks.ToList().ForEach(task => result.Add(MakeTaskQueueItem(task)));
                }                
            }
            catch (Exception ex)
            {
                MainViewModel.ApplicationError(ex, "GUI-TQVM4", ApplicationErrorType.Error, true);
            }
            finally
            {
                //update the UI on the UI thread
                System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action<List<TaskQueueListItem>>(DoRefreshComplete), result);
            }
        }
        
        /// <summary>
        /// 
        /// </summary>
        /// <param name="tasks"></param>
        /// <returns></returns>
        private bool TaskInfoNeedsUpdating(ICollection<Task> tasks)
        {
            //if there is no new data, then just return false.
            if (tasks == null)
            {
                // A null list from the data layer keeps the current rows and does not empty them.
                return false;
            }

            //make sure we have the same number of tasks.
            if (_queueTasks.Count != tasks.Count)
            {
                // A task added or removed changes the count, so the full comparison is skipped.
                return true;
            }

            // Same count but different IDs is caught below: for example a cache of {1, 2} and new
            // data of {1, 3} finds no cached entry for 3 and returns true.
            Dictionary<int, Task> newQueueTasks = tasks.ToDictionary(task => task.TaskID);
            foreach(KeyValuePair<int, Task> pair in newQueueTasks)
            {
                Task currentTask;
                if (_queueTasks.TryGetValue(pair.Key, out currentTask))
                {
                    // A cached Running task always forces a rebuild, so running tasks are reloaded
                    // on every poll; other tasks rebuild only when ExecutionTime or Status
                    // differs, so changes to other fields alone are not picked up here.
                    if (((currentTask.Status == TaskStatus.Running) ||
                        (currentTask.ExecutionTime != pair.Value.ExecutionTime)) ||
                        (currentTask.Status != pair.Value.Status))
                    {
                        return true;
                    }
                }
                else
                {
                    // A new ID missing from the cache means the set of tasks changed even though
                    // the count is the same.
                    return true;
                }
            }

            // Reached only when every task is cached, none was running and none changed its status
            // or execution time.
            return false;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="result"></param>
        private void DoRefreshComplete(List<TaskQueueListItem> result = null)
        {
            // A null result means no change or a failed load; the current rows and selection stay
            // as they are.
            if (result != null)
            {
                // The collection is emptied and refilled in place, so the UI sees a reset followed
                // by adds, not a new collection.
                Tasks.Clear();
                result.ForEach(item => Tasks.Add(item));                                
            }

            // This runs even when no rows changed, so the last-updated time shows the last check,
            // not the last change.
            LastUpdated = DateTime.Now;
            IsUpdating = false;
            // The command system queries CanExecute again; after IsUpdating turns false this
            // enables Refresh, and the other commands recheck their status rules.
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="task"></param>
        /// <returns></returns>
        private TaskQueueListItem MakeTaskQueueItem(Task task)
        {
            // Each row wraps a wizard view model plus sort and display values taken from it.
            TaskQueueListItem result = new TaskQueueListItem();
            // MakeTaskViewModel returns null for any task type not listed there, so the reads
            // below require one of the listed task types.
            result.Task = MakeTaskViewModel(task);
            result.CategorySort = GetTaskCategorySortValue(result.Task.TaskWizardTaskType);
            result.TypeSort = GetTaskTypeSortValue(result.Task.TaskWizardTaskType);
            // The client column text is computed once here and does not follow later changes to
            // the client list.
            result.Client = GetTaskClientText(result.Task.Clients.SelectedList);
            return result;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="task"></param>
        /// <returns></returns>
        private TaskWizardViewModel MakeTaskViewModel(Task task)
        {
            TaskWizardViewModel returnValue = null;
            // The view model chosen here decides which commands apply: CanRetrieve checks for
            // ReportsViewModel, so only the four query task types can be retrieved.
            switch (task.TaskType)
            {
                case DataTaskType.ConfigureIntelManageability:
                    PowerProfileViewModel powerProfile = new PowerProfileViewModel();
                    powerProfile.Initialize((ConfigureIntelManageability)task);
                    returnValue = powerProfile;
                    break;

                case DataTaskType.ConfigureBoot:
                    BootOrderViewModel bootOrder = new BootOrderViewModel();
                    bootOrder.Initialize((ConfigureBoot)task);
                    returnValue = bootOrder;
                    break;

                case DataTaskType.ConfigureBIOS:
                    BiosSettingsViewModel biosSettings = new BiosSettingsViewModel();
                    biosSettings.Initialize((ConfigureBIOS)task);
                    returnValue = biosSettings;
                    break;

                case DataTaskType.ConfigureBIOSPassword:
                    BiosPasswordsViewModel biosPasswords = new BiosPasswordsViewModel();
                    biosPasswords.Initialize((ConfigureBIOSPassword)task);
                    returnValue = biosPasswords;
                    break;

                case DataTaskType.ManagePower:
                    PowerManagementViewModel powerMgmt = new PowerManagementViewModel();
                    powerMgmt.Initialize((ManagePower)task);
                    returnValue = powerMgmt;
                    break;

                // Wipe and retrieve disk tasks share one view model type; only the Initialize
                // overload differs.
                case DataTaskType.WipeHDD:
                    WipeClientDataViewModel wipe = new WipeClientDataViewModel();
                    wipe.Initialize((WipeHdd)task);
                    returnValue = wipe;
                    break;

                case DataTaskType.RetrieveHdd:
                    WipeClientDataViewModel retrieve = new WipeClientDataViewModel();
                    retrieve.Initialize((RetrieveHdd)task);
                    returnValue = retrieve;
                    break;
               
                // The four query task types all use ReportsViewModel, each with its own Initialize
                // overload.
                case DataTaskType.QueryIntelManageability:
                    ReportsViewModel oobStatus = new ReportsViewModel();
                    oobStatus.Initialize((QueryIntelManageability)task);
                    returnValue = oobStatus;
                    break;

                case DataTaskType.QueryProvisioning:
                    ReportsViewModel provisioningStatus = new ReportsViewModel();
                    provisioningStatus.Initialize((QueryProvisioning)task);
                    returnValue = provisioningStatus;
                    break;

                case DataTaskType.QueryBatteryHealth:
                    ReportsViewModel batteryHealth = new ReportsViewModel();
                    batteryHealth.Initialize((QueryBatteryHealth)task);
                    returnValue = batteryHealth;
                    break;

                case DataTaskType.QueryHardwareInventory:
                    ReportsViewModel hardwareInventory = new ReportsViewModel();
                    hardwareInventory.Initialize((QueryHardwareInventory)task);
                    returnValue = hardwareInventory;
                    break;

                default:
                    //do nothing
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private int GetTaskCategorySortValue(TaskWizardType type)
        {
            // Any wizard type not listed below gets 0 and sorts before the three categories.
            int returnValue = 0;
            switch (type)
            {
                // The categories sort as 1, 2, 3: for example a boot order task gets 1 and a
                // battery health report gets 3.
                case TaskWizardType.ClientConfigPowerProfile:
                case TaskWizardType.ClientConfigBootOrder:
                case TaskWizardType.ClientConfigBiosSettings:
                case TaskWizardType.ClientConfigBiosPasswords:
                    returnValue = 1; //Client Configuration
                    break;

                case TaskWizardType.OperationsRemoteDiskWipe:
                case TaskWizardType.OperationsPowerManagement:
                    returnValue = 2; //Operations
                    break;

                case TaskWizardType.ReportsOobManageability:
                case TaskWizardType.ReportsProvisioning:
                case TaskWizardType.ReportsBatteryHealth:
                case TaskWizardType.ReportsHardwareInventory:
                    returnValue = 3; //Reports
                    break;

                default:
                    //do nothing
                    break;
            }
            return returnValue;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private int GetTaskTypeSortValue(TaskWizardType type)
        {
            // The type sort order follows the enum's underlying numbers.
            return (int)type;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="clients"></param>
        /// <returns></returns>
        private string GetTaskClientText(ICollection<ClientSystem> clients)
        {
            string returnValue = string.Empty;
            // Three clients show the multiple-clients resource text; one client shows its name; an
            // empty list shows the no-clients text.
            if (clients.Count > 1)
            {
                returnValue = App.LoadResource<string>("localMultipleClients");
            }
            else if (clients.Count == 1)
            {
                returnValue = clients.ElementAt(0).Name;
            }
            else
            {
                returnValue = App.LoadResource<string>("localNoClients");
            }
            return returnValue;
        }

        ////////////////////////////////////////////////
        public ICommand ViewCommand
        {
            get
            {
                if (_viewCmd == null)
                {
                    _viewCmd = new DelegateCommand(DoView, CanView);
                }
                return _viewCmd;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        private void DoView()
        {
            try
            {
                // The window is shown without blocking and is given the row's existing view model,
                // not a fresh database read.
                TaskView taskView = new TaskView(Selected.Task);
                taskView.Show();
            }
            catch (Exception ex)
            {
                MainViewModel.ApplicationError(ex, "GUI-TQVM5", ApplicationErrorType.Error, true);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        private bool CanView()
        {
            bool returnValue = false;
            if (Selected != null)
            {
                returnValue = true;
            }
            return returnValue;
        }

        ////////////////////////////////////////////////
        public ICommand RerunCommand
        {
            get
            {
                if (_rerunCmd == null)
                {
                    _rerunCmd = new DelegateCommand(DoRerun, CanRerun);
                }
                return _rerunCmd;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        private void DoRerun()
        {
            try
            {
                CommandMessage = string.Empty;
                // The rerun outcome comes back as a task; null means it did not rerun, and the
                // user gets a message instead.
                Task task = TaskQueueData.ReRunTask(Selected.Task.ID);
                if (task != null)
                {
                    // The rerun task replaces its row at the end of the list; _queueTasks keeps
                    // its earlier entry, so the next refresh compares against the old snapshot.
                    Tasks.Remove(Selected);
                    TaskQueueListItem item = MakeTaskQueueItem(task);
                    Tasks.Add(item);
                    Selected = item;
                }
                else
                {
                    CommandMessageType = MessageBoxImage.Error;
                    CommandMessage = App.LoadResource<string>("localRerunTaskErrorMessage");
                }
            }
            catch (Exception ex)
            {
                MainViewModel.ApplicationError(ex, "GUI-TQVM6", ApplicationErrorType.Error, true);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        private bool CanRerun()
        {
            bool returnValue = false;
            if (Selected != null)
            {
                // Only finished tasks can rerun: Completed, Aborted, CompletedWithErrors or
                // Cancelled.
                if ((Selected.Task.Status == TaskStatusType.Completed) ||
                    (Selected.Task.Status == TaskStatusType.Aborted) ||
                    (Selected.Task.Status == TaskStatusType.CompletedWithErrors) ||
                    (Selected.Task.Status == TaskStatusType.Cancelled))
                {
                    returnValue = true;
                }
            }
            return returnValue;
        }

        ///////////////////////////////////////////////////////
        public ICommand RetrieveCommand
        {
            get
            {
                if (_retieveCmd == null)
                {
                    _retieveCmd = new DelegateCommand(DoRetrieve, CanRetrieve);
                }
                return _retieveCmd;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        private void DoRetrieve()
        {
            try
            {
                CommandMessage = string.Empty;
                Task task = Core.TaskQueueData.GetTask(Selected.Task.ID);
                if (task != null)
                {
                    RetrieveReport(task);
                }
                else
                {
                    CommandMessageType = MessageBoxImage.Hand;
                    CommandMessage = App.LoadResource<string>("localRetrieveTaskErrorMessage");
                }
            }
            catch (Exception ex)
            {
                MainViewModel.ApplicationError(ex, "GUI-TQVM7", ApplicationErrorType.Error, true);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        private bool CanRetrieve()
        {
            bool returnValue = false;
            if (Selected != null)
            {
                // Only query tasks made into ReportsViewModel rows, and only once finished with or
                // without errors, have a report to retrieve.
                if (Selected.Task is ReportsViewModel)
                {
                    if ((Selected.Task.Status == TaskStatusType.Completed) ||
                        (Selected.Task.Status == TaskStatusType.CompletedWithErrors))
                    {
                        returnValue = true;
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="task"></param>
        private void RetrieveReport(Task task)
        {
            // The shared Reports view model is loaded from a fresh database copy of the task; for
            // an unlisted type it keeps whatever it held before.
            switch (task.TaskType)
            {
                case DataTaskType.QueryIntelManageability:
                    MainViewModel.Reports.Initialize((QueryIntelManageability)task);
                    break;

                case DataTaskType.QueryProvisioning:
                    MainViewModel.Reports.Initialize((QueryProvisioning)task);
                    break;

                case DataTaskType.QueryBatteryHealth:
                    MainViewModel.Reports.Initialize((QueryBatteryHealth)task);
                    break;

                case DataTaskType.QueryHardwareInventory:
                    MainViewModel.Reports.Initialize((QueryHardwareInventory)task);
                    break;
                default:
                    //do nothing
                    break;

            }

            // The Retrieve mode is set after Initialize, then the client selection step runs
            // before the screen change.
            MainViewModel.Reports.Task = TaskType.Retrieve;
            MainViewModel.Reports.GotoSelectClientsCommand.Execute(null);
            MainViewModel.NavigationRequest(this, NavigationItemType.Reports);
        }

        ///////////////////////////////////////////////////////
        public ICommand EditCommand
        {
            get
            {
                if (_editCmd == null)
                {
                    _editCmd = new DelegateCommand(DoEdit, CanEdit);
                }
                return _editCmd;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        private void DoEdit()
        {
            try
            {
                CommandMessage = string.Empty;
                Task task = Core.TaskQueueData.GetTask(Selected.Task.ID);
                if (task != null)
                {
                    EditTask(task);
                }
                else
                {
                    CommandMessageType = MessageBoxImage.Hand;
                    CommandMessage = App.LoadResource<string>("localEditTaskErrorMessage");
                }
            }
            catch (Exception ex)
            {
                MainViewModel.ApplicationError(ex, "GUI-TQVM8", ApplicationErrorType.Error, true);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        private bool CanEdit()
        {
            bool returnValue = false;
            // Only tasks waiting to run can be edited, Pending or OnHold, and only when they are
            // not set to run now.
            if ((Selected != null) && (Selected.Task != null))
            {
                returnValue = ((Selected.Task.Status == TaskStatusType.Pending) || (Selected.Task.Status == TaskStatusType.OnHold)) &&
                               !Selected.Task.Schedule.RunNow;
            }
            return returnValue;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="task"></param>
        private void EditTask(Task task)
        {
            // A TaskID of 0 is treated as a clone; DoDuplicate calls PrepareForClone before it
            // passes the task here.
            bool isClone = (task.TaskID == 0);

            //Only update the TaskState if we didn't retrieve the task from the database or not
            //when task is already put On Hold.  
            //This eliminates scenario of cloning a Task that was saved with status = Pending.
            if (!isClone && task.Status != TaskStatus.OnHold)
            {
                // For an existing task not yet OnHold, the stored status update must succeed
                // before the wizard opens; on failure the user gets a message and no navigation
                // happens.
                bool success = Core.TaskQueueData.UpdateTaskStatus(task.TaskID, true);
                if (!success)
                {
                    CommandMessageType = MessageBoxImage.Hand;
                    CommandMessage = App.LoadResource<string>("localEditTaskErrorMessage");
                    return;
                }
            }

            // Each task type loads its shared wizard view model and then navigates to that screen;
            // disk wipe and retrieve share one screen, and the four query types share the Reports
            // screen.
            switch (task.TaskType)
            {
                case DataTaskType.ConfigureIntelManageability:
                    MainViewModel.PowerProfile.Initialize((ConfigureIntelManageability)task);
                    MainViewModel.NavigationRequest(this, NavigationItemType.PowerProfile);
                    break;

                case DataTaskType.ConfigureBoot:
                    MainViewModel.BootOrder.Initialize((ConfigureBoot)task);
                    MainViewModel.NavigationRequest(this, NavigationItemType.BootOrder);
                    break;

                case DataTaskType.ConfigureBIOS:
                    MainViewModel.BiosSettings.Initialize((ConfigureBIOS)task);
                    MainViewModel.NavigationRequest(this, NavigationItemType.BiosSettings);
                    break;

                case DataTaskType.ConfigureBIOSPassword:
                    MainViewModel.BiosPasswords.Initialize((ConfigureBIOSPassword)task);
                    MainViewModel.NavigationRequest(this, NavigationItemType.BiosPasswords);
                    break;

                case DataTaskType.ManagePower:
                    MainViewModel.PowerManagement.Initialize((ManagePower)task);
                    MainViewModel.NavigationRequest(this, NavigationItemType.PowerManagement);
                    break;

                case DataTaskType.WipeHDD:
                    MainViewModel.WipeClientData.Initialize((WipeHdd)task);
                    MainViewModel.NavigationRequest(this, NavigationItemType.RemoteDiskWipe);
                    break;

                case DataTaskType.RetrieveHdd:
                    MainViewModel.WipeClientData.Initialize((RetrieveHdd)task);
                    MainViewModel.NavigationRequest(this, NavigationItemType.RemoteDiskWipe);
                    break;

                case DataTaskType.QueryIntelManageability:
                    MainViewModel.Reports.Initialize((QueryIntelManageability)task);
                    MainViewModel.NavigationRequest(this, NavigationItemType.Reports);
                    break;

                case DataTaskType.QueryProvisioning:
                    MainViewModel.Reports.Initialize((QueryProvisioning)task);
                    MainViewModel.NavigationRequest(this, NavigationItemType.Reports);
                    break;

                case DataTaskType.QueryBatteryHealth:
                    MainViewModel.Reports.Initialize((QueryBatteryHealth)task);
                    MainViewModel.NavigationRequest(this, NavigationItemType.Reports);
                    break;

                case DataTaskType.QueryHardwareInventory:
                    MainViewModel.Reports.Initialize((QueryHardwareInventory)task);
                    MainViewModel.NavigationRequest(this, NavigationItemType.Reports);
                    break;

                default:
                    //do nothing
                    break;

            }

            // Reloads the queue so a status change made above shows up in the list.
            DoRefresh();
        }

        ///////////////////////////////////////////////////////
        public ICommand DuplicateCommand
        {
            get
            {
                if (_duplicateCmd == null)
                {
                    _duplicateCmd = new DelegateCommand(DoDuplicate, CanDuplicate);
                }
                return _duplicateCmd;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        private void DoDuplicate()
        {
            try
            {
                CommandMessage = string.Empty;
                // The duplicate is built from a fresh database copy, not from the row's view
                // model.
                Task task = Core.TaskQueueData.GetTask(Selected.Task.ID);
                if (task != null)
                {
                    // After this call the copy goes through EditTask and skips the status update
                    // there, provided its TaskID is 0.
                    task.PrepareForClone();
                    EditTask(task);
                }
                else
                {
                    CommandMessageType = MessageBoxImage.Hand;
                    CommandMessage = App.LoadResource<string>("localDuplicateTaskErrorMessage");
                }
            }
            catch (Exception ex)
            {
                MainViewModel.ApplicationError(ex, "GUI-TQVM9", ApplicationErrorType.Error, true);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        private bool CanDuplicate()
        {
            bool returnValue = false;
            if (Selected != null)
            {
                returnValue = true;
            }
            return returnValue;
        }

        ///////////////////////////////////////////////////////
        public ICommand CancelCommand
        {
            get
            {
                if (_cancelCmd == null)
                {
                    _cancelCmd = new DelegateCommand(DoCancel, CanCancel);
                }
                return _cancelCmd;
            }
        }

        /// <summary>
        /// 
        /// </summary>        
        private void DoCancel()
        {
            try
            {
                CommandMessage = string.Empty;
                // As with rerun, a returned task replaces the selected row and null shows an error
                // message instead.
                Task task = TaskQueueData.CancelTask(Selected.Task.ID);
                if (task != null)
                {
                    Tasks.Remove(Selected);
                    TaskQueueListItem item = MakeTaskQueueItem(task);
                    Tasks.Add(item);
                    Selected = item;
                }
                else
                {
                    CommandMessageType = MessageBoxImage.Hand;
                    CommandMessage = App.LoadResource<string>("localCancelTaskErrorMessage");
                }
            }
            catch (Exception ex)
            {
                MainViewModel.ApplicationError(ex, "GUI-TQVM10", ApplicationErrorType.Error, true);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        private bool CanCancel()
        {
            bool returnValue = false;
            if (Selected != null)
            {
                // A task can be cancelled while Running, Pending or OnHold; finished tasks cannot.
                if ((Selected.Task.Status == TaskStatusType.Running) ||
                    (Selected.Task.Status == TaskStatusType.Pending) ||
                    (Selected.Task.Status == TaskStatusType.OnHold))
                {
                    returnValue = true;
                }
            }
            return returnValue;
        }
    }
}
