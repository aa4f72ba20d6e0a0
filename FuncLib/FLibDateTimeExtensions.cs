/*
 * Converts between DateTime values and text. The WMI DMTF format goes through
 * ManagementDateTimeConverter, and a fixed year-month-day hour:minute:second form is built by
 * hand.
 */
#region Using Directives

using System;
using System.Runtime.CompilerServices;
using System.Management;

#endregion

namespace FuncLib
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Convert a datetime to WMI DMTF format "yyyymmddhhmmss.xxxxxx+/-zzz"
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToDMTFDateTime(this DateTime d)
        {
            return ManagementDateTimeConverter.ToDmtfDateTime(d);
        }
        
        /// <summary>
        /// This is not an extension method, because the parameter lacks this. Each field is
        /// zero-padded and Hour runs 0–23, so 9 PM becomes 21 and month 3 becomes 03.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToSQLDateTime(DateTime d)
        {
            return string.Format("{0}-{1}-{2} {3}:{4}:{5}", 
                d.Year.ToString().PadLeft(4, '0'), d.Month.ToString().PadLeft(2, '0'), d.Day.ToString().PadLeft(2, '0'), 
                d.Hour.ToString().PadLeft(2, '0'), d.Minute.ToString().PadLeft(2, '0'), d.Second.ToString().PadLeft(2, '0'));
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime DMTFToDateTime(this string d)
        {
            // Text the converter cannot parse yields DateTime.MinValue instead of an exception.
            try
            {
                return ManagementDateTimeConverter.ToDateTime(d);
            }
            catch
            {
                return DateTime.MinValue;
            }
        }
    }
}
