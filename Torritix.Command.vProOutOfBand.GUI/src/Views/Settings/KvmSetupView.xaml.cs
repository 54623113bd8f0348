/*
 * Loads the KVM setup view's markup and sets no data context, so it inherits its parent's.
 */
using System.Windows.Controls;

namespace Torritix.Command.vProOutOfBand.GUI.Views.Settings
{
    public partial class KvmSetupView : UserControl
    {
        public KvmSetupView()
        {
            InitializeComponent();
        }
    }
}
