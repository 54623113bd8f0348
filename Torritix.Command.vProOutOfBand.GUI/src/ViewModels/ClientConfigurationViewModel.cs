/*
 * Exposes a NavigationViewModel through a property that raises a change notification on every
 * assignment, even when the same instance is assigned again.
 */
using Torritix.Clarity.MVVM;

namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    public class ClientConfigurationViewModel : ViewModel
    {
        #region Constructor

        #endregion

        #region Properties

        private NavigationViewModel _navigation;
        public NavigationViewModel Navigation
        {
            get { return _navigation; }
            set
            {
                _navigation = value;
                RaisePropertyChanged(() => Navigation);
            }
        }

        #endregion
    }
}
