/*
 * Client system status values, with Current first as the zero default.
 */
namespace Torritix.Command.vProOutOfBand.GUI.Data
{
    public enum ClientSystemStatus
    {
        Current,
        NotCurrent,
        New
    }
}
