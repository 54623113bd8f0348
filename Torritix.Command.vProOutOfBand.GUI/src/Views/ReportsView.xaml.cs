using System.Windows;
using System.Windows.Controls;
using Torritix.Command.vProOutOfBand.GUI.ViewModels;

namespace Torritix.Command.vProOutOfBand.GUI.Views
{
    /// <summary>
    /// ReportsView.xaml.cs
    /// Torritix.Command.vProOutOfBand.GUI.Views
    /// 2013-08-24
    /// 
    /// User control implementation for use with the Reports View.
    /// </summary>
    public partial class ReportsView : UserControl
    {
        //------------------------------------------------------------------------
        #region public ReportsView() : class constructor
        /// <summary>
        /// Initialize a new instance of ReportsView user control.
        /// </summary>
        public ReportsView()
        {
            InitializeComponent();
            // The data context is the single Reports view model, so its state lasts across
            // navigations.
            this.DataContext = MainViewModel.Reports;
        }
        #endregion
    }
}
