/*
 * Turns a ManagementType value into localized display text. AMT and Standard get their own
 * resource keys, any other value gets the unknown text, and the reverse direction throws.
 */
using System;
using System.Windows.Data;
using System.Globalization;

using Torritix.Command.vProOutOfBand.Defs;

namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
    [ValueConversion(typeof(ManagementType), typeof(String))]
    public class ManagementTypeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            String retVal = String.Empty;

            if (value != null)
            {
                try
                {
                    // A null from the as-conversion, or any member besides AMT and Standard, lands
                    // in the default branch.
                    switch (value as ManagementType?)
                    {
                        case ManagementType.AMT: retVal = App.LoadResource<String>("localAMT"); break;
                        case ManagementType.Standard: retVal = App.LoadResource<String>("localStandard"); break;
                        default: retVal = App.LoadResource<String>("localUnknown"); break;
                    }
                }
                catch (Exception) { } // Ignore error.
            }
            // Null input, or a swallowed resource error, returns an empty string.
            return retVal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
