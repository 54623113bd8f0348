using System.Windows.Controls;

namespace Torritix.Command.vProOutOfBand.GUI.Views
{
    /// <summary>
    /// The frame of a task wizard; Page is the task's own page, shown as the first step.
    /// </summary>
    public partial class TaskWizardView : UserControl
    {
        public TaskWizardView()
        {
            InitializeComponent();
        }

        public object Page { get; set; }
    }
}
