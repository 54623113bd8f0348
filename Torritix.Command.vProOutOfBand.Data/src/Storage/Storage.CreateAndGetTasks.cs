/*
 * Stores out-of-band tasks in the database and reads them back, and also looks up and saves
 * per-system information by network address. CreateTask sends each task to a type-specific helper
 * that builds the task row, its client rows and any configuration rows on one data context and
 * commits them with a single submitChanges, then hands the new key to the Scheduler. RerunTask
 * resets a finished task and its client rows and schedules it again only after the reset is
 * committed. ManageTaskHistory deletes the oldest finished tasks beyond the configured limit.
 * GetTask and GetTasks rebuild task objects from the rows, dispatching on the stored type code to
 * matching reader helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Utils.Scheduler;
using Torritix.Command.vProOutOfBand.Utils.Settings;


namespace Torritix.Command.vProOutOfBand.Data.Storage
{
    public partial class Storage : IStorage
    {

        /// <summary>
        /// Returns the database key of the new task, or 0 when no context could be made, the type
        /// has no helper, or the helper failed to add clients or commit. Each cast assumes the
        /// object's runtime class matches its TaskType; a mismatch throws InvalidCastException
        /// rather than returning 0. Only a non-zero key updates the passed task object and reaches
        /// the Scheduler.
        /// </summary>
        public int CreateTask(Torritix.Command.vProOutOfBand.Data.Tasks.Task task)
        {
            // 0 is the failure value. Only a helper that committed its rows replaces it, so an
            // unsupported type falls through with 0.
            int taskID = 0;
            // The same context goes to the helper, so the task row, client rows and configuration
            // rows it queues are all committed by that helper's single submitChanges.
            TorritixAMTPlugin dc = CreateDataContext();
            if (dc == null)
            {
                Log.Write(LogLevelEnum.Error, "STORG-CTK1", "dc is null: ");
                return 0;
            }

            switch (task.TaskType)
            {
                case TaskType.ConfigureIntelManageability:
                    taskID = createTaskConfigureIntelManageability(dc, (Torritix.Command.vProOutOfBand.Data.Tasks.ConfigureIntelManageability) task);
                    break;

                case TaskType.ConfigureBoot:
                    taskID = createTaskConfigureBoot(dc, (Torritix.Command.vProOutOfBand.Data.Tasks.ConfigureBoot) task);
                    break;

                case TaskType.ConfigureBIOS:
                    taskID = createTaskConfigureBIOS(dc, (Torritix.Command.vProOutOfBand.Data.Tasks.ConfigureBIOS) task);
                    break;

                case TaskType.ConfigureBIOSPassword:
                    taskID = createTaskConfigureBIOSPassword(dc, (Torritix.Command.vProOutOfBand.Data.Tasks.ConfigureBIOSPassword) task);
                    break;

                case TaskType.ManagePower:
                    taskID = createTaskManagePower(dc, (Torritix.Command.vProOutOfBand.Data.Tasks.ManagePower) task);
                    break;

                case TaskType.WipeHDD:
                    taskID = createTaskWipeHdd(dc, (Torritix.Command.vProOutOfBand.Data.Tasks.WipeHdd) task);
                    break;

                case TaskType.QueryIntelManageability:
                    taskID = createTaskQueryIntelManageability(dc, (Torritix.Command.vProOutOfBand.Data.Tasks.QueryIntelManageability) task);
                    break;

                case TaskType.QueryProvisioning:
                    taskID = createTaskQueryProvisioning(dc, (Torritix.Command.vProOutOfBand.Data.Tasks.QueryProvisioning) task);
                    break;

                case TaskType.QueryBatteryHealth:
                    taskID = createTaskQueryBatteryHealth(dc, (Torritix.Command.vProOutOfBand.Data.Tasks.QueryBatteryHealth) task);
                    break;

                case TaskType.QueryHardwareInventory:
                    taskID = createTaskQueryHardwareInventory(dc, (Torritix.Command.vProOutOfBand.Data.Tasks.QueryHardwareInventory) task);
                    break;

                case TaskType.RetrieveHDD:
                    taskID = createTaskRetrieveWipeHdd(dc, (Torritix.Command.vProOutOfBand.Data.Tasks.RetrieveHdd) task);
                    break;

                // Nothing is written for an unknown type. taskID stays 0, so the block below is
                // skipped and the caller receives 0.
                default:
                    Log.Write(LogLevelEnum.Error, "STORG-CTK2", "Unsupported task type: " + task.TaskType);
                    break;
            }

            // The object is brought in line with the state a new record starts in: Pending with
            // zero execution time, under its new key.
            if (taskID != 0)
            {
                task.TaskID = taskID;
                Log.Write(LogLevelEnum.Verbose, "STORG-CTK3", "Task {0}", task.TaskID.ToString());
                task.Status = TaskStatus.Pending;
                task.ExecutionTime = 0;

                // The Scheduler is given the task's own client count, its RunNow flag and its
                // scheduled time, taken from the object rather than from the stored row.
                Scheduler.ScheduleTask(taskID, task.RunNow, task.ScheduledTime, task.Clients.Count, task.Description);
            }

            Log.Write(LogLevelEnum.Error, "STORG-CTK3", "Returning TaskID {0}", taskID.ToString());
            return taskID;
        }

        /// <summary>
        /// With rerunAll false, Succeeded and Cancelled tasks are left alone, and within a rerun
        /// task only clients whose result is not Success are reset.
        /// </summary>
        public bool RerunTask(int taskID, DateTime? scheduledTime)
        {
            return RerunTask(taskID, scheduledTime, false);
        }

        /// <summary>
        /// Returns true only when the reset rows were committed. A missing context, an unknown task
        /// id or a status that does not qualify all return false, and no scheduling happens in
        /// those cases.
        /// </summary>
        public bool RerunTask(int taskID, DateTime? scheduledTime, bool rerunAll)
        {
            bool result = false;
            TorritixAMTPlugin dc = CreateDataContext();
            if (dc == null)
            {
                return false;
            }

            Torritix_OOBTasks task = getTaskRecord(dc, taskID);
            // The count covers every client of the task, not only those reset below. For example,
            // with 10 clients of which 7 succeeded and rerunAll false, 3 clients are reset, yet
            // the Scheduler is still told 10.
            int clientCount = task != null ? task.Torritix_OOBClients.Count : 0;

            if (task != null)
            {
                // Failed, SucceededWithErrors and SucceededWithUnavailableAttribute tasks always
                // rerun, while Succeeded and Cancelled need rerunAll. Any other status leaves the
                // record untouched and returns false. When a rerun happens, scheduledTime must have
                // a value, since .Value throws InvalidOperationException for null.
                if (task.Status == (byte)TaskStatus.SucceededWithUnavailableAttribute ||
                    task.Status == (byte)TaskStatus.Failed ||
                    task.Status == (byte)TaskStatus.SucceededWithErrors ||
                    ((task.Status == (byte)TaskStatus.Succeeded || task.Status == (byte)TaskStatus.Cancelled) && rerunAll == true))
                {
                    // Reset the task record status before resubmitting.
                    task.Scheduled_time = scheduledTime.Value;
                    // Execution time is cleared along with the status, so the record looks like a
                    // task that has not run yet.
                    task.Status = (byte)TaskStatus.Pending;
                    task.Execution_time = 0;

                    // These are the client rows tracked by the same context, so changes made to
                    // them in the loop are included in the submitChanges below.
                    IEnumerable<Torritix_OOBClients> clientRecords = getClientRecords(dc, taskID);

                    // Reset the client records before rerunning
                    foreach (Torritix_OOBClients client in clientRecords)
                    {
                        // If error occurred during the previous task exection, we need to rerun the failed clients.
                        // If the previous task was successful, then only redo if rerunAll flag is set to true.
                        // rerunAll flag will be true in the event that the user has selected to rerun Succeeded Cients as well as Pending and Failed Clients
                        // rerunAll will be false in the event that the user selects to rerun Pending and Failed Clients only
                        if (rerunAll || client.Result_code != (short)TaskResultCode.Success)
                        {
                            // NotRun marks the client as not yet run again. Succeeded clients keep
                            // their results unless rerunAll is set.
                            client.Result_code = (short)TaskResultCode.NotRun;
                            // The description and unavailable-attribute fields are emptied
                            // together with the result code, so no text from the earlier run
                            // remains on a reset client.
                            client.Result_description = string.Empty;
                            client.Result_unavailable_attributes = string.Empty;
                        }
                    }

                    // Scheduling waits for this commit. If it fails, result stays false and the
                    // Scheduler is not called, although the changes were made on the tracked rows.
                    result = submitChanges(dc);

                    if (result)
                    {
                        // Run_now is a nullable byte column. A null value counts as false, and
                        // only the value 1 counts as true.
                        bool runNow = task.Run_now == null ? false : task.Run_now == (byte)1;
                        // The new scheduledTime is passed through as given, the same value just
                        // written to Scheduled_time.
                        Scheduler.ScheduleTask(taskID, runNow, scheduledTime, clientCount, task.Description);
                    }
                }
            }
            return result;
        }

        //Retain only history limit number of task records in the database.

        public void ManageTaskHistory()
        {
            // The result of CreateDataContext is used without a null check, unlike the other
            // public methods in this class.
            TorritixAMTPlugin dc = CreateDataContext();
            IEnumerable<int> taskID = null;

            try
            {
                // This is a deferred query. It selects only finished tasks (status at or above
                // PostrunMin), oldest scheduled first, so the loop below deletes the oldest
                // records first. It runs when Count() and foreach read it, not inside this try
                // block.
                taskID = dc.Torritix_OOBTasks
                        .OrderBy(t => t.Scheduled_time)
                        .Where(t => t.Status >= (byte)Task.PostrunMin)
                        .Select(t => t.Pk_id);
            }
            catch
            {
                Log.Write(LogLevelEnum.Error, "STORG-MTH1", "Error selecting task records");
                return;
            }

            if (taskID != null)
            {
                // ProgramConfigData.TaskHistoryLimit is the number of finished tasks to keep.
                // Tasks that are still pending or running are outside this count and are never
                // deleted here.
                int limit = ProgramConfigData.TaskHistoryLimit;

                // Compute the number of records to delete to maintain the history limit.
                int delRecords = taskID.Count() - limit;

                // For example, 120 finished tasks with a limit of 100 gives 20, so the 20 oldest
                // are deleted. With 100 or fewer finished tasks, nothing is deleted.
                if (delRecords > 0)
                {
                    foreach (int pk_id in taskID)
                    {
                        if (delRecords <= 0)
                            break;

                        // The counter drops even when a delete fails, so a failed delete is not
                        // made up for by deleting one more record.
                        if (DeleteTask(pk_id) != true)
                        {
                            Log.Write(LogLevelEnum.Error, "STORG-MTH2", "Error occurred deleting task: " + pk_id);
                        }
                        delRecords--;
                    }
                }
            }

        }

        /// <summary>
        /// Every create helper follows the same order. It builds the task row, adds client rows,
        /// and queues the task only if adding clients succeeded. Then it queues any configuration
        /// rows and commits. Pk_id is read only after a successful commit. Otherwise 0 is returned.
        /// </summary>
        private int createTaskConfigureIntelManageability(TorritixAMTPlugin dc, Torritix.Command.vProOutOfBand.Data.Tasks.ConfigureIntelManageability task)
        {
            int taskID = 0;

            Torritix_OOBTasks taskRec = createTaskRecord(task);

            if (addClientRecords(dc, taskRec, task.Clients))
            {
                dc.Torritix_OOBTasks.InsertOnSubmit(taskRec);

                Torritix_OOBIntelManageabilityConfigs configRec = createIntelManageabilityConfigRecord(task);

                dc.Torritix_OOBIntelManageabilityConfigs.InsertOnSubmit(configRec);
                // The configuration row is both queued for insert and attached to the task's
                // association, which links it to the task row in the same commit.
                taskRec.Torritix_OOBIntelManageabilityConfigs.Add(configRec);

                if (submitChanges(dc))
                {
                    taskID = taskRec.Pk_id;
                }
            }
            return taskID;
        }

        /// <summary>
        /// Besides the boot configuration row, one boot-device row is written per BootOrder entry,
        /// pairing the device with its order value.
        /// </summary>
        private int createTaskConfigureBoot(TorritixAMTPlugin dc, Torritix.Command.vProOutOfBand.Data.Tasks.ConfigureBoot task)
        {
            int taskID = 0;

            Torritix_OOBTasks taskRec = createTaskRecord(task);

            if (addClientRecords(dc, taskRec, task.Clients))
            {
                dc.Torritix_OOBTasks.InsertOnSubmit(taskRec);

                Torritix_OOBBootConfigs configRec = createBootConfigRecord(task);

                dc.Torritix_OOBBootConfigs.InsertOnSubmit(configRec);
                taskRec.Torritix_OOBBootConfigs.Add(configRec);

                foreach (BootDevice device in task.BootOrder.Keys)
                {
                    // Each device row hangs off configRec, not the task row. The
                    // getTaskConfigureBoot reader finds devices through the configuration key in
                    // the same way.
                    addBootDeviceRecord(dc, configRec, device, task.BootOrder[device]);
                }

                if (submitChanges(dc))
                {
                    taskID = taskRec.Pk_id;
                }
            }

            return taskID;
        }

        /// <summary>
        /// Besides the BIOS configuration row, one attribute row is written per selected name/value
        /// pair in SelectedBIOSAttributes.
        /// </summary>
        private int createTaskConfigureBIOS(TorritixAMTPlugin dc, Torritix.Command.vProOutOfBand.Data.Tasks.ConfigureBIOS task)
        {
            int taskID = 0;

            Torritix_OOBTasks taskRec = createTaskRecord(task);

            if (addClientRecords(dc, taskRec, task.Clients))
            {
                dc.Torritix_OOBTasks.InsertOnSubmit(taskRec);

                Torritix_OOBBIOSConfigs configRec = createBIOSConfigRecord(task);

                dc.Torritix_OOBBIOSConfigs.InsertOnSubmit(configRec);
                taskRec.Torritix_OOBBIOSConfigs.Add(configRec);


                foreach(KeyValuePair<string, string> attribute in task.SelectedBIOSAttributes)
                {
                    addBIOSAttributeRecord(dc, configRec, attribute.Key, attribute.Value);
                }

                if (submitChanges(dc))
                {
                    taskID = taskRec.Pk_id;
                }
            }

            return taskID;
        }

        /// <summary>
        /// Writes a single BIOS password configuration row with no child rows.
        /// </summary>
        private int createTaskConfigureBIOSPassword(TorritixAMTPlugin dc, Torritix.Command.vProOutOfBand.Data.Tasks.ConfigureBIOSPassword task)
        {
            int taskID = 0;

            Torritix_OOBTasks taskRec = createTaskRecord(task);

            if (addClientRecords(dc, taskRec, task.Clients))
            {
                dc.Torritix_OOBTasks.InsertOnSubmit(taskRec);

                Torritix_OOBBIOSConfigPasswords configRec = createBIOSConfigPasswordRecord(task);

                dc.Torritix_OOBBIOSConfigPasswords.InsertOnSubmit(configRec);
                taskRec.Torritix_OOBBIOSConfigPasswords.Add(configRec);

                if (submitChanges(dc))
                {
                    taskID = taskRec.Pk_id;
                }
            }
            return taskID;
        }

        /// <summary>
        /// Writes a single power command row alongside the task and client rows.
        /// </summary>
        private int createTaskManagePower(TorritixAMTPlugin dc, ManagePower task)
        {
            int taskID = 0;

            Torritix_OOBTasks taskRec = createTaskRecord(task);

            if (addClientRecords(dc, taskRec, task.Clients))
            {
                dc.Torritix_OOBTasks.InsertOnSubmit(taskRec);

                Torritix_OOBPowerCommands configRec = createPowerCommandRecord(task);

                dc.Torritix_OOBPowerCommands.InsertOnSubmit(configRec);
                taskRec.Torritix_OOBPowerCommands.Add(configRec);

                if (submitChanges(dc))
                {
                    taskID = taskRec.Pk_id;
                }
            }
            return taskID;
        }

        /// <summary>
        /// Writes only the task and client rows. No type-specific configuration table is used.
        /// </summary>
        private int createTaskWipeHdd(TorritixAMTPlugin dc, WipeHdd task)
        {
            int taskID = 0;

            Torritix_OOBTasks taskRec = createTaskRecord(task);

            if (addClientRecords(dc, taskRec, task.Clients))
            {
                dc.Torritix_OOBTasks.InsertOnSubmit(taskRec);

                if (submitChanges(dc))
                {
                    taskID = taskRec.Pk_id;
                }
            }
            return taskID;
        }

        /// <summary>
        /// Same shape as the wipe helper: only task and client rows are written.
        /// </summary>
        private int createTaskRetrieveWipeHdd(TorritixAMTPlugin dc, RetrieveHdd task)
        {
            int taskID = 0;

            Torritix_OOBTasks taskRec = createTaskRecord(task);

            if (addClientRecords(dc, taskRec, task.Clients))
            {
                dc.Torritix_OOBTasks.InsertOnSubmit(taskRec);

                if (submitChanges(dc))
                {
                    taskID = taskRec.Pk_id;
                }
            }
            return taskID;
        }

        /// <summary>
        /// Writes only the task and client rows, with no configuration table.
        /// </summary>
        private int createTaskQueryIntelManageability(TorritixAMTPlugin dc, QueryIntelManageability task)
        {
            int taskID = 0;

            Torritix_OOBTasks taskRec = createTaskRecord(task);

            if (addClientRecords(dc, taskRec, task.Clients))
            {
                dc.Torritix_OOBTasks.InsertOnSubmit(taskRec);

                if (submitChanges(dc))
                {
                    taskID = taskRec.Pk_id;
                }
            }
            return taskID;
        }

        /// <summary>
        /// Writes only the task and client rows, with no configuration table.
        /// </summary>
        private int createTaskQueryProvisioning(TorritixAMTPlugin dc, QueryProvisioning task)
        {
            int taskID = 0;

            Torritix_OOBTasks taskRec = createTaskRecord(task);

            if (addClientRecords(dc, taskRec, task.Clients))
            {
                dc.Torritix_OOBTasks.InsertOnSubmit(taskRec);

                if (submitChanges(dc))
                {
                    taskID = taskRec.Pk_id;
                }
            }
            return taskID;
        }

        /// <summary>
        /// Writes only the task and client rows, with no configuration table.
        /// </summary>
        private int createTaskQueryBatteryHealth(TorritixAMTPlugin dc, QueryBatteryHealth task)
        {
            int taskID = 0;

            Torritix_OOBTasks taskRec = createTaskRecord(task);

            if (addClientRecords(dc, taskRec, task.Clients))
            {
                dc.Torritix_OOBTasks.InsertOnSubmit(taskRec);

                if (submitChanges(dc))
                {
                    taskID = taskRec.Pk_id;
                }
            }
            return taskID;
        }

        /// <summary>
        /// Writes only the task and client rows, with no configuration table.
        /// </summary>
        private int createTaskQueryHardwareInventory(TorritixAMTPlugin dc, QueryHardwareInventory task)
        {
            int taskID = 0;

            Torritix_OOBTasks taskRec = createTaskRecord(task);

            if (addClientRecords(dc, taskRec, task.Clients))
            {
                dc.Torritix_OOBTasks.InsertOnSubmit(taskRec);

                if (submitChanges(dc))
                {
                    taskID = taskRec.Pk_id;
                }
            }

            return taskID;
        }

        /// <summary>
        /// Returns null when no context can be made or when no system record matches
        /// networkAddress. Otherwise it returns the info built by getSystemInfo.
        /// </summary>
        public SystemInfo GetSystemInfo(string networkAddress)
        {
            Log.Write(LogLevelEnum.Verbose, "STORG-GSI1: networkAddress: " + networkAddress);
            SystemInfo info = null;
            TorritixAMTPlugin dc = CreateDataContext();
            if (dc == null)
            {
                return null;
            }

            Torritix_OOBSystems systemRec = getSystemRecord(dc, networkAddress);
            if (systemRec != null)
            {
                info = getSystemInfo(systemRec);
            }

            if (info != null)
            {
                Log.Write(LogLevelEnum.Verbose, "STORG-GSI2: systemInfo: " + info.ToString());
            }

            return info;
        }

        /// <summary>
        /// The argument is logged through ToString before any other step, so a null systemInfo
        /// throws NullReferenceException. The result is true when setSystemInfo returns a record.
        /// </summary>
        public bool SetSystemInfo(SystemInfo systemInfo)
        {
            Log.Write(LogLevelEnum.Verbose, "STORG-SSI1: systemInfo: " + systemInfo.ToString());

            TorritixAMTPlugin dc = CreateDataContext();
            if (dc == null)
            {
                return false;
            }

            Torritix_OOBSystems SystemRec = setSystemInfo(dc, systemInfo);
            bool bResult = SystemRec != null;
            Log.Write(LogLevelEnum.Verbose, "STORG-SSI2: result: " + bResult);
            return bResult;
        }

        /// <summary>
        /// Rebuilds a task object from its stored row by dispatching on the stored type code, the
        /// reverse of CreateTask. Returns null when the context or row is missing, the type code is
        /// unknown, or the type-specific reader cannot find its configuration rows.
        /// </summary>
        public Torritix.Command.vProOutOfBand.Data.Tasks.Task GetTask(int taskID)
        {
            Torritix.Command.vProOutOfBand.Data.Tasks.Task task = null;
            TorritixAMTPlugin dc = CreateDataContext();
            if (dc == null)
            {
                return null;
            }

            Torritix_OOBTasks taskRec = getTaskRecord(dc, taskID);
            if (taskRec != null)
            {
                // Type is stored as a number and cast back to TaskType. A value with no case here
                // reaches the default and leaves task null.
                switch ((TaskType) taskRec.Type)
                {
                    case TaskType.ConfigureIntelManageability:
                        task = getTaskConfigureIntelManageability(dc, taskRec);
                        break;

                    case TaskType.ConfigureBoot:
                        task = getTaskConfigureBoot(dc, taskRec);
                        break;

                    case TaskType.ConfigureBIOS:
                        task = getTaskConfigureBIOS(dc, taskRec);
                        break;

                    case TaskType.ConfigureBIOSPassword:
                        task = getTaskConfigureBIOSPassword(dc, taskRec);
                        break;

                    case TaskType.ManagePower:
                        task = getTaskManagePower(dc, taskRec);
                        break;

                    case TaskType.WipeHDD:
                        task = getTaskWipeHdd(dc, taskRec);
                        break;

                    case TaskType.QueryIntelManageability:
                        task = getTaskQueryIntelManageability(dc, taskRec);
                        break;

                    case TaskType.QueryProvisioning:
                        task = getTaskQueryProvisioning(dc, taskRec);
                        break;

                    case TaskType.QueryBatteryHealth:
                        task = getTaskQueryBatteryHealth(dc, taskRec);
                        break;

                    case TaskType.QueryHardwareInventory:
                        task = getTaskQueryHardwareInventory(dc, taskRec);
                        break;

                    case TaskType.RetrieveHDD:
                        task = getTaskRetrieveHdd(dc, taskRec);
                        break;

                    default:
                        Log.Write(LogLevelEnum.Error, "STORG-GTK1: Unsupported task type: " + (TaskType)taskRec.Type);
                        break;
                }
            }

            return task;
        }

        /// <summary>
        /// A maximum of 0 means no cap. Tasks are read with change tracking on and ordered by
        /// scheduled time.
        /// </summary>
        public ICollection<Torritix.Command.vProOutOfBand.Data.Tasks.Task> GetTasks(TaskFilter taskFilter)
        {
            return GetTasks(taskFilter, 0);
        }

        /// <summary>
        /// readOnly defaults to false, so ordering is by scheduled time and tracking stays on.
        /// </summary>
        public ICollection<Torritix.Command.vProOutOfBand.Data.Tasks.Task> GetTasks(TaskFilter taskFilter, int maximum)
        {
            return GetTasks(taskFilter, maximum, false);
        }

        /// <summary>
        /// Pages through the tasks table 1000 rows at a time. Filters are applied to each fetched
        /// page, and each matching row is rebuilt through GetTask. Stops at the first empty page or
        /// once maximum tasks have been collected. Returns null only when no context can be made.
        /// </summary>
        public ICollection<Torritix.Command.vProOutOfBand.Data.Tasks.Task> GetTasks(TaskFilter taskFilter, int maximum, bool readOnly)
        {
            if (EnableLogging)
            {
                Log.Write(LogLevelEnum.Verbose, "STORG-GTL1: taskFilter: " + (taskFilter == null ? "no filter " : taskFilter.ToString()) + Log.STR_DELIM + "maximum: " + maximum);
            }

            ICollection<Torritix.Command.vProOutOfBand.Data.Tasks.Task> taskList = new List<Torritix.Command.vProOutOfBand.Data.Tasks.Task>();
            TorritixAMTPlugin dc = CreateDataContext();
            if (dc == null)
            {
                return null;
            }

            // With tracking off, this context can only read. Rows fetched through it cannot be
            // updated by later submits.
            if (readOnly)
            {
                // Turn tracking off to get records faster.
                dc.ObjectTrackingEnabled = false;
            }

            ICollection<FilterType> filterKeys = null;
            int from = 0;
            // Page size for the Skip/Take loop below. For example, the third pass reads rows 2000
            // to 2999 in the chosen order.
            int fetchSize = 1000;
            bool breakLoop = false;

            if (taskFilter != null)
            {
                filterKeys = taskFilter.Filter.Keys;
            }

            while (true)
            {
                // Setup the base query
                IEnumerable<Torritix_OOBTasks> taskRecs = dc.Torritix_OOBTasks.Select(t => t);

                // A fixed order keeps page boundaries consistent between passes. readOnly pages by
                // primary key; otherwise pages follow scheduled time.
                if (readOnly)
                {
                    // Retrieve data faster by ordering on primary key.
                    taskRecs = taskRecs.OrderBy(t => t.Pk_id);
                }
                else
                {
                    // Need to sort tasks by scheduled time
                    taskRecs = taskRecs.OrderBy(t => t.Scheduled_time);
                }

                // Implement paging to fetch records in chunks of 'fetchSize'.
                taskRecs = taskRecs.Skip(from).Take(fetchSize);

                // Count() runs against the unfiltered page. A page whose rows all fail the filters
                // is still non-empty, so paging continues to the next page.
                if (taskRecs.Count() > 0)
                {
                    if (filterKeys != null)
                    {
                        foreach (FilterType filterKey in filterKeys)
                        {
                            try
                            {
                                // Several filter keys combine as successive Where clauses, so a
                                // task must match all of them.
                                switch (filterKey)
                                {
                                    case FilterType.TaskType:
                                        // Filter values are stored as objects and unboxed here. A
                                        // value of the wrong type throws InvalidCastException,
                                        // which the catch logs, and that one filter is skipped
                                        // while the others still apply.
                                        byte type = (byte)(TaskType)taskFilter.Filter[filterKey];
                                        taskRecs = taskRecs.Where(t => t.Type == type);
                                        break;

                                    case FilterType.Status:
                                        byte status = (byte)(TaskStatus)taskFilter.Filter[filterKey];
                                        taskRecs = taskRecs.Where(t => t.Status == status);
                                        break;

                                    case FilterType.Client:
                                        string client = (string)taskFilter.Filter[filterKey];
                                        taskRecs = taskRecs.Where(t => t.Client_name == client);
                                        break;

                                    case FilterType.ScheduledTime:
                                        DateTime time = (DateTime)taskFilter.Filter[filterKey];
                                        // Keeps tasks scheduled no more than one minute after the
                                        // filter time. For example, with a filter time of 10:00, a
                                        // task at 10:00:30 gives -0.5 and is kept, while one at
                                        // 10:02 gives -2 and is dropped.
                                        taskRecs = taskRecs.Where(t => time.Subtract(t.Scheduled_time).TotalMinutes >= -1);
                                        break;
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.Write(LogLevelEnum.Error, ex, "STORG-GTL2: ");
                            }
                        }
                    }

                    foreach (Torritix_OOBTasks taskRec in taskRecs)
                    {
                        // For example, with maximum 5, the sixth matching row sets breakLoop,
                        // which ends both this page and the outer loop.
                        if (maximum == 0 || taskList.Count() < maximum)
                        {
                            // GetTask makes its own context and loads the task again by key. If it
                            // returns null, that null is added to the list.
                            taskList.Add(GetTask(taskRec.Pk_id));
                        }
                        else
                        {
                            breakLoop = true;
                            break;
                        }
                    }

                    from += fetchSize;
                }
                else
                {
                    breakLoop = true;
                }

                if (breakLoop)
                {
                    break;
                }
            }

            if (EnableLogging)
            {
                Log.Write(LogLevelEnum.Verbose, "STORG-GTL3: task count: {0}", taskList.Count);
            }
            return taskList;
        }

        /// <summary>
        /// Copies the columns shared by all task types onto the object. Execution_time.Value throws
        /// InvalidOperationException if the column is null. A null Run_now becomes false. A task
        /// with no clients is logged but still returned to its caller.
        /// </summary>
        private void initializeTask(TorritixAMTPlugin dc, Torritix_OOBTasks taskRec, Torritix.Command.vProOutOfBand.Data.Tasks.Task task)
        {
            task.TaskID = taskRec.Pk_id;
            task.Status = (TaskStatus)taskRec.Status;
            task.ExecutionTime = taskRec.Execution_time.Value;
            task.Description = taskRec.Description;
            task.ClientName = taskRec.Client_name;
            task.ScheduledTime = taskRec.Scheduled_time;
            task.RunNow = (taskRec.Run_now == null ? false : taskRec.Run_now == 1);
            task.Clients = GetClients(dc, task.TaskID);
            if (task.Clients.Count == 0)
            {
                Log.Write(LogLevelEnum.Error, "STORG-INT1: Unable to find client record for task: {0}",taskRec.Pk_id);
            }
        }

        /// <summary>
        /// Returns null and logs when no manageability configuration row exists for the task. Both
        /// power package columns are read with .Value, so a null in either throws.
        /// </summary>
        private Torritix.Command.vProOutOfBand.Data.Tasks.Task getTaskConfigureIntelManageability(TorritixAMTPlugin dc, Torritix_OOBTasks taskRec)
        {
            Torritix.Command.vProOutOfBand.Data.Tasks.ConfigureIntelManageability task = null;
            Torritix_OOBIntelManageabilityConfigs configRec = getIntelManageabilityConfigRecord(dc, taskRec.Pk_id);
            if (configRec != null)
            {
                task = new Torritix.Command.vProOutOfBand.Data.Tasks.ConfigureIntelManageability();
                initializeTask(dc, taskRec, task);
                task.DesktopPowerPackage = configRec.Desktop_power_pkg.Value;
                task.MobilePowerPackage = configRec.Mobile_power_pkg.Value;
            }
            else
            {
                Log.Write(LogLevelEnum.Error, "STORG-GTM1: Unable to locate configuration record for task: {0}",taskRec.Pk_id);
            }

            return task;
        }

        /// <summary>
        /// Needs both the boot configuration row and at least one device row. If either is missing,
        /// it logs and returns null without building a task.
        /// </summary>
        private Torritix.Command.vProOutOfBand.Data.Tasks.Task getTaskConfigureBoot(TorritixAMTPlugin dc, Torritix_OOBTasks taskRec)
        {
            Torritix.Command.vProOutOfBand.Data.Tasks.ConfigureBoot task = null;
            Torritix_OOBBootConfigs configRec = getBootConfigRecord(dc, taskRec.Pk_id);
            if (configRec != null)
            {
                IEnumerable<Torritix_OOBBootDevices> devRecs = getBootDeviceRecords(dc, configRec.Pk_id);
                if (devRecs.Count() > 0)
                {
                    task = new Torritix.Command.vProOutOfBand.Data.Tasks.ConfigureBoot();
                    initializeTask(dc, taskRec, task);
                    // Enum.ToObject does not check the number, so a stored value with no matching
                    // Persistence member becomes an unnamed enum value rather than an error.
                    task.Persistence = (Persistence)Enum.ToObject(typeof(Persistence), configRec.Persistence);
                    task.ContinueOnError = configRec.Continue_on_error == 1;
                    task.Reboot = configRec.Reboot == 1;
                    BootDevice device;
                    foreach (Torritix_OOBBootDevices devRec in devRecs)
                    {
                        device = (BootDevice)Enum.ToObject(typeof(BootDevice), devRec.Boot_device);
                        // BootOrder is rebuilt from the device rows, each device with its stored
                        // order, the reverse of the loop in createTaskConfigureBoot.
                        task.BootOrder.Add(device, devRec.Boot_order);
                    }
                }
                else
                {
                    Log.Write(LogLevelEnum.Error, "STORG-GTC1: Unable to locate boot device record(s) for task: {0}", taskRec.Pk_id);
                }
            }
            else
            {
                Log.Write(LogLevelEnum.Error, "STORG-GTC2: Unable to locate boot configuration record for task: {0}", taskRec.Pk_id);
            }

            return task;
        }

        /// <summary>
        /// Needs both the BIOS configuration row and at least one attribute row. Otherwise it logs
        /// and returns null. The three flags are true only when their stored value is exactly 1.
        /// </summary>
        private Torritix.Command.vProOutOfBand.Data.Tasks.Task getTaskConfigureBIOS(TorritixAMTPlugin dc, Torritix_OOBTasks taskRec)
        {
            Torritix.Command.vProOutOfBand.Data.Tasks.ConfigureBIOS task = null;
            Torritix_OOBBIOSConfigs configRec = getBIOSConfigRecord(dc, taskRec.Pk_id);
            if (configRec != null)
            {
                IEnumerable<Torritix_OOBBIOSAttributes> attrRecs = getBIOSAttributeRecords(dc, configRec.Pk_id);
                if (attrRecs.Count() > 0)
                {
                    task = new Torritix.Command.vProOutOfBand.Data.Tasks.ConfigureBIOS();
                    initializeTask(dc, taskRec, task);
                    task.ContinueOnError = configRec.Continue_on_error == 1;
                    task.ContinueOnUnavailableBiosAttribute = configRec.Continue_on_unavailable_bios_attribute == 1;
                    task.Reboot = configRec.Reboot == 1;
                    foreach (Torritix_OOBBIOSAttributes attrRec in attrRecs)
                    {
                        // Rebuilds SelectedBIOSAttributes from the stored name/value rows written
                        // by createTaskConfigureBIOS.
                        task.SelectedBIOSAttributes.Add(attrRec.Attribute_name, attrRec.Attribute_value);
                    }
                }
                else
                {
                    Log.Write(LogLevelEnum.Error, "STORG-GTB1: Unable to locate BIOS attribute record(s) for task: {0}", taskRec.Pk_id);
                }
            }
            else
            {
                Log.Write(LogLevelEnum.Error, "STORG-GTB2: Unable to locate BIOS configuration record for task: {0}", taskRec.Pk_id);
            }

            return task;
        }

    }
}
