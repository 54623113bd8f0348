/*
 * Settings window that uses the shared MainViewModel.Settings as its data context, set after its
 * XAML components are loaded.
 */
using System.Windows;
using Torritix.Clarity.Controls;
using Torritix.Command.vProOutOfBand.GUI.ViewModels;

namespace Torritix.Command.vProOutOfBand.GUI.Views
{
    public partial class SettingsView : Torritix_Window
    {
        public SettingsView()
        {
            InitializeComponent();
            DataContext = MainViewModel.Settings;
        }
    }
}
