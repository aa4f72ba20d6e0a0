using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using weldeDor.sccmTeleporerr.DataContainer;
using weldeDor.sccmTeleporter.Model;

namespace weldeDor.sccmTeleporter.Common
{
    /// <summary>
    /// The remembered connections to SCCM servers: a file in the user's application data, passwords encrypted for the user.
    /// </summary>
    public static class SccmConnection
    {
        private static readonly AppDataFile m_connectionFile = new AppDataFile("SccmConnections.xml");
        private static readonly XmlSerializer m_serializer = new XmlSerializer(typeof(List<SccmConnectionData>));

        /// <summary>
        /// True: <see cref="ReadSccmConnectionList"/> leaves the passwords encrypted.
        /// </summary>
        public static bool ShowEncryptedPasswords { get; set; }

        /// <summary>
        /// Writes the connections (their passwords encrypted).
        /// </summary>
        public static void Write(IEnumerable<SccmConnectionData> connectionList)
        {
            // The list is new, but its items are the caller's objects, whose passwords are
            // encrypted in place for serializing.
            var connections = connectionList.ToList();
            // The plain passwords are kept in the same order, so the finally block can restore
            // them by index.
            var passwords = connections.Select(c => c.SccmPassword).ToList();
            try
            {
                // If encrypting, creating the folder or serializing throws, the finally block
                // still gives the caller back the plain passwords.
                connections.ForEach(c => c.SccmPassword = EncryptPassword(c.SccmPassword));
                Directory.CreateDirectory(m_connectionFile.DirectoryPath);
                // File.Create truncates an existing file, so a failure while serializing can leave
                // it partly written.
                using (var stream = File.Create(m_connectionFile.FilePath))
                {
                    m_serializer.Serialize(stream, connections);
                }
            }
            finally
            {
                for (var i = 0; i < connections.Count; i++)
                    connections[i].SccmPassword = passwords[i];
            }
        }

        /// <summary>
        /// The password encrypted for the user (an empty one stays as it is).
        /// </summary>
        public static string EncryptPassword(string password)
        {
            // Null and empty pass through unchanged and are read back unchanged.
            return string.IsNullOrEmpty(password) ? password : Helper.EncryptString(Helper.ToSecureString(password));
        }

        /// <summary>
        /// The password <see cref="EncryptPassword"/> encrypted (an empty one stays as it is).
        /// </summary>
        public static string DecryptPassword(string password)
        {
            return string.IsNullOrEmpty(password) ? password : Helper.ToInsecureString(Helper.DecryptString(password));
        }

        /// <summary>
        /// Reads the remembered connections (none if there are none).
        /// </summary>
        public static List<SccmConnectionData> ReadSccmConnectionList()
        {
            // A missing file, or a missing folder, yields an empty list.
            if (!File.Exists(m_connectionFile.FilePath))
                return new List<SccmConnectionData>();

            List<SccmConnectionData> connections;
            using (var stream = File.OpenRead(m_connectionFile.FilePath))
            {
                connections = (List<SccmConnectionData>)m_serializer.Deserialize(stream);
            }
            // With ShowEncryptedPasswords the stored ciphertext is returned; passing such a list
            // to Write encrypts it again.
            if (!ShowEncryptedPasswords)
                connections.ForEach(c => c.SccmPassword = DecryptPassword(c.SccmPassword));
            return connections;
        }
    }
}
