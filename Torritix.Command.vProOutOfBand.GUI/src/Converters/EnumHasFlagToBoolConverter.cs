using System;
using System.Windows.Data;
using System.Windows.Markup;

namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
    /// <summary>
    /// Translates an enum value to a boolean
    /// </summary>
    [ValueConversion(typeof(Enum), typeof(bool))]
    public class EnumHasFlagToBoolConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// The value to return when the passed value has the expected flag
        /// </summary>
        public bool TrueResult { get; set; }

        /// <summary>
        /// The value to return when the passed value does not have the expected flag
        /// </summary>
        public bool FalseResult { get; set; }

        /// <summary>
        /// Default constructor assigns default TrueResult and FalseResult values
        /// </summary>
        public EnumHasFlagToBoolConverter()
        {
            // Defaults make the converter report true when the flag is set; XAML can swap them to
            // invert the result.
            TrueResult = true;
            FalseResult = false;
        }

        /// <inherit />
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Returning the instance lets XAML use the converter inline as a markup extension,
            // with no resource entry.
            return this;
        }

        /// <summary>
        /// The conversion implementation that compares value to parameter enum type values and returns the true/false
        /// if parameter value is a flag of the given enum value 
        /// </summary>
        /// <param name="value">The Enum being evaluated in this conversion.</param>
        /// <param name="targetType">The target enum type</param>
        /// <param name="parameter">The enum value being compared to to determine the flag match true/false container value</param>
        /// <param name="culture">The culture ranges for the converted values.</param>
        /// <returns>The value in the TrueResult or FalseResult to indicate a conversion of the passed value</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Stays false for a null value or when the cast or HasFlag throws, so such inputs give
            // FalseResult.
            bool hasFlag = false;

            // Use a try catch because if the enum being compared is not the same type as the parameter
            // then the HasFlag method will throw

            if (value != null)
            {
                try
                {
                    // HasFlag throws when parameter is a different enum type, and the casts throw
                    // when either object is not an enum; a null parameter also throws.
                    hasFlag = (((Enum) value).HasFlag((Enum) parameter));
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
            // Only a checked state writes back; unchecking leaves the source untouched, so
            // radio-style groups keep one selected value.
            if (!value.Equals(true))
                return Binding.DoNothing;

            // Return the parameter back to the the binding

            return parameter;
        }
    }
}
