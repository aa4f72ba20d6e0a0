// Stand-in for the LZMA SDK (SevenZip namespace): the coder property ids, the progress interface and the LZMA
// Encoder / Decoder as FuncLib's FLibCompression calls them. The LZMA coding is handed to the package SharpCompress
// (its LzmaStream); the output is a plain LZMA stream: 5 property bytes, then the coded data.

#region using directives

using System;
using System.IO;
using SharpCompress.Compressors.LZMA;

#endregion

namespace SevenZip
{
    /// <summary>
    /// Ids of the coder properties given to SetCoderProperties.
    /// </summary>
    public enum CoderPropID
    {
        DictionarySize,
        PosStateBits,
        LitContextBits,
        LitPosBits,
        Algorithm,
        NumFastBytes,
        MatchFinder,
        EndMarker
    }

    /// <summary>
    /// Told how far a coder has got; a size not known is -1.
    /// </summary>
    public interface ICodeProgress
    {
        void SetProgress(long inSize, long outSize);
    }
}

namespace SevenZip.Compression.LZMA
{
    /// <summary>
    /// LZMA encoder.
    /// </summary>
    public class Encoder
    {
        private int m_DictionarySize = 1 << 22;
        private int m_NumFastBytes = 32;
        private bool m_EndMarker;
        private LzmaStream m_LzmaStream;
        private Stream m_OutStream;

        /// <summary>
        /// Takes the dictionary size, the number of fast bytes and the end marker. SharpCompress codes with
        /// PosStateBits 2, LitContextBits 3, LitPosBits 0, Algorithm 2 and MatchFinder "bt4" (the values FuncLib gives);
        /// the property bytes written always tell the values really used.
        /// </summary>
        public void SetCoderProperties(CoderPropID[] propIDs, object[] properties)
        {
            for (int i = 0; i < propIDs.Length; i++)
            {
                if (propIDs[i] == CoderPropID.DictionarySize)
                    m_DictionarySize = (int) properties[i];
                else if (propIDs[i] == CoderPropID.NumFastBytes)
                    m_NumFastBytes = (int) properties[i];
                else if (propIDs[i] == CoderPropID.EndMarker)
                    m_EndMarker = (bool) properties[i];
            }
        }

        /// <summary>
        /// Writes the 5 property bytes (lc/lp/pb byte, dictionary size) to outStream.
        /// </summary>
        public void WriteCoderProperties(Stream outStream)
        {
            Open(outStream);
            outStream.Write(m_LzmaStream.Properties, 0, m_LzmaStream.Properties.Length);
        }

        /// <summary>
        /// Codes inSize bytes (-1: all) of inStream to outStream.
        /// </summary>
        public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
        {
            if (m_LzmaStream == null || m_OutStream != outStream)
                Open(outStream);
            byte[] buffer = new byte[1 << 16];
            long done = 0;
            int read;
            while ((read = inStream.Read(buffer, 0, inSize < 0 ? buffer.Length : (int) Math.Min(buffer.Length, inSize - done))) > 0)
            {
                m_LzmaStream.Write(buffer, 0, read);
                done += read;
                progress?.SetProgress(done, -1);
            }
            m_LzmaStream.Dispose();
            m_LzmaStream = null;
        }

        private void Open(Stream outStream)
        {
            m_LzmaStream = new LzmaStream(new LzmaEncoderProperties(m_EndMarker, m_DictionarySize, m_NumFastBytes), false, outStream);
            m_OutStream = outStream;
        }
    }

    /// <summary>
    /// LZMA decoder.
    /// </summary>
    public class Decoder
    {
        private byte[] m_Properties;

        /// <summary>
        /// Takes the 5 property bytes the encoder wrote.
        /// </summary>
        public void SetDecoderProperties(byte[] properties)
        {
            m_Properties = properties;
        }

        /// <summary>
        /// Decodes inSize bytes of inStream to outSize bytes (-1: up to the end marker) in outStream.
        /// </summary>
        public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
        {
            // SharpCompress reports a data error for an empty stream: there is nothing to decode
            if (outSize == 0)
                return;
            // not disposed: that would close inStream, which belongs to the caller
            var lzmaStream = new LzmaStream(m_Properties, inStream, inSize, outSize);
            byte[] buffer = new byte[1 << 16];
            long done = 0;
            int read;
            while ((read = lzmaStream.Read(buffer, 0, buffer.Length)) > 0)
            {
                outStream.Write(buffer, 0, read);
                done += read;
                progress?.SetProgress(-1, done);
            }
        }
    }
}
