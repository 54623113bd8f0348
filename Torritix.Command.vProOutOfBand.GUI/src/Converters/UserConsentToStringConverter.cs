/*
 * Turns a UserConsent value into localized display text, with keys for None, All and KVM. Any
 * other value shows the unknown text, and conversion back throws.
 */
using System;
using System.Windows.Data;
using System.Globalization;

using Torritix.Command.vProOutOfBand.Defs;

namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
    [ValueConversion(typeof(UserConsent), typeof(String))]
    public class UserConsentToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            String retVal = String.Empty;

            if (value != null)
            {
                try
                {
                    // When the value cannot be made into a UserConsent, the as-conversion gives
                    // null, which falls to the default branch like any unlisted member.
                    switch (value as UserConsent?)
                    {
                        case UserConsent.None: retVal = App.LoadResource<String>("localNone"); break;
                        case UserConsent.All: retVal = App.LoadResource<String>("localAll"); break;
                        case UserConsent.KVM: retVal = App.LoadResource<String>("localKVM"); break;
                        default: retVal = App.LoadResource<String>("localUnknown"); break;
                    }
                }
                catch (Exception) { } // Ignore error.
            }
            // Empty for null input, or when loading the resource throws.
            return retVal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
