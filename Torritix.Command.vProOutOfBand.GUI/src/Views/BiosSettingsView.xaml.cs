/*
 * Code-behind that loads its XAML, then binds the view to the shared MainViewModel.BiosSettings
 * instance.
 */
using System.Windows.Controls;
using Torritix.Command.vProOutOfBand.GUI.ViewModels;

namespace Torritix.Command.vProOutOfBand.GUI.Views
{
    public partial class BiosSettingsView : UserControl
    {
        public BiosSettingsView()
        {
            InitializeComponent();
            this.DataContext = MainViewModel.BiosSettings;
        }
    }
}
