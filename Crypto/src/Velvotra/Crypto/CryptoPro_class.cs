/*
 * Holds the native provider and user-key handles behind CryptoPro and releases both in Dispose.
 * Also defines the Hash wrapper and CryptoProException, which carries a numeric code alongside its
 * message.
 */
using System;

using System.Resources;

#pragma warning disable 0162

namespace Velvotra.Crypto
{
    // - class CryptoPro - begin

	public sealed	partial	class	CryptoPro : IDisposable
	{
		/// <summary>
		/// Destroys the user key before releasing the provider context it belongs to; a handle of
		/// zero is treated as not held and skipped.
		/// </summary>
		public	void Dispose()
		{
			if (hUserKey != 0)
			{
                Module1.CryptDestroyKey(hUserKey);
			}
			
			if (hProvider != 0)
			{
                Module1.CryptReleaseContext(hProvider, 0);
                
			}
		}

        /// <summary>
        /// Each call returns a new Hash bound to this provider.
        /// </summary>
        public Hash CreateHash()
        {
            return new Hash(this);
        }

        public Certificate LocalCertificate
        {
			get 
			{
			    return _localCert; 
			}
        }

        internal uint get_Handle()
        {
		    return hProvider; 
        }

        private uint hProvider;
        internal uint hUserKey;
        private Certificate _localCert; 
    }
    // - class CryptoPro - end

    // - class Hash - begin

	public sealed	partial	class	Hash
	{
        internal uint Handle
        {
            get
            {
                return	handle;
            }
        }


        private uint handle;
        private CryptoPro _provider;
    }
    // - class Hash - end


    // - class CryptoProException - begin

	public class	CryptoProException : System.Exception
	{
		/// <summary>
		/// The code is stored next to the message; CryptoProStream raises this exception with code
		/// 0.
		/// </summary>
		public	CryptoProException(int code, string message) : base(message)
		{
			this.code = code;
		}

		public	int	Code
		{
			get {
				return	code;
			}
		}
		
		private int				code;
    }
    // - class CryptoProException - end

}

#pragma warning restore 0162
