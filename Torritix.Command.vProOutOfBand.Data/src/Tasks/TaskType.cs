using System.ComponentModel;

namespace Torritix.Command.vProOutOfBand.Data.Tasks
{

    /// <summary>
    /// Type of Task
    /// </summary>
    public enum TaskType
    {
        /// <summary>
        /// Configure Intel Manageability
        /// </summary>
        [Description("Intel Manageability Configuration")]
        ConfigureIntelManageability = 1,

        /// <summary>
        /// Configure Boot
        /// </summary>
        [Description("Boot Configuration")]
        ConfigureBoot = 2,

        /// <summary>
        /// Configure BIOS
        /// </summary>
        [Description("Advanced BIOS Configuration")]
        ConfigureBIOS = 3,

        /// <summary>
        /// Configure BIOS Password
        /// </summary>
        [Description("BIOS Password Configuration")]
        ConfigureBIOSPassword = 4,

        /// <summary>
        /// Manage Power
        /// </summary>
        [Description("Power Management")]
        ManagePower = 5,

        /// <summary>
        /// Wipe the HDD
        /// </summary>
        [Description("Wipe Hard Drive")]
        WipeHDD = 7,

        /// <summary>
        /// AMT Report
        /// </summary>
        [Description("IntelManageability Report")]
        QueryIntelManageability,


        /// <summary>
        /// Provisioning Query
        /// </summary>
        [Description("Provisioning Report")]
        QueryProvisioning,

        /// <summary>
        /// Battery Health Query
        /// </summary>
        [Description("Battery Health Report")]
        QueryBatteryHealth,

        /// <summary>
        /// Hardware Inventory Query
        /// </summary>
        [Description("H/W Inventory Report")]
        QueryHardwareInventory,

        /// <summary>
        /// Retrieve HDD
        /// </summary>
        RetrieveHDD,

        RetrieveHdd = RetrieveHDD
    }

}
