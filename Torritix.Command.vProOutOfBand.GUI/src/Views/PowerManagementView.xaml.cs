/*
 * Code-behind for the power management view, which builds its XAML content and binds it to the
 * shared power management view model held by MainViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using Torritix.Command.vProOutOfBand.GUI.ViewModels;

namespace Torritix.Command.vProOutOfBand.GUI.Views
{
    /// <summary>
    /// Interaction logic for powermanagementview.xaml
    /// </summary>
    public partial class PowerManagementView : UserControl
    {
        public PowerManagementView()
        {
            InitializeComponent();

            this.DataContext = MainViewModel.PowerManagement;
        }
    }
}
