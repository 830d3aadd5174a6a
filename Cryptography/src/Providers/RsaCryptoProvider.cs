/*
 * Implements RSA signing and hybrid encryption using Windows certificate stores and CSP key
 * containers. An instance holds an RSACryptoServiceProvider, taken from a certificate's private
 * key or freshly generated. It uses that key to sign and to unwrap session keys, while the static
 * methods work from a certificate passed on each call. EncryptData wraps a random AES key and IV
 * with the recipient's public key and packs them with the ciphertext into an EncryptedMessage.
 * DecryptData unpacks the same layout and unwraps it with the held private key.
 */
namespace Velvotra.Cryptography.Providers
{
	using System;
	using System.IO;
	using System.Security.Cryptography;
	using System.Security.Cryptography.X509Certificates;

	using Exceptions;
	using RsaInternals;

	using CryptoProInternals;

	/// <summary>
	/// Провайдер для работы с сертификат-ориентированной криптографией по RSA-алгоритмам.
	/// </summary>
	public class RsaCryptoProvider : ICryptoProvider
	{
		/// <summary>
		/// Holds the private key used by EvaluateSignature and DecryptData, and by
		/// GetCertificateFromContext for its container name.
		/// </summary>
		private RSACryptoServiceProvider _providerContext { get; set; }

		/// <summary>
		/// Размер буферf.
		/// </summary>
		private const int BUFFER_SIZE = 4096;

		public
		void Dispose()
		{}

		#region Private fields
		/// <summary>
		/// Serializes the lazy fill of _localCertificate. A null lookup result is not cached, so
		/// later calls search the store again.
		/// </summary>
		private object _guard = new object();

		/// <summary>
		/// Локально кэшированный сертификат.
		/// </summary>
		private X509Certificate2 _localCertificate;
		#endregion

		/// <inheritdoc />
		public RsaCryptoProvider()
		{
			// Generates a new key pair that is not tied to any certificate.
			_providerContext = new RSACryptoServiceProvider();
		}

		/// <inheritdoc />
		public RsaCryptoProvider(string containerName, bool silent = false)
		{
			// silent is ignored. If no certificate matches the container, the lookup returns null
			// and this line throws NullReferenceException.
			_providerContext = (RSACryptoServiceProvider)GetCertificateFromContainer(containerName).PrivateKey;
		}

		/// <inheritdoc />
		public RsaCryptoProvider(X509Certificate2 certificate)
		{
			_providerContext = (RSACryptoServiceProvider)certificate.PrivateKey;
		}

		/// <summary>
		/// Функция создающая электронную подпись.
		/// </summary>
		/// <param name="data">Информация для подписания.</param>
		/// <param name="signerCertificate">Сертификат подписанта.</param>
		/// <returns>Подпись.</returns>
		public
		static byte[] CreateDetachedMessageSignature(byte[] data, X509Certificate2 signerCertificate)
		{
			// Returns null when the certificate has no private key or its key is not an
			// RSACryptoServiceProvider. Otherwise it signs the SHA-1 hash with PKCS#1 v1.5
			// padding.
			if (!(signerCertificate.PrivateKey is RSACryptoServiceProvider key))
				return null;
			return key.SignData(data, new SHA1CryptoServiceProvider());
		}

		/// <summary>
		/// Проверяет электронную подпись.
		/// </summary>
		/// <param name="data">Подписываемые данные.</param>
		/// <param name="signatureMessage">Подпись.</param>
		/// <param name="signerCertificate">Сертификат подписанта.</param>
		/// <returns>Возвращает признак корректности подписи.</returns>
		public
		static bool VerifyDetachedMessageSignature(byte[] data, byte[] signatureMessage, X509Certificate2 signerCertificate)
		{
			// Only the public key is needed. The cast throws InvalidCastException if the
			// certificate key is not an RSACryptoServiceProvider.
			var provider = (RSACryptoServiceProvider)signerCertificate.PublicKey.Key;
			return provider.VerifyData(data, new SHA1CryptoServiceProvider(), signatureMessage);
		}

		public
		static string ShowSelectContainerDialog()
		{
			var dialog = new SelectContainer();
			// ShowDialog blocks until the dialog closes; only after that is the chosen name read.
			dialog.ShowDialog();
			return dialog.SelectedName;
		}

		public
		static X509Certificate2 GetCertificateFromContainer(string containerName)
		{

			// X509Store built from a location alone opens the current user's My store.
			var store = new X509Store(StoreLocation.CurrentUser);
			store.Open(OpenFlags.ReadOnly);
			foreach (X509Certificate2 certificate in store.Certificates)
			{
				// Filters on the name of the algorithm the certificate was signed with, not on its
				// key. For example, a sha384RSA certificate is skipped even when its key container
				// matches.
				if (certificate.SignatureAlgorithm.FriendlyName.Contains("sha256RSA") || certificate.SignatureAlgorithm.FriendlyName.Contains("sha512RSA"))
				{
					// The first certificate whose CSP container name equals containerName exactly
					// (ordinal, case-sensitive) is returned.
					if (certificate.PrivateKey is RSACryptoServiceProvider key && key.CspKeyContainerInfo.KeyContainerName == containerName)
					{
						store.Close();
						return certificate;
					}
				}
			}
			store.Close();
			return null;
		}

		public byte[] EncryptData(byte[] data, X509Certificate2 recipientCertificate)
		{
			var publicKey = (RSACryptoServiceProvider)recipientCertificate.PublicKey.Key;

			// RijndaelManaged generates a random 256-bit key and 128-bit IV by default. The false
			// argument selects PKCS#1 v1.5 padding instead of OAEP, and DecryptData must use the
			// same padding.
			var managedRijndael = new RijndaelManaged();
			byte[] encryptedKey = publicKey.Encrypt(managedRijndael.Key, false);
			byte[] encryptedIv = publicKey.Encrypt(managedRijndael.IV, false);

			// The Rijndael object only supplies key material. Encryption itself runs through Aes,
			// which accepts the same 32-byte key and 16-byte IV.
			var encryptedData = EncryptAes(data, managedRijndael.Key, managedRijndael.IV);

			return new EncryptedMessage(encryptedKey, encryptedIv, encryptedData).ToBytes();
		}

		private static byte[] EncryptAes(byte[] data, byte[] Key, byte[] IV)
		{
			using (Aes aes = Aes.Create())
			{
				aes.Key = Key;
				aes.IV = IV;
				ICryptoTransform transform = aes.CreateEncryptor(aes.Key, aes.IV);
				using (var result = new MemoryStream())
				{
					using (var writer = new CryptoStream(result, transform, CryptoStreamMode.Write))
					{
						writer.Write(data, 0, data.Length);
						// Writes the PKCS7-padded final block using Aes's default CBC mode. For
						// example, 20 input bytes give 32 output bytes, and 16 input bytes also
						// give 32 output bytes.
						writer.FlushFinalBlock();
						return result.ToArray();
					}
				}
			}
		}

		private static byte[] DecryptAes(byte[] message, byte[] Key, byte[] IV)
		{
			using (Aes aes = Aes.Create())
			{
				aes.Key = Key;
				aes.IV = IV;
				ICryptoTransform transform = aes.CreateDecryptor(aes.Key, aes.IV);
				using (var result = new MemoryStream())
				{
					using (var writer = new CryptoStream(result, transform, CryptoStreamMode.Write))
					{
						writer.Write(message, 0, message.Length);
						// Strips the padding. A wrong key, IV or corrupted ciphertext usually
						// surfaces here as a CryptographicException.
						writer.FlushFinalBlock();
						return result.ToArray();
					}
				}
			}
		}


		/// <summary>
		/// senderCertificate is not used. The held private key must pair with the recipient
		/// certificate that EncryptData used.
		/// </summary>
		public byte[] DecryptData(byte[] data, X509Certificate2 senderCertificate)
		{
			var message = EncryptedMessage.FromBytes(data);
			
			var encryptedKey = message.SessionKeyBlob;
			var encryptedIv = message.InitializationVector;

			// Requires _providerContext to contain a private key.
			var decryptedKey = _providerContext.Decrypt(encryptedKey, false);
			var decryptedIv = _providerContext.Decrypt(encryptedIv, false);

			return DecryptAes(message.Data, decryptedKey, decryptedIv);
		}

		public
		Stream CreateEncryptionStream(Stream baseStream, X509Certificate2 recipientCertificate)
		{
			// Streaming is not supported, so callers must use the byte-array methods.
			throw new NotSupportedException();
		}

		public
		Stream CreateDecryptionStream(Stream baseStream, X509Certificate2 senderCertificate)
		{
			throw new NotSupportedException();
		}
		
		public
		byte[] EvaluateSignature(byte[] data)
		{
			// Signs the SHA-1 hash with the held key, matching the hash that VerifySignature and
			// VerifyDetachedMessageSignature check.
			return _providerContext.SignData(data, new SHA1CryptoServiceProvider());
		}

		public
		bool VerifySignature(byte[] data, byte[] signature, X509Certificate2 certificate)
		{
			return ((RSACryptoServiceProvider)certificate.PublicKey.Key).VerifyData(data, new SHA1CryptoServiceProvider(), signature);
		}

		public
		X509Certificate2 GetProviderCertificate()
		{
			lock (_guard)
			{
				// The first successful lookup is cached for the lifetime of the instance.
				return _localCertificate ?? (_localCertificate = GetCertificateFromContext());
			}
		}

		public
		string GetProviderType()
		{
			return "RSA";
		}

		public
		bool ForSignOnly()
		{
			return false;
		}

		public bool ForAnotherSignature()
		{
			return false;
		}

		private X509Certificate2 GetCertificateFromContext()
		{
			// Maps the held key back to its store certificate through the CSP container name.
			return GetCertificateFromContainer(_providerContext.CspKeyContainerInfo.KeyContainerName);
		}
	}
}
