// STAND-IN for the Windows Task Scheduler service (the TaskScheduler coclass behind the COM
// declarations in 007 TaskScheduling.cs). There is no COM and no Task Scheduler here: this class
// keeps each registered task in a file under a folder of this machine (TASK_SCHEDULER_DIR, else
// <temp>/TaskScheduler) and starts the task's action when its start time comes, through a
// detached shell that waits and then runs it. Only the members that Scheduler.cs calls exist.
namespace Torritix.Command.vProOutOfBand.Utils.TaskScheduler
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;

    /// <summary>
    /// The Task Scheduler service: folders are directories, tasks are files in them.
    /// </summary>
    public class TaskSchedulerClass : ITaskService
    {
        private const string BOUNDARY_FORMAT = "yyyy'-'MM'-'dd'T'HH':'mm':'ss";

        /// <summary>
        /// The folder that holds the task folders.
        /// </summary>
        public static string RootPath
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("TASK_SCHEDULER_DIR");
                return string.IsNullOrEmpty(root) ? Path.Combine(Path.GetTempPath(), "TaskScheduler") : root;
            }
        }

        /// <summary>
        /// The server name, user, domain and password are ignored, and only the root directory is
        /// created. The real Connect connects to the named computer with those credentials.
        /// </summary>
        public void Connect(object serverName, object user, object domain, object password)
        {
            Directory.CreateDirectory(RootPath);
        }

        public ITaskFolder GetFolder(string path)
        {
            string dir = Path.Combine(RootPath, path.Replace('\\', '/').Trim('/'));
            if (!Directory.Exists(dir))
            {
                throw new FileNotFoundException("The task folder does not exist.", path);
            }

            return new TaskFolder(dir);
        }

        public ITaskDefinition NewTask(uint flags)
        {
            return new TaskDefinition();
        }

        private class TaskFolder : ITaskFolder
        {
            private readonly string dir;

            public TaskFolder(string dir)
            {
                this.dir = dir;
            }

            public ITaskFolder CreateFolder(string subFolderName, object sddl)
            {
                string sub = Path.Combine(this.dir, subFolderName.Replace('\\', '/'));
                if (Directory.Exists(sub))
                {
                    throw new IOException("The task folder already exists.");
                }

                Directory.CreateDirectory(sub);
                return new TaskFolder(sub);
            }

            /// <summary>
            /// Only the first trigger and the first action are stored and run, and the user,
            /// password, logon type and security descriptor are ignored. The real service registers
            /// every trigger and action and runs the task under the given account and logon type.
            /// </summary>
            public IRegisteredTask RegisterTaskDefinition(string path, ITaskDefinition definition, int flags, object userId, object password, _TASK_LOGON_TYPE logonType, object sddl)
            {
                string file = Path.Combine(this.dir, path + ".task");
                if (File.Exists(file) && (flags & 4) == 0)
                {
                    throw new IOException("The task already exists.");
                }

                TimeTrigger trigger = (TimeTrigger)((TriggerCollection)definition.Triggers).Items[0];
                ExecAction action = (ExecAction)((ActionCollection)definition.Actions).Items[0];
                File.WriteAllLines(file, new string[]
                {
                    "Name=" + path,
                    "Author=" + definition.RegistrationInfo.Author,
                    "Description=" + definition.RegistrationInfo.Description,
                    "StartBoundary=" + trigger.StartBoundary,
                    "EndBoundary=" + trigger.EndBoundary,
                    "Path=" + action.Path,
                    "Arguments=" + action.Arguments,
                    "WorkingDirectory=" + action.WorkingDirectory
                });

                Start(file, trigger, action);
                return new RegisteredTask();
            }

            /// <summary>
            /// Waits in a detached shell until the start boundary and runs the action, if the task
            /// file is still there (a deleted task stops waiting) and the end boundary has not passed.
            /// </summary>
            private static void Start(string file, TimeTrigger trigger, ExecAction action)
            {
                string check = string.Format("[ -f '{0}' ]", file);
                string wait = string.Format("while {0} && [ $(date +%s) -lt {1} ]; do sleep 1; done", check, UnixTime(trigger.StartBoundary));
                if (!string.IsNullOrEmpty(trigger.EndBoundary))
                {
                    check += string.Format(" && [ $(date +%s) -le {0} ]", UnixTime(trigger.EndBoundary));
                }

                string program = action.Path.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) ? "mono '" + action.Path + "'" : "'" + action.Path + "'";
                string script = string.Format("exec </dev/null >/dev/null 2>&1; {0}; {1} && cd '{2}' && exec {3} {4}", wait, check, action.WorkingDirectory, program, action.Arguments);
                ProcessStartInfo startInfo = new ProcessStartInfo("setsid", "/bin/sh -c \"" + script.Replace("\"", "\\\"") + "\"");
                startInfo.UseShellExecute = false;
                Process.Start(startInfo).Dispose();
            }

            private static long UnixTime(string boundary)
            {
                DateTime time = DateTime.ParseExact(boundary, BOUNDARY_FORMAT, CultureInfo.InvariantCulture);
                return (long)(time.ToUniversalTime() - new DateTime(1970, 1, 1)).TotalSeconds;
            }
        }

        private class TaskDefinition : ITaskDefinition
        {
            private readonly IRegistrationInfo registrationInfo = new RegistrationInfo();
            private readonly ITriggerCollection triggers = new TriggerCollection();
            private readonly ITaskSettings settings = new TaskSettings();
            private readonly IActionCollection actions = new ActionCollection();

            public IRegistrationInfo RegistrationInfo { get { return this.registrationInfo; } }

            public ITriggerCollection Triggers { get { return this.triggers; } }

            public ITaskSettings Settings { get { return this.settings; } }

            public IActionCollection Actions { get { return this.actions; } }
        }

        private class RegistrationInfo : IRegistrationInfo
        {
            public string Description { get; set; }

            public string Author { get; set; }
        }

        /// <summary>
        /// These settings are only stored, and RegisterTaskDefinition never reads them. The real
        /// service applies them when it decides whether and when to run the task.
        /// </summary>
        private class TaskSettings : ITaskSettings
        {
            public bool DisallowStartIfOnBatteries { get; set; }

            public bool RunOnlyIfNetworkAvailable { get; set; }

            public string DeleteExpiredTaskAfter { get; set; }

            public bool WakeToRun { get; set; }
        }

        private class TriggerCollection : ITriggerCollection
        {
            public readonly List<ITrigger> Items = new List<ITrigger>();

            /// <summary>
            /// The trigger type is ignored, and a time trigger is always created. The real
            /// collection creates a trigger of the requested type.
            /// </summary>
            public ITrigger Create(_TASK_TRIGGER_TYPE2 type)
            {
                ITrigger trigger = new TimeTrigger();
                this.Items.Add(trigger);
                return trigger;
            }

            public IEnumerator GetEnumerator()
            {
                return this.Items.GetEnumerator();
            }
        }

        private class TimeTrigger : ITimeTrigger
        {
            public string Id { get; set; }

            public string StartBoundary { get; set; }

            public string EndBoundary { get; set; }
        }

        private class ActionCollection : IActionCollection
        {
            public readonly List<IAction> Items = new List<IAction>();

            /// <summary>
            /// The action type is ignored, and an exec action is always created. The real
            /// collection creates an action of the requested type.
            /// </summary>
            public IAction Create(_TASK_ACTION_TYPE type)
            {
                IAction action = new ExecAction();
                this.Items.Add(action);
                return action;
            }

            public IEnumerator GetEnumerator()
            {
                return this.Items.GetEnumerator();
            }
        }

        private class ExecAction : IExecAction
        {
            public string Id { get; set; }

            public string Path { get; set; }

            public string Arguments { get; set; }

            public string WorkingDirectory { get; set; }
        }

        private class RegisteredTask : IRegisteredTask
        {
        }
    }
}
