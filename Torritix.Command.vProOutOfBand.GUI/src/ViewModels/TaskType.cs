/*
 * Two task kinds: Schedule, which is the zero default, and Retrieve.
 */
namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    public enum TaskType
    {
        Schedule,
        Retrieve
    }
}
