using System;
using System.Net;

namespace weldeDor.sccmTeleporter
{
    /// <summary>
    /// A connection to the share of a UNC path with other credentials (net use) while it lives.
    /// </summary>
    public sealed class NetworkConnection : IDisposable
    {
        private readonly UncAccess m_uncAccess = new UncAccess();

        public NetworkConnection(string path, NetworkCredential credentials)
        {
            Path = path;
            // IsConnected keeps what the connect call returned; callers check it before using the
            // share at Path.
            IsConnected = m_uncAccess.NetUseWithCredentials(path, credentials);
        }

        public string Path { get; }

        public bool IsConnected { get; }

        /// <summary>
        /// The connection lasts only until the UncAccess that made it is disposed here.
        /// </summary>
        public void Dispose()
        {
            m_uncAccess.Dispose();
        }
    }
}
