using System;
using System.Collections.Specialized;
using System.Runtime.InteropServices;
using Velvotra.Crypto;

namespace Velvotra.MailCore
{
	/// <summary>
	/// Выбор контейнера, сертификат из его кодированного вида и поля субъекта сертификата
	/// </summary>
	public static class CryptoProProvider
	{
		// X509_ASN_ENCODING | PKCS_7_ASN_ENCODING
		private const uint Encoding = 65537;

		[DllImport("crypt32.dll", SetLastError = true)]
		private static extern unsafe _CERT_CONTEXT* CertCreateCertificateContext(uint encoding, byte* encoded, uint length);

		public static string SelectContainer()
		{
			return CryptoPro.SelectContainer();
		}

		public static unsafe Certificate CreateCertificate(byte[] encoded)
		{
			if (encoded == null || encoded.Length == 0)
				throw new CryptoException("Сертификат пуст.");
			fixed (byte* p = encoded)
			{
				_CERT_CONTEXT* context = CertCreateCertificateContext(Encoding, p, (uint)encoded.Length);
				if (context == null)
					throw new CryptoException("Сертификат не читается.");
				return new Certificate(0, context);
			}
		}

		/// <summary>
		/// "CN=Иванов, O=\"Орг, ООО\", C=RU" дает CN, O и C; запятые внутри кавычек остаются в значении
		/// </summary>
		public static StringDictionary SplitX509Fields(string subject)
		{
			StringDictionary fields = new StringDictionary();
			int start = 0;
			bool quoted = false;
			for (int i = 0; i <= subject.Length; i++)
			{
				if (i < subject.Length && subject[i] == '"')
					quoted = !quoted;
				else if (i == subject.Length || (!quoted && subject[i] == ','))
				{
					string part = subject.Substring(start, i - start);
					int eq = part.IndexOf('=');
					if (eq > 0)
						fields[part.Substring(0, eq).Trim()] = part.Substring(eq + 1).Trim().Trim('"');
					start = i + 1;
				}
			}
			return fields;
		}
	}

	/// <summary>
	/// Ошибка работы с сертификатом подписи
	/// </summary>
	public class CryptoException : Exception
	{
		public CryptoException(string message) : base(message)
		{
		}
	}
}
