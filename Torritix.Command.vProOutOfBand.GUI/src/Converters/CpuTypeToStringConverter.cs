/*
 * Produces display text for processor types in WPF bindings. The public Convert accepts either a
 * single CpuType or any IEnumerable<CpuType>, passes each value to the private Convert(CpuType)
 * overload, and joins the results of a sequence with Environment.NewLine. The private overload
 * first looks the value up in a static table of fixed, unlocalized names and falls back to
 * localized resources loaded through App.LoadResource only for values missing there. Conversion is
 * one-way, since ConvertBack throws. It is not a MarkupExtension, so XAML cannot create it inline
 * and needs a declared instance, typically a resource.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Torritix.Command.vProOutOfBand.Defs;
using Torritix.Command.vProOutOfBand.GUI;

namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
    /// <summary>
    /// The attribute describes only the single-value case; Convert also accepts sequences of
    /// CpuType, which the attribute does not cover.
    /// </summary>
    [ValueConversion(typeof(CpuType), typeof(string))]
    public class CpuTypeToStringConverter : IValueConverter
    {
        /// <summary>
        /// Static and shared by every instance; it is built once, when the type is first used, and
        /// the shown code only reads it afterwards. Keys must be unique: the collection initializer
        /// calls Add, so a duplicated CpuType throws during type initialization and every later use
        /// of the converter fails with TypeInitializationException. The names are fixed English
        /// text, not resources, so they are not localized. CpuType.Other and
        /// CpuType.Video_Processor are absent, which is what lets them reach their localized switch
        /// cases in Convert(CpuType); adding them here would bypass those resources.
        /// </summary>
        private static Dictionary<CpuType, string> _cpuTypeStrings = new Dictionary<CpuType, string>() 
            { 
                { CpuType.Intel_80286, "80286" },
                { CpuType.Intel_8086, "8086" },
                { CpuType.Intel_80386, "80386" },
                { CpuType.Intel_80486, "80486" },
                { CpuType.Intel_8087, "8087" },
                { CpuType.Intel_80287, "80287" },
                { CpuType.Intel_80387, "80387" },
                { CpuType.Intel_80487, "80487" },
                { CpuType.Pentium_brand, "Pentium(R) brand" },
                { CpuType.Pentium_Pro, "Pentium(R) Pro" },
                { CpuType.Pentium_II, "Pentium(R) II" },
                { CpuType.Pentium_processor_with_MMX_technology, "Pentium(R) processor with MMX(TM) technology" },
                { CpuType.Celeron_TM, "Celeron(TM)" },
                { CpuType.Pentium_II_Xeon_TM, "Pentium(R) II Xeon(TM)" },
                { CpuType.Pentium_III, "Pentium(R) III" },
                { CpuType.M1_Family, "M1 Family" },
                { CpuType.M2_Family, "M2 Family" },
                { CpuType.Intel_Celeron_M_processor, "Intel(R) Celeron(R) M processor" },
                { CpuType.Intel_Pentium_4_HT_processor, "Intel(R) Pentium(R) 4 HT processor" },
                { CpuType.K5_Family, "K5 Family" },
                { CpuType.K6_Family, "K6 Family" },
                { CpuType.K6_2, "K6-2" },
                { CpuType.K6_3, "K6-3" },
                { CpuType.AMD_Athlon_TM_Processor_Family, "AMD Athlon(TM) Processor Family" },
                { CpuType.AMD_Duron_TM_Processor, "AMD(R) Duron(TM) Processor" },
                { CpuType.AMD29000_Family, "AMD29000 Family" },
                { CpuType.K6_2_Plus, "K6-2+" },

                { CpuType.Power_PC_Family, "Power PC Family" },
                { CpuType.Power_PC_601, "Power PC 601" },
                { CpuType.Power_PC_603, "Power PC 603" },
                { CpuType.Power_PC_603_plus, "Power PC 603+" },
                { CpuType.Power_PC_604, "Power PC 604" },
                { CpuType.Power_PC_620, "Power PC 620" },
                { CpuType.Power_PC_x704, "Power PC X704" },
                { CpuType.Power_PC_750, "Power PC 750" },

                { CpuType.Intel_Core_TM_Duo_processor, "Intel(R) Core(TM) Duo processor" },
                { CpuType.Intel_Core_TM_Duo_mobile_processor, "Intel(R) Core(TM) Duo mobile processor" },
                { CpuType.Intel_Core_TM_Solo_mobile_processor, "Intel(R) Core(TM) Solo mobile processor" },
                { CpuType.Intel_Atom_TM, "Intel(R) Atom(TM) processor" },

                { CpuType.Alpha_Family, "Alpha Family" },
                { CpuType.Alpha_21064, "Alpha 21064" },
                { CpuType.Alpha_21066, "Alpha 21066" },
                { CpuType.Alpha_21164, "Alpha 21164" },
                { CpuType.Alpha_21164PC, "Alpha 21164PC" },
                { CpuType.Alpha_21164a, "Alpha 21164a" },
                { CpuType.Alpha_21264, "Alpha 21264" },
                { CpuType.Alpha_21364, "Alpha 21364" },

                { CpuType.AMD_Turion_TM_II_Ultra_Dual_Core_Mobile_M_Processor_Family, "AMD Turion(TM) II Ultra Dual-Core Mobile M Processor Family" },
                { CpuType.AMD_Turion_TM_II_Dual_Core_Mobile_M_Processor_Family, "AMD Turion(TM) II Dual-Core Mobile M Processor Family" },
                { CpuType.AMD_Athlon_TM_II_Dual_Core_M_Processor_Family, "AMD Athlon(TM) II Dual-Core Mobile M Processor Family" },
                { CpuType.AMD_Opteron_TM_6100_Series_Processor, "AMD Opteron(TM) 6100 Series Processor" },
                { CpuType.AMD_Opteron_TM_4100_Series_Processor, "AMD Opteron(TM) 4100 Series Processor" },
                { CpuType.MIPS_Family, "MIPS Family" },
                { CpuType.MIPS_R4000, "MIPS R4000" },
                { CpuType.MIPS_R4200, "MIPS R4200" },
                { CpuType.MIPS_R4400, "MIPS R4400" },
                { CpuType.MIPS_R4600, "MIPS R4600" },
                { CpuType.MIPS_R10000, "MIPS R10000" },

                { CpuType.SPARC_Family, "SPARC Family" },
                { CpuType.SuperSPARC, "SuperSPARC" },
                { CpuType.microSPARC_II, "microSPARC II" },
                { CpuType.microSPARC_IIep, "microSPARC IIep" },
                { CpuType.UltraSPARC, "UltraSPARC" },
                { CpuType.UltraSPARC_II, "UltraSPARC II" },
                { CpuType.UltraSPARC_IIi, "UltraSPARC IIi" },
                { CpuType.UltraSPARC_III, "UltraSPARC III" },
                { CpuType.UltraSPARC_IIIi, "UltraSPARC IIIi" },
                { CpuType.Intel_68040, "68040" },
                { CpuType.Intel_68xxx_Family, "68xxx Family" },
                { CpuType.Intel_68000, "68000" },
                { CpuType.Intel_68010, "68010" },
                { CpuType.Intel_68020, "68020" },
                { CpuType.Intel_68030, "68030" },

                { CpuType.Hobbit_Family, "Hobbit Family" },
                { CpuType.Crusoe_TM_TM5000_Family, "Crusoe(TM) TM5000 Family" },
                { CpuType.Crusoe_TM_TM3000_Family, "Crusoe(TM) TM3000 Family" },
                { CpuType.Efficeon_TM_TM8000_Family, "Efficeon(TM) TM8000 Family" },
                { CpuType.Weitek, "Weitek" },
                { CpuType.Itanium_TM_Processor, "Itanium(TM) Processor" },
                { CpuType.AMD_Athlon_TM_64_Processor_Family, "AMD Athlon(TM) 64 Processor Family" },
                { CpuType.AMD_Opteron_TM_Processor_Family, "AMD Opteron(TM) Processor Family" },
                { CpuType.AMD_Sempron_TM_Processor_Family, "AMD Sempron(TM) Processor Family" },
                { CpuType.AMD_Turion_TM_64_Mobile_Technology, "AMD Turion(TM) 64 Mobile Technology" },
                { CpuType.Dual_Core_AMD_Opteron_TM_Processor_Family, "Dual-Core AMD Opteron(TM) Processor Family" },
                { CpuType.AMD_Athlon_TM_64_X2_Dual_Core_Processor_Family, "AMD Athlon(TM) 64 X2 Dual-Core Processor Family" },
                { CpuType.AMD_Turion_TM_64_X2_Mobile_Technology, "AMD Turion(TM) 64 X2 Mobile Technology" },
                { CpuType.Quad_Core_AMD_Opteron_TM_Processor_Family, "Quad-Core AMD Opteron(TM) Processor Family" },
                { CpuType.Three_Generation_AMD_Opteron_TM_Processor_Family, "Third-Generation AMD Opteron(TM) Processor Family" },
                { CpuType.AMD_Phenom_TM_FX_Quad_Core_Processor_Family, "AMD Phenom(TM) FX Quad-Core Processor Family" },
                { CpuType.AMD_Phenom_TM_X4_Quad_Core_Processor_Family, "AMD Phenom(TM) X4 Quad-Core Processor Family" },
                { CpuType.AMD_Phenom_TM_X2_Dual_Core_Processor_Family, "AMD Phenom(TM) X2 Dual-Core Processor Family" },
                { CpuType.AMD_Athlon_TM_X2_Dual_Core_Processor_Family, "AMD Athlon(TM) X2 Dual-Core Processor Family" },
                { CpuType.PA_RISC_Family, "PA-RISC Family" },
                { CpuType.PA_RISC_8500, "PA-RISC 8500" },
                { CpuType.PA_RISC_8000, "PA-RISC 8000" },
                { CpuType.PA_RISC_7300LC, "PA-RISC 7300LC" },
                { CpuType.PA_RISC_7200, "PA-RISC 7200" },
                { CpuType.PA_RISC_7100LC, "PA-RISC 7100LC" },
                { CpuType.PA_RISC_7100, "PA-RISC 7100" },

                { CpuType.V30_Family, "V30 Family" },
                { CpuType.Quad_Core_Intel_Xeon_processor_3200_Series, "Quad-Core Intel(R) Xeon(R) processor 3200 Series" },
                { CpuType.Dual_Core_Intel_Xeon_processor_3000_Series, "Dual-Core Intel(R) Xeon(R) processor 3000 Series" },
                { CpuType.Quad_Core_Intel_Xeon_processor_5300_Series, "Quad-Core Intel(R) Xeon(R) processor 5300 Series" },
                { CpuType.Dual_Core_Intel_Xeon_processor_5100_Series, "Dual-Core Intel(R) Xeon(R) processor 5100 Series" },
                { CpuType.Dual_Core_Intel_Xeon_processor_5000_Series, "Dual-Core Intel(R) Xeon(R) processor 5000 Series" },
                { CpuType.Dual_Core_Intel_Xeon_processor_LV, "Dual-Core Intel(R) Xeon(R) processor LV" },
                { CpuType.Dual_Core_Intel_Xeon_processor_ULV, "Dual-Core Intel(R) Xeon(R) processor ULV" },
                { CpuType.Dual_Core_Intel_Xeon_processor_7100_Series, "Dual-Core Intel(R) Xeon(R) processor 7100 Series" },
                { CpuType.Quad_Core_Intel_Xeon_processor_5400_Series, "Quad-Core Intel(R) Xeon(R) processor 5400 Series" },
                { CpuType.Quad_Core_Intel_Xeon_processor, "Quad-Core Intel(R) Xeon(R) processor" },
                { CpuType.Dual_Core_Intel_Xeon_processor_5200_Series, "Dual-Core Intel(R) Xeon(R) processor 5200 Series" },
                { CpuType.Dual_Core_Intel_Xeon_processor_7200_Series, "Dual-Core Intel(R) Xeon(R) processor 7200 Series" },
                { CpuType.Quad_Core_Intel_Xeon_processor_7300_Series, "Quad-Core Intel(R) Xeon(R) processor 7300 Series" },
                { CpuType.Quad_Core_Intel_Xeon_processor_7400_Series, "Quad-Core Intel(R) Xeon(R) processor 7400 Series" },
                { CpuType.Multi_Core_Intel_Xeon_processor_7400_Series, "Multi-Core Intel(R) Xeon(R) processor 7400 Series" },
                { CpuType.Pentium_III_XeonTM, "Pentium(R) III Xeon(TM)" },
                { CpuType.Pentium_III_Processor_with_Intel_SpeedStepTM_Technology, "Pentium(R) III Processor with Intel(R) SpeedStep(TM) Technology" },
                { CpuType.Pentium_4, "Pentium(R) 4" },
                { CpuType.Intel_XeonTM, "Intel(R) Xeon(TM)" },
                { CpuType.AS400_Family, "AS400 Family" },
                { CpuType.Intel_Xeon_TM_processor_MP, "Intel(R) Xeon(TM) processor MP" },
                { CpuType.AMD_Athlon_TM_XP_Family, "AMD Athlon(TM) XP Family" },
                { CpuType.AMD_Athlon_TM_MP_Family, "AMD Athlon(TM) MP Family" },
                { CpuType.Intel_Itanium_R_2, "Intel(R) Itanium(R) 2" },
                { CpuType.Intel_Pentium_M_processor, "Intel(R) Pentium(R) M processor" },
                { CpuType.Intel_Celeron_D_processor, "Intel(R) Celeron(R) D processor" },
                { CpuType.Intel_Pentium_D_processor, "Intel(R) Pentium(R) D processor" },
                { CpuType.Intel_Pentium_Processor_Extreme_Edition, "Intel(R) Pentium(R) Processor Extreme Edition" },
                { CpuType.Intel_Core_Solo_Processor, "Intel(R) Core(TM) Solo Processor" },
                { CpuType.K7, "K7" },
                { CpuType.Intel_Core_Duo_Processor, "Intel(R) Core(TM)2 Duo Processor" },
                { CpuType.Intel_Core_Solo_processor, "Intel(R) Core(TM)2 Solo processor" },
                { CpuType.Intel_Core_Extreme_processor, "Intel(R) Core(TM)2 Extreme processor" },
                { CpuType.Intel_Core_Quad_processor, "Intel(R) Core(TM)2 Quad processor" },
                { CpuType.Intel_Core_Extreme_mobile_processor, "Intel(R) Core(TM)2 Extreme mobile processor" },
                { CpuType.Intel_Core_Duo_mobile_processor, "Intel(R) Core(TM)2 Duo mobile processor" },
                { CpuType.Intel_Core_Solo_mobile_processor, "Intel(R) Core(TM)2 Solo mobile processor" },
                { CpuType.Intel_Core_i7_processor, "Intel(R) Core(TM) i7 processor" },
                { CpuType.Dual_Core_Intel_Celeron_Processor, "Dual-Core Intel(R) Celeron(R) Processor" },
                { CpuType.S_390_and_zSeries_Family, "S/390 and zSeries Family" },
                { CpuType.ESA_390_G4, "ESA/390 G4" },
                { CpuType.ESA_390_G5, "ESA/390 G5" },
                { CpuType.ESA_390_G6, "ESA/390 G6" },
                { CpuType.z_Architectur_base, "z/Architecture base" },
                { CpuType.Intel_Core_i5_processor, "Intel(R) Core(TM) i5 processor" },
                { CpuType.Intel_Core_i3_processor, "Intel(R) Core(TM) i3 processor" },

                { CpuType.VIA_C7_TM_M_Processor_Family, "VIA C7(TM)-M Processor Family" },
                { CpuType.VIA_C7_TM_D_Processor_Family, "VIA C7(TM)-D Processor Family" },
                { CpuType.VIA_C7_TM_Processor_Family, "VIA C7(TM) Processor Family" },
                { CpuType.VIA_Eden_TM_Processor_Family, "VIA Eden(TM) Processor Family" },
                { CpuType.Multi_Core_Intel_Xeon_processor, "Multi-Core Intel(R) Xeon(R) processor" },
                { CpuType.Dual_Core_Intel_Xeon_processor_3xxx_Series, "Dual-Core Intel(R) Xeon(R) processor 3xxx Series" },
                { CpuType.Quad_Core_Intel_Xeon_processor_3xxx_Series, "Quad-Core Intel(R) Xeon(R) processor 3xxx Series" },
                { CpuType.VIA_Nano_TM_Processor_Family, "VIA Nano(TM) Processor Family" },
                { CpuType.Dual_Core_Intel_Xeon_processor_5xxx_Series, "Dual-Core Intel(R) Xeon(R) processor 5xxx Series" },
                { CpuType.Quad_Core_Intel_Xeon_processor_5xxx_Series, "Quad-Core Intel(R) Xeon(R) processor 5xxx Series" },
                { CpuType.Dual_Core_Intel_Xeon_processor_7xxx_Series, "Dual-Core Intel(R) Xeon(R) processor 7xxx Series" },
                { CpuType.Quad_Core_Intel_Xeon_processor_7xxx_Series, "Quad-Core Intel(R) Xeon(R) processor 7xxx Series" },
                { CpuType.Multi_Core_Intel_Xeon_processor_7xxx_Series, "Multi-Core Intel(R) Xeon(R) processor 7xxx Series" },
                { CpuType.Multi_Core_Intel_Xeon_processor_3400_Series, "Multi-Core Intel(R) Xeon(R) processor 3400 Series" },
                { CpuType.Embedded_AMD_Opteron_TM_Quad_Core_Processor_Family, "Embedded AMD Opteron(TM) Quad-Core Processor Family" },
                { CpuType.AMD_Phenom_TM_Triple_Core_Processor_Family, "AMD Phenom(TM) Triple-Core Processor Family" },
                { CpuType.AMD_Turion_TM_Ultra_Dual_Core_Mobile_Processor_Family, "AMD Turion(TM) Ultra Dual-Core Mobile Processor Family" },
                { CpuType.AMD_Turion_TM_Dual_Core_Mobile_Processor_Family, "AMD Turion(TM) Dual-Core Mobile Processor Family" },
                { CpuType.AMD_Athlon_TM_Dual_Core_Processor_Family, "AMD Athlon(TM) Dual-Core Processor Family" },
                { CpuType.AMD_Sempron_TM_SI_Processor_Family, "AMD Sempron(TM) SI Processor Family" },
                { CpuType.AMD_Phenom_TM_II_Processor_Family, "AMD Phenom(TM) II Processor Family" },
                { CpuType.AMD_Athlon_TM_II_Processor_Family, "AMD Athlon(TM) II Processor Family" },
                { CpuType.Six_Core_AMD_Opteron_TM_Processor_Family, "Six-Core AMD Opteron(TM) Processor Family" },
                { CpuType.AMD_Sempron_TM_M_Processor_Family, "AMD Sempron(TM) M Processor Family" },
                { CpuType.i860, "i860" },
                { CpuType.i960, "i960" },
                { CpuType.SH_3, "SH-3" },
                { CpuType.SH_4, "SH-4" },
                { CpuType.ARM, "ARM" },
                { CpuType.StrongARM, "StrongARM" },
                { CpuType.Intel_6x86, "6x86" },
                { CpuType.MediaGX, "MediaGX" },
                { CpuType.MII, "MII" },
                { CpuType.WinChip, "WinChip" },
                { CpuType.DSP, "DSP" }
            };

        /// <summary>
        /// Dispatches on the runtime type of the bound value. A null value, or one that is neither
        /// a CpuType nor a sequence of them, yields an empty string rather than an error, so the
        /// target shows nothing. targetType, parameter and culture are ignored.
        /// </summary>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Stays empty for null input, unrecognized input and an empty sequence, since
            // string.Join over no elements returns an empty string.
            string resultString = string.Empty;

            if (value != null)
            {
                // The sequence test comes first; arrays and lists of CpuType both match it. A
                // single enum value is not enumerable, so it falls through to the next branch.
                if (value is IEnumerable<CpuType>)
                {
                    // The is-check above guarantees value implements IEnumerable<CpuType>, so this
                    // as-cast cannot yield null.
                    var cpuTypeList = value as IEnumerable<CpuType>;
                    // Names are collected first so that string.Join can place separators only
                    // between entries.
                    List<string> cpuTypeStringList = new List<string>();

                    // Elements are converted in the sequence's own order and duplicates are kept,
                    // so a processor type listed twice appears on two lines.
                    foreach (CpuType cpuType in cpuTypeList)
                    {
                        // Overload resolution picks the private Convert(CpuType), not this
                        // four-argument method, because a single CpuType is passed.
                        cpuTypeStringList.Add(Convert(cpuType));
                    }

                    // Entries are separated by Environment.NewLine with no trailing separator; for
                    // example, "Pentium(R) 4" and "K7" give "Pentium(R) 4", a line break, then
                    // "K7". A one-element sequence gives just that element's text.
                    resultString = string.Join(System.Environment.NewLine, cpuTypeStringList);
                }
                else if (value is CpuType)
                {
                    // Unboxes the enum; the is-check above guarantees the cast succeeds.
                    var cpuType = (CpuType)value;
                    resultString = Convert(cpuType);
                }
            }

            return resultString;
        }

        /// <summary>
        /// Resolves one processor type to text in two stages, the static table first and then the
        /// switch for values the table lacks. The public Convert uses it both for a single value
        /// and for each element of a sequence.
        /// </summary>
        private string Convert(CpuType convert)
        {
            // Overwritten on every path below, since the switch has a default case, so this
            // initial empty value is never returned.
            string result = string.Empty;

            // ContainsKey followed by the indexer performs two lookups; any key present in the
            // table never reaches the localized fallbacks below.
            if (_cpuTypeStrings.ContainsKey(convert))
            {
                // Returns the table's fixed name unchanged; for example,
                // CpuType.Intel_Core_i7_processor gives "Intel(R) Core(TM) i7 processor".
                result = _cpuTypeStrings[convert];
            }
            else
            {
                // Only values missing from the table get here. Other and Video_Processor each have
                // their own localized resource, and every other missing value falls to default.
                switch (convert)
                {
                    case CpuType.Other:
                        // The resource is looked up through App.LoadResource each time this case
                        // runs; nothing is cached here, unlike the table entries.
                        result = App.LoadResource<string>("localOther");
                        break;

                    case CpuType.Video_Processor:
                        result = App.LoadResource<string>("localVideoProcessor");
                        break;

                    // Covers enum members absent from both the table and the named cases, and also
                    // integers cast to CpuType that match no declared member.
                    default:
                        // The enum's underlying number is used so that an unlisted processor type
                        // still produces text that tells values apart.
                        int cpuValue = (int)convert;
                        // string.Format inserts cpuValue as argument {0} of the localized format
                        // string: if a value of 300 were not in the table, the result would be
                        // that format text with 300 at each {0}. A placeholder index above 0 in
                        // the resource would make string.Format throw FormatException.
                        result = string.Format(App.LoadResource<string>("localUnknownHardwareFormat"), cpuValue);
                        break;
                }
            }

            return result;

        }

        /// <summary>
        /// Only one-way bindings are supported; a TwoWay or OneWayToSource binding that reaches
        /// this method throws NotImplementedException.
        /// </summary>
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
