/*
 * Encrypts strings to Base64 text and decrypts them back with Rijndael in CBC mode with PKCS7
 * padding, using a key and IV fixed in the constructor. The constructor builds an encrypting and a
 * decrypting transform once. Encrypt and Decrypt reuse them on every call until Dispose releases
 * them, after which both methods throw ObjectDisposedException. Text is turned into UTF-16 bytes
 * (Encoding.Unicode) on both paths, so ciphertext made here decrypts correctly only with the same
 * encoding, key, IV, mode and padding. The byte arrays on both paths are also written to debug
 * output through DebugHelper.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace FuncLib
{
    public sealed class FLibStringTransformer: IDisposable
    {
        /// <summary>
        /// Created once in the constructor and shared by every Decrypt call; it is released only in
        /// Dispose.
        /// </summary>
        readonly ICryptoTransform m_decryptingTransform;

        readonly ICryptoTransform m_encryptingTransform;

        /// <summary>
        /// Stops Dispose from releasing the transforms twice, and makes Encrypt and Decrypt refuse
        /// to work afterwards.
        /// </summary>
        bool disposed;

        /// <summary>
        /// Constructor
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FLibStringTransformer()
        {
            // ******************************************************************************
            // * NOTES:
            // * Change EncryptionKey and EncryptionVector for your environment !!!
            // ******************************************************************************
            byte[] encryptionKey = Encoding.ASCII.GetBytes("PLACEHOLDER_KEY_0123456789ABCDEF");
            byte[] encryptionVector = Encoding.ASCII.GetBytes("PLACEHOLDER_IV__");
            // The algorithm object only configures and produces the two transforms. The using
            // block disposes it, while the transforms kept in the fields carry on with the key,
            // IV, mode and padding set here.
            using (var SymmetricAlgorithm = new RijndaelManaged())
            {
                SymmetricAlgorithm.Mode = CipherMode.CBC;
                SymmetricAlgorithm.Padding = PaddingMode.PKCS7;
                // The key and IV lengths must be sizes Rijndael accepts, or these setters throw
                // CryptographicException and no instance is created.
                SymmetricAlgorithm.Key = encryptionKey;
                SymmetricAlgorithm.IV  = encryptionVector;
                m_encryptingTransform  = SymmetricAlgorithm.CreateEncryptor();
                m_decryptingTransform  = SymmetricAlgorithm.CreateDecryptor();
            }
        }

        /// <summary>
        ///  Free allocated resources
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            if (!disposed)
            {
                m_encryptingTransform.Dispose();
                m_decryptingTransform.Dispose();
                disposed = true;
            }
        }

        /// <summary>
        /// Encrypt string
        /// </summary>
        /// <param name="plainText">The plaintext to encrypt.</param>
        /// <exception cref="CryptographicException">When encryption fails.</exception>
        /// <returns>The encrypted string</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string Encrypt(string plainText)
        {
            if (disposed)
                throw new ObjectDisposedException(ToString(), "Invalid operation after disposing.");
            // The capacity is only an initial size; the stream grows as ciphertext is written.
            using (var memoryStream = new MemoryStream(plainText.Length))
                using (var cryptoStream = new CryptoStream(memoryStream, m_encryptingTransform, CryptoStreamMode.Write))
                {
                    // UTF-16 gives two bytes per char: "Hi" becomes 4 bytes, which PKCS7 pads to
                    // one 16-byte block, so the Base64 result is 24 characters.
                    var plainBytes = Encoding.Unicode.GetBytes(plainText);
                    DebugHelper.PrintByteArray(plainBytes);
                    cryptoStream.Write(plainBytes, 0, plainBytes.Length);
                    // Writes the final padded block; without it the last block stays inside the
                    // CryptoStream and ToArray returns truncated ciphertext.
                    cryptoStream.FlushFinalBlock();
                    DebugHelper.PrintByteArray(memoryStream.ToArray());
                    return Convert.ToBase64String(memoryStream.ToArray()).Replace("\0", "");
                }
        }

        /// <summary>
        /// Decrypts string
        /// </summary>
        /// <param name="cipherText">The encrypted text</param>
        /// <exception cref="CryptographicException">When decryption fails.</exception>
        /// <returns>The decrypted string</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string Decrypt(string cipherText)
        {
            if (disposed)
                throw new ObjectDisposedException(ToString(), "Invalid operation after disposing.");
            using (var memoryStream = new MemoryStream(Convert.FromBase64String(cipherText)))
            {
                // The buffer is sized by the Base64 text length, which is larger than the decoded
                // ciphertext and therefore than the plaintext; the unused tail stays zero.
                var plainBytes = new byte[cipherText.Length];
                using (var cryptoStream = new CryptoStream(memoryStream, m_decryptingTransform, CryptoStreamMode.Read))
                {
                    DebugHelper.PrintByteArray(Convert.FromBase64String(cipherText));
                    // Asks for as many bytes as the ciphertext holds; the decrypted output is
                    // shorter because padding is removed, e.g. 16 ciphertext bytes yield 4 bytes
                    // for "Hi".
                    cryptoStream.Read(plainBytes, 0, (int)memoryStream.Length);
                    DebugHelper.PrintByteArray(plainBytes);
                    // Strips the zero bytes left in the oversized buffer: the 24-byte buffer for
                    // "Hi" decodes to "Hi" plus ten '\0' characters. Any '\0' that was in the
                    // original plaintext is removed as well.
                    return Encoding.Unicode.GetString(plainBytes).Replace("\0", "");
                }
            }
        }
    }
}
