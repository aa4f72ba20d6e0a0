/*
 * Checks FuncLib's conversion and file helpers with xUnit facts. ConversionTests feeds fixed
 * strings, dates, booleans and enum values to FLibConverter, its extension methods and FLibEnums,
 * then compares the results. The static methods and the extension forms get the same input, so the
 * asserts also show where the two forms differ. FileTests works on real files in a temporary
 * folder: the constructor creates the folder and Dispose removes it with all its contents, so
 * every test starts empty.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace FuncLib.Tests
{
    public class ConversionTests
    {
        [Fact]
        public void HexAndByteStringsRoundTrip()
        {
            // StringToHexString writes four hex digits per character, one UTF-16 code unit each: A
            // gives 0041, é gives 00e9 and € gives 20ac, so three characters become twelve digits.
            string hex = FLibConverter.StringToHexString("Aé€");
            Assert.Equal("004100e920ac", hex);
            Assert.Equal("Aé€", FLibConverter.HexStringToString(hex));
            // Five digits are not a whole number of four-digit units, and the test expects null
            // rather than a partial string.
            Assert.Null(FLibConverter.HexStringToString("00410"));

            // The extension forms use two hex digits per character, not the four of
            // StringToHexString, so the two encodings can't read each other's output.
            Assert.Equal("4142", "AB".ToHexString());
            Assert.Equal("AB", "4142".HexToString());

            // Lower and upper case digits are both accepted, and each pair becomes one byte, so 1a
            // gives 26.
            byte[] bytes = FLibConverter.StringToByteArray("00FF1a");
            Assert.Equal(new byte[] { 0, 255, 26 }, bytes);
            Assert.Equal(bytes, "00FF1a".ToByteArray());
            // Output digits come back in upper case whatever the case of the input.
            Assert.Equal("00FF1A", FLibConverter.ByteArrayToString(bytes));
            Assert.Equal("00FF1A", bytes.ByteArrayToString());
            // An odd number of digits gives null.
            Assert.Null(FLibConverter.StringToByteArray("0FF"));
        }

        [Fact]
        public void StringsBecomeBoolsAndNumbers()
        {
            Assert.True(FLibConverter.StringToBool("yes"));
            Assert.False(FLibConverter.StringToBool("no"));
            Assert.False(FLibConverter.StringToBool(null));
            // The extension reads t as true but 1 as false.
            Assert.True("t".ToBoolean());
            Assert.False("1".ToBoolean());
            Assert.Equal("1", FLibConverter.BoolToIntString(true));
            Assert.Equal("0", false.ToIntString());
            Assert.Equal(42, FLibConverter.StringToInt32("42"));
            // Text that isn't a whole number gives 0 instead of an exception, so 0 can't tell bad
            // input from a real zero.
            Assert.Equal(0, "4x".ToInt32());
        }

        [Fact]
        public void DatesBecomeSqlTextAndBack()
        {
            var date = new DateTime(2024, 3, 5, 7, 8, 9);
            // Dates become compact text: yyyyMMdd for SQL dates and yyyyMMddHHmmss for SQL and DCX
            // date-times, while the DateTimeExtensions form uses dashes, a space and colons.
            Assert.Equal("20240305", FLibConverter.DateTimeToSQLDate(date));
            Assert.Equal("20240305070809", FLibConverter.DateTimeToSQLDateTime(date));
            Assert.Equal("20240305070809", FLibConverter.DateTimeToDCXDateTime(date));
            Assert.Equal("2024-03-05 07:08:09", DateTimeExtensions.ToSQLDateTime(date));

            Assert.Equal(date, FLibConverter.StringToDateTime("2024-03-05 07:08:09"));
            // Text that can't be parsed gives DateTime.MinValue here, but the SCCM variant on the
            // next line falls back to the current time, checked to within five seconds.
            Assert.Equal(DateTime.MinValue, "no date".ToDateTime());
            Assert.True((DateTime.Now - FLibConverter.StringToDateTimeSCCM("no date")).TotalSeconds < 5);
            // The SCCM parser accepts the ISO form, with T between the date and the time.
            Assert.Equal(date, "2024-03-05T07:08:09".ToDateTimeSCCM());
        }

        [Fact]
        public void TitleCaseAndSecureStrings()
        {
            // The FLibConverter form capitalises first letters but leaves a word that is all
            // capitals as it is; the extension lowercases that word first, as the next line shows.
            Assert.Equal("Hello WORLD Again", FLibConverter.StringToTitleCase("hello WORLD again"));
            Assert.Equal("Hello World Again", "hello WORLD again".ToTitleCase());
            // A round trip through a SecureString must give back the same text, non-ASCII letters
            // included.
            Assert.Equal("pa55 wörd", "pa55 wörd".StringToSecureString().StringToUnsecureString());
        }

        [Fact]
        public void EnumsByDescriptionNameAndFlags()
        {
            // A description can differ from the member name, as for LicenseNotFound, or equal it,
            // as for Running; the string overload looks the member up by its name.
            Assert.Equal("Licence file not found.", FLibEnums.GetEnumDescription(FLibLicenseErrorCodes.LicenseNotFound));
            Assert.Equal("Running", FLibEnums.GetEnumDescription(FLibServiceStates.Running));
            Assert.Equal("Stop Pending", FLibEnums.GetEnumDescription(typeof(FLibServiceStates), "StopPending"));
            // Only two descriptions are expected for the whole enum, so members such as Running
            // and Paused are not in this list.
            Assert.Equal(new[] { "Start Pending", "Stop Pending" }, FLibEnums.GetEnumDescriptions(typeof(FLibServiceStates)));
            // GetEnumValue matches either a description or a member name; for text that matches
            // neither, it returns the text itself, as Sleeping shows.
            Assert.Equal(FLibServiceStates.StopPending, FLibEnums.GetEnumValue(typeof(FLibServiceStates), "Stop Pending"));
            Assert.Equal(FLibServiceStates.Paused, FLibEnums.GetEnumValue(typeof(FLibServiceStates), "Paused"));
            Assert.Equal("Sleeping", FLibEnums.GetEnumValue(typeof(FLibServiceStates), "Sleeping"));
            Assert.Equal(FLibErrorLevels.Error, FLibEnums.GetEnumByName(typeof(FLibErrorLevels), "Error"));
            // Members are joined with commas in declared order, as names or, with true, as
            // numbers; ToString also gives the number.
            Assert.Equal("Information,Warning,Error", FLibEnums.ToConcatenatedString(typeof(FLibErrorLevels), false));
            Assert.Equal("0,1,2", FLibEnums.ToConcatenatedString(typeof(FLibErrorLevels), true));
            Assert.Equal("2", FLibEnums.ToString(FLibErrorLevels.Error));
            // The expected 5 is the code with its top bits 0xC0000000 removed.
            Assert.Equal(5, FLibEnums.GetEventID(0xC0000005L));

            // Set and Unset change the flags through ref: Hidden is added and ReadOnly removed,
            // which leaves Hidden alone.
            var attributes = FileAttributes.ReadOnly;
            FLibEnums.Set(ref attributes, FileAttributes.Hidden);
            Assert.True(FLibEnums.IsSet(attributes, FileAttributes.Hidden));
            FLibEnums.Unset(ref attributes, FileAttributes.ReadOnly);
            Assert.Equal(FileAttributes.Hidden, attributes);
        }
    }

    public class FileTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the random name gives every test its own
        /// folder.
        /// </summary>
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "FuncLibTests_" + Path.GetRandomFileName());

        public FileTests()
        {
            Directory.CreateDirectory(m_folder);
        }

        public void Dispose()
        {
            // The recursive delete also removes anything a test left behind, including folders
            // that Move created.
            Directory.Delete(m_folder, true);
        }

        /// <summary>
        /// Writes the text into the test folder and returns the full path.
        /// </summary>
        private string Write(string name, string text)
        {
            string file = Path.Combine(m_folder, name);
            File.WriteAllText(file, text);
            return file;
        }

        [Fact]
        public void CompareTellsEqualFilesByContent()
        {
            // c is the same length as a but differs in one letter, and d differs only by one extra
            // character, so Compare must check content and not just size.
            string a = Write("a.txt", "content"), b = Write("b.txt", "content"), c = Write("c.txt", "contenT"), d = Write("d.txt", "content!");
            Assert.True(FLibFile.Compare(a, b));
            Assert.False(FLibFile.Compare(a, c));
            Assert.False(FLibFile.Compare(a, d));
            // A missing file gives false, not an exception.
            Assert.False(FLibFile.Compare(a, Path.Combine(m_folder, "missing.txt")));
        }

        /// <summary>
        /// The timeout fails the test if FLibFile hangs; the calls go through Task.Run so that
        /// xUnit can stop waiting for them.
        /// </summary>
        [Fact(Timeout = 10000)]
        public async Task CompareReadsAFileHeldOpenAndMoveOfAMissingFileReturns()
        {
            string a = Write("a.txt", "content"), b = Write("b.txt", "content"), target = Path.Combine(m_folder, "moved.txt");
            // b stays open for reading with FileShare.Read while Compare reads it.
            using (new FileStream(b, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                Assert.True(FLibFile.Compare(a, b));
            }

            // Moving a file that doesn't exist must return without creating the target.
            await Task.Run(() => FLibFile.Move(Path.Combine(m_folder, "missing.txt"), target));
            Assert.False(File.Exists(target));
        }

        [Fact(Timeout = 10000)]
        public async Task MoveOfAFileHeldOpenReturns()
        {
            string source = Write("a.txt", "content"), target = Path.Combine(m_folder, "moved.txt");
            using (new FileStream(source, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // The source is held open during Move; once the handle closes, the target must
                // hold the original text.
                await Task.Run(() => FLibFile.Move(source, target));
            }

            Assert.Equal("content", File.ReadAllText(target));
        }

        [Fact]
        public void MoveCreatesTheTargetFolderAndDeleteRemoves()
        {
            string source = Write("a.txt", "content");
            string target = Path.Combine(m_folder, "sub", "dir", "b.txt");

            // The sub and dir folders don't exist yet, so Move must create them.
            FLibFile.Move(source, target);

            Assert.False(File.Exists(source));
            Assert.Equal("content", File.ReadAllText(target));
            FLibFile.Delete(target);
            Assert.False(File.Exists(target));
        }
    }
}
