/*
 * Item view model for a BIOS attribute chosen from a fixed list. It offers the display texts of
 * the possible values and preselects the one marked as default. The selection is stored as display
 * text, and BiosSettingsViewModel maps it to and from the BIOS value.
 */
namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    using Torritix.Command.vProOutOfBand.Data;
    using System.Collections.Generic;

    public class BiosSingleSelectionItemViewModel : BiosSettingItemViewModel
    {
        public BiosSingleSelectionItemViewModel(BiosAttribute setting) : base(setting) 
        {
            // Setup the list of options and get the default if set
            if (setting.BiosAttributePossibleValues != null &&
                setting.BiosAttributePossibleValues.Value != null)
            {
                this._options = new List<string>();

                setting.BiosAttributePossibleValues.Value.ForEach(value =>
                {
                    this._options.Add(value.Display);

                    // If several values are flagged as default, the last one in list order wins;
                    // if none is, SelectedValue stays null.
                    if (value.IsDefault)
                    {
                        this.SelectedValue = value.Display;
                    }
                });
            }
        }

        #region Properties

        private List<string> _options;

        public List<string> ValueOptions
        {
            get
            {
                // The list is built here only when the constructor found no possible values but
                // they are present now. In that case the getter also applies the default and
                // raises a change for ValueOptions.
                if (_options == null && Setting.BiosAttributePossibleValues != null && Setting.BiosAttributePossibleValues.Value != null)
                {
                    this._options = new List<string>();

                    Setting.BiosAttributePossibleValues.Value.ForEach(value =>
                    {
                        this._options.Add(value.Display);

                        if (value.IsDefault)
                        {
                            this.SelectedValue = value.Display;
                        }
                    });

                    // Update the dependant variables
                    this.RaisePropertyChanged(() => this.ValueOptions);
                }

                return _options;
            }
        }

        #endregion Properties
    }
}
