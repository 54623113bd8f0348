/*
 * Maps a requested-state enum value to localized display text. Convert picks a resource key for
 * each state and loads it with App.LoadResource, falling back to localUnknown for unmatched
 * values. A null value, or an exception in the lookup, returns an empty string. ConvertBack is not
 * supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using Torritix.Command.vProOutOfBand.Defs.Battery;

namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
    using RequestedStateType = Defs.Battery.RequestedState;

    /// <summary>
    /// The attribute does not restrict input, so Convert must cope with values of other types.
    /// </summary>
    [ValueConversion(typeof(RequestedStateType), typeof(string))]
    public class RequestedStateToStringConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Provides the string representation of the enum.
        /// </summary>
        /// <param name="value">
        /// The <see cref="RequestedState"/> enum value to convert to a string.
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
                    // Gives null instead of an exception when value is not a boxed
                    // RequestedStateType.
                    RequestedStateType? param = value as RequestedStateType?;
                    string resource = string.Empty;

                    // Null is swapped for the enum's zero value, so mistyped input is shown as the
                    // state equal to zero, or as localUnknown if no state has that value.
                    switch (param ?? 0)
                    {
                        // The keys localDeferred, localDisabled, localEnabled, localNotApplicable
                        // and localQuiesce are also loaded by the enabled-state converter.
                        // Changing one of those resources alters both displays.
                        case RequestedStateType.Deferred:
                            resource = "localDeferred";
                            break;

                        case RequestedStateType.Disabled:
                            resource = "localDisabled";
                            break;

                        case RequestedStateType.Enabled:
                            resource = "localEnabled";
                            break;

                        case RequestedStateType.NoChange:
                            resource = "localNoChange";
                            break;

                        case RequestedStateType.NotApplicable:
                            resource = "localNotApplicable";
                            break;

                        case RequestedStateType.Offline:
                            resource = "localOffline";
                            break;

                        case RequestedStateType.Quiesce:
                            resource = "localQuiesce";
                            break;

                        case RequestedStateType.Reboot:
                            resource = "localReboot";
                            break;

                        case RequestedStateType.Reset:
                            resource = "localReset";
                            break;

                        case RequestedStateType.ShutDown:
                            resource = "localShutDown";
                            break;

                        case RequestedStateType.Test:
                            resource = "localTest";
                            break;

                        default:
                            resource = "localUnknown";
                            break;
                    }

                    // The single lookup for all branches. Whatever it throws is discarded by the
                    // catch below, leaving retVal empty.
                    retVal = App.LoadResource<string>(resource);
                }
                catch(Exception)
                {}
            }

            // Returns empty for null input and for a failed lookup, and otherwise returns the
            // loaded string.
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
            // Any binding that pushes a value back to the source, such as TwoWay, gets
            // NotImplementedException.
            throw new NotImplementedException();
        }

        #endregion
    }
}
