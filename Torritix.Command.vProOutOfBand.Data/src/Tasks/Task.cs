using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;
using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Data.Tasks;

namespace Torritix.Command.vProOutOfBand.Data.Tasks
{
    /// <summary>
    /// Task entity
    /// This is the main class inherited by all supported task types
    /// </summary>
    public class Task
    {
        /// <summary>
        /// Task is the base of every task type. Each subclass sets TaskType in its constructor.
        /// </summary>
        public int TaskID { get; set; }
        public TaskType TaskType { get; set; }
        public TaskStatus Status { get; internal set; }
        public int ExecutionTime { get; internal set; }
        public static int PostrunMin = 10; // Estimated post run time to compute the total task run

        private string _description;
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        private DateTime? _scheduledTime;
        public DateTime? ScheduledTime
        {
            get { return _scheduledTime; }
            set { _scheduledTime = value; }
        }

        private bool _runNow;
        public bool RunNow
        {
            get { return _runNow; }
            set { _runNow = value; }
        }

        private String _tempTime;
        /// <summary>
        /// for temporarily used to retain the calculated time in *non-UTC time*
        /// Mainly used in Load Task in file system, and DATA Tier
        /// To facilitate the identification on which time is used in detailed task level (which part of system)
        /// </summary>
        public String TempTime
        {
            get { return _tempTime; }
            set { _tempTime = value; }
        }

        private String _clientName;
        /// <summary>
        /// for temporarily used to retain the client name
        /// </summary>
        public String ClientName
        {
            get { return _clientName; }
            set { _clientName = value; }

        }


        private ICollection<Client> _clients;
        public ICollection<Client> Clients
        {
            get { return _clients; }
            set { _clients = value; }
        }


        /// <summary>
        /// A new task runs immediately by default. ScheduledTime stays null until a caller sets it
        /// and clears RunNow.
        /// </summary>
        public Task() 
        { 
            RunNow = true;
        }

        /// <summary>
        /// Returns the first DescriptionAttribute text of an enum member, or the member name if it
        /// has none. The value must be a single named member. For a combined or undefined value
        /// GetField returns null and the next line throws.
        /// </summary>
        public static String GetDescription(Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            DescriptionAttribute[] attributes = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);

            Log.Write(LogLevelEnum.Trace, "TASKS-GDM1", "returning task attributes");
            if (attributes.Length > 0)
                return attributes[0].Description;
            else
                return value.ToString();
        }

        /// <summary>
        /// Method for cloning task objects
        /// </summary>
        public void PrepareForClone()
        {
            // Clears the id, execution time and schedule. Type, description, RunNow, ClientName
            // and the Clients reference are left as they are.
            Log.Write(LogLevelEnum.Trace, "TASKS-PFC1", " Initializing Clone");

            this.TaskID = 0;
            this.ExecutionTime = 0;
            this.ScheduledTime = null;
        }

        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            // This leaves out Log.CLASS_END so subclasses can append their own fields and then
            // close the record.
            stringBuilder.Append( Log.CLASS_BEGIN + "taskType: " + TaskType +
                Log.STR_DELIM + "description: " + Description + Log.STR_DELIM +
                "scheduledTime: " + ScheduledTime + Log.STR_DELIM +
                "runNow: " + RunNow + Log.STR_DELIM + "clientName: " + ClientName)
                ;
            return stringBuilder.ToString();
        }
    }
}
