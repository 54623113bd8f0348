/*
 * Binds the KVM connect view to the view model that MainViewModel.KvmConnect holds.
 */
using System.Windows.Controls;
using Torritix.Command.vProOutOfBand.GUI.ViewModels;

namespace Torritix.Command.vProOutOfBand.GUI.Views
{
    public partial class KvmConnectView : UserControl
    {
        public KvmConnectView()
        {
            InitializeComponent();
            this.DataContext = MainViewModel.KvmConnect;
        }
    }
}
