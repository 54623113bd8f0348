using System;
using System.Collections.Generic;
using Torritix.Command.vProOutOfBand.Data;
using Torritix.Clarity.MVVM;
using System.Windows.Data;
using Torritix.Command.vProOutOfBand.GUI.Converters;
using Torritix.Command.vProOutOfBand.Data.Tasks;

namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    /// <summary>
    /// BootOrderDeviceViewModel.cs
    /// Torritix.Command.vProOutOfBand.GUI.ViewModels
    /// 2013-07-14
    /// 
    /// View-model class managing UI state for representing a boot order device
    /// </summary>
    public class BootOrderDeviceViewModel : ViewModel
    {
        /// <summary>
        /// The event is raised by the IsSelected setter through SelectionChanged.
        /// </summary>
        public event EventHandler OnSelectionChanged;
        /// <summary>
        /// Zero means no boot sequence assigned, matching the owning wizard's marker.
        /// </summary>
        private const int NOT_DEFINED = 0;

        //------------------------------------------------------------------------
        #region public BootOrderDeviceViewModel(BootOrderDeviceType device, bool isSelected) : class constructor
        /// <summary>
        /// Creates an instance of the BootOrderDeviceViewModel class
        /// </summary>
        /// <param name="device">device - device type for this instance</param>
        /// <param name="isSelected">isSelected - initial selection state; devices start selected by default</param>
        public BootOrderDeviceViewModel(BootOrderDeviceType device, bool isSelected = true)
        {
            // The isSelected argument sets the initial selection state.
            Device = device;
            _isSelected = isSelected;
        }
        #endregion

        //------------------------------------------------------------------------
        #region private void SelectionChanged() : raise selection changed event
        /// <summary>
        /// Raises the OnSelectionChanged event
        /// </summary>
        private void SelectionChanged()
        {
            // The null check stops a throw when there are no subscribers.
            if (OnSelectionChanged != null)
            {
                OnSelectionChanged(this, new EventArgs());
            }
        }
        #endregion

        //------------------------------------------------------------------------
        #region public BootOrderDeviceType Device : type of device
        /// <summary>
        /// Boot device type this instance represents
        /// </summary>
        public BootOrderDeviceType Device { get; private set; }
        #endregion

        //------------------------------------------------------------------------
        #region public bool IsSelected : selection state
        /// <summary>
        /// Indicates whether this device is included in the boot order
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);
                SelectionChanged();
            }
        }
        /// <summary>
        /// True by default, so newly created devices are included in the boot order.
        /// </summary>
        private bool _isSelected = true;
        #endregion

        //------------------------------------------------------------------------
        #region public int Sequence : order in which this device will be booted
        /// <summary>
        /// Order in which this device will be booted
        /// </summary>
        public int Sequence
        {
            get
            {
                return _sequence;
            }
            set
            {
                _sequence = value;
                RaisePropertyChanged(() => Sequence);
            }
        }
        /// <summary>
        /// Zero until the owner assigns a sequence starting at 1.
        /// </summary>
        private int _sequence = 0;
        #endregion

        //------------------------------------------------------------------------
        #region public static Dictionary<string, string> ExportColumnSpec {get} : DataTable export column spec
        /// <summary>
        /// Provides a column specification definition for use in exporting data represented by the
        /// BootOrderDeviceViewModel class to a DataTable object using the ToDataTable extension method
        /// </summary>
        public static Dictionary<string, string> ExportColumnSpec
        {
            get
            {
                // Built lazily once and shared by all instances; it is not synchronized, so it is
                // meant to be used from the UI thread.
                if (_exportColumns == null)
                {
                    _exportColumns = new Dictionary<string, string>();
                    // Keys must match property names that ToDataTable reads; the values are the
                    // column names.
                    _exportColumns.Add("Sequence", "Sequence");
                    _exportColumns.Add("Device", "Device");
                    _exportColumns.Add("IsSelected", "IsSelected");
                }
                return _exportColumns;
            }
        }
        private static Dictionary<string, string> _exportColumns;
        #endregion

        //------------------------------------------------------------------------
        #region public static Dictionary<string, IValueConverter> ExportConverters {get} : DataTable column value converter
        /// <summary>
        /// Provides a collection of IValueConverter implementations which provide value translation/conversion
        /// during export to DataTable using the ToDataTable extension method.
        /// </summary>
        public static Dictionary<string, IValueConverter> ExportConverters
        {
            get
            {
                if (_exportConverters == null)
                {
                    _exportConverters = new Dictionary<string, IValueConverter>();
                    // Keys must match names in ExportColumnSpec; columns with no converter export
                    // their raw value.
                    _exportConverters.Add("Device", new BootOrderDeviceTypeToStringConverter());
                    _exportConverters.Add("IsSelected", new BooleanToResourceStringConverter()
                    {
                        ResourceIdTrueResult = "localEnabled",
                        ResourceIdFalseResult = "localDisabled"
                    });
                }
                return _exportConverters;
            }
        }
        private static Dictionary<string, IValueConverter> _exportConverters;
        #endregion
    }
}
