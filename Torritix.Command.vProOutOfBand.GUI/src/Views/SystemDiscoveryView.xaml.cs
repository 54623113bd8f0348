using System.Windows;
using System.Windows.Controls;
using Torritix.Command.vProOutOfBand.GUI.ViewModels;

namespace Torritix.Command.vProOutOfBand.GUI.Views
{
    /// <summary>
    /// SystemDiscoveryView.xaml.cs
    /// Torritix.Command.vProOutOfBand.GUI.Views
    /// 2013-07-28
    /// 
    /// User control implementation for use with the SystemDiscovery View
    /// </summary>
    public partial class SystemDiscoveryView : UserControl
    {

        //------------------------------------------------------------------------
        #region public SystemDiscoveryView() : class constructor
        /// <summary>
        /// Creates and initializes a new instance of the SystemDiscoveryView class.
        /// </summary>
        public SystemDiscoveryView()
        {
            InitializeComponent();
            // The shared SystemDiscovery view model becomes the data context, so its state is the
            // same across every instance of this view.
            this.DataContext = MainViewModel.SystemDiscovery;
        }
        #endregion
    }
}
