namespace Torritix.Command.vProOutOfBand.Execution
{
    using Torritix.Command.vProOutOfBand.Execution.Scheduler;

    /// <summary>
    /// Execution.exe: started by the Task Scheduler or at once, runs every due task.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            Utils.Logging.Setup(true);
            new TaskScheduler().StartTasks();
            return 0;
        }
    }
}
