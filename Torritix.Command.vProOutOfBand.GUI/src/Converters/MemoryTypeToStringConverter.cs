/*
 * Converts either one memory type enum value or a sequence of them into localized display text.
 * The public Convert decides between the two shapes and hands each single value to the private
 * overload. That overload looks up the text through App.LoadResource, or formats a fallback string
 * for values that have no case. A sequence becomes one line per element. Anything else, null
 * included, gives an empty string, and ConvertBack is not supported.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

using Torritix.Command.vProOutOfBand.Defs;

namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
    /// <summary>
    /// The attribute names only the single-value source type, but Convert also accepts a sequence
    /// of MemoryType.
    /// </summary>
    [ValueConversion(typeof(MemoryType), typeof(string))]
    public class MemoryTypeToStringConverter : IValueConverter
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
            // Stays empty when value is null or is neither a MemoryType nor an
            // IEnumerable<MemoryType>.
            string retVal = string.Empty;
            if (null != value)
            {
                // The sequence check comes first, so arrays and lists of MemoryType are joined
                // rather than falling through to the single-value branch.
                if (value is IEnumerable<MemoryType>)
                {
                    var query = (IEnumerable<MemoryType>)value;

                    List<string> strings = new List<string>();
                    // The enumeration happens outside any try block, so an exception thrown while
                    // iterating the sequence reaches the caller.
                    foreach(var param in query)
                    {
                        // A single MemoryType argument makes overload resolution pick the private
                        // one-argument Convert, not the four-argument interface method.
                        strings.Add(Convert(param));
                    }

                    // For example, {DDR, DDR2} becomes the localDdr text, a newline, then the
                    // localDdr2 text. An empty sequence gives an empty string, and an element
                    // whose lookup failed adds an empty line.
                    retVal = string.Join(Environment.NewLine, strings);
                }
                else if (value is MemoryType)
                {
                    var param = (MemoryType)value;
                    retVal    = Convert(param);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Converts one value. It catches its own exceptions and returns an empty string on
        /// failure, so one bad element does not stop the others from converting.
        /// </summary>
        private string Convert(MemoryType convert)
        {
            string retVal = string.Empty;

            try
            {
                switch (convert)
                {
                    case MemoryType.BRAM:
                        retVal = App.LoadResource<string>("localBram");
                        break;

                    case MemoryType.CACHE_DRAM:
                        retVal = App.LoadResource<string>("localCacheDram");
                        break;

                    case MemoryType.CDRAM:
                        retVal = App.LoadResource<string>("localCdram");
                        break;

                    case MemoryType.DDR:
                        retVal = App.LoadResource<string>("localDdr");
                        break;

                    case MemoryType.DDR2:
                        retVal = App.LoadResource<string>("localDdr2");
                        break;

                    case MemoryType.DDR3:
                        retVal = App.LoadResource<string>("localDdr3");
                        break;

                    case MemoryType.DRAM:
                        retVal = App.LoadResource<string>("localDram");
                        break;

                    case MemoryType.EDO:
                        retVal = App.LoadResource<string>("localEdo");
                        break;

                    case MemoryType.EDRAM:
                        retVal = App.LoadResource<string>("localEdram");
                        break;

                    case MemoryType.EEPROM:
                        retVal = App.LoadResource<string>("localEeprom");
                        break;

                    case MemoryType.EPROM:
                        retVal = App.LoadResource<string>("localEprom");
                        break;

                    case MemoryType.FBD2:
                        retVal = App.LoadResource<string>("localFbd2");
                        break;

                    case MemoryType.FB_DIMM:
                        retVal = App.LoadResource<string>("localFbDimm");
                        break;

                    case MemoryType.FEPROM:
                        retVal = App.LoadResource<string>("localFeprom");
                        break;

                    case MemoryType.FLASH:
                        retVal = App.LoadResource<string>("localFlash");
                        break;

                    case MemoryType.Other:
                        retVal = App.LoadResource<string>("localOther");
                        break;

                    case MemoryType.RAM:
                        retVal = App.LoadResource<string>("localRam");
                        break;

                    case MemoryType.RDRAM:
                        retVal = App.LoadResource<string>("localRdram");
                        break;

                    case MemoryType.ROM:
                        retVal = App.LoadResource<string>("localRom");
                        break;

                    case MemoryType.SGRAM:
                        retVal = App.LoadResource<string>("localSgram");
                        break;

                    case MemoryType.SDRAM:
                        retVal = App.LoadResource<string>("localSdram");
                        break;

                    case MemoryType.SRAM:
                        retVal = App.LoadResource<string>("localSram");
                        break;

                    // Some keys do not follow the enum member names: Synchronous loads
                    // localSyncDram and THREE_DRAM loads local3dram. Search by key when changing
                    // these resources.
                    case MemoryType.Synchronous:
                        retVal = App.LoadResource<string>("localSyncDram");
                        break;

                    case MemoryType.THREE_DRAM:
                        retVal = App.LoadResource<string>("local3dram");
                        break;

                    case MemoryType.VRAM:
                        retVal = App.LoadResource<string>("localVram");
                        break;

                    // Unmatched values keep their number visible. For example, a value of 99 is
                    // passed as the int 99 into the format string loaded from
                    // localUnknownHardwareFormat.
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

            // If the lookup or string.Format threw, for instance on a malformed format string,
            // this return is still reached with an empty string.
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
            // Thrown on every call, so a binding that writes back to the source cannot use this
            // converter.
            throw new NotImplementedException();
        }

        #endregion
    }
}
