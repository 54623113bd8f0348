/*
 * Base view model for a four-step task wizard (Start, SelectClients, ScheduleTask, Summary) that
 * owns a clients view model and a schedule view model. Changing SelectedTaskStep rewires the Next
 * and Previous commands, and each step's goto command can only run when its Is...Enabled flag is
 * set. Selection changes in either child view model call EvalSelections, which derived classes
 * override to update those flags. SetupViewModelFromTask and SetupTaskFromViewModel copy data
 * between the wizard and a task definition, and Initialize resets all wizard state before reuse.
 * DoExport saves the derived class's summary data to a spreadsheet file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Torritix.Command.vProOutOfBand.Core;
using Torritix.Command.vProOutOfBand.GUI.Data;
using Torritix.Clarity.Controls;
using Torritix.Clarity.MVVM;
using Torritix.Command.vProOutOfBand.GUI.Views;
using Microsoft.Win32;
using System.IO;
using Clarity = Torritix.Clarity;

namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    using Defs = Torritix.Command.vProOutOfBand.Data.Tasks;

   /// <summary>
   /// Derived wizards must supply GetSummaryExportData, and they override DoFinish and
   /// EvalSelections to add finish behaviour and step gating, since both are empty here.
   /// </summary>
   public abstract class TaskWizardViewModel : ViewModel
   {
      #region Constructors

      /// <summary>
      /// Both child view models are created here, so Clients and Schedule are never null after
      /// construction. Subscribing to their OnSelectionChanged means any selection in either one
      /// re-evaluates which wizard steps are reachable.
      /// </summary>
      public TaskWizardViewModel()
      {
         this.Clients = new ClientsViewModel();
         this.Schedule = new ScheduleViewModel();

         this.Clients.OnSelectionChanged += this.OnSelectionChanged;
         this.Schedule.OnSelectionChanged += this.OnSelectionChanged;
      }
      #endregion

      #region Properties

      public TaskWizardType TaskWizardTaskType
      {
         get { return _taskWizardTaskType; }
         set
         {
            _taskWizardTaskType = value;
            RaisePropertyChanged(() => TaskWizardTaskType);
         }
      }

      public int ID
      {
         get { return _id; }
         protected set
         {
            _id = value;
            RaisePropertyChanged(() => ID);
         }
      }

      public TaskStatusType Status
      {
         get { return _status; }
         protected set
         {
            _status = value;
            RaisePropertyChanged(() => Status);
         }
      }

      public int? ExecutionTime
      {
         get { return _executionTime; }
         protected set
         {
            _executionTime = value;
            RaisePropertyChanged(() => ExecutionTime);
         }
      }

      public ClientsViewModel Clients
      {
         get { return _clients; }
         protected set
         {
            _clients = value;
            RaisePropertyChanged(() => Clients);
         }
      }

      public ScheduleViewModel Schedule
      {
         get { return _schedule; }
         protected set
         {
            _schedule = value;
            RaisePropertyChanged(() => Schedule);
         }
      }

      /// <summary>
      /// The setter does nothing when the value is unchanged, so no PropertyChanged is raised and
      /// the commands are not rewired. For example, setting Summary while already on Summary has no
      /// effect.
      /// </summary>
      public virtual TaskWizardStep SelectedTaskStep
      {
         get { return _selectedTaskStep; }
         set
         {
            if (value != _selectedTaskStep)
            {
               _selectedTaskStep = value;

               RaisePropertyChanged(() => SelectedTaskStep);

               // Only the commands named in each case are replaced. Start leaves PreviousCommand
               // as it was, and Summary leaves NextCommand as it was, which is still
               // GotoSummaryCommand when arriving from ScheduleTask.
               switch (_selectedTaskStep)
               {
                  case TaskWizardStep.Start:
                     NextCommand = GotoSelectClientsCommand;
                     break;

                  case TaskWizardStep.SelectClients:
                     PreviousCommand = GotoStartCommand;
                     NextCommand = GotoScheduleTaskCommand;
                     break;

                  case TaskWizardStep.ScheduleTask:
                     PreviousCommand = GotoSelectClientsCommand;
                     NextCommand = GotoSummaryCommand;
                     break;

                  case TaskWizardStep.Summary:
                     PreviousCommand = GotoScheduleTaskCommand;
                     break;
               }
            }
         }
      }

      /// <summary>
      /// These three flags are the CanExecute results of the matching goto commands. Initialize
      /// clears them, and only derived classes can set them, through their protected setters.
      /// </summary>
      public bool IsSelectClientsEnabled
      {
         get { return _isSelectClientsEnabled; }
         protected set
         {
            _isSelectClientsEnabled = value;
            RaisePropertyChanged(() => IsSelectClientsEnabled);
         }
      }

      public bool IsScheduleTaskEnabled
      {
         get { return _isScheduleTaskEnabled; }
         protected set
         {
            _isScheduleTaskEnabled = value;
            RaisePropertyChanged(() => IsScheduleTaskEnabled);
         }
      }

      public bool IsSummaryEnabled
      {
         get { return _isSummaryEnabled; }
         protected set
         {
            _isSummaryEnabled = value;
            RaisePropertyChanged(() => IsSummaryEnabled);
         }
      }

      public System.Windows.Input.ICommand GotoStartCommand
      {
         get
         {
            // The command is created once on first access and the same instance is returned after
            // that. This lets NextCommand and PreviousCommand hold references that stay valid
            // across step changes.
            if (_gotoStartCmd == null)
            {
               _gotoStartCmd = new DelegateCommand(DoGotoStart, CanGotoStart);
            }

            return _gotoStartCmd;
         }
      }

      private void DoGotoStart()
      {
         this.SelectedTaskStep = TaskWizardStep.Start;
      }

      /// <summary>
      /// Returning to the first step is always allowed, unlike the other goto commands, which
      /// depend on flags.
      /// </summary>
      private bool CanGotoStart()
      {
         return true;
      }

      public System.Windows.Input.ICommand GotoSelectClientsCommand
      {
         get
         {
            if (_gotoSelectClientsCmd == null)
            {
               _gotoSelectClientsCmd = new DelegateCommand(DoGotoSelectClients, CanGotoSelectClients);
            }

            return _gotoSelectClientsCmd;
         }
      }

      private void DoGotoSelectClients()
      {
          this.SelectedTaskStep = TaskWizardStep.SelectClients;
      }

      private bool CanGotoSelectClients()
      {
         return this.IsSelectClientsEnabled;
      }

      public System.Windows.Input.ICommand GotoScheduleTaskCommand
      {
         get
         {
            if (_gotoScheduleTaskCmd == null)
            {
               _gotoScheduleTaskCmd = new DelegateCommand(DoGotoScheduleTask, CanGotoScheduleTask);
            }

            return _gotoScheduleTaskCmd;
         }
      }

      private void DoGotoScheduleTask()
      {
          this.SelectedTaskStep = TaskWizardStep.ScheduleTask;
      }

      private bool CanGotoScheduleTask()
      {
         return this.IsScheduleTaskEnabled;
      }

      public System.Windows.Input.ICommand GotoSummaryCommand
      {
         get
         {
            if (_gotoSummaryCmd == null)
            {
               _gotoSummaryCmd = new DelegateCommand(DoGotoSummary, CanGotoSummary);
            }

            return _gotoSummaryCmd;
         }
      }

      private void DoGotoSummary()
      {
          this.SelectedTaskStep = TaskWizardStep.Summary;
      }

      private bool CanGotoSummary()
      {
         return this.IsSummaryEnabled;
      }

      public System.Windows.Input.ICommand NextCommand
      {
         get { return _nextCmd; }
         protected set
         {
            // The value is stored through an 'as' cast, so only DelegateCommand instances are kept
            // and any other ICommand is stored as null.
            _nextCmd = value as DelegateCommand;
            RaisePropertyChanged(() => NextCommand);
         }
      }

      public System.Windows.Input.ICommand PreviousCommand
      {
         get { return _previousCmd; }
         protected set
         {
            _previousCmd = value as DelegateCommand;
            RaisePropertyChanged(() => PreviousCommand);
         }
      }

      /// <summary>
      /// Finish is not tied to a step. It is enabled purely by CanFinish, which derived classes may
      /// override.
      /// </summary>
      public System.Windows.Input.ICommand FinishCommand
      {
         get
         {
            if (_finishCmd == null)
            {
               _finishCmd = new DelegateCommand(DoFinish, CanFinish);
            }

            return _finishCmd;
         }
      }

      protected virtual void DoFinish()
      {
      }

      /// <summary>
      /// The description must contain at least one non-whitespace character. Also, either RunAt
      /// must be set with both a date and a time, or RunNow must be set. For example, a description
      /// of "  " trims to length 0 and returns false. RunAt with a null RunAtTime and RunNow false
      /// also returns false.
      /// </summary>
      protected virtual bool CanFinish()
      {
        bool rc = false;

        if (!String.IsNullOrEmpty(Schedule.TaskDescription) &&
            Schedule.TaskDescription.Trim().Length > 0)
        {
            if (Schedule.RunAt && Schedule.RunAtDate != null && Schedule.RunAtTime != null)
            {
                rc = true;
            }
            else if (Schedule.RunNow)
            {
                rc = true;
            }
        }

        return rc;
      }

      /// <summary>
      /// The step is reset first, but if the wizard was already on Start the setter skips its
      /// switch. That is why NextCommand is assigned explicitly further down.
      /// </summary>
      public virtual void Initialize()
      {
         this.SelectedTaskStep = TaskWizardStep.Start;

         // An ID of 0 also stops SetClientSystems from looking up stored results.
         this.ID = 0;

         this.Clients.Initialize();
         this.Schedule.Initialize();

         this.IsScheduleTaskEnabled = false;
         this.IsSelectClientsEnabled = false;
         this.IsSummaryEnabled = false;

         // Resetting to Start only guarantees that Next points at the client selection step. Its
         // CanExecute stays false until EvalSelections enables IsSelectClientsEnabled.
         this.NextCommand = GotoSelectClientsCommand;

         this.Status = TaskStatusType.Pending;
         this.ExecutionTime = null;

         this.ExportMessage = String.Empty;
         this.ExportMessageType = MessageBoxImage.Information;
      }

      /// <summary>
       /// OnSelectionChanged
       /// </summary>
       virtual protected void OnSelectionChanged(object sender, EventArgs e)
       {
           // Both child view models share this handler, so EvalSelections cannot tell which one
           // raised the event. Overrides must re-check the whole wizard state.
           this.EvalSelections();
       }

       /// <summary>
       /// EvalSelections
       /// </summary>
       virtual protected void EvalSelections()
       {
       }

       /// <summary>
       /// SetTaskStatus
       /// </summary>
       /// <param name="status">task status</param>
       protected void SetTaskStatus(Defs.TaskStatus status)
       {
           // Translates the stored task status into the UI status enum. Any value not listed,
           // including one added to the definition enum later, shows as Unknown.
           switch (status)
           {
               case Defs.TaskStatus.Aborted:
                   this.Status = TaskStatusType.Aborted;
                   break;

               case Defs.TaskStatus.Canceled:
                   this.Status = TaskStatusType.Cancelled;
                   break;

               case Defs.TaskStatus.Completed_NoErrors:
                   this.Status = TaskStatusType.Completed;
                   break;

               case Defs.TaskStatus.Completed_WithErrors:
                   this.Status = TaskStatusType.CompletedWithErrors;
                   break;

               case Defs.TaskStatus.OnHold:
                   this.Status = TaskStatusType.OnHold;
                   break;

               case Defs.TaskStatus.Pending:
                   this.Status = TaskStatusType.Pending;
                   break;

               case Defs.TaskStatus.Running:
                   this.Status = TaskStatusType.Running;
                   break;

               default:
                   this.Status = TaskStatusType.Unknown;
                   break;
           }
       }

        public virtual System.Windows.Input.ICommand CloseCommand
        {
            get
            {
                if (_closeCmd == null)
                {
                    // The command takes the window as its parameter, so the view passes its own
                    // window instance when binding.
                    _closeCmd = new DelegateCommand<Clarity.Controls.Torritix_Window>(DoClose, CanClose);
                }

                return _closeCmd;
            }
        }

        protected virtual void DoClose(Clarity.Controls.Torritix_Window window)
        {
            if (window is TaskView)
            {
                window.Close();
            }
        }

        /// <summary>
        /// The command is enabled only for a TaskView window; a null parameter or any other window
        /// type disables it.
        /// </summary>
        protected virtual bool CanClose(Clarity.Controls.Torritix_Window window)
        {
            return (window is TaskView);
        }

        public virtual System.Windows.Input.ICommand ExportCommand
        {
            get
            {
                if (_exportCmd == null)
                {
                    _exportCmd = new DelegateCommand<Clarity.Controls.Torritix_Window>(DoExport, CanExport);
                }

                return _exportCmd;
            }
        }

        protected virtual void DoExport(Clarity.Controls.Torritix_Window owner)
        {
            // A missing owner returns before the window is shaded, so the later ShadeUp call is
            // never left unpaired.
            if (owner == null)
            {
                return;
            }

            // The owner stays shaded while the modal Save dialog is open. It is unshaded at the
            // end whether the user saves, cancels, or an export error is reported.
            owner.ShadeDown();

            // preserve current directory
            string savedCurrentDirectory = Environment.CurrentDirectory;

            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Title = App.LoadResource<string>("localTaskExportDialogTitle");
            saveFileDialog.DefaultExt = App.LoadResource<string>("localExportDefaultExt");
            saveFileDialog.Filter = App.LoadResource<string>("localExportDefaultFileFilter");
            saveFileDialog.FilterIndex = 0;
            saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            saveFileDialog.CheckPathExists = true;
            saveFileDialog.OverwritePrompt = true;

            // Set the default file name using the task description stripped of invalid path character
            string filename = this.Schedule.TaskDescription.Trim();
            // Each character that is invalid in a file name is removed from the description. For
            // example, "Reboot lab/1" becomes "Reboot lab1" as the suggested file name.
            Path.GetInvalidFileNameChars().ToList().ForEach(ch => filename = filename.Replace(ch.ToString(), String.Empty));
            saveFileDialog.FileName = filename;

            List<ExportSection> exportList = null;

            if (saveFileDialog.ShowDialog(owner) == true)
            {
                Export export = new Export();

                // The two nested handlers report different error codes: GUI-TWVM1 when collecting
                // the summary data fails, and GUI-TWVM2 when writing the file fails. Because both
                // errors are caught here, the directory restore and ShadeUp below still run.
                try
                {
                    exportList = this.GetSummaryExportData();

                    try
                    {
                        export.SaveSpreadsheetFile(saveFileDialog.FileName, exportList);
                    }
                    catch (Exception exc)
                    {
                        MainViewModel.ApplicationError(exc, "GUI-TWVM2", ApplicationErrorType.Error, true);
                    }
                }
                catch (Exception exc)
                {
                    MainViewModel.ApplicationError(exc, "GUI-TWVM1", ApplicationErrorType.Error, true);
                }
            }

            // restore original current directory because the Save As dialog box changes the current directory.
            Environment.CurrentDirectory = savedCurrentDirectory;
            owner.ShadeUp();
        }

        protected virtual bool CanExport(Clarity.Controls.Torritix_Window owner)
        {
            return true;
        }

        /// <summary>
        /// Supplies the sections written to the spreadsheet on export. It is called only after the
        /// user confirms a file name.
        /// </summary>
        protected abstract List<ExportSection> GetSummaryExportData();

        /// <summary>
        /// Initialize resets this message to empty and its type to Information. Only the message
        /// itself can be set from outside the class.
        /// </summary>
        public string ExportMessage
        {
            get { return _exportMessage; }
            set
            {
                _exportMessage = value;
                RaisePropertyChanged(() => ExportMessage);
            }
        }

        public MessageBoxImage ExportMessageType
        {
            get { return _exportMessageType; }
            private set
            {
                _exportMessageType = value;
                RaisePropertyChanged(() => ExportMessageType);
            }
        }

        /// <summary>
        /// ScheduledTime is assigned only for scheduled tasks, so for run-now tasks the task keeps
        /// whatever value it already had. If a scheduled task has no RunAtDateTime, the current
        /// time is used instead.
        /// </summary>
        protected void SetupTaskFromViewModel(Defs.Task task)
        {
            task.TaskID = this.ID;
            task.Description = this.Schedule.TaskDescription;

            task.RunNow = this.Schedule.RunNow;
            if (!this.Schedule.RunNow)
            {
                if (Schedule.RunAtDateTime != null)
                {
                    task.ScheduledTime = this.Schedule.RunAtDateTime.Value;
                }
                else
                {
                    task.ScheduledTime = System.DateTime.Now;
                }
            }

            task.Clients = ClientSystemsToClients(Clients.SelectedList);
            // With exactly one client, its network address is shown as the client name. With zero
            // or several clients, the localized "multiple clients" text is used instead.
            task.ClientName = task.Clients.Count == 1 ? task.Clients.First().NetworkAddress : App.LoadResource<string>("localMultipleClients");
        }

        /// <summary>
        /// ID must be set before SetClientSystems runs, because that method uses ID to decide
        /// whether to load results for this task.
        /// </summary>
        protected void SetupViewModelFromTask(Defs.Task task)
        {
            this.ID = task.TaskID;
            SetTaskStatus(task.Status);
            this.ExecutionTime = task.ExecutionTime;
            this.Schedule.TaskDescription = task.Description;
            // A task whose scheduled time is now or already past is reopened as run-now. For
            // example, a task scheduled for yesterday comes back with RunNow true and no RunAt
            // date.
            if (task.RunNow || task.ScheduledTime <= System.DateTime.Now)
            {
                // if task was originally a "run now" or scheduled time is now/past
                // then we want to consider it to "run" again.
                this.Schedule.RunNow = true;
            }
            else
            {
                this.Schedule.RunAtDateTime = task.ScheduledTime;
                this.Schedule.RunAt = true;
            }

            SetClientSystems(task.Clients);
        }

        #endregion

        #region Support Methods

        /// <summary>
        /// Builds one client definition per UI client from its Name, in enumeration order.
        /// Duplicates are kept and an empty input gives an empty list.
        /// </summary>
        protected ICollection<Defs.Client> ClientSystemsToClients(IEnumerable<ClientSystem> uiClients)
       {
          ICollection<Defs.Client> clientList = new List<Defs.Client>();

          foreach (ClientSystem uiClient in uiClients)
          {
             clientList.Add(new Defs.Client(uiClient.Name));
          }

          return clientList;
       }

       /// <summary>
       /// Task clients are matched to available client systems by name. Task clients with no
       /// available match are dropped, and the rest are marked as selected in the task's order.
       /// </summary>
       private void SetClientSystems(ICollection<Defs.Client> taskClients)
       {
           // Matches are searched in a copy of the available list taken at the start of the call.
           List<ClientSystem> clients = new List<ClientSystem>(Clients.AvailableList);

           List<ClientSystem> selectedClients = new List<ClientSystem>();

           foreach (Defs.Client client in taskClients)
           {
               ClientSystem matchingClientSystem = clients.FirstOrDefault(sys => sys.Name == client.NetworkAddress);
               if (matchingClientSystem != null)
               {
                   selectedClients.Add(matchingClientSystem);
               }
           }

           // Results are only looked up for a saved task, meaning a nonzero ID. A new wizard with
           // ID 0 skips this repository call.
           if (this.ID != 0)
           {
               // Update the client systems with results
               List<Defs.TaskResults> results = new List<Defs.TaskResults>(Core.Repository.TaskFacade.GetTaskResults(this.ID));

               foreach (var result in results)
               {
                   // Each result is written onto the selected client system with the same network
                   // address. Results for clients that were not matched above are ignored, and if
                   // a name repeats, the last result wins.
                   ClientSystem resultClientSystem = selectedClients.FirstOrDefault(sys => sys.Name == result.NetworkAddress);

                   if (resultClientSystem != null)
                   {
                       resultClientSystem.Result = result.ResultCode;
                       resultClientSystem.ResultDescription = result.ResultDescription;
                       resultClientSystem.UnavailableBiosSettings = result.ResultUnavailableAttributes;
                   }
               }
           }

           // Selection is applied only after the results are written, so the selected systems
           // already carry their result codes, descriptions and unavailable BIOS settings when
           // they are marked as selected.
           Clients.SetSelected(selectedClients);
	        }

        #endregion

        #region Member Variables

        private TaskWizardType _taskWizardTaskType;
        private int _id = 0;
        private TaskStatusType _status = TaskStatusType.Pending;
        private int? _executionTime = null;
        private ClientsViewModel _clients = null;
        private ScheduleViewModel _schedule = null;
        private TaskWizardStep _selectedTaskStep;
        private bool _isSelectClientsEnabled = false;
        private bool _isScheduleTaskEnabled = false;
        private bool _isSummaryEnabled = false;
        /// <summary>
        /// These command fields stay null until their property is first read. The exceptions are
        /// _nextCmd and _previousCmd, which are set when the step changes or when Initialize runs.
        /// </summary>
        private DelegateCommand _gotoStartCmd = null;
        private DelegateCommand _gotoSelectClientsCmd = null;
        private DelegateCommand _gotoScheduleTaskCmd = null;
        private DelegateCommand _gotoSummaryCmd = null;
        private DelegateCommand _nextCmd = null;
        private DelegateCommand _previousCmd = null;
        private DelegateCommand _finishCmd = null;
        private DelegateCommand<Torritix_Window> _closeCmd = null;
        private DelegateCommand<Torritix_Window> _exportCmd = null;
        private string _exportMessage = string.Empty;
        private MessageBoxImage _exportMessageType = MessageBoxImage.Information;
        #endregion
    }
}
