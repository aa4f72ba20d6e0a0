using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.CompilerServices;

namespace FuncLib
{
    public static class ObjectCopier
    {
        /// <summary>You need to specify MethodImpl(MethodImplOptions.NoInlining) when .NET Framework is processing codes like below.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T Clone<T>(T source)
        {
            // Only T is checked; a nonserializable member in the object graph still makes
            // Serialize throw.
            if (!typeof(T).IsSerializable)
            {
                throw new ArgumentException("The type must be serializable.", "source");
            }

            // Don't serialize a null object, simply return the default for that object
            if (Object.ReferenceEquals(source, null))
            {
                return default(T);
            }

            IFormatter formatter = new BinaryFormatter();
            using (Stream stream = new MemoryStream())
            {
                formatter.Serialize(stream, source);
                // Serialize leaves the stream at its end; without rewinding, Deserialize would
                // find no data.
                stream.Seek(0, SeekOrigin.Begin);
                return (T)formatter.Deserialize(stream);
            }
        }
    }
}
