/*
 * Decrypts data one chunk at a time with a key that has already been imported. Callers pass final
 * as true only for the last chunk, so the API can check and strip the padding.
 */
using Velvotra.Cryptography.Exceptions;
using System;

namespace Velvotra.Cryptography.Providers.CryptoProInternals
{
    internal class DecryptionProcess
    {
        private UserKey _decryptionKey;

        public DecryptionProcess(UserKey decryptionKey)
        {
            _decryptionKey = decryptionKey;
        }

        public byte[] DecryptChunk(byte[] chunk, bool final)
        {
            // CryptDecrypt works in place, so it is given a copy and the caller's array stays
            // unchanged.
            byte[] data = (byte[])chunk.Clone();
            uint length = (uint)data.Length;

            if (!CryptoAPI.CryptDecrypt(_decryptionKey.Handle, IntPtr.Zero, final, 0, data, ref length))
            {
                throw new CryptoAPIException("CryptDecrypt", System.Runtime.InteropServices.Marshal.GetLastWin32Error());
            }

            // The plaintext can be shorter than the input, for example when padding is removed.
            // Only the first length bytes are kept.
            byte[] decryptedData = new byte[length];
            Array.Copy(data, decryptedData, length);
            return decryptedData;
        }
    }
}
