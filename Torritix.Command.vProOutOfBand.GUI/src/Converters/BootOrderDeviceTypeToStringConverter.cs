using System;
using System.Globalization;
using System.Windows.Data;
using Torritix.Command.vProOutOfBand.GUI.ViewModels;

namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
    /// <summary>
    /// Converts a BootOrderDeviceType value to a string.
    /// </summary>
    [ValueConversion(typeof(BootOrderDeviceType), typeof(string))]
    public class BootOrderDeviceTypeToStringConverter : IValueConverter
    {
        #region Methods
        /// <summary>
        /// Performs the conversion from a BootOrderDeviceType to a string.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="targetType">
        /// The destination property type, which will always be typeof(string). 
        /// This parameter is ignored.
        /// </param>
        /// <param name="parameter">
        /// This parameter is ignored.
        /// </param>
        /// <param name="culture">
        /// The culture to use in the conversion.
        /// </param>
        /// <returns>The converted result.</returns>
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // An empty string is returned for null, for a value that is not a BootOrderDeviceType,
            // and for any lookup failure.
            string convertedValue = string.Empty;
            
            if (value != null)
            {
                try
                {
                    string resourceID = string.Empty;
                    // The nullable "as" cast yields no value for other types instead of throwing
                    // inside the binding.
                    BootOrderDeviceType? deviceType = value as BootOrderDeviceType?;
                    
                    if (deviceType.HasValue)
                    {
                        // Keys carry a "localBootOrderDevice" prefix; UsbStorageDevice maps to
                        // "...UsbStorage", not to its full member name.
                        switch(deviceType.Value)
                        {
                            case BootOrderDeviceType.InternalHdd:
                                resourceID = "localBootOrderDeviceInternalHdd";
                                break;
                            case BootOrderDeviceType.CdDvdDrive:
                                resourceID = "localBootOrderDeviceCdDvdDrive";
                                break;
                            case BootOrderDeviceType.OnboardNic:
                                resourceID = "localBootOrderDeviceOnboardNic";
                                break;
                            case BootOrderDeviceType.UsbStorageDevice:
                                resourceID = "localBootOrderDeviceUsbStorage";
                                break;
                            case BootOrderDeviceType.FloppyDiskDrive:
                                resourceID = "localBootOrderDeviceFloppyDiskDrive";
                                break;
                                
                        }
                    }
                    
                    // An unmatched device type reaches this lookup with an empty key; the catch
                    // keeps the text empty if it throws.
                    convertedValue = App.LoadResource<string>(resourceID);
                }
                catch (Exception)
                {
                }
            }
            
            return convertedValue;
        }
        
        /// <summary>
        /// Performs the conversion from a string value to a BootOrderDeviceType value.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="targetType">This parameter is ignored.</param>
        /// <param name="parameter">This parameter is ignored.</param>
        /// <param name="culture">
        /// The culture to use in the conversion. This parameter is ignored.
        /// </param>
        /// <returns>The converted result.</returns>
        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // This method should not be called.
            throw new NotImplementedException();
        }
        #endregion
    }
}
