/*
 * Validates a license file when constructed and records the outcome in read-only properties
 * instead of throwing. The file is found in the current directory, decrypted and read as XML into
 * a DataSet. The first row of a named table is then checked for GUID, machine name and, when
 * enabled, expiration date. For expiring licenses the last start time is also kept, encrypted, in
 * two temp-directory files, and a start fails when that stored time is at least twelve hours ahead
 * of the clock. Any failure sets ErrorCode, Exception and IsValid to false.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;

namespace FuncLib
{
    public sealed class FLibLicense
    {
        public string Application { get; private set; }
        public string Customer { get; private set; }
        public DateTime ExpirationDate { get; private set; }
        public bool ExpirationDateEnabled { get; private set; }
        public Guid GUID { get; private set; }
        /// <summary>
        /// Stays None on success; the catch block turns None into UnknownError, so every failure
        /// carries a code.
        /// </summary>
        public FLibLicenseErrorCodes ErrorCode { get; private set; }
        public Exception Exception { get; private set; }
        public int Nodes { get; private set; }
        /// <summary>
        /// Days left until ExpirationDate, rounded. Set only when expiration is enabled, otherwise
        /// it stays zero.
        /// </summary>
        public int RemaingTrialDays { get; private set; }
        public string Server { get; private set; }
        public bool IsValid { get; private set; }
        /// <summary>
        /// Start time read from a temp marker, or DateTime.MinValue if the text did not parse. Set
        /// only on the expiration path.
        /// </summary>
        public DateTime LastStartDateTime { get; private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FLibLicense(Guid applicationGUID, string AssemblyTitle = null)
        {
            checkLicense(applicationGUID, AssemblyTitle);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private DataSet getDataSet(string file)
        {
            // Key and IV are the ASCII bytes of the constants padded with 'x' to 16 characters.
            // PadRight never shortens, so a longer constant gives a longer array, which must still
            // be a length Rijndael accepts.
            var rijn = Rijndael.Create();
            rijn.IV = Encoding.ASCII.GetBytes(Constant.Vector.PadRight(16, 'x'));
            rijn.Key = Encoding.ASCII.GetBytes(Constant.Key.PadRight(16, 'x'));
            // Padding, key and IV must match the settings used when the file was encrypted, or
            // ReadXml receives garbage and throws.
            rijn.Padding = PaddingMode.Zeros;
            var ds = new DataSet();
            using (var fs = new FileStream(file, FileMode.Open, FileAccess.Read))
                using (var cs = new CryptoStream(fs, rijn.CreateDecryptor(), CryptoStreamMode.Read)) { ds.ReadXml(cs); cs.Close(); fs.Close(); }
            return ds;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void checkLicense(Guid applicationGUID, string AssemblyTitle = null)
        {
            try
            {
                if (AssemblyTitle == null)
                {
                    // GetExecutingAssembly is the assembly holding this class, not the calling
                    // application. If it has no title, AssemblyTitle stays null and the file name
                    // is just Constant.FileLicense.
                    var customAttribute = (AssemblyTitleAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyTitleAttribute));
                    if (customAttribute != null) AssemblyTitle = customAttribute.Title;
                }
                string file = Path.Combine(FLibHelper.GetCurrentDirectory(), AssemblyTitle + Constant.FileLicense);
                if (!File.Exists(file))
                {
                    // Fallback: the first file in the directory that matches the
                    // Constant.FileExtension search pattern. When there is none, the error is
                    // LicenseNotFound.
                    var licenseFiles = Directory.GetFiles(FLibHelper.GetCurrentDirectory(), Constant.FileExtension);
                    if (licenseFiles.Length == 0) { ErrorCode = FLibLicenseErrorCodes.LicenseNotFound; throw new Exception(FLibEnums.GetEnumDescription(ErrorCode)); }
                    file = licenseFiles[0];
                }
                var dataSet = getDataSet(file);
                var table = dataSet.Tables[Constant.TableName];
                // Every field comes from row 0 of the Constant.TableName table. A missing table or
                // row throws here and ends as UnknownError.
                Application = table.Rows[0][Constant.TableFieldApplication].ToString();
                Customer = table.Rows[0][Constant.TableFieldCustomer].ToString();
                // These direct casts need the cells to already be a bool and a DateTime, not
                // strings. Otherwise the cast throws and ends as UnknownError.
                ExpirationDateEnabled = (bool)table.Rows[0][Constant.TableFieldExpirationDateEnabled];
                ExpirationDate = (DateTime)table.Rows[0][Constant.TableFieldExpirationDate];
                GUID = new Guid(table.Rows[0][Constant.TableFieldGUID].ToString());
                Nodes = Convert.ToInt32(table.Rows[0][Constant.TableFieldNodes].ToString());
                Server = table.Rows[0][Constant.TableFieldServer].ToString();
                if (GUID != applicationGUID) { ErrorCode = FLibLicenseErrorCodes.InvalidGuid; throw new Exception(FLibEnums.GetEnumDescription(ErrorCode)); }
                // An empty Server accepts any machine; otherwise it must equal the machine name,
                // ignoring case.
                if (!string.IsNullOrEmpty(Server) && Server.ToUpper() != Environment.MachineName.ToUpper()) { ErrorCode = FLibLicenseErrorCodes.InvalidServer; throw new Exception(FLibEnums.GetEnumDescription(ErrorCode)); }
                #region Check Expiration Date
                if (ExpirationDateEnabled)
                {
                    // The comparison uses local time; a license past its date never reaches the
                    // marker files.
                    if (DateTime.Now > ExpirationDate) { ErrorCode = FLibLicenseErrorCodes.LicenseHasExpired; throw new Exception(FLibEnums.GetEnumDescription(ErrorCode)); }
                    var transformer = new FLibStringTransformer();
                    // Two marker paths in the temp directory. One is built from the GUID text with
                    // Constant.Dash removed; the other from the license file name with
                    // Constant.FileLicense replaced by Constant.FileExtension.
                    var tempPath1 = Environment.GetEnvironmentVariable(Constant.TempPathVariable) + Constant.TempPath + applicationGUID.ToString().Replace(Constant.Dash, null) + Constant.FileExtension;
                    var fileInfo = new FileInfo(file);
                    var tempPath2 = Environment.GetEnvironmentVariable(Constant.TempPathVariable) + Constant.TempPath + fileInfo.Name.Replace(Constant.FileLicense, Constant.FileExtension);
                    string date = transformer.Encrypt(DateTime.Now.ToString());
                    // If both markers are missing, both get the current time. If only one is
                    // missing, it is copied from the other, so both exist and agree before one is
                    // read.
                    if (!File.Exists(tempPath1) && !File.Exists(tempPath2))
                    {
                        createTempFile(tempPath1, date);
                        createTempFile(tempPath2, date);
                    }
                    else if (File.Exists(tempPath1) && !File.Exists(tempPath2))
                    {
                        File.Copy(tempPath1, tempPath2);
                    }
                    else if (File.Exists(tempPath2) && !File.Exists(tempPath1))
                    {
                        File.Copy(tempPath2, tempPath1);
                    }
                    string[] tempPaths = { tempPath1, tempPath2 };
                    var random = new Random();
                    // Next(0, 2) returns 0 or 1 with equal odds, so either marker may supply the
                    // stored time.
                    int textFileRandomPick = random.Next(0, 2);
                    var streamReader = new StreamReader(tempPaths[textFileRandomPick]);
                    date = streamReader.ReadLine();
                    date = transformer.Decrypt(date);
                    streamReader.Close();
                    // Text that does not decrypt to a parseable date leaves DateTime.MinValue,
                    // which passes the check below.
                    DateTime.TryParse(date, out DateTime tempDateTime);
                    LastStartDateTime = tempDateTime;
                    // Example: stored 20:00, clock now 07:00 the same day: 07:00 + 12h = 19:00 <=
                    // 20:00, so DateTimeChangeDetected. A stored time exactly 12 hours ahead also
                    // fails; 11 hours ahead passes.
                    if (DateTime.Now.AddHours(12) <= tempDateTime) { ErrorCode = FLibLicenseErrorCodes.DateTimeChangeDetected; throw new Exception(FLibEnums.GetEnumDescription(ErrorCode)); }
                    date = transformer.Encrypt(DateTime.Now.ToString());
                    // Both markers are rewritten with the current time only after the check
                    // passes, so a failed start leaves the reference time unchanged.
                    createTempFile(tempPath1, date);
                    createTempFile(tempPath2, date);
                    var ts = ExpirationDate - DateTime.Now;
                    // Convert.ToInt32 rounds to nearest with ties to even, so 3.6 days gives 4 and
                    // 2.5 days gives 2.
                    RemaingTrialDays = Convert.ToInt32(ts.TotalDays);
                }
                #endregion Check Expiration Date
                IsValid = true;
            }
            catch (Exception ex)
            {
                if (ErrorCode == FLibLicenseErrorCodes.None) ErrorCode = FLibLicenseErrorCodes.UnknownError;
                Exception = ex;
                IsValid = false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void createTempFile(string FileName, string Content)
        {
            // Overwrites the file with a single line. Afterwards, its creation, access and write
            // times are set to one random moment 7 to 41 days in the past; the upper bound of Next
            // is exclusive.
            var streamWriter = new StreamWriter(FileName, false);
            streamWriter.WriteLine(Content);
            streamWriter.Flush();
            streamWriter.Close();
            System.Threading.Thread.Sleep(100);
            var random = new Random();
            var dt = DateTime.Now.AddDays(Convert.ToDouble(random.Next(7, 42) * -1));
            File.SetCreationTime(FileName, dt);
            File.SetLastAccessTime(FileName, dt);
            File.SetLastWriteTime(FileName, dt);
        }
    }
}
