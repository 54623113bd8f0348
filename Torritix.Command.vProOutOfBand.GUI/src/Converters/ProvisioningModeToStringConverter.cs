/*
 * Converts a provisioning mode enum value into localized text for WPF bindings. Convert selects a
 * resource key and loads the string through App.LoadResource. A null value, or any exception
 * during the lookup, returns an empty string. ConvertBack is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using Torritix.Command.vProOutOfBand.Defs;

namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
    /// <summary>
    /// Informational only: the binding engine can still pass values of other types to Convert.
    /// </summary>
    [ValueConversion(typeof(ProvisioningMode), typeof(string))]
    public class ProvisioningModeToStringConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Provides the string representation of the enum.
        /// </summary>
        /// <param name="value">The enum value to convert to a string.</param>
        /// <param name="targetType">
        /// <see cref="Type.String"/>
        /// </param>
        /// <param name="parameter"/>
        /// <param name="culture">The user's current culture.</param>
        /// <returns>
        /// The string representation of the converted enum value.
        /// </returns>
        public object Convert(
            object       value,
            Type         targetType,
            object       parameter,
            CultureInfo  culture
        )
        {
            string retVal = string.Empty;
            if (null != value)
            {
                try
                {
                    // Yields null, rather than throwing, for anything that is not a boxed
                    // ProvisioningMode.
                    ProvisioningMode? param = value as ProvisioningMode?;
                    string resource         = string.Empty;

                    // A null param is replaced by the zero member, so a mistyped value displays as
                    // the mode whose value is zero, or as localUnknown if none is.
                    switch (param ?? 0)
                    {
                        case ProvisioningMode.AdminControl:
                            resource = "localAdmin";
                            break;

                        case ProvisioningMode.HostBasedSetup:
                            resource = "localHostBased";
                            break;

                        case ProvisioningMode.PKI:
                            resource = "localPKI";
                            break;

                        // Several keys are not named after their members: SmallBusiness loads
                        // localPSK, Unprovisioned loads localManual and AdminControl loads
                        // localAdmin. Changing the displayed text means editing those keys.
                        case ProvisioningMode.SmallBusiness:
                            resource = "localPSK";
                            break;

                        case ProvisioningMode.Unprovisioned:
                            resource = "localManual";
                            break;

                        default:
                            resource = "localUnknown";
                            break;
                    }

                    // An exception here is swallowed by the empty catch, and the method returns
                    // the initial empty string.
                    retVal = App.LoadResource<string>(resource);
                }
                catch(Exception)
                {}
            }

            return retVal;
        }

        /// <summary>
        /// Not Supported.
        /// </summary>
        /// <param name="value"/>
        /// <param name="targetType"/>
        /// <param name="parameter"/>
        /// <param name="culture"/>
        public object ConvertBack(
            object      value,
            Type        targetType,
            object      parameter,
            CultureInfo culture
        )
        {
            // Any write-back binding hits this and throws.
            throw new NotImplementedException();
        }

        #endregion
    }
}
