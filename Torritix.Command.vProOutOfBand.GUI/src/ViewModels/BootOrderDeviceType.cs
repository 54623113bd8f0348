/*
 * Boot device kinds, with Unknown first so it is the zero default.
 */
namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    public enum BootOrderDeviceType
    {
        Unknown,
        InternalHdd,
        CdDvdDrive,
        OnboardNic,
        UsbStorageDevice,
        FloppyDiskDrive
    }
}
