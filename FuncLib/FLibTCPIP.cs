/*
 * Provides IPv4 helpers on dotted-decimal strings (numeric value, broadcast address, network
 * address) and sends Wake-on-LAN magic packets over UDP. The public methods are independent and
 * share only the provider passed to the constructor, whose Logging records the inputs and result
 * on success. On an exception in its try block, a method logs it as an error through LogEvent and
 * returns a neutral value (0, an empty string or false) instead of throwing. Callers must
 * therefore check that value to detect failure.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Globalization;

namespace FuncLib
{
    public sealed class FLibTCPIP
    {
        /// <summary>
        /// Supplies Logging to every method; it is not null-checked here.
        /// </summary>
        private readonly FLibProvider m_flibProvider;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="funcLibProvider">FuncLibProvider instance</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FLibTCPIP(FLibProvider funcLibProvider)
        {
            m_flibProvider = funcLibProvider;
        }

        /// <summary>
        /// Convert IP Address to Long
        /// </summary>
        /// <param name="IPAddress">IP Address to convert</param>
        /// <returns>long</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public double Dot2LongIPAddress(string IPAddress)
        {
            RuntimeMethodHandle methodHandle = MethodBase.GetCurrentMethod().MethodHandle;
            try
            {
                // Null, empty or whitespace input returns 0 without logging.
                if (!FLibValidation.IsString(IPAddress)) return 0;
                double retVal = 0;
                string[] ipNums = IPAddress.Split('.');
                for (int i = ipNums.Length - 1; i >= 0; i--)
                {
                    retVal += int.Parse(ipNums[i]) % 256 * Math.Pow(256, 3 - i);
                }
                m_flibProvider.Logging.LogInfo(methodHandle, new string[] { IPAddress }, retVal.ToString(CultureInfo.InvariantCulture));
                return retVal;
            }
            catch (Exception exp)
            {
                m_flibProvider.Logging.LogEvent(methodHandle, exp.Message, exp.StackTrace, FLibErrorLevels.Error);
                return 0;
            }
        }

        /// <summary>
        /// Get subbroadcast IP Address from IP Address and IP Subnetmask
        /// </summary>
        /// <param name="IPAddress">IP Address</param>
        /// <param name="IPSubnetMask">IP Subnetmask</param>
        /// <returns>Subbroadcast address or Empty String</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetBroadcastAddress(string IPAddress, string IPSubnetMask)
        {
            RuntimeMethodHandle methodHandle = MethodBase.GetCurrentMethod().MethodHandle;
            try
            {
                System.Net.IPAddress parsedAdr;
                if (!System.Net.IPAddress.TryParse(IPAddress, out parsedAdr))
                {
                    // Thrown only to reach the catch, which logs the message and returns an empty
                    // string.
                    throw new Exception(IPAddress + " not a valid IP Address!");
                }
                string[] ipAdressBytes = parsedAdr.ToString().Split('.');
                // The mask is not validated here: a part above 255 makes Convert.ToByte throw
                // OverflowException, and fewer than four parts throws IndexOutOfRangeException;
                // both give an empty result.
                string[] ipMaskBytes   = IPSubnetMask.Split('.');
                string broadIp = string.Empty;
                for (int i = 0; i <= 3; i++)
                {
                    var ipbyte = Convert.ToByte(ipAdressBytes[i], 10);
                    var mbyte  = Convert.ToByte(ipMaskBytes[i], 10);
                    mbyte = (byte)~mbyte;
                    broadIp += (ipbyte | mbyte).ToString();
                    // Dots go only after the first three octets.
                    if (i <= 2) broadIp += ".";
                }
                m_flibProvider.Logging.LogInfo(methodHandle, new string[] { IPAddress, IPSubnetMask }, broadIp);
                return broadIp;
            }
            catch (Exception exp)
            {
                m_flibProvider.Logging.LogEvent(methodHandle, exp.Message, exp.StackTrace, FLibErrorLevels.Error);
                return string.Empty;
            }
        }

        /// <summary>
        /// Get IP Sunet from IP Address and IP Subnetmask
        /// </summary>
        /// <param name="IPAddress">IP Address</param>
        /// <param name="IPSubnetMask">IP Subnetmask</param>
        /// <returns>Subnet address or Empty String</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetIPSubnet(string IPAddress, string IPSubnetMask)
        {
            RuntimeMethodHandle methodHandle = MethodBase.GetCurrentMethod().MethodHandle;
            try
            {
                System.Net.IPAddress parsedAdr;
                if (!System.Net.IPAddress.TryParse(IPAddress, out parsedAdr))
                {
                    // Unlike GetBroadcastAddress, an unparsable address returns empty without
                    // logging an error.
                    return string.Empty;
                }
                string[] ipAdressBytes = parsedAdr.ToString().Split('.');
                string[] ipMaskBytes   = IPSubnetMask.Split('.');
                string ipSubnet = Convert.ToString(Convert.ToInt32(ipAdressBytes[0]) & Convert.ToInt32(ipMaskBytes[0])) + "." +
                                  Convert.ToString(Convert.ToInt32(ipAdressBytes[1]) & Convert.ToInt32(ipMaskBytes[1])) + "." +
                                  Convert.ToString(Convert.ToInt32(ipAdressBytes[2]) & Convert.ToInt32(ipMaskBytes[2])) + "." +
                                  Convert.ToString(Convert.ToInt32(ipAdressBytes[3]) & Convert.ToInt32(ipMaskBytes[3]));
                m_flibProvider.Logging.LogInfo(methodHandle, new string[] { IPAddress, IPSubnetMask }, ipSubnet);
                return ipSubnet;
            }
            catch (Exception exp)
            {
                m_flibProvider.Logging.LogEvent(methodHandle, exp.Message, exp.StackTrace, FLibErrorLevels.Error);
                return string.Empty;
            }
        }

        /// <summary>
        /// Wake Up a remote computer over MACAddress / IP Address
        /// </summary>
        /// <param name="MACAddress">MACAddress or Computer Name</param>
        /// <param name="ipAddress">IP Address of remote computer</param>
        /// <param name="Port">UDP Port of Computer (typically 9 or 7)</param>
        /// <param name="Retries">Send Wol Magic packet x times</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool SendWoLMagicPackage(string MACAddress, IPAddress ipAddress, int Port, int Retries)
        {
            RuntimeMethodHandle methodHandle = MethodBase.GetCurrentMethod().MethodHandle;
            try
            {
                // Magic packet layout: 6 bytes of 0xFF followed by the 6-byte MAC repeated 16
                // times, 102 bytes in all.
                const int bufLen = 16 * 6 + 6;
                byte[] packageBytes = new byte[bufLen];
                int i = 0;
                // Zero or negative counts still send one packet.
                if (Retries < 1)
                {
                    Retries = 1;
                }
                // The using declaration disposes the socket when the method exits, including when
                // it leaves through the catch.
                using var sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                // Each Send is limited to one second, and the Broadcast option lets Send use a
                // broadcast address as ipAddress.
                sock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout, 1000);
                sock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, true);
                var ep = new IPEndPoint(ipAddress, Port);
                // Dash and colon separators are removed, so "00-11-22-33-44-55" becomes
                // "001122334455"; characters after the first twelve are ignored.
                string macAddressHex = MACAddress.Replace("-", string.Empty).Replace(":", string.Empty);
                // Connecting a UDP socket only sets the default destination, so Send needs just
                // the buffer.
                sock.Connect(ep);
                for (var s = 0; s < 6; s++)
                {
                    packageBytes[i++] = 0xFF;
                }
                for (var v = 0; v < 16; v++)
                {
                    var hexIndex = 0;
                    for (var t = 0; t < 6; t++)
                    {
                        // Each pair of hex digits becomes one byte. Fewer than twelve hex digits
                        // make Substring throw, and a non-hex pair makes byte.Parse throw; both
                        // end in false.
                        packageBytes[i++] = byte.Parse(macAddressHex.Substring(hexIndex, 2), System.Globalization.NumberStyles.HexNumber);
                        hexIndex += 2;
                    }
                }
                int bytesSent = 0;
                for (var s = 1; s <= Retries; s++)
                {
                    // Only the last send's byte count is logged; the method returns true whenever
                    // no exception occurred, whatever the count.
                    bytesSent = sock.Send(packageBytes);
                }
                m_flibProvider.Logging.LogInfo(methodHandle, new string[] { MACAddress, ipAddress.ToString(), Port.ToString(), Retries.ToString() }, bytesSent);
                return true;
            }
            catch (Exception exp)
            {
                m_flibProvider.Logging.LogEvent(methodHandle, exp.Message, exp.StackTrace, FLibErrorLevels.Error);
                return false;
            }
        }
    }
}
