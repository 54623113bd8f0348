using System;
using System.Globalization;
using System.Windows.Data;

using Torritix.Command.vProOutOfBand.Defs.Battery;

namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
    using ChargingStatusType = Defs.Battery.ChargingStatus;

    /// <summary>
    /// Maps a battery charging status to localized text. Only one-way binding is supported.
    /// </summary>
    [ValueConversion(typeof(ChargingStatusType), typeof(string))]
    public class ChargingStatusToStringConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Provides the string representation of the enum.
        /// </summary>
        /// <param name="value">
        /// The <see cref="ChargingStatus"/> enum value to convert to a string.
        /// </param>
        /// <param name="targetType">
        /// <see cref="Type.String"/>
        /// </param>
        /// <param name="parameter"/>
        /// <param name="culture">
        /// The user's current culture.
        /// </param>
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
            // The result is empty for null input or a failed resource lookup.
            string retVal = string.Empty;
            if (null != value)
            {
                try
                {
                    // A value of another type becomes null and then 0, so it takes the label of
                    // code 0, or unknown if no case matches 0.
                    ChargingStatusType? param = value as ChargingStatusType?;
                    string resource = string.Empty;

                    switch (param ?? 0)
                    {
                        case ChargingStatusType.Charging:
                            resource = "localCharging";
                            break;

                        case ChargingStatusType.Discharging:
                            resource = "localDischarging";
                            break;

                        case ChargingStatusType.Idle:
                            resource = "localIdle";
                            break;

                        // Every code other than the three listed shows the generic unknown label.
                        default:
                            resource = "localUnknown";
                            break;
                    }

                    // Exceptions are swallowed below, so failures produce empty text.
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
            // Reverse conversion is unsupported, so only one-way bindings may use this converter.
            throw new NotImplementedException();
        }

        #endregion
    }
}
