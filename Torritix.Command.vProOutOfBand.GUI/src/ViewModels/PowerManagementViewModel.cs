/*
 * Drives the power-management task wizard. The user picks one of five power actions, selects
 * clients and sets a schedule, and on finish the choice becomes a ManagePower task saved through
 * TaskFacade. EvalSelections works out which client, schedule and summary steps are enabled from
 * the current action, the selected clients and the schedule, and it runs again whenever the action
 * changes. Initialize(task) loads an existing task by mapping its PowerCommand back to an action,
 * and DoFinish maps the action the other way. After a successful save the view model reports the
 * event, navigates to the task queue and resets itself.
 */
using System;
using System.Collections.Generic;


using Torritix.Command.vProOutOfBand.Core.Repository;
using Torritix.Command.vProOutOfBand.Core;
using Torritix.Command.vProOutOfBand.GUI.Data;
using Torritix.Command.vProOutOfBand.GUI.Converters;

namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    public class PowerManagementViewModel : TaskWizardViewModel
	{
		private List<PowerManagementActionType> _powerMgmtActionOptions;
		private PowerManagementActionType? _powerMgmtAction;

		public PowerManagementViewModel()
			: base()
		{
			Initialize();
		}

        public override void Initialize()
        {
			base.Initialize();

			TaskWizardTaskType = TaskWizardType.OperationsPowerManagement;
			// The action is cleared so a reused view model starts with no choice; the setter's
			// EvalSelections then turns client selection off.
			PowerManagementAction = null;

			EvalSelections();
        }

		public void Initialize(Torritix.Command.vProOutOfBand.Data.Tasks.ManagePower task)
		{
			// Resets first so that state left from an earlier task does not carry into the one
			// being loaded.
			Initialize();

			SetupViewModelFromTask(task);

			// A PowerCommand outside these five cases leaves the action null, so client selection
			// stays disabled.
			switch (task.PowerCommand)
			{
				case Torritix.Command.vProOutOfBand.Data.Tasks.PowerCommand.PowerStateQuery:
					PowerManagementAction = PowerManagementActionType.GetPowerState;
					break;
				case Torritix.Command.vProOutOfBand.Data.Tasks.PowerCommand.PowerUpAmtOnly:
					PowerManagementAction = PowerManagementActionType.AmtOn;
					break;
				case Torritix.Command.vProOutOfBand.Data.Tasks.PowerCommand.PowerDownAmtOnly:
					PowerManagementAction = PowerManagementActionType.AmtOff;
					break;
				case Torritix.Command.vProOutOfBand.Data.Tasks.PowerCommand.PowerDownOSGraceful:
					PowerManagementAction = PowerManagementActionType.OsShutdown;
					break;
				case Torritix.Command.vProOutOfBand.Data.Tasks.PowerCommand.PowerCycleOSReset:
					PowerManagementAction = PowerManagementActionType.OsRestart;
					break;
				default:
					break;
			}

			// Runs again after SetupViewModelFromTask, because the setter's own evaluation only
			// happens when one of the cases above matches.
			EvalSelections();
		}

		public List<PowerManagementActionType> PowerManagementActionOptions
		{
			get
			{
				// The list is built on first access and cached; the order of the Add calls is the
				// order callers see.
				if (_powerMgmtActionOptions == null)
				{
					_powerMgmtActionOptions = new List<PowerManagementActionType>();

					_powerMgmtActionOptions.Add(PowerManagementActionType.GetPowerState);
					_powerMgmtActionOptions.Add(PowerManagementActionType.AmtOn);
					_powerMgmtActionOptions.Add(PowerManagementActionType.AmtOff);
					_powerMgmtActionOptions.Add(PowerManagementActionType.OsShutdown);
					_powerMgmtActionOptions.Add(PowerManagementActionType.OsRestart);
				}

				return _powerMgmtActionOptions;
			}
		}

		public PowerManagementActionType? PowerManagementAction
		{
			get { return _powerMgmtAction; }
			set
			{
				_powerMgmtAction = value;
				RaisePropertyChanged(() => PowerManagementAction);

				// Each change re-evaluates which wizard steps are enabled.
				EvalSelections();
			}
		}

		protected override void EvalSelections()
		{
			IsSelectClientsEnabled = PowerManagementAction.HasValue;
			// Enabled once at least one client is selected; this check does not depend on the
			// chosen action.
			IsScheduleTaskEnabled = Clients.SelectedList.Count > 0;

			// The summary needs a non-empty description and either run-now or a run-at time still
			// in the future; for example, a RunAtDateTime one minute ago keeps the summary
			// disabled.
			var scheduled = !string.IsNullOrEmpty(Schedule.TaskDescription)
				&&
				(
					Schedule.RunNow
					||
					(Schedule.RunAt && Schedule.RunAtDateTime.HasValue && Schedule.RunAtDateTime.Value > DateTime.Now)
				);

			IsSummaryEnabled = scheduled;
		}

        /// <summary>
        /// Called when [finish].
        /// </summary>
		protected override void DoFinish()
		{
			try
			{
				var task = new Torritix.Command.vProOutOfBand.Data.Tasks.ManagePower();

				SetupTaskFromViewModel(task);

				// If no action is chosen, reading Value throws, and the catch below reports it
				// like any other failure.
				switch (this.PowerManagementAction.Value)
				{
					case PowerManagementActionType.GetPowerState:
						task.PowerCommand = Torritix.Command.vProOutOfBand.Data.Tasks.PowerCommand.PowerStateQuery;
						break;
					case PowerManagementActionType.AmtOn:
						task.PowerCommand = Torritix.Command.vProOutOfBand.Data.Tasks.PowerCommand.PowerUpAmtOnly;
						break;
					case PowerManagementActionType.AmtOff:
						task.PowerCommand = Torritix.Command.vProOutOfBand.Data.Tasks.PowerCommand.PowerDownAmtOnly;
						break;
					case PowerManagementActionType.OsShutdown:
						task.PowerCommand = Torritix.Command.vProOutOfBand.Data.Tasks.PowerCommand.PowerDownOSGraceful;
						break;
					case PowerManagementActionType.OsRestart:
						task.PowerCommand = Torritix.Command.vProOutOfBand.Data.Tasks.PowerCommand.PowerCycleOSReset;
						break;
					default:
						break;
				}

				// The event type is taken from ID before CreateTask overwrites it: a zero ID
				// reports Created, a non-zero ID reports Updated.
				var eventtype = (ID == 0) ? TaskEventType.Created : TaskEventType.Updated;
				// The ID returned by CreateTask replaces the current one, and zero is treated as
				// failure.
				ID = TaskFacade.CreateTask(task);

				if (ID != 0)
				{

					// The event is raised with the ID and event type captured before Initialize
					// resets the wizard.
					MainViewModel.TaskEvent(this, ID, eventtype);

					MainViewModel.NavigationRequest(this, NavigationItemType.TaskQueue);

					Initialize();

				}
				else
				{
					// Thrown so that a zero ID goes through the same error report as exceptions
					// from the calls above.
					throw new ApplicationException("Task creation for Power Management failed.");
				}
			}
			catch (Exception ex)
			{
				MainViewModel.ApplicationError(ex, "GUI-OPS-PMVM1", ApplicationErrorType.Error, true);
			}
		}

        /// <summary>
        /// Gets the summary export data.
        /// </summary>
		protected override List<ExportSection> GetSummaryExportData()
		{
			List<ExportSection> ret = null;

			ret = new List<ExportSection>();

			// The first section is a name/value table of category, task type, chosen action,
			// description and schedule summary, each name taken from a localized resource.
			var taskSect = new ExportSection();
			taskSect.Name = App.LoadResource<string>("localTaskDetails");

			var taskSectDs = new List<TaskDetailItem>();

			var details = new TaskDetailItem();
			details.Name = App.LoadResource<string>("localCategoryHeader");
			details.Value = App.GetConverterValue<TaskWizardTypeToTaskCategoryStringConverter, string, TaskWizardType>(this.TaskWizardTaskType, null);
			taskSectDs.Add(details);

			details = new TaskDetailItem();
			details.Name = App.LoadResource<string>("localTaskHeader");
			details.Value = App.GetConverterValue<TaskWizardTypeToTaskTypeStringConverter, string, TaskWizardType>(this.TaskWizardTaskType, null);
			taskSectDs.Add(details);

			details = new TaskDetailItem();
			details.Name = App.LoadResource<string>("localPowerManagementTask");
			details.Value = App.GetConverterValue<PowerManagementActionTypeToStringConverter, string, PowerManagementActionType?>(this.PowerManagementAction, null);
			taskSectDs.Add(details);

			details = new TaskDetailItem();
			details.Name = App.LoadResource<string>("localDescriptionHeader");
			details.Value = this.Schedule.TaskDescription;
			taskSectDs.Add(details);

			details = new TaskDetailItem();
			details.Name = App.LoadResource<string>("localSchedule");
			details.Value = App.GetConverterValue<ScheduleToSummaryConverter, string, ScheduleViewModel>(this.Schedule, null);
			taskSectDs.Add(details);

			// export task details table
			taskSect.Data = taskSectDs.ToDataTable(TaskDetailItem.ExportColumnSpec, null, ToDataTableOptions.None);
			taskSect.Options = ExportOptions.None;

			ret.Add(taskSect);

			// export task clients table
			var clientSect = new ExportSection();
			clientSect.Name = App.LoadResource<string>("localClientDetails");

			// Unlike the task table, the clients table passes ClientSystem's converters and takes
			// its column names from resources.
			clientSect.Data = ((IEnumerable<ClientSystem>)this.Clients.SelectedList).ToDataTable(ClientSystem.ExportColumnSpec,
				ClientSystem.ExportConverters, ToDataTableOptions.LoadColumnNameFromResource);
			clientSect.Options = ExportOptions.MultiTable;

			ret.Add(clientSect);

			return ret;
		}
    }
}
