/*
 * Declares the Windows CryptoAPI entry points from advapi32 and crypt32, plus the structs and
 * constant enums they take, so managed code can drive a cryptographic provider directly. A typical
 * path acquires a provider context, gets, generates or imports a key, creates a hash, feeds it
 * data, then signs, verifies, encrypts or exports, and finally destroys the hash and key and
 * releases the context. Every handle is a raw IntPtr that the caller owns and must free with the
 * matching destroy or release call. Each function returns false on failure, and SetLastError lets
 * Marshal.GetLastWin32Error read the cause, which can be compared against WinErrors.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Velvotra.Cryptography.Providers.CryptoProInternals
{
    internal static class CryptoAPI
    {
        /// <summary>
        /// CharSet.Unicode without ExactSpelling makes the runtime look for the W-suffixed export
        /// first, so this binds to the wide-character variant. With CRYPT_VERIFYCONTEXT,
        /// pszContainer is passed as null because no key container is opened.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "CryptAcquireContext", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool CryptAcquireContext(out IntPtr hProv, string pszContainer, string pszProvider, uint dwProvType, CryptAcquireContextFlags dwFlags);

        /// <summary>
        /// When pfCallerFreeProvOrNCryptKey comes back true, the returned handle belongs to the
        /// caller and must be released. pdwKeySpec reports whether the key is the exchange or the
        /// signature key.
        /// </summary>
        [DllImport("crypt32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool CryptAcquireCertificatePrivateKey(IntPtr pCert, uint dwFlags, IntPtr pvParameters, out IntPtr phCryptProvOrNCryptKey, out uint pdwKeySpec, out bool pfCallerFreeProvOrNCryptKey);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool CryptReleaseContext(IntPtr hProv, int dwFlags);

        /// <summary>
        /// Byte-buffer form of the provider query. Passing a null buffer returns the needed size in
        /// dwDataLen, so callers usually call twice. For enumeration, CRYPT_FIRST starts the walk
        /// and CRYPT_NEXT continues it until the call fails with ERROR_NO_MORE_ITEMS.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool CryptGetProvParam(IntPtr hProv, ProviderParameter dwParam, [In, Out] byte[] pbData, ref uint dwDataLen, CryptGetProvParamFlags dwFlags);

        /// <summary>
        /// String form of the same export. The buffer is marshalled as an ANSI string, so dwDataLen
        /// counts bytes, one per character, including the terminating null. The StringBuilder
        /// capacity must be at least that large.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool CryptGetProvParam(
          IntPtr hProv,
          ProviderParameter dwParam,
          [MarshalAs(UnmanagedType.LPStr)] StringBuilder pbData,
          ref uint dwDataLen,
          CryptGetProvParamFlags dwFlags);

        /// <summary>
        /// hKey is IntPtr.Zero for plain, non-keyed hashes. The returned hash handle must later go
        /// to CryptDestroyHash.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool CryptCreateHash(
          IntPtr hProv,
          CryptoAPI.AlgorithmId algId,
          IntPtr hKey,
          uint dwFlags,
          out IntPtr phHash);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        internal static extern bool CryptDestroyHash(IntPtr hHash);

        /// <summary>
        /// dataLen counts bytes from the start of pbData and may be smaller than the array.
        /// Repeated calls append to the same running hash until its value is read.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        internal static extern bool CryptHashData(
          IntPtr hHash,
          byte[] pbData,
          uint dataLen,
          uint flags);

        /// <summary>
        /// Reading HP_HASHVAL finishes the hash, so CryptHashData cannot extend it afterwards.
        /// HP_HASHSIZE fills a 4-byte DWORD, which lets the caller size the buffer for HP_HASHVAL.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        internal static extern bool CryptGetHashParam(
          IntPtr hHash,
          HashParameters dwParam,
          [Out] byte[] pbData,
          [In, Out] ref uint pdwDataLen,
          uint dwFlags);

        /// <summary>
        /// Signs with the container key selected by dwKeySpec, not with a key handle. sDescription
        /// is a pointer so IntPtr.Zero can be passed. A null pbSignature makes the call report only
        /// the signature length in pdwSigLen.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool CryptSignHash(
          IntPtr hHash,
          KeySpecification dwKeySpec,
          IntPtr sDescription,
          uint dwFlags,
          [Out] byte[] pbSignature,
          [In, Out] ref uint pdwSigLen);

        /// <summary>
        /// The hash must already hold the same data that was signed. A bad signature fails with
        /// NTE_BAD_SIGNATURE, which is listed in WinErrors.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool CryptVerifySignature(
          IntPtr hHash,
          [In] byte[] pbSignature,
          uint dwSigLen,
          IntPtr hPubKey,
          IntPtr sDescription,
          uint dwFlags);

        /// <summary>
        /// pInfo is usually the SubjectPublicKeyInfo read out of a certificate's CERT_INFO. The
        /// returned key handle is what CryptVerifySignature takes as hPubKey.
        /// </summary>
        [DllImport("crypt32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool CryptImportPublicKeyInfoEx(
          IntPtr hCryptProv,
          CryptoAPI.EncodingType dwCertEncodingType,
          ref CryptoAPI.CERT_PUBLIC_KEY_INFO pInfo,
          CryptoAPI.AlgorithmId aiKeyAlg,
          uint dwFlags,
          IntPtr pvAuxInfo,
          out IntPtr phKey);

        /// <summary>
        /// hPubKey is the key that decrypts a wrapped blob such as SIMPLEBLOB, or IntPtr.Zero for a
        /// public key blob.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool CryptImportKey(
          IntPtr hProv,
          byte[] pbKeyData,
          uint dwDataLen,
          IntPtr hPubKey,
          uint dwFlags,
          out IntPtr hKey);

        /// <summary>
        /// Returns the existing key stored in the acquired container, not a new one. The handle
        /// still needs CryptDestroyKey.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool CryptGetUserKey(
          IntPtr hProv,
          CryptoAPI.KeySpecification dwKeySpec,
          out IntPtr phUserKey);

        /// <summary>
        /// CRYPT_EXPORTABLE is the only flag declared. Without it, the new key cannot later be
        /// exported in a form that carries its secret part.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool CryptGenKey(
          IntPtr hProv,
          CryptoAPI.AlgorithmId algId,
          CryptoAPI.CryptGenKeyFlags dwFlags,
          out IntPtr phKey);

        /// <summary>
        /// hExpKey wraps the exported key for SIMPLEBLOB and similar types, and is IntPtr.Zero for
        /// PUBLICKEYBLOB. As with the other length-returning calls, a null pbData returns only the
        /// required size.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool CryptExportKey(
          IntPtr hKey,
          IntPtr hExpKey,
          CryptoAPI.BlobType dwBlobType,
          uint dwFlags,
          [In, Out] byte[] pbData,
          ref uint dwDataLen);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool CryptDestroyKey(IntPtr hKey);

        /// <summary>
        /// Integer parameters such as KP_ALGID and KP_KEYLEN come back as a 4-byte value in pbData.
        /// pdwDataLen reports how many bytes were written.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool CryptGetKeyParam(
          IntPtr hKey,
          KeyParameter dwParam,
          [Out] byte[] pbData,
          [In, Out] ref uint pdwDataLen,
          uint dwFlags);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool CryptSetKeyParam(
          IntPtr hKey,
          KeyParameter dwParam,
          byte[] pbData,
          uint dwFlags);

        /// <summary>
        /// pdwDataLen carries the input length in and the output length out, while dwBufLen is the
        /// array capacity. For example, a 10-byte input in a 16-byte array passes 10 and 16. final
        /// must be true on the last block.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool CryptEncrypt(
          IntPtr hKey,
          IntPtr hHash,
          bool final,
          uint dwFlags,
          [Out] byte[] pbData,
          [In, Out] ref uint pdwDataLen,
          uint dwBufLen);

        /// <summary>
        /// Decrypts in place. pdwDataLen shrinks to the plaintext length when final is true and
        /// padding is removed.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool CryptDecrypt(
          IntPtr hKey,
          IntPtr hHash,
          bool final,
          uint dwFlags,
          [Out] byte[] pbData,
          [In, Out] ref uint pdwDataLen);

        /// <summary>
        /// rgpbToBeSigned and rgcbToBeSigned are parallel arrays of cToBeSigned pointers and byte
        /// counts. The data behind those pointers must stay pinned for the whole call. A null
        /// pbSignedBlob returns only the needed size.
        /// </summary>
        [DllImport("crypt32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool CryptSignMessage(
          ref CryptoAPI.CRYPT_SIGN_MESSAGE_PARA pSignPara,
          bool fDetachedSignature,
          uint cToBeSigned,
          IntPtr[] rgpbToBeSigned,
          uint[] rgcbToBeSigned,
          [Out] byte[] pbSignedBlob,
          [In, Out] ref uint pcbSignedBlob);

        /// <summary>
        /// The parallel content arrays must describe the same bytes, in the same order, that were
        /// signed. ppSignerCert, when set, points to a native certificate context.
        /// </summary>
        [DllImport("crypt32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool CryptVerifyDetachedMessageSignature(
          ref CryptoAPI.CRYPT_VERIFY_MESSAGE_PARA pVerifyPara,
          uint dwSignerIndex,
          byte[] pbDetachedSignBlob,
          uint cbDetachedSignBlob,
          uint cToBeSigned,
          IntPtr[] rgpbToBeSigned,
          uint[] rgcbToBeSigned,
          [Optional] out IntPtr ppSignerCert);

        /// <summary>
        /// Layout of the native certificate context. pbCertEncoded and cbCertEncoded describe the
        /// DER bytes, and pCertInfo points to a CERT_INFO read with Marshal.PtrToStructure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct CERT_CONTEXT
        {
            public uint dwCertEncodingType;
            public IntPtr pbCertEncoded;
            public uint cbCertEncoded;
            public IntPtr pCertInfo;
            public IntPtr hCertStore;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct CERT_INFO
        {
            public uint dwVersion;
            /// <summary>
            /// Blob fields hold a byte count and a pointer into native memory owned by the
            /// certificate context. They stay valid only while that context is alive.
            /// </summary>
            public CryptoAPI.CRYPT_OBJID_BLOB SerialNumber;
            public CryptoAPI.CRYPT_ALGORITHM_IDENTIFIER SignatureAlgorithm;
            public CryptoAPI.CRYPT_OBJID_BLOB Issuer;
            public CryptoAPI.FILETIME NotBefore;
            public CryptoAPI.FILETIME NotAfter;
            public CryptoAPI.CRYPT_OBJID_BLOB Subject;
            public CryptoAPI.CERT_PUBLIC_KEY_INFO SubjectPublicKeyInfo;
            public CryptoAPI.CRYPT_OBJID_BLOB IssuerUniqueId;
            public uint IssuerUniqueIdUnusedBits;
            public CryptoAPI.CRYPT_OBJID_BLOB SubjectUniqueId;
            public uint SubjectUniqueIdUnusedBits;
            /// <summary>
            /// cExtension counts the entries in the native array that rgExtension points to.
            /// </summary>
            public uint cExtension;
            public IntPtr rgExtension;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct CERT_PUBLIC_KEY_INFO
        {
            public CryptoAPI.CRYPT_ALGORITHM_IDENTIFIER Algorithm;
            public CryptoAPI.CRYPT_BIT_BLOB PublicKey;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct CRYPT_ALGORITHM_IDENTIFIER
        {
            /// <summary>
            /// Marshalled as an ANSI char pointer, matching the native dotted OID string.
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public string pszObjId;
            public CryptoAPI.CRYPT_OBJID_BLOB Parameters;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct CRYPT_BIT_BLOB
        {
            public uint cbData;
            public IntPtr pbData;
            /// <summary>
            /// Counts the trailing bits of the last byte that are not part of the value. It is zero
            /// for whole-byte keys.
            /// </summary>
            public uint cUnusedBits;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct CRYPT_OBJID_BLOB
        {
            public uint cbData;
            public IntPtr pbData;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct CRYPT_SIGN_MESSAGE_PARA
        {
            /// <summary>
            /// Must be set to Marshal.SizeOf of this struct. The native side uses it to tell
            /// whether the trailing hash-encryption fields are present.
            /// </summary>
            public uint cbSize;
            public CryptoAPI.EncodingType dwMsgEncodingType;
            /// <summary>
            /// Pointer to the signer's native CERT_CONTEXT, whose private key performs the signing.
            /// </summary>
            public IntPtr pSigningCert;
            public CryptoAPI.CRYPT_ALGORITHM_IDENTIFIER HashAlgorithm;
            public IntPtr pvHashAuxInfo;
            public uint cMsgCert;
            public IntPtr rgpMsgCert;
            public uint cMsgCrl;
            public IntPtr rgpMsgCrl;
            public uint cAuthAttr;
            public IntPtr rgAuthAttr;
            public uint cUnauthAttr;
            public IntPtr rgUnauthAttr;
            /// <summary>
            /// dwInnerContentType and the two fields after it follow dwFlags. Field order must
            /// match the native layout exactly, since LayoutKind.Sequential maps fields by
            /// position.
            /// </summary>
            public uint dwFlags;
            public uint dwInnerContentType;
            public CryptoAPI.CRYPT_ALGORITHM_IDENTIFIER HashEncryptionAlgorithm;
            public IntPtr pvHashEncryptionAuxInfo;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct CRYPT_VERIFY_MESSAGE_PARA
        {
            /// <summary>
            /// Like the signing struct, cbSize must hold Marshal.SizeOf of this struct. hCryptProv
            /// may be IntPtr.Zero so that a default provider is used.
            /// </summary>
            public uint cbSize;
            public CryptoAPI.EncodingType dwMsgEncodingType;
            public IntPtr hCryptProv;
            /// <summary>
            /// IntPtr.Zero here means no callback, so the signer certificate is looked up within
            /// the message itself.
            /// </summary>
            public IntPtr pfnGetSignerCertificate;
            public IntPtr pvGetArg;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct FILETIME
        {
            /// <summary>
            /// Together with DateTimeHigh this forms a 64-bit count of 100-nanosecond intervals
            /// since 1601 UTC. Combine as ((long)DateTimeHigh &lt;&lt; 32) | DateTimeLow before
            /// passing to DateTime.FromFileTimeUtc.
            /// </summary>
            public uint DateTimeLow;
            public uint DateTimeHigh;
        }

        /// <summary>
        /// Values are stored as signed ints because Marshal.GetLastWin32Error returns int.
        /// HRESULT-style codes above 0x7FFFFFFF therefore appear negative, so they can be compared
        /// with a cast.
        /// </summary>
        public enum WinErrors
        {
            ERROR_NO_MORE_ITEMS = 259, // 0x00000103
            SCARD_W_CANCELLED_BY_USER = -2146434962, // 0x8010006E
            NTE_BAD_SIGNATURE = -2146893818, // 0x80090006
        }

        /// <summary>
        /// The two encodings are usually OR-ed together, giving 0x00010001 for calls that accept
        /// both certificate and message encodings.
        /// </summary>
        [Flags]
        public enum EncodingType : uint
        {
            X509_ASN_ENCODING = 1,
            PKCS_7_ASN_ENCODING = 65536, // 0x00010000
        }

        [Flags]
        public enum CryptAcquireContextFlags : uint
        {
            CRYPT_SILENT = 64, // 0x00000040
            /// <summary>
            /// Opens the provider without any key container. It is suited to hashing, verifying and
            /// importing public keys, but not to using stored private keys.
            /// </summary>
            CRYPT_VERIFYCONTEXT = 4026531840, // 0xF0000000
        }

        public enum CryptGenKeyFlags : uint
        {
            CRYPT_EXPORTABLE = 1,
        }

        public enum CryptGetProvParamFlags : uint
        {
            /// <summary>
            /// Starts an enumeration such as PP_ENUMCONTAINERS. CRYPT_NEXT must follow on the same
            /// provider handle.
            /// </summary>
            CRYPT_FIRST = 1,
            CRYPT_NEXT = 2,
            CRYPT_SGC_ENUM = 4,
        }

        public enum ProviderParameter : uint
        {
            PP_ENUMALGS = 1,
            PP_ENUMCONTAINERS = 2,
            PP_IMPTYPE = 3,
            PP_NAME = 4,
            PP_VERSION = 5,
            PP_CONTAINER = 6, // 0x00000006
            PP_CHANGE_PASSWORD = 7,
            PP_KEYSET_SEC_DESCR = 8,
            PP_CERTCHAIN = 9,
            PP_KEY_TYPE_SUBTYPE = 10, // 0x0000000A
            PP_PROVTYPE = 16, // 0x00000010
            PP_KEYSTORAGE = 17, // 0x00000011
            PP_APPLI_CERT = 18, // 0x00000012
            PP_SYM_KEYSIZE = 19, // 0x00000013
            PP_SESSION_KEYSIZE = 20, // 0x00000014
            PP_UI_PROMPT = 21, // 0x00000015
            PP_ENUMALGS_EX = 22, // 0x00000016
            PP_ENUMMANDROOTS = 25, // 0x00000019
            PP_ENUMELECTROOTS = 26, // 0x0000001A
            PP_KEYSET_TYPE = 27, // 0x0000001B
            PP_ADMIN_PIN = 31, // 0x0000001F
            PP_KEYEXCHANGE_PIN = 32, // 0x00000020
            PP_SIGNATURE_PIN = 33, // 0x00000021
            PP_SIG_KEYSIZE_INC = 34, // 0x00000022
            PP_KEYX_KEYSIZE_INC = 35, // 0x00000023
            PP_UNIQUE_CONTAINER = 36, // 0x00000024
            PP_SGC_INFO = 37, // 0x00000025
            PP_USE_HARDWARE_RNG = 38, // 0x00000026
            PP_KEYSPEC = 39, // 0x00000027
            PP_ENUMEX_SIGNING_PROT = 40, // 0x00000028
            PP_CRYPT_COUNT_KEY_USE = 41, // 0x00000029
            PP_USER_CERTSTORE = 42, // 0x0000002A
            PP_SMARTCARD_READER = 43, // 0x0000002B
            PP_SMARTCARD_GUID = 45, // 0x0000002D
            PP_ROOT_CERTSTORE = 46, // 0x0000002E
            PP_HASHOID = 92, // 0x0000005C
            PP_CIPHEROID = 93, // 0x0000005D
            PP_SIGNATUREOID = 94, // 0x0000005E
            PP_SELECT_CONTAINER = 110, // 0x0000006E
        }

        /// <summary>
        /// Each algorithm id is a class, a type and a sub-id OR-ed together. For example,
        /// CALG_GR3411 is 0x8000 | 0 | 0x1E = 0x801E, and CALG_G28147 is 0x6000 | 0x600 | 0x1E =
        /// 0x661E.
        /// </summary>
        [Flags]
        public enum AlgorithmId : uint
        {
            ALG_CLASS_ANY = 0,
            ALG_CLASS_SIGNATURE = 8192, // 0x00002000
            ALG_CLASS_DATA_ENCRYPT = 24576, // 0x00006000
            ALG_CLASS_HASH = 32768, // 0x00008000
            ALG_TYPE_ANY = 0,
            ALG_TYPE_BLOCK = 1536, // 0x00000600
            ALG_TYPE_GR3410 = 3584, // 0x00000E00
            /// <summary>
            /// This sub-id shares its value with ALG_SID_G28147. Likewise ALG_SID_PRO12_EXP shares
            /// its value with ALG_SID_GR3411_2012_256. Enum.ToString on such a value may print
            /// either name, so the class and type bits are what tell them apart.
            /// </summary>
            ALG_SID_GR3411 = 30, // 0x0000001E
            ALG_SID_G28147 = 30, // 0x0000001E
            ALG_SID_PRODIVERS = 38, // 0x00000026
            ALG_SID_RIC1DIVERS = 40, // 0x00000028
            ALG_SID_PRO12DIVERS = 45, // 0x0000002D
            ALG_SID_PRO_EXP = 31, // 0x0000001F
            ALG_SID_PRO12_EXP = 33, // 0x00000021
            ALG_SID_GR3411_2012_256 = 33, // 0x00000021
            ALG_SID_GR3411_2012_512 = 34, // 0x00000022
            ALG_SID_GR3410EL = 35, // 0x00000023
            ALG_SID_GR3410_12_256 = 73, // 0x00000049
            ALG_SID_GR3410_12_512 = 61, // 0x0000003D
            /// <summary>
            /// Because ALG_TYPE_ANY is zero, hash ids carry only class and sub-id bits.
            /// </summary>
            CALG_GR3411 = ALG_TYPE_ANY | ALG_SID_GR3411 | ALG_CLASS_HASH, // 0x0000801E
            CALG_GR3411_2012_256 = ALG_TYPE_ANY | ALG_SID_GR3411_2012_256 | ALG_CLASS_HASH, // 0x00008021
            CALG_GR3411_2012_512 = ALG_TYPE_ANY | ALG_SID_GR3411_2012_512 | ALG_CLASS_HASH, // 0x00008022
            CALG_GR3410EL = ALG_TYPE_GR3410 | ALG_SID_GR3410EL | ALG_CLASS_SIGNATURE, // 0x00002E23
            CALG_G28147 = ALG_TYPE_BLOCK | ALG_SID_G28147 | ALG_CLASS_DATA_ENCRYPT, // 0x0000661E
            CALG_PRO_EXPORT = ALG_TYPE_BLOCK | ALG_SID_PRO_EXP | ALG_CLASS_DATA_ENCRYPT, // 0x0000661F
            CALG_PRO12_EXPORT = ALG_TYPE_BLOCK | ALG_SID_PRO12_EXP | ALG_CLASS_DATA_ENCRYPT, // 0x00006621
            CALG_GR3410_12_256 = ALG_TYPE_GR3410 | ALG_SID_GR3410_12_256 | ALG_CLASS_SIGNATURE, // 0x00002E49
            CALG_GR3410_12_512 = ALG_TYPE_GR3410 | ALG_SID_GR3410_12_512 | ALG_CLASS_SIGNATURE, // 0x00002E3D
        }

        public enum BlobType : uint
        {
            /// <summary>
            /// The blob types differ in what they carry: SIMPLEBLOB is a session key wrapped by
            /// another key, and PUBLICKEYBLOB holds only the public part.
            /// </summary>
            SIMPLEBLOB = 1,
            PUBLICKEYBLOB = 6,
            PRIVATEKEYBLOB = 7,
            PLAINTEXTKEYBLOB = 8,
            OPAQUEKEYBLOB = 9,
            PUBLICKEYBLOBEX = 10, // 0x0000000A
            SYMMETRICWRAPKEYBLOB = 11, // 0x0000000B
            KEYSTATEBLOB = 12, // 0x0000000C
        }

        /// <summary>
        /// Selects which of a container's two key pairs CryptGetUserKey and CryptSignHash use.
        /// </summary>
        public enum KeySpecification : uint
        {
            AT_KEYEXCHANGE = 1,
            AT_SIGNATURE = 2,
        }

        public enum KeyParameter : uint
        {
            /// <summary>
            /// KP_IV and KP_MODE are typically set through CryptSetKeyParam before the first
            /// CryptEncrypt or CryptDecrypt call on a key.
            /// </summary>
            KP_IV = 1,
            KP_SALT = 2,
            KP_PADDING = 3,
            KP_MODE = 4,
            KP_MODE_BITS = 5,
            KP_PERMISSIONS = 6,
            KP_ALGID = 7,
            KP_BLOCKLEN = 8,
            KP_KEYLEN = 9,
            KP_SALT_EX = 10, // 0x0000000A
            KP_P = 11, // 0x0000000B
            KP_G = 12, // 0x0000000C
            KP_Q = 13, // 0x0000000D
            KP_X = 14, // 0x0000000E
            KP_Y = 15, // 0x0000000F
            KP_RA = 16, // 0x00000010
            KP_RB = 17, // 0x00000011
            KP_INFO = 18, // 0x00000012
            KP_EFFECTIVE_KEYLEN = 19, // 0x00000013
            KP_SCHANNEL_ALG = 20, // 0x00000014
            KP_CLIENT_RANDOM = 21, // 0x00000015
            KP_SERVER_RANDOM = 22, // 0x00000016
            KP_RP = 23, // 0x00000017
            KP_PRECOMP_MD5 = 24, // 0x00000018
            KP_PRECOMP_SHA = 25, // 0x00000019
            KP_CERTIFICATE = 26, // 0x0000001A
            KP_CLEAR_KEY = 27, // 0x0000001B
            KP_PUB_EX_LEN = 28, // 0x0000001C
            KP_PUB_EX_VAL = 29, // 0x0000001D
            KP_KEYVAL = 30, // 0x0000001E
            KP_ADMIN_PIN = 31, // 0x0000001F
            KP_KEYEXCHANGE_PIN = 32, // 0x00000020
            KP_SIGNATURE_PIN = 33, // 0x00000021
            KP_PREHASH = 34, // 0x00000022
            KP_ROUNDS = 35, // 0x00000023
            KP_OAEP_PARAMS = 36, // 0x00000024
            KP_CMS_KEY_INFO = 37, // 0x00000025
            KP_CMS_DH_KEY_INFO = 38, // 0x00000026
            KP_PUB_PARAMS = 39, // 0x00000027
            KP_VERIFY_PARAMS = 40, // 0x00000028
            KP_HIGHEST_VERSION = 41, // 0x00000029
            KP_GET_USE_COUNT = 42, // 0x0000002A
            KP_MIXMODE = 101, // 0x00000065
            KP_OID = 102, // 0x00000066
            KP_HASHOID = 103, // 0x00000067
            KP_CIPHEROID = 104, // 0x00000068
            KP_SIGNATUREOID = 105, // 0x00000069
            KP_DHOID = 106, // 0x0000006A
        }

        public enum HashParameters : uint
        {
            /// <summary>
            /// HP_ALGID and HP_HASHSIZE return a 4-byte DWORD, while HP_HASHVAL returns the digest
            /// bytes.
            /// </summary>
            HP_ALGID = 1,
            HP_HASHVAL = 2,
            HP_HASHSIZE = 4,
        }
    }
}
