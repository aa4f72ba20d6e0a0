using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;


namespace FuncLib
{
    /// <summary>
    /// <para>
    /// Allows you to serialize and deserialize .NET objects into <c>Xml</c> (as an <c>XmlDocument</c> or a <c>String</c>) or into a binary <c>byte[]</c> Array, and back
    /// </para>
    /// </summary>
    public static class FLibSerialization
    {
        /// <summary>
        /// <para>
        /// Deserializes an <c>XmlDocument</c> to an .NET object
        /// </para>
        /// </summary>
        /// <param name="xmlDocument"><c>XmlDocument</c> of the Xml Serialized object</param>
        /// <param name="type">.NET Type to Deserialize the <c>XmlDocument</c> to (for example -- <c>typeof(System.IO.DirectoryInfo)</c>)</param>
        /// <returns>Object of the specified <c>Type</c> that was deserialized, or <c>Nothing</c> if an error occurred</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object Deserialize(XmlDocument xmlDocument, System.Type type)
        {
            // The serializer and reader are created outside the try, so a type XmlSerializer
            // rejects, or a null document, throws to the caller instead of returning null.
            XmlSerializer Serializer = new XmlSerializer(type);
            string strXmlDocument = xmlDocument.OuterXml;
            // With DTDs prohibited, a DOCTYPE makes reading throw inside the try below, which
            // turns it into a null return.
            XmlReader XmlReader = new XmlTextReader(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(strXmlDocument))) { DtdProcessing = DtdProcessing.Prohibit };

            try
            {
                return Serializer.Deserialize(XmlReader);
            }
            catch
            {
            }
            finally
            {
                // The reader is closed before either the deserialized object or null is returned.
                XmlReader.Close();
            }
            return null;
        }


        /// <summary>
        /// <para>
        /// Deserializes a <c>Byte Array</c> created by <c>SerializeBinary</c> into an .NET object
        /// </para>
        /// </summary>
        /// <param name="bytes"><c>Byte Array</c> of the object Serialized with <c>SerializeBinary</c></param>
        /// <param name="types">Types the object may be built of: these types, the other types of their assemblies, and the framework's plain values, enums, arrays and collections of those; any other type in <paramref name="bytes"/> throws a <c>SerializationException</c> before it is built</param>
        /// <returns>Object that was deserialized</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object DeserializeBinary(byte[] bytes, params System.Type[] types)
        {

            // The binder is set before Deserialize so that every type named in the stream goes
            // through BindToType. Exceptions, including those for empty or truncated bytes, reach
            // the caller.
            var binFormatter = new BinaryFormatter { Binder = new TypeBinder(types) };
            var mStream = new MemoryStream(bytes);

            return binFormatter.Deserialize(mStream);
        }


        /// <summary>
        /// <para>
        /// Deserializes a <c>String</c> to an .NET <c>Object</c>
        /// </para>
        /// </summary>
        /// <param name="String">Contents of a Xml serialized object in <c>String</c> format, must be in same format as what is given by <c>Serialize</c> or <c>SerializeToString</c> function</param>
        /// <param name="type">.NET <c>Type</c> of the object to convert the data in <c>String</c> into -- this <c>Type</c> should be the same .NET object Type used to serialize the data in the first place</param>
        /// <returns>Object of the specified <c>Type</c> given by the <paramref name="type"/> parameter that was deserialized; <c>Nothing</c> is returned if an error occurs</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object DeserializeFromString(string String, System.Type type)
        {
            var xml = new XmlDocument();
            // This load runs outside any try, so malformed Xml or a DOCTYPE throws out of this
            // method rather than returning null.
            xml.Load(XmlReader.Create(new StringReader(String), new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit }));

            return Deserialize(xml, type);
        }

        /// <summary>
        /// <para>
        /// Serializes a .NET object into Xml format and returns it as an <c>XmlDocument</c>
        /// </para>
        /// <para>
        /// The Xml is serialized with a format Indent of <c>Indented</c>
        /// </para>
        /// </summary>
        /// <param name="Object">.NET Object to Serialize into <c>XmlDocument</c></param>
        /// <returns><c>XmlDocument</c> of the Serialized Object, or <c>Nothing</c> if an error occurred</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlDocument Serialize(object Object)
        {
            return Serialize(Object, Formatting.Indented);
        }


        /// <summary>
        /// <para>
        /// Serializes the provided .NET object into <c>Xml</c> format and returns it as an <c>XmlDocument</c>
        /// </para>
        /// <para>
        /// When <paramref name="formatting"/> is <c>Indented</c>, the Xml is indented with one tab character per level
        /// </para>
        /// </summary>
        /// <param name="Object">.NET Object to serialize into <c>Xml</c></param>
        /// <param name="formatting">Formatting used when writing the <c>Xml</c></param>
        /// <returns><c>XmlDocument</c> of the Serialized Object, or <c>Nothing</c> if an error occurred</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlDocument Serialize(object Object, Formatting formatting)
        {
            var MSerializedObject = new MemoryStream();
            // The parameterless UTF8Encoding writes no byte order mark, so the text decoded below
            // starts with the Xml itself.
            var XmlTextWriter = new XmlTextWriter(MSerializedObject, new UTF8Encoding());

            XmlTextWriter.Formatting = formatting;
            if (formatting == Formatting.Indented)
            {
                XmlTextWriter.IndentChar = '\t';
                // A tab character with an Indentation of 1 gives one tab per nesting level.
                XmlTextWriter.Indentation = 1;
            }

            try
            {
                // The runtime type is used, not the declared one. A null Object throws here and
                // ends as a null return.
                var Serializer = new XmlSerializer(Object.GetType());
                Serializer.Serialize(XmlTextWriter, Object);

                XmlDocument xmlDocument = new XmlDocument();

                string xmlText = Encoding.UTF8.GetString(MSerializedObject.ToArray());
                // The text is parsed again so the caller receives an XmlDocument rather than raw
                // bytes.
                xmlDocument.LoadXml(xmlText);
                return xmlDocument;
            }
            catch
            {
            }
            finally
            {
                XmlTextWriter.Close();
                MSerializedObject.Close();
            }
            return null;
        }

        /// <summary>
        /// <para>
        /// Serializes a .NET object into a Binary Format. In this format, the file is not human-readable, and can be large in size.
        /// </para>
        /// <para>
        /// This format is a valid alternative to XML Serialization when the invoker does not need the Object to be human-readable,
        /// </para>
        /// <para>
        /// but rather have a Stream of Binary bytes representing the object.
        /// </para>
        /// </summary>
        /// <param name="obj">The object to serialize</param>
        /// <returns>Serialized Object in <c>byte[]</c> Array</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] SerializeBinary(object obj)
        {
            BinaryFormatter binFormatter = new BinaryFormatter();
            var mStream = new MemoryStream();

            // No binder is used when writing. A type that the formatter cannot serialize throws to
            // the caller.
            binFormatter.Serialize(mStream, obj);
            return (mStream.ToArray());
        }


        /// <summary>
        /// <para>
        /// Serializes a .NET Object and outputs its information, serailzed, as a <c>Xml</c> text <c>String</c>
        /// </para>
        /// <para>
        /// This function will return the XML Contents as a String (serialized from .NET Object)
        /// </para>
        /// </summary>
        /// <param name="Object">Object to be serialized into an <c>Xml</c> formatted string</param>
        /// <returns>Serialized Xml text <c>String</c> of the given .NET Object, or an empty <c>String</c> if an error occurred</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SerializeToString(object Object)
        {
            // Formatting.None keeps indentation whitespace out of the returned string.
            var XmlDoc = Serialize(Object, Formatting.None);
            if (XmlDoc != null)
            {
                return XmlDoc.InnerXml;
            }
            return string.Empty;
        }

        /// <summary>
        /// Lets a <c>BinaryFormatter</c> build only the given types, the other types of their assemblies, and the framework's plain values,
        /// enums, arrays and collections of those; it refuses any other type before an object of it is built
        /// </summary>
        internal sealed class TypeBinder : SerializationBinder
        {
            private readonly System.Type[] m_Types;

            public TypeBinder(params System.Type[] types)
            {
                // A null list acts as an empty one. Then only the framework values and collections
                // checked in IsAllowed can be read.
                m_Types = types ?? new System.Type[0];
            }

            public override System.Type BindToType(string assemblyName, string typeName)
            {
                // With throwOnError true, a name that cannot be resolved throws here, so IsAllowed
                // never receives null.
                System.Type type = System.Type.GetType(typeName + ", " + assemblyName, true);
                // Refusing here, before the type is returned, stops the formatter from building
                // any object of a refused type.
                if (!IsAllowed(type))
                    throw new SerializationException("The type " + type.FullName + " may not be deserialized here.");
                return type;
            }

            private bool IsAllowed(System.Type type)
            {
                // Arrays are judged by their element type, so jagged arrays recurse down to it
                // (int[][] goes to int[], then to int).
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());
                // A closed generic passes only if its definition and every type argument pass.
                // List<MyType> needs List`1 from the core library and MyType's assembly among the
                // given types. Dictionary<string, int> passes on its own.
                if (type.IsGenericType && !type.IsGenericTypeDefinition)
                    return IsAllowed(type.GetGenericTypeDefinition()) && type.GetGenericArguments().All(IsAllowed);
                // Any type sharing an assembly with one of the given types is accepted. Collection
                // types count only when they come from the core library assembly.
                return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid) || type == typeof(Version) || type == typeof(DBNull)
                    || ((type.Namespace == "System.Collections" || type.Namespace == "System.Collections.Generic") && type.Assembly == typeof(object).Assembly)
                    || m_Types.Any(t => t.Assembly == type.Assembly);
            }
        }
    }
}
