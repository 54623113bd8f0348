/*
 * Backs the guided wizard that builds a boot order configuration task for selected clients.
 * DeviceList holds one row per boot device, and a row's place in the order is carried both by its
 * index in the list and by its Sequence, which the move commands keep one apart.
 * Initialize(ConfigureBoot) loads a saved task's boot map back into the rows and sorts them, while
 * DoFinish turns the rows into a new map through GetBootDevicesWithSequence and submits the task.
 * A boot order value of 0 (NOT_DEFINED) marks a device left out of the order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Torritix.Command.vProOutOfBand.Core.Repository;
using Torritix.Command.vProOutOfBand.Data;
using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.Command.vProOutOfBand.GUI.Converters;
using Torritix.Command.vProOutOfBand.GUI.Data;
using Torritix.Command.vProOutOfBand.Utils;
using Torritix.Clarity.MVVM;
using Torritix.Command.vProOutOfBand.Core;
using System.Collections.ObjectModel;

namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    /// <summary>
    /// BootOrderViewModel.cs
    /// Torritix.Command.vProOutOfBand.GUI.ViewModels
    /// 2013-07-14
    /// 
    /// View-Model class for use with the Boot Order Configuration Guided TaskWizard
    /// </summary>
    public class BootOrderViewModel : TaskWizardViewModel
    {
        //------------------------------------------------------------------------
        #region public BootOrderViewModel() : default contructor for BootOrderViewModel
        /// <summary>
        /// Default constructor - initialize base class
        /// </summary>
        public BootOrderViewModel()
            : base()
        {
            // Initialize is called here rather than left to callers, so the rows and option
            // defaults exist as soon as the object is constructed.
            Initialize();
        }
        #endregion

        //------------------------------------------------------------------------
        #region public override void Initialize() : initialize view model state
        /// <summary>
        /// Initialize view model state
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // The task type is set on every initialization; GetSummaryExportData converts it into
            // the category and task strings of the export.
            base.TaskWizardTaskType = TaskWizardType.ClientConfigBootOrder;

            // The rows are built only once: later calls, such as the reset after DoFinish or the
            // load in Initialize(ConfigureBoot), reuse the same collection with its current order
            // and selections, so no row's event handler is attached a second time.
            if (DeviceList == null)
            {                
                DeviceList = new ObservableCollection<BootOrderDeviceViewModel>();
                // Default order is internal disk, CD/DVD, onboard network, USB storage and floppy,
                // all selected.
                DeviceList.Add(new BootOrderDeviceViewModel(BootOrderDeviceType.InternalHdd, true));
                DeviceList.Add(new BootOrderDeviceViewModel(BootOrderDeviceType.CdDvdDrive, true));
                DeviceList.Add(new BootOrderDeviceViewModel(BootOrderDeviceType.OnboardNic, true));
                DeviceList.Add(new BootOrderDeviceViewModel(BootOrderDeviceType.UsbStorageDevice, true));
                DeviceList.Add(new BootOrderDeviceViewModel(BootOrderDeviceType.FloppyDiskDrive, true));

                // Sequences start at 1 so that 0 stays free to mean not in the boot order; this
                // loop numbers the five rows 1 to 5 in list order.
                int sequenceNum = 1;
                foreach (BootOrderDeviceViewModel devices in DeviceList)
                {
                    devices.Sequence = sequenceNum++;
                    // Each row's selection toggle is forwarded to this view model's
                    // OnSelectionChanged handler.
                    devices.OnSelectionChanged += this.OnSelectionChanged;
                }
            }

            // These options are reset on every call, including the reset after a successful
            // finish, and each assignment already runs EvalSelections through its setter.
            IsOneTimeConfiguration = false;
            ContinueOnError = true;
            RebootClientAfter = true;
            EvalSelections();
        }
        #endregion

        //------------------------------------------------------------------------
        #region public void Initialize(ConfigureBoot task) : initialize view model state using task
        //------------------------------------------------------------------------
        /// <summary>
        /// Initialize view model state using task
        /// </summary>
        public void Initialize(ConfigureBoot task)
        {
            // The parameterless Initialize runs first so the rows exist, then
            // SetupViewModelFromTask fills the fields shared by all task wizards before the
            // boot-specific values are copied.
            Initialize();
            SetupViewModelFromTask(task);

            ContinueOnError = task.ContinueOnError;
            RebootClientAfter = task.Reboot;
            // Only Persistence.OneTime counts as one-time; any other value is shown as a lasting
            // configuration, matching DoFinish, which writes back either OneTime or AlwaysUse.
            IsOneTimeConfiguration = (task.Persistence == vProOutOfBand.Data.Tasks.Persistence.OneTime);

            var bootDevices = task.BootOrder;
            int totalDevices = bootDevices.Count;
            // Devices that the task leaves at 0 are numbered after the highest sequence in use, so
            // task.BootOrder must hold at least one entry or Max throws. Example: HDD 2, CD 1 and
            // the rest 0 give deviceCount 3, so NIC, USB and floppy get 3, 4 and 5 in row order.
            int deviceCount = task.BootOrder.Max(x => x.Value) + 1;

            foreach (BootOrderDeviceViewModel deviceItem in DeviceList)
            {
                // Each row is cleared and then set again by its case; the IsSelected setter raises
                // the row's selection event each time, so a row can raise it twice here.
                deviceItem.IsSelected = false;
                // A device with a nonzero entry keeps the task's sequence and is selected; a
                // device at 0 takes the next free number from deviceCount and stays unselected,
                // which places it below the used positions once the list is sorted.
                switch (deviceItem.Device)
                {
                    case BootOrderDeviceType.InternalHdd:
                        deviceItem.Sequence = task.BootOrder[BootDevice.InternalHdd] != NOT_DEFINED ?
                                                    task.BootOrder[BootDevice.InternalHdd] :
                                                    deviceCount++;
                        deviceItem.IsSelected = task.BootOrder[BootDevice.InternalHdd] != NOT_DEFINED;
                        break;

                    case BootOrderDeviceType.CdDvdDrive:
                        deviceItem.Sequence = task.BootOrder[BootDevice.CdDvdDrive] != NOT_DEFINED ?
                                            task.BootOrder[BootDevice.CdDvdDrive] :
                                            deviceCount++;
                        deviceItem.IsSelected = task.BootOrder[BootDevice.CdDvdDrive] != NOT_DEFINED;
                        break;

                    case BootOrderDeviceType.OnboardNic:
                        deviceItem.Sequence = task.BootOrder[BootDevice.OnboardNic] != NOT_DEFINED ?
                                            task.BootOrder[BootDevice.OnboardNic] :
                                            deviceCount++;
                        deviceItem.IsSelected = task.BootOrder[BootDevice.OnboardNic] != NOT_DEFINED;
                        break;

                    case BootOrderDeviceType.UsbStorageDevice:
                        deviceItem.Sequence = task.BootOrder[BootDevice.UsbStorageDevice] != NOT_DEFINED ?
                                            task.BootOrder[BootDevice.UsbStorageDevice] :
                                            deviceCount++; 
                        deviceItem.IsSelected = task.BootOrder[BootDevice.UsbStorageDevice] != NOT_DEFINED;
                        break;

                    case BootOrderDeviceType.FloppyDiskDrive:
                        deviceItem.Sequence = task.BootOrder[BootDevice.FloppyDiskDrive] != NOT_DEFINED ?
                                            task.BootOrder[BootDevice.FloppyDiskDrive] :
                                            deviceCount++; ;
                        deviceItem.IsSelected = task.BootOrder[BootDevice.FloppyDiskDrive] != NOT_DEFINED;
                        break;
                }
            }
            //reorder based on bootlist that is gathered from the client.
            ReorderBySequence();
            // EvalSelections runs last, once all values from the task are in place and the rows
            // are sorted.
            EvalSelections();
        }
        #endregion

        //------------------------------------------------------------------------
        #region private void ReorderBySequence():designed to put the boot devices item in the list order of 
        //the current device's boot order of the client
        private void ReorderBySequence()
        {
            // Sorts a copy and refills the same collection instead of assigning a new one, so
            // bindings to DeviceList and the rows' subscriptions stay in place. With the example
            // above the order becomes CD 1, HDD 2, NIC 3, USB 4, floppy 5, which makes list index
            // and Sequence agree as the move commands expect.
            List<BootOrderDeviceViewModel> tempDevice = this.DeviceList.ToList();
            tempDevice.Sort(delegate(BootOrderDeviceViewModel lower, BootOrderDeviceViewModel higher)
            {
                // Subtraction serves as the comparer because sequences are small positive numbers
                // that cannot overflow; List.Sort is not stable, so rows with equal Sequence may
                // come out in either order.
                return lower.Sequence - higher.Sequence;
            });

            // Clearing and adding back raises a reset followed by one add per row, so the bound
            // list redraws in the new order.
            this.DeviceList.Clear();
            tempDevice.ForEach(delegate(BootOrderDeviceViewModel device)
            {
                this.DeviceList.Add(device);                
            });
        }
        #endregion

        //------------------------------------------------------------------------
        #region public ObservableCollection<BootOrderDeviceViewModel> DeviceList
        /// <summary>
        /// List of objects representing the available boot devices
        /// </summary>
        public ObservableCollection<BootOrderDeviceViewModel> DeviceList
        {
            get { return _deviceList; }
            // Private so the collection is replaced only by Initialize; every other change works
            // on the existing instance.
            private set
            {
                _deviceList = value;
                RaisePropertyChanged(() => DeviceList);
            }
        }
        private ObservableCollection<BootOrderDeviceViewModel> _deviceList;
        #endregion

        //------------------------------------------------------------------------
        #region public BootOrderDeviceViewModel DeviceListSelection
        /// <summary>
        /// The currently selected device in the boot order set
        /// </summary>
        public BootOrderDeviceViewModel DeviceListSelection
        {
            get { return _deviceListSelection; }
            set
            {
                // The setter does not compare with the current value, so assigning the same row
                // still raises the change; the move methods use this to reselect a row after
                // moving it.
                _deviceListSelection = value;
                RaisePropertyChanged(() => DeviceListSelection);
            }
        }
        private BootOrderDeviceViewModel _deviceListSelection;
        #endregion

        //------------------------------------------------------------------------
        #region public ICommand MoveDeviceUpCommand
        /// <summary>
        /// ICommand object which binds to the CanMoveDeviceUp and DoMoveDeviceUp methods in this class
        /// </summary>
        public System.Windows.Input.ICommand MoveDeviceUpCommand
        {
            get
            {
                // Created on first read and cached, so every binding shares one command object.
                if (_moveDeviceUpCmd == null)
                {
                    _moveDeviceUpCmd = new DelegateCommand(DoMoveDeviceUp, CanMoveDeviceUp);
                }
                return _moveDeviceUpCmd;
            }
        }
        private DelegateCommand _moveDeviceUpCmd;
        #endregion

        //------------------------------------------------------------------------
        #region private void DoMoveDeviceUp() : implement move device up functionality
        private void DoMoveDeviceUp()
        {
            try
            {
                //Move up in sequence = [index - 1]
                if (DeviceListSelection != null)
                {
                    // The row is held in temp so it can be reinserted and selected again even if
                    // the selection changes while it is out of the list.
                    BootOrderDeviceViewModel temp = DeviceListSelection;
                    int insPoint = DeviceList.IndexOf(temp);
                    // Worked example with index and Sequence in step: the row at index 2 has
                    // Sequence 3, the row above has 2. The moved row drops to 2, is removed and
                    // inserted at index 1, which pushes its neighbour to index 2, and the
                    // neighbour rises to 3, so each Sequence stays one more than its index.
                    DeviceList[insPoint].Sequence -= 1;   
                    DeviceList.RemoveAt(insPoint); //remove this item from list
                    // Needs insPoint above 0, the condition CanMoveDeviceUp tests before the
                    // command is enabled.
                    DeviceList.Insert((insPoint - 1), temp); //re-insert at actual previous point
                    DeviceList[insPoint].Sequence += 1;

                    /* Fire selection changed event */
                    DeviceListSelection = temp;
                }
            }
            catch (Exception ex)
            {
                // Errors are handed to the application's error handler with this method's code
                // rather than thrown back into the command binding.
                MainViewModel.ApplicationError(ex, "GUI-CC-BOVM2");
            }
        }
        #endregion

        //------------------------------------------------------------------------
        #region private bool CanMoveDeviceUp() : determine if device can be moved up in sequence
        private bool CanMoveDeviceUp()
        {
            bool result = false;

            if (DeviceListSelection != null)
            {
                int idx = DeviceList.IndexOf(DeviceListSelection);
                // Index 0 is already first, and a row not in the list gives -1 from IndexOf, so
                // both leave the command disabled.
                result = (idx > 0);
            }

            return result;
        }
        #endregion

        //------------------------------------------------------------------------
        #region public ICommand MoveDeviceDownCommand
        /// <summary>
        /// ICommand object which binds to the CanMoveDeviceDown and DoMoveDeviceDown methods in this class
        /// </summary>
        public System.Windows.Input.ICommand MoveDeviceDownCommand
        {
            get
            {
                if (_moveDeviceDownCmd == null)
                {
                    _moveDeviceDownCmd = new DelegateCommand(DoMoveDeviceDown, CanMoveDeviceDown);
                }
                return _moveDeviceDownCmd;
            }
        }
        private DelegateCommand _moveDeviceDownCmd;
        #endregion

        //------------------------------------------------------------------------
        #region private void DoMoveDeviceDown() : implement move device down functionality
        private void DoMoveDeviceDown()
        {
            try
            {
                //Move down in sequence = [index + 1]
                if (DeviceListSelection != null)
                {
                    BootOrderDeviceViewModel temp = DeviceListSelection;
                    int insPoint = DeviceList.IndexOf(temp);
                    // Mirror of the up move: the row at index 1 with Sequence 2 rises to 3 and is
                    // inserted at index 2; the row that shifted from index 2 to 1 during RemoveAt
                    // drops from 3 to 2.
                    DeviceList[insPoint].Sequence += 1;  
                    DeviceList.RemoveAt(insPoint); //remove this item from list
                    // Needs insPoint below the last index, the condition CanMoveDeviceDown tests.
                    DeviceList.Insert((insPoint + 1), temp); //re-insert at actual next point
                    DeviceList[insPoint].Sequence -= 1;

                    /* Fire selection changed event */
                    DeviceListSelection = temp;
                }
            }
            catch (Exception ex)
            {
                // Reported with its own code, distinct from the move-up one, so failures of the
                // two directions can be told apart.
                MainViewModel.ApplicationError(ex, "GUI-CC-BOVM3");
            }
        }
        #endregion

        //------------------------------------------------------------------------
        #region private bool CanMoveDeviceDown() : determine if device can be moved down in sequence
        private bool CanMoveDeviceDown()
        {
            bool result = false;

            if (DeviceListSelection != null)
            {
                int idx = DeviceList.IndexOf(DeviceListSelection);
                // The row at index Count - 1 is already last, so it cannot move down.
                result = (idx < (DeviceList.Count-1));
            }

            return result;
        }
        #endregion

        //------------------------------------------------------------------------
        #region public bool IsOneTimeConfiguration : user choice for type of boot configuration
        /// <summary>
        /// Indicates whether the desired configuration is one time only.
        /// </summary>
        public bool IsOneTimeConfiguration
        {
            get { return _isOneTimeConfiguration; }
            set
            {
                _isOneTimeConfiguration = value;
                RaisePropertyChanged(() => IsOneTimeConfiguration);
                // Each option setter re-runs EvalSelections, although the rules there read only
                // the selected clients and the schedule.
                EvalSelections();
            }
        }
        private bool _isOneTimeConfiguration;
        #endregion

        //------------------------------------------------------------------------
        #region public bool ContinueOnError : user choice for fault tolerance
        /// <summary>
        /// Indicates whether this task will allow for faults in the boot configuration.
        /// </summary>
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
        private bool _continueOnError;
        #endregion

        //------------------------------------------------------------------------
        #region public bool RebootClientAfter : user choice to automatically reboot target client
        /// <summary>
        /// Indicates whether the client should reboot after applying boot order changes.
        /// </summary>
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
        private bool _rebootClientAfter;
        #endregion

        //------------------------------------------------------------------------
        #region protected override void EvalSelections() : evaluate and set step selections
        /// <summary>
        /// Evaluate and update enable/disable state of each step within the Task Wizard window.
        /// </summary>
        protected override void EvalSelections()
        {
            //Select Clients Step
            IsSelectClientsEnabled = true;  //we are on only step 1 so must be true

            //Scheduling Step
            IsScheduleTaskEnabled = Clients.SelectedList.Count > 0; //must have at least 1 system selected

            //Summary Step
            IsSummaryEnabled = !(string.IsNullOrEmpty(Schedule.TaskDescription)) &&
                                    (Schedule.RunNow ||
                                     (Schedule.RunAt && Schedule.RunAtDateTime.HasValue &&
                                      Schedule.RunAtDateTime.Value > DateTime.Now));
        }
        #endregion

        //------------------------------------------------------------------------
        #region protected override void DoFinish() : to be called when GUI finish button is clicked
        /// <summary>
        /// Attempt to schedule task with provided configuration. Reset view after successful create.
        /// </summary>
        protected override void DoFinish()
        {     
            try
            {
                // A new ConfigureBoot is built on every finish; SetupTaskFromViewModel copies the
                // fields shared by all wizards before the boot settings are added.
                ConfigureBoot configureBootTask = new ConfigureBoot();

                SetupTaskFromViewModel(configureBootTask);
                configureBootTask.ContinueOnError = ContinueOnError;
                // The map is renumbered from the rows rather than copied from their Sequence
                // values; see GetBootDevicesWithSequence.
                configureBootTask.BootOrder = GetBootDevicesWithSequence(DeviceList, configureBootTask);
                configureBootTask.Reboot = RebootClientAfter;
                configureBootTask.Persistence = IsOneTimeConfiguration ? vProOutOfBand.Data.Tasks.Persistence.OneTime : vProOutOfBand.Data.Tasks.Persistence.AlwaysUse;

                // An ID of 0 means the task has not been saved, so the event is Created; otherwise
                // the task is reported as Updated. CreateTask's result replaces ID, and 0 from it
                // means creation failed.
                TaskEventType taskEvent = (ID == 0) ? TaskEventType.Created : TaskEventType.Updated;
                ID = TaskFacade.CreateTask(configureBootTask);
                if (ID != 0)
                {
                    MainViewModel.TaskEvent(this, ID, taskEvent);
                    MainViewModel.NavigationRequest(this, NavigationItemType.TaskQueue);
                    // Initialize resets the options, but because DeviceList already exists the
                    // rows keep the order and selections the user left.
                    Initialize(); //Clear or reset view - caller responsible for navigation
                }
                else
                {
                    // Thrown only so that the catch below reports the failure through the same
                    // ApplicationError path as other errors.
                    throw new ApplicationException("Task creation for Boot Order failed.");
                }
            }
            catch (Exception ex)
            {
                MainViewModel.ApplicationError(ex, "GUI-CC-BOVM1");
            }
        }
        #endregion

        /// <summary>
        /// Boot order value for a device left out of the order; declared as byte but compared with
        /// and stored among int values.
        /// </summary>
        private const byte NOT_DEFINED = 0;

        /// <summary>
        /// First maps each row to its BootDevice key, taking Sequence for selected rows and 0 for
        /// the rest, then renumbers the selected entries 1, 2, 3 in the dictionary's enumeration
        /// order so the task gets positions without gaps. Dictionary.Add throws on a repeated key,
        /// so two rows mapping to one device, such as two reaching the default Undefined case, end
        /// the call with an ArgumentException.
        /// </summary>
        private IDictionary<BootDevice, int> GetBootDevicesWithSequence(ObservableCollection<BootOrderDeviceViewModel> bootDeviceCollection, ConfigureBoot task)
        {
            IDictionary<BootDevice, int> devices = new Dictionary<BootDevice, int>();

            foreach (var deviceItem in bootDeviceCollection)
            {
                switch (deviceItem.Device)
                {
                    case BootOrderDeviceType.InternalHdd:
                        devices.Add(BootDevice.InternalHdd, deviceItem.IsSelected ? deviceItem.Sequence : NOT_DEFINED);
                        break;

                    case BootOrderDeviceType.CdDvdDrive:
                        devices.Add(BootDevice.CdDvdDrive, deviceItem.IsSelected ? deviceItem.Sequence : NOT_DEFINED);
                        break;

                    case BootOrderDeviceType.OnboardNic:
                        devices.Add(BootDevice.OnboardNic, deviceItem.IsSelected ? deviceItem.Sequence : NOT_DEFINED);
                        break;

                    case BootOrderDeviceType.UsbStorageDevice:
                        devices.Add(BootDevice.UsbStorageDevice, deviceItem.IsSelected ? deviceItem.Sequence : NOT_DEFINED);
                        break;

                    case BootOrderDeviceType.FloppyDiskDrive:
                        devices.Add(BootDevice.FloppyDiskDrive, deviceItem.IsSelected ? deviceItem.Sequence : NOT_DEFINED);
                        break;

                    default:
                        devices.Add(BootDevice.Undefined, deviceItem.IsSelected ? deviceItem.Sequence : NOT_DEFINED);
                        break;
                }
            }
                
            //Resequence devices that are set
            int idx = 1;
            // Example, taking enumeration in the order rows were added: rows HDD 1 selected, CD 2
            // not, NIC 3 selected, USB 4 not, floppy 5 selected first give HDD 1, CD 0, NIC 3, USB
            // 0, floppy 5, and then HDD 1, CD 0, NIC 2, USB 0, floppy 3.
            IDictionary<BootDevice, int> newDeviceList = new Dictionary<BootDevice, int>();
            foreach (var deviceItem in devices)
            {
                // Only positive values count as selected, so a selected row whose Sequence is 0 or
                // below is written as 0 as well.
                if (deviceItem.Value > NOT_DEFINED)
                {
                    newDeviceList.Add(deviceItem.Key, idx++);
                }
                else
                {
                    newDeviceList.Add(deviceItem.Key, NOT_DEFINED);
                }
            }
            return newDeviceList;
        }

        //------------------------------------------------------------------------
        #region protected override List<ExportSection> GetSummaryExportData()
        /// <summary>
        /// Provide the task summary data for export
        /// </summary>
        protected override List<ExportSection> GetSummaryExportData()
        {
            List<ExportSection> result = null;
            // Builds three sections in a fixed order: task details as label and value pairs, the
            // boot device rows, and the selected clients as a standalone table.
            result = new List<ExportSection>();

            // One converter turns the three boolean options into yes or no resource strings; the
            // device rows use their own converter from BootOrderDeviceViewModel.ExportConverters.
            BooleanToResourceStringConverter boolConvert = new BooleanToResourceStringConverter()
            {
                ResourceIdTrueResult = "localYes",
                ResourceIdFalseResult = "localNo"
            };

            ExportSection taskSection = new ExportSection();
            taskSection.Name = App.LoadResource<string>("localTaskDetails");
            List<TaskDetailItem> tdList = new List<TaskDetailItem>();
            TaskDetailItem tdItem = new TaskDetailItem();
            //Category
            tdItem.Name = App.LoadResource<string>("localCategoryHeader");
            // Both the category and task strings derive from TaskWizardTaskType, which Initialize
            // sets to ClientConfigBootOrder.
            tdItem.Value = App.GetConverterValue<TaskWizardTypeToTaskCategoryStringConverter, string, TaskWizardType>(TaskWizardTaskType);
            tdList.Add(tdItem);
            //Task
            tdItem = new TaskDetailItem();
            tdItem.Name = App.LoadResource<string>("localTaskHeader");
            tdItem.Value = App.GetConverterValue<TaskWizardTypeToTaskTypeStringConverter, string, TaskWizardType>(TaskWizardTaskType);
            tdList.Add(tdItem);
            //One Time Boot Configuration
            tdItem = new TaskDetailItem();
            tdItem.Name = App.LoadResource<string>("localOneTimeBootConfiguration");
            tdItem.Value = App.GetConverterValue<string, bool>(boolConvert, IsOneTimeConfiguration);
            tdList.Add(tdItem);
            //Continue On Error
            tdItem = new TaskDetailItem();
            tdItem.Name = App.LoadResource<string>("localContinueOnError");
            tdItem.Value = App.GetConverterValue<string, bool>(boolConvert, ContinueOnError);
            tdList.Add(tdItem);
            //Reboot Client After Apply
            tdItem = new TaskDetailItem();
            tdItem.Name = App.LoadResource<string>("localRebootClientAfterApply");
            tdItem.Value = App.GetConverterValue<string, bool>(boolConvert, RebootClientAfter);
            tdList.Add(tdItem);
            //Task Description
            tdItem = new TaskDetailItem();
            tdItem.Name = App.LoadResource<string>("localDescriptionHeader");
            tdItem.Value = Schedule.TaskDescription;
            tdList.Add(tdItem);
            //Schedule
            tdItem = new TaskDetailItem();
            tdItem.Name = App.LoadResource<string>("localSchedule");
            tdItem.Value = App.GetConverterValue<ScheduleToSummaryConverter, string, ScheduleViewModel>(Schedule);
            tdList.Add(tdItem);
            //Convert to datatable
            taskSection.Data = tdList.ToDataTable(TaskDetailItem.ExportColumnSpec);
            taskSection.Options = ExportOptions.None; //Export as label and value
            result.Add(taskSection);

            ExportSection powerOptionsSection = new ExportSection();
            // Device rows are exported in their current DeviceList order, so the table follows the
            // boot order the user arranged, with Device and IsSelected passed through the row
            // converters.
            powerOptionsSection.Name = App.LoadResource<string>("localBootOrder");
            //Data is gathered from objects in the DeviceList collection
            powerOptionsSection.Data = DeviceList.ToDataTable(BootOrderDeviceViewModel.ExportColumnSpec,
                                                              BootOrderDeviceViewModel.ExportConverters);
            //Options = Export label and value (default)
            result.Add(powerOptionsSection);

            ExportSection clientSection = new ExportSection();
            clientSection.Name = App.LoadResource<string>("localClientDetails");
            //Data is gathered from objects in the Clients.SelectedList collection
            clientSection.Data = Clients.SelectedList.ToDataTable(ClientSystem.ExportColumnSpec,
                                                                   ClientSystem.ExportConverters, ToDataTableOptions.LoadColumnNameFromResource);
            clientSection.Options = ExportOptions.StandAloneTabularData; //Export complete tabular data only
            result.Add(clientSection);

            return result;
        }
        #endregion
    }
}
