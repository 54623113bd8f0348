/*
 * Task status values with explicit numbers 0 through 7; zero is Unknown, the default.
 */
namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    public enum TaskStatusType
    {
        Unknown = 0,
        OnHold = 1,
        Pending = 2,
        Running = 3,
        Completed = 4,
        CompletedWithErrors = 5,
        Cancelled = 6,
        Aborted = 7
    }
}
