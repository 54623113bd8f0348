/*
 * Runs stored out-of-band management tasks. StartTasks repeatedly asks storage for the next task
 * whose status is Current and whose scheduled date passes a DateTime.Now filter, then hands it by
 * TaskType to one Execute method; it stops when storage returns no task or a task with no clients.
 * Each Execute method reached from StartTasks marks the task Running and walks its clients,
 * skipping those whose stored result is already Success. It calls the executor with a per-client
 * copy of the shared Connection and stores each client's TaskResults, then sets a final status and
 * the elapsed seconds. Configure, wipe, power and HDD-status tasks first refresh the client's
 * stored SystemInfo through PopulateSystemInfo, while query tasks build a fresh SystemInfo and
 * save a report for non-error results. StartTasks must run first, since it loads the connection
 * template that GetConnection copies.
 */
using Torritix.Command.vProOutOfBand.Data.Reports.BatteryHealth;
using Torritix.Command.vProOutOfBand.Data.Reports.HardwareInventory;
using Torritix.Command.vProOutOfBand.Data.Reports.IntelManageability;
using Torritix.Command.vProOutOfBand.Data.Reports.Provisioning;
using Torritix.Command.vProOutOfBand.Data.Settings.Connection;
using Torritix.Command.vProOutOfBand.Data.Storage;
using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.Command.vProOutOfBand.Execution.Executor;
using Torritix.Command.vProOutOfBand.Execution.Properties;
using System.Threading;
using System.Xml;
using System.Text;
using System.IO;
using System.Linq;



namespace Torritix.Command.vProOutOfBand.Execution.Scheduler
{
    using System;
    using System.Collections.Generic;
    using Torritix.CommonFramework.Logging;

    /// <summary>
    /// Task scheduler
    /// </summary>
    internal class TaskScheduler
    {
        #region Instance Variables

        /// <summary>
        /// Persistence for tasks, results, statuses, system information and reports; every status
        /// read and write in this class goes through it.
        /// </summary>
        private IStorage storage;
        /// <summary>
        /// Performs the per-client operations; its calls may throw, and each caller turns an
        /// exception into an InternalError result instead of letting it escape the client loop.
        /// </summary>
        private ITaskExecutor executor;
        /// <summary>
        /// Connection template loaded by StartTasks; GetConnection builds each client's connection
        /// from it, so it must be set before any task runs.
        /// </summary>
        private Connection connection;

        #endregion

        #region Methods

        /// <summary>
        /// Initializes a new instance of TaskScheduler
        /// </summary>
        internal TaskScheduler()
        {
            // Both collaborators are created here and kept for the scheduler's lifetime; the
            // connection field stays null until StartTasks loads it.
            this.storage = new Storage(true);
            this.executor = new TaskExecutor();
        }
        /// <summary>
        /// Starts the saved tasks
        /// </summary>
        internal void StartTasks()
        {

            // Ends the dispatch loop; it is set when no connection can be loaded, when storage
            // returns no task, or when the returned task has no clients.
            bool noMoreTasks = false;

            // Loaded once per call and reused as the template for every task run in this call.
            this.connection = this.storage.GetConnection();
            // Without connection information no task is fetched at all; the loop below is skipped
            // and queued tasks keep their status.
            if (this.connection == null)
            {
                Log.Write(LogLevelEnum.Trace2, "SCHEDL-STS2: Error encountered while attempting to access connection information");
                noMoreTasks = true;
            }
            else
            {
                Log.Write(LogLevelEnum.Error, "SCHEDL-STS1: Getconnection success");
            }

            
            // Each pass fetches and runs one task. Because the same filter is queried again on
            // each pass, the loop relies on a handled task no longer having Current status; the
            // Execute methods move it to Running and then to a completion status.
            while (!noMoreTasks)
            {
                // The filter is rebuilt on each pass, so the ScheduledDate value is the time of
                // this pass rather than of the first pass.
                TaskFilter tFilter = new TaskFilter();
                tFilter.AddFilter(FilterType.TaskStatus, TaskStatus.Current);
                tFilter.AddFilter(FilterType.ScheduledDate, DateTime.Now);

                // Asks for at most one task; FirstOrDefault yields null when the collection is
                // empty, which ends the loop.
                ICollection<Task> taskList = this.storage.GetTasks(tFilter, 1);
                Task task = taskList.FirstOrDefault();

                // A task with no clients has nothing to run, so it is marked Aborted. It then also
                // fails the next check and falls into the else branch, which ends the loop for
                // this call.
                if (task != null && task.Clients.Count < 1)
                {
                    this.UpdateTaskStatus(task.TaskID, TaskStatus.Aborted);
                }

                // Only a task with at least one client is dispatched, and exactly one Execute
                // method runs per pass.
                if (task != null && task.Clients.Count > 0)
                {

                    // Each Execute method casts the task to the subclass matching its case, so
                    // TaskType must agree with the object's runtime type or the cast throws
                    // InvalidCastException out of this loop.
                    switch (task.TaskType)
                    {
                        case TaskType.ConfigureIntelManageability:
                            this.ExecuteConfigureIntelManageability(task);
                            break;

                        case TaskType.ConfigureBoot:
                            this.ExecuteConfigureBoot(task);
                            break;

                        case TaskType.ConfigureBIOS:
                            this.ExecuteConfigureBIOS(task);
                            break;

                        case TaskType.ConfigureBIOSPassword:
                            this.ExecuteConfigureBIOSPassword(task);
                            break;

                        case TaskType.ManagePower:
                            this.ExecuteManagePower(task);
                            break;

                        case TaskType.WipeHDD:
                            this.ExecuteWipeHdd(task);
                            break;

                        case TaskType.QueryIntelManageability:
                            this.ExecuteQueryIntelManageability(task);
                            break;

                        case TaskType.QueryProvisioning:
                            this.ExecuteQueryProvisioning(task);
                            break;

                        case TaskType.QueryBatteryHealth:
                            this.ExecuteQueryBatteryHealth(task);
                            break;

                        case TaskType.QueryHardwareInventory:
                            this.ExecuteQueryHardwareInventory(task);
                            break;

                        case TaskType.RetrieveHdd:
                            this.ExecuteRetrieveHddStatus(task);
                            break;
                        default:
                            // This logic will not be reached
                            // because the task type is only
                            // assigned from values defined
                            // in the TaskType enumeration
                            Log.Write(LogLevelEnum.Error, "SCHEDL-STS3: Unsupported task type: " + task.TaskType);
                            break;
                    }

                    // Runs after every dispatched task, including one whose Execute method
                    // returned early because its Running status could not be confirmed.
                    this.storage.ManageTaskHistory();
                }
                else
                {
                    noMoreTasks = true;
                }
            }

            // Reached once the loop ends for any of the three reasons that set noMoreTasks.
            Log.Write(LogLevelEnum.Trace2, "SCHEDL-STS4: Exiting (no return value)");
        }

        /// <summary>
        /// Gets the connection information for the specified client
        /// </summary>
        /// <param name="client">the client</param>
        /// <returns>the connection</returns>
        private Connection GetConnection(Client client)
        {
            // Builds a new Connection from the template loaded in StartTasks and overrides only
            // the network address, so every client of a task shares the template's other settings.
            Connection connection = new Connection(this.connection);
            connection.NetworkAddress = client.NetworkAddress;

            Log.Write(LogLevelEnum.Trace2, "SCHEDL-GCT2: connection: " + connection.ToString());

            return connection;
        }

        /// <summary>
        /// Gets the system information for the specified task
        /// </summary>
        /// <param name="connection">the connection information</param>
        /// <param name="systemInfo">the system information</param>
        /// <returns>the task results</returns>
        private TaskResults PopulateSystemInfo(Connection connection, SystemInfo systemInfo)
        {
            // Refreshes a client's system information through the executor before a
            // configure-style operation; callers go on only when the returned code is Success,
            // which is also the only case that writes systemInfo back to storage.
            Log.Write(LogLevelEnum.Trace2, "SCHEDL-PSI1: connection: " + connection.ToString());

            TaskResults taskResults;

            try
            {
                taskResults = this.executor.QuerySystemInfo(connection, systemInfo);
            }
            catch (Exception ex)
            {
                // An exception becomes a new InternalError result carrying the exception message
                // and the client's address, so it never reaches the caller's client loop.
                taskResults = new TaskResults(connection.NetworkAddress, TaskResultCode.InternalError, ex.Message);

                Log.Write(LogLevelEnum.Error, ex, "SCHEDL-PSI2: ");
            }

            // Non-error codes other than Success, such as PartialSuccess, neither store the system
            // information nor log an error, yet the callers still skip their operation for them.
            if (taskResults.ResultCode == TaskResultCode.Success)
            {
                this.storage.SetSystemInfo(systemInfo);
            }
            else if (this.IsErrorLevelCode(taskResults.ResultCode))
            {
                Log.Write(LogLevelEnum.Error, "SCHEDL-PSI3: Error retrieving system information for: " + connection.NetworkAddress);
            }

            Log.Write(LogLevelEnum.Trace2, "SCHEDL-PSI3: taskResults: " + taskResults.ToString());

            return taskResults;
        }

        /// <summary>
        /// Determines if the task has been canceled
        /// </summary>
        /// <param name="taskID">the task ID</param>
        /// <returns>true if canceled, otherwise false</returns>
        private bool IsCanceled(int taskID)
        {
            // A task counts as canceled only when its stored status reads Aborted; the status is
            // re-read from storage on each call, so a cancel made while a task runs is seen before
            // the next client.
            return this.storage.GetTaskStatus(taskID) == TaskStatus.Aborted;
        }

        /// <summary>
        /// Determines if the result code represents an error level code
        /// </summary>
        /// <param name="resultCode">the result code to evaluate</param>
        /// <returns>true if error level code, otherwise false</returns>
        private bool IsErrorLevelCode(TaskResultCode resultCode)
        {
            // Five codes count as non-error; any other code, including NotStarted and
            // InternalError, is treated as an error. For example, InProgress and Wiped return
            // false here and so add nothing to a task's error count.
            if (resultCode == TaskResultCode.Success ||
                resultCode == TaskResultCode.PartialSuccess ||
                resultCode == TaskResultCode.NotApplicable ||
                resultCode == TaskResultCode.InProgress ||
                resultCode == TaskResultCode.Wiped)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Updates the status of the specified task result
        /// </summary>
        /// <param name="taskID">the task ID</param>
        /// <param name="taskResults">the task results</param>
        private void UpdateTaskResults(int taskID, TaskResults taskResults)
        {
            // Stores one client's results under the task ID; the client is identified by the
            // network address the TaskResults carries.
            this.storage.SetTaskResults(taskID, taskResults);
        }

        /// <summary>
        /// Sets the completion status for the task
        /// </summary>
        /// <param name="taskID">the task ID</param>
        /// <param name="canceled"> an indicator of whether or not the task was canceled</param>
        /// <param name="errorCount">the error count</param>
        /// <param name="continueOnError"> an indicator of whether or not to continue execution in the case of error</param>
        private void SetCompletionStatus(int taskID, bool canceled, int errorCount, bool continueOnError)
        {
            // When canceled, the status is left untouched, so the Aborted value that IsCanceled
            // saw remains the task's final status.
            if (canceled)
            {
                // No need to set status if task has been canceled
                return;
            }

            TaskStatus status;
            // Worked cases: errorCount 0 gives Completed; errorCount 2 with continueOnError true
            // gives CompleteWithError; errorCount 1 with continueOnError false gives
            // AbortedWithError. Tasks without a ContinueOnError setting pass true, so they never
            // end as AbortedWithError.
            if (errorCount > 0)
            {
                if (continueOnError)
                {
                    status = TaskStatus.CompleteWithError;
                }
                else
                {
                    status = TaskStatus.AbortedWithError;
                }
            }
            else
            {
                status = TaskStatus.Completed;
            }

            this.UpdateTaskStatus(taskID, status);
        }

        /// <summary>
        /// Updates the status of the specified task
        /// </summary>
        /// <param name="taskID">the task ID</param>
        /// <param name="newStatus">the new task status</param>
        /// <returns>true if updated, otherwise false</returns>
        private bool UpdateTaskStatus(int taskID, TaskStatus newStatus)
        {
            // Pause in milliseconds before reading the status back to check that the write took
            // effect.
            const int VerificationWaitTime = 100;

            bool updated = true;

            // The prior status decides what a failed read-back means below.
            TaskStatus origStatus = this.storage.GetTaskStatus(taskID);
            this.storage.SetTaskStatus(taskID, newStatus);

            // Blocks the calling thread; each Execute method pays this pause when marking its task
            // Running and again when SetCompletionStatus writes the final status.
            System.Threading.Thread.Sleep(VerificationWaitTime);

            // If the read-back differs and the task was Current before the write, the method
            // reports failure and the caller abandons the task; from any other prior status it
            // writes once more and reports success without reading back again.
            if (storage.GetTaskStatus(taskID) != newStatus)
            {
                if (origStatus == TaskStatus.Current)
                {
                    updated = false;
                }
                else
                {
                    // Try again
                    storage.SetTaskStatus(taskID, newStatus);
                }
            }

            // The Execute methods check this result before running; StartTasks' abort path and
            // SetCompletionStatus ignore it.
            return updated;
        }

        /// <summary>
        /// Updates the execution time for the specified task
        /// </summary>
        /// <param name="taskID">the task ID</param>
        /// <param name="executionTime">the execution time</param>
        private void UpdateTaskExecutionTime(int taskID, int executionTime)
        {
            // Seconds, as computed by the caller from its own start time.
            this.storage.SetTaskExecutionTime(taskID, executionTime);
        }

        /// <summary>
        /// Executes ConfigureIntelManagement task
        /// </summary>
        /// <param name="task">The task to execute</param>
        private void ExecuteConfigureIntelManageability(Task task)
        {
            // Flow shared by the configure, wipe, power and HDD-status executors: confirm Running,
            // then for each client check cancellation, skip clients already at Success, refresh
            // system information, run the operation, count error-level results and store each
            // result.
            Log.Write(LogLevelEnum.Trace2, "SCHEDL-EIM1: task: " + task.ToString());

            // If Running can't be confirmed, the method returns with no results, final status or
            // execution time written.
            if (!this.UpdateTaskStatus(task.TaskID, TaskStatus.Running))
            {
                Log.Write(LogLevelEnum.Trace2, "SCHEDL-EIM4: Exiting (no return value)");
                return;
            }

            // The cast holds because StartTasks sends only TaskType.ConfigureIntelManageability
            // tasks here.
            ConfigureIntelManageability configureIME = (ConfigureIntelManageability)task;
            ICollection<Client> clientInfoList = configureIME.Clients;

            // Timing starts after the status update, so the verification pause in UpdateTaskStatus
            // isn't counted.
            DateTime startTime = DateTime.Now;

            // canceled records a mid-run cancel so SetCompletionStatus leaves the Aborted status
            // in place; errorCount feeds the final status.
            bool canceled = false;
            int errorCount = 0;

            foreach (Client client in clientInfoList)
            {
                // Checked before every client, so a cancel stops the run between clients; the
                // client already being processed still finishes.
                if (this.IsCanceled(task.TaskID))
                {
                    canceled = true;
                    break;
                }

                // Loads any result stored for this client earlier; this object is also what the
                // no-record branch below marks as failed.
                TaskResults taskResults = this.storage.GetTaskResults(task.TaskID, client.NetworkAddress);

                // Skipping clients already at Success lets a rerun of the same task touch only
                // clients that did not succeed.
                if (taskResults.ResultCode == TaskResultCode.Success)
                {
                    // No need to continue if task result has been marked success
                    continue;
                }

                Connection connection = this.GetConnection(client);

                // A stored system information record is required; a client without one is failed
                // without being contacted.
                SystemInfo systemInfo = this.storage.GetSystemInfo(client.NetworkAddress);

                if (systemInfo != null)
                {
                    // The refresh result replaces the loaded result; any code other than Success
                    // skips the operation, and that refresh result is what gets stored.
                    taskResults = this.PopulateSystemInfo(connection, systemInfo);

                    if (taskResults.ResultCode == TaskResultCode.Success)
                    {
                        try
                        {
                            // When the call returns, its result replaces the refresh result
                            // entirely.
                            taskResults = this.executor.ConfigureIntelManageability(connection, systemInfo, configureIME);
                        }
                        catch (Exception ex)
                        {
                            // Mutates the refresh result object rather than creating a new one, so
                            // its other fields stay as the refresh set them.
                            taskResults.ResultCode = TaskResultCode.InternalError;
                            taskResults.ResultDescription = ex.Message;
                            Log.Write(LogLevelEnum.Error, ex, "SCHEDL-EIM2 ");
                        }
                    }
                }
                else
                {
                    Log.Write(LogLevelEnum.Error, "SCHEDL-EIM3: [SYSTEM ERROR] Unable to locate system information record for client: {0}", client.NetworkAddress);
                    // The result loaded from storage is marked InternalError with the
                    // missing-record description.
                    taskResults.ResultCode = TaskResultCode.InternalError;
                    taskResults.ResultDescription = ResultDescription.Default.NO_SYSTEMINFO_RECORD;
                }

                // Only error-level codes count; PartialSuccess or NotApplicable leave errorCount
                // unchanged.
                if (this.IsErrorLevelCode(taskResults.ResultCode))
                {
                    errorCount++;
                }

                // Stored for every client reached, whether it succeeded or failed.
                this.UpdateTaskResults(task.TaskID, taskResults);
            }

            // Passes true, so this task type never ends as AbortedWithError; errors give
            // CompleteWithError.
            this.SetCompletionStatus(task.TaskID, canceled, errorCount, true);

            // Whole seconds, truncated by the cast: 59.9 seconds of work records 59.
            int executionTime = (int)DateTime.Now.Subtract(startTime).TotalSeconds;
            this.UpdateTaskExecutionTime(task.TaskID, executionTime);

            Log.Write(LogLevelEnum.Trace2, "SCHEDL-EIM4: Exiting (no return value)");
        }

        /// <summary>
        /// Battery health query: same status, cancel and skip handling as the configure executors,
        /// but it needs no stored system information; it passes a SystemInfo built from the client
        /// and an empty battery list to the executor and saves a BatteryHealth report only for
        /// non-error results.
        /// </summary>
        private void ExecuteQueryBatteryHealth(Task task)
        {
            Log.Write(LogLevelEnum.Trace2, "SCHEDL-EBH1: task: " + task.ToString());

            if (!this.UpdateTaskStatus(task.TaskID, TaskStatus.Running))
            {
                Log.Write(LogLevelEnum.Trace2, "SCHEDL-EBH3: Exiting (no return value)");
                return;
            }

            QueryBatteryHealth queryBatteryHealth = (QueryBatteryHealth)task;
            ICollection<Client> clientInfoList = queryBatteryHealth.Clients;

            DateTime startTime = DateTime.Now;

            bool canceled = false;
            int errorCount = 0;

            foreach (Client client in clientInfoList)
            {
                if (this.IsCanceled(task.TaskID))
                {
                    canceled = true;
                    break;
                }

                TaskResults taskResults = this.storage.GetTaskResults(task.TaskID, client.NetworkAddress);

                if (taskResults.ResultCode == TaskResultCode.Success)
                {
                    // No need to continue if task result has been marked success
                    continue;
                }

                Connection connection = this.GetConnection(client);

                // A SystemInfo built from the client takes the place of the stored record lookup;
                // the same object is later attached to the report.
                SystemInfo systemInfo = new SystemInfo(client);

                // No need for system information for this task.

                ICollection<BatteryInfo> colBatteryInfo = new List<BatteryInfo>();
                try
                {
                    taskResults = this.executor.QueryBatteryHealth(connection, systemInfo, colBatteryInfo);
                }
                catch (Exception ex)
                {
                    // On an exception, the result loaded from storage is mutated to InternalError,
                    // and no report is written for this client.
                    taskResults.ResultCode = TaskResultCode.InternalError;
                    taskResults.ResultDescription = ex.Message;
                    Log.Write(LogLevelEnum.Error, ex, "SCHEDL-EBH2: ");
                }

                // Non-error results, including PartialSuccess and NotApplicable, produce a report;
                // error-level results produce none.
                if (this.IsErrorLevelCode(taskResults.ResultCode))
                {
                    errorCount++;
                }
                else
                {
                    // The report is keyed by the client's network address and holds the same list
                    // instance passed to the executor.
                    BatteryHealth batteryHealth = new BatteryHealth(client.NetworkAddress);
                    batteryHealth.SystemInfo = systemInfo;
                    batteryHealth.ColBatteryInfo = colBatteryInfo;

                    // Put report content
                    this.storage.SetReportContent(batteryHealth);
                }

                this.UpdateTaskResults(task.TaskID, taskResults);
            }

            // Always continues past errors, so the final status is Completed or CompleteWithError
            // unless canceled.
            this.SetCompletionStatus(task.TaskID, canceled, errorCount, true);

            int executionTime = (int)DateTime.Now.Subtract(startTime).TotalSeconds;
            this.UpdateTaskExecutionTime(task.TaskID, executionTime);

            Log.Write(LogLevelEnum.Trace2, "SCHEDL-EBH3: Exiting (no return value)");
        }

        /// <summary>
        /// BIOS password configuration: same per-client flow as ExecuteConfigureIntelManageability,
        /// except that the task's ContinueOnError setting can stop the run at the first error-level
        /// result.
        /// </summary>
        private void ExecuteConfigureBIOSPassword(Task task)
        {
            Log.Write(LogLevelEnum.Trace2, "SCHEDL-ECP1: task: " + task.ToString());

            if (!this.UpdateTaskStatus(task.TaskID, TaskStatus.Running))
            {
                Log.Write(LogLevelEnum.Trace2, "SCHEDL-ECP4: Exiting (no return value)");
                return;
            }

            ConfigureBIOSPassword configBIOSPassword = (ConfigureBIOSPassword)task;
            ICollection<Client> clientInfoList = configBIOSPassword.Clients;

            DateTime startTime = DateTime.Now;

            bool canceled = false;
            int errorCount = 0;

            foreach (Client client in clientInfoList)
            {
                if (this.IsCanceled(task.TaskID))
                {
                    canceled = true;
                    break;
                }

                TaskResults taskResults = this.storage.GetTaskResults(task.TaskID, client.NetworkAddress);

                if (taskResults.ResultCode == TaskResultCode.Success)
                {
                    // No need to continue if task result has been marked success
                    continue;
                }

                Connection connection = this.GetConnection(client);

                SystemInfo systemInfo = this.storage.GetSystemInfo(client.NetworkAddress);

                if (systemInfo != null)
                {
                    taskResults = this.PopulateSystemInfo(connection, systemInfo);

                    if (taskResults.ResultCode == TaskResultCode.Success)
                    {
                        try
                        {
                            taskResults = this.executor.ConfigureBIOSPassword(connection, systemInfo, configBIOSPassword);
                        }
                        catch (Exception ex)
                        {
                            taskResults.ResultCode = TaskResultCode.InternalError;
                            taskResults.ResultDescription = ex.Message;
                            Log.Write(LogLevelEnum.Error, ex, "SCHEDL-ECP2");
                        }
                    }
                }
                else
                {
                    Log.Write(LogLevelEnum.Error, "SCHEDL-ECP3: [SYSTEM ERROR] Unable to locate system information record for client: {0}", client.NetworkAddress);
                    taskResults.ResultCode = TaskResultCode.InternalError;
                    taskResults.ResultDescription = ResultDescription.Default.NO_SYSTEMINFO_RECORD;
                }

                if (this.IsErrorLevelCode(taskResults.ResultCode))
                {
                    errorCount++;
                }

                // The failing client's result is stored before the loop may break, so it is
                // recorded even when the run stops.
                this.UpdateTaskResults(task.TaskID, taskResults);

                // Clients after the break are never contacted and keep whatever result storage
                // already held for them.
                if (errorCount > 0 && !configBIOSPassword.ContinueOnError)
                {
                    // The execution status is set to an error level and 
                    // the error level value of the ContinueOnError switch
                    // requires execution to stop so...

                    break;
                }
            }

            // Passes the task's own flag, so a stop after an error yields AbortedWithError, while
            // ContinueOnError true yields CompleteWithError.
            this.SetCompletionStatus(task.TaskID, canceled, errorCount, configBIOSPassword.ContinueOnError);

            int executionTime = (int)DateTime.Now.Subtract(startTime).TotalSeconds;
            this.UpdateTaskExecutionTime(task.TaskID, executionTime);

            Log.Write(LogLevelEnum.Trace2, "SCHEDL-ECP4: Exiting (no return value)");
        }

        /// <summary>
        /// Manageability query: follows the battery health flow with a single
        /// IntelManageabilityInfo object instead of a list, saving an IntelManageability report for
        /// non-error results.
        /// </summary>
        private void ExecuteQueryIntelManageability(Task task)
        {
            Log.Write(LogLevelEnum.Trace2, "SCHEDL-EQI1: task: " + task.ToString());

            if (!this.UpdateTaskStatus(task.TaskID, TaskStatus.Running))
            {
                Log.Write(LogLevelEnum.Trace2, "SCHEDL-EQI3: Exiting (no return value)");
                return;
            }

            QueryIntelManageability queryIME = (QueryIntelManageability)task;
            ICollection<Client> clientInfoList = queryIME.Clients;

            DateTime startTime = DateTime.Now;

            bool canceled = false;
            int errorCount = 0;

            foreach (Client client in clientInfoList)
            {
                if (this.IsCanceled(task.TaskID))
                {
                    canceled = true;
                    break;
                }

                TaskResults taskResults = this.storage.GetTaskResults(task.TaskID, client.NetworkAddress);

                if (taskResults.ResultCode == TaskResultCode.Success)
                {
                    // No need to continue if task result has been marked success
                    continue;
                }

                Connection connection = this.GetConnection(client);

                // No stored record is needed; a SystemInfo built from the client is passed to the
                // executor and later attached to the report.
                SystemInfo systemInfo = new SystemInfo(client);

                // No need for system information for this task.

                IntelManageabilityInfo intelManageabilityInfo = new IntelManageabilityInfo();
                try
                {
                    taskResults = this.executor.QueryIntelManageability(connection, systemInfo, intelManageabilityInfo);
                }
                catch (Exception ex)
                {
                    // The exception path marks the loaded result InternalError, so no report is
                    // saved for this client.
                    taskResults.ResultCode = TaskResultCode.InternalError;
                    taskResults.ResultDescription = ex.Message;
                    Log.Write(LogLevelEnum.Error, ex, "SCHEDL-EQI2");
                }

                if (this.IsErrorLevelCode(taskResults.ResultCode))
                {
                    errorCount++;
                }
                else
                {
                    // The report is keyed by network address and carries the same objects passed
                    // to the executor.
                    IntelManageability intelManageability = new IntelManageability(client.NetworkAddress);
                    intelManageability.SystemInfo = systemInfo;
                    intelManageability.IntelManageabilityInfo = intelManageabilityInfo;

                    // Put report content
                    this.storage.SetReportContent(intelManageability);
                }

                this.UpdateTaskResults(task.TaskID, taskResults);
            }

            // Always continues past errors; only a cancel keeps Aborted as the final status.
            this.SetCompletionStatus(task.TaskID, canceled, errorCount, true);

            int executionTime = (int)DateTime.Now.Subtract(startTime).TotalSeconds;
            this.UpdateTaskExecutionTime(task.TaskID, executionTime);

            Log.Write(LogLevelEnum.Trace2, "SCHEDL-EQI3: Exiting (no return value)");
        }

        /// <summary>
        /// Executes ConfigureBoot task
        /// </summary>
        /// <param name="task">The task to execute</param>
        private void ExecuteConfigureBoot(Task task)
        {
            // Boot configuration follows the BIOS password flow, including the stop at the first
            // error when ContinueOnError is false.
            Log.Write(LogLevelEnum.Trace2, "SCHEDL-ECT1: task: " + task.ToString());

            if (!this.UpdateTaskStatus(task.TaskID, TaskStatus.Running))
            {
                Log.Write(LogLevelEnum.Trace2, "SCHEDL-ECT4: Exiting  (no return value)");
                return;
            }

            ConfigureBoot configureBoot = (ConfigureBoot)task;
            ICollection<Client> clientInfoList = configureBoot.Clients;

            DateTime startTime = DateTime.Now;

            bool canceled = false;
            int errorCount = 0;

            foreach (Client client in clientInfoList)
            {
                if (this.IsCanceled(task.TaskID))
                {
                    canceled = true;
                    break;
                }

                TaskResults taskResults = this.storage.GetTaskResults(task.TaskID, client.NetworkAddress);

                if (taskResults.ResultCode == TaskResultCode.Success)
                {
                    // No need to continue if task result has been marked success
                    continue;
                }

                Connection connection = this.GetConnection(client);

                SystemInfo systemInfo = this.storage.GetSystemInfo(client.NetworkAddress);

                if (systemInfo != null)
                {
                    taskResults = this.PopulateSystemInfo(connection, systemInfo);

                    if (taskResults.ResultCode == TaskResultCode.Success)
                    {
                        try
                        {
                            taskResults = this.executor.ConfigureBoot(connection, systemInfo, configureBoot);
                        }
                        catch (Exception ex)
                        {
                            taskResults.ResultCode = TaskResultCode.InternalError;
                            taskResults.ResultDescription = ex.Message;
                            Log.Write(LogLevelEnum.Error, ex, "SCHEDL-ECT2 ");
                        }
                    }
                }
                else
                {
                    Log.Write(LogLevelEnum.Error, "SCHEDL-ECT3: [SYSTEM ERROR] Unable to locate system information record for client: {0}", client.NetworkAddress);
                    taskResults.ResultCode = TaskResultCode.InternalError;
                    taskResults.ResultDescription = ResultDescription.Default.NO_SYSTEMINFO_RECORD;
                }

                if (this.IsErrorLevelCode(taskResults.ResultCode))
                {
                    errorCount++;
                }

                this.UpdateTaskResults(task.TaskID, taskResults);

                // The break happens after the result is stored; canceled stays false, so
                // SetCompletionStatus still writes a final status.
                if (errorCount > 0 && !configureBoot.ContinueOnError)
                {
                    break;
                }
            }

            // Worked case: with ContinueOnError false and the second of three clients failing, the
            // third client is never contacted and the task ends as AbortedWithError.
            this.SetCompletionStatus(task.TaskID, canceled, errorCount, configureBoot.ContinueOnError);

            int executionTime = (int)DateTime.Now.Subtract(startTime).TotalSeconds;
            this.UpdateTaskExecutionTime(task.TaskID, executionTime);

            Log.Write(LogLevelEnum.Trace2, "SCHEDL-ECT4: Exiting  (no return value)");
        }

        /// <summary>
        /// executes RetrieveStatus task
        /// </summary>
        /// <param name="task">The task to execute</param>
        private void ExecuteRetrieveHddStatus(Task task)
        {
            // HDD status retrieval: refreshes stored system information, then asks the executor
            // for each client's status, continuing past errors.
            Log.Write(LogLevelEnum.Trace2, "SCHEDL-ERH1: task: " + task.ToString());

            if (!this.UpdateTaskStatus(task.TaskID, TaskStatus.Running))
            {
                Log.Write(LogLevelEnum.Trace2, "SCHEDL-ERH4: Exiting ExecuteRetrieveHddStatus (no return value)");
                return;
            }

            RetrieveHdd retrieveStatus = (RetrieveHdd)task;
            ICollection<Client> clientInfoList = retrieveStatus.Clients;

            DateTime startTime = DateTime.Now;

            bool canceled = false;
            int errorCount = 0;

            foreach (Client client in clientInfoList)
            {
                if (this.IsCanceled(task.TaskID))
                {
                    canceled = true;
                    break;
                }

                TaskResults taskResults = this.storage.GetTaskResults(task.TaskID, client.NetworkAddress);

                if (taskResults.ResultCode == TaskResultCode.Success)
                {
                    // No need to continue if task result has been marked success
                    continue;
                }

                Connection connection = this.GetConnection(client);

                SystemInfo systemInfo = this.storage.GetSystemInfo(client.NetworkAddress);

                if (systemInfo != null)
                {
                    taskResults = this.PopulateSystemInfo(connection, systemInfo);
                    if (taskResults.ResultCode == TaskResultCode.Success)
                    {
                        try
                        {
                            // If this call returns InProgress or Wiped, IsErrorLevelCode treats
                            // them as non-error, so they don't count toward errorCount.
                            taskResults = this.executor.RetrieveStatusHDD(connection, systemInfo, retrieveStatus);
                        }
                        catch (Exception ex)
                        {
                            taskResults.ResultCode = TaskResultCode.InternalError;
                            taskResults.ResultDescription = ex.Message;
                            Log.Write(LogLevelEnum.Error, ex, "SCHEDL-ERH2 ");
                        }
                    }
                }
                else
                {
                    Log.Write(LogLevelEnum.Error, "SCHEDL-ERH3: [SYSTEM ERROR] Unable to locate system information record for client: {0}", client.NetworkAddress);
                    taskResults.ResultCode = TaskResultCode.InternalError;
                    taskResults.ResultDescription = ResultDescription.Default.NO_SYSTEMINFO_RECORD;
                }

                if (this.IsErrorLevelCode(taskResults.ResultCode))
                {
                    errorCount++;
                }

                this.UpdateTaskResults(task.TaskID, taskResults);
            }

            // Always passes true, so errors give CompleteWithError rather than stopping the run.
            this.SetCompletionStatus(task.TaskID, canceled, errorCount, true);

            int executionTime = (int)DateTime.Now.Subtract(startTime).TotalSeconds;
            this.UpdateTaskExecutionTime(task.TaskID, executionTime);

            Log.Write(LogLevelEnum.Trace2, "SCHEDL-ERH4: Exiting ExecuteRetrieveHddStatus (no return value)");
        }

        // This function is for STATUS Check Table Start
        private void ExecuteStatus(Task task, bool forSimulator)
        {
            // File-exchange status check: writes a request file naming every client, waits for
            // StatusReport.xml to be rewritten and unlocked, then maps each reported client's
            // HDDStatus into its stored result. It logs nothing on entry and has no per-client
            // cancel check or Success skip.
            if (!this.UpdateTaskStatus(task.TaskID, TaskStatus.Running))
            {
                return;
            }

            RetrieveHdd retrieveStatus = (RetrieveHdd)task;
            ICollection<Client> clientInfoList = retrieveStatus.Clients;

            DateTime startTime = DateTime.Now;

            bool canceled = false;
            int errorCount = 0;

            // Cancellation is checked once, before any file is written; a cancel after this point
            // isn't seen by this method.
            if (this.IsCanceled(task.TaskID))
            {
                canceled = true;
            }
            else if (forSimulator == true)
            {

                // Response folder under the process's current directory; it is created if absent
                // so the wait below has a folder to poll.
                String fileExistsPath = Path.Combine(Directory.GetCurrentDirectory(), "StatusReport");
                if (!Directory.Exists(fileExistsPath))
                {
                    Directory.CreateDirectory(fileExistsPath);
                }

                DateTime fileModifiedTime;

                // Captures the report's write time before the request is written; the wait below
                // treats any later change as a new report. With no report file yet, the current
                // time is used instead.
                if (File.Exists(Path.Combine(fileExistsPath, "StatusReport.xml")))
                {
                    fileModifiedTime = File.GetLastWriteTime(Path.Combine(fileExistsPath, "StatusReport.xml"));
                }
                else
                {
                    fileModifiedTime = DateTime.Now;
                }

                // The timestamp uses a 12-hour clock with an AM/PM designator and second
                // resolution, so request names differ only between seconds.
                String systemName = String.Format("text-{0:yyyy-MM-dd_hh-mm-ss-tt}", DateTime.Now);
                String inputDir = Path.Combine(Directory.GetCurrentDirectory(), "Status");

                if (!Directory.Exists(inputDir))
                {
                    Directory.CreateDirectory(inputDir);
                }

                // The request file is written in UTF-8 with a standalone declaration; its path is
                // joined with a backslash separator.
                XmlTextWriter writer = new XmlTextWriter(inputDir + "\\" + "Status" + "-" + systemName + ".xml", System.Text.Encoding.UTF8);
                writer.WriteStartDocument(true);
                writer.Formatting = Formatting.Indented;
                writer.Indentation = 2;
                writer.WriteStartElement("Clients");
                // Only a placeholder; the request loop replaces it with each client's stored
                // result.
                TaskResults taskResults = new TaskResults();

                foreach (Client client in clientInfoList)
                {
                    // Results are loaded per client, but only the last one loaded survives the
                    // loop; it is the object the response loop fills in.
                    taskResults = this.storage.GetTaskResults(task.TaskID, client.NetworkAddress);

                    try
                    {
                        // Each client becomes an empty Client element carrying only an ip
                        // attribute.
                        writer.WriteStartElement("Client");
                        writer.WriteAttributeString("ip", client.NetworkAddress);
                        writer.WriteEndElement();

                    }
                    catch (Exception ex)
                    {
                        // A write failure marks the loaded result InternalError; that result isn't
                        // stored at this point.
                        taskResults.ResultCode = TaskResultCode.InternalError;
                        taskResults.ResultDescription = ex.Message;
                        Log.Write(LogLevelEnum.Error, ex, "SCHEDL-EXS1");
                    }

                }
                // Closing the writer finishes the root element and flushes the complete request to
                // disk before the wait starts.
                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Close();
                // Waits until StatusReport.xml's write time differs from the captured one and the
                // folder holds at least one file; the loop blocks the thread until then.
                do
                {
                } while (fileModifiedTime == File.GetLastWriteTime(Path.Combine(fileExistsPath, "StatusReport.xml")) || Directory.GetFiles(fileExistsPath).Length == 0);
                FileInfo file = new FileInfo(Path.Combine(fileExistsPath, "StatusReport.xml"));   //chk file accessd by other app or nt, if found dnt read and wait
                // Then waits until the report can be opened with no sharing, so it isn't read
                // while another process still holds it.
                do
                {
                } while (this.IsFileLocked(file));

                // Resolvers are nulled on both the reader and the document so no external DTD or
                // entity is fetched while loading.
                XmlTextReader inputFile = new XmlTextReader(fileExistsPath + "\\" + "StatusReport.xml");
                inputFile.XmlResolver = null;
                XmlDocument myInputDocReader = new XmlDocument();
                myInputDocReader.XmlResolver = null;
                myInputDocReader.Load(inputFile);
                // Expects a Clients element anywhere in the document; each direct Client child is
                // one reported client.
                XmlNode mynodereader = myInputDocReader.SelectSingleNode("//Clients");
                XmlNodeList myNodeListReader = mynodereader.SelectNodes("Client");
                int itr;
                foreach (XmlNode node in myNodeListReader)
                {

                    // Attributes are read in document order; ip sets the result's address and
                    // HDDStatus sets its code and description, while other attributes are ignored.
                    for (itr = 0; itr < node.Attributes.Count; itr++)
                    {
                        switch (node.Attributes[itr].Name)
                        {
                            case "ip":
                                taskResults.NetworkAddress = node.Attributes[itr].Value;
                                break;

                            case "HDDStatus":
                                String testing = node.Attributes[itr].Value;
                                // Matching is case-insensitive through ToUpper: armed maps to
                                // InProgress, unarmed to Wiped, error to InternalError, complete
                                // to Success, and any other value to NotStarted.
                                if (testing.ToUpper() == "ARMED")
                                {
                                    taskResults.ResultCode = TaskResultCode.InProgress;
                                    taskResults.ResultDescription = "Remote wipe in-progress";
                                }
                                else if (testing.ToUpper() == "UNARMED")
                                {
                                    taskResults.ResultCode = TaskResultCode.Wiped;
                                    taskResults.ResultDescription = "System Completed Remote Wipe process";
                                }
                                else if (testing.ToUpper() == "ERROR")
                                {
                                    taskResults.ResultCode = TaskResultCode.InternalError;
                                    taskResults.ResultDescription = "Error While Remote Wipe";
                                }
                                else if (testing.ToUpper() == "COMPLETE")
                                {
                                    taskResults.ResultCode = TaskResultCode.Success;
                                    taskResults.ResultDescription = "Remote wipe Successful";
                                }
                                else
                                {
                                    taskResults.ResultCode = TaskResultCode.NotStarted;
                                    taskResults.ResultDescription = "Remote wipe not started";
                                }
                                break;
                        }
                    }
                    // Cleared before each node's result is stored.
                    taskResults.ResultUnavailableAttributes = "";

                    // Update Results Table
                    this.UpdateTaskResults(task.TaskID, taskResults);
                }
                // The reader is closed only after every node has been stored.
                inputFile.Close();

            }

            // errorCount is never incremented here, so the status becomes Completed unless the
            // early cancel check fired.
            this.SetCompletionStatus(task.TaskID, canceled, errorCount, true);

            // Elapsed seconds include the whole wait for the report file.
            int executionTime = (int)DateTime.Now.Subtract(startTime).TotalSeconds;
            this.UpdateTaskExecutionTime(task.TaskID, executionTime);

        }

        // This function is for STATUS Check Table End
        protected bool IsFileLocked(FileInfo file)
        {
            // Reports a file as locked when an exclusive read open fails with IOException; since
            // FileNotFoundException derives from IOException, a missing file also counts as
            // locked, and other exception types propagate.
            FileStream stream = null;

            try
            {
                stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None);
            }
            catch (IOException)
            {
                return true;
            }
            finally
            {
                // Closes the probe stream right away so the check itself doesn't keep the file
                // locked.
                if (stream != null)
                    stream.Close();
            }

            return false;
        }

        /// <summary>
        /// Executes WipeHdd task
        /// </summary>
        /// <param name="task">The task to execute</param>
        private void ExecuteWipeHdd(Task task)
        {
            // HDD wipe: same per-client flow as the configure executors, refreshing stored system
            // information before each wipe request and attempting every client whatever the
            // errors.
            Log.Write(LogLevelEnum.Trace2, "SCHEDL-EWH1: task: " + task.ToString());

            if (!this.UpdateTaskStatus(task.TaskID, TaskStatus.Running))
            {
                Log.Write(LogLevelEnum.Trace2, "SCHEDL-EWH6: Exiting (no return value)");
                return;
            }

            WipeHdd wipeHDD = (WipeHdd)task;
            ICollection<Client> clientInfoList = wipeHDD.Clients;

            DateTime startTime = DateTime.Now;

            bool canceled = false;
            int errorCount = 0;

            foreach (Client client in clientInfoList)
            {
                if (this.IsCanceled(task.TaskID))
                {
                    canceled = true;
                    break;
                }

                TaskResults taskResults = this.storage.GetTaskResults(task.TaskID, client.NetworkAddress);

                if (taskResults.ResultCode == TaskResultCode.Success)
                {
                    // No need to continue if task result has been marked success
                    continue;
                }

                Connection connection = this.GetConnection(client);

                SystemInfo systemInfo = this.storage.GetSystemInfo(client.NetworkAddress);

                if (systemInfo != null)
                {
                    taskResults = this.PopulateSystemInfo(connection, systemInfo);

                    if (taskResults.ResultCode == TaskResultCode.Success)
                    {
                        try
                        {
                            // Only reached when the refresh returned Success; a failed refresh
                            // means no wipe request is sent for that client.
                            taskResults = this.executor.WipeHdd(connection, systemInfo, wipeHDD);
                        }
                        catch (Exception ex)
                        {
                            taskResults.ResultCode = TaskResultCode.InternalError;
                            taskResults.ResultDescription = ex.Message;
                            Log.Write(LogLevelEnum.Error, ex, "SCHEDL-EWH4");
                        }
                    }
                }
                else
                {
                    Log.Write(LogLevelEnum.Error, "SCHEDL-EWH5: [SYSTEM ERROR] Unable to locate system information record for client: {0}", client.NetworkAddress);
                    taskResults.ResultCode = TaskResultCode.InternalError;
                    taskResults.ResultDescription = ResultDescription.Default.NO_SYSTEMINFO_RECORD;
                }

                if (this.IsErrorLevelCode(taskResults.ResultCode))
                {
                    errorCount++;
                }

                this.UpdateTaskResults(task.TaskID, taskResults);
            }

            // Passes true, so errors never stop the run and give CompleteWithError.
            this.SetCompletionStatus(task.TaskID, canceled, errorCount, true);

            int executionTime = (int)DateTime.Now.Subtract(startTime).TotalSeconds;
            this.UpdateTaskExecutionTime(task.TaskID, executionTime);
            Log.Write(LogLevelEnum.Trace2, "SCHEDL-EWH6: Exiting (no return value)");
        }

        /// <summary>
        /// Executes ManagePower task
        /// </summary>
        /// <param name="task">he task to execute</param>
        private void ExecuteManagePower(Task task)
        {
            // Power management: same flow as the wipe executor, calling the executor's ManagePower
            // for each client and continuing past errors.
            Log.Write(LogLevelEnum.Trace2, "SCHEDL-EMP: task: " + task.ToString());

            if (!this.UpdateTaskStatus(task.TaskID, TaskStatus.Running))
            {
                Log.Write(LogLevelEnum.Trace2, "SCHEDL-EMP4: Exiting (no return value)");
                return;
            }

            ManagePower managePower = (ManagePower)task;
            ICollection<Client> clientInfoList = managePower.Clients;

            DateTime startTime = DateTime.Now;

            bool canceled = false;
            int errorCount = 0;

            foreach (Client client in clientInfoList)
            {
                if (this.IsCanceled(task.TaskID))
                {
                    canceled = true;
                    break;
                }

                TaskResults taskResults = this.storage.GetTaskResults(task.TaskID, client.NetworkAddress);

                if (taskResults.ResultCode == TaskResultCode.Success)
                {
                    // No need to continue if task result has been marked success
                    continue;
                }

                Connection connection = this.GetConnection(client);

                SystemInfo systemInfo = this.storage.GetSystemInfo(client.NetworkAddress);

                if (systemInfo != null)
                {
                    taskResults = this.PopulateSystemInfo(connection, systemInfo);
                    if (taskResults.ResultCode == TaskResultCode.Success)
                    {
                        try
                        {
                            // Replaces the refresh result only when the call returns; an exception
                            // leaves the refresh result to be marked InternalError.
                            taskResults = this.executor.ManagePower(connection, systemInfo, managePower);
                        }
                        catch (Exception ex)
                        {
                            taskResults.ResultCode = TaskResultCode.InternalError;
                            taskResults.ResultDescription = ex.Message;
                            Log.Write(LogLevelEnum.Error, ex, "SCHEDL-EMP2");
                        }
                    }
                }
                else
                {
                    Log.Write(LogLevelEnum.Error, "SCHEDL-EMP3: [SYSTEM ERROR] Unable to locate system information record for client: {0}", client.NetworkAddress);
                    taskResults.ResultCode = TaskResultCode.InternalError;
                    taskResults.ResultDescription = ResultDescription.Default.NO_SYSTEMINFO_RECORD;
                }

                if (this.IsErrorLevelCode(taskResults.ResultCode))
                {
                    errorCount++;
                }

                this.UpdateTaskResults(task.TaskID, taskResults);
            }

            // Canceled runs keep Aborted; otherwise the task ends as Completed or
            // CompleteWithError.
            this.SetCompletionStatus(task.TaskID, canceled, errorCount, true);

            int executionTime = (int)DateTime.Now.Subtract(startTime).TotalSeconds;
            this.UpdateTaskExecutionTime(task.TaskID, executionTime);

            Log.Write(LogLevelEnum.Trace2, "SCHEDL-EMP4: Exiting (no return value)");
        }

        /// <summary>
        /// Executes ConfigureBIOS task
        /// </summary>
        /// <param name="task">The task to execute</param>
        private void ExecuteConfigureBIOS(Task task)
        {
            // BIOS configuration: same flow as the BIOS password executor, honoring the task's
            // ContinueOnError setting.
            Log.Write(LogLevelEnum.Trace2, "SCHEDL-ECB1: task: " + task.ToString());

            if (!this.UpdateTaskStatus(task.TaskID, TaskStatus.Running))
            {
                Log.Write(LogLevelEnum.Trace2, "SCHEDL-ECB4: Exiting ExecuteConfigureBIOS (no return value)");
                return;
            }

            ConfigureBIOS configBios = (ConfigureBIOS)task;
            ICollection<Client> clientInfoList = configBios.Clients;

            DateTime startTime = DateTime.Now;

            bool canceled = false;
            int errorCount = 0;

            foreach (Client client in clientInfoList)
            {
                if (this.IsCanceled(task.TaskID))
                {
                    canceled = true;
                    break;
                }

                TaskResults taskResults = this.storage.GetTaskResults(task.TaskID, client.NetworkAddress);

                if (taskResults.ResultCode == TaskResultCode.Success)
                {
                    // No need to continue if task result has been marked success
                    continue;
                }

                Connection connection = this.GetConnection(client);

                SystemInfo systemInfo = this.storage.GetSystemInfo(client.NetworkAddress);

                if (systemInfo != null)
                {
                    taskResults = this.PopulateSystemInfo(connection, systemInfo);

                    if (taskResults.ResultCode == TaskResultCode.Success)
                    {
                        try
                        {
                            taskResults = this.executor.ConfigureBIOS(connection, systemInfo, configBios);
                        }
                        catch (Exception ex)
                        {
                            taskResults.ResultCode = TaskResultCode.InternalError;
                            taskResults.ResultDescription = ex.Message;
                            Log.Write(LogLevelEnum.Error, ex, "SCHEDL-ECB2");
                        }
                    }
                }
                else
                {
                    Log.Write(LogLevelEnum.Error, "SCHEDL-ECB3: [SYSTEM ERROR] Unable to locate system information record for client: {0}", client.NetworkAddress);
                    taskResults.ResultCode = TaskResultCode.InternalError;
                    taskResults.ResultDescription = ResultDescription.Default.NO_SYSTEMINFO_RECORD;
                }

                if (this.IsErrorLevelCode(taskResults.ResultCode))
                {
                    errorCount++;
                }

                this.UpdateTaskResults(task.TaskID, taskResults);

                // Stops after storing the first error-level result when ContinueOnError is false.
                if (errorCount > 0 && !configBios.ContinueOnError)
                {
                    break;
                }
            }

            // Uses the same flag as the loop check, so a stopped run ends as AbortedWithError.
            this.SetCompletionStatus(task.TaskID, canceled, errorCount, configBios.ContinueOnError);

            int executionTime = (int)DateTime.Now.Subtract(startTime).TotalSeconds;
            this.UpdateTaskExecutionTime(task.TaskID, executionTime);

            Log.Write(LogLevelEnum.Trace2, "SCHEDL-ECB4: Exiting ExecuteConfigureBIOS (no return value)");
        }

        /// <summary>
        /// Executes QueryProvisioning task
        /// </summary>
        /// <param name="task">The task to execute</param>
        private void ExecuteQueryProvisioning(Task task)
        {
            // Provisioning query: same flow as the other query executors, saving a Provisioning
            // report with the ProvisioningInfo passed to the executor for non-error results.
            Log.Write(LogLevelEnum.Trace2, "SCHEDL-EQP1: task: " + task.ToString());

            if (!this.UpdateTaskStatus(task.TaskID, TaskStatus.Running))
            {
                Log.Write(LogLevelEnum.Trace2, "SCHEDL-EQP3: Exiting (no return value)");
                return;
            }

            QueryProvisioning queryProvisioning = (QueryProvisioning)task;
            ICollection<Client> clientInfoList = queryProvisioning.Clients;

            DateTime startTime = DateTime.Now;

            bool canceled = false;
            int errorCount = 0;

            foreach (Client client in clientInfoList)
            {
                if (this.IsCanceled(task.TaskID))
                {
                    canceled = true;
                    break;
                }

                TaskResults taskResults = this.storage.GetTaskResults(task.TaskID, client.NetworkAddress);

                if (taskResults.ResultCode == TaskResultCode.Success)
                {
                    // No need to continue if task result has been marked success
                    continue;
                }

                Connection connection = this.GetConnection(client);

                // A SystemInfo built from the client is used instead of a stored record and is
                // attached to the report on success.
                SystemInfo systemInfo = new SystemInfo(client);

                // No need for system information for this task.

                ProvisioningInfo provisioningInfo = new ProvisioningInfo();
                try
                {
                    taskResults = this.executor.QueryProvisioning(connection, systemInfo, provisioningInfo);
                }
                catch (Exception ex)
                {
                    taskResults.ResultCode = TaskResultCode.InternalError;
                    taskResults.ResultDescription = ex.Message;
                    Log.Write(LogLevelEnum.Error, ex, "SCHEDL-EQP2 ");
                }

                if (this.IsErrorLevelCode(taskResults.ResultCode))
                {
                    errorCount++;
                }
                else
                {
                    // The report is keyed by network address and holds the same objects the
                    // executor received.
                    Provisioning provisioning = new Provisioning(client.NetworkAddress);
                    provisioning.SystemInfo = systemInfo;
                    provisioning.ProvisioningInfo = provisioningInfo;

                    // Put report content
                    this.storage.SetReportContent(provisioning);
                }

                this.UpdateTaskResults(task.TaskID, taskResults);
            }

            // Always continues past errors; the final status is Completed or CompleteWithError
            // unless canceled.
            this.SetCompletionStatus(task.TaskID, canceled, errorCount, true);

            int executionTime = (int)DateTime.Now.Subtract(startTime).TotalSeconds;
            this.UpdateTaskExecutionTime(task.TaskID, executionTime);

            Log.Write(LogLevelEnum.Trace2, "SCHEDL-EQP3: Exiting (no return value)");
        }

        /// <summary>
        /// Executes QueryHardwareInventory task
        /// </summary>
        /// <param name="task">The task to execute</param>
        private void ExecuteQueryHardwareInventory(Task task)
        {
            // Hardware inventory query: passes five empty lists, for CD/DVD, hard disk, memory,
            // network device and processor information, to one executor call and saves them in a
            // HardwareInventory report when the result isn't an error.
            Log.Write(LogLevelEnum.Trace2, "SCHEDL-EHI1: task: " + task.ToString());

            if (!this.UpdateTaskStatus(task.TaskID, TaskStatus.Running))
            {
                Log.Write(LogLevelEnum.Trace2, "SCHEDL-EHI3: Exiting (no return value)");
                return;
            }

            QueryHardwareInventory queryHardwareInventory = (QueryHardwareInventory)task;
            ICollection<Client> clientInfoList = queryHardwareInventory.Clients;

            DateTime startTime = DateTime.Now;

            bool canceled = false;
            int errorCount = 0;

            foreach (Client client in clientInfoList)
            {
                if (this.IsCanceled(task.TaskID))
                {
                    canceled = true;
                    break;
                }

                TaskResults taskResults = this.storage.GetTaskResults(task.TaskID, client.NetworkAddress);

                if (taskResults.ResultCode == TaskResultCode.Success)
                {
                    // No need to continue if task result has been marked success
                    continue;
                }

                Connection connection = this.GetConnection(client);

                SystemInfo systemInfo = new SystemInfo(client);

                // No need for system information for this task.

                ICollection<CdDvdInfo> colCdDvdInfo = new List<CdDvdInfo>();
                ICollection<HddInfo> colHddInfo = new List<HddInfo>();
                ICollection<MemoryInfo> colMemoryInfo = new List<MemoryInfo>();
                ICollection<NetworkDeviceInfo> colNetworkDeviceInfo = new List<NetworkDeviceInfo>();
                ICollection<ProcessorInfo> colProcessorInfo = new List<ProcessorInfo>();
                // An exception marks the loaded result InternalError, and no report is saved for
                // this client.
                try
                {
                    taskResults = this.executor.QueryHardwareInventory(connection, systemInfo, colCdDvdInfo, colHddInfo, colMemoryInfo, colNetworkDeviceInfo, colProcessorInfo);
                }
                catch (Exception ex)
                {
                    taskResults.ResultCode = TaskResultCode.InternalError;
                    taskResults.ResultDescription = ex.Message;
                    Log.Write(LogLevelEnum.Error, ex, "SCHEDL-EHI2");
                }

                if (this.IsErrorLevelCode(taskResults.ResultCode))
                {
                    errorCount++;
                }
                else
                {
                    // The report fields get the same list instances that were passed to the
                    // executor.
                    HardwareInventory hardwareInventory = new HardwareInventory(client.NetworkAddress);
                    hardwareInventory.SystemInfo = systemInfo;
                    hardwareInventory.ColCdDvdInfo = colCdDvdInfo;
                    hardwareInventory.ColHddInfo = colHddInfo;
                    hardwareInventory.ColMemoryInfo = colMemoryInfo;
                    hardwareInventory.ColNetworkDeviceInfo = colNetworkDeviceInfo;
                    hardwareInventory.ColProcessorInfo = colProcessorInfo;

                    // Put report content
                    this.storage.SetReportContent(hardwareInventory);
                }

                this.UpdateTaskResults(task.TaskID, taskResults);
            }

            // Always continues past errors, so one failing client doesn't stop the inventory of
            // the rest.
            this.SetCompletionStatus(task.TaskID, canceled, errorCount, true);

            int executionTime = (int)DateTime.Now.Subtract(startTime).TotalSeconds;
            // Whole seconds from the start time taken after the Running update, truncated by the
            // cast.
            this.UpdateTaskExecutionTime(task.TaskID, executionTime);

            Log.Write(LogLevelEnum.Trace2, "SCHEDL-EHI3: Exiting (no return value)");
        }

        #endregion
    }
}
