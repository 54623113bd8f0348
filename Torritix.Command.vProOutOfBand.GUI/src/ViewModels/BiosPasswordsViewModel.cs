/*
 * Drives the BIOS password task wizard, in which the user clears passwords, sets a new
 * administrator or system password, or sets password length limits, then picks clients and a
 * schedule. The Task property selects the mode, and its setter resets that mode's fields through
 * the Initialize*Values helpers. Nearly every property setter ends in EvalSelections, which
 * enables or disables the later wizard steps from the current state.
 * Initialize(ConfigureBIOSPassword) loads an existing task into the same properties for editing.
 * DoFinish turns the properties back into a ConfigureBIOSPassword and submits it through
 * TaskFacade, and GetSummaryExportData renders the same state as exportable tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using Torritix.Command.vProOutOfBand.GUI.Converters;
using Torritix.Command.vProOutOfBand.Core;
using Torritix.Command.vProOutOfBand.Core.Repository;
using Torritix.Command.vProOutOfBand.Data.Tasks;

namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    /// <summary>
    /// Members used here but not declared, such as Clients, Schedule, ID and the step-enabling
    /// flags, come from TaskWizardViewModel.
    /// </summary>
    public class BiosPasswordsViewModel : TaskWizardViewModel
    {
        #region Constructor
        public BiosPasswordsViewModel()
        {
            Initialize();
        }
        #endregion

        #region Initialize
        /// <summary>
        /// Resets the wizard to a blank state: the base wizard data first, then every mode's
        /// fields, so a later mode switch starts from defaults.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // TaskWizardTaskType also feeds the category and task rows of the summary export.
            TaskWizardTaskType = TaskWizardType.ClientConfigBiosPasswords;
            // Null skips the mode switch in the Task setter, so this assignment touches no mode's
            // fields.
            Task = null;

            // Each of these helpers also resets ContinueOnError and RebootClientAfter to true and
            // editable.
            InitializeClearValues();
            InitializePasswordValues();
            InitializeLengthValues();

            EvalSelections();
        }

        /// <summary>
        /// Loads a saved task for editing. The order matters: setting Task resets that mode's
        /// fields and the run options, so the task's values are copied only after Task is set.
        /// </summary>
        public void Initialize(ConfigureBIOSPassword task)
        {
            Initialize();
            SetupViewModelFromTask(task);
            // Only one mode is loaded, checked in this order: any clear flag, then any length
            // flag, then a non-empty admin password, then a non-empty system password. A task that
            // matches none of these leaves Task null.
            if (task.AdminPasswordClear || task.SystemPasswordClear)
            {
                Task = BiosPasswordTaskType.ClearPassword;
                // ClearAdminPassword is set before ClearSystemPassword, so the saved system flag
                // wins over the value the admin setter forces.
                ClearAdminPassword = task.AdminPasswordClear;
                ClearSystemPassword = task.SystemPasswordClear;
            }
            else if (task.AdminPasswordLengthSet || task.SystemPasswordLengthSet)
            {
                Task = BiosPasswordTaskType.SetLength;
                SetAdminLength = task.AdminPasswordLengthSet;
                AdminMaxLength = task.AdminPasswordMax;
                AdminMinLength = task.AdminPasswordMin;
                SetSystemLength = task.SystemPasswordLengthSet;
                SystemMaxLength = task.SystemPasswordMax;
                SystemMinLength = task.SystemPasswordMin;
            }
            else if (!string.IsNullOrEmpty(task.AdminPassword))
            {
                Task = BiosPasswordTaskType.SetPassword;
                SetPassword = PasswordType.Administrator;
                // NewPasswordConfirmation stays empty, so EvalSelections keeps client selection
                // disabled until the password is typed again.
                NewPassword = task.AdminPassword;
            }
            else if (!string.IsNullOrEmpty(task.SystemPassword))
            {
                Task = BiosPasswordTaskType.SetPassword;
                SetPassword = PasswordType.System;
                NewPassword = task.SystemPassword;
            }
            // Restored last because setting Task and the password type above resets or forces
            // these options.
            ContinueOnError = task.ContinueOnError;
            RebootClientAfter = task.Reboot;

            EvalSelections();
        }

        /// <summary>
        /// Resets the clear mode. ClearAdminPassword is set first because its false branch restores
        /// the remembered system flag, and setting ClearSystemPassword afterwards makes the result
        /// false in every case.
        /// </summary>
        private void InitializeClearValues()
        {
            PasswordMessage = string.Empty;
            ClearAdminPassword = false;
            ClearAdminPasswordIsEditable = true;
            ClearSystemPassword = false;
            ClearSystemPasswordIsEditable = true;
            InitializeOptionValues();
        }

        private void InitializePasswordValues()
        {
            PasswordMessage = string.Empty;
            // Setting SetPassword to null also makes RebootClientAfter editable again through its
            // setter.
            SetPassword = null;
            NewPassword = string.Empty;
            NewPasswordConfirmation = string.Empty;
            InitializeOptionValues();
        }

        private void InitializeLengthValues()
        {
            PasswordMessage = string.Empty;
            SetAdminLength = false;
            SetSystemLength = false;
            // Without BIOS attribute configuration, the option lists and length values keep what
            // they held before. On a new instance that means null lists and the field defaults 4
            // and 32.
            if (null != MainViewModel.BiosAttributeConfig)
            {
                foreach (BiosAttribute biosAttrib in MainViewModel.BiosAttributeConfig.BiosAttributes)
                {
                    // Only password-category attributes with these exact names feed the four
                    // option lists, and other names are ignored.
                    if (BiosCategoryType.Password == biosAttrib.Category)
                    {
                        switch (biosAttrib.Name)
                        {
                            case "Admin Password Min":
                                // Each options setter also selects a default. Min lists select
                                // their first entry and max lists their last, so a range of 4 to
                                // 32 starts at min 4 and max 32.
                                AdminMinLengthOptions = BuildOptionsList(biosAttrib.ValueRange.Min, biosAttrib.ValueRange.Max);
                                break;
                            case "Admin Password Max":
                                AdminMaxLengthOptions = BuildOptionsList(biosAttrib.ValueRange.Min, biosAttrib.ValueRange.Max);
                                break;
                            case "System Password Min":
                                SystemMinLengthOptions = BuildOptionsList(biosAttrib.ValueRange.Min, biosAttrib.ValueRange.Max);
                                break;
                            case "System Password Max":
                                SystemMaxLengthOptions = BuildOptionsList(biosAttrib.ValueRange.Min, biosAttrib.ValueRange.Max);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            InitializeOptionValues();
        }

        /// <summary>
        /// Builds an inclusive range: min 4 and max 6 give 4, 5, 6, while a min above max gives an
        /// empty list.
        /// </summary>
        private List<int> BuildOptionsList(int min, int max)
        {
            List<int> list = new List<int>();
            for (int i = min; i <= max; i++)
            {
                list.Add(i);
            }
            return list;
        }

        /// <summary>
        /// Shared tail of every Initialize*Values helper, which sets both run options to on and
        /// unlocked. The Task setter and SetPassword may lock reboot afterwards.
        /// </summary>
        private void InitializeOptionValues()
        {
            ContinueOnError = true;
            ContinueOnErrorIsEditable = true;
            RebootClientAfter = true;
            RebootClientAfterIsEditable = true;
        }
        #endregion

        #region Properties
        private BiosPasswordTaskType? _task = null;
        /// <summary>
        /// Selecting a mode discards that mode's earlier entries by running its Initialize*Values
        /// helper. That helper unlocks RebootClientAfter, so the editability line after it decides
        /// the final state. Reboot stays on and locked for clearing and setting passwords, and only
        /// the length mode leaves it editable. The other modes' values are not reset here.
        /// </summary>
        public BiosPasswordTaskType? Task
        {
            get { return _task; }
            set
            {
                _task = value;
                RaisePropertyChanged(() => Task);
                if (_task.HasValue)
                {
                    switch (_task.Value)
                    {
                        case BiosPasswordTaskType.ClearPassword:
                            InitializeClearValues();
                            RebootClientAfterIsEditable = false;
                            break;
                        case BiosPasswordTaskType.SetLength:
                            InitializeLengthValues();
                            RebootClientAfterIsEditable = true;
                            break;
                        case BiosPasswordTaskType.SetPassword:
                            InitializePasswordValues();
                            RebootClientAfterIsEditable = false;
                            break;
                        default:
                            break;
                    }
                }
                // Runs even when Task is null, so clearing the mode still refreshes the step
                // flags.
                EvalSelections();
            }
        }

        private List<BiosPasswordTaskType> _taskOptions = null;
        /// <summary>
        /// Built once on first read and then reused, with the modes in a fixed order.
        /// </summary>
        public List<BiosPasswordTaskType> TaskOptions
        {
            get
            {
                if (null == _taskOptions)
                {
                    _taskOptions = new List<BiosPasswordTaskType>();
                    _taskOptions.Add(BiosPasswordTaskType.ClearPassword);
                    _taskOptions.Add(BiosPasswordTaskType.SetPassword);
                    _taskOptions.Add(BiosPasswordTaskType.SetLength);
                }
                return _taskOptions;
            }
        }

        private string _pwdMessage = null;
        /// <summary>
        /// A non-empty message blocks client selection in every mode through EvalSelections. Only
        /// ValidateNewPassword and the Initialize*Values helpers write it.
        /// </summary>
        public string PasswordMessage
        {
            get { return _pwdMessage; }
            private set
            {
                _pwdMessage = value;
                RaisePropertyChanged(() => PasswordMessage);
            }
        }

        private bool _clearAdminPassword = false;
        /// <summary>
        /// Clearing the admin password forces the system password clear too and locks that choice,
        /// remembering the earlier system setting in _clearSystemPasswordLast. Unchecking restores
        /// it: with system off, checking admin turns system on and locked, and unchecking admin
        /// turns it back off and unlocked.
        /// </summary>
        public bool ClearAdminPassword
        {
            get { return _clearAdminPassword; }
            set
            {
                _clearAdminPassword = value;
                RaisePropertyChanged(() => ClearAdminPassword);
                if (value)
                {
                    _clearSystemPasswordLast = ClearSystemPassword;
                    ClearSystemPassword = true;
                    ClearSystemPasswordIsEditable = false;
                }
                else
                {
                    ClearSystemPasswordIsEditable = true;
                    ClearSystemPassword = _clearSystemPasswordLast;
                }
                EvalSelections();
            }
        }

        bool _clearAdminPasswordIsEditable = true;
        public bool ClearAdminPasswordIsEditable
        {
            get { return _clearAdminPasswordIsEditable; }
            set
            {
                _clearAdminPasswordIsEditable = value;
                RaisePropertyChanged(() => ClearAdminPasswordIsEditable);
            }
        }

        /// <summary>
        /// Holds the system clear flag as it was before the admin flag forced it on. It is read
        /// only when the admin flag is turned off.
        /// </summary>
        private bool _clearSystemPasswordLast = false;
        private bool _clearSystemPassword = false;
        public bool ClearSystemPassword
        {
            get { return _clearSystemPassword; }
            set
            {
                _clearSystemPassword = value;
                RaisePropertyChanged(() => ClearSystemPassword);
                EvalSelections();
            }
        }

        bool _clearSystemPasswordIsEditable = true;
        public bool ClearSystemPasswordIsEditable
        {
            get { return _clearSystemPasswordIsEditable; }
            set
            {
                _clearSystemPasswordIsEditable = value;
                RaisePropertyChanged(() => ClearSystemPasswordIsEditable);
            }
        }

        private PasswordType? _setPassword = null;
        /// <summary>
        /// Choosing a password type forces a reboot and locks that option. Clearing the choice
        /// unlocks it but keeps the current reboot value.
        /// </summary>
        public PasswordType? SetPassword
        {
            get { return _setPassword; }
            set
            {
                _setPassword = value;
                if (_setPassword.HasValue)
                {
                    RebootClientAfter = true;
                    RebootClientAfterIsEditable = false;
                }
                else
                {
                    RebootClientAfterIsEditable = true;
                }
                RaisePropertyChanged(() => SetPassword);
                EvalSelections();
            }
        }

        private string _newPwd = null;
        public string NewPassword
        {
            get { return _newPwd; }
            set
            {
                _newPwd = value;
                RaisePropertyChanged(() => NewPassword);
                // Validation runs before EvalSelections so the step gating sees the updated
                // PasswordMessage.
                ValidateNewPassword();
                EvalSelections();
            }
        }

        private string _newPwdConfirm = null;
        public string NewPasswordConfirmation
        {
            get { return _newPwdConfirm; }
            set
            {
                _newPwdConfirm = value;
                RaisePropertyChanged(() => NewPasswordConfirmation);
                // Same order as in NewPassword: the confirmation is validated before the steps are
                // reevaluated.
                ValidateNewPassword();
                EvalSelections();
            }
        }

        /// <summary>
        /// Reports a mismatch only when both fields have text and differ under an ordinal,
        /// case-sensitive comparison. While either field is empty the message is cleared, so a
        /// half-typed pair shows no error.
        /// </summary>
        private void ValidateNewPassword()
        {
            if (!string.IsNullOrEmpty(NewPasswordConfirmation) && !string.IsNullOrEmpty(NewPassword))
            {
                if (NewPassword.Equals(NewPasswordConfirmation))
                {
                    PasswordMessage = string.Empty;
                }
                else
                {
                    PasswordMessage = App.LoadResource<string>("localPasswordConfirmationFailed");
                }
            }
            else
            {
                PasswordMessage = string.Empty;
            }
        }

        private bool _setAdminLength = false;
        public bool SetAdminLength
        {
            get { return _setAdminLength; }
            set
            {
                _setAdminLength = value;
                RaisePropertyChanged(() => SetAdminLength);
                EvalSelections();
            }
        }

        private bool _setSystemLength = false;
        public bool SetSystemLength
        {
            get { return _setSystemLength; }
            set
            {
                _setSystemLength = value;
                RaisePropertyChanged(() => SetSystemLength);
                EvalSelections();
            }
        }

        /// <summary>
        /// Replacing the list also resets the selected minimum to its first entry, so the list
        /// needs at least one value.
        /// </summary>
        private List<int> _sysMinLengthOptions = null;
        public List<int> SystemMinLengthOptions
        {
            get { return _sysMinLengthOptions; }
            private set
            {
                _sysMinLengthOptions = value;
                RaisePropertyChanged(() => SystemMinLengthOptions);
                SystemMinLength = _sysMinLengthOptions[0];
            }
        }

        /// <summary>
        /// Replacing the list resets the selected maximum to its last entry, which is the largest
        /// value from BuildOptionsList.
        /// </summary>
        private List<int> _sysMaxLengthOptions = null;
        public List<int> SystemMaxLengthOptions
        {
            get { return _sysMaxLengthOptions; }
            private set
            {
                _sysMaxLengthOptions = value;
                RaisePropertyChanged(() => SystemMaxLengthOptions);
                SystemMaxLength = _sysMaxLengthOptions[_sysMaxLengthOptions.Count - 1];
            }
        }

        private List<int> _admMinLengthOptions = null;
        public List<int> AdminMinLengthOptions
        {
            get { return _admMinLengthOptions; }
            private set
            {
                _admMinLengthOptions = value;
                RaisePropertyChanged(() => AdminMinLengthOptions);
                AdminMinLength = _admMinLengthOptions[0];
            }
        }

        private List<int> _admMaxLengthOptions = null;
        public List<int> AdminMaxLengthOptions
        {
            get { return _admMaxLengthOptions; }
            private set
            {
                _admMaxLengthOptions = value;
                RaisePropertyChanged(() => AdminMaxLengthOptions);
                AdminMaxLength = _admMaxLengthOptions[_admMaxLengthOptions.Count - 1];
            }
        }

        /// <summary>
        /// The field defaults of 4 and 32 apply only until the option lists from BIOS attributes
        /// are loaded.
        /// </summary>
        private int _minAdminLength = 4;
        public int AdminMinLength
        {
            get { return _minAdminLength; }
            set
            {
                _minAdminLength = value;
                RaisePropertyChanged(() => AdminMinLength);
                EvalSelections();
            }
        }

        private int _maxAdminLength = 32;
        public int AdminMaxLength
        {
            get { return _maxAdminLength; }
            set
            {
                _maxAdminLength = value;
                RaisePropertyChanged(() => AdminMaxLength);
                EvalSelections();
            }
        }

        private int _minSystemLength = 4;
        public int SystemMinLength
        {
            get { return _minSystemLength; }
            set
            {
                _minSystemLength = value;
                RaisePropertyChanged(() => SystemMinLength);
                EvalSelections();
            }
        }

        private int _maxSystemLength = 32;

        public int SystemMaxLength
        {
            get { return _maxSystemLength; }
            set
            {
                _maxSystemLength = value;
                RaisePropertyChanged(() => SystemMaxLength);
                EvalSelections();
            }
        }

        /// <summary>
        /// The field starts false, but InitializeOptionValues sets it to true during construction.
        /// </summary>
        private bool _continueOnError = false;
        public bool ContinueOnError
        {
            get { return _continueOnError; }
            set
            {
                _continueOnError = value;
                RaisePropertyChanged(() => ContinueOnError);
                EvalSelections();
            }
        }

        private bool _continueOnErrorIsEditable = false;
        public bool ContinueOnErrorIsEditable
        {
            get { return _continueOnErrorIsEditable; }
            set
            {
                _continueOnErrorIsEditable = value;
                RaisePropertyChanged(() => ContinueOnErrorIsEditable);
            }
        }

        private bool _rebootClientAfter = false;
        public bool RebootClientAfter
        {
            get { return _rebootClientAfter; }
            set
            {
                _rebootClientAfter = value;
                RaisePropertyChanged(() => RebootClientAfter);
                EvalSelections();
            }
        }

        private bool _rebootClientAfterIsEditable = false;
        public bool RebootClientAfterIsEditable
        {
            get { return _rebootClientAfterIsEditable; }
            set
            {
                _rebootClientAfterIsEditable = value;
                RaisePropertyChanged(() => RebootClientAfterIsEditable);
            }
        }
        #endregion

        /// <summary>
        /// Recomputes which wizard steps are enabled. Client selection depends on the mode:
        /// clearing needs at least one clear flag, the length mode needs at least one length flag,
        /// and setting a password needs a type plus a non-blank password and confirmation. All
        /// three modes also need an empty PasswordMessage. Scheduling then depends only on clients
        /// being selected.
        /// </summary>
        protected override void EvalSelections()
        {
            if (Task.HasValue)
            {
                switch (Task.Value)
                {
                    case BiosPasswordTaskType.ClearPassword:
                        IsSelectClientsEnabled = ((ClearAdminPassword || ClearSystemPassword) && string.IsNullOrEmpty(PasswordMessage));
                        break;
                    case BiosPasswordTaskType.SetLength:
                        IsSelectClientsEnabled = ((SetAdminLength || SetSystemLength) && string.IsNullOrEmpty(PasswordMessage));
                        break;
                    case BiosPasswordTaskType.SetPassword:
                        // Trim makes whitespace-only entries count as empty, so a password made
                        // only of spaces never enables client selection.
                        IsSelectClientsEnabled = (SetPassword.HasValue && NewPassword.Trim().Length > 0 && NewPasswordConfirmation.Trim().Length > 0 && string.IsNullOrEmpty(PasswordMessage));
                        break;
                    default:
                        break;
                }
            }
            else
            {
                IsScheduleTaskEnabled = false;
            }
            IsScheduleTaskEnabled = (Clients.SelectedList.Count > 0);
            // The summary needs a description plus either run now or a run-at time later than
            // DateTime.Now at the moment of evaluation, so a time that has already passed keeps it
            // disabled.
            IsSummaryEnabled = (!string.IsNullOrEmpty(Schedule.TaskDescription) && (Schedule.RunNow || (Schedule.RunAt && Schedule.RunAtDateTime.HasValue && Schedule.RunAtDateTime.Value > DateTime.Now)));

        }

        /// <summary>
        /// Builds a ConfigureBIOSPassword from the shared wizard data and this mode's fields, then
        /// submits it. A zero ID from TaskFacade is thrown as a failure and reported with every
        /// other exception through ApplicationError. On success the task event is raised, the view
        /// moves to the task queue, and the wizard is reset for the next task.
        /// </summary>
        protected override void DoFinish()
        {
            try
            {
                ConfigureBIOSPassword task = new ConfigureBIOSPassword();
                SetupTaskFromViewModel(task);
                task.ContinueOnError = ContinueOnError;
                task.Reboot = RebootClientAfter;

                switch (Task.Value)
                {
                    case BiosPasswordTaskType.ClearPassword:
                        // Only one clear flag is written to the task. When the admin password is
                        // chosen, which also forces the system flag on in this view model, only
                        // AdminPasswordClear is set.
                        if (ClearAdminPassword)
                        {
                            task.AdminPasswordClear = true;
                        }
                        else if(ClearSystemPassword)
                        {
                            task.SystemPasswordClear = true;
                        }
                        break;
                    case BiosPasswordTaskType.SetLength:
                        // Both length blocks can apply at once. A disabled block leaves that
                        // password's length fields untouched on the new task.
                        if (SetAdminLength)
                        {
                            task.AdminPasswordLengthSet = true;
                            task.AdminPasswordMax = AdminMaxLength;
                            task.AdminPasswordMin = AdminMinLength;
                        }
                        if (SetSystemLength)
                        {
                            task.SystemPasswordLengthSet = true;
                            task.SystemPasswordMax = SystemMaxLength;
                            task.SystemPasswordMin = SystemMinLength;
                        }
                        break;
                    case BiosPasswordTaskType.SetPassword:
                        if (SetPassword == PasswordType.Administrator)
                        {
                            task.AdminPassword = NewPassword;
                            task.AdminPasswordSet = true;
                        }
                        else if (SetPassword == PasswordType.System)
                        {
                            task.SystemPassword = NewPassword;
                            task.SystemPasswordSet = true;
                        }
                        break;
                }
                // Read before CreateTask replaces ID: a non-zero ID means an existing task was
                // being edited, so the event is Updated rather than Created.
                TaskEventType taskEventType = (0 != ID) ? TaskEventType.Updated : TaskEventType.Created;
                ID = TaskFacade.CreateTask(task);
                if (0 != ID)
                {
                    MainViewModel.TaskEvent(this, ID, taskEventType);

                    MainViewModel.NavigationRequest(this, NavigationItemType.TaskQueue);

                    Initialize();
                }
                else
                {
                    throw new ApplicationException("Task creation for BIOS Password failed.");
                }
            }
            catch (Exception e)
            {
                MainViewModel.ApplicationError(e, "GUI-CC-BPVM1", ApplicationErrorType.Error, true);
            }
        }

        /// <summary>
        /// Produces two export sections: task details as name/value rows, then the selected
        /// clients. Rows appear in a fixed order, with mode-specific rows between the task type and
        /// the run options. Length rows appear only for a password whose length limits are enabled.
        /// </summary>
        protected override List<ExportSection> GetSummaryExportData()
        {
            List<ExportSection> exportData = null;

            exportData = new List<ExportSection>();
            // Renders each boolean flag row below as localized yes or no text.
            BooleanToResourceStringConverter bTox = new BooleanToResourceStringConverter() { ResourceIdTrueResult = "localYes", ResourceIdFalseResult = "localNo" };

            ExportSection s = new ExportSection();
            s.Name = App.LoadResource<string>("localTaskDetails");
            var details = new List<TaskDetailItem>();
            
            // Task Information
            TaskDetailItem detail = new TaskDetailItem();
            detail.Name = App.LoadResource<string>("localCategoryHeader");
            detail.Value = App.GetConverterValue<TaskWizardTypeToTaskCategoryStringConverter, string, TaskWizardType>(TaskWizardTaskType);
            details.Add(detail);

            detail = new TaskDetailItem();
            detail.Name = App.LoadResource<string>("localTaskHeader");
            detail.Value = App.GetConverterValue<TaskWizardTypeToTaskTypeStringConverter, string, TaskWizardType>(TaskWizardTaskType);
            details.Add(detail);

            detail = new TaskDetailItem();
            detail.Name = App.LoadResource<string>("localBiosPasswordsTask2");
            // The switch below reads Task.Value, so a mode must be selected before exporting.
            detail.Value = App.GetConverterValue<BiosPasswordTaskTypeToStringConverter, string, BiosPasswordTaskType?>(Task);
            details.Add(detail);

            switch (Task.Value)
            {
                case BiosPasswordTaskType.ClearPassword:
                    detail = new TaskDetailItem();
                    detail.Name = App.LoadResource<string>("localAdministration");
                    detail.Value = App.GetConverterValue<string, bool>(bTox, ClearAdminPassword);
                    details.Add(detail);

                    detail = new TaskDetailItem();
                    detail.Name = App.LoadResource<string>("localSystem");
                    detail.Value = App.GetConverterValue<string, bool>(bTox, ClearSystemPassword);
                    details.Add(detail);
                    break;
                case BiosPasswordTaskType.SetPassword:
                    detail = new TaskDetailItem();
                    detail.Name = App.LoadResource<string>("localSetPassword");
                    detail.Value = App.GetConverterValue<PasswordTypeToStringConverter, string, PasswordType?>(SetPassword);
                    details.Add(detail);
                    break;
                case BiosPasswordTaskType.SetLength:
                    detail = new TaskDetailItem();
                    detail.Name = App.LoadResource<string>("localAdministration");
                    detail.Value = App.GetConverterValue<string, bool>(bTox, SetAdminLength);
                    details.Add(detail);
                    if (SetAdminLength)
                    {
                        detail = new TaskDetailItem();
                        detail.Name = App.LoadResource<string>("localAdminMinimumLength");
                        detail.Value = AdminMinLength.ToString();
                        details.Add(detail);
                        
                        detail = new TaskDetailItem();
                        detail.Name = App.LoadResource<string>("localAdminMaximumLength");
                        detail.Value = AdminMaxLength.ToString();
                        details.Add(detail);
                    }

                    detail = new TaskDetailItem();
                    detail.Name = App.LoadResource<string>("localSystem");
                    detail.Value = App.GetConverterValue<string, bool>(bTox, SetSystemLength);
                    details.Add(detail);
                    if (SetSystemLength)
                    {
                        detail = new TaskDetailItem();
                        detail.Name = App.LoadResource<string>("localSystemMinimumLength");
                        detail.Value = SystemMinLength.ToString();
                        details.Add(detail);

                        detail = new TaskDetailItem();
                        detail.Name = App.LoadResource<string>("localSystemMaximumLength");
                        detail.Value = SystemMaxLength.ToString();
                        details.Add(detail);
                    }

                    break;
                default:
                    break;
            }

            detail = new TaskDetailItem();
            detail.Name = App.LoadResource<string>("localContinueOnError");
            detail.Value = App.GetConverterValue<string, bool>(bTox, ContinueOnError);
            details.Add(detail);

            detail = new TaskDetailItem();
            detail.Name = App.LoadResource<string>("localRebootClientAfterApply");
            detail.Value = App.GetConverterValue<string, bool>(bTox, RebootClientAfter);
            details.Add(detail);

            detail = new TaskDetailItem();
            detail.Name = App.LoadResource<string>("localDescriptionHeader");
            detail.Value = Schedule.TaskDescription;
            details.Add(detail);

            detail = new TaskDetailItem();
            detail.Name = App.LoadResource<string>("localSchedule");
            detail.Value = App.GetConverterValue<ScheduleToSummaryConverter, string, ScheduleViewModel>(Schedule);
            details.Add(detail);

            // Task detail rows use their own column spec, with no converters and no resource
            // lookup of labels.
            s.Data = details.ToDataTable(TaskDetailItem.ExportColumnSpec);
            s.Options = ExportOptions.None;
            exportData.Add(s);

            ExportSection c = new ExportSection();
            c.Name = App.LoadResource<string>("localClientDetails");
            // Client columns get resource-loaded labels and per-property converters, and the first
            // row is highlighted in the export.
            c.Data = Clients.SelectedList.ToDataTable(Data.ClientSystem.ExportColumnSpec, Data.ClientSystem.ExportConverters, ToDataTableOptions.LoadColumnNameFromResource);
            c.Options = ExportOptions.HighlightFirstRow;
            exportData.Add(c);
            return exportData;
        }
    }
}
