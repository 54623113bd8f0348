using System;
using System.Globalization;
using System.Windows.Data;
using Torritix.Command.vProOutOfBand.GUI.ViewModels;

namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
    /// <summary>
    /// Converts a DesktopPowerPolicyType value to a string.
    /// </summary>
    [ValueConversion(typeof(DesktopPowerPolicyType), typeof(string))]
    public class DesktopPowerPolicyTypeToStringConverter : IValueConverter
    {
        #region Methods
        /// <summary>
        /// Performs the conversion from a DesktopPowerPolicyType value to a string.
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
            // DesktopPowerPolicyType, or the lookup fails, so the binding never receives null or
            // an exception.
            string convertedValue = string.Empty;
            
            if (value != null)
            {
                try
                {
                    string resourceID = string.Empty;
                    // The "as" cast to a nullable enum yields no value instead of throwing when
                    // the binding supplies some other type, such as a boxed integer.
                    DesktopPowerPolicyType? powerPolicy = value as DesktopPowerPolicyType?;
                    
                    if (powerPolicy.HasValue)
                    {
                        // Each enum member maps to a resource key of the same name with a "local"
                        // prefix; a new member needs both a case here and a matching string
                        // resource, or it shows as blank.
                        switch(powerPolicy.Value)
                        {
                            // NoChange shares the "localNoChange" key with the mobile converter,
                            // so editing that resource changes both lists.
                            case DesktopPowerPolicyType.NoChange:
                                resourceID = "localNoChange";
                                break;
                            case DesktopPowerPolicyType.OnInS0:
                                resourceID = "localOnInS0";
                                break;
                            case DesktopPowerPolicyType.OnInS0_S3:
                                resourceID = "localOnInS0_S3";
                                break;
                            case DesktopPowerPolicyType.OnInS0_S3_S4_S5:
                                resourceID = "localOnInS0_S3_S4_S5";
                                break;
                            case DesktopPowerPolicyType.OnInS0_S3_S4_S5_OffAfterPowerLoss:
                                resourceID = "localOnInS0_S3_S4_S5_OffAfterPowerLoss";
                                break;
                            case DesktopPowerPolicyType.OnInS0_MeWakeInS3:
                                resourceID = "localOnInS0_MeWakeInS3";
                                break;
                            case DesktopPowerPolicyType.OnInS0_MeWakeInS3_S4_S5:
                                resourceID = "localOnInS0_MeWakeInS3_S4_S5";
                                break;
                            case DesktopPowerPolicyType.OnInS0_MeWakeInS3_S4_S5_OffAfterPowerLoss:
                                resourceID = "localOnInS0_MeWakeInS3_S4_S5_OffAfterPowerLoss";
                                break;
                        }
                    }
                    
                    // When no case matched, resourceID is still empty and the lookup runs with it;
                    // whatever that returns or throws, the catch below keeps the result at the
                    // empty string.
                    convertedValue = App.LoadResource<string>(resourceID);
                }
                catch (Exception)
                {
                }
            }
            
            return convertedValue;
        }
        
        /// <summary>
        /// Performs the conversion from a string value to a DesktopPowerPolicyType value.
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
