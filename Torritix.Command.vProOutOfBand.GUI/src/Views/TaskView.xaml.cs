using Torritix.Clarity.Controls;
using Torritix.Command.vProOutOfBand.GUI.ViewModels;

namespace Torritix.Command.vProOutOfBand.GUI.Views
{
    /// <summary>
    /// Shows the details of one task of the queue.
    /// </summary>
    public partial class TaskView : Torritix_Window
    {
        public TaskView(TaskWizardViewModel task)
        {
            InitializeComponent();
            this.DataContext = task;
        }
    }
}
