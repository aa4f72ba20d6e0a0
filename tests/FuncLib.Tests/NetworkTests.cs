/*
 * Tests FuncLib's network classes against local endpoints. FLibMail sends through a local aiosmtpd
 * server and FLibFTP uploads to a local pyftpdlib server. FLibTCPIP does IPv4 arithmetic and sends
 * a Wake-on-LAN packet to a local UDP listener, and FLibComputer resolves loopback names. Each
 * test gets a provider and a log file from TestProvider.Create, and several asserts read that file
 * to check what was logged.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace FuncLib.Tests
{
    [Collection("SMTP port 25")]
    public class NetworkTests : IDisposable
    {
        private readonly FLibProvider m_provider;
        private readonly string m_logFile;

        public NetworkTests()
        {
            m_provider = TestProvider.Create(out m_logFile);
        }

        public void Dispose()
        {
            File.Delete(m_logFile);
        }

        [Fact]
        public void MailIsSentThroughTheSmtpServer()
        {
            // The server listens on SMTP port 25, which this class shares with LoggingTests
            // through their common collection.
            using (var server = new LocalServer("aiosmtpd -n -l 127.0.0.1:{0}", 25))
            {
                var mail = new FLibMail(m_provider, "127.0.0.1", "teleporter@example.com", "Import done", "12 applications imported") { Header = "Hello,", Footer = "FuncLib" };
                Assert.True(mail.AddRecipient("ops@example.com"));
                Assert.True(mail.AddRecipient("dev@example.com"));
                // An invalid address is refused with false and logged, as the last assert checks,
                // while the mail still goes to the two valid recipients.
                Assert.False(mail.AddRecipient("not a mail address"));

                Assert.True(mail.Send());

                string received = server.WaitForMail();
                Assert.Contains("From: teleporter@example.com", received);
                Assert.Contains("To: ops@example.com, dev@example.com", received);
                Assert.Contains("Subject: Import done", received);
                // Header, message and footer each end in a line break; CRLF is turned into LF
                // first, so the check doesn't depend on line endings.
                Assert.Contains("Hello,\n12 applications imported\nFuncLib\n", received.Replace("\r\n", "\n"));
                Assert.Contains("Recipient is not a valid mailadress: not a mail address", File.ReadAllText(m_logFile));
            }
        }

        [Fact]
        public void AFileIsUploadedToTheFtpServer()
        {
            string folder = Path.Combine(Path.GetTempPath(), "FuncLibTests_" + Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            string file = Path.Combine(Path.GetTempPath(), "FuncLibTests_" + Path.GetRandomFileName() + ".txt");
            File.WriteAllText(file, "site export");
            try
            {
                // -w gives the anonymous user write access to the served folder; the URL names
                // only host and port, and the file lands in that folder under its own name, which
                // is checked after the server has stopped.
                using (var server = new LocalServer("pyftpdlib -i 127.0.0.1 -p {0} -d " + folder + " -w"))
                {
                    Assert.True(new FLibFTP(m_provider).UploadFile("ftp://127.0.0.1:" + server.Port, file));
                }
                Assert.Equal("site export", File.ReadAllText(Path.Combine(folder, Path.GetFileName(file))));
            }
            finally
            {
                File.Delete(file);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void Ipv4Arithmetic()
        {
            var tcpip = new FLibTCPIP(m_provider);

            // The four octets are weighted by 256³, 256², 256 and 1: 10·16777216 + 1·65536 + 2·256
            // + 3 = 167838211.
            Assert.Equal(167838211d, tcpip.Dot2LongIPAddress("10.1.2.3"));
            // The broadcast address sets every host bit the mask leaves free, so the last octet
            // becomes 255; the subnet keeps only the masked bits, so the last two octets become 0.
            Assert.Equal("192.168.10.255", tcpip.GetBroadcastAddress("192.168.10.77", "255.255.255.0"));
            Assert.Equal("172.16.0.0", tcpip.GetIPSubnet("172.16.5.9", "255.255.0.0"));
            // Bad input gives 0 or an empty string instead of an exception.
            Assert.Equal(0d, tcpip.Dot2LongIPAddress("10.1.x.3"));
            Assert.Equal(string.Empty, tcpip.GetBroadcastAddress("10.1.2.300", "255.0.0.0"));
            Assert.Equal(string.Empty, tcpip.GetIPSubnet("host", "255.0.0.0"));
            // The log records the parameters and the result of GetBroadcastAddress.
            Assert.Contains("Parameters: 192.168.10.77, 255.255.255.0 returned 192.168.10.255", File.ReadAllText(m_logFile));
        }

        [Fact]
        public void AWakeOnLanPacketReachesTheBroadcastAddress()
        {
            var tcpip = new FLibTCPIP(m_provider);
            var broadcast = IPAddress.Parse(tcpip.GetBroadcastAddress("127.0.0.1", "255.0.0.0"));
            using (var listener = new UdpClient(new IPEndPoint(broadcast, 0)))
            {
                // The five-second receive timeout makes a lost packet fail the test instead of
                // hanging it.
                listener.Client.ReceiveTimeout = 5000;
                int port = ((IPEndPoint)listener.Client.LocalEndPoint).Port;

                Assert.True(tcpip.SendWoLMagicPackage("001A2B3C4D5E", broadcast, port, 1));

                var from = new IPEndPoint(IPAddress.Any, 0);
                byte[] packet = listener.Receive(ref from);
                byte[] mac = { 0x00, 0x1A, 0x2B, 0x3C, 0x4D, 0x5E };
                // A magic packet is six 0xFF bytes followed by the MAC sixteen times, 102 bytes in
                // all.
                Assert.Equal(Enumerable.Repeat((byte)0xFF, 6).Concat(Enumerable.Repeat(mac, 16).SelectMany(b => b)), packet);
            }
        }

        [Fact]
        public void DnsHostNameOfLoopback()
        {
            var computer = new FLibComputer(m_provider);

            // The loopback address resolves to localhost; for the name, the result must equal what
            // Dns.GetHostEntry reports.
            Assert.Equal("localhost", computer.GetDNSHostName("127.0.0.1"));
            Assert.Equal(Dns.GetHostEntry("localhost").HostName, computer.GetDNSHostName("localhost"));
        }
    }
}
