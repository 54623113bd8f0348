/*
 * Combinable account setup flags; setting both together gives the value 0x03.
 */
using System;

namespace Torritix.Command.vProOutOfBand.GUI.ViewModels.Settings
{
    [Flags]
    public enum AccountSetupType
    {
        DataConfiguration               = 0x01, 
        ClientCredentials               = 0x02, 
    }
}
