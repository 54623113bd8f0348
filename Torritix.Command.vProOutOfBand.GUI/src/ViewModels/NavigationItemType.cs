/*
 * Flags for navigation items. Each member is a distinct single bit, so several combine with
 * bitwise OR and each can be tested with HasFlag; for example, Reports | TaskQueue gives 0x18.
 */
using System;

namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    [Flags]
    public enum NavigationItemType
    {
        UsbProvisioning         = 0x00001,
        ClientConfiguration     = 0x00002,
        Operations              = 0x00004,
        Reports                 = 0x00008,
        TaskQueue               = 0x00010,
        SystemDiscovery         = 0x00020,
        PowerProfile            = 0x00080,
        BootOrder               = 0x00100,
        BiosSettings            = 0x00200,
        BiosPasswords           = 0x00400,
        RemoteDiskWipe          = 0x02000,
        PowerManagement         = 0x04000,
        KvmConnect              = 0x08000,
    }
}
