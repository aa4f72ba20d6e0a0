using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using FuncLib;

namespace weldeDor.sccmTeleporter
{
    public static partial class Helper
    {
        /// <summary>
        /// Created on first use, without a lock.
        /// </summary>
        private static FLibProvider m_fLibProvider;

        /// <summary>
        /// The program's FuncLib provider (made once; FuncLib checks the hash of the loaded FuncLib.dll).
        /// </summary>
        public static FLibProvider FLibProvider => m_fLibProvider ?? (m_fLibProvider = new FLibProvider(GetFuncLibHash()));

        /// <summary>
        /// The value FLibProvider expects: the MD5 of the loaded FuncLib.dll as a GUID string, XOR-ed with FuncLib's GUID string.
        /// </summary>
        private static string GetFuncLibHash()
        {
            byte[] md5;
            // A different FuncLib.dll on disk gives a different MD5 and so a different value.
            using (var stream = File.OpenRead(typeof(FLibProvider).Assembly.Location))
            using (var provider = MD5.Create())
            {
                md5 = provider.ComputeHash(stream);
            }
            // Both strings are 38-character braced upper-case GUIDs, so every index of value is
            // valid in key; the letter case changes the result.
            var key = ("{" + new Guid(36, 28, 30, 35, 37, 44, 7, 46, 9, 0, 2) + "}").ToUpper();
            var value = ("{" + new Guid(md5) + "}").ToUpper();
            var hash = new StringBuilder();
            for (var i = 0; i < value.Length; i++)
            {
                // Both characters are ASCII, so each XOR fits in two hex digits and the result
                // always has 76 characters.
                hash.Append((value[i] ^ key[i]).ToString("X2"));
            }
            return hash.ToString();
        }
    }
}
