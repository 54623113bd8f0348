/*
 * Code-behind that only loads the control defined in markup; its content and bindings live there.
 */
using System.Windows;
using System.Windows.Controls;

namespace Torritix.Command.vProOutOfBand.GUI.Views
{
    /// <summary>
    /// Interaction logic for ReportView.xaml
    /// </summary>
    public partial class ReportView : UserControl
    {
        public ReportView()
        {
            InitializeComponent();
        }
    }
}
