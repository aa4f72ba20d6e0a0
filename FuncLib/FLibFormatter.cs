/*
 * Turns raw values, such as numeric strings, byte counts or DMTF timestamps, into display text.
 * FormatValue first converts the input to a string and checks it with FLibValidation.IsString. It
 * then switches on a FormatTypes member: it parses a number and divides by powers of 1024, maps a
 * code through GetFormFactor or GetMemoryType, or converts a DMTF datetime. An optional unit
 * suffix is appended at the end. Any exception along the way yields an empty string instead of
 * propagating.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Management;
using System.Runtime.CompilerServices;

namespace FuncLib
{
    public static class FLibFormatter
    {
        /// <summary>You need to specify MethodImpl(MethodImplOptions.NoInlining) when .NET Framework is processing codes like below.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String GetFormFactor(String FormFactor)
        {
            // The match is on the exact string, so "8" gives the DIMM text while "08" or " 8"
            // falls through; a null argument matches no case in a C# string switch and also falls
            // through.
            switch (FormFactor)
            {
                case "0": return "Unknown.";
                case "1": return "Other.";
                case "2": return "SIP.";
                case "3": return "DIP.";
                case "4": return "ZIP.";
                case "5": return "SOJ.";
                case "6": return "Proprietary.";
                case "7": return "SIMM (Single In-line Memory Module).";
                case "8": return "DIMM (Dual In-line Memory Module).";
                case "9": return "TSOP (Thin Small Outline Package).";
                case "10": return "PGA (Pin Grid Array).";
                case "11": return "RIMM (Rambus In-line Memory Module).";
                case "12": return "SODIMM (Small Outline DIMM).";
            }

            // This is the fallback for every unlisted code, including null.
            return "Unknown.";
        }
        /// <summary>You need to specify MethodImpl(MethodImplOptions.NoInlining) when .NET Framework is processing codes like below.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String GetMemoryType(String MemoryType)
        {
            // Codes not listed here, such as "23" or "26", fall through to the "Unknown." fallback
            // below.
            switch (MemoryType)
            {
                case "0": return "Unknown.";
                case "1": return "Other.";
                case "2": return "DRAM (Dynamic Random Access Memory).";
                case "3": return "Synchronous DRAM (SDRAM).";
                case "4": return "Cache Dram.";
                case "5": return "EDO.";
                case "6": return "EDRAM.";
                case "7": return "VRAM (Video Random Access Memory).";
                case "8": return "SRAM (Static Random Access Memory).";
                case "9": return "RAM.";
                case "10": return "ROM.";
                case "11": return "Flash.";
                case "12": return "EEPROM (Electrically Erasable Programmable Read-Only Memory).";
                case "13": return "FEPROM (Flash ROM).";
                case "14": return "EPROM (Erasable Programmable Read-Only Memory).";
                case "15": return "CDRAM.";
                case "16": return "3DRAM.";
                case "17": return "SDRAM.";
                case "18": return "SGRAM.";
                case "19": return "RDRAM (Extreme DDR Memory).";
                case "20": return "DDR.";
                case "21": return "DDR2.";
                case "22": return "DDR2 FB-DIMM.";
                case "24": return "DDR3.";
                case "25": return "FBD2.";
            }

            return "Unknown.";
        }

        /// <summary>You need to specify MethodImpl(MethodImplOptions.NoInlining) when .NET Framework is processing codes like below.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String FormatValue(Object objectValue, FormatTypes formatType)
        {
            // The empty unit fails the suffix check in the main overload, so no unit is appended.
            return FormatValue(objectValue, formatType, String.Empty);
        }
        /// <summary>You need to specify MethodImpl(MethodImplOptions.NoInlining) when .NET Framework is processing codes like below.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String FormatValue(Object objectValue, FormatTypes formatType, String formatUnit)
        {
            String strValue = String.Empty, result = String.Empty;

            try
            {
                // Convert.ToString turns a null object into an empty string rather than throwing.
                strValue = System.Convert.ToString(objectValue);

                if (!FLibValidation.IsString(strValue))
                    return result;

                Int64 intValue;
                Single fltValue;

                switch (formatType)
                {
                    case FormatTypes.Long:
                        // A non-integer such as "12.5" fails TryParse and leaves result empty;
                        // success prints the plain digits without grouping.
                        if (Int64.TryParse(strValue, out intValue))
                            result = String.Format("{0:0}", intValue);
                        break;
                    case FormatTypes.Float:
                        // Parsing uses the current culture, and the output is fixed to two
                        // decimals, e.g. "3.14159" becomes "3.14".
                        if (Single.TryParse(strValue, out fltValue))
                            result = String.Format("{0:0.00}", fltValue);
                        break;
                    // "{0:0}" rounds to a whole number, e.g. 1800 bytes / 1024 = 1.76, which gives
                    // "2". Because the value is a Single, very large inputs lose low digits before
                    // the division.
                    case FormatTypes.B2KB:
                        if (Single.TryParse(strValue, out fltValue))
                            result = String.Format("{0:0}", fltValue / 1024f);
                        break;
                    // Each further /1024 moves up one unit, e.g. 5242880 / 1024 = 5120, and 5120 /
                    // 1024 = 5, which gives "5".
                    case FormatTypes.B2MB:
                        if (Single.TryParse(strValue, out fltValue))
                            result = String.Format("{0:0}", fltValue / 1024f / 1024f);
                        break;
                    case FormatTypes.B2GB:
                        if (Single.TryParse(strValue, out fltValue))
                            result = String.Format("{0:0}", fltValue / 1024f / 1024f / 1024f);
                        break;
                    case FormatTypes.B2TB:
                        if (Single.TryParse(strValue, out fltValue))
                            result = String.Format("{0:0}", fltValue / 1024f / 1024f / 1024f / 1024f);
                        break;
                    // KB2MB, MB2GB and GB2TB are each one step apart, so they share the single
                    // division used by B2KB.
                    case FormatTypes.KB2MB:
                        if (Single.TryParse(strValue, out fltValue))
                            result = String.Format("{0:0}", fltValue / 1024f);
                        break;
                    case FormatTypes.KB2GB:
                        if (Single.TryParse(strValue, out fltValue))
                            result = String.Format("{0:0}", fltValue / 1024f / 1024f);
                        break;
                    case FormatTypes.KB2TB:
                        if (Single.TryParse(strValue, out fltValue))
                            result = String.Format("{0:0}", fltValue / 1024f / 1024f / 1024f);
                        break;
                    case FormatTypes.MB2GB:
                        if (Single.TryParse(strValue, out fltValue))
                            result = String.Format("{0:0}", fltValue / 1024f);
                        break;
                    case FormatTypes.MB2TB:
                        if (Single.TryParse(strValue, out fltValue))
                            result = String.Format("{0:0}", fltValue / 1024f / 1024f);
                        break;
                    case FormatTypes.GB2TB:
                        if (Single.TryParse(strValue, out fltValue))
                            result = String.Format("{0:0}", fltValue / 1024f);
                        break;
                    // Code lookups get no numeric validation; unmatched text becomes "Unknown."
                    // rather than an empty result.
                    case FormatTypes.FormFactor:
                        result = GetFormFactor(strValue);
                        break;
                    case FormatTypes.MemoryType:
                        result = GetMemoryType(strValue);
                        break;
                    // A malformed DMTF string makes ToDateTime throw, and the catch below turns
                    // that into an empty result. The output uses the current culture's date
                    // format.
                    case FormatTypes.DMTF2DateTime:
                        result = ManagementDateTimeConverter.ToDateTime(strValue).ToString();
                        break;
                    // Every declared member has its own case, so this branch runs only for a cast
                    // value outside the enum, such as (FormatTypes)99, and passes the text through
                    // unchanged.
                    default:
                        result = strValue;
                        break;
                }

                // The unit is added only to a non-empty result and only after trimming, e.g. "5"
                // with " MB " becomes "5 MB". A failed parse therefore stays empty instead of
                // becoming a bare unit.
                if (FLibValidation.IsString(result) && FLibValidation.IsString(formatUnit) && formatUnit.Trim().Length > 0)
                    result = String.Format("{0} {1}", result, formatUnit.Trim());
            }
            catch
            {
                // Every failure collapses to an empty string, so callers cannot tell a parse error
                // apart from empty input.
                result = String.Empty;
            }

            return result;
        }

        /// <summary>
        /// The members take implicit values from 0 in declared order, so inserting one shifts the
        /// numeric values of all the members after it. Each Description text repeats its member
        /// name.
        /// </summary>
        public enum FormatTypes
        {
            [Description("FormFactor")]
            FormFactor,
            [Description("MemoryType")]
            MemoryType,
            [Description("Long")]
            Long,
            [Description("Float")]
            Float,
            [Description("B2KB")]
            B2KB,
            [Description("B2MB")]
            B2MB,
            [Description("B2GB")]
            B2GB,
            [Description("B2TB")]
            B2TB,
            [Description("KB2MB")]
            KB2MB,
            [Description("KB2GB")]
            KB2GB,
            [Description("KB2TB")]
            KB2TB,
            [Description("MB2GB")]
            MB2GB,
            [Description("MB2TB")]
            MB2TB,
            [Description("GB2TB")]
            GB2TB,
            [Description("DMTF2DateTime")]
            DMTF2DateTime
        }
    }
}
