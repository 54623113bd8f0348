using System.Windows.Controls;

namespace Torritix.Command.vProOutOfBand.GUI.Views
{
    /// <summary>
    /// Client selection; its data context is a ClientsViewModel.
    /// </summary>
    public partial class ClientsView : UserControl
    {
        public ClientsView()
        {
            InitializeComponent();
        }
    }
}
