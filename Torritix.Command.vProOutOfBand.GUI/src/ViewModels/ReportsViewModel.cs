/*
 * Drives the reports wizard, where the user chooses whether to retrieve a report now or schedule
 * it (Task) and which report to run (Type). Each change to either choice reruns EvalSelections,
 * which recomputes the step gates, and entering a step through SelectedTaskStep rewires the Next
 * and Previous commands. The retrieve path converts the selected clients, runs ReportRetrieval on
 * a thread-pool task and posts the result back to the UI dispatcher, where it becomes ReportData
 * and a status message that the export command can write to a spreadsheet. The schedule path
 * builds a query task of the matching class, saves it through TaskFacade, raises a task event and
 * resets the wizard.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using Microsoft.Win32;

using Torritix.Clarity.Controls;
using Torritix.Clarity.MVVM;
using Torritix.Command.vProOutOfBand.Core;
using Torritix.Command.vProOutOfBand.Core.Repository;
using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.Command.vProOutOfBand.GUI.Converters;
using Torritix.Command.vProOutOfBand.GUI.Data;

namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    /// <summary>
    /// Clients, Schedule, ID, the step commands and the task conversion helpers used below are
    /// inherited from TaskWizardViewModel.
    /// </summary>
    public class ReportsViewModel : ViewModels.TaskWizardViewModel
    {
        #region Constructors

        public ReportsViewModel()
        {
            // Every instance starts empty: no task, no report type and no report data.
            Initialize();
        }

        #endregion

        #region Private Data

        /// <summary>
        /// Null means the user has not chosen yet; EvalSelections keeps the SelectClients step
        /// disabled until both are set.
        /// </summary>
        private TaskType? _task;
        private ReportType? _type;

        private Boolean _isViewReportEnabled;
        private Report _reportData;

        private String _retrieveMessage = String.Empty;
        /// <summary>
        /// This initial value is replaced by Warning when the constructor calls Initialize.
        /// </summary>
        private MessageBoxImage _retrieveMessageType = MessageBoxImage.Information;

        private TaskWizardStep _selectedTaskStep;

        private DelegateCommand _gotoViewReportCmd;
        private DelegateCommand<Torritix_Window> _exportReportCmd;

        #endregion

        #region ViewModelBase Overrides

        /// <summary>
        /// Initialize the ViewModelTask. This is called when the task creation wizard is
        /// entered and when this view model is constructed from an existing task.
        /// </summary>
        public override void Initialize()
        {
            // Resets the inherited wizard state first, then clears this view model's choices; the
            // Task and Type assignments below also run EvalSelections, so the gates follow the
            // cleared state.
            base.Initialize();

            Task = null;
            Type = null;

            IsViewReportEnabled = false;

            ReportData = null;
            RetrieveMessageType = MessageBoxImage.Warning;
            RetrieveMessage = String.Empty;

            // Set initial UI state
            EvalSelections();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Early initialization of report data for battery health scheduled task execution.
        /// </summary>
        /// <param name="task">Task containing report data to store.</param>
        public void Initialize(QueryBatteryHealth task)
        {
            // All four overloads cast to the common Task base and pair it with the matching
            // ReportType, so a stored query task reopens as the right report.
            Initialize((Torritix.Command.vProOutOfBand.Data.Tasks.Task)task, ReportType.BatteryHealth);
        }

        /// <summary>
        /// Early initialization of report data for hardware inventory scheduled task execution.
        /// </summary>
        /// <param name="task">Task containing report data to store.</param>
        public void Initialize(QueryHardwareInventory task)
        {
            Initialize((Torritix.Command.vProOutOfBand.Data.Tasks.Task)task, ReportType.HardwareInventory);
        }

        /// <summary>
        /// Early initialization of report data for out-of-band report scheduled task execution.
        /// </summary>
        /// <param name="task">Task containing report data to store.</param>
        public void Initialize(QueryIntelManageability task)
        {
            Initialize((Torritix.Command.vProOutOfBand.Data.Tasks.Task)task, ReportType.OobManageability);
        }

        /// <summary>
        /// Early initialization of report data for provisioning scheduled task execution.
        /// </summary>
        /// <param name="task">Task containing report data to store.</param>
        public void Initialize(QueryProvisioning task)
        {
            Initialize((Torritix.Command.vProOutOfBand.Data.Tasks.Task)task, ReportType.Provisioning);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Combines some work necessary for Report Schedule Task execution intialization.
        /// </summary>
        /// <param name="task">The report data to store.</param>
        /// <param name="type">The explicit task type to store in this viewmodel.</param>
        private void Initialize(Torritix.Command.vProOutOfBand.Data.Tasks.Task task, ReportType type)
        {
            // Resets first so nothing from an earlier report survives, then loads the stored
            // task's data into the inherited wizard state.
            Initialize();
            SetupViewModelFromTask(task);

            // Each of these setters runs EvalSelections; the explicit call afterwards recomputes
            // the gates once both values and the loaded task data are in place.
            Type = type;
            Task = TaskType.Schedule;

            EvalSelections();
        }

        #endregion

        #region Properties

        #region Task Type and Properties

        /// <summary>
        /// Report currently being run or created by the presentation user.
        /// </summary>
        public TaskType? Task
        {
            get { return _task; }
            set
            {
                // There is no equality check, so every assignment, even of the same value, raises
                // PropertyChanged and reruns the step gates.
                _task = value;
                RaisePropertyChanged(() => Task);

                EvalSelections();
            }
        }

        /// <summary>
        /// Type of report currently being run or created by the presentation user.
        /// </summary>
        public ReportType? Type
        {
            get { return _type; }
            set
            {
                _type = value;
                RaisePropertyChanged(() => Type);

                EvalSelections();
            }
        }

        /// <summary>
        /// Test to see if user can select Retrieve Report from SelectClients step
        /// </summary>
        public Boolean IsViewReportEnabled
        {
            // Set by EvalSelections in this class and used as the CanExecute of
            // GotoViewReportCommand.
            get { return _isViewReportEnabled; }
            protected set
            {
                _isViewReportEnabled = value;
                RaisePropertyChanged(() => IsViewReportEnabled);
            }
        }

        /// <summary>
        /// Contains the complete result of the report retrieval
        /// </summary>
        public Report ReportData
        {
            // Null until a retrieval completes; DoViewReport clears it before each retrieval and
            // Initialize clears it on reset.
            get { return _reportData; }
            protected set
            {
                _reportData = value;
                RaisePropertyChanged(() => ReportData);
            }
        }

        #endregion

        #region Task Wizard Steps and handling

        /// <summary>
        /// Base property to determine the visiable wizard step for this type of
        /// ITaskViewModel.
        /// </summary>
        public override TaskWizardStep SelectedTaskStep
        {
            get { return _selectedTaskStep; }
            set
            {
                // Commands are rewired only when the step actually changes, so assigning the
                // current step again does nothing.
                if (value != _selectedTaskStep)
                {
                    _selectedTaskStep = value;
                    RaisePropertyChanged(() => SelectedTaskStep);

                    switch (_selectedTaskStep)
                    {
                        case TaskWizardStep.Start:
                            NextCommand = GotoSelectClientsCommand;
                            break;

                        case TaskWizardStep.SelectClients:
                            PreviousCommand = GotoStartCommand;
                            // Task.Value throws if no task has been chosen; the Next target is
                            // fixed once on entry, so Retrieve leads to ViewReport and Schedule
                            // leads to ScheduleTask.
                            NextCommand = Task.Value == TaskType.Retrieve ? GotoViewReportCommand : GotoScheduleTaskCommand;
                            break;

                        case TaskWizardStep.ScheduleTask:
                            PreviousCommand = GotoSelectClientsCommand;
                            NextCommand = GotoSummaryCommand;
                            break;

                        // Summary and ViewReport assign no NextCommand and Start assigns no
                        // PreviousCommand, so those keep whatever an earlier step set.
                        case TaskWizardStep.Summary:
                            PreviousCommand = GotoScheduleTaskCommand;
                            break;

                        case TaskWizardStep.ViewReport:
                            PreviousCommand = GotoSelectClientsCommand;
                            break;
                    }
                }
            }
        }

        #endregion

        #region Retrieve/View Report Properties

        /// <summary>
        /// Message to communicate information about report retrieval status
        /// </summary>
        public String RetrieveMessage
        {
            get { return _retrieveMessage; }
            set
            {
                _retrieveMessage = value;
                RaisePropertyChanged(() => RetrieveMessage);
            }
        }

        /// <summary>
        /// Local information/error message type to pass to GUI during view report
        /// </summary>
        public MessageBoxImage RetrieveMessageType
        {
            get { return _retrieveMessageType; }
            private set
            {
                _retrieveMessageType = value;
                RaisePropertyChanged(() => RetrieveMessageType);
            }
        }

        #endregion

        #endregion

        #region Private Routines

        /// <summary>
        /// Recomputes which wizard steps are enabled from the current choices. For example, Task =
        /// Retrieve with three selected clients enables ViewReport but not ScheduleTask. Summary
        /// also needs a description and either RunNow or a RunAt time later than DateTime.Now, so a
        /// RunAt time that has already passed keeps it disabled.
        /// </summary>
        protected override void EvalSelections()
        {
            // Determine which tasks may be executed from the SelectClients step
            IsSelectClientsEnabled = Task != null && Type != null;

            // Determine which tasks may be executed from the ScheduleTask step
            IsScheduleTaskEnabled = (Task != null && Task == TaskType.Schedule && Clients.SelectedList.Count > 0);

            // Determine which tasks may be executed from the ViewReport step
            IsViewReportEnabled = (Task != null && Task == TaskType.Retrieve && Clients.SelectedList.Count > 0);

            // Determine which tasks may be executed from the Summary step
            IsSummaryEnabled = !String.IsNullOrEmpty(Schedule.TaskDescription)
                && (Schedule.RunNow || (Schedule.RunAt && Schedule.RunAtDateTime != null
                    && Schedule.RunAtDateTime > DateTime.Now));

            // Need to know which task wizard to refer to in several commands
            switch (Type)
            {
                // A null Type leaves TaskWizardTaskType at its previous value.
                case ReportType.BatteryHealth: TaskWizardTaskType = TaskWizardType.ReportsBatteryHealth; break;
                case ReportType.HardwareInventory: TaskWizardTaskType = TaskWizardType.ReportsHardwareInventory; break;
                case ReportType.OobManageability: TaskWizardTaskType = TaskWizardType.ReportsOobManageability; break;
                case ReportType.Provisioning: TaskWizardTaskType = TaskWizardType.ReportsProvisioning; break;
            }
        }

        #endregion

        #region Related ViewModel Commands (View Report  Control)

        /// <summary>
        /// Handle the Retrieve Report finish command.
        /// </summary>
        public ICommand GotoViewReportCommand
        {
            get
            {
                // Created once on first access; its CanExecute simply mirrors IsViewReportEnabled.
                if (_gotoViewReportCmd == null)
                {
                    _gotoViewReportCmd = new DelegateCommand(
                        execute: () => DoViewReport(),
                        canexecute: () => CanGotoViewReport(),
                        isaggregatecommand: false);
                }

                return _gotoViewReportCmd;
            }
        }
        /// <summary>
        /// Moves to the ViewReport step and clears the previous message and data, so the Finish and
        /// Export gates, which both need ReportData, stay off until the background retrieval
        /// completes.
        /// </summary>
        private void DoViewReport()
        {
            try
            {
                // Go to View Report step
                SelectedTaskStep = TaskWizardStep.ViewReport;

                // Initialize status prior to retrieve
                RetrieveMessage = String.Empty;
                ReportData = null;

                // The selected ClientSystem entries are turned into the Client objects
                // ReportRetrieval takes, on the UI thread before the worker starts.
                ICollection<Client> clientList = ClientSystemsToClients(Clients.SelectedList);

                // The list is passed as the task's state object and cast back by the worker; the
                // task is not awaited, and completion arrives through the dispatcher instead.
                System.Threading.Tasks.Task.Factory.StartNew(DoRetrieveReportWorker, clientList);
            }
            catch (Exception ex)
            {
                MainViewModel.ApplicationError(ex, "GUI-RVM1", ApplicationErrorType.Error);
            }
        }
        private Boolean CanGotoViewReport()
        {
            return IsViewReportEnabled;
        }
        /// <summary>
        /// Runs on a thread-pool thread and calls the ReportRetrieval method for the current Type,
        /// which returns the rows and reports its status through the out parameter.
        /// </summary>
        private void DoRetrieveReportWorker(Object obj)
        {
            ICollection<Client> clientList = obj as ICollection<Client>;
            
            // Stays NoDataOrErrors if no case runs; an exception replaces it with Error, and data
            // then stays null.
            ReportRetrievalStatusType status = ReportRetrievalStatusType.NoDataOrErrors;
            IEnumerable<Object> data = null;
            try
            {
                // Type.Value throws when Type is null, and that exception is caught below like any
                // retrieval failure.
                switch (Type.Value)
                {
                    case ReportType.BatteryHealth:
                        data = ReportRetrieval.GetBatteryHealthReport(clientList, out status);
                        break;
                    case ReportType.HardwareInventory:
                        data = ReportRetrieval.GetHardwareInventoryReport(clientList, out status);
                        break;
                    case ReportType.Provisioning:
                        data = ReportRetrieval.GetProvisioningReport(clientList, out status);
                        break;
                    case ReportType.OobManageability:
                        data = ReportRetrieval.GetIntelManageabilityReport(clientList, out status);
                        break;
                }
            }
            catch (Exception ex)
            {
                MainViewModel.ApplicationError(ex, "GUI-RVM2", ApplicationErrorType.Error);
                status = ReportRetrievalStatusType.Error;
            }
            finally
            {
                // Placed in finally so the completion step always runs, even after an exception;
                // BeginInvoke queues it on the UI thread because it sets bound properties.
                App.Current.Dispatcher.BeginInvoke(
                    System.Windows.Threading.DispatcherPriority.Normal,
                    (Action<IEnumerable<Object>, ReportRetrievalStatusType>)DoRetrieveReportComplete, data, status);
            }
        }
        /// <summary>
        /// Runs on the UI thread. ReportData wraps whatever the worker returned, including null
        /// data; CanExportReport separately requires at least one row.
        /// </summary>
        private void DoRetrieveReportComplete(IEnumerable<Object> data, ReportRetrievalStatusType status)
        {
            switch (Type.Value)
            {
                case ReportType.BatteryHealth:
                    ReportData = new BatteryHealthReport() { Data = data };
                    break;
                case ReportType.HardwareInventory:
                    ReportData = new HardwareInventoryReport() { Data = data };
                    break;
                case ReportType.OobManageability:
                    ReportData = new OutOfBandManageabilityReport() { Data = data };
                    break;
                case ReportType.Provisioning:
                    ReportData = new ProvisioningReport() { Data = data };
                    break;
            }

            // Any status not listed here, including NoDataOrErrors, leaves RetrieveMessage empty
            // as DoViewReport left it.
            switch (status)
            {
                case ReportRetrievalStatusType.SucceededWithErrors:
                    // There were some data but there was at least one error
                    RetrieveMessageType = MessageBoxImage.Warning;
                    RetrieveMessage = App.LoadResource<String>("localRetrieveSuccessWithErrorsErrorMessage");
                    break;
                case ReportRetrievalStatusType.NoClientDataFound:
                    // There were no data and no errors (which should never happen)
                    RetrieveMessageType = MessageBoxImage.Warning;
                    RetrieveMessage = App.LoadResource<String>("localRetrieveNoClientDataFoundErrorMessage");
                    break;
                case ReportRetrievalStatusType.Error:
                    // There were no data but there was at least one error
                    RetrieveMessageType = MessageBoxImage.Error;
                    RetrieveMessage = App.LoadResource<String>("localRetrieveErrorMessage");
                    break;
            }

            // ReportData changed outside a command, so WPF is asked to re-query CanExecute, which
            // updates Finish and Export without waiting for user input.
            CommandManager.InvalidateRequerySuggested();
        }

        #endregion

        #region Related ViewModel Commands (Wizard Step Controls: Finish, etc.)

        /// <summary>
        /// Schedule saves the task; Retrieve has nothing to save, so finishing only resets the
        /// wizard.
        /// </summary>
        protected override void DoFinish()
        {
            if (Task == TaskType.Schedule)
            {
                ScheduleReport();
            }
            else if (Task == TaskType.Retrieve)
            {
                Initialize();
            }
        }
        /// <summary>
        /// For Schedule, the description must contain non-whitespace text and the schedule must be
        /// RunNow, or RunAt with both a date and a time set; unlike IsSummaryEnabled, this does not
        /// compare against the current time. For Retrieve, any ReportData object is enough. With no
        /// task chosen the result is false.
        /// </summary>
        protected override bool CanFinish()
        {
            Boolean answer = false;

            if (Task != null)
            {
                switch (Task)
                {
                    case TaskType.Schedule:
                        if (!String.IsNullOrEmpty(Schedule.TaskDescription)
                            && Schedule.TaskDescription.Trim().Length > 0)
                        {
                            if (Schedule.RunAt && Schedule.RunAtDate != null
                                && Schedule.RunAtTime != null)
                            {
                                answer = true;
                            }
                            else if (Schedule.RunNow)
                            {
                                answer = true;
                            }
                        }
                        break;
                    case TaskType.Retrieve:
                        answer = ReportData != null;
                        break;
                }
            }

            return answer;
        }
        /// <summary>
        /// Builds the query task for Type, fills it from the wizard and saves it; on success it
        /// announces the task and navigates to the task queue. Any failure, including a zero ID, is
        /// reported under GUI-RVM3.
        /// </summary>
        private void ScheduleReport()
        {
            try
            {
                // Create a task of the correct type
                Torritix.Command.vProOutOfBand.Data.Tasks.Task task = null;
                // With a null Type, Type.Value throws and the catch below reports it.
                switch (Type.Value)
                {
                    case ReportType.BatteryHealth:
                        task = new QueryBatteryHealth();
                        break;
                    case ReportType.HardwareInventory:
                        task = new QueryHardwareInventory();
                        break;
                    case ReportType.OobManageability:
                        task = new QueryIntelManageability();
                        break;
                    case ReportType.Provisioning:
                        task = new QueryProvisioning();
                        break;
                }
                // Copies the inherited wizard state into the new task before it is saved.
                SetupTaskFromViewModel(task);

                // A nonzero ID before saving means the task already had an ID, so the event is
                // reported as Updated rather than Created.
                TaskEventType eventType = TaskEventType.Created;
                if (ID != 0)
                {
                    eventType = TaskEventType.Updated;
                }
                // CreateTask returns the stored task's ID; zero is treated as failure below.
                ID = TaskFacade.CreateTask(task);

                if (ID != 0)
                {
                    MainViewModel.TaskEvent(this, ID, eventType);
                    MainViewModel.NavigationRequest(this, NavigationItemType.TaskQueue);

                    Initialize();
                }
                else
                {
                    // Thrown inside the try, so it reaches the same error report as any other
                    // failure.
                    throw (new ApplicationException("Task creation for Report Schedule failed."));
                }
            }
            catch (Exception ex)
            {
                MainViewModel.ApplicationError(ex, "GUI-RVM3", ApplicationErrorType.Error);
            }
        }

        #endregion

        #region Related ViewModel Commands (Export Screen Control)

        /// <summary>
        /// Return the common summary export data for the reports summary step.
        /// </summary>
        /// <returns>Returns the common summary export data for the reports summary step.</returns>
        protected override List<ExportSection> GetSummaryExportData()
        {
            // Builds two sections: a table of task-detail name/value rows and a table of the
            // selected client systems.
            List<ExportSection> exportData = null;
            exportData = new List<ExportSection>();

            ExportSection taskSection = new ExportSection();
            taskSection.Name = App.LoadResource<String>("localTaskDetails");

            List<TaskDetailItem> taskDetails = new List<TaskDetailItem>();
            TaskDetailItem item = new TaskDetailItem();
            item.Name = App.LoadResource<String>("localCategoryHeader");
            // Category and report type are both derived from TaskWizardTaskType, which
            // EvalSelections sets from Type, using different converters.
            item.Value = App.GetConverterValue<TaskWizardTypeToTaskCategoryStringConverter, String, TaskWizardType>(
                TaskWizardTaskType, null);
            taskDetails.Add(item);
            item = new TaskDetailItem();
            item.Name = App.LoadResource<String>("localReportTask");
            item.Value = App.GetConverterValue<TaskTypeToStringConverter, String, TaskType?>(Task, null);
            taskDetails.Add(item);
            item = new TaskDetailItem();
            item.Name = App.LoadResource<String>("localReportType");
            item.Value = App.GetConverterValue<TaskWizardTypeToTaskTypeStringConverter, String, TaskWizardType>(
                TaskWizardTaskType, null);
            taskDetails.Add(item);
            item = new TaskDetailItem();
            item.Name = App.LoadResource<String>("localDescriptionHeader");
            item.Value = Schedule.TaskDescription;
            taskDetails.Add(item);
            item = new TaskDetailItem();
            item.Name = App.LoadResource<String>("localSchedule");
            item.Value = App.GetConverterValue<ScheduleToSummaryConverter, String, ScheduleViewModel>(Schedule, null);
            taskDetails.Add(item);

            // TaskDetailItem supplies its own column spec; unlike the client table, no converters
            // are passed and the option is ToDataTableOptions.None.
            taskSection.Data = taskDetails.ToDataTable(TaskDetailItem.ExportColumnSpec, null, ToDataTableOptions.None);
            taskSection.Options = ExportOptions.None;

            exportData.Add(taskSection);
            
            ExportSection targetSection = new ExportSection();
            targetSection.Name = App.LoadResource<String>("localClientDetails");
            // Uses ClientSystem's column spec, whose values are resource keys, together with its
            // Result converter; NumberRows numbers each exported client row.
            targetSection.Data = Clients.SelectedList.ToDataTable(ClientSystem.ExportColumnSpec,
                ClientSystem.ExportConverters, ToDataTableOptions.LoadColumnNameFromResource);
            targetSection.Options = ExportOptions.NumberRows;

            exportData.Add(targetSection);

            return exportData;
        }

        /// <summary>
        /// Return the report-specific results export data for the reports finish step.
        /// </summary>
        /// <returns>Returns the configured report-specific results export data.</returns>
        private List<ExportSection> GetReportExportData()
        {
            // Produces one section for the current Type. It casts ReportData to the report class
            // that DoRetrieveReportComplete creates for that Type and uses that class's column
            // spec and converters; a null Type yields an empty list.
            List<ExportSection> exportData = new List<ExportSection>();

            ExportSection reportSection = new ExportSection();

            if (Type == ReportType.BatteryHealth)
            {
                BatteryHealthReport batteryHealthReport = (BatteryHealthReport)ReportData;
                reportSection.Name = App.LoadResource<String>("localBatteryHealth");
                reportSection.Data = batteryHealthReport.Data.ToDataTable(
                    BatteryHealthReport.ExportColumnSpec, BatteryHealthReport.ExportConverters,
                    ToDataTableOptions.LoadColumnNameFromResource);
                reportSection.Options = ExportOptions.NumberRows;

                exportData.Add(reportSection);
            }
            else if (Type == ReportType.HardwareInventory)
            {
                HardwareInventoryReport hardwareInventoryReport = (HardwareInventoryReport)ReportData;
                reportSection.Name = App.LoadResource<String>("localHardwareInventory");
                reportSection.Data = hardwareInventoryReport.Data.ToDataTable(
                    HardwareInventoryReport.ExportColumnSpec, HardwareInventoryReport.ExportConverters,
                    ToDataTableOptions.LoadColumnNameFromResource);
                reportSection.Options = ExportOptions.NumberRows;

                exportData.Add(reportSection);
            }
            else if (Type == ReportType.OobManageability)
            {
                OutOfBandManageabilityReport manageabilityReport = (OutOfBandManageabilityReport)ReportData;
                reportSection.Name = App.LoadResource<String>("localOobManageability");
                reportSection.Data = manageabilityReport.Data.ToDataTable(
                    OutOfBandManageabilityReport.ExportColumnSpec,
                    OutOfBandManageabilityReport.ExportConverters,
                    ToDataTableOptions.LoadColumnNameFromResource);
                reportSection.Options = ExportOptions.NumberRows;

                exportData.Add(reportSection);
            }
            else if (Type == ReportType.Provisioning)
            {
                ProvisioningReport provisioningReport = (ProvisioningReport)ReportData;
                reportSection.Name = App.LoadResource<String>("localProvisioning");
                reportSection.Data = provisioningReport.Data.ToDataTable(
                    ProvisioningReport.ExportColumnSpec, ProvisioningReport.ExportConverters,
                    ToDataTableOptions.LoadColumnNameFromResource);
                reportSection.Options = ExportOptions.NumberRows;

                exportData.Add(reportSection);
            }

            return exportData;
        }

        /// <summary>
        /// Handle the Export Report command to export the results table in one or more
        /// export grids.
        /// </summary>
        public ICommand ExportReportCommand
        {
            get
            {
                if (_exportReportCmd == null)
                {
                    // Created once; the command parameter is the owner window, which is used by
                    // the dialog and for shading.
                    _exportReportCmd = new DelegateCommand<Torritix_Window>(
                        execute: (Torritix_Window owner) => DoExportReport(owner),
                        canexecute: (Torritix_Window owner) => CanExportReport(owner),
                        isaggregatecommand: false);
                }

                return _exportReportCmd;
            }
        }
        /// <summary>
        /// Handle the Export Report command to export the results table in one or more
        /// export grids.
        /// </summary>
        protected virtual void DoExportReport(Torritix_Window owner)
        {
            // Without an owner nothing is shaded and nothing is saved.
            if (owner == null)
            {
                return;
            }
            // Paired with ShadeUp at the end; errors while building or writing the export are
            // caught inside, so a failed save still reaches ShadeUp.
            owner.ShadeDown();

            // The process working directory is saved because the file dialog can change it, and it
            // is restored after the dialog closes.
            String syscwd = System.Environment.CurrentDirectory;

            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Title = App.LoadResource<String>("localReportExportDialogTitle");
            dialog.DefaultExt = App.LoadResource<String>("localExportDefaultExt");
            dialog.Filter = App.LoadResource<String>("localExportDefaultFileFilter");
            dialog.FilterIndex = 0;
            dialog.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            dialog.CheckPathExists = true;
            dialog.OverwritePrompt = true;

            // The trimmed task description becomes the default file name; if it is empty, the
            // localized name of the report type is used instead.
            String filename = Schedule.TaskDescription.Trim();
            if (String.IsNullOrEmpty(filename))
            {
                switch (Type.Value)
                {
                    case ReportType.BatteryHealth: filename = App.LoadResource<String>("localBatteryHealthReport"); break;
                    case ReportType.HardwareInventory: filename = App.LoadResource<String>("localHardwareInventoryReport"); break;
                    case ReportType.OobManageability: filename = App.LoadResource<String>("localOobManageabilityReport"); break;
                    case ReportType.Provisioning: filename = App.LoadResource<String>("localProvisioningReport"); break;
                }
            }
            // Removes each character that is not allowed in file names; for example, a description
            // "Q3/Inventory" becomes "Q3Inventory".
            System.IO.Path.GetInvalidFileNameChars().ToList().ForEach(
                (ch) => { filename = filename.Replace(ch.ToString(), String.Empty); }
                );
            dialog.FileName = filename;
            // ShowDialog returns a nullable bool, and only an explicit true, meaning the user
            // chose a file, continues.
            if (dialog.ShowDialog(owner) == true)
            {
                Export export = new Export();
                List<ExportSection> exportData = null;
                try
                {
                    // The outer catch (GUI-RVM5) covers building the sections from ReportData, and
                    // the inner catch (GUI-RVM4) covers writing the spreadsheet file.
                    exportData = GetReportExportData();

                    try
                    {
                        export.SaveSpreadsheetFile(dialog.FileName, exportData);
                    }
                    catch (Exception ex)
                    {
                        MainViewModel.ApplicationError(ex, "GUI-RVM4", ApplicationErrorType.Error);
                    }
                }
                catch (Exception ex)
                {
                    MainViewModel.ApplicationError(ex, "GUI-RVM5", ApplicationErrorType.Error);
                }
            }

            System.Environment.CurrentDirectory = syscwd;
            owner.ShadeUp();
        }
        /// <summary>
        /// Determine when the Export Report button is enabled.
        /// </summary>
        /// <returns>True when the Export Report button is enabled, false otherwise.</returns>
        protected Boolean CanExportReport(Torritix_Window owner)
        {
            // Export needs at least one data row; Count() enumerates the sequence each time WPF
            // re-queries the command.
            return (ReportData != null && ReportData.Data != null && ReportData.Data.Count() > 0);
        }

        #endregion
    }
}
