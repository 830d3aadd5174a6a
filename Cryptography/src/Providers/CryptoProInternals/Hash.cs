/*
 * Wraps a CryptoAPI hash object made on a provider context. The caller creates it for one of three
 * provider types, feeds data through HashData, and then reads the value, signs it, or checks a
 * signature against a certificate's public key. CryptoAPI finalizes a hash once its value is read
 * or it is signed, so all data must be fed in first. Dispose releases the handle.
 */
using Velvotra.Cryptography.Exceptions;
using System;
using System.Security.Cryptography.X509Certificates;

namespace Velvotra.Cryptography.Providers.CryptoProInternals
{
    internal class Hash : IDisposable
    {
        private ProviderContext _providerContext;
        private IntPtr _hashHandle = IntPtr.Zero;

        public Hash(ProviderContext providerContext, GostProvType type)
        {
            _providerContext = providerContext;

            CryptoAPI.AlgorithmId algId = CryptoAPI.AlgorithmId.ALG_CLASS_ANY;

            // Each supported provider type has its own hash algorithm. Any other value throws
            // before any handle is created.
            switch (type)
            {
                case GostProvType.PROV_GOST_2012_512:
                    algId = CryptoAPI.AlgorithmId.CALG_GR3411_2012_512;
                    break;
                case GostProvType.PROV_GOST_2012_256:
                    algId = CryptoAPI.AlgorithmId.CALG_GR3411_2012_256;
                    break;
                case GostProvType.PROV_GOST_2001_DH:
                    algId = CryptoAPI.AlgorithmId.CALG_GR3411;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }

            if (!CryptoAPI.CryptCreateHash(providerContext.Handle, algId, IntPtr.Zero, 0, out IntPtr hashHandle))
            {
                throw new CryptoAPIException("CryptCreateHash", System.Runtime.InteropServices.Marshal.GetLastWin32Error());
            }

            _hashHandle = hashHandle;
        }

        public IntPtr Handle
        {
            get { return _hashHandle; }
        }

        /// <summary>
        /// Hashes the first length bytes of data. Calls add up, so a large input can be fed in
        /// pieces.
        /// </summary>
        public void HashData(byte[] data, int length)
        {
            if (length > data.Length)
            {
                throw new ArgumentOutOfRangeException("length", "Argument must not exceed data array length.");
            }

            if (!CryptoAPI.CryptHashData(_hashHandle, data, (uint)length, 0))
            {
                throw new CryptoAPIException("CryptHashData", System.Runtime.InteropServices.Marshal.GetLastWin32Error());
            }
        }

        public void HashData(byte[] data)
        {
            this.HashData(data, data.Length);
        }

        public byte[] GetValue()
        {
            // Two-step size query: the first call passes a null buffer and gets back the needed
            // length, and the second call fills a buffer of that size.
            uint length = 0;

            if (!CryptoAPI.CryptGetHashParam(_hashHandle, CryptoAPI.HashParameters.HP_HASHVAL, null, ref length, 0))
            {
                throw new CryptoAPIException("CryptGetHashParam", System.Runtime.InteropServices.Marshal.GetLastWin32Error());
            }

            byte[] hash = new byte[length];

            if (!CryptoAPI.CryptGetHashParam(_hashHandle, CryptoAPI.HashParameters.HP_HASHVAL, hash, ref length, 0))
            {
                throw new CryptoAPIException("CryptGetHashParam", System.Runtime.InteropServices.Marshal.GetLastWin32Error());
            }

            return hash;
        }

        /// <summary>
        /// Signs the hash with the private key stored under keySpecification in the context's
        /// container. It uses the same two-step pattern as GetValue: first a size query, then the
        /// real call.
        /// </summary>
        public byte[] EvaluateSignature(CryptoAPI.KeySpecification keySpecification)
        {
            uint length = 0;
            if (!CryptoAPI.CryptSignHash(_hashHandle, keySpecification, IntPtr.Zero, 0, null, ref length))
            {
                throw new CryptoAPIException("CryptSignHash", System.Runtime.InteropServices.Marshal.GetLastWin32Error());
            }

            byte[] signature = new byte[length];
            if (!CryptoAPI.CryptSignHash(_hashHandle, keySpecification, IntPtr.Zero, 0, signature, ref length))
            {
                throw new CryptoAPIException("CryptSignHash", System.Runtime.InteropServices.Marshal.GetLastWin32Error());
            }

            return signature;
        }

        /// <summary>
        /// Imports the certificate's public key for the given provider type, and the using block
        /// destroys that key when done. A signature that does not match returns false. Any other
        /// API failure throws, so false always means a signature mismatch.
        /// </summary>
        public bool VerifySignature(byte[] signature, X509Certificate2 certificate, GostProvType type)
        {
            using (UserKey key = UserKey.ImportPublicKey(_providerContext, certificate, type))
            {
                if (!CryptoAPI.CryptVerifySignature(_hashHandle, signature, (uint)signature.Length, key.Handle, IntPtr.Zero, 0))
                {
                    int lastError = System.Runtime.InteropServices.Marshal.GetLastWin32Error();
                    if (lastError == (int)CryptoAPI.WinErrors.NTE_BAD_SIGNATURE)
                    {
                        return false;
                    }

                    throw new CryptoAPIException("CryptVerifySignature", lastError);
                }

                return true;
            }
        }

        /// <summary>
        /// Zeroing the handle means a second Dispose call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (_hashHandle != IntPtr.Zero)
            {
                CryptoAPI.CryptDestroyHash(_hashHandle);
                _hashHandle = IntPtr.Zero;
            }
        }
    }
}
