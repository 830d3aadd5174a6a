/*
 * Declares a disposable crypto provider contract: encrypt and decrypt byte arrays or streams
 * against a peer certificate, sign data and verify signatures, and report the provider's own
 * certificate, type and key kind.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace Velvotra.Cryptography
{
	/// <summary>
	/// Провайдер криптографии
	/// </summary>
	public interface ICryptoProvider : IDisposable
	{
		byte[] EncryptData(byte[] data, X509Certificate2 recipientCertificate);
		byte[] DecryptData(byte[] data, X509Certificate2 senderCertificate);

		Stream CreateEncryptionStream(Stream baseStream, X509Certificate2 recipientCertificate);
		Stream CreateDecryptionStream(Stream baseStream, X509Certificate2 senderCertificate);

		/// <summary>
		/// Takes no certificate, unlike VerifySignature.
		/// </summary>
		byte[] EvaluateSignature(byte[] data);
		bool VerifySignature(byte[] data, byte[] signature, X509Certificate2 certificate);

		X509Certificate2 GetProviderCertificate();
		string GetProviderType();
		bool ForSignOnly();
		bool ForAnotherSignature();
    }
}
