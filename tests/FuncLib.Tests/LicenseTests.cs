/*
 * Checks that FLibLicense, built for a fixed application GUID, refuses the licence both when no
 * licence file is found and when the file holds no licence data; each test uses a random title so
 * that no existing file can match.
 */
using System;
using System.IO;
using Xunit;

namespace FuncLib.Tests
{
    public class LicenseTests
    {
        private static readonly Guid Application = new Guid("0f8fad5b-d9cb-469f-a165-70867728950e");

        [Fact]
        public void WithoutALicenceFileTheLicenceIsRefused()
        {
            // The random title names no file, so the code is LicenseNotFound and the exception
            // carries its description.
            var license = new FLibLicense(Application, "FuncLibTests_" + Guid.NewGuid().ToString("N"));

            Assert.False(license.IsValid);
            Assert.Equal(FLibLicenseErrorCodes.LicenseNotFound, license.ErrorCode);
            Assert.Equal("Licence file not found.", license.Exception.Message);
        }

        [Fact]
        public void AFileThatIsNoLicenceIsRefused()
        {
            string title = "FuncLibTests_" + Guid.NewGuid().ToString("N");
            // The file goes to FLibHelper.GetCurrentDirectory() under the title plus .lic, where
            // the constructor finds it; its content is not a full licence, so the code is
            // UnknownError and GUID stays empty.
            string file = Path.Combine(FLibHelper.GetCurrentDirectory(), title + ".lic");
            File.WriteAllText(file, "<License><Application>FuncLib</Application></License>");
            try
            {
                var license = new FLibLicense(Application, title);

                Assert.False(license.IsValid);
                Assert.Equal(FLibLicenseErrorCodes.UnknownError, license.ErrorCode);
                Assert.Equal(Guid.Empty, license.GUID);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
