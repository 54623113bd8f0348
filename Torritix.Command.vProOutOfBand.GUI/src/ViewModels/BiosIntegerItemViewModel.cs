/*
 * Item view model for an integer BIOS attribute. It copies the attribute's range once at
 * construction and exposes a writable IntegerValue, and each property raises change notification
 * when set. BiosSettingsViewModel writes IntegerValue when restoring a saved task and reads it as
 * text when building a new one.
 */
namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    using Torritix.Command.vProOutOfBand.Core;
    using Torritix.Command.vProOutOfBand.Data;

    public class BiosIntegerItemViewModel : BiosSettingItemViewModel
    {
        public BiosIntegerItemViewModel(BiosAttribute setting) : base(setting)
        {
            // setting.ValueRange must be non-null or construction throws. IntegerValue starts at
            // the range default, which Initialize(ConfigureBIOS) keeps when the saved value is
            // empty.
            this.IntegerValue = setting.ValueRange.DefaultValue;
            this.MaximumValue = setting.ValueRange.Max;
            this.MinimumValue = setting.ValueRange.Min;
            this.StepValue = setting.ValueRange.Step; 
        }

        #region Properties

        private int _maxValue;

        public int MaximumValue
        {
            get
            {
                return _maxValue;
            }
            // The setter is private, so the range cannot change after construction.
            private set
            {
                _maxValue = value;

                // Update the dependant variables
                this.RaisePropertyChanged(() => this.MaximumValue);
            }
        }

        private int _minValue;

        public int MinimumValue
        {
            get
            {
                return _minValue;
            }
            private set
            {
                _minValue = value;

                // Update the dependant variables
                this.RaisePropertyChanged(() => this.MinimumValue);
            }
        }

        private int _stepValue;

        public int StepValue
        {
            get
            {
                return _stepValue;
            }
            private set
            {
                _stepValue = value;

                // Update the dependant variables
                this.RaisePropertyChanged(() => this.StepValue);
            }
        }

        private int _intValue;

        public int IntegerValue
        {
            get
            {
                return _intValue;
            }
            // Public so that bindings and the wizard can write it. The value is stored as given,
            // and notification is raised even when it has not changed.
            set
            {
                _intValue = value;

                // Update the dependant variables
                this.RaisePropertyChanged(() => this.IntegerValue);
            }
        }

        #endregion Properties

    }
}
