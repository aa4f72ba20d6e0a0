/*
 * Round-trip tests for the FuncLib serialization, copy, compression, string encryption and
 * access-token helpers, built around one small serializable Site object and a 500-row DataSet.
 * NewSite and NewDataSet build fresh inputs on every call, so no test sees another test's changes.
 * AssertSite and AssertDataSet check the values those builders set after each way back. Besides
 * the normal round trips, the tests pin how each helper reacts to null, to a payload of the wrong
 * type and to input it did not produce itself.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using Xunit;

namespace FuncLib.Tests
{
    /// <summary>
    /// Marks Site for the runtime's binary serializer; the tests contrast it with XmlDocument,
    /// which ObjectCopier.Clone refuses with ArgumentException.
    /// </summary>
    [Serializable]
    public class Site
    {
        public string Code { get; set; }
        public int Version { get; set; }
        public List<string> Servers { get; set; } = new List<string>();
    }

    public class SerializationTests
    {
        /// <summary>
        /// The collection initializer calls Add on the list the property initializer already
        /// created, so Servers holds exactly the two names AssertSite expects.
        /// </summary>
        private static Site NewSite() => new Site { Code = "P01", Version = 5, Servers = { "sccm01", "sccm02" } };

        private static void AssertSite(object value)
        {
            var site = Assert.IsType<Site>(value);
            Assert.Equal("P01", site.Code);
            Assert.Equal(5, site.Version);
            Assert.Equal(new[] { "sccm01", "sccm02" }, site.Servers);
        }

        private static DataSet NewDataSet()
        {
            var dataSet = new DataSet("Sites");
            DataTable table = dataSet.Tables.Add("Site");
            table.Columns.Add("Code");
            table.Columns.Add("Version", typeof(int));
            // 500 rows make the data large and repetitive enough for the size check in the deflate
            // test; the last row is P499 with Version 499.
            for (int i = 0; i < 500; i++)
                table.Rows.Add("P" + i, i);
            return dataSet;
        }

        private static void AssertDataSet(DataSet dataSet)
        {
            DataTable table = dataSet.Tables["Site"];
            Assert.Equal(500, table.Rows.Count);
            Assert.Equal("P499", table.Rows[499]["Code"]);
            Assert.Equal(typeof(int), table.Columns["Version"].DataType);
        }

        [Fact]
        public void ObjectsGoToXmlAndBinaryAndBack()
        {
            XmlDocument xml = FLibSerialization.Serialize(NewSite());
            // XPath positions count from 1, so string[2] is the second server; the root takes the
            // class name and each list item becomes a string element.
            Assert.Equal("sccm02", xml.SelectSingleNode("/Site/Servers/string[2]").InnerText);
            AssertSite(FLibSerialization.Deserialize(xml, typeof(Site)));

            string text = FLibSerialization.SerializeToString(NewSite());
            // SerializeToString is expected to return the XML on a single line.
            Assert.DoesNotContain("\n", text);
            AssertSite(FLibSerialization.DeserializeFromString(text, typeof(Site)));
            // Text of a Site read as a DataSet gives null rather than an exception, unlike the
            // binary path below.
            Assert.Null(FLibSerialization.DeserializeFromString(text, typeof(DataSet)));

            // A DOCTYPE that declares an entity is expected to be rejected with XmlException
            // instead of having &code; expanded.
            Assert.Throws<XmlException>(() => FLibSerialization.DeserializeFromString("<!DOCTYPE Site [<!ENTITY code \"P01\">]><Site><Code>&code;</Code></Site>", typeof(Site)));

            byte[] bytes = FLibSerialization.SerializeBinary(NewSite());
            AssertSite(FLibSerialization.DeserializeBinary(bytes, typeof(Site)));
            Assert.Throws<SerializationException>(() => FLibSerialization.DeserializeBinary(bytes, typeof(DataSet)));
        }

        [Fact]
        public void NullIsNotSerialized()
        {
            Assert.Null(FLibSerialization.Serialize(null));
            Assert.Equal(string.Empty, FLibSerialization.SerializeToString(null));
            Assert.Null(FLibCompression.Compress(null));
        }

        [Fact]
        public void ObjectCopierMakesADeepCopy()
        {
            Site site = NewSite();
            Site copy = ObjectCopier.Clone(site);
            copy.Servers.Add("sccm03");

            AssertSite(site);
            Assert.Equal(3, copy.Servers.Count);
            Assert.Null(ObjectCopier.Clone<Site>(null));
            Assert.Throws<ArgumentException>(() => ObjectCopier.Clone(new XmlDocument()));
        }

        [Fact]
        public void ObjectsAndDataSetsAreDeflatedAndInflated()
        {
            AssertSite(FLibCompression.Decompress(FLibCompression.Compress(NewSite()), typeof(Site)));

            byte[] compressed = FLibCompression.CompressDataSet(NewDataSet());
            // Compressing must at least halve the binary form of the same 500 rows.
            Assert.True(compressed.Length < FLibSerialization.SerializeBinary(NewDataSet()).Length / 2);
            AssertDataSet(FLibCompression.DecompressDataSet(compressed));

            var deflated = new MemoryStream();
            byte[] site = FLibSerialization.SerializeBinary(NewSite());
            // Disposing the DeflateStream writes its last block; MemoryStream.ToArray still works
            // after the underlying stream is closed.
            using (var deflate = new DeflateStream(deflated, CompressionMode.Compress))
                deflate.Write(site, 0, site.Length);
            // Plain deflate output of a binary Site is refused by both decompressors with
            // SerializationException, so they do not accept just any deflated binary payload.
            Assert.Throws<SerializationException>(() => FLibCompression.Decompress(deflated.ToArray(), typeof(Site)));
            Assert.Throws<SerializationException>(() => FLibCompression.DecompressDataSet(deflated.ToArray()));
        }

        [Fact]
        public void BytesAndDataSetsAreLzmaCompressed()
        {
            byte[] bytes = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("FuncLib LZMA ", 1000)));
            byte[] compressed = FLibCompression.Compress7zip(bytes);

            // The test pins the layout of the result: a fixed first byte, then the uncompressed
            // length as an Int64 starting at offset 5, here 13 characters times 1000, that is
            // 13000 bytes.
            Assert.Equal(0x5D, compressed[0]);
            Assert.Equal(bytes.Length, BitConverter.ToInt64(compressed, 5));
            // 13000 repetitive bytes must shrink below 200.
            Assert.True(compressed.Length < 200);
            Assert.Equal(bytes, FLibCompression.Decompress7zip(compressed));
            // Three zero bytes cannot hold the length read at offset 5; Assert.Throws matches the
            // exact type, so a plain Exception is expected, not a subclass.
            Assert.Throws<Exception>(() => FLibCompression.Decompress7zip(new byte[3]));

            AssertDataSet(FLibCompression.DecompressDataSet7zip(FLibCompression.CompressDataSet7zip(NewDataSet())));
            // Valid output of Compress7zip whose payload is a Site, not a DataSet, ends in
            // SerializationException.
            Assert.Throws<SerializationException>(() => FLibCompression.DecompressDataSet7zip(FLibCompression.Compress7zip(FLibSerialization.SerializeBinary(NewSite()))));
        }

        [Fact]
        public void StringsAreEncryptedAndDecrypted()
        {
            string text = string.Concat(Enumerable.Repeat("Geheimnis – ünïcode ", 50));
            using (var transformer = new FLibStringTransformer())
            {
                string first = transformer.Encrypt(text), second = transformer.Encrypt("short");

                // Encrypt returns Base64; reading the decoded bytes as UTF-16 must not reveal the
                // plaintext.
                Assert.DoesNotContain("Geheimnis", Encoding.Unicode.GetString(Convert.FromBase64String(first)));
                Assert.Equal(text, transformer.Decrypt(first));
                // A separate transformer decrypts the text, so the test depends on encryption not
                // being tied to one instance.
                Assert.Equal("short", new FLibStringTransformer().Decrypt(second));
                // Disposed explicitly so that the next call can be checked; the using block then
                // disposes a second time, which must not throw.
                transformer.Dispose();
                Assert.Throws<ObjectDisposedException>(() => transformer.Encrypt(text));
            }
        }

        [Fact]
        public void AccessTokensExpire()
        {
            string token = FLibDateTimeAccessToken.Get();

            Assert.True(FLibDateTimeAccessToken.IsValid(token));
            // A negative second argument makes even a token that was just issued count as invalid.
            Assert.False(FLibDateTimeAccessToken.IsValid(token, -5));
            Assert.False(FLibDateTimeAccessToken.IsValid("not a token"));
        }
    }
}
