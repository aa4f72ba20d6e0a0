/*
 * Builds an FLibProvider from a value derived from the loaded FuncLib.dll file, then routes log
 * events to the console. The provider is passed into FLibTCPIP, while the converter and
 * compression calls are static. The first two command-line arguments replace the sample IPv4
 * address and mask.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using FuncLib;

namespace FuncLibExample
{
    /// <summary>
    /// A short tour of FuncLib: create the provider, log, compute IPv4 values, convert and compress.
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            var provider = new FLibProvider(FuncLibHash());
            provider.Logging.Logfile = Path.Combine(Path.GetTempPath(), "FuncLibExample.log");
            provider.Logging.EventLoggingLevel = FLibLoggingLevels.None;
            // Echoes each logged message to the console as well.
            provider.Logging.Logged += (message, stacktrace, level) => Console.WriteLine("logged ({0}): {1}", level, message);
            provider.Logging.LogEvent("Example", "FuncLib example started", FLibErrorLevels.Information);

            string ip = args.Length > 0 ? args[0] : "192.168.10.77";
            string mask = args.Length > 1 ? args[1] : "255.255.255.0";
            var tcpip = new FLibTCPIP(provider);
            Console.WriteLine("{0}/{1}: subnet {2}, broadcast {3}, as number {4}", ip, mask,
                tcpip.GetIPSubnet(ip, mask), tcpip.GetBroadcastAddress(ip, mask), tcpip.Dot2LongIPAddress(ip));

            string hex = FLibConverter.StringToHexString("FuncLib");
            Console.WriteLine("hex of 'FuncLib': {0} -> back: {1}", hex, FLibConverter.HexStringToString(hex));
            Console.WriteLine("title case: {0}", FLibConverter.StringToTitleCase("the quick brown fox"));

            // 2000 repeated 'a' plus 7 letters is 2007 UTF-8 bytes, which LZMA shrinks far below
            // that; the round trip should print 2007 again.
            byte[] text = Encoding.UTF8.GetBytes(new string('a', 2000) + "FuncLib");
            byte[] lzma = FLibCompression.Compress7zip(text);
            Console.WriteLine("LZMA: {0} bytes -> {1} bytes -> {2} bytes back", text.Length, lzma.Length, FLibCompression.Decompress7zip(lzma).Length);
            Console.WriteLine("log file: {0}", provider.Logging.Logfile);
        }

        /// <summary>
        /// The value FLibProvider expects: the MD5 of the loaded FuncLib.dll, as a GUID string, XOR-ed with FuncLib's own GUID string.
        /// </summary>
        private static string FuncLibHash()
        {
            byte[] md5;
            // Hashes the FuncLib.dll file that is actually loaded, so a different build of the
            // file yields a different value.
            using (var stream = File.OpenRead(typeof(FLibProvider).Assembly.Location))
            using (var provider = MD5.Create())
            {
                md5 = provider.ComputeHash(stream);
            }
            string key = ("{" + new Guid(36, 28, 30, 35, 37, 44, 7, 46, 9, 0, 2) + "}").ToUpper();
            // MD5 gives exactly the 16 bytes the Guid constructor requires.
            string value = ("{" + new Guid(md5) + "}").ToUpper();
            var hash = new StringBuilder();
            // Both strings are 38 characters (braces around the 36-character GUID form), so key[i]
            // always exists and the result has 76 hex digits.
            for (int i = 0; i < value.Length; i++)
            {
                hash.Append((value[i] ^ key[i]).ToString("X2"));
            }
            return hash.ToString();
        }
    }
}
