using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows;

using Torritix.Command.vProOutOfBand.Data;
using Torritix.Command.vProOutOfBand.Data.Settings.Connection;
using Torritix.Command.vProOutOfBand.Data.Storage;
using Torritix.Command.vProOutOfBand.Data.Tasks;

using Torritix.CommonFramework.Logging;

using Torritix.Command.vProOutOfBand.Defs;

namespace Torritix.Command.vProOutOfBand.Core.Repository
{
    /// <summary>
    /// Repository class for encapsulating the core functionality related to tasks
    /// </summary>
    public static class TaskFacade
    {
        /// <summary>
        /// Gets the collection of tasks
        /// </summary>
        /// <param name="recsPerPage">Number of records required to be returned</param>
        /// <param name="log">Flag for enable/disable logging at SQL layer</param>
        /// <returns>Collection of tasks</returns>
        static public ICollection<Task> GetTasks(int recsPerPage, bool log)
        {
            ICollection<Task> tasks = new List<Task>();
            IStorage storage = StorageFacade.GetStorage(log);            
            // Logging is applied to the storage object here as well as being passed to GetStorage.
            storage.EnableLogging = log;
            
            Log.Write(LogLevelEnum.Trace,"RPOSIT-GTS1: Logging tasks {0}", log.ToString());

            try
            {
                // A null first argument with true for the last one asks storage for up to
                // recsPerPage tasks.
                tasks = storage.GetTasks(null, recsPerPage, true);
            }
            catch (Exception exception)
            {
                Torritix.Command.vProOutOfBand.Data.Utilities.Logger.LogError(exception);
                // Rethrowing with throw exception resets the stack trace to this method.
                throw exception;
            }

            return tasks;
        }

        /// <summary>
        /// Creates a {<see cref="Task"/>}
        /// </summary>
        /// <param name="task">Task to be created</param>
        /// <returns>TaskID for the task</returns>
        static public int CreateTask(Task task)
        {
            int taskID = 0;
            IStorage storage = StorageFacade.GetStorage();

            Log.Write(LogLevelEnum.Trace, "RPOSIT-CTS1", "Working on task {0}", task.TaskID);

            try
            {
                if (task.RunNow)
                {
                    // RunNow replaces any scheduled time with the current time before the task is
                    // stored.
                    task.ScheduledTime = DateTime.Now;
                }

                // taskID is new
                if (task.TaskID == 0)
                {
                    taskID = storage.CreateTask(task);
                }
                else // Already exists
                {
                    taskID = task.TaskID;
                    bool bRet = storage.UpdateTask(task);

                    if (bRet)
                    {
                        // The end stamp is written only when the update succeeds; a failed update
                        // is only traced and the existing ID is still returned.
                        storage.UpdateTaskEnd(task.TaskID);
                    }
                    else
                    {
                        Log.Write(LogLevelEnum.Trace, "RPOSIT-CTS2", "Failed updateTask for Task #{0} {2} {1}", task.TaskID, task.TaskType, task.Description);
                    }
                }
            }
            catch (Exception e)
            {
                Log.Write(LogLevelEnum.Error, e, "RPOSIT-CTS3");
                throw e;
            }

            return taskID;
        }

        /// <summary>
        /// Get the collection of task results for a particular task
        /// </summary>
        /// <param name="taskID">TaskID for the task that results have to be retreived for</param>
        /// <returns>Collection of task results</returns>
        static public ICollection<TaskResults> GetTaskResults(int taskID)
        {
            Log.Write(LogLevelEnum.Trace, "RPOSIT-GTR1", "taskID: {0}", taskID);

            IStorage storage = StorageFacade.GetStorage();
            return storage.GetTaskResults(taskID);
        }

        /// <summary>
        /// Cancels a task
        /// </summary>
        /// <param name="taskID">TaskId of the task to be cancelled</param>
        /// <param name="updatedTask">Output param, Updated task</param>
        /// <returns>Whether the operation of cancelling was successful</returns>
        static public bool CancelTask(int taskID,out Task updatedTask)
        {
            Log.Write(LogLevelEnum.Trace, "RPOSIT-CNT1", "taskID: {0}", taskID);

            bool result = true;
            IStorage storage = StorageFacade.GetStorage();

            try
            {
                result = storage.CancelTask(taskID);
                // The task is re-read only after a successful cancel; on failure the out value is
                // null.
                updatedTask = result ? storage.GetTask(taskID) : null;

            }
            catch (Exception exception)
            {
                Torritix.Command.vProOutOfBand.Data.Utilities.Logger.LogError(exception);
                throw exception;
            }

            return result;
        }

        /// <summary>
        /// Reruns a task
        /// </summary>
        /// <param name="task">Task that has to be re run</param>
        /// <param name="updatedTask">Output param update task</param>
        /// <returns>Whether the operation of re running the task was successful</returns>
        static public bool ReRunTask(Task task, out Task updatedTask)
        {
            Log.Write(LogLevelEnum.Trace, "RPOSIT-RRT1: taskID:" + task.ToString());

            bool result = false;
            IStorage storage = StorageFacade.GetStorage();

            try
            {
                // A completed or cancelled task has no failed clients to pick out, so all its
                // clients are rerun; an errored or aborted one reruns only its failed clients.
                bool rerunAll = task.Status == Data.Tasks.TaskStatus.Completed || task.Status == Data.Tasks.TaskStatus.Cancelled;

                result = storage.RerunTask(task.TaskID, DateTime.Now, rerunAll);
                // On failure the out value is null and the method returns false.
                updatedTask = result ? storage.GetTask(task.TaskID) : null;

            }
            catch (Exception exception)
            {
                Torritix.Command.vProOutOfBand.Data.Utilities.Logger.LogError(exception);
                throw exception;
            }

            return result;
        }

        /// <summary>
        /// Updates the task status to Running or Complete (Done)
        /// </summary>
        /// <param name="taskID">TaskID of the task whose status has to be udpated</param>
        /// <param name="beginUpdate">Status to be changed to running or done based on whether this flag is true or false</param>
        /// <returns>Whether the operation of updating the task status was successful</returns>
        static public bool BeginOrEndUpdateTask(int taskID, bool beginUpdate)
        {
            Log.Write(LogLevelEnum.Trace, "RPOSIT-BET1: taskID:" + taskID.ToString());

            bool result = true;

            // TaskID 0 means there is no stored task, so the method reports success without
            // touching storage.
            if (taskID == 0)
            {
                return result;
            }

            IStorage storage = StorageFacade.GetStorage();

            try
            {
                // True stamps the task as running, false marks it done.
                if (beginUpdate)
                {
                    result = storage.UpdateTaskBegin(taskID);
                }
                else
                {
                    result = storage.UpdateTaskEnd(taskID);
                }
            }
            catch (Exception exception)
            {
                Torritix.Command.vProOutOfBand.Data.Utilities.Logger.LogError(exception);
                throw exception;
            }

            return result;
        }
    }

    /// <summary>
    /// Repository class for encapsulating the core functionality related to Printing
    /// </summary>
    public static class PrintService
    {
        /// <summary>
        /// Print the target content
        /// </summary>
        /// <param name="text">target content</param>
        /// <param name="printCaption">print caption</param>
        public static void Print(string text, string printCaption)
        {
            FlowDocument document = new FlowDocument(new Paragraph(new Run(text)));
            // Adds 100 device-independent units of padding on every side of the page.
            document.PagePadding = new Thickness(100);

            Log.Write(LogLevelEnum.Error, "RPOSIT-PRN1: Prepairing print");
            PrintDialog printDialog = new PrintDialog();
            // The document is printed only when the user confirms the dialog.
            if (printDialog.ShowDialog() == true)
                printDialog.PrintDocument(((IDocumentPaginatorSource)document).DocumentPaginator, printCaption);
        }
    }
}
