using System.Windows.Controls;

namespace Torritix.Command.vProOutOfBand.GUI.Views.Settings
{
    /// <summary>
    /// Interaction logic for LoggingView.xaml
    /// </summary>
    public partial class LoggingView : UserControl
    {
        /// <summary>
        /// Shows the logging settings page; it has no code-behind logic beyond loading its markup.
        /// </summary>
        public LoggingView()
        {
            InitializeComponent();
        }
    }
}
