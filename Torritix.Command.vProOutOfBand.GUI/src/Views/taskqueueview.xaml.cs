/*
 * Code-behind for the task queue view. After loading its XAML, it uses the shared
 * MainViewModel.TaskQueue as its data context, so every binding in the view resolves against that
 * one object.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;


using Torritix.Command.vProOutOfBand.GUI.Data;
using Torritix.Command.vProOutOfBand.GUI.ViewModels;

using Torritix.Command.vProOutOfBand.Data.Tasks;

using Torritix.Command.vProOutOfBand.Core.Repository;

namespace Torritix.Command.vProOutOfBand.GUI.Views
{
    /// <summary>
    /// Interaction logic for TaskQueueView.xaml
    /// </summary>
    public partial class TaskQueueView : System.Windows.Controls.UserControl
    {
        public TaskQueueView()
        {
            InitializeComponent();

            DataContext = MainViewModel.TaskQueue;
        }
    }
}
