using System.Windows.Controls;

namespace Torritix.Command.vProOutOfBand.GUI.Views.Settings
{
    /// <summary>
    /// Interaction logic for TaskQueueView.xaml
    /// </summary>
    public partial class TaskQueueView : UserControl
    {
        /// <summary>
        /// The XAML sets the data context, since none is assigned here.
        /// </summary>
        public TaskQueueView()
        {
            InitializeComponent();
        }
    }
}
