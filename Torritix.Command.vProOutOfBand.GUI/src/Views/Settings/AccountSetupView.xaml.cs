/*
 * Code-behind that only loads its XAML. No DataContext is set here, so it is inherited from the
 * parent element.
 */
using System.Windows.Controls;

namespace Torritix.Command.vProOutOfBand.GUI.Views.Settings
{
    /// <summary>
    /// Interaction logic for AccountSetupView.xaml
    /// </summary>
    public partial class AccountSetupView : UserControl
    {
        public AccountSetupView()
        {
            InitializeComponent();
        }
    }
}
