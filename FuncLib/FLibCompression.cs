/*
 * Turns objects and DataSets into compressed byte arrays and back. Plain objects are serialized to
 * XML through FLibSerialization, and the XML text is binary-formatted and then Deflate-compressed.
 * Decompress reverses those steps and needs the target type. DataSets are binary-formatted
 * directly and compressed with either Deflate or LZMA. The LZMA pair uses its own layout: a
 * coder-properties header, then an eight-byte length, then the coded data. The shared propIDs and
 * properties arrays configure every LZMA encode, and ReadFullStream drains Deflate output for both
 * Deflate decoders.
 */
namespace FuncLib
{
    using System;
    using System.Data;
    using System.IO;
    using System.IO.Compression;
    using System.Runtime.Remoting.Messaging;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Xml;
    using System.Runtime.CompilerServices;

    // Usage Example:
    // Byte[] CompressedByteArray = FLibCompression.Compress(OBJECT2COMPRESS);
    // OBJECT2DECOMPRESS OBJECT = (OBJECT2DECOMPRESS)FLibCompression.Decompress(CompressedByteArray, typeof(OBJECT2DECOMPRESS))

    /// <summary>
    /// Compression Usage: FLibCompression.Compress(OBJECT2COMPRESS).
    /// Decompression Usage: FLibCompression.Decompress(COMPRESSEDBYTEARRAY, typeof(OBJECT2DECOMPRESS)).
    /// DataSet Usage: FLibCompression.CompressDataSet(DATASET2COMPRESS) and FLibCompression.DecompressDataSet(COMPRESSEDBYTEARRAY).
    /// </summary>
    public static class FLibCompression
    {
        /// <summary>
        /// Each entry pairs by index with the value at the same position in properties, so both
        /// arrays must keep the same order and length.
        /// </summary>
        private static readonly SevenZip.CoderPropID[] propIDs =
            {
                SevenZip.CoderPropID.DictionarySize,
                SevenZip.CoderPropID.PosStateBits,
                SevenZip.CoderPropID.LitContextBits,
                SevenZip.CoderPropID.LitPosBits,
                SevenZip.CoderPropID.Algorithm,
                SevenZip.CoderPropID.NumFastBytes,
                SevenZip.CoderPropID.MatchFinder,
                SevenZip.CoderPropID.EndMarker
            };

        /// <summary>
        /// For example, the dictionary size is 1 &lt;&lt; 23 = 8,388,608 bytes. The final false
        /// turns the end marker off, so the LZMA stream has no terminator and a decoder must know
        /// the output length in advance.
        /// </summary>
        private static readonly object[] properties = {(1 << 23), 2, 3, 0, 2, 128, "bt4", false};

        /// <summary>
		/// Compresses objects by serializing them first into a regular XmlDocument and then compressing them with System.IO.Compression.DeflateStream
		/// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] Compress(object Object2Compress)
        {
            //Serialize
            XmlDocument xml = FLibSerialization.Serialize(Object2Compress);

            // A failed serialization yields null rather than an exception.
            if (xml == null)
            {
                return null;
            }

            //Convert the serialized before XML Object to a string
            string serializedString = xml.InnerXml;

            // If the XML text fails FLibValidation.IsString, nothing is compressed and null is
            // returned.
            if (!FLibValidation.IsString(serializedString))
            {
                return null;
            }

            //Serialize the string to a memory stream
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();
            // The XML text is wrapped by BinaryFormatter before compression, so Decompress must
            // deserialize a string before it can parse any XML.
            bf.Serialize(ms, serializedString);

            //Compress the string from the memory stream using System.IO.Compression.DeflateStream
            byte[] content = ms.ToArray();
            MemoryStream newms = new MemoryStream();
            DeflateStream cs = new DeflateStream(newms, CompressionMode.Compress);
            cs.Write(content, 0, content.Length);
            cs.Flush();
            // Closing the DeflateStream writes its final compressed block into newms. ToArray is
            // read only afterwards, because reading it earlier could return truncated data.
            cs.Close();
            byte[] CompressedBytes = newms.ToArray();
            cs.Dispose();

            return CompressedBytes;
        }

        /// <summary>
		/// Compresses a byte array with SevenZip.Compression.LZMA.Encoder, prefixed by the coder properties and the uncompressed length.
		/// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] Compress7zip(byte[] bytes)
        {
            MemoryStream mstreamIn = new MemoryStream(bytes);
            MemoryStream mstreamOut = new MemoryStream();

            var encoder = new SevenZip.Compression.LZMA.Encoder();
            encoder.SetCoderProperties(propIDs, properties);
            encoder.WriteCoderProperties(mstreamOut);
            long fileSize = mstreamIn.Length;
            // Writes the input length as eight little-endian bytes right after the coder
            // properties. For example, 300 bytes (0x12C) is written as 2C 01 00 00 00 00 00 00.
            // Decompress7zip reads this length back, because the stream carries no end marker.
            for (int i = 0; i < 8; i++)
            {
                mstreamOut.WriteByte((Byte) (fileSize >> (8 * i)));
            }

            // Passing -1 for both sizes lets the encoder run until mstreamIn is exhausted rather
            // than stop at a stated length.
            encoder.Code(mstreamIn, mstreamOut, -1, -1, null);

            return mstreamOut.ToArray();
        }

        /// <summary>
		/// Compresses a System.Data.DataSet by serializing it first in binary format and then compressing it with System.IO.Compression.DeflateStream
		/// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] CompressDataSet(DataSet dataSet)
        {
            // Switching RemotingFormat to Binary makes BinaryFormatter store the DataSet in its
            // binary form instead of embedded XML. The DataSet decompressors rely on this format.
            dataSet.RemotingFormat = SerializationFormat.Binary;
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();
            bf.Serialize(ms, dataSet);
            byte[] content = ms.ToArray();
            MemoryStream newms = new MemoryStream();
            DeflateStream cs = new DeflateStream(newms, CompressionMode.Compress);
            cs.Write(content, 0, content.Length);
            cs.Flush();
            cs.Close();
            byte[] CompressedBytes = newms.ToArray();
            cs.Dispose();

            return CompressedBytes;
        }

        /// <summary>
		/// Compresses a System.Data.DataSet by serializing it first in binary format and then compressing it with SevenZip.Compression.LZMA.Encoder
		/// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] CompressDataSet7zip(DataSet dataSet)
        {
            dataSet.RemotingFormat = SerializationFormat.Binary;
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();
            bf.Serialize(ms, dataSet);
            // The output is the same properties-plus-length layout written by Compress7zip, so
            // only DecompressDataSet7zip or Decompress7zip can read it.
            return Compress7zip(ms.ToArray());
        }

        /// <summary>
		/// Decompresses objects by from a previously compressed byte array from using System.IO.Compression.DeflateStream and then deserializes the contents.
		/// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object Decompress(byte[] CompressedBytes, Type type)
        {
            XmlDocument xmlout = new XmlDocument();
            using (MemoryStream ms = new MemoryStream(CompressedBytes))
            {
                ms.Seek(0, SeekOrigin.Begin);
                // The DeflateStream is created with leaveOpen set to true, so closing it leaves ms
                // for the outer using block to dispose.
                using (DeflateStream cs = new DeflateStream(ms, CompressionMode.Decompress, true))
                {
                    byte[] btArr = ReadFullStream(cs);
                    cs.Flush();
                    cs.Close();
                    MemoryStream newms = new MemoryStream(btArr);
                    newms.Seek(0, SeekOrigin.Begin);
                    // The formatter is given an FLibSerialization.TypeBinder with no argument. The
                    // DataSet decompressors instead pass typeof(DataSet).
                    BinaryFormatter bf = new BinaryFormatter { Binder = new FLibSerialization.TypeBinder() };
                    string serializedObject = (string) bf.Deserialize(newms, null);
                    // Prohibiting DTD processing makes Load throw on any XML that declares a DTD,
                    // instead of processing it.
                    xmlout.Load(XmlReader.Create(new StringReader(serializedObject), new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit }));
                }
            }

            // Validate XML
            if (xmlout == null || !FLibValidation.IsString(xmlout.InnerXml))
            {
                // An empty or invalid XML text ends the call with null rather than a
                // deserialization attempt.
                return null;
            }

            // Deserialize Object
            return FLibSerialization.Deserialize(xmlout, type);
        }

        /// <summary>
        /// Decompresses objects by from a previously compressed byte array from using SevenZip.Compression.LZMA.Decoder.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] Decompress7zip(byte[] compressedBytes)
        {
            MemoryStream mstreamIn = new MemoryStream(compressedBytes);
            var decoder = new SevenZip.Compression.LZMA.Decoder();

            // The first five bytes are the coder properties that Compress7zip wrote with
            // WriteCoderProperties. Input shorter than that throws.
            byte[] properties = new byte[5];
            mstreamIn.Seek(0, SeekOrigin.Begin);
            if (mstreamIn.Read(properties, 0, 5) != 5)
                throw (new Exception("input .lzma is too short"));

            MemoryStream mstreamOut = new MemoryStream();
            long outSize = 0;
            // Rebuilds the eight-byte little-endian length: byte i is shifted left by 8*i and
            // OR-ed in. If the data ends early, an exception is thrown.
            for (int i = 0; i < 8; i++)
            {
                int v = mstreamIn.ReadByte();
                if (v < 0)
                    throw (new Exception("Can't read size."));
                outSize |= ((long) (byte) v) << (8 * i);
            }

            decoder.SetDecoderProperties(properties);

            // Everything after the 13 header bytes counts as compressed payload. For a 113-byte
            // input, that is 100 bytes.
            long compressedSize = mstreamIn.Length - mstreamIn.Position;
            // The decoder uses outSize to know when to stop, since the encoder wrote no end
            // marker.
            decoder.Code(mstreamIn, mstreamOut, compressedSize, outSize, null);

            return mstreamOut.ToArray();

        }

        /// <summary>
		/// Decompresses objects from a previously System.IO.Compression.DeflateStream compressed byte array.
		/// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataSet DecompressDataSet(byte[] compressedDataSet)
        {
            DataSet dsOut = new DataSet();
            using (MemoryStream ms = new MemoryStream(compressedDataSet))
            {
                ms.Seek(0, SeekOrigin.Begin);
                using (DeflateStream cs = new DeflateStream(ms, CompressionMode.Decompress, true))
                {
                    byte[] btArr = ReadFullStream(cs);
                    cs.Flush();
                    cs.Close();
                    MemoryStream newms = new MemoryStream(btArr);
                    newms.Seek(0, SeekOrigin.Begin);
                    dsOut.RemotingFormat = SerializationFormat.Binary;
                    BinaryFormatter bf = new BinaryFormatter { Binder = new FLibSerialization.TypeBinder(typeof(DataSet)) };
                    // The DataSet created above is replaced by the deserialized instance, which is
                    // what the method returns.
                    dsOut = (DataSet) bf.Deserialize(newms, null);
                }
            }

            return dsOut;
        }

        /// <summary>
		/// Decompresses objects from a previously SevenZip.Compression.LZMA.Encoder compressed byte array.
		/// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataSet DecompressDataSet7zip(byte[] compressedDataSet)
        {
            // The input must have been produced by CompressDataSet7zip, or at least follow the
            // Compress7zip layout around a binary-formatted DataSet.
            byte[] decompressedBytes = Decompress7zip(compressedDataSet);
            MemoryStream ms = new MemoryStream(decompressedBytes);
            ms.Seek(0, SeekOrigin.Begin);
            DataSet dsOut = new DataSet();
            dsOut.RemotingFormat = SerializationFormat.Binary;
            BinaryFormatter bf = new BinaryFormatter { Binder = new FLibSerialization.TypeBinder(typeof(DataSet)) };
            return (DataSet) bf.Deserialize(ms, null);
        }

        /// <summary>
        /// Reads a System.IO.Stream stream as a byte array.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static byte[] ReadFullStream(Stream stream)
        {
            // Reads in 4,096-byte chunks. For example, a 10,000-byte stream arrives as 4,096 +
            // 4,096 + 1,808, and the next read returns 0 and ends the loop.
            byte[] targ = new byte[4096];
            int BytesRead;
            byte[] result;
            using (MemoryStream ms = new MemoryStream())
            {
                while (true)
                {
                    BytesRead = stream.Read(targ, 0, targ.Length);
                    // A read of zero marks the end of the stream. An empty stream therefore yields
                    // an empty array.
                    if (BytesRead <= 0)
                    {
                        result = ms.ToArray();
                        break;
                    }
                    else
                    {
                        ms.Write(targ, 0, BytesRead);
                    }
                }
                return result;
            }
        }
    }
}
