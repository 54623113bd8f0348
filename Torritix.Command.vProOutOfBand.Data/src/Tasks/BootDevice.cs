using System.ComponentModel;

namespace Torritix.Command.vProOutOfBand.Data.Tasks
{
    /// <summary>
    /// Device to boot after reset
    /// </summary>
    public enum BootDevice
    {
        /// <summary>
        /// Undefined
        /// </summary>
        [Description("Undefined")]
        Undefined,

        /// <summary>
        /// Internal HDD (IRRT)
        /// </summary>
        [Description("Internal HDD (IRRT)")]
        InternalHDD,

        /// <summary>
        /// CD/DVD/CD-RW Drive
        /// </summary>
        [Description("CD/DVD/CD-RW Drive")]
        CdDvdDrive,

        /// <summary>
        /// Onboard NIC
        /// </summary>
        [Description("Onboard NIC")]
        OnboardNIC,

        /// <summary>
        /// USB Storage Device
        /// </summary>
        [Description("USB Storage Device")]
        USBDevice,

        /// <summary>
        /// Diskette Drive
        /// </summary>
        [Description("Diskette Drive")]
        DisketteDrive,

        // Names the other parts use for the devices above.
        None = Undefined,
        InternalHdd = InternalHDD,
        HardDisk = InternalHDD,
        OpticalDisk = CdDvdDrive,
        OnboardNic = OnboardNIC,
        Network = OnboardNIC,
        USB = USBDevice,
        UsbStorageDevice = USBDevice,
        Floppy = DisketteDrive,
        FloppyDiskDrive = DisketteDrive
    }

}
