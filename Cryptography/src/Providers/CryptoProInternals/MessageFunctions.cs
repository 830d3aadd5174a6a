/*
 * Builds and checks detached PKCS#7 signatures over one data buffer through CryptSignMessage and
 * CryptVerifyDetachedMessageSignature. Buffers are pinned with PinnedObject so their addresses
 * stay fixed during the native calls. A CryptoAPI failure becomes a CryptoAPIException carrying
 * the last Win32 error.
 */
using System;
using Velvotra.Cryptography.Exceptions;
using System.Runtime.InteropServices;

namespace Velvotra.Cryptography.Providers.CryptoProInternals
{
	/// <summary>
	/// Функции для работы с сообщениями и сертификатами
	/// </summary>
	internal static class MessageFunctions
	{
		/// <summary>
		/// Создает отсоединенное сообщение с цифровой подписью и заданной хэшфункцией
		/// </summary>
		/// <param name="data">Данные, которые необходимо подписать</param>
		/// <param name="certificateHandle">Дескриптор сертификата, для которого создается подпись</param>
		/// <param name="hashAlgOid">OID алгоритма хэширования</param>
		public static byte[] DetachedSignMessage(byte[] data, IntPtr certificateHandle, string hashAlgOid)
		{
			// rgpMsgCert expects a pointer to an array of certificate context pointers, so the
			// single handle is wrapped in a one-element array and pinned; cMsgCert = 1 below
			// matches that length.
			using (PinnedObject certificateHandleObject = new PinnedObject(new IntPtr[] { certificateHandle }))
			using (PinnedObject dataObject = new PinnedObject(data))
			{
				var parameters = new CryptoAPI.CRYPT_SIGN_MESSAGE_PARA();
				// CryptoAPI checks cbSize against the marshalled structure size.
				parameters.cbSize = (uint)Marshal.SizeOf(parameters.GetType());
				parameters.dwMsgEncodingType
					= CryptoAPI.EncodingType.X509_ASN_ENCODING
					| CryptoAPI.EncodingType.PKCS_7_ASN_ENCODING;
				parameters.pSigningCert = certificateHandle;
				// The caller chooses the hash OID; the hash algorithm gets no parameters.
				parameters.HashAlgorithm.pszObjId = hashAlgOid;
				parameters.HashAlgorithm.Parameters.cbData = 0;
				parameters.HashAlgorithm.Parameters.pbData = IntPtr.Zero;
				parameters.pvHashAuxInfo = IntPtr.Zero;
				// Embeds the signer certificate in the message, so a verifier needs only the
				// message and the data.
				parameters.cMsgCert = 1;
				parameters.rgpMsgCert = certificateHandleObject.Pointer;
				parameters.cMsgCrl = 0;
				parameters.rgpMsgCrl = IntPtr.Zero;
				parameters.cAuthAttr = 0;
				parameters.rgAuthAttr = IntPtr.Zero;
				parameters.cUnauthAttr = 0;
				parameters.rgUnauthAttr = IntPtr.Zero;
				parameters.dwFlags = 0;
				parameters.dwInnerContentType = 0;

				parameters.HashEncryptionAlgorithm.pszObjId = null;
				parameters.HashEncryptionAlgorithm.Parameters.cbData = 0;
				parameters.HashEncryptionAlgorithm.Parameters.pbData = IntPtr.Zero;
				parameters.pvHashEncryptionAuxInfo = IntPtr.Zero;
				uint signatureSize = 0;


                // First call passes a null output buffer, so it only writes the needed length into
                // signatureSize; true requests a detached signature and 1 is the count of data
                // blobs.
                if (!CryptoAPI.CryptSignMessage(ref parameters, true, 1, new IntPtr[] { dataObject.Pointer }, new uint[] { (uint)data.Length },
					null, ref signatureSize))
                {
                    throw new CryptoAPIException("CryptSignMessage", Marshal.GetLastWin32Error());
                }

				byte[] signatureMessage = new byte[signatureSize];

				// Second call fills the buffer sized by the first call.
				if (!CryptoAPI.CryptSignMessage(ref parameters, true, 1, new IntPtr[] { dataObject.Pointer },
					new uint[] { (uint)data.Length }, signatureMessage, ref signatureSize))
                {
                    throw new CryptoAPIException("CryptSignMessage", Marshal.GetLastWin32Error());
                }
				
				return signatureMessage;
			}
		}

		/// <summary>
		/// Проверка отсоединенной подписи
		/// </summary>
		public static bool VerifyDetachedMessageSignature(byte[] data, byte[] signatureMessage, out IntPtr signerCertificateHandle)
		{
			// Only the data is pinned; the signature goes in as a managed array marshalled by the
			// runtime.
			using (PinnedObject dataObject = new PinnedObject(data))
			{
				var parameters = new CryptoAPI.CRYPT_VERIFY_MESSAGE_PARA();
				parameters.cbSize = (uint)Marshal.SizeOf(parameters.GetType());
				parameters.dwMsgEncodingType
					= CryptoAPI.EncodingType.X509_ASN_ENCODING
					| CryptoAPI.EncodingType.PKCS_7_ASN_ENCODING;
				// No provider and no callback, so CryptoAPI uses its default provider and looks
				// for the signer certificate among the certificates in the message.
				parameters.hCryptProv = IntPtr.Zero;
				parameters.pfnGetSignerCertificate = IntPtr.Zero;
				parameters.pvGetArg = IntPtr.Zero;

				// Signer index 0 checks the first signer only.
				if (!CryptoAPI.CryptVerifyDetachedMessageSignature(
					ref parameters,
					0,
					signatureMessage,
					(uint)signatureMessage.Length,
					1,
					new IntPtr[] { dataObject.Pointer },
					new uint[] { (uint)data.Length },
					out signerCertificateHandle))
                {
					// On success the out handle is the signer certificate context from CryptoAPI;
					// on failure it is reset before throwing.
					signerCertificateHandle = IntPtr.Zero;
                    throw new CryptoAPIException("CryptVerifySignature", Marshal.GetLastWin32Error());
                }
				// Failure always ends in an exception, so a return means the signature verified.
				return true;
			}
		}
	}
}
