/*
 * Power actions numbered from 1, so the default zero matches no member.
 */
namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    public enum PowerManagementActionType
    {
        GetPowerState = 1,
        AmtOn = 2,
        AmtOff = 3,
        OsShutdown = 4,
        OsRestart = 5
    }
}
