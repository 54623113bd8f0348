/*
 * Represents the task that picks a desktop and a mobile power package. Each choice is stored as an
 * index into a static list of labels. The setters keep each index inside its list, and ToString
 * turns the indexes back into labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Data.Tasks;


namespace Torritix.Command.vProOutOfBand.Data.Tasks
{
    /// <summary>
    /// Class represents power packages in the provisioning console
    /// </summary>
    public class ConfigureIntelManageability : Task
    {
        /// <summary>
        /// A package's index in this list is the value stored in DesktopPowerPackage. There are
        /// eight desktop entries and six mobile entries.
        /// </summary>
        public static List<String> DesktopPowerPackages = new List<string>() { "No Change", "ON in S0", "ON in S0, S3", "ON in S0, S3, S4-S5", "ON in S0; ME Wake in S3", "ON in S0; ME Wake in S3, S4-S5", "ON in S0, S3, S4-S5; OFF after Power Loss", "ON in S0; ME Wake in S3, S4-S5; OFF after Power Loss" };
        public static List<String> MobilePowerPackages = new List<string>() { "No Change", "ON in S0", "ON in S0, S3/AC", "ON in S0, S3/AC, S4-S5/AC", "ON in S0; ME Wake in S3/AC", "ON in S0; ME Wake in S3/AC, S4-S5/AC" };

        private int _desktopPowerPackage;
        public int DesktopPowerPackage
        {
            get { return _desktopPowerPackage; }
            // An out-of-range value is ignored without error. For example, setting 8 or -1 leaves
            // the earlier value in place.
            set { if (value >= 0 && value < DesktopPowerPackages.Count()) _desktopPowerPackage = value; }
        }
        
        private int _mobilePowerPackage;
        public int MobilePowerPackage
        {
            get { return _mobilePowerPackage; }
            set { if (value >= 0 && value < MobilePowerPackages.Count()) _mobilePowerPackage = value; }
        }

        public ConfigureIntelManageability() 
        {
            TaskType = TaskType.ConfigureIntelManageability;
            Log.Write(LogLevelEnum.Info, "TASKS-CIM1: initialize manageability ");
            // Index 0 in both lists is the "No Change" entry.
            DesktopPowerPackage = 0; // no change
            MobilePowerPackage = 0; //no change
        }

        public override string ToString()
        {
            // The lookups stay in range only as long as the lists are not shortened after an index
            // has been set.
            return base.ToString() + Log.STR_DELIM +
                "desktopPowerPackage: " + DesktopPowerPackages[DesktopPowerPackage] + Log.STR_DELIM +
                "mobilePowerPackage: " + MobilePowerPackages[MobilePowerPackage] + Log.CLASS_END;
        }
    }
}
