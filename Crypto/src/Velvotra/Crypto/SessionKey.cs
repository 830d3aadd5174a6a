/*
 * Holds a native session key handle, its provider and its IV. CryptoProStream writes the IV into
 * its header and passes it back in when rebuilding a key.
 */
using System.Security;
using System.Security.Cryptography;

#pragma warning disable 0162

namespace Velvotra.Crypto
{
    // - class SessionKey - begin
	public sealed	partial	class	SessionKey
	{

        public byte[] IV
        {
            get
            {
                // Returns the stored array itself, not a copy.
                return _IV;
            }

        }

        internal uint get_Handle()
        {
            return handle;
        }


        private uint handle;
        private CryptoPro _provider;
        private byte[] _IV;
    }
    // - class SessionKey - end
}

#pragma warning restore 0162
