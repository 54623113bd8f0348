/*
 * Formats a bound value with a localized format string whose resource key is passed as the
 * converter parameter. For example, a resource 'Found {0} systems' with the value 5 gives 'Found 5
 * systems'.
 */
namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    [ValueConversion(typeof(Object), typeof(string))]
    public class ObjectToFormatStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string result = string.Empty;

            try
            {
                string resourceId = parameter as string;
                string formatString = App.TryLoadResource<string>(resourceId);

                // A null value, a missing key or an empty format string gives empty text. A
                // malformed format string throws inside the try and also yields empty text.
                if (value != null && !string.IsNullOrEmpty(formatString))
                {
                    result = string.Format(formatString, value);
                }
            }
            catch (Exception) { }  // Ignore and return default of empty string

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
