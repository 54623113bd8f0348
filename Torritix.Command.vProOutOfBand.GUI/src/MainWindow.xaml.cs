using System;
using System.Windows;
using Torritix.Clarity.Controls;

namespace Torritix.Command.vProOutOfBand.GUI
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Torritix_Window
    {
        /// <summary>
        /// Window stack identifier; closing this window closes every other window as well.
        /// </summary>
        public static readonly string StackId = "MainWindow";

        public MainWindow()
        {
            InitializeComponent();
            this.WindowStackId = StackId;

            this.DataContext = new ViewModels.MainViewModel();

            // Close all other windows if the main window is closing
            this.Closed += MainWindow_Closed;
        }

        /// <summary>
        /// Without this, other open windows would keep the application alive after the main window
        /// closes.
        /// </summary>
        private void MainWindow_Closed(object sender, EventArgs e)
        {
            Torritix_Window.CloseAll();
        }
    }
}
