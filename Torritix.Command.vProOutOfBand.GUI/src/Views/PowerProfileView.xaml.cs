/*
 * Loads the power profile view and binds it to the shared PowerProfileViewModel, so every instance
 * shows the same state.
 */
using System.Windows.Controls;

namespace Torritix.Command.vProOutOfBand.GUI.Views
{
    /// <summary>
    /// Interaction logic for PowerProfileView.xaml
    /// </summary>
    public partial class PowerProfileView : UserControl
    {
        public PowerProfileView()
        {
            InitializeComponent();
            this.DataContext = GUI.ViewModels.MainViewModel.PowerProfile;
        }
    }
}
