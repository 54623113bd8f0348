/*
 * Declares one operation for each task kind against a vPro client. Every operation takes the
 * connection details and the platform's SystemInfo, and returns a TaskResults carrying the outcome
 * code and description. Query operations also take the objects or collections that receive the
 * data they read.
 */
namespace Torritix.Command.vProOutOfBand.Execution.Executor
{
    using System.Collections.Generic;
    using Torritix.Command.vProOutOfBand.Data.Reports.BatteryHealth;
    using Torritix.Command.vProOutOfBand.Data.Reports.HardwareInventory;
    using Torritix.Command.vProOutOfBand.Data.Reports.IntelManageability;
    using Torritix.Command.vProOutOfBand.Data.Reports.Provisioning;
    using Torritix.Command.vProOutOfBand.Data.Settings.Connection;
    using Torritix.Command.vProOutOfBand.Data.Tasks;

    /// <summary>
    /// The requests the task scheduler sends to a client's AMT firmware, one a task type.
    /// </summary>
    internal interface ITaskExecutor
    {
        TaskResults QuerySystemInfo(Connection connection, SystemInfo systemInfo);

        TaskResults QueryIntelManageability(Connection connection, SystemInfo systemInfo, IntelManageabilityInfo intelManageabilityInfo);

        TaskResults QueryProvisioning(Connection connection, SystemInfo systemInfo, ProvisioningInfo provisioningInfo);

        TaskResults QueryBatteryHealth(Connection connection, SystemInfo systemInfo, ICollection<BatteryInfo> colBatteryInfo);

        /// <summary>
        /// The implementation appends each device it finds to these collections. It stops after the
        /// first of the media, memory and processor steps that finds nothing, so callers pass
        /// writable collections and read whatever was filled.
        /// </summary>
        TaskResults QueryHardwareInventory(Connection connection, SystemInfo systemInfo, ICollection<CdDvdInfo> colCdDvdInfo, ICollection<HddInfo> colHddInfo,
            ICollection<MemoryInfo> colMemoryInfo, ICollection<NetworkDeviceInfo> colNetworkDeviceInfo, ICollection<ProcessorInfo> colProcessorInfo);

        TaskResults ConfigureIntelManageability(Connection connection, SystemInfo systemInfo, ConfigureIntelManageability configuration);

        TaskResults ConfigureBoot(Connection connection, SystemInfo systemInfo, ConfigureBoot configuration);

        /// <summary>
        /// ConfigureBIOS supplies the SelectedBIOSAttributes name/value pairs and the
        /// ContinueOnUnavailableBiosAttribute flag, which the BIOS-attribute helpers read.
        /// </summary>
        TaskResults ConfigureBIOS(Connection connection, SystemInfo systemInfo, ConfigureBIOS configuration);

        TaskResults ConfigureBIOSPassword(Connection connection, SystemInfo systemInfo, ConfigureBIOSPassword configuration);

        TaskResults ManagePower(Connection connection, SystemInfo systemInfo, ManagePower command);

        TaskResults WipeHdd(Connection connection, SystemInfo systemInfo, WipeHdd command);

        TaskResults RetrieveStatusHDD(Connection connection, SystemInfo systemInfo, RetrieveHdd command);
    }
}
