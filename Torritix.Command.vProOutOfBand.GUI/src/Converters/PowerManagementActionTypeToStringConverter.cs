/*
 * Turns a PowerManagementActionType into display text by loading the application resource keyed
 * "local" plus the member name. Any other input, or a failed lookup, gives an empty string. It
 * converts one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Torritix.Command.vProOutOfBand.GUI.ViewModels;

namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
    /// <summary>
    /// Converts a PowerManagementActionType value to its display text ("local" + member name).
    /// </summary>
    [ValueConversion(typeof(PowerManagementActionType), typeof(string))]
    public class PowerManagementActionTypeToStringConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            string convertedValue = string.Empty;
            // Casting with "as" to a nullable enum gives null for null or for a value of any other
            // type, so those inputs return the empty string.
            PowerManagementActionType? action = value as PowerManagementActionType?;
            if (action.HasValue)
            {
                try
                {
                    // Any exception from the lookup is swallowed, so the result stays empty.
                    convertedValue = App.LoadResource<string>("local" + action.Value);
                }
                catch (Exception)
                {
                }
            }

            return convertedValue;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
