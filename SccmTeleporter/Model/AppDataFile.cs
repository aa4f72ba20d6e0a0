using System;
using System.IO;

namespace weldeDor.sccmTeleporter.Model
{
    /// <summary>
    /// A file in the program's folder of the user's application data.
    /// </summary>
    public class AppDataFile
    {
        private readonly string m_fileName;

        /// <summary>
        /// Gets the program's folder of the user's application data.
        /// </summary>
        public string DirectoryPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Helper.ApplicationInfo.ProductName);

        /// <summary>
        /// Gets the full path of the file (the folder if the name is empty).
        /// </summary>
        public string FilePath => Path.Combine(DirectoryPath, m_fileName);

        /// <summary>
        /// An empty name makes FilePath the folder itself. DirectoryPath is worked out again on
        /// every read, so it follows the product name at that moment.
        /// </summary>
        public AppDataFile(string fileName)
        {
            m_fileName = fileName;
        }
    }
}
