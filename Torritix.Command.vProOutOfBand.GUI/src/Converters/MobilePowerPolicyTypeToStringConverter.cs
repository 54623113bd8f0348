using System;
using System.Globalization;
using System.Windows.Data;
using Torritix.Command.vProOutOfBand.GUI.ViewModels;

namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
    /// <summary>
    /// Converts a MobilePowerPolicyType value to a string.
    /// </summary>
    [ValueConversion(typeof(MobilePowerPolicyType), typeof(string))]
    public class MobilePowerPolicyTypeToStringConverter : IValueConverter
    {
        #region Methods
        /// <summary>
        /// Performs the conversion from a MobilePowerPolicyType value to a string.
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
            // An empty string is returned whenever the value is null, is not a
            // MobilePowerPolicyType, or the lookup fails.
            string convertedValue = string.Empty;
            
            if (value != null)
            {
                try
                {
                    string resourceID = string.Empty;
                    // A value of any other type, including a DesktopPowerPolicyType, leaves this
                    // nullable without a value rather than throwing.
                    MobilePowerPolicyType? powerPolicy = value as MobilePowerPolicyType?;
                    
                    if (powerPolicy.HasValue)
                    {
                        // Each case builds its key as "local" plus the member name; the "_AC" keys
                        // are separate resources from the desktop ones, while "localNoChange" and
                        // "localOnInS0" are shared with the desktop converter.
                        switch(powerPolicy.Value)
                        {
                            case MobilePowerPolicyType.NoChange:
                                resourceID = "localNoChange";
                                break;
                            case MobilePowerPolicyType.OnInS0:
                                resourceID = "localOnInS0";
                                break;
                            case MobilePowerPolicyType.OnInS0_S3_AC:
                                resourceID = "localOnInS0_S3_AC";
                                break;
                            case MobilePowerPolicyType.OnInS0_S3_AC_S4_S5_AC:
                                resourceID = "localOnInS0_S3_AC_S4_S5_AC";
                                break;
                            case MobilePowerPolicyType.OnInS0_MeWakeInS3_AC:
                                resourceID = "localOnInS0_MeWakeInS3_AC";
                                break;
                            case MobilePowerPolicyType.OnInS0_MeWakeInS3_AC_S4_S5_AC:
                                resourceID = "localOnInS0_MeWakeInS3_AC_S4_S5_AC";
                                break;
                        }
                    }
                    
                    // An unmatched member leaves resourceID empty; any failure in the lookup is
                    // swallowed so the displayed text falls back to empty.
                    convertedValue = App.LoadResource<string>(resourceID);
                }
                catch (Exception)
                {
                }
            }
            
            return convertedValue;
        }
        
        /// <summary>
        /// Performs the conversion from a string value to a MobilePowerPolicyType value.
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
