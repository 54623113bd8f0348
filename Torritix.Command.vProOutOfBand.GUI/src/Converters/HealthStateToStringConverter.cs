/*
 * Turns a battery HealthState value into localized display text for one-way WPF bindings. It maps
 * each of six states to its own resource key and loads the text through App.LoadResource.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using Torritix.Command.vProOutOfBand.Defs;
using Battery = Torritix.Command.vProOutOfBand.Defs.Battery;

namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
    [ValueConversion(typeof(Battery.OperationalStatus), typeof(String))]
    public class HealthStateToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            String retVal = String.Empty;

            if (value != null)
            {
                try
                {
                    // A value the as-conversion cannot make into a HealthState gives null and
                    // takes the default branch, as do unlisted members; both show the localUnknown
                    // text.
                    switch (value as Battery.HealthState?)
                    {
                        case Battery.HealthState.CriticalFailure: retVal = App.LoadResource<String>("localCriticalFailure"); break;
                        case Battery.HealthState.Degraded: retVal = App.LoadResource<String>("localDegraded"); break;
                        case Battery.HealthState.MajorFailure: retVal = App.LoadResource<String>("localMajorFailure"); break;
                        case Battery.HealthState.MinorFailure: retVal = App.LoadResource<String>("localMinorFailure"); break;
                        case Battery.HealthState.NonRecoverableError: retVal = App.LoadResource<String>("localNonRecoverableError"); break;
                        case Battery.HealthState.OK: retVal = App.LoadResource<String>("localOk"); break;
                        default: retVal = App.LoadResource<String>("localUnknown"); break;
                    }
                }
                catch (Exception) { } // Ignore error.
            }
            // Stays empty for null input, or when loading the resource throws, because that
            // exception is swallowed.
            return retVal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion from text back to a HealthState is not supported, so bindings must be
            // one-way.
            throw new NotSupportedException();
        }
    }
}
