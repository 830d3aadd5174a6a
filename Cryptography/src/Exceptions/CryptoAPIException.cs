using System;
using System.ComponentModel;

namespace Velvotra.Cryptography.Exceptions
{
	/// <summary>
	/// Исключение, возвращаемое при наличии в хранилище нескольких сертификатов с одним серийным номером
	/// </summary>
	public class SerialNumberConflictException : CertificateStoreException
	{
		public SerialNumberConflictException(string serial) 
			: base ("Найдено несколько сертификатов с заданным серийным номером (" + 
				  serial + ") в хранилище сертификатов") { }
	}


	/// <summary>
	/// Исключение, возвращаемое при ошибке в функциях CryptoAPI
	/// </summary>
	public class CryptoAPIException : CryptoException
	{
		/// <summary>
		/// The code is formatted as hex, so for example error 259 appears as 103, followed by the
		/// system message for that code.
		/// </summary>
		public CryptoAPIException(string functionName, int errorCode)
			: base(String.Format("Функция {0} вернула ошибку ({1:X}) \"{2}\"", functionName, errorCode, new Win32Exception(errorCode).Message))
		{
		}
	}
}
