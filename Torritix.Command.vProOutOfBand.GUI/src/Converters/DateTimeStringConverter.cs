/*
 * Formats a bound DateTime as its short time, a space, then its short date. Both parts follow the
 * current thread culture rather than the culture argument, and conversion back is not supported.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
    [ValueConversion(typeof(DateTime), typeof(String))]
    public class DateTimeStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            String Ret = String.Empty;
            try
            {
                // The cast throws for null or any non-DateTime value, and the empty catch then
                // returns an empty string.
                DateTime LclDt = (DateTime)value;
                Ret = String.Format("{0} {1}", LclDt.ToShortTimeString(), LclDt.ToShortDateString());
            } catch (Exception) { }
            
            return Ret;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
