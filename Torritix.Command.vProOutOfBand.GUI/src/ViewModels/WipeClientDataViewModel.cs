/*
 * Drives the remote disk wipe wizard, which creates either a WipeHdd task or a RetrieveHdd task.
 * Task holds which of the two is chosen. EvalSelections enables the client, schedule and summary
 * steps as the choice, the selected clients and the schedule become valid. DoFinish builds the
 * chosen task from the wizard state, stores it through TaskFacade and resets the wizard.
 * GetSummaryExportData lays out the same state as two export sections.
 */
using System;
using System.Collections.Generic;
using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.Command.vProOutOfBand.Core;
using Torritix.Command.vProOutOfBand.Core.Repository;
using Torritix.Command.vProOutOfBand.GUI.Converters;
using Task = Torritix.Command.vProOutOfBand.Data.Tasks.Task;

namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    public class WipeClientDataViewModel : TaskWizardViewModel
    {
        #region Constructor

        public WipeClientDataViewModel() { Initialize(); }

        public override void Initialize()
        {
            // Task is set to null after base.Initialize, so a fresh wizard has no task type and
            // the client step stays disabled.
            base.Initialize();
            TaskWizardTaskType = TaskWizardType.OperationsRemoteDiskWipe;
            Task = null;
            EvalSelections();
        }

        public void Initialize(WipeHdd task) { Initialize(task, TaskType.Schedule); }
        public void Initialize(RetrieveHdd task) { Initialize(task, TaskType.Retrieve); }

        /// <summary>
        /// Order matters because Initialize clears Task. The task's settings are loaded first, the
        /// type is set last, and only then does EvalSelections run on the complete state.
        /// </summary>
        private void Initialize(Task task, TaskType type) 
        { 
            Initialize();
            SetupViewModelFromTask(task);
            Task = type;
            EvalSelections();
        }

        #endregion

        #region Properties

        private TaskType? _task;
        public TaskType? Task
        {
            get { return _task; }
            set
            {
                _task = value;
                RaisePropertyChanged(() => Task);
                EvalSelections();
            }
        }

        protected override void EvalSelections()
        {
            // Each flag depends only on its own inputs, not on the earlier steps. Example: RunAt
            // with a RunAtDateTime one minute in the past keeps the summary disabled even with a
            // description, while RunNow with any non-empty description enables it.
            IsSelectClientsEnabled  = (Task != null);
            IsScheduleTaskEnabled   = Clients.SelectedList.Count > 0;
            IsSummaryEnabled        = !String.IsNullOrEmpty(Schedule.TaskDescription) 
                                        && (Schedule.RunNow || (Schedule.RunAt && (Schedule.RunAtDateTime != null) && (Schedule.RunAtDateTime > DateTime.Now)));
        }

        #endregion

        #region Action Commands

        protected override void DoFinish()
        {
            try
            {
                Task LclTask = null;
                // A null Task makes Task.Value throw, and the catch below reports that exception
                // like any other failure.
                switch (Task.Value)
                {
                    case TaskType.Schedule: LclTask = new WipeHdd();        break;
                    case TaskType.Retrieve: LclTask = new RetrieveHdd();    break;
                }
                SetupTaskFromViewModel(LclTask);

                // The event type is chosen before ID is overwritten. An ID of 0 counts as Created,
                // and any other ID counts as Updated.
                var LclTaskEvt = ID == 0 ? TaskEventType.Created : TaskEventType.Updated;
                ID = TaskFacade.CreateTask(LclTask);
                // A returned ID of 0 is treated as a failure and turned into an exception, so it
                // is reported through the same catch.
                if (ID != 0)
                {
                    MainViewModel.TaskEvent(this, ID, LclTaskEvt);
                    MainViewModel.NavigationRequest(this, NavigationItemType.TaskQueue);
                    // The wizard is reset only after the task event and the navigation request
                    // have been sent.
                    Initialize();
                } else {
                    throw new ApplicationException("Task creation for Wipe Client Data failed.");
                }
            } catch (Exception ex) {
                MainViewModel.ApplicationError(ex, "GUI-OPS-PMVM1", ApplicationErrorType.Error, true);
            }
        }
        
        /// <summary>
        /// Builds two sections. The first holds five name and value rows taken from resource
        /// labels, converters and the schedule. The second lists the selected clients using the
        /// ClientSystem columns and converters, loads the column headers from resources and skips
        /// the section name.
        /// </summary>
        protected override List<ExportSection> GetSummaryExportData()
        {
            var LclRet = new List<ExportSection>();

            var LclSect = new ExportSection();
            LclSect.Name = App.LoadResource<String>("localTaskDetails");
            var LclTaskDetails = new List<TaskDetailItem>();
            var LclTDI = new TaskDetailItem();
            LclTDI.Name = App.LoadResource<String>("localCategoryHeader");
            LclTDI.Value = App.GetConverterValue<TaskWizardTypeToTaskCategoryStringConverter, String, TaskWizardType>(TaskWizardTaskType, null);
            LclTaskDetails.Add(LclTDI);
            LclTDI = new TaskDetailItem();
            LclTDI.Name = App.LoadResource<String>("localTaskHeader");
            LclTDI.Value = App.GetConverterValue<TaskWizardTypeToTaskTypeStringConverter, String, TaskWizardType>(TaskWizardTaskType, null);
            LclTaskDetails.Add(LclTDI);
            LclTDI = new TaskDetailItem();
            LclTDI.Name = App.LoadResource<String>("localWipeTask");
            LclTDI.Value = App.GetConverterValue<TaskTypeToStringConverter, String, TaskType?>(Task, null);
            LclTaskDetails.Add(LclTDI);
            LclTDI = new TaskDetailItem();
            LclTDI.Name = App.LoadResource<String>("localDescriptionHeader");
            LclTDI.Value = Schedule.TaskDescription;
            LclTaskDetails.Add(LclTDI);
            LclTDI = new TaskDetailItem();
            LclTDI.Name = App.LoadResource<String>("localSchedule");
            LclTDI.Value = App.GetConverterValue<ScheduleToSummaryConverter, String, ScheduleViewModel>(Schedule, null);
            LclTaskDetails.Add(LclTDI);
            LclSect.Data = LclTaskDetails.ToDataTable(TaskDetailItem.ExportColumnSpec, null, ToDataTableOptions.None);
            LclSect.Options = ExportOptions.None;
            LclRet.Add(LclSect);
            
            var LclSect2 = new ExportSection();
            LclSect2.Name = App.LoadResource<String>("localClientDetails");
            LclSect2.Data = Clients.SelectedList.ToDataTable(Data.ClientSystem.ExportColumnSpec, Data.ClientSystem.ExportConverters, ToDataTableOptions.LoadColumnNameFromResource);
            LclSect2.Options = ExportOptions.SkipSectionName;
            LclRet.Add(LclSect2);

            return LclRet;
        }

        #endregion
   }
}
