using System;
using System.Windows.Data;
using System.Windows.Markup;

namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
    /// <summary>
    /// Translates an enum value to a boolean
    /// </summary>
    [ValueConversion(typeof(Enum), typeof(bool))]
    public class EnumIsValueToBoolean : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// The value to return when the passed value equals the expected value
        /// </summary>
        public bool TrueResult { get; set; }

        /// <summary>
        /// The value to return when the passed value does not equal the expected value
        /// </summary>
        public bool FalseResult { get; set; }


        /// <summary>
        /// Default constructor assigns default TrueResult and FalseResult values
        /// </summary>
        public EnumIsValueToBoolean()
        {
            // Defaults make the converter report true on equality; XAML can swap them to invert
            // the result.
            TrueResult = true;
            FalseResult = false;
        }


        /// <inherit />
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Returning the instance lets XAML use the converter inline as a markup extension.
            return this;
        }


        /// <summary>
        /// The conversion implementation that compares value to the parameter enum value and returns the true/false
        /// result if they are equal
        /// </summary>
        /// <param name="value">The Enum being evaluated in this conversion.</param>
        /// <param name="targetType">The target enum type</param>
        /// <param name="parameter">The enum value being compared to to determine the match true/false container value</param>
        /// <param name="culture">The culture ranges for the converted values.</param>
        /// <returns>The value in the TrueResult or FalseResult to indicate a conversion of the passed value</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Stays false for a null value, so a null source gives FalseResult.
            bool hasFlag = false;

            if (value != null)
            {
                try
                {
                    // Equals on a boxed enum needs the same enum type and value; a parameter given
                    // as a string from XAML never matches.
                    hasFlag = value.Equals(parameter);
                }

                catch (Exception)
                {
                }
            }

            return hasFlag ? TrueResult : FalseResult;
        }


        /// <inherit />
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only a checked state writes back the parameter; false or null leaves the bound value
            // unchanged.
            if (!value.Equals(true))
                return Binding.DoNothing;

            // Return the parameter back to the the binding.

            return parameter;
        }
    }
}
