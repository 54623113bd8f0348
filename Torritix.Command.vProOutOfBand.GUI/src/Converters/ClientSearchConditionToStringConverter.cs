/*
 * Provides a one-way WPF converter that turns a ClientSearchCondition into a localized label. Each
 * of the four conditions is mapped to a resource key, and the text is loaded through
 * App.LoadResource. Any exception along the way returns an empty string.
 */
using System;
using System.Windows.Data;
using Torritix.Command.vProOutOfBand.GUI.ViewModels;

namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
    [ValueConversion(typeof(ClientSearchCondition), typeof(string))]
    public class ClientSearchConditionToStringConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string display = string.Empty;

            try
            {
                // A nullable cast gives null for a null input or a value of another type, which
                // matches no case below.
                ClientSearchCondition? searchParam = value as ClientSearchCondition?;

                string resource = string.Empty;
                switch (searchParam)
                {
                    case ClientSearchCondition.BeginsWith:
                        resource = "localBeginsWith";
                        break;

                    case ClientSearchCondition.Contains:
                        resource = "localContains";
                        break;

                    case ClientSearchCondition.EndsWith:
                        resource = "localEndsWith";
                        break;

                    case ClientSearchCondition.Matches:
                        resource = "localMatches";
                        break;
                }

                // When no case matched, the key stays empty. The result is whatever LoadResource
                // returns for an empty key, or an empty string if that call throws.
                display = (string)App.LoadResource<string>(resource);
            }
            catch (Exception)
            {
            }

            return display;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back is not supported, so bindings must be one-way.
            throw new NotImplementedException();
        }

        #endregion
    }
}
