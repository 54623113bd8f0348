/*
 * Backs a task wizard that builds a power-profile configuration task. The user picks a desktop and
 * a mobile power policy, then clients and a schedule, and finishing saves the task. Each policy
 * setter raises a change notification and reruns EvalSelections, which opens the client, schedule
 * and summary steps in turn. Initialize resets the wizard, and the overload taking a
 * ConfigureIntelManageability reloads that task's values for editing. DoFinish copies the
 * selections into a new task, saves it through TaskFacade, notifies MainViewModel and resets,
 * while GetSummaryExportData lays the same choices out as export sections.
 */
using System;
using System.Collections.Generic;
using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.Command.vProOutOfBand.Core.Repository;
using Torritix.Command.vProOutOfBand.Core;
using Torritix.Command.vProOutOfBand.GUI.Data;
using Torritix.Command.vProOutOfBand.GUI.Converters;


namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    public class PowerProfileViewModel : TaskWizardViewModel
    {

        #region constructor

        #region PowerProfileViewModel

        /// <summary>
        /// Constructor.
        /// </summary>
        public PowerProfileViewModel()
        {
            Initialize();
        }

        #endregion

        #endregion

        #region public methods

        #region Initialize

        public override void Initialize()
        {
            base.Initialize();

            // Marks the wizard type, which GetSummaryExportData later converts into the category
            // and task names shown in the summary.
            TaskWizardTaskType = TaskWizardType.ClientConfigPowerProfile;

            // Both policies start unset (null), so the client step stays disabled until one is
            // picked in each list.
            DesktopPowerPolicy = null;
            
            MobilePowerPolicy = null;

            EvalSelections();
        }

        public void Initialize(ConfigureIntelManageability task)
        {
            Initialize();
            // Shared wizard fields are loaded first, then the stored integers are cast to the
            // policy enums; an int-to-enum cast does not fail, even for a number outside the enum.
            SetupViewModelFromTask(task);

            MobilePowerPolicy = (MobilePowerPolicyType)task.MobilePowerPackage;
            DesktopPowerPolicy = (DesktopPowerPolicyType)task.DesktopPowerPackage;

            EvalSelections();
        }

        #endregion

        #region UI Items - Placeholders For Later

        #region DesktopPowerPolicyOptions

        /// <summary>
        /// Built on the first read of DesktopPowerPolicyOptions and reused after that, so every
        /// read returns the same three-item list.
        /// </summary>
        private List<DesktopPowerPolicyType> _desktopPowerPolicyOptions;

        public List<DesktopPowerPolicyType> DesktopPowerPolicyOptions
        {
            get
            {
                if (_desktopPowerPolicyOptions == null)
                {
                    _desktopPowerPolicyOptions = new List<DesktopPowerPolicyType>();
                    _desktopPowerPolicyOptions.Add(DesktopPowerPolicyType.NoChange);
                    _desktopPowerPolicyOptions.Add(DesktopPowerPolicyType.OnInS0);
                    _desktopPowerPolicyOptions.Add(DesktopPowerPolicyType.OnInS0_MeWakeInS3_S4_S5);
                }
                return _desktopPowerPolicyOptions;
            }
        }

        #endregion

        #region DesktopPowerPolicy

        private DesktopPowerPolicyType? _desktopPowerPolicy;

        public DesktopPowerPolicyType? DesktopPowerPolicy
        {
            get { return _desktopPowerPolicy; }
            set 
            { 
                // Each assignment, even of an unchanged value, notifies the view and re-evaluates
                // which wizard steps are enabled.
                _desktopPowerPolicy = value;

                RaisePropertyChanged(() => DesktopPowerPolicy);
                EvalSelections();
            }
        }

        #endregion

        #region MobilePowerPolicyOptions

        /// <summary>
        /// Same lazy pattern as the desktop list: the three mobile options are created once, on
        /// first read.
        /// </summary>
        private List<MobilePowerPolicyType> _mobilePowerPolicyOptions;

        public List<MobilePowerPolicyType> MobilePowerPolicyOptions
        {
            get
            {
                if (_mobilePowerPolicyOptions == null)
                {
                    _mobilePowerPolicyOptions = new List<MobilePowerPolicyType>();
                    _mobilePowerPolicyOptions.Add(MobilePowerPolicyType.NoChange);
                    _mobilePowerPolicyOptions.Add(MobilePowerPolicyType.OnInS0);
                    _mobilePowerPolicyOptions.Add(MobilePowerPolicyType.OnInS0_MeWakeInS3_AC_S4_S5_AC);
                }
                return _mobilePowerPolicyOptions;
            }
        }

        #endregion

        #region MobilePowerPolicy

        private MobilePowerPolicyType? _mobilePowerPolicy;

        public MobilePowerPolicyType? MobilePowerPolicy
        {

            get { return _mobilePowerPolicy; }
            set 
            { 
                _mobilePowerPolicy = value;

                RaisePropertyChanged(() => MobilePowerPolicy);
                EvalSelections();
            }
        }


        #endregion

        #endregion

        #endregion

        #region protected methods

        #region EvalSelections

        protected override void EvalSelections()
        {
            // Clients can be chosen only when both policies are set and at least one is not
            // NoChange. Desktop NoChange with Mobile OnInS0 enables it, both NoChange disables it,
            // and either one still null disables it.
            IsSelectClientsEnabled = DesktopPowerPolicy != null &&
                MobilePowerPolicy != null &&
                (DesktopPowerPolicy.Value != DesktopPowerPolicyType.NoChange || MobilePowerPolicy.Value != MobilePowerPolicyType.NoChange);

            // Scheduling opens once at least one client is selected.
            IsScheduleTaskEnabled = Clients.SelectedList.Count > 0;

            // The summary needs a non-empty description plus either RunNow, or RunAt with a time
            // later than now; a RunAt time already past keeps it disabled.
            IsSummaryEnabled = !String.IsNullOrEmpty(Schedule.TaskDescription) &&
                    (Schedule.RunNow
                    || (Schedule.RunAt && Schedule.RunAtDateTime != null && Schedule.RunAtDateTime > DateTime.Now));
        }

        #endregion

        #region DoFinish

        protected override void DoFinish()
        {
            try
            {
                ConfigureIntelManageability task = new ConfigureIntelManageability();
                SetupTaskFromViewModel(task);

                // Value throws if a policy is still null; that exception lands in the catch below
                // and is reported like a save failure.
                task.DesktopPowerPackage = (int)DesktopPowerPolicy.Value;
                task.MobilePowerPackage = (int)MobilePowerPolicy.Value;

                // Decided before CreateTask overwrites ID: an ID of zero means the wizard holds a
                // new task, and any other ID an edited one.
                TaskEventType te = (ID == 0 ? TaskEventType.Created : TaskEventType.Updated);

                // The returned ID is kept, so a zero return both signals failure and leaves the
                // wizard treating the task as new.
                ID = TaskFacade.CreateTask(task);

                if (ID != 0)
                {
                    MainViewModel.TaskEvent(this, ID, te);

                    MainViewModel.NavigationRequest(this, NavigationItemType.TaskQueue);

                    // After the event and the navigation, the wizard is reset so the next visit
                    // starts from empty selections.
                    Initialize();
                }
                else
                {
                    // Thrown to reach the shared catch, which reports it through
                    // MainViewModel.ApplicationError with the code GUI-CC-PPVM1.
                    throw new ApplicationException("Task creation for Power Profile failed.");
                }
            }
            catch (Exception ex)
            {
                MainViewModel.ApplicationError(ex, "GUI-CC-PPVM1", ApplicationErrorType.Error, true);
            }
        }
        #endregion

        #region GetSummaryExportData
        /// <summary>
        /// Returns two sections: a vertical name/value table describing the task and a horizontal
        /// table of the selected clients. Each brace block scopes its own section variable.
        /// </summary>
        protected override List<ExportSection> GetSummaryExportData()
        {

            List<ExportSection> exportData = null;

            exportData = new List<ExportSection>();

            // task details

            {
                ExportSection section = new ExportSection();

                section.Name = App.LoadResource<String>("localTaskDetails");

                List<TaskDetailItem> taskDetail = new List<TaskDetailItem>();

                TaskDetailItem tdi = new TaskDetailItem();

                tdi.Name = App.LoadResource<String>("localCategoryHeader");

                tdi.Value = App.GetConverterValue<TaskWizardTypeToTaskCategoryStringConverter,String,TaskWizardType>( TaskWizardTaskType);

                taskDetail.Add(tdi);

                tdi = new TaskDetailItem();

                tdi.Name = App.LoadResource<String>("localTaskHeader");

                tdi.Value = App.GetConverterValue<TaskWizardTypeToTaskTypeStringConverter, String, TaskWizardType>(TaskWizardTaskType);

                taskDetail.Add(tdi);

                tdi = new TaskDetailItem();

                tdi.Name = App.LoadResource<String>("localDesktopPowerPolicy");

                tdi.Value = App.GetConverterValue<DesktopPowerPolicyTypeToStringConverter, String, DesktopPowerPolicyType?>(DesktopPowerPolicy);

                taskDetail.Add(tdi);

                tdi = new TaskDetailItem();

                tdi.Name = App.LoadResource<String>("localMobilePowerPolicy");

                tdi.Value = App.GetConverterValue<MobilePowerPolicyTypeToStringConverter, String, MobilePowerPolicyType?>(MobilePowerPolicy);

                taskDetail.Add(tdi);

                tdi = new TaskDetailItem();

                tdi.Name = App.LoadResource<String>("localDescriptionHeader");

                tdi.Value = Schedule.TaskDescription;

                taskDetail.Add(tdi);

                tdi = new TaskDetailItem();

                tdi.Name = App.LoadResource<String>("localSchedule");

                tdi.Value = App.GetConverterValue<ScheduleToSummaryConverter, String, ScheduleViewModel>(Schedule);

                taskDetail.Add(tdi);

                // The six rows, in the order added, become a data table using TaskDetailItem's
                // export column layout.
                section.Data = taskDetail.ToDataTable(TaskDetailItem.ExportColumnSpec, null, ToDataTableOptions.None);

                section.Options = ExportOptions.Verticle;

                exportData.Add(section);
            }

            // client data

            {
                ExportSection section = new ExportSection();

                section.Name = App.LoadResource<String>("localClientDetails");

                // Client columns come from ClientSystem's export spec and converters, with header
                // names read from resources.
                section.Data = Clients.SelectedList.ToDataTable(ClientSystem.ExportColumnSpec, ClientSystem.ExportConverters, ToDataTableOptions.LoadColumnNameFromResource);

                section.Options = ExportOptions.Horizontal;

                exportData.Add(section);
            }

            return exportData;
        }
        #endregion

        #endregion
    }
}
