/*
 * Describes a boot-order configuration task. It maps each boot device to a position and adds flags
 * for persistence, continuing on error and rebooting. The constructor with a flag chains to the
 * default constructor and can then fill in a five-device order.
 */
using System.Collections.Generic;
using System.Linq;
using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Data.Tasks;

namespace Torritix.Command.vProOutOfBand.Data.Tasks
{
    /// <summary>
    /// Class represents Boot Order  Configuration tasks
    /// </summary>
    public class ConfigureBoot : Task
    {
        /// <summary>
        /// Each device appears at most once as a key, and its value is its position in the boot
        /// sequence.
        /// </summary>
        public IDictionary<BootDevice, int> BootOrder { get; set; }

        private Persistence _persistence;
        public Persistence Persistence
        {
            get { return _persistence; }
            set { _persistence = value; }
        }

        private bool _continueOnError;
        public bool ContinueOnError
        {
            get { return _continueOnError; }
            set { _continueOnError = value; }
        }

        private bool _reboot;
        public bool Reboot
        {
            get { return _reboot; }
            set { _reboot = value; }
        }

        public ConfigureBoot()
            : base()
        {
            Log.Write(LogLevelEnum.Info, "TASKS-CBT1: Configuring boot");
            TaskType = Tasks.TaskType.ConfigureBoot;
            BootOrder = new Dictionary<BootDevice, int>();
            // The defaults are Undefined persistence, continue on error, and reboot after
            // configuring.
            Persistence = Data.Tasks.Persistence.Undefined;
            ContinueOnError = true;
            Reboot = true;
        }

        /// <summary>
        /// Because it chains to this(), BootOrder is already an empty dictionary, so the five Add
        /// calls cannot hit a duplicate key.
        /// </summary>
        public ConfigureBoot(bool addBootOrderList)
            : this()
        {
            Log.Write(LogLevelEnum.Trace, "TASKS-CBT2: Boot Order ");
            // Add the boot seq in the sequence we want them executed in
            if (addBootOrderList)
            {
                BootOrder.Add(BootDevice.InternalHDD, 1);
                BootOrder.Add(BootDevice.CdDvdDrive, 2);
                BootOrder.Add(BootDevice.OnboardNIC, 3);
                BootOrder.Add(BootDevice.USBDevice, 4);
                BootOrder.Add(BootDevice.DisketteDrive, 5);
            }
        }

        public override string ToString()
        {
        
            // Produces text such as "InternalHDD[1] CdDvdDrive[2] " with a trailing space. Devices
            // follow the dictionary's enumeration order, not their position values.
            string bootOrder = BootOrder.Keys.Aggregate(string.Empty, 
                (current, bootDevice) => current + string.Format("{0}[{1}] ", bootDevice, BootOrder[bootDevice])
                );

            return base.ToString() + Log.STR_DELIM +
                "bootOrder: " + bootOrder + Log.STR_DELIM +
                "persistence: " + Persistence + Log.STR_DELIM +
                "continueOnError: " + ContinueOnError + Log.STR_DELIM +
                "reboot: " + Reboot + Log.CLASS_END;
        }

    }
}
