/*
 * Only loads the schedule task XAML; setting no DataContext, the view inherits its parent's
 * DataContext.
 */
using System.Windows;
using System.Windows.Controls;

namespace Torritix.Command.vProOutOfBand.GUI.Views
{
    /// <summary>
    /// Interaction logic for ScheduleTaskView.xaml
    /// </summary>
    public partial class ScheduleTaskView : UserControl
    {
        public ScheduleTaskView()
        {
            InitializeComponent();
        }
    }
}
