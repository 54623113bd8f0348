using System;
using System.Globalization;
using System.Windows.Data;

using Torritix.Command.vProOutOfBand.Defs;

namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
    /// <summary>
    /// Maps a machine type to localized text. Unlisted codes are shown with their number.
    /// </summary>
    [ValueConversion(typeof(MachineType), typeof(string))]
    public class MachineTypeToStringConverter : IValueConverter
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
            // The result is empty for null input or when any step below throws.
            string retVal = string.Empty;
            if (null != value)
            {
                try
                {
                    // A value of another type gives null here and is switched as code 0.
                    MachineType? param = value as MachineType?;

                    switch (param ?? 0)
                    {
                        case MachineType.Desktop:
                            retVal = App.LoadResource<string>("localDesktop");
                            break;

                        case MachineType.Mobile:
                            // Mobile uses the "localNotebook" key, not a key named after the
                            // member.
                            retVal = App.LoadResource<string>("localNotebook");
                            break;

                        case MachineType.Tower:
                            retVal = App.LoadResource<string>("localTower");
                            break;

                        case MachineType.Workstation:
                            retVal = App.LoadResource<string>("localWorkstation");
                            break;

                        // The unknown-hardware format resource receives the raw code as an
                        // integer, so code 27 is formatted with 27. If param is null and no case
                        // matches 0, reading Value throws and the catch leaves empty text.
                        default:
                            retVal = string.Format(
                                App.LoadResource<string>("localUnknownHardwareFormat"),
                                (int)param.Value
                            );

                            break;
                    }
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
