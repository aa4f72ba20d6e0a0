using System.Reflection;
using System.Runtime.InteropServices;
using weldeDor.sccmTeleporter;

[assembly: AssemblyTitle("SCCM Teleporter")]
[assembly: AssemblyDescription("Moves content between SCCM sites")]
[assembly: AssemblyCompany("weldeDor")]
[assembly: AssemblyProduct("SCCM Teleporter")]
[assembly: AssemblyCopyright("Copyright © weldeDor")]
[assembly: AssemblyCopyrightHolder("weldeDor")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
[assembly: ComVisible(false)]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("SccmTeleporter.Tests")]
[assembly: Guid("6f0d3c52-8a47-4e1b-9c2d-1b7e5a0c4d93")]
