/*
 * Base item view model for one BIOS attribute; it is also used directly for input types that have
 * no dedicated subclass. It holds the attribute, a display-text SelectedValue and an ApplySetting
 * flag. Setting ApplySetting fires OnSelectionChanged, which the BIOS wizard subscribes to. A
 * shared column map names the properties that are written when the selected items are exported.
 */
namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    using Torritix.Clarity.MVVM;
    using Torritix.Command.vProOutOfBand.Data;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    public class BiosSettingItemViewModel : ViewModel
    {
        #region events

        public event EventHandler OnSelectionChanged;

        protected void SelectionChanged()
        {
            if (OnSelectionChanged != null)
            {
                OnSelectionChanged(this, new System.EventArgs());
            }
        }

        #endregion events

        #region Properties

        private string _selectedValue;
        public BiosSettingItemViewModel(BiosAttribute setting) 
        {
            Setting = setting;
        }

        public string Name { get { return Setting.DisplayName; } }

        public BiosAttribute Setting { get; private set; }

        public string SelectedValue 
        { 
            get { return _selectedValue; }
            set
            {
                _selectedValue = value;
                RaisePropertyChanged(() => SelectedValue);
            }
        }

        private bool _apply;
        public bool ApplySetting 
        { 
            get { return _apply; }
            set
            {
                _apply = value;
                RaisePropertyChanged(() => ApplySetting);
                // Fires on every set, even when the value is unchanged. It fires after the
                // property notification, so listeners already read the new value.
                SelectionChanged();
            }
        }

        #endregion Properties

        #region Import/Export

        /// <summary>
        /// Created on first access and shared by all instances. Keys are property names and values
        /// are the column headers.
        /// </summary>
        private static Dictionary<string, string> _exportColumns = null;
        public static Dictionary<string, string> ExportColumnSpec
        {
            get
            {
                if (_exportColumns == null)
                {
                    _exportColumns = new Dictionary<string, string>();

                    _exportColumns.Add("Name", "Name");
                    _exportColumns.Add("SelectedValue", "Selected Value");
                }                    
                return _exportColumns;
            }
        }

        #endregion Import/Export
    }
}
