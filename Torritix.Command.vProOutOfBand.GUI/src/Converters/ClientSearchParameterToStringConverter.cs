/*
 * Provides a one-way WPF converter that turns a ClientSearchParameter into a localized label. Each
 * of the five parameters is mapped to a resource key, and the text is loaded through
 * App.LoadResource. Any exception returns an empty string.
 */
using System;
using System.Windows.Data;
using Torritix.Command.vProOutOfBand.GUI.ViewModels;

namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
    [ValueConversion(typeof(ClientSearchParameter), typeof(string))]
    public class ClientSearchParameterToStringConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string display = string.Empty;

            try
            {
                // A nullable cast gives null for a null input or another type, so no case matches
                // and the key stays empty.
                ClientSearchParameter? searchParam = value as ClientSearchParameter?;

                string resource = string.Empty;
                switch (searchParam)
                {
                    case ClientSearchParameter.DomainName:
                        resource = "localDomainName";
                        break;

                    case ClientSearchParameter.HostName:
                        resource = "localHostName";
                        break;

                    case ClientSearchParameter.Model:
                        // Two resource keys differ from their enum names: Model uses
                        // localModelName and ServiceTag uses localSvcTag. Keep both in mind when
                        // editing resources.
                        resource = "localModelName";
                        break;

                    case ClientSearchParameter.OsName:
                        resource = "localOsName";
                        break;

                    case ClientSearchParameter.ServiceTag:
                        resource = "localSvcTag";
                        break;
                }

                // Any failure in the lookup or the string cast falls through to the empty catch.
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
