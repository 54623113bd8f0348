using Torritix.Command.vProOutOfBand.GUI.ViewModels;

namespace Torritix.Command.vProOutOfBand.GUI
{
    /// <summary>
    /// One row of the task queue: the task's view model, the text of its clients and the keys it
    /// is sorted by.
    /// </summary>
    public class TaskQueueListItem
    {
        public TaskWizardViewModel Task { get; set; }
        public string Client { get; set; }
        public int CategorySort { get; set; }
        public int TypeSort { get; set; }
    }
}
