/*
 * Holds a native handle that Dispose resets to zero. The only constructor is private.
 */
using System;

namespace Velvotra.Cryptography.Providers.CryptoProInternals
{
    internal class Message : IDisposable
    {
        private IntPtr _handle = IntPtr.Zero;

        private Message()
        {
        }

        public void Dispose()
        {
            if (_handle != IntPtr.Zero)
            {
                _handle = IntPtr.Zero;
            }
        }
    }
}
