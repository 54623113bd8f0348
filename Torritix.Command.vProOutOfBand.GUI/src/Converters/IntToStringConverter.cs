/*
 * Turns a bound value into text with ToString, and parses text back into a nullable int, giving
 * empty text or null instead of throwing.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
    [ValueConversion(typeof(int), typeof(string))]
    public class IntToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var intValue = String.Empty;

            try
            {
                if (value != null)
                {
                    intValue = value.ToString();
                }
            }
            catch (Exception) {} // Ignore and return default of empty string

            return intValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int? intVal = null;
            try
            {
                string strVal = value as string;

                if (!string.IsNullOrEmpty(strVal))
                {
                    int result;
                    // TryParse uses the current culture, so '42' gives 42. Inputs such as '4.2',
                    // 'abc' or a number beyond the Int32 range leave intVal null.
                    bool ret = Int32.TryParse(strVal, out result);
                    if (ret == true)
                    {
                        intVal = result;
                    }
                }
            }
            catch (Exception) { } // Ignore and return default of NULL

            return intVal;
        }
    }
}
