/*
 * Maps an enabled-state enum value to localized text for display in WPF bindings. Convert picks
 * one resource key per state and loads the string for it through App.LoadResource. A null value,
 * or an exception in the lookup, yields an empty string. ConvertBack always throws, so this
 * converter only works in one-way bindings.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using Torritix.Command.vProOutOfBand.Defs.Battery;

namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
    using EnabledStateType = Defs.Battery.EnabledState;

    /// <summary>
    /// The declared types are informational only. Nothing stops a binding from passing a value of
    /// another type into Convert.
    /// </summary>
    [ValueConversion(typeof(EnabledStateType), typeof(string))]
    public class EnabledStateToStringConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Provides the string representation of the enum.
        /// </summary>
        /// <param name="value">
        /// The <see cref="EnabledState"/> enum value to convert to a string.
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
                    // The as-cast to a nullable enum gives null for anything other than a boxed
                    // EnabledStateType, instead of raising InvalidCastException.
                    EnabledStateType? param = value as EnabledStateType?;
                    string resource = string.Empty;

                    // A null param becomes the enum's zero member for the switch. A mistyped value
                    // is therefore shown as whichever state has the value zero, or as localUnknown
                    // if no state does.
                    switch (param ?? 0)
                    {
                        case EnabledStateType.Deferred:
                            resource = "localDeferred";
                            break;

                        case EnabledStateType.Disabled:
                            resource = "localDisabled";
                            break;

                        case EnabledStateType.Enabled:
                            resource = "localEnabled";
                            break;

                        case EnabledStateType.EnabledButOffline:
                            resource = "localEnabledButOffline";
                            break;

                        case EnabledStateType.InTest:
                            resource = "localInTest";
                            break;

                        case EnabledStateType.NotApplicable:
                            resource = "localNotApplicable";
                            break;

                        // The keys localOther and localUnknown are also loaded by the battery
                        // status converter. Editing those resources changes the text shown by both
                        // converters.
                        case EnabledStateType.Other:
                            resource = "localOther";
                            break;

                        case EnabledStateType.Quiesce:
                            resource = "localQuiesce";
                            break;

                        case EnabledStateType.ShuttingDown:
                            resource = "localShuttingDown";
                            break;

                        case EnabledStateType.Starting:
                            resource = "localStarting";
                            break;

                        default:
                            resource = "localUnknown";
                            break;
                    }

                    // Every branch only chooses a key, and this single call does the lookup. Any
                    // exception from it is swallowed below, which leaves the empty string set at
                    // the start.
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
            // Thrown for any call, so a TwoWay or OneWayToSource binding fails as soon as the
            // target value changes.
            throw new NotImplementedException();
        }

        #endregion
    }
}
