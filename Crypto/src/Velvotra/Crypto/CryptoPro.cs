namespace Velvotra.Crypto
{
    // - class CryptoPro (context of a container) - begin

    public sealed partial class CryptoPro
    {
        // PROV_GOST_2001_DH
        private const uint ProviderType = 75;
        private const uint CRYPT_VERIFYCONTEXT = 0xF0000000;
        private const uint CRYPT_SILENT = 0x40;
        private const uint AT_KEYEXCHANGE = 1;
        private const uint KP_CERTIFICATE = 26;
        private const uint PP_SELECT_CONTAINER = 110;
        // X509_ASN_ENCODING | PKCS_7_ASN_ENCODING
        private const uint Encoding = 65537;

        /// <summary>
        /// Opens the key container (with its certificate); without a container name the context
        /// only verifies signatures.
        /// </summary>
        unsafe public CryptoPro(string container, bool silent)
        {
            uint flags = silent ? CRYPT_SILENT : 0;
            if (container == null)
                flags |= CRYPT_VERIFYCONTEXT;

            uint provider;
            fixed (char* name = container)
            {
                if (Module1.CryptAcquireContextW(&provider, name, null, ProviderType, flags) == 0)
                    Module1.ThrowStdException();
            }
            hProvider = provider;

            if (container == null)
                return;

            uint userKey;
            if (Module1.CryptGetUserKey(hProvider, AT_KEYEXCHANGE, &userKey) == 0)
                Module1.ThrowStdException();
            hUserKey = userKey;

            uint length = 0;
            if (Module1.CryptGetKeyParam(hUserKey, KP_CERTIFICATE, null, &length, 0) == 0)
                Module1.ThrowStdException();
            byte[] encoded = new byte[length];
            fixed (byte* p = encoded)
            {
                if (Module1.CryptGetKeyParam(hUserKey, KP_CERTIFICATE, p, &length, 0) == 0)
                    Module1.ThrowStdException();
                _CERT_CONTEXT* context = Module1.CertCreateCertificateContext(Encoding, p, length);
                if (context == null)
                    Module1.ThrowStdException();
                _localCert = new Certificate(hProvider, context);
            }
        }

        /// <summary>
        /// Shows the provider's container dialog; null when the user cancels it.
        /// </summary>
        unsafe public static string SelectContainer()
        {
            uint provider;
            if (Module1.CryptAcquireContextW(&provider, null, null, ProviderType, CRYPT_VERIFYCONTEXT) == 0)
                Module1.ThrowStdException();
            try
            {
                sbyte* name = stackalloc sbyte[512];
                uint length = 512;
                if (Module1.CryptGetProvParam(provider, PP_SELECT_CONTAINER, (byte*)name, &length, 0) == 0)
                {
                    // SCARD_W_CANCELLED_BY_USER
                    if (Module1.GetLastError() == 0x8010006E)
                        return null;
                    Module1.ThrowStdException();
                }
                return new string(name);
            }
            finally
            {
                Module1.CryptReleaseContext(provider, 0);
            }
        }

        /// <summary>
        /// Detached PKCS#7 signature of the data with the local certificate (hash GOST R 34.11-94).
        /// </summary>
        unsafe public byte[] SignMessage(byte[] data)
        {
            byte[] hashOid = System.Text.Encoding.ASCII.GetBytes("1.2.643.2.2.9\0");
            _CERT_CONTEXT* certificate = _localCert._handle;

            _CRYPT_SIGN_MESSAGE_PARA para = new _CRYPT_SIGN_MESSAGE_PARA();
            para.cbSize = (uint)sizeof(_CRYPT_SIGN_MESSAGE_PARA);
            para.dwMsgEncodingType = Encoding;
            para.pSigningCert = certificate;
            para.cMsgCert = 1;
            para.rgpMsgCert = &certificate;

            fixed (byte* oid = hashOid)
            fixed (byte* p = data)
            {
                para.HashAlgorithm.pszObjId = (sbyte*)oid;
                byte* toSign = p;
                uint toSignLength = (uint)data.Length;
                uint length = 0;
                if (Module1.CryptSignMessage(&para, 1, 1, &toSign, &toSignLength, null, &length) == 0)
                    Module1.ThrowStdException();

                byte[] signature = new byte[length];
                fixed (byte* s = signature)
                {
                    if (Module1.CryptSignMessage(&para, 1, 1, &toSign, &toSignLength, s, &length) == 0)
                        Module1.ThrowStdException();
                }
                System.Array.Resize(ref signature, (int)length);
                return signature;
            }
        }
    }

    // - class CryptoPro (context of a container) - end
}
