/*
 * Wraps a native hash object bound to a provider. The constructor creates the object. HashData
 * feeds bytes into it. GetSignature signs the accumulated digest, and VerifySignature checks a
 * signature against it. Every native call that returns zero, except the final verification, is
 * passed to Module1.ThrowStdException. The provider is kept so that VerifySignature can import the
 * certificate's key into the same context.
 */
namespace Velvotra.Crypto
{
    // - class Hash (CryptoAPI calls) - begin

    public sealed partial class Hash
    {
        // CALG_GR3411
        private const uint HashAlgorithm = 0x801e;
        // AT_KEYEXCHANGE
        private const uint KeySpec = 1;

        unsafe internal Hash(CryptoPro provider)
        {
            uint h;
            _provider = provider;
            if (Module1.CryptCreateHash(provider.get_Handle(), HashAlgorithm, 0, 0, &h) == 0)
                Module1.ThrowStdException();
            handle = h;
        }

        unsafe public void HashData(byte[] data, int offset, int count)
        {
            fixed (byte* p = data)
            {
                if (Module1.CryptHashData(handle, p + offset, (uint)count, 0) == 0)
                    Module1.ThrowStdException();
            }
        }

        /// <summary>
        /// Signs the hash with the exchange key of the provider's container.
        /// </summary>
        unsafe public byte[] GetSignature()
        {
            uint length = 0;
            // The first call passes a null buffer and only reports the required size in length.
            // The second call fills an array of that size.
            if (Module1.CryptSignHashW(handle, KeySpec, null, 0, null, &length) == 0)
                Module1.ThrowStdException();

            byte[] signature = new byte[length];
            fixed (byte* p = signature)
            {
                if (Module1.CryptSignHashW(handle, KeySpec, null, 0, p, &length) == 0)
                    Module1.ThrowStdException();
            }
            return signature;
        }

        /// <summary>
        /// Checks the signature of the hash with the public key of the certificate.
        /// </summary>
        unsafe public bool VerifySignature(Certificate certificate, byte[] signature)
        {
            uint key;
            if (Module1.CryptImportPublicKeyInfoEx(_provider.get_Handle(), 65537, &certificate._handle->pCertInfo->SubjectPublicKeyInfo, 0, 0, null, &key) == 0)
                Module1.ThrowStdException();

            int result;
            fixed (byte* p = signature)
            {
                // A failed verification is returned as false rather than thrown, and the imported
                // key is destroyed in either case.
                result = Module1.CryptVerifySignatureW(handle, p, (uint)signature.Length, key, null, 0);
            }
            Module1.CryptDestroyKey(key);
            return result != 0;
        }
    }

    // - class Hash (CryptoAPI calls) - end
}
