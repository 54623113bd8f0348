using System;
using System.Collections.Generic;
using Torritix.Command.vProOutOfBand.Core.Repository;
using Torritix.Command.vProOutOfBand.Core.Settings;
using Torritix.Command.vProOutOfBand.Data.Storage;
using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Core
{
    /// <summary>
    /// Utility function to support the Task queue view. This contains a set of wrappers around 
    /// the Core and Data access layer.
    /// </summary>
    public class TaskQueueData
    {
        /// <summary>
        /// Gets the list of tasks.
        /// </summary>
        /// <returns>Returns the list of tasks.</returns>
        public static ICollection<Data.Tasks.Task> GetTasksList()
        {
            // Callers never receive null; a failure yields an empty list instead.
            ICollection<Data.Tasks.Task> taskList = null;
            try
            {
                // Retrieve settings
                TaskQueue taskQueueSettings = new TaskQueue();
                // The second argument is the inverse of the auto-refresh setting, so the fetch
                // differs depending on whether the view refreshes itself. The first argument is
                // always zero here.
                if (taskQueueSettings.IsAutoRefreshEnabled)
                {
                    taskList = TaskFacade.GetTasks(0, false);
                }
                else
                {
                    taskList = TaskFacade.GetTasks(0, true);
                }
            }
            catch (Exception exception)
            {
                // Errors are logged and swallowed so the queue view can show an empty list rather
                // than fail.
                taskList = new List<Data.Tasks.Task>();
                Log.Write(LogLevelEnum.Error, exception, "CTQ01");
            }

            return taskList;
        }

        /// <summary>
        /// Task specific cancel task. This is currently a list of wrappers to ensure the layering is 
        /// correct and to prepare for any future requirements of IT Admin tasks. This method cancels
        /// the task based on the task id.
        /// </summary>
        /// <param name="taskID">Task ID</param>
        /// <returns>task data</returns>
        public static Data.Tasks.Task CancelTask(int taskID)
        {
            // Pre-created so a caller still gets a non-null task object if the facade throws
            // before assigning the out parameter.
            Data.Tasks.Task task = new Data.Tasks.Task();
            bool cancelSuccess = false;
            try
            {
                // The out parameter replaces the placeholder task, so on failure the logged ID is
                // whatever the facade returned.
                cancelSuccess = TaskFacade.CancelTask(taskID, out task);
                if (cancelSuccess)
                {
                    Log.Write(LogLevelEnum.Trace, "CTQD-CT01", "Task cancel succeeded ID: {0}", task.TaskID);
                }
                else
                {
                    Log.Write(LogLevelEnum.Trace, "CTQD-CT02", "Task cancel failed ID: {0}", task.TaskID);
                }
            }
            catch (Exception exc)
            {
                Log.Write(LogLevelEnum.Error, exc, "CTQD-CT03");
            }
            // Failures are only visible in the log; the returned task does not indicate whether
            // the cancel worked.
            return task;
        }

        /// <summary>
        /// Task specific rerun task. This is currently a list of wrappers to ensure the layering is 
        /// correct and to prepare for any future requirements of IT Admin tasks. This method reruns the
        /// task based on the task id.
        /// </summary>
        /// <param name="taskID">Task ID</param>
        /// <returns>returns the task that was re run.</returns>
        public static Data.Tasks.Task ReRunTask(int taskID)
        {
            // Same placeholder pattern as CancelTask: an exception leaves this empty task as the
            // result.
            Data.Tasks.Task task = new Data.Tasks.Task();
            try
            {
                bool reRunSuccess = false;
                IStorage store = StorageFacade.GetStorage();
                // The stored task is loaded first because the facade reruns from a task object,
                // not from an ID. The returned task may differ from it.
                Data.Tasks.Task oldtask = store.GetTask(taskID);
                reRunSuccess = TaskFacade.ReRunTask(oldtask,out task);
                if (reRunSuccess)
                {
                    Log.Write(LogLevelEnum.Trace, "CTQD-RRT04", "Task rerun succeeded ID: {0}", task.TaskID);
                }
                else
                {
                    Log.Write(LogLevelEnum.Trace, "CTQD-RRT05", "Task rerun failed ID: {0}", task.TaskID);
                }
            }
            catch (Exception e)
            {
                Log.Write(LogLevelEnum.Error, e, "CTQD-RRT06");
            }
            return task;
        }

        /// <summary>
        /// Given the task Id returns the task.
        /// </summary>
        /// <param name="taskID">Task ID</param>
        /// <returns>Returns the task.</returns>
        public static Data.Tasks.Task GetTask(int taskID)
        {
            // If storage throws, the caller gets an empty task rather than null or an exception.
            Data.Tasks.Task task = new Data.Tasks.Task();
            try
            {
                IStorage store = StorageFacade.GetStorage();
                // Whatever storage returns for an unknown ID is passed through unchanged.
                task = store.GetTask(taskID);
            }
            catch(Exception e)
            {
                Log.Write(LogLevelEnum.Error, e, "CTQ07");
            }
            return task;
        }

        /// <summary>
        /// This method will update the task status to begin or end based on the flag passed.
        /// </summary>
        /// <param name="taskID">Task ID</param>
        /// <param name="updateBegin">if true, Update BeginTask in DB else update EndTask in DB</param>
        /// <returns>Was the begin or end task update successful.</returns>
        public static bool UpdateTaskStatus(int taskID, bool updateBegin)
        {
            // Stays false when the facade throws, so false covers both a refused update and an
            // error.
            bool success = false;
            try
            {
                // True marks the task as begun, false as ended.
                success = TaskFacade.BeginOrEndUpdateTask(taskID, updateBegin);
                if (success)
                {
                    Log.Write(LogLevelEnum.Trace, "CTQD-UTSOE07", "Task status update succeeded ID: {0}", taskID);
                }
                else
                {
                    Log.Write(LogLevelEnum.Trace, "CTQD-UTSOE08", "Task status update failed ID:{0}", taskID);
                }
            }
            catch(Exception e)
            {
                Log.Write(LogLevelEnum.Error, e, "CTQD-UTSOE09");
            }
            return success;
        }

    }
}
