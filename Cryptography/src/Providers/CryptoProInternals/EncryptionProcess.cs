/*
 * Encrypts data one chunk at a time with a key that has already been imported. Callers set final
 * to true only on the last chunk, which is where the API adds padding.
 */
using Velvotra.Cryptography.Exceptions;
using System;

namespace Velvotra.Cryptography.Providers.CryptoProInternals
{
    internal class EncryptionProcess
    {
        /// <summary>
        /// Spare room in the buffer for the padding that the final call can add to the output.
        /// </summary>
        private const int _BUFFER_PADDING = 8;

        private UserKey _encryptionKey;

        public EncryptionProcess(UserKey encryptionKey)
        {
            _encryptionKey = encryptionKey;
        }

        public byte[] EncryptChunk(byte[] chunk, bool final)
        {
            // For example, a 100-byte chunk gets a 108-byte buffer. The API is told 100 bytes are
            // data and 108 bytes is the capacity.
            byte[] buffer = new byte[chunk.Length + _BUFFER_PADDING];
            uint length = (uint)chunk.Length;

            Array.Copy(chunk, buffer, chunk.Length);
            if (!CryptoAPI.CryptEncrypt(_encryptionKey.Handle, IntPtr.Zero, final, 0, buffer, ref length, (uint)buffer.Length))
            {
                throw new CryptoAPIException("CryptEncrypt", System.Runtime.InteropServices.Marshal.GetLastWin32Error());
            }

            // After the call, length holds the size of the ciphertext. The buffer is cut down to
            // that size.
            Array.Resize(ref buffer, (int)length);
            return buffer;
        }
    }
}
