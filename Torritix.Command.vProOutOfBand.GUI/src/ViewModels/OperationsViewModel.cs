using Torritix.Clarity.MVVM;

namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    /// <summary>
    /// OperationsViewModel.cs
    /// Torritix.Command.vProOutOfBand.GUI.ViewModels
    /// 2013-07-28
    /// 
    /// Common view-model class for operations user-controls (eg. SystemDiscoveryViewModel)
    /// </summary>
    public class OperationsViewModel : ViewModel
    {
        //------------------------------------------------------------------------
        #region public OperationsViewModel() : default constructor for OperationsViewModel
        /// <summary>
        /// Default contructor for instantiating an instance of the OperationsViewModel class.
        /// </summary>
        public OperationsViewModel()
        {
        }
        #endregion

        #region Public Properties
        //------------------------------------------------------------------------
        #region public NavigationViewModel Navigation
        /// <summary>
        /// Navigation object reference for use in command binding.
        /// </summary>
        public NavigationViewModel Navigation
        {
            get
            {
                return _navigation;
            }
            set
            {
                _navigation = value;
                // Raising the change lets bindings that use Navigation for commands update when it
                // is assigned after construction.
                RaisePropertyChanged(() => Navigation);
            }
        }
        private NavigationViewModel _navigation;
        #endregion
        #endregion
    }
}
