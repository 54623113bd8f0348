/*
 * Code-behind that loads its XAML, then binds the view to the shared MainViewModel.WipeClientData
 * instance.
 */
using System.Windows.Controls;
using Torritix.Command.vProOutOfBand.GUI.ViewModels;

namespace Torritix.Command.vProOutOfBand.GUI.Views
{
    public partial class WipeClientDataView : UserControl
    {
        public WipeClientDataView()
        {
            InitializeComponent();
            this.DataContext = MainViewModel.WipeClientData;
        }
    }
}
