/*
 * Provides a one-way WPF converter that turns a ClientSystemStatus into a localized label. Each of
 * the three statuses is mapped to a resource key, and the text is loaded through App.LoadResource.
 * An empty string is returned on any exception.
 */
using System;
using System.Windows.Data;
using Torritix.Command.vProOutOfBand.GUI.Data;

namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
    [ValueConversion(typeof(ClientSystemStatus), typeof(string))]
    public class ClientSystemStatusToStringConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string display = string.Empty;

            try
            {
                // A nullable cast gives null for a null input or a value of another type, which
                // matches no case.
                ClientSystemStatus? status = value as ClientSystemStatus?;

                string resource = string.Empty;
                switch (status)
                {
                    case ClientSystemStatus.Current:
                        resource = "localStatusCurrent";
                        break;

                    case ClientSystemStatus.New:
                        resource = "localStatusNew";
                        break;

                    case ClientSystemStatus.NotCurrent:
                        resource = "localStatusNotCurrent";
                        break;
                }

                // An unmatched status leaves the resource key empty, and that empty key is still
                // passed to LoadResource.
                display = (string)App.LoadResource<string>(resource);
            }
            catch (Exception)
            {
                // Ignore exceptions and return string.Empty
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
