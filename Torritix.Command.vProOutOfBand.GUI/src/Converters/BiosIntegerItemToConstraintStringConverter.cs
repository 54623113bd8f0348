using System;
using System.Globalization;
using System.Windows.Data;
using Torritix.Command.vProOutOfBand.GUI.ViewModels;

namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
    /// <summary>
    /// Converts a BiosIntegerItemViewModel value to a constraint string.
    /// </summary>
    [ValueConversion(typeof(BiosIntegerItemViewModel), typeof(string))]
    public class BiosIntegerItemToConstraintStringConverter : IValueConverter
    {
        #region Methods
        /// <summary>
        /// Performs the conversion from a BiosIntegerItemViewModel value to a constraint string.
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
            // Empty is returned for null input and, through the catch, for a value of another type
            // or a failed format.
            string convertedValue = string.Empty;
            
            if (value != null)
            {
                try
                {
                    // A value of another type makes integerItem null, and the StepValue read below
                    // then throws into the catch, giving an empty string.
                    BiosIntegerItemViewModel integerItem = value as BiosIntegerItemViewModel;
                    
                    // A step of 1 shows only the range; the resource format must use placeholders
                    // {0} and {1}. For example, min 0 and max 100 give the range alone.
                    if (1 == integerItem.StepValue)
                    {
                        // Standard step format [min, max]
                        string resourceFormat = App.LoadResource<string>("localValueConstraintInfoFormatStandardStep");
                        convertedValue = string.Format(resourceFormat, 
                                                       integerItem.MinimumValue, 
                                                       integerItem.MaximumValue);
                    }
                    else
                    {
                        // Custom step format [min, max, step]
                        string resourceFormat = App.LoadResource<string>("localValueConstraintInfoFormatCustomStep");
                        // The custom format takes {2} for the step; for example, min 0, max 100
                        // and step 5 fill {0}, {1} and {2} in that order.
                        convertedValue = string.Format(resourceFormat, 
                                                       integerItem.MinimumValue, 
                                                       integerItem.MaximumValue,
                                                       integerItem.StepValue);
                        
                    }
                    
                }
                catch (Exception)
                {
                }
            }
            
            return convertedValue;
        }
        
        /// <summary>
        /// Performs the conversion from a constraint string to a BiosIntegerItemViewModel value.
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
