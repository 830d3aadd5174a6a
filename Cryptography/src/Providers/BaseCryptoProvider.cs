/*
 * Routes signing, signature checks, container selection and certificate lookup to a concrete
 * provider chosen by the static ActiveSystem setting. The static methods read ActiveSystem on each
 * call, so changing it redirects all later calls. The constructor picks and stores a provider
 * once. GetProviderCertificate reads ActiveSystem again and casts the stored object to match, so
 * the setting must stay the same between construction and that call. CryptoPro and TestXor both
 * dispatch to CryptoProProvider.
 */
namespace Velvotra.Cryptography.Providers
{
	using System;
	using System.Security.Cryptography.X509Certificates;

	/// <summary>
	/// Базовый провайдер для работы с сертификатами.
	/// </summary>
	public class BaseCryptoProvider : IDisposable
	{
		/// <summary>
		/// Создает экземпляр класса <see cref="BaseCryptoProvider"/>.
		/// </summary>
		/// <param name="containerName">Адрес контейнера.</param>
		public BaseCryptoProvider(string containerName, bool silent)
		{
			// With None the stored provider stays null. A value outside the listed cases throws
			// NotSupportedException. TestXor builds a CryptoProProvider exactly as CryptoPro does.
			switch (ActiveSystem)
			{
				case CryptoSystem.CryptoPro:
					_provider = new CryptoProProvider(containerName, silent);
					return;
				case CryptoSystem.RSA:
					_provider = new RsaCryptoProvider(containerName, silent);
					return;
				case CryptoSystem.TestXor:
					_provider = new CryptoProProvider(containerName, silent);
					return;
				default:
					throw new NotSupportedException("Unknown crypto provider");
				case CryptoSystem.None:
					return;
			}
		}

		/// <summary>
		/// Typed as object because it holds either provider type; GetProviderCertificate casts it
		/// according to the current ActiveSystem.
		/// </summary>
		private object _provider {get; set;}

		/// <summary>
		/// Функция создающая электронную подпись.
		/// </summary>
		/// <param name="data">Информация для подписания.</param>
		/// <param name="signerCertificate">Сертификат подписанта.</param>
		/// <returns>Подпись.</returns>
		public static byte[] CreateDetachedMessageSignature(byte[] data, X509Certificate2 signerCertificate)
		{
			// None throws here instead of returning an empty result, because a signature cannot be
			// produced without a provider.
			switch (ActiveSystem)
			{
				case CryptoSystem.CryptoPro:
					return CryptoProProvider.CreateDetachedMessageSignature(data, signerCertificate);
				case CryptoSystem.RSA:
					return RsaCryptoProvider.CreateDetachedMessageSignature(data, signerCertificate);
				case CryptoSystem.TestXor:
					return CryptoProProvider.CreateDetachedMessageSignature(data, signerCertificate);
				default:
					throw new ArgumentOutOfRangeException();
				case CryptoSystem.None:
					throw new NotSupportedException("Unknown crypto provider");
			}
		}

		/// <summary>
		/// Проверяет электронную подпись.
		/// </summary>
		/// <param name="data">Подписываемые данные.</param>
		/// <param name="signatureMessage">Подпись.</param>
		/// <param name="signerCertificate">Сертификат подписанта (нужен для RSA: подпись RSA его не содержит).</param>
		/// <returns>Возвращает признак корректности подписи.</returns>
		public static bool VerifyDetachedMessageSignature(byte[] data, byte[] signatureMessage, X509Certificate2 signerCertificate = null)
		{
			// The certificate is passed on only for RSA, whose signature does not carry it. The
			// CryptoPro path verifies from the data and the signature alone.
			switch (ActiveSystem)
			{
				case CryptoSystem.CryptoPro:
					return CryptoProProvider.VerifyDetachedMessageSignature(data, signatureMessage);
				case CryptoSystem.RSA:
					return RsaCryptoProvider.VerifyDetachedMessageSignature(data, signatureMessage, signerCertificate);
				case CryptoSystem.TestXor:
					return CryptoProProvider.VerifyDetachedMessageSignature(data, signatureMessage);
				default:
					throw new ArgumentOutOfRangeException();
				case CryptoSystem.None:
					throw new NotSupportedException("Unknown crypto provider");
			}
		}

		/// <summary>
		/// Shared by every instance and static call in the process. Set it before constructing a
		/// provider or calling any static method here.
		/// </summary>
		public static CryptoSystem ActiveSystem { get; set; }

		public static string ShowSelectContainerDialog()
		{
			switch (ActiveSystem)
			{
				case CryptoSystem.CryptoPro:
					return CryptoProProvider.ShowSelectContainerDialog();
				case CryptoSystem.RSA:
					return RsaCryptoProvider.ShowSelectContainerDialog();
				case CryptoSystem.TestXor:
					return CryptoProProvider.ShowSelectContainerDialog();
				default:
					throw new ArgumentOutOfRangeException();
				case CryptoSystem.None:
					// None returns an empty container name without showing any dialog.
					return string.Empty;
			}
		}

		/// <summary>
		/// Возвращает сертификат для текущего провайдера.
		/// </summary>
		public X509Certificate2 GetProviderCertificate()
		{
			// TestXor returns null here, although the constructor still created a
			// CryptoProProvider for it.
			switch (ActiveSystem)
			{
				case CryptoSystem.CryptoPro:
					return ((CryptoProProvider)_provider).GetProviderCertificate();
				case CryptoSystem.RSA:
					return ((RsaCryptoProvider)_provider).GetProviderCertificate();
				default:
					throw new ArgumentOutOfRangeException();
				case CryptoSystem.None:
				case CryptoSystem.TestXor:
					return null;
			}
		}

		/// <summary>
		/// Возвращает сертификат из контейнера.
		/// </summary>
		/// <param name="container">Имя контейнера.</param>
		/// <returns>Сертификат.</returns>
		public 
		static X509Certificate2 GetCertificateFromContainer(string container, bool silent)
		{
			switch (ActiveSystem)
			{
				case CryptoSystem.CryptoPro:
					return CryptoProProvider.GetCertificateFromContainer(container, silent);
				case CryptoSystem.RSA:
					// The RSA lookup takes only the container name; silent affects the CryptoPro
					// path alone.
					return RsaCryptoProvider.GetCertificateFromContainer(container);
				default:
					throw new ArgumentOutOfRangeException();
				case CryptoSystem.None:
				case CryptoSystem.TestXor:
					return null;
			}
		}

		#region Члены IDisposable
		/// <inheritdoc cref="IDisposable.Dispose"/>
		public void Dispose()
		{
		}
		#endregion
	}
}
