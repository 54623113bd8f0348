/*
 * How a client search term is compared; Matches is the zero default.
 */
namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    public enum ClientSearchCondition
    {
        Matches,
        Contains,
        BeginsWith,
        EndsWith
    }
}
