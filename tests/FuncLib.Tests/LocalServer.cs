using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace FuncLib.Tests
{
    /// <summary>
    /// A Python server module (aiosmtpd, pyftpdlib) run as a child process on a loopback port; killed on Dispose.
    /// </summary>
    internal sealed class LocalServer : IDisposable
    {
        private readonly Process m_process;
        private readonly StringBuilder m_output = new StringBuilder();

        internal int Port { get; }

        /// <param name="arguments">module and arguments; {0} is replaced by the port</param>
        internal LocalServer(string arguments, int port = 0)
        {
            Port = port != 0 ? port : FreePort();
            string python = File.Exists("/usr/bin/python3") ? "/usr/bin/python3" : "python3";
            m_process = new Process { StartInfo = new ProcessStartInfo(python, "-u -m " + string.Format(arguments, Port)) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true } };
            m_process.OutputDataReceived += (sender, e) => { lock (m_output) m_output.AppendLine(e.Data); };
            m_process.ErrorDataReceived += (sender, e) => { lock (m_output) m_output.AppendLine(e.Data); };
            m_process.Start();
            m_process.BeginOutputReadLine();
            m_process.BeginErrorReadLine();
            for (int i = 0; ; i++)
            {
                try { using (new TcpClient("127.0.0.1", Port)) return; }
                catch (SocketException) when (i < 100 && !m_process.HasExited) { Thread.Sleep(100); }
            }
        }

        internal static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// What the server printed, once it holds text (waits up to 10 s).
        /// </summary>
        internal string WaitForOutput(string text)
        {
            for (int i = 0; i < 100 && !Output.Contains(text); i++)
                Thread.Sleep(100);
            Assert.Contains(text, Output);
            return Output;
        }

        /// <summary>
        /// The headers and the decoded (base64) body of the mail aiosmtpd printed.
        /// </summary>
        internal string WaitForMail()
        {
            string mail = WaitForOutput("END MESSAGE");
            int bodyStart = mail.IndexOf("\n\n", mail.IndexOf("MESSAGE FOLLOWS")) + 2;
            return mail.Substring(0, bodyStart) + Encoding.UTF8.GetString(Convert.FromBase64String(mail.Substring(bodyStart, mail.IndexOf("---", bodyStart) - bodyStart)));
        }

        private string Output { get { lock (m_output) return m_output.ToString(); } }

        public void Dispose()
        {
            if (!m_process.HasExited)
                m_process.Kill();
            m_process.WaitForExit();
            m_process.Dispose();
        }
    }
}
