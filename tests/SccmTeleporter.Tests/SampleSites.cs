using System;
using System.IO;
using FuncLib;
using weldeDor.sccmTeleporter;
using weldeDor.sccmTeleporter.Model;
using weldeDor.sccmTeleporter.View.Controls;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SccmTeleporter.Tests
{
    /// <summary>
    /// A copy of the stand-in's sample sites (CM01 = P01, CM02 = P02) that SCCM_SITES points at while a test runs.
    /// </summary>
    internal sealed class SampleSites : IDisposable
    {
        /// <summary>
        /// A random name per instance, so File.Copy never meets an existing file and each test gets
        /// its own copy.
        /// </summary>
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "SccmSites_" + Path.GetRandomFileName());

        public SampleSites()
        {
            Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SampleSites"), Folder);
            // SCCM_SITES is process-wide, which is why the assembly disables test parallelization;
            // two instances alive at once would point every test at the later copy.
            Environment.SetEnvironmentVariable("SCCM_SITES", Folder);
        }

        /// <summary>
        /// a model connected to <paramref name="server"/>, behind the licence check (no licence exists here)
        /// </summary>
        public SccmModel Connect(string server, ContentControlMode mode = ContentControlMode.Export)
        {
            var model = new SccmModel(Helper.FLibProvider, License.Instance);
            model.ConnectToSite(server, null, null, mode);
            return model;
        }

        private static void Copy(string source, string target)
        {
            Directory.CreateDirectory(target);
            foreach (var file in Directory.GetFiles(source))
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)));
            foreach (var directory in Directory.GetDirectories(source))
                Copy(directory, Path.Combine(target, Path.GetFileName(directory)));
        }

        public void Dispose()
        {
            // Cleared before the folder is deleted, so nothing resolves SCCM_SITES to a missing
            // path.
            Environment.SetEnvironmentVariable("SCCM_SITES", null);
            Directory.Delete(Folder, true);
        }
    }
}
