using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.ComponentModel;
using System.DirectoryServices;
using System.Reflection;
using System.IO;
using System.Threading;
using System.Security.Cryptography;
using System.Security.AccessControl;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Management;
using System.Security.Principal;
using System.Management.Automation;
using System.Data;
using System.Text.RegularExpressions;
using System.Security;

namespace FuncLib
{
    #region FuncLib Converter

    /// <summary>
    /// Conversion helpers. Most return a fallback (empty, null, 0 or a fixed date) instead of
    /// throwing.
    /// </summary>
    public static class FLibConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string BoolToIntString(bool boolValue)
        {
            return Convert.ToInt32(boolValue).ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ByteArrayToString(byte[] ByteArray)
        {
            try
            {
                // BitConverter gives "0A-FF". Removing the dashes leaves "0AFF". Null input gives
                // "".
                return BitConverter.ToString(ByteArray).Replace("-", null);
            }
            catch
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Joins one row's values, upper-cased, with no separator. excludedColumns is checked
        /// against the upper-cased column name, so its entries must be upper case. An out-of-range
        /// row gives "".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DataTableRowToString(ref DataTable dataTable, int row, List<string> excludedColumns = null)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < dataTable.Columns.Count; i++)
                {
                    if (excludedColumns == null)
                    {
                        sb.Append(dataTable.Rows[row][dataTable.Columns[i].ColumnName].ToString().ToUpper());
                    }
                    else if (excludedColumns.Contains(dataTable.Columns[i].ColumnName.ToUpper()) == false)
                    {
                        sb.Append(dataTable.Rows[row][dataTable.Columns[i].ColumnName].ToString().ToUpper());
                    }
                }
                return sb.ToString();
            }
            catch
            {
                return String.Empty;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DateTimeToDMTFDateTime(DateTime oDate)
        {
            return ManagementDateTimeConverter.ToDmtfDateTime(oDate);
        }

        /// <summary>
        /// Produces 14 digits as yyyyMMddHHmmss on a 24-hour clock. A year below 1000 is
        /// zero-padded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DateTimeToDCXDateTime(DateTime datetime)
        {
            return String.Format("{0}{1}{2}{3}{4}{5}", datetime.Year.ToString().PadLeft(4, '0'),
                                                       datetime.Month.ToString().PadLeft(2, '0'),
                                                       datetime.Day.ToString().PadLeft(2, '0'),
                                                       datetime.Hour.ToString().PadLeft(2, '0'),
                                                       datetime.Minute.ToString().PadLeft(2, '0'),
                                                       datetime.Second.ToString().PadLeft(2, '0'));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DateTimeToSQLDate(DateTime datetime)
        {
            // Produces 8 digits as yyyyMMdd.
            return String.Format("{0}{1}{2}", datetime.Year.ToString().PadLeft(4, '0'),
                                              datetime.Month.ToString().PadLeft(2, '0'),
                                              datetime.Day.ToString().PadLeft(2, '0'));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DateTimeToSQLDateTime(DateTime datetime)
        {
            return String.Format("{0}{1}{2}{3}{4}{5}", datetime.Year.ToString().PadLeft(4, '0'),
                                                       datetime.Month.ToString().PadLeft(2, '0'),
                                                       datetime.Day.ToString().PadLeft(2, '0'),
                                                       datetime.Hour.ToString().PadLeft(2, '0'),
                                                       datetime.Minute.ToString().PadLeft(2, '0'),
                                                       datetime.Second.ToString().PadLeft(2, '0'));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime DMTFDateTimeToDateTime(string sDateTime)
        {
            try
            {
                return ManagementDateTimeConverter.ToDateTime(sDateTime);
            }
            catch
            {
                // An unparseable DMTF string gives DateTime.MinValue.
                return DateTime.MinValue;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string HexStringToString(string hex)
        {
            try
            {
                // Each character takes 4 hex digits, the reverse of StringToHexString. For
                // example, "0041" gives "A". A length that is not a multiple of 4, or a bad digit,
                // gives null.
                if (hex.Length % 4 != 0)
                {
                    throw new Exception("HexStringToString failed: hex string not valid");
                }

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hex.Length / 4; i++)
                    sb.Append((char)Convert.ToUInt16(hex.Substring(i * 4, 4), 16));

                return sb.ToString();
            }
            catch
            {
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ItemArrayToString(object[] itemArray)
        {
            try
            {
                // The capacity is the item count, not a character count. A null item ends in the
                // catch, and the whole result is "".
                StringBuilder sb = new StringBuilder(itemArray.Length);

                foreach (object item in itemArray)
                    sb.Append(item.ToString().ToUpper());

                return sb.ToString();
            }
            catch
            {
                return String.Empty;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime StringToDateTime(string strValue)
        {
            DateTime resultDate = new DateTime();
            // Parsing follows the current culture. On failure the result is default(DateTime),
            // which equals DateTime.MinValue.
            DateTime.TryParse(strValue, out resultDate);
            return resultDate;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime StringToDateTimeSCCM(string strValue)
        {
            DateTime resultDate = new DateTime();

            if (DateTime.TryParse(strValue, out resultDate))
            {
                return resultDate;
            }
            else
            {
                // Unlike StringToDateTime, an unparseable value gives the current local time.
                return DateTime.Now;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int StringToInt32(string strValue)
        {
            Int32 retValue = 0;

            // Unparseable or out-of-range input gives 0, the same result as "0".
            if (int.TryParse(strValue, out retValue))
            {
                return retValue;
            }
            else
            {
                return 0;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool StringToBool(string boolValue)
        {
            bool result = false;
            try
            {
                // Matching ignores case and accepts "1", "TRUE", "YES" and "Y". Null ends in the
                // catch as false.
                boolValue = boolValue.ToUpper();
                if (boolValue == "1" || boolValue == "TRUE" || boolValue == "YES" || boolValue == "Y")
                {
                    result = true;
                }
            }
            catch
            {
                return false;
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] StringToByteArray(string byteString)
        {
            try
            {
                // Two hex digits make one byte. For example, "0AFF" gives {0x0A, 0xFF}. Odd length
                // or a non-hex pair gives null.
                if (byteString.Length % 2 != 0)
                {
                    throw new Exception("StringToByteArray failed: hex string not valid");
                }

                byte[] newByteArray = new byte[byteString.Length / 2];

                for (int i = 0; i < byteString.Length; i += 2)
                {
                    newByteArray[i / 2] = byte.Parse(byteString.Substring(i, 2), System.Globalization.NumberStyles.HexNumber);
                }
                return newByteArray;
            }
            catch
            {
                return null;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string StringToHexString(string str)
        {
            try
            {
                StringBuilder sb = new StringBuilder();

                for (int i = 0; i < str.Length; i++)
                {
                    // Each UTF-16 unit becomes 4 lowercase hex digits. For example, "A" gives
                    // "0041". Null input gives null.
                    sb.Append(Convert.ToInt32(str[i]).ToString("x4"));
                }
                return sb.ToString();
            }
            catch
            {
                return null;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string StringToTitleCase(string stringValue)
        {
            // Upper-cases the first word character at the start and after whitespace, and leaves
            // the rest as it is. For example, "hello wORLD" gives "Hello WORLD".
            return Regex.Replace(stringValue, @"(?:(?<=\s)|^)(\w)", p => p.Value.ToUpper());
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe SecureString StringToSecureString(this String Password)
        {
            if (Password == null)
            {
                throw new ArgumentNullException("Password");
            }

            // Builds the SecureString straight from the pinned characters, and the result is made
            // read-only.
            fixed (Char* value = Password)
            {
                SecureString result = new SecureString(value, Password.Length);
                result.MakeReadOnly();
                return result;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string StringToUnsecureString(this SecureString SecurePassword)
        {
            if (SecurePassword == null)
            {
                throw new ArgumentNullException("SecurePassword");
            }
            IntPtr unmanagedString = IntPtr.Zero;
            try
            {
                // Copies into an unmanaged buffer that is zeroed and freed in finally. The
                // returned managed string is not cleared.
                unmanagedString = Marshal.SecureStringToGlobalAllocUnicode(SecurePassword);
                return Marshal.PtrToStringUni(unmanagedString);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(unmanagedString);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToString(object obj)
        {
            try
            {
                // Null gives "".
                return obj.ToString();
            }
            catch
            {
                return String.Empty;
            }
        }
    }
    #endregion
    #region FuncLib Enumerators

    public static class FLibEnums
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetEnumDescription(Enum value)
        {
            // Returns the Description text, or the member name when there is none. Returns "" when
            // the value has no single named member, such as combined flags.
            FieldInfo fi = value.GetType().GetField(value.ToString());

            if (fi == null)
            {
                return string.Empty;
            }

            var attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (attributes.Length == 0)
            {
                return value.ToString();
            }

            return attributes[0].Description;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetEnumDescription(Type value, string name)
        {
            var fi = value.GetField(name);

            if (fi == null)
            {
                return string.Empty;
            }

            var attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (attributes.Length == 0)
            {
                return name;
            }

            return attributes[0].Description;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<String> GetEnumDescriptions(Type type)
        {
            List<String> result = new List<String>();

            string[] names = Enum.GetNames(type);
            foreach (string name in names)
            {
                // Only members carrying a Description appear, in the order Enum.GetNames returns.
                DescriptionAttribute[] attribs = (DescriptionAttribute[])type.GetField(name).GetCustomAttributes(typeof(DescriptionAttribute), true);
                foreach (DescriptionAttribute attrib in attribs)
                    result.Add(attrib.Description);
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object GetEnumValue(Type TypeOfEnum, string EnumDescription)
        {
            //Get an array of the values that correspond to the type passed into the method
            FieldInfo[] fields = TypeOfEnum.GetFields();

            foreach (FieldInfo field in fields)
            {
                var attributes = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);

                // A description match is tried before a name match on each field. If nothing
                // matches, the input string itself is returned, so the result is not always an
                // enum value.
                if ((attributes.Length != 0) && (attributes[0].Description == EnumDescription))
                {
                    // GetValue ignores its argument for the static enum members.
                    return field.GetValue(field.Name);
                }
                else if (field.Name == EnumDescription)
                {
                    return field.GetValue(field.Name);
                }
            }

            return EnumDescription;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object GetEnumByName(Type TypeOfEnum, string Name)
        {
            //Get an array of the values that correspond to the type passed into the method
            FieldInfo[] fields = TypeOfEnum.GetFields();

            foreach (FieldInfo field in fields)
            {
                if (field.Name == Name)
                {
                    return field.GetValue(field.Name);
                }
            }

            return Name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetEventID(long instanceID)
        {
            // Keeps the low 30 bits of the magnitude and restores the sign. For example,
            // 0x40000001 gives 1 and -5 gives -5.
            int eventID = (int)((instanceID < 0 ? -instanceID : instanceID) & 0x3fffffff);
            return (instanceID < 0) ? -eventID : eventID;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToConcatenatedString(Type TypeOfEnum, bool getValues)
        {
            string result = String.Empty;

            //Get an array of the values that correspond to the type passed into the method
            FieldInfo[] fields = TypeOfEnum.GetFields();

            int i = 0;

            foreach (FieldInfo field in fields)
            {
                //Skip the first field because this is the default value
                if (i == 0)
                {
                    i++;
                }
                else if (getValues)
                {
                    // The int cast works only for int-backed enums; other underlying types throw.
                    // Names are joined with commas, and the trailing comma is trimmed.
                    result += (int)field.GetValue(field.Name) + ",";
                }
                else
                {
                    result += field.Name + ",";
                }
            }

            return result.TrimEnd(new char[] { ',' });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ToInt(object EnumObject)
        {
            // Unboxing to int requires an int-backed enum. Any other type throws
            // InvalidCastException.
            return (int)EnumObject;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToString(object EnumObject)
        {
            return ToInt(EnumObject).ToString();
        }

        #region Handling Flagged Enumerators

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsSet<T>(T flags, T flag) where T : struct
        {
            // T must be an int-backed enum because of the casts through object. True when any bit
            // of flag is set, so a zero flag always gives false.
            int flagsValue = (int)(object)flags;
            int flagValue = (int)(object)flag;

            return (flagsValue & flagValue) != 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Set<T>(ref T flags, T flag) where T : struct
        {
            int flagsValue = (int)(object)flags;
            int flagValue = (int)(object)flag;

            flags = (T)(object)(flagsValue | flagValue);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Unset<T>(ref T flags, T flag) where T : struct
        {
            int flagsValue = (int)(object)flags;
            int flagValue = (int)(object)flag;

            flags = (T)(object)(flagsValue & (~flagValue));
        }
        #endregion
    }

    #endregion
    #region FuncLib File

    public static class FLibFile
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Compare(string file1, string file2)
        {
            FileStream fs1 = null;
            FileStream fs2 = null;
            try
            {
                // check local variables for passed value as string
                if (file1 == file2)
                {
                    return true;
                }

                int file1byte;
                int file2byte;

                // A missing or unreadable file ends in the catch as false. The byte loop stops at
                // the first difference or at end of file. Equal lengths were checked first, so
                // both streams reach -1 together.
                fs1 = new FileStream(file1, FileMode.Open, FileAccess.Read);
                fs2 = new FileStream(file2, FileMode.Open, FileAccess.Read);

                // Check the file sizes. If they are not the same, the files are not the same.
                if (fs1.Length != fs2.Length)
                {
                    // Close the file and clean the memory
                    fs1.Close();
                    fs2.Close();

                    // Return the result to the calling procedure
                    return false;
                }

                // Read and compare a byte from each file until either a non-matching set of bytes is found or until the end of file1 is reached.
                do
                {
                    // Read one byte from each file.
                    file1byte = fs1.ReadByte();
                    file2byte = fs2.ReadByte();
                }
                while ((file1byte == file2byte) && (file1byte != -1));

                // Close the file
                fs1.Close();
                fs2.Close();

                // Return the success
                return file1byte - file2byte == 0;
            }
            catch
            {
                // Close what was opened before the failure
                fs1?.Close();
                fs2?.Close();
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Delete(string FileName)
        {
            // Makes up to 11 delete attempts with 100 ms pauses, about one second in all. Errors
            // are swallowed, and the method returns without notice even if the file is still
            // there.
            int retryCount = 1;

            while (System.IO.File.Exists(FileName))
            {
                try
                {
                    System.IO.File.Delete(FileName);
                }
                catch
                {
                }

                if ((!System.IO.File.Exists(FileName)) || (retryCount > 10))
                {
                    break;
                }
                else
                {
                    Thread.Sleep(100);
                    retryCount++;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Move(string Source, string Target)
        {
            // Runs outside the try, so an invalid target path throws to the caller.
            FileInfo file = new FileInfo(Target);

            try
            {
                if (System.IO.Directory.Exists(file.DirectoryName) == false)
                {
                    System.IO.Directory.CreateDirectory(file.DirectoryName);
                }

                Stream stream = null;
                int retryCount = 1;

                // Waits up to 10 tries, 100 ms apart, until the source can be opened with no
                // sharing. Copy is attempted even if it never opens.
                while (stream == null && System.IO.File.Exists(Source) && retryCount <= 10)
                {
                    try
                    {
                        stream = System.IO.File.Open(Source, FileMode.Open, FileAccess.Read, FileShare.None);
                    }
                    catch
                    {
                    }
                    if (stream != null)
                    {
                        stream.Close();
                        break;
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(100);
                        retryCount++;
                    }
                }

                // Copy followed by Delete overwrites an existing target, which File.Move would
                // refuse. Errors are swallowed, so a failed delete can leave both the source and
                // the target in place.
                System.IO.File.Copy(Source, Target, true);

                Delete(Source);
            }
            catch
            {
            }
        }
    }

    #endregion
}
