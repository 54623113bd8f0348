using System.Windows;
using System.Windows.Controls;
using Torritix.Command.vProOutOfBand.GUI.ViewModels;

namespace Torritix.Command.vProOutOfBand.GUI.Views
{
    /// <summary>
    /// Interaction logic for BiosPasswordsView.xaml
    /// </summary>
    public partial class BiosPasswordsView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BiosPasswordsView"/> class.
        /// </summary>
        public BiosPasswordsView()
        {
            this.InitializeComponent();

            // MainViewModel.BiosPasswords is a static shared instance, so every BiosPasswordsView
            // binds to the same state. It is assigned after InitializeComponent, so the bindings
            // declared in XAML resolve against it.
            this.DataContext = MainViewModel.BiosPasswords;
        }
    }
}
