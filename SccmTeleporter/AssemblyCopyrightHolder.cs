using System;

namespace weldeDor.sccmTeleporter
{
    /// <summary>
    /// Names the holder of the copyright of an assembly.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class AssemblyCopyrightHolder : Attribute
    {
        public string Name { get; }

        /// <summary>
        /// The name is kept as given; null or empty is not rejected.
        /// </summary>
        public AssemblyCopyrightHolder(string name)
        {
            Name = name;
        }
    }
}
