/*
 * Wraps one CryptoPro provider context for hashing, raw signatures, certificate-based encryption
 * and decryption, and the encryption and decryption streams. Each constructor opens the context in
 * its own way: by provider type, by container name, or by certificate handle. The container
 * constructor reads the certificate through a temporary context and then reopens the provider from
 * that certificate. The key flags SignOnly and AnotherSignature start unset and are filled from
 * the key, either by LoadKeyParametrs or as a side effect of the first GetProviderCertificate
 * call, which caches its result under a lock. The static methods work without an instance, and
 * Dispose releases the context.
 */
namespace Velvotra.Cryptography.Providers
{
	using System;
	using System.IO;
	using System.Linq;
	using System.Security.Cryptography;
	using System.Security.Cryptography.X509Certificates;

	using CryptoProInternals;

	/// <summary>
	/// Провайдер для работы с сертификат-ориентированной криптографией по ГОСТ-алгоритмам.
	/// </summary>
	public class CryptoProProvider : ICryptoProvider
	{
		/// <summary>
		/// Размер буферf.
		/// </summary>
		private const int BUFFER_SIZE = 4096;

		/// <summary>
		/// Тип провайдера.
		/// </summary>
		public GostProvType ProvType { get; set; }

		/// <summary>
		/// Подпись для ключей возможно лишь подписью.
		/// </summary>
		public bool? SignOnly { get; set; }

		/// <summary>
		/// Иначе сгенерированная подпись, надо ли создавать подпись в соответствии с типом открытого ключа.
		/// </summary>
		public bool? AnotherSignature { get; set; }

		/// <inheritdoc cref="CryptoProProvider"/>
		public CryptoProProvider(GostProvType provType = GostProvType.PROV_GOST_2001_DH)
		{
			_providerContext = new ProviderContext(provType);
			ProvType = provType;
		}
		
		/// <inheritdoc />
		public CryptoProProvider(string containerName, bool silent)
		{
			// The temporary container context is stored in the field first because
			// GetProviderCertificate reads the key through _providerContext.
			var containerContext = new ProviderContext(containerName, silent, 75u);
			_providerContext = containerContext;
			// GetProviderCertificate caches the certificate and sets SignOnly and AnotherSignature
			// from the container key before the field is replaced, so later calls return the
			// cached certificate without reading the new context.
			_providerContext = new ProviderContext(GetProviderCertificate().Handle);
			// The container context is released only after the swap, leaving the field with the
			// context opened from the certificate handle.
			containerContext.Dispose();
			ProvType = _providerContext.GetProviderContextType(_providerContext.Handle);
		}

		/// <inheritdoc />
		public CryptoProProvider(X509Certificate2 certificate)
		{
			_providerContext = new ProviderContext(certificate.Handle);
			ProvType = _providerContext.GetProviderContextType(_providerContext.Handle);
		}

		#region IDisposable Members

		/// <inheritdoc cref="IDisposable" />
		public
		void Dispose()
		{
			_providerContext.Dispose();
		}
		#endregion

		/// <summary>
		/// Функция создающая электронную подпись.
		/// </summary>
		/// <param name="data">Информация для подписания.</param>
		/// <param name="signerCertificate">Сертификат подписанта.</param>
		/// <returns>Подпись.</returns>
		public
		static byte[] CreateDetachedMessageSignature(byte[] data, X509Certificate2 signerCertificate)
		{
			string hashOid = string.Empty;
			// The hash OID follows the public key parameters OID: GOST R 34.10-2001 maps to R
			// 34.11-94, and the 2012 256- and 512-bit keys map to their 2012 hashes. If none of
			// them match, hashOid keeps its initial value and is passed on unchanged.
			if (signerCertificate.PublicKey.EncodedParameters.Oid.Value == CryptoProInternals.CryptoProConstants.CryptoProOids.szOID_CP_GOST_R3410EL)
			{
				hashOid = CryptoProInternals.CryptoProConstants.CryptoProOids.szOID_CP_GOST_R3411;
			}

			if (signerCertificate.PublicKey.EncodedParameters.Oid.Value == CryptoProInternals.CryptoProConstants.CryptoProOids.szOID_CP_GOST_R3410_12_256)
			{
				hashOid = CryptoProInternals.CryptoProConstants.CryptoProOids.szOID_CP_GOST_R3411_12_256;
			}

			if (signerCertificate.PublicKey.EncodedParameters.Oid.Value == CryptoProInternals.CryptoProConstants.CryptoProOids.szOID_CP_GOST_R3410_12_512)
			{
				hashOid = CryptoProInternals.CryptoProConstants.CryptoProOids.szOID_CP_GOST_R3411_12_512;
			}

			return MessageFunctions.DetachedSignMessage(data, signerCertificate.Handle, hashOid);
		}

		/// <summary>
		/// Проверяет электронную подпись.
		/// </summary>
		/// <param name="data">Подписываемые данные.</param>
		/// <param name="signatureMessage">Подпись.</param>
		/// <returns>Возвращает признак корректности подписи.</returns>
		public
		static bool VerifyDetachedMessageSignature(byte[] data, byte[] signatureMessage)
		{
			// The signer handle is required by the call but is discarded here.
			IntPtr intPtr = IntPtr.Zero;
			return MessageFunctions.VerifyDetachedMessageSignature(data, signatureMessage, out intPtr);
		}

		/// <inheritdoc cref="VerifyDetachedMessageSignature(byte[],byte[])"/>
		public
		static bool VerifyDetachedMessageSignature(byte[] data, byte[] signatureMessage, out X509Certificate2 signerCertificate)
		{
			IntPtr handle = IntPtr.Zero;
			if (MessageFunctions.VerifyDetachedMessageSignature(data, signatureMessage, out handle))
			{
				// A certificate is built from the signer handle only when verification succeeds;
				// on failure the out value is null.
				signerCertificate = new X509Certificate2(handle);
				return true;
			}
			signerCertificate = null;
			return false;
		}

		/// <summary>
		/// Возвращает список контейнеров.
		/// </summary>
		public static string[] ListContainers()
		{
			// The 2001 DH provider type is fixed here and does not depend on any instance's
			// ProvType.
			using (var customProvider = new ProviderContext(GostProvType.PROV_GOST_2001_DH))
				return customProvider.EnumerateContainers().ToArray();
		}

		public 
		static string ShowSelectContainerDialog()
		{
			using (var customProvider = new ProviderContext(GostProvType.PROV_GOST_2001_DH))
				return customProvider.ShowSelectContainerDialog();
		}

		public
		static X509Certificate2 GetCertificateFromContainer(string container, bool silent)
		{
			// A full provider is opened for the container only to read its certificate; the
			// certificate object is returned after the provider is disposed.
			using (var pr = new CryptoProProvider(container, silent))
			{
				return pr.GetProviderCertificate();
			}
		}

		public byte[] EncryptData(byte[] data, X509Certificate2 recipientCertificate)
		{
			// The sender's exchange key and the recipient's imported public key produce an
			// agreement key, and a fresh session key encrypts the data.
			using (UserKey sender = UserKey.FromProviderEncKey(_providerContext))
			using (UserKey recipient = UserKey.ImportPublicKey(_providerContext, recipientCertificate, ProvType))
			using (UserKey sendersRecipientsKey = sender.Import(recipient.ExportPublicKey()))
			using (UserKey session = UserKey.CreateSessionKey(_providerContext))
			{
				// The cipher parameters are read before the agreement key's algorithm is switched
				// to CALG_PRO_EXPORT. The receiver restores them from the message.
				var chiperiod = sendersRecipientsKey.GetChiperoid();
				byte[] IV = session.GetInitializationVector();
				// The IV is taken from the session key before the data is encrypted in one final
				// chunk.
				byte[] encryptedData = new EncryptionProcess(session).EncryptChunk(data, true);
				sendersRecipientsKey.SetAlgorithm(CryptoAPI.AlgorithmId.CALG_PRO_EXPORT);
				// The session key is wrapped under the agreement key, and the message packs the
				// wrapped key, the IV, the ciphertext and the cipher parameters.
				return new EncryptedMessage(
					session.ExportSessionKey(sendersRecipientsKey),
					IV,
					encryptedData,
					chiperiod
				).ToBytes();
			}
		}

		public byte[] DecryptData(byte[] data, X509Certificate2 senderCertificate)
		{
			// This mirrors EncryptData: the agreement key comes from this side's exchange key and
			// the sender's public key.
			EncryptedMessage message = EncryptedMessage.FromBytes(data);
			using (UserKey recipient = UserKey.FromProviderEncKey(_providerContext))
			using (UserKey sender = UserKey.ImportPublicKey(_providerContext, senderCertificate, ProvType))
			using (UserKey recipientsSendersKey = recipient.Import(sender.ExportPublicKey()))
			{
				// The export algorithm and the message's cipher parameters must be set before the
				// session key blob is unwrapped, matching the state the sender used when wrapping
				// it.
				recipientsSendersKey.SetAlgorithm(CryptoAPI.AlgorithmId.CALG_PRO_EXPORT);
				recipientsSendersKey.SetChiperiod(message.Chiperiod);
				using (UserKey session = recipientsSendersKey.Import(message.SessionKeyBlob))
				{
					// The sender's IV is restored before the ciphertext is decrypted as one final
					// chunk.
					session.SetInitializationVector(message.InitializationVector);
					return new DecryptionProcess(session).DecryptChunk(message.Data, true);
				}
			}
		}

		public
		Stream CreateEncryptionStream(Stream baseStream, X509Certificate2 recipientCertificate)
		{
			// The stream receives this instance's provider context.
			return new CryptoProEncryptionStream(_providerContext, recipientCertificate, baseStream);
		}

		public
		Stream CreateDecryptionStream(Stream baseStream, X509Certificate2 senderCertificate)
		{
			return new CryptoProDecryptionStream(_providerContext, senderCertificate, baseStream);
		}

		/// <summary>
		/// Вычисляет хэш-функцию для указанных данных.
		/// </summary>
		public byte[] CreateHash(byte[] data)
		{
			using (Hash myHash = new Hash(_providerContext, ProvType))
			{
				myHash.HashData(data);
				return myHash.GetValue();
			}
		}

		public
		byte[] EvaluateSignature(byte[] data)
		{
			using (Hash hash = new Hash(_providerContext, ProvType))
			{
				hash.HashData(data);
				// ForSignOnly picks the key: the signature key for sign-only containers, otherwise
				// the exchange key. It may read the key flags on first use.
				return hash.EvaluateSignature(ForSignOnly() ? CryptoAPI.KeySpecification.AT_SIGNATURE : CryptoAPI.KeySpecification.AT_KEYEXCHANGE);
			}
		}

		public
		bool VerifySignature(byte[] data, byte[] signature, X509Certificate2 certificate)
		{
			using (Hash hash = new Hash(_providerContext, ProvType))
			{
				hash.HashData(data);
				return hash.VerifySignature(signature, certificate, ProvType);
			}
		}

		public
		X509Certificate2 GetProviderCertificate()
		{
			lock (_guard)
			{
				// The certificate is created once under _guard. Creating it also sets SignOnly and
				// AnotherSignature.
				return _localCertificate ?? (_localCertificate = CreateCertificateFromContext());
			}
		}
		
		public string GetProviderType()
		{
			switch (ProvType)
			{
				case GostProvType.PROV_GOST_2001_DH:
					return "CryptoPro_2001_DH";
				case GostProvType.PROV_GOST_2012_256:
					return "CryptoPro_2012_256";
				case GostProvType.PROV_GOST_2012_512:
					return "CryptoPro_2012_512";
				default:
					// Any other ProvType value, including one read from a certificate's context,
					// makes this throw.
					throw new NotSupportedException("Unknown crypto provider gost type initialisation failed");
			}
		}

		public
		bool ForSignOnly()
		{
			// A value set explicitly takes precedence. Otherwise the flags are read from the key
			// through LoadKeyParametrs.
			if (SignOnly.HasValue)
			{
				return SignOnly.Value;
			}

			LoadKeyParametrs();

			if (SignOnly.HasValue)
			{
				return SignOnly.Value;
			}

			return false;
		}

		public
		bool ForAnotherSignature()
		{
			if (AnotherSignature.HasValue)
			{
				return AnotherSignature.Value;
			}

			LoadKeyParametrs();

			if (AnotherSignature.HasValue)
			{
				return AnotherSignature.Value;
			}

			return false;
		}

		public
		void LoadKeyParametrs()
		{
			// Both properties are overwritten, including values that were set explicitly.
			bool forSignOnly = false;
			bool anotherSign = false;
			UserKey.FromProvider(_providerContext, ref forSignOnly, ref anotherSign);
			
			AnotherSignature = anotherSign;
			SignOnly = forSignOnly;
		}

		#region Private fields
		private object _guard = new object();

		/// <summary>
		/// Контекст провайдера.
		/// </summary>
		private ProviderContext _providerContext;

		/// <summary>
		/// Локально кэшированный сертификат.
		/// </summary>
		private X509Certificate2 _localCertificate;
		#endregion

		#region Private members

		/// <summary>
		/// Создание сертификата из контекста.
		/// </summary>
		private
		X509Certificate2 CreateCertificateFromContext()
		{
			bool forSignOnly = false;
			bool anotherSign = false;

			// The key is opened only to read the two flags and the encoded certificate, and it is
			// disposed afterwards.
			using (UserKey userKey = UserKey.FromProvider(_providerContext, ref forSignOnly, ref anotherSign))
			{
				SignOnly = forSignOnly;
				AnotherSignature = anotherSign;
				return new X509Certificate2(userKey.GetEncodedCertificate());
			}
		}

		#endregion
	}
}
