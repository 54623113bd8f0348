/*
 * Turns a battery OperationalStatus value into localized display text for one-way WPF bindings.
 * Convert maps each of eighteen statuses to a resource key and loads its text with
 * App.LoadResource. Any other non-null input shows the unknown text, and ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using Torritix.Command.vProOutOfBand.Defs;
using Battery = Torritix.Command.vProOutOfBand.Defs.Battery;

namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
    [ValueConversion(typeof(Battery.OperationalStatus), typeof(String))]
    public class OperationalStatusToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            String retVal = String.Empty;

            if (value != null)
            {
                try
                {
                    // The as-conversion gives null for a value it cannot make into an
                    // OperationalStatus, and null matches no case, so it reaches the default
                    // branch.
                    switch (value as Battery.OperationalStatus?)
                    {
                        case Battery.OperationalStatus.Aborted: retVal = App.LoadResource<String>("localAborted"); break;
                        case Battery.OperationalStatus.Completed: retVal = App.LoadResource<String>("localCompleted"); break;
                        // Degraded, NonRecoverableError and OK use the same resource keys as the
                        // HealthState converter, so editing those resources changes both displays.
                        case Battery.OperationalStatus.Degraded: retVal = App.LoadResource<String>("localDegraded"); break;
                        case Battery.OperationalStatus.Dormant: retVal = App.LoadResource<String>("localDormant"); break;
                        case Battery.OperationalStatus.Error: retVal = App.LoadResource<String>("localError"); break;
                        case Battery.OperationalStatus.InService: retVal = App.LoadResource<String>("localInService"); break;
                        case Battery.OperationalStatus.LostCommunication: retVal = App.LoadResource<String>("localLostCommunication"); break;
                        case Battery.OperationalStatus.NoContact: retVal = App.LoadResource<String>("localNoContact"); break;
                        case Battery.OperationalStatus.NonRecoverableError: retVal = App.LoadResource<String>("localNonRecoverableError"); break;
                        case Battery.OperationalStatus.OK: retVal = App.LoadResource<String>("localOk"); break;
                        // Other shares the localOther key with the Chemistry converter.
                        case Battery.OperationalStatus.Other: retVal = App.LoadResource<String>("localOther"); break;
                        case Battery.OperationalStatus.PowerMode: retVal = App.LoadResource<String>("localPowerMode"); break;
                        case Battery.OperationalStatus.PredictiveFailure: retVal = App.LoadResource<String>("localPredictiveFailure"); break;
                        case Battery.OperationalStatus.Starting: retVal = App.LoadResource<String>("localStarting"); break;
                        case Battery.OperationalStatus.Stopped: retVal = App.LoadResource<String>("localStopped"); break;
                        case Battery.OperationalStatus.Stopping: retVal = App.LoadResource<String>("localStopping"); break;
                        case Battery.OperationalStatus.Stressed: retVal = App.LoadResource<String>("localStressed"); break;
                        case Battery.OperationalStatus.SupportingEntityInError: retVal = App.LoadResource<String>("localSupportingEntityInError"); break;
                        // Members without a case above, such as a value cast from an unlisted
                        // number, show the localUnknown text.
                        default: retVal = App.LoadResource<String>("localUnknown"); break;
                    }
                }
                catch (Exception) { } // Ignore error.
            }
            // If LoadResource throws, the exception is dropped and the result stays the empty
            // string it started as; null input also returns that empty string.
            return retVal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only conversion for display is supported.
            throw new NotSupportedException();
        }
    }
}
