/*
 * Represents a power-management task. It holds the power command to send and marks its task type
 * as ManagePower.
 */
using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Data.Tasks;


namespace Torritix.Command.vProOutOfBand.Data.Tasks
{
    /// <summary>
    /// Class that represents the Managepower task
    /// </summary>
    public class ManagePower : Task
    {
        private PowerCommand _powerCommand;
        public PowerCommand PowerCommand
        {
            get { return _powerCommand; }
            set { _powerCommand = value; }
        }

        public ManagePower() 
        { 
            TaskType = TaskType.ManagePower;
        }

        /// <summary>
        /// Adds the command to the base task text.
        /// </summary>
        public override string ToString() 
        {
            return base.ToString() + Log.STR_DELIM +
                "powerCommand: " + PowerCommand + Log.CLASS_END;
        }
    }
}
