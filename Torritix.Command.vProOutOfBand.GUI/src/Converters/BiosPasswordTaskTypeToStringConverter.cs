using System;
using System.Globalization;
using System.Windows.Data;
using Torritix.Command.vProOutOfBand.GUI.ViewModels;

namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
    /// <summary>
    /// Converts a BiosPasswordTaskType value to a string.
    /// </summary>
    [ValueConversion(typeof(BiosPasswordTaskType), typeof(string))]
    public class BiosPasswordTaskTypeToStringConverter : IValueConverter
    {
        #region Methods
        /// <summary>
        /// Performs the conversion from a BiosPasswordTaskType value to a string.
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
            // An empty string is returned for null, for a value that is not a
            // BiosPasswordTaskType, and for any lookup failure.
            string convertedValue = string.Empty;
            
            if (value != null)
            {
                try
                {
                    string resourceID = string.Empty;
                    // The nullable "as" cast turns a mismatched type into "no value" instead of an
                    // InvalidCastException.
                    BiosPasswordTaskType? passwordTask = value as BiosPasswordTaskType?;
                    
                    if (passwordTask.HasValue)
                    {
                        // These keys do not follow the member names: ClearPassword uses
                        // "localClear", SetLength "localLength" and SetPassword "localSet", so
                        // renaming a member does not rename its resource.
                        switch(passwordTask.Value)
                        {
                            case BiosPasswordTaskType.ClearPassword:
                                resourceID = "localClear";
                                break;
                            case BiosPasswordTaskType.SetLength:
                                resourceID = "localLength";
                                break;
                            case BiosPasswordTaskType.SetPassword:
                                resourceID = "localSet";
                                break;
                        }
                    }
                    
                    // Reached with an empty key when the member has no case; any exception from
                    // the lookup is swallowed and the text stays empty.
                    convertedValue = App.LoadResource<string>(resourceID);
                }
                catch (Exception)
                {
                }
            }
            
            return convertedValue;
        }
        
        /// <summary>
        /// Performs the conversion from a string value to an BiosPasswordTaskType value.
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
