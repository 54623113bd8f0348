/*
 * Turns a battery Chemistry value into localized display text for one-way WPF bindings. Convert
 * picks one resource key per enum member and loads its text through App.LoadResource, and
 * ConvertBack is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using Torritix.Command.vProOutOfBand.Defs;
using Battery = Torritix.Command.vProOutOfBand.Defs.Battery;

namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
    [ValueConversion(typeof(Battery.Chemistry), typeof(String))]
    public class ChemistryToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            String retVal = String.Empty;

            if (value != null)
            {
                try
                {
                    // A value the as-conversion cannot make into a Chemistry yields null, which
                    // matches no case and falls to the default branch. Any member not listed here
                    // does the same, and both show the localUnknown text.
                    switch (value as Battery.Chemistry?)
                    {
                        case Battery.Chemistry.LeadAcid: retVal = App.LoadResource<String>("localLeadAcid"); break;
                        case Battery.Chemistry.LithiumIon: retVal = App.LoadResource<String>("localLithiumIon"); break;
                        case Battery.Chemistry.LithiumPolymer: retVal = App.LoadResource<String>("localLithiumPolymer"); break;
                        case Battery.Chemistry.NickelCadmium: retVal = App.LoadResource<String>("localNickelCadmium"); break;
                        case Battery.Chemistry.NickelMetalHydride: retVal = App.LoadResource<String>("localNickelMetalHydride"); break;
                        case Battery.Chemistry.Other: retVal = App.LoadResource<String>("localOther"); break;
                        case Battery.Chemistry.ZincAir: retVal = App.LoadResource<String>("localZincAir"); break;
                        default: retVal = App.LoadResource<String>("localUnknown"); break;
                    }
                }
                catch (Exception) { } // Ignore error.
            }
            // Null input, or a LoadResource failure swallowed above, leaves the empty string as
            // the result.
            return retVal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Throwing here means any binding that uses this converter must stay one-way.
            throw new NotSupportedException();
        }
    }
}
