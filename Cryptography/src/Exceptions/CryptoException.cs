using System;

namespace Velvotra.Cryptography.Exceptions
{
	/// <summary>
	/// Базовое исключение криптографических операций
	/// </summary>
	public class CryptoException : Exception
	{
		public CryptoException(string message) : base(message) { }

		public CryptoException(string message, Exception innerException) : base(message, innerException) { }
	}

	/// <summary>
	/// Исключение при работе с хранилищем сертификатов
	/// </summary>
	public class CertificateStoreException : CryptoException
	{
		public CertificateStoreException(string message) : base(message) { }
	}
}
