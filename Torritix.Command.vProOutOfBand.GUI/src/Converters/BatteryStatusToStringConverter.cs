/*
 * Turns a battery status enum value into a localized display string for WPF bindings. Convert maps
 * the status to a resource key and then looks up the text through App.LoadResource. A null value,
 * or any exception during the lookup, produces an empty string. ConvertBack is not supported, so
 * every binding that uses this converter has to be one-way.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using Torritix.Command.vProOutOfBand.Defs.Battery;

namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
    using BatteryStatusType = Defs.Battery.BatteryStatus;

    /// <summary>
    /// The attribute only declares source and target types for tools and the XAML designer. WPF
    /// does not enforce it, so an object of any type can still reach Convert.
    /// </summary>
    [ValueConversion(typeof(BatteryStatusType), typeof(string))]
    public class BatteryStatusToStringConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Provides the string representation of the enum.
        /// </summary>
        /// <param name="value">
        /// The <see cref="BatteryStatus"/> enum value to convert to a string.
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
            string retVal = string.Empty;
            if (null != value)
            {
                try
                {
                    // A value that is not a boxed BatteryStatusType makes param null here instead
                    // of throwing, so input of the wrong type is not rejected at this point.
                    BatteryStatusType? param = value as BatteryStatusType?;
                    string resource = string.Empty;

                    // When param is null, the enum's zero value is used in its place. Input of the
                    // wrong type therefore lands on whichever case label equals zero, or on
                    // default if no member is zero.
                    switch (param ?? 0)
                    {
                        case BatteryStatusType.Charging:
                            resource = "localCharging";
                            break;

                        case BatteryStatusType.ChargingAndCritical:
                            resource = "localChargingAndCritical";
                            break;

                        case BatteryStatusType.ChargingAndHigh:
                            resource = "localChargingAndHigh";
                            break;

                        case BatteryStatusType.ChargingAndLow:
                            resource = "localChargingAndLow";
                            break;

                        case BatteryStatusType.Critical:
                            resource = "localCritical";
                            break;

                        case BatteryStatusType.FullyCharged:
                            resource = "localFullyCharged";
                            break;

                        case BatteryStatusType.Low:
                            resource = "localLow";
                            break;

                        case BatteryStatusType.Other:
                            resource = "localOther";
                            break;

                        case BatteryStatusType.PartiallyCharged:
                            resource = "localPartiallyCharged";
                            break;

                        // Undefined and the default branch load different keys, localUndefined and
                        // localUnknown. A named Undefined value therefore shows different text
                        // than a number that matches no case.
                        case BatteryStatusType.Undefined:
                            resource = "localUndefined";
                            break;

                        default:
                            resource = "localUnknown";
                            break;
                    }

                    // This lookup runs last so that every branch shares it. If it throws for any
                    // reason, the empty catch discards the error and retVal stays empty, so the
                    // bound field shows blank text rather than failing.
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
            // Any binding that writes from target back to source, such as a TwoWay binding,
            // reaches this method and gets NotImplementedException.
            throw new NotImplementedException();
        }

        #endregion
    }
}
