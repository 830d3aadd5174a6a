/*
 * Wraps a CryptoAPI key handle bound to a ProviderContext: a stored user key, a generated session
 * key, a public key read from a certificate, or a key unwrapped from a blob with this key.
 * Parameters and exported blobs are read with the two-call pattern, a size query and then a fill.
 * Dispose destroys only the key; the provider context stays the caller's and must outlive every
 * key made from it.
 */
using System;
using System.Text;
using Velvotra.Cryptography.Exceptions;
using System.Runtime.InteropServices;

namespace Velvotra.Cryptography.Providers.CryptoProInternals
{
	internal class UserKey : IDisposable
	{
		/// <summary>
		/// Kept so Import works in the same CSP; never disposed here.
		/// </summary>
		private ProviderContext _providerContext = null;

		public static UserKey FromProviderSignKey(ProviderContext providerContext)
		{
			return FromProvider(providerContext, CryptoAPI.KeySpecification.AT_SIGNATURE);
		}

		public static UserKey FromProviderEncKey(ProviderContext providerContext)
		{
			return FromProvider(providerContext, CryptoAPI.KeySpecification.AT_KEYEXCHANGE);
		}

		/// <summary>
		/// AT_SIGNATURE or AT_KEYEXCHANGE selects which key pair of the container is opened.
		/// </summary>
		public static UserKey FromProvider(ProviderContext providerContext, CryptoAPI.KeySpecification spec)
		{
			IntPtr handle;
			if (!CryptoAPI.CryptGetUserKey(providerContext.Handle, spec, out handle))
			{
				throw new CryptoAPIException("CryptGetUserKey", Marshal.GetLastWin32Error());
			}

			return new UserKey() { _providerContext = providerContext, _handle = handle };
		}
		/// <summary>
		/// Prefers the exchange key: if found, signOnly is false and anotherSignature tells whether
		/// its signature OID differs from a fixed OID. Otherwise it tries the signature key and
		/// sets signOnly true, leaving anotherSignature unchanged. If both fail, the exception
		/// carries the error from the signature attempt.
		/// </summary>
		public static UserKey FromProvider(ProviderContext providerContext, ref bool signOnly, ref bool anotherSignature)
		{
			IntPtr handle = IntPtr.Zero;
			bool gotUserKey = CryptoAPI.CryptGetUserKey(providerContext.Handle,
				CryptoAPI.KeySpecification.AT_KEYEXCHANGE, out handle);
			if (gotUserKey)
			{ 
				signOnly = false;
				// This temporary wrapper shares the handle returned below and is not disposed,
				// since disposing it would destroy that handle.
				UserKey pubKey = new UserKey() { _handle = handle, _providerContext = providerContext };
				string ret = Encoding.Default.GetString(pubKey.GetKPParam(
					CryptoAPI.KeyParameter.KP_SIGNATUREOID));
				// The compared string ends in NUL because the raw parameter bytes are decoded as
				// they are.
				anotherSignature = ret != "1.2.643.2.2.36.0\0";
			}
			if (!gotUserKey)
			{
				gotUserKey = CryptoAPI.CryptGetUserKey(providerContext.Handle,
					CryptoAPI.KeySpecification.AT_SIGNATURE, out handle);
				if (gotUserKey) signOnly = true;
			}
			if (!gotUserKey)
			{
				throw new CryptoAPIException("CryptGetUserKey", Marshal.GetLastWin32Error());
			}

			return new UserKey() { _providerContext = providerContext, _handle = handle };
		}

		public static UserKey CreateSessionKey(ProviderContext providerContext)
		{
			IntPtr handle = IntPtr.Zero;
			// CRYPT_EXPORTABLE lets ExportSessionKey later wrap this key in a SIMPLEBLOB.
			if (!CryptoAPI.CryptGenKey(providerContext.Handle, CryptoAPI.AlgorithmId.CALG_G28147, 
                CryptoAPI.CryptGenKeyFlags.CRYPT_EXPORTABLE, out handle))
			{
				throw new CryptoAPIException("CryptGenKey", Marshal.GetLastWin32Error());
			}

			return new UserKey() { _providerContext = providerContext, _handle = handle };
		}

		public static UserKey ImportPublicKey(ProviderContext providerContext, System.Security.Cryptography.X509Certificates.X509Certificate2 certificate, GostProvType provType)
		{
			// Reads the native CERT_CONTEXT behind the certificate and then its CERT_INFO to reach
			// SubjectPublicKeyInfo.
			CryptoAPI.CERT_CONTEXT certCtx = 
				(CryptoAPI.CERT_CONTEXT)Marshal.PtrToStructure(certificate.Handle, typeof(CryptoAPI.CERT_CONTEXT));
			CryptoAPI.CERT_INFO certInfo = 
				(CryptoAPI.CERT_INFO)Marshal.PtrToStructure(certCtx.pCertInfo, typeof(CryptoAPI.CERT_INFO));

			IntPtr hKey;
			// ALG_CLASS_ANY lets the CSP take the algorithm from the key info itself.
			if (!CryptoAPI.CryptImportPublicKeyInfoEx(
				providerContext.Handle,
				CryptoAPI.EncodingType.X509_ASN_ENCODING | CryptoAPI.EncodingType.PKCS_7_ASN_ENCODING, 
				ref certInfo.SubjectPublicKeyInfo, CryptoAPI.AlgorithmId.ALG_CLASS_ANY, 0, IntPtr.Zero, out hKey))
			{
				throw new CryptoAPIException("CryptImportPublicKeyInfoEx", Marshal.GetLastWin32Error());
			}

			return new UserKey() { _providerContext = providerContext, _handle = hKey };
		}
		
		/// <summary>
		/// Destroys only the key; the provider context is left to its owner.
		/// </summary>
		public void Dispose()
		{
			if (_handle != IntPtr.Zero)
			{
				CryptoAPI.CryptDestroyKey(_handle);
			}
		}

		public IntPtr Handle
		{
			get { return _handle; }
		}

		/// <summary>
		/// Imports the blob with this key as the unwrapping key, for example a SIMPLEBLOB made by
		/// ExportSessionKey under a matching key; the new key shares this provider context.
		/// </summary>
		public UserKey Import(byte[] blob)
		{
			IntPtr hKey = IntPtr.Zero;
			if (!CryptoAPI.CryptImportKey(_providerContext.Handle, blob, (uint)blob.Length, _handle, 0, out hKey))
			{
				throw new CryptoAPIException("CryptImportKey", Marshal.GetLastWin32Error());
			}
			return new UserKey() { _providerContext = _providerContext, _handle = hKey };
		}

		public byte[] GetEncodedCertificate()
		{
			return GetKeyParameter(CryptoAPI.KeyParameter.KP_CERTIFICATE);
		}

		public byte[] GetChiperoid()
        {
			return GetKeyParameter(CryptoAPI.KeyParameter.KP_CIPHEROID);
		}

		public byte[] GetInitializationVector()
	    {
			return GetKeyParameter(CryptoAPI.KeyParameter.KP_IV);
		}

		public void SetInitializationVector(byte[] vector)
        {
			SetKeyParameter(CryptoAPI.KeyParameter.KP_IV, vector);
		}

		public void SetChiperiod(byte[] chiperiod)
        {
			SetKeyParameter(CryptoAPI.KeyParameter.KP_CIPHEROID, chiperiod);
        }

		public void SetAlgorithm(CryptoAPI.AlgorithmId algorithmId)
        {
            // The result of this call is not checked, so a failure here raises nothing.
            CryptoAPI.CryptSetKeyParam(_handle, CryptoAPI.KeyParameter.KP_ALGID, BitConverter.GetBytes((uint)algorithmId), 0);
        }

		public byte[] GetKPParam(CryptoAPI.KeyParameter param)
        {
			return GetKeyParameter(param);
        }

		public byte[] ExportPublicKey()
        {
			// PUBLICKEYBLOB needs no wrapping key.
			return ExportKey(null, CryptoAPI.BlobType.PUBLICKEYBLOB);
		}

		public byte[] ExportSessionKey(UserKey encryptionKey)
		{
			// SIMPLEBLOB holds this session key encrypted under encryptionKey.
			return ExportKey(encryptionKey, CryptoAPI.BlobType.SIMPLEBLOB);
		}

		private byte[] ExportKey(UserKey encryptionKey, CryptoAPI.BlobType blobType)
        {
			// Zero means the blob is not wrapped by another key.
			IntPtr hwnd = (encryptionKey == null) ? IntPtr.Zero : encryptionKey.Handle;

			uint dataSize = 0;
			// First call with a null buffer only reports the blob size.
			if(!CryptoAPI.CryptExportKey(_handle, hwnd, blobType, 0, null, ref dataSize))
            {
				throw new CryptoAPIException("CryptExportKey", Marshal.GetLastWin32Error());
			}

			byte[] publicKeyEnc = new byte[dataSize];
			if(!CryptoAPI.CryptExportKey(_handle, hwnd, blobType, 0, publicKeyEnc, ref dataSize))
            {
				throw new CryptoAPIException("CryptExportKey", Marshal.GetLastWin32Error());
			}

			return publicKeyEnc;
		}

		private byte[] GetKeyParameter(CryptoAPI.KeyParameter parameter)
		{
			uint paramSize = 0;
			// First call with a null buffer only reports the parameter size.
			if (!CryptoAPI.CryptGetKeyParam(_handle, parameter, null, ref paramSize, 0))
			{
				throw new CryptoAPIException("CryptGetKeyParam", Marshal.GetLastWin32Error());
			}
			byte[] param = new byte[paramSize];
			if (!CryptoAPI.CryptGetKeyParam(_handle, parameter, param, ref paramSize, 0))
			{
				throw new CryptoAPIException("CryptGetKeyParam", Marshal.GetLastWin32Error());
			}
			return param;
		}

		private void SetKeyParameter(CryptoAPI.KeyParameter parameter, byte[] data)
        {
			if (!CryptoAPI.CryptSetKeyParam(_handle, parameter, data, 0))
			{
				throw new CryptoAPIException("CryptSetKeyParam", Marshal.GetLastWin32Error());
			}
		}

		/// <summary>
		/// Private, so instances come only from the factory methods and Import.
		/// </summary>
		private UserKey()
		{
		}

		private IntPtr _handle = IntPtr.Zero;
	}
}
