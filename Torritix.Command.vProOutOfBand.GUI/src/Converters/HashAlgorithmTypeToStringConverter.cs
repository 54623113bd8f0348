using System;
using System.Globalization;
using System.Windows.Data;

using Torritix.Command.vProOutOfBand.Defs;

namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
    /// <summary>
    /// Converts an <see cref="HashAlgorithmType"/> to its <see cref="string"/>
    /// name.
    /// </summary>
    [ValueConversion(typeof(HashAlgorithmType), typeof(string))]
    public class HashAlgorithmTypeToStringConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Provides the string representation of the enum.
        /// </summary>
        /// <param name="value">
        /// The <see cref="HashAlgorithmType"/> value to convert to a string.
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
                    HashAlgorithmType? param = value as HashAlgorithmType?;
                    string resource          = string.Empty;

                    switch (param ?? 0)
                    {
                        case HashAlgorithmType.SHA1:
                            resource = "localHashSha1";
                            break;

                        case HashAlgorithmType.SHA256:
                            resource = "localHashSha256";
                            break;

                        case HashAlgorithmType.SHA384:
                            resource = "localHashSha384";
                            break;

                        // Hash algorithms not listed here show the generic unknown label, without
                        // their number.
                        default:
                            resource = "localUnknown";
                            break;
                    }

                    // Exceptions are swallowed below, so a missing key yields empty text.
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
