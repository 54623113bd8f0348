/*
 * Produces localized display text for one network link technology value or for a sequence of them.
 * The public Convert routes a sequence element by element, or a single value directly, into the
 * private overload. That overload loads the text through App.LoadResource, or formats a numbered
 * fallback. Results for a sequence are joined one per line. Null and values of other types give an
 * empty string, and ConvertBack is not supported.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

using Torritix.Command.vProOutOfBand.Defs;

namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
    /// <summary>
    /// Declares only the single-value type, although sequences of NetworkLinkTech are also handled
    /// below.
    /// </summary>
    [ValueConversion(typeof(NetworkLinkTech), typeof(string))]
    public class NetworkLinkTechToStringConverter : IValueConverter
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
                // Tested before the single-value case, so any IEnumerable<NetworkLinkTech>, such
                // as an array or list, is turned into multi-line text.
                if (value is IEnumerable<NetworkLinkTech>)
                {
                    var query = (IEnumerable<NetworkLinkTech>)value;

                    List<string> strings = new List<string>();
                    foreach(var param in query)
                    {
                        // Resolves to the private one-argument overload because param is a
                        // NetworkLinkTech. Errors are caught per element inside that overload.
                        strings.Add(Convert(param));
                    }

                    // For example, {Ethernet, Wifi} yields the localEthernet text and the
                    // localWifi text on separate lines. An empty sequence yields an empty string.
                    retVal = string.Join(Environment.NewLine, strings);
                }
                else if (value is NetworkLinkTech)
                {
                    var param = (NetworkLinkTech)value;
                    retVal    = Convert(param);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns an empty string if anything inside throws, so the caller never sees a lookup
        /// failure.
        /// </summary>
        private string Convert(NetworkLinkTech convert)
        {
            string retVal = string.Empty;

            try
            {
                switch (convert)
                {
                    case NetworkLinkTech.ATM:
                        retVal = App.LoadResource<string>("localAtm");
                        break;

                    case NetworkLinkTech.Bluetooth:
                        retVal = App.LoadResource<string>("localBluetooth");
                        break;

                    case NetworkLinkTech.Ethernet:
                        retVal = App.LoadResource<string>("localEthernet");
                        break;

                    case NetworkLinkTech.FC:
                        retVal = App.LoadResource<string>("localFc");
                        break;

                    case NetworkLinkTech.FDDI:
                        retVal = App.LoadResource<string>("localFddi");
                        break;

                    // The member name FramRelay differs from its key localFrameRelay. Searches for
                    // the resource by member name will not find it.
                    case NetworkLinkTech.FramRelay:
                        retVal = App.LoadResource<string>("localFrameRelay");
                        break;

                    case NetworkLinkTech.IB:
                        retVal = App.LoadResource<string>("localIb");
                        break;

                    case NetworkLinkTech.Infrared:
                        retVal = App.LoadResource<string>("localInfrared");
                        break;

                    case NetworkLinkTech.Other:
                        retVal = App.LoadResource<string>("localOther");
                        break;

                    case NetworkLinkTech.TokenRing:
                        retVal = App.LoadResource<string>("localTokenRing");
                        break;

                    case NetworkLinkTech.Wifi:
                        retVal = App.LoadResource<string>("localWifi");
                        break;

                    // A value with no case, for example 42, is cast to the int 42 and inserted
                    // into the format string loaded from localUnknownHardwareFormat.
                    default:
                        retVal = string.Format(
                            App.LoadResource<string>("localUnknownHardwareFormat"),
                            (int)convert
                        );
                        break;
                }
            }
            catch(Exception)
            {}

            // Empty here means the lookup or the formatting threw and the exception was discarded.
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
            // Always throws, so any binding that writes back from target to source fails with this
            // converter.
            throw new NotImplementedException();
        }

        #endregion
    }
}
