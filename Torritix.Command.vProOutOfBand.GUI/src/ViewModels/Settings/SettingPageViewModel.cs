/*
 * Base contract for a settings page: Initialize loads values, HasErrors gates saving, Save
 * persists them.
 */
namespace Torritix.Command.vProOutOfBand.GUI.ViewModels.Settings
{
    public abstract class SettingPageViewModel : Torritix.Clarity.MVVM.ViewModel
    {
        protected SettingPageViewModel() { }
        public abstract void Initialize();
        public abstract bool HasErrors { get; }
        public abstract void Save();
    }
}
