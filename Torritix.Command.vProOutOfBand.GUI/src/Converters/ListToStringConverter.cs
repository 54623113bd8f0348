/*
 * Formats a sequence of strings or ints as one multi-line text, one entry per line, substituting
 * localized placeholders for missing entries and for an empty sequence. Any other input, including
 * a plain string (which is IEnumerable<char>, not IEnumerable<string>), yields an empty string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
    public class ListToStringConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string resultString = string.Empty;
            // Loaded on every call, even when the value is not a string sequence and the text goes
            // unused.
            string resourceNA = App.LoadResource<string>("localNotAvailable");

            if (value != null)
            {
                //if the value is a list of strings
                if (value is IEnumerable<string>)
                {
                    var stringList = value as IEnumerable<string>;
                    List<string> sanitizedStringList = new List<string>();

                    foreach (string str in stringList)
                    {
                        // Null and empty entries become the localNotAvailable text, so {"A", "",
                        // null} gives "A" followed by two not-available lines.
                        sanitizedStringList.Add(string.IsNullOrEmpty(str) ? resourceNA : str);
                    }

                    if (sanitizedStringList.Count == 0)
                    {
                        resultString = App.LoadResource<string>("localNotPresent");
                    }
                    else
                    {
                        resultString = string.Join(System.Environment.NewLine, sanitizedStringList);
                    }
                }
                //if the value is a list of ints
                else if (value is IEnumerable<int>)
                {
                    var intList = value as IEnumerable<int>;

                    // Count() walks the sequence and string.Join walks it again, so a lazily built
                    // sequence is evaluated twice.
                    if (intList.Count() == 0)
                    {
                        resultString = App.LoadResource<string>("localNotPresent");
                    }
                    else
                    {
                        resultString = string.Join(System.Environment.NewLine, intList);
                    }
                }
            }

            return resultString;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
