/*
 * Code-behind for the boot order view. After InitializeComponent builds the XAML content, the
 * constructor sets the DataContext to the shared MainViewModel.BootOrder, so the view's bindings
 * resolve against that object.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Torritix.Command.vProOutOfBand.GUI.Converters;
using Torritix.Command.vProOutOfBand.GUI.ViewModels;
using Torritix.Command.vProOutOfBand.GUI.Data;
using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.Command.vProOutOfBand.Core.Repository;

namespace Torritix.Command.vProOutOfBand.GUI.Views
{
    /// <summary>
    /// Interaction logic for BootOrderView.xaml
    /// </summary>
    public partial class BootOrderView : UserControl
    {
        #region constructor

        #region BootOrderView

        /// <summary>
        /// Constructor.
        /// </summary>
        public BootOrderView() 
        {
            InitializeComponent();

            DataContext = MainViewModel.BootOrder;
        }

        #endregion

        #endregion
    }
}
