namespace Torritix.Command.vProOutOfBand.Utils.Scheduler
{
   using System;
   using System.IO;
   using TaskScheduler;
   using Torritix.CommonFramework.Logging;
   using Torritix.Command.vProOutOfBand.Utils.Settings;

   /// <summary>
   /// Schedule an execution task for the CDCIV OOB transport runs.
   /// </summary>
   public class Scheduler
   {
      /// <summary>
      /// The base name of all scheduled tasks for the CDCIV OOB.
      /// </summary>
      private const string TASK_BASE_NAME = "Task";

      /// <summary>
      /// The name of the folder in the Windows Task Scheduler for CDCIV OOB tasks.
      /// </summary>
      private const string TASK_FOLDER_NAME = "Torritix\\Command Intel vPro Out of Band";

      /// <summary>
      /// The name of the author of the scheduled tasks.
      /// </summary>
      private const string TASK_AUTHOR = "Torritix | Command Intel vPro Out of Band";

      /// <summary>
      /// The name of the execution module of the scheduled tasks.
      /// </summary>
      private const string TASK_EXECUTION_MODULE = "Execution.exe";

      /// <summary>
      /// Timeout period for each client in seconds
      /// </summary>
      private const int SECONDS_PER_CLIENT_TIMEOUT = 60;

      /// <summary>
      /// Determines whether to execute now or schedule a task, schedules the task if necessary.
      /// </summary>
      /// <param name="taskID">the unique ID of the task to be scheduled.</param>
      /// <param name="runNow">boolen flag</param>
      /// <param name="startTime">the time for the task to start</param>
      /// <param name="clientCount">The number of clients included in the task</param>
      /// <param name="taskDescription">Description for the task scheduler</param>
      /// <returns>true, if the task is scheduled.</returns>
      public static bool ScheduleTask(
         int taskID,
         bool runNow,
         DateTime? startTime,
         int clientCount,
         string taskDescription)
      {
         bool scheduled = false;

         // A missing start time means now, which always counts as imminent, so the task runs
         // immediately.
         if (!startTime.HasValue)
         {
            startTime = DateTime.Now;
         }

         // With task scheduling disabled, nothing is started or registered and the method returns
         // false.
         if (ProgramConfigData.TaskSchedulingEnabled)
         {
            string execPath = Path.Combine(ProgramConfigData.ExecutionPath, TASK_EXECUTION_MODULE);

            // A start time in the past or within 90 seconds runs the module directly instead of
            // registering a task.
            if (runNow || IsStartTimeImminent(startTime))
            {
               Log.Write(
                   LogLevelEnum.Diagnostic, 
                   "USCHED-STS1",
                   "Task {0} scheduled to run now",
                   taskID);

               CmdRunner runner = new CmdRunner();
               // Here success only means the process started, not that it finished.
               scheduled = runner.RunAsync(execPath, "");
            }
            else
            {
               Log.Write(
                   LogLevelEnum.Diagnostic,
                   "USCHED-STS2",
                   "Scheduling task {0} with Windows Task Scheduler at {1}",
                   taskID, 
                   startTime);

               // The name comes from the start time's ticks. Two tasks for the same instant get
               // the same name, and with the update flag below the second replaces the first.
               string name = string.Format("{0} {1}", TASK_BASE_NAME, startTime.Value.Ticks);
               scheduled = ScheduleWithTaskScheduler(name, startTime, clientCount, taskDescription);
            }

            Log.Write(
               LogLevelEnum.Diagnostic,
                "USCHED-STS4",
                "Execution Module: {0}",
                execPath);

            if (!scheduled)
            {
               Log.Write(
                  LogLevelEnum.Error,
                  "USCHED-STS5",
                  "Scheduling failed for task: {0}",
                  taskID);
            }
            else
            {
               Log.Write(
                  LogLevelEnum.Error,
                  "USCHED-STS6",
                  "Scheduling succeeded for task: {0}",
                  taskID);
            }
         }

         return scheduled;
      }

      /// <summary>
      /// Registers the task with the Windows Task Scheduler
      /// </summary>
      /// <param name="taskName">the name of the scheduled task</param>
      /// <param name="startTime">the time the task is scheduled to run</param>
      /// <param name="clientCount">The number of clients included in the task</param>
      /// <param name="taskDescription">Description for the task scheduler</param>
      /// <returns>true, if the task is registered</returns>
      private static bool ScheduleWithTaskScheduler(
         string taskName,
         DateTime? startTime,
         int clientCount,
         string taskDescription = "")
      {
         Log.Write(
            LogLevelEnum.Diagnostic,
            "USCHED-SRS1",
            " taskName: {0} | startTime: {1}",
            taskName, 
            startTime);

         bool result = false;

         TaskSchedulerClass taskScheduler = new TaskSchedulerClass();
         // Passing null for every argument connects to the local scheduler as the current user.
         taskScheduler.Connect(null, null, null, null);

         ITaskFolder taskFolder = null;
         try
         { 
            // GetFolder throws when the folder does not exist. The catch lets the code fall
            // through to creating it.
            taskFolder = taskScheduler.GetFolder(string.Format("\\{0}", TASK_FOLDER_NAME));   
         }
         catch (Exception ex) 
         {
            Log.Write(
               LogLevelEnum.Diagnostic,
               ex,
               "USCHED-SRS4");

            Log.Write(
               LogLevelEnum.Diagnostic,
               "USCHED-SRS4",
               "Task scheduler folder not found.");
         }

         string password = string.Empty;

         if (taskFolder == null)
         {
            ITaskFolder parentFolder = taskScheduler.GetFolder("\\");
            try
            {
               taskFolder = parentFolder.CreateFolder(TASK_FOLDER_NAME, password);
            }
            catch (Exception ex)
            {
               taskFolder = null;
               Log.Write(
                  LogLevelEnum.Diagnostic, 
                  ex,
                  "USCHED-SRS2");

               Log.Write(
                  LogLevelEnum.Diagnostic, 
                  "USCHED-SRS2",
                  "Failed to create task scheduler folder.");
            }

            // If the folder cannot be created, the task is registered in the root folder.
            if (taskFolder == null)
            {
               taskFolder = parentFolder;
            }
         }

         ITaskDefinition task = taskScheduler.NewTask(0);

         task.RegistrationInfo.Author = TASK_AUTHOR;
         task.RegistrationInfo.Description = taskDescription;

         task.Settings.RunOnlyIfNetworkAvailable = true;

         if (clientCount > 0)
         {
            // PT1M is an ISO 8601 duration of one minute after expiry. Expiry needs an end
            // boundary, which is set only under the same condition below.
            task.Settings.DeleteExpiredTaskAfter = "PT1M";    // keeps the execute command from being repeatedly run
         }

         task.Settings.DisallowStartIfOnBatteries = false;
         task.Settings.WakeToRun = true;

         // Set a time based trigger at the startTime.
         ITimeTrigger trigger = (ITimeTrigger)task.Triggers.Create(_TASK_TRIGGER_TYPE2.TASK_TRIGGER_TIME);
         trigger.Id = taskName;

         // set task expiration to timeout period after start time
         TimeSpan clientTimeout = new TimeSpan(0, 0, SECONDS_PER_CLIENT_TIMEOUT + (SECONDS_PER_CLIENT_TIMEOUT * clientCount));
         // The format has no time zone offset, so the time is read as local time on the machine.
         trigger.StartBoundary = startTime.Value.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss");

         if (clientCount > 0)
         {
            // The end is the start plus 60 seconds per client plus 60 seconds more. For example, 3
            // clients give 240 seconds, so a 10:00:00 start ends at 10:04:00.
            trigger.EndBoundary = startTime.Value.Add(clientTimeout).ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss");
         }

         // Setup the actions and parameters..
         IExecAction execAction = null;
         try
         {
            execAction = (IExecAction)task.Actions.Create(_TASK_ACTION_TYPE.TASK_ACTION_EXEC);
            execAction.Id = TASK_EXECUTION_MODULE;
            execAction.Path = Path.Combine(ProgramConfigData.ExecutionPath, TASK_EXECUTION_MODULE);
            execAction.Arguments = string.Empty;
            execAction.WorkingDirectory = ProgramConfigData.ExecutionPath;

            // 6 is the create flag (2) combined with the update flag (4).
            int flags = 6; // Create or Update if already exists.

            // An interactive token runs the task only in the session of a logged-on user, so no
            // password is required.
            IRegisteredTask registeredTask = taskFolder.RegisterTaskDefinition (
               taskName,
               task,
               flags,
               null,
               null,
               _TASK_LOGON_TYPE.TASK_LOGON_INTERACTIVE_TOKEN,
               password);

            if (registeredTask != null)
            {
               result = true;
            }

            Log.Write(
               LogLevelEnum.Diagnostic,
               "USCHED-SRS3",
               " result: {0}",
               result);

         }
         catch (Exception ex)
         {
            throw ex;
         }

         return result;
      }

      /// <summary>
      /// Determines if the start time is now
      /// </summary>
      /// <param name="scheduledTime">the scheduled start time.</param>
      /// <returns>true if the scheduled time is no more than 90 seconds from now</returns>
      private static bool IsStartTimeImminent(DateTime? scheduledTime)
      {
         // running a scheduled task now is cheaper and prevents the need to cancel the scheduled task.
         return (scheduledTime.Value.CompareTo(DateTime.Now + new TimeSpan(0, 1, 30)) <= 0);
      }
   }
}
