/*
 * Wizard view model for a task that applies BIOS settings to client systems. Initialize builds one
 * item per non-password attribute from the shared configuration, picking a subclass by input type,
 * and subscribes to each item's selection event. Initialize(ConfigureBIOS) then restores a saved
 * task onto those items. EvalSelections runs after every option change; it enables later wizard
 * steps and rebuilds the sorted list of ticked settings. DoFinish turns the ticked items into a
 * name-to-value map on a ConfigureBIOS task and saves it, and GetSummaryExportData builds the
 * task, settings and client sections for export.
 */
namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    using Torritix.Command.vProOutOfBand.Core;
    using Torritix.Command.vProOutOfBand.Core.Repository;
    using Torritix.Command.vProOutOfBand.Data;
    using Torritix.Command.vProOutOfBand.Data.Tasks;
    using Torritix.Command.vProOutOfBand.GUI.Converters;
    using Torritix.Command.vProOutOfBand.GUI.Data;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    public class BiosSettingsViewModel : TaskWizardViewModel
    {
        #region Properties

        private bool _continueOnError;

        private bool _continueOnSettingUnavailable;

        private bool _rebootClientAfter;

        public BiosSettingsViewModel()
            : base()
        {
            Initialize();
        }

        public override void Initialize()
        {
            base.Initialize();

            // Set this automatically.
            this.TaskWizardTaskType = TaskWizardType.ClientConfigBiosSettings;

            // Items are built only while BiosSettings is null, so later calls, such as the one
            // after a successful finish, keep the existing item objects. If the configuration is
            // null, both lists stay null.
            if (BiosSettings == null)
            {
                var config = MainViewModel.BiosAttributeConfig;
                if (config != null)
                {
                    this.BiosSettings = new List<BiosSettingItemViewModel>();
                    this.SelectedBiosSettings = new ObservableCollection<BiosSettingItemViewModel>();

                    // Filter out the Password category, since BIOS does not expose it
                    // via WMI
                    foreach (BiosAttribute biosAttrib in config.BiosAttributes)
                    {
                        if (biosAttrib.Category != BiosCategoryType.Password)
                        {
                            BiosSettingItemViewModel setting = null;
                            // SingleSelection and Integer get their own item types. Any other
                            // input type uses the base item, which DoFinish maps to its first
                            // possible value.
                            switch (biosAttrib.InputType)
                            {
                                case BiosInputType.SingleSelection:
                                    setting = new BiosSingleSelectionItemViewModel(biosAttrib);
                                    break;

                                case BiosInputType.Integer:
                                    setting = new BiosIntegerItemViewModel(biosAttrib);
                                    break;

                                default:
                                    setting = new BiosSettingItemViewModel(biosAttrib);
                                    break;
                            }

                            // Listen for changes in the settings
                            setting.OnSelectionChanged += new System.EventHandler(this.OnSelectionChanged);

                            this.BiosSettings.Add(setting);
                        }
                    }

                    // Update the dependant variables
                    this.RaisePropertyChanged(() => this.BiosSettings);
                }
            }

            // Runs even when no configuration was found, so the step flags are still set.
            EvalSelections();
        }

        /// <summary>
        /// The parameterless Initialize runs first so the items exist. Then the task's options are
        /// copied, and each stored attribute value is applied to the item with the same attribute
        /// name. Items missing from the task's map are left untouched.
        /// </summary>
        public void Initialize(ConfigureBIOS task)
        {
            this.Initialize();
            this.SetupViewModelFromTask(task);
            // Each of these setters also calls EvalSelections.
            this.ContinueOnError = task.ContinueOnError;
            this.RebootClientAfter = task.Reboot;
            this.ContinueOnSettingUnavailable = task.ContinueOnUnavailableBiosAttribute;

            var biosAttributes = task.SelectedBIOSAttributes;
            foreach (BiosSettingItemViewModel setting in BiosSettings)
            {
                if (biosAttributes.ContainsKey(setting.Setting.Name))
                {
                    setting.ApplySetting = true;
                    if (setting is BiosIntegerItemViewModel)
                    {
                        // An empty stored string keeps the item's current value, which is the
                        // range default from construction. Otherwise the text must be numeric:
                        // Convert.ToInt32 throws a FormatException on input such as 'abc', and
                        // nothing here catches it.
                        int intVal = 0; //Default value

                        //If the value is not setup by the user, the option is disable so
                        // the value is set as default value to prevent READ of a wrong value
                        if (string.IsNullOrEmpty(biosAttributes[setting.Setting.Name]))
                            intVal = (setting as BiosIntegerItemViewModel).IntegerValue;
                        else
                            intVal = System.Convert.ToInt32(biosAttributes[setting.Setting.Name]);

                        (setting as BiosIntegerItemViewModel).IntegerValue = intVal;
                    }
                    else if (setting is BiosSingleSelectionItemViewModel)
                    {
                        var options = setting.Setting.BiosAttributePossibleValues.Value;
                        // The map stores BIOS values while items show display text, so the option
                        // is found by its Bios field. For example, a stored '1' whose option
                        // displays 'Enabled' selects 'Enabled'. If nothing matches, the item is
                        // unticked.
                        var foundVal = options.Find(val => val.Bios == biosAttributes[setting.Setting.Name]);
                        if (foundVal == null)
                        {
                            setting.ApplySetting = false;
                        }
                        else
                        {
                            setting.SelectedValue = foundVal.Display;
                        }
                    }
                }
            }

            // Rebuilds SelectedBiosSettings and the step flags from the restored ticks.
            this.EvalSelections();
        }

        public List<BiosSettingItemViewModel> BiosSettings { get; private set; }

        public ObservableCollection<BiosSettingItemViewModel> SelectedBiosSettings { get; private set; }

        public bool ContinueOnError
        {
            get
            {
                return _continueOnError;
            }
            set
            {
                _continueOnError = value;

                // Update the dependant variables
                this.RaisePropertyChanged(() => this.ContinueOnError);

                this.EvalSelections();
            }
        }

        public bool ContinueOnSettingUnavailable
        {
            get
            {
                return _continueOnSettingUnavailable;
            }
            set
            {
                _continueOnSettingUnavailable = value;

                // Update the dependant variables
                this.RaisePropertyChanged(() => this.ContinueOnSettingUnavailable);

                this.EvalSelections();
            }
            
        }

        public bool RebootClientAfter
        {
            get
            {
                return _rebootClientAfter;
            }
            set
            {
                _rebootClientAfter = value;

                // Update the dependant variables
                this.RaisePropertyChanged(() => this.RebootClientAfter);

                this.EvalSelections();
            }
        }

        #endregion Properties

        /// <summary>
        /// Enables client selection once any setting is ticked, and scheduling once any client is
        /// selected. The summary is enabled once a description exists and the task either runs now
        /// or runs at a time later than the present.
        /// </summary>
        protected override void EvalSelections()
        {
            this.IsSelectClientsEnabled =
                (BiosSettings != null && BiosSettings.Any(setting => setting.ApplySetting));

            this.IsScheduleTaskEnabled = Clients.SelectedList.Count > 0;

            this.IsSummaryEnabled =
                (!string.IsNullOrEmpty(this.Schedule.TaskDescription) &&
                ((this.Schedule.RunNow) || (this.Schedule.RunAt && this.Schedule.RunAtDateTime != null && this.Schedule.RunAtDateTime > System.DateTime.Now)));

            if (this.SelectedBiosSettings != null)
            {
                // The list is rebuilt rather than patched: it is cleared, refilled with the ticked
                // items and ordered by Name with culture-sensitive string.Compare. For example,
                // 'Boot Order' comes before 'Wake on LAN'.
                this.SelectedBiosSettings.Clear();

                var selected = BiosSettings.FindAll(setting => setting.ApplySetting);
                selected.Sort((lower, higher) => string.Compare(lower.Name, higher.Name));

                selected.ForEach(setting => this.SelectedBiosSettings.Add(setting));
            }
        }

        /// <summary>
        /// Any exception thrown while building or saving the task is reported through
        /// MainViewModel.ApplicationError with the code 'GUI-CC-BSVM1' instead of propagating.
        /// </summary>
        protected override void DoFinish()
        {
            try
            {
                var task = new Torritix.Command.vProOutOfBand.Data.Tasks.ConfigureBIOS();
                SetupTaskFromViewModel(task);
                task.ContinueOnError = this.ContinueOnError;
                task.ContinueOnUnavailableBiosAttribute = this.ContinueOnSettingUnavailable;
                task.Reboot = this.RebootClientAfter;

                // Merge the updates into the current settings
                foreach (BiosSettingItemViewModel setting in SelectedBiosSettings)
                {
                    if (setting is BiosSingleSelectionItemViewModel)
                    {
                        var options = setting.Setting.BiosAttributePossibleValues.Value;
                        // Maps the chosen display text back to its BIOS value. If no option
                        // matches, selVal is null and the exception that follows is reported by
                        // the catch below.
                        var selVal = options.Find(val => val.Display == setting.SelectedValue);
                        task.SelectedBIOSAttributes.Add(setting.Setting.Name, selVal.Bios);
                    }
                    else if (setting is BiosIntegerItemViewModel)
                    {
                        // Integer values are stored as their decimal text, so 15 becomes '15'.
                        task.SelectedBIOSAttributes.Add(setting.Setting.Name, (setting as BiosIntegerItemViewModel).IntegerValue.ToString());
                    }

                    // Settings of any other input type use their first possible value
                    else if (setting is BiosSettingItemViewModel)
                    {
                        // Value[0] needs at least one possible value; otherwise the indexer throws
                        // and the catch reports it.
                        var value = setting.Setting.BiosAttributePossibleValues.Value[0];
                        task.SelectedBIOSAttributes.Add(setting.Setting.Name, value.Bios);
                    }
                    else
                    {
                        task.SelectedBIOSAttributes.Add(setting.Setting.Name, (setting.SelectedValue == null ? string.Empty : setting.SelectedValue));
                    }
                }

                // Setup the event type
                TaskEventType eventType = (this.ID == 0) ? TaskEventType.Created : TaskEventType.Updated;
                
                // Save wizard settings to the database
                ID = TaskFacade.CreateTask(task);

                // Report success
                if (ID != 0)
                {
                    // eventType was taken from ID before CreateTask replaced it. An edited task,
                    // one with a non-zero ID, is therefore announced as Updated and a new one as
                    // Created. A returned ID of 0 counts as failure.
                    MainViewModel.TaskEvent(this, ID, eventType);
                    MainViewModel.NavigationRequest(this, NavigationItemType.TaskQueue);

                    // Reset all the settings (and the wizard) in case they start the wizard again
                    this.Initialize();
                }
                else
                {
                    throw new System.ApplicationException("Task creation for BIOS Settings failed.");
                }
            }
            catch (System.Exception exc)
            {
                MainViewModel.ApplicationError(exc, "GUI-CC-BSVM1");
            }
        }

        /// <summary>
        /// Builds three sections in order: task details as name/value rows, the ticked BIOS
        /// settings with the Name and Selected Value columns, and the selected clients with column
        /// names read from resources.
        /// </summary>
        protected override List<ExportSection> GetSummaryExportData()
        {
            List<ExportSection> result = null;

            result = new List<ExportSection>();

            // One converter instance turns each boolean option into the localized 'localYes' or
            // 'localNo' text for the rows below.
            var boolToResourceStringConverter = new BooleanToResourceStringConverter()
            {
                ResourceIdTrueResult = "localYes",
                ResourceIdFalseResult = "localNo"
            };

            var taskSection = new ExportSection();
            // LoadResource throws on a missing key, so every key used here must exist in the
            // merged string dictionaries.
            taskSection.Name = App.LoadResource<string>("localTaskDetails");

            List<TaskDetailItem> details = new List<TaskDetailItem>();
            TaskDetailItem item = new TaskDetailItem();

            // Export Header 'Task Category' and Value 'Client Configuration'
            item.Name = App.LoadResource<string>("localCategoryHeader");
            // This overload has no resultOnError, so a converter failure propagates out of this
            // method.
            item.Value = App.GetConverterValue<TaskWizardTypeToTaskCategoryStringConverter, string, TaskWizardType>(this.TaskWizardTaskType, null);
            details.Add(item);

            // Export Header 'Task Type' and Value 'BIOS Settings'
            item = new TaskDetailItem();
            item.Name = App.LoadResource<string>("localTaskHeader");
            item.Value = App.GetConverterValue<TaskWizardTypeToTaskTypeStringConverter, string, TaskWizardType>(this.TaskWizardTaskType, null);
            details.Add(item);

            item = new TaskDetailItem();
            item.Name = App.LoadResource<string>("localContinueUnavailableSetting");
            item.Value = App.GetConverterValue<string, bool>(boolToResourceStringConverter, ContinueOnSettingUnavailable);
            details.Add(item);

            item = new TaskDetailItem();
            item.Name = App.LoadResource<string>("localContinueOnError");
            item.Value = App.GetConverterValue<string, bool>(boolToResourceStringConverter, ContinueOnError);
            details.Add(item);

            item = new TaskDetailItem();
            item.Name = App.LoadResource<string>("localRebootClientAfterApply");
            item.Value = App.GetConverterValue<string, bool>(boolToResourceStringConverter, RebootClientAfter);
            details.Add(item);

            item = new TaskDetailItem();
            item.Name = App.LoadResource<string>("localDescriptionHeader");
            item.Value = this.Schedule.TaskDescription;
            details.Add(item);

            item = new TaskDetailItem();
            item.Name = App.LoadResource<string>("localSchedule");
            item.Value = App.GetConverterValue<ScheduleToSummaryConverter, string, ScheduleViewModel>(this.Schedule, null);
            details.Add(item);

            taskSection.Data = details.ToDataTable(TaskDetailItem.ExportColumnSpec);
            taskSection.Options = Core.ExportOptions.None;
            result.Add(taskSection);

            var settingsSection = new ExportSection();
            settingsSection.Name = App.LoadResource<string>("localBiosSettings");
            settingsSection.Data = SelectedBiosSettings.ToDataTable(BiosSettingItemViewModel.ExportColumnSpec);
            result.Add(settingsSection);

            var clientsSection = new ExportSection();
            clientsSection.Name = App.LoadResource<string>("localClientDetails");
            clientsSection.Data = Clients.SelectedList.ToDataTable(ClientSystem.ExportColumnSpec, Data.ClientSystem.ExportConverters, ToDataTableOptions.LoadColumnNameFromResource);
            clientsSection.Options = ExportOptions.EnsureWidthFit;
            result.Add(clientsSection);

            return result;
        }
    }
}
