/*
 * Discovery action choices; OnlyAddNew is first and so the zero default.
 */
namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    public enum SystemDiscoveryActionType
    {
        OnlyAddNew,
        AddUpdate,
        Clear
    }
}
