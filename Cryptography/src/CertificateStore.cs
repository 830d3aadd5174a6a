namespace Velvotra.Cryptography
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Security.Cryptography;
	using System.Security.Cryptography.X509Certificates;

	using Exceptions;

	/// <summary>
	/// Хранилище сертификатов.
	/// </summary>
	public class CertificateStore : IEnumerable<X509Certificate2>
	{
		/// <summary>
		/// Guards AddWithLock, Remove and the snapshot in FindWithLock. Add, Find, Save and
		/// enumeration run without it.
		/// </summary>
		private object threadLock = new object();
		/// <summary>
		/// Создает экземпляр класса <see cref="CertificateStore"/>.
		/// </summary>
		private CertificateStore()
		{

		}

		/// <summary>
		/// Создает экземпляр класса <see cref="CertificateStore"/>.
		/// </summary>
		/// <param name="certificates">Сертификаты.</param>
		public
		CertificateStore(X509Certificate2[] certificates)
		{
			// An empty array gives an empty store.
			_certificateCollection = new X509Certificate2Collection(certificates);
		}

		/// <summary>
		/// Возвращает хранилище сертификатов открытое из файла.
		/// </summary>
		/// <param name="fileName">Имя файла с экспортированным хранилищем сертификатов.</param>
		public static
		CertificateStore OpenFile(string fileName)
		{
			try
			{
				X509Certificate2Collection certificateCollection = new X509Certificate2Collection();

				// Imports with an empty password. Exportable lets private keys loaded from the
				// file be exported again later.
				certificateCollection.Import(fileName, string.Empty, X509KeyStorageFlags.Exportable);

				CertificateStore certificateStore = new CertificateStore() { _certificateCollection = certificateCollection };
				return certificateStore;
			}
			catch (CryptographicException exception)
			{
				// Only CryptographicException is wrapped. Other exception types propagate
				// unchanged.
				throw new CryptoException(string.Format("Ошибка открытия хранилища сертификатов ({0}): {1}", fileName, exception.Message), exception);
			}
		}

		/// <summary>
		/// Сохраняет хранилище сертификатов в файл.
		/// </summary>
		/// <param name="fileName">Имя файла, в который будет сохранено хранилище.</param>
		public
		void Save(string fileName)
		{
			// A PKCS#7 export holds certificates only, so private keys are not written and a
			// reopened file has none.
			File.WriteAllBytes(fileName, _certificateCollection.Export(X509ContentType.Pkcs7));
		}

		/// <summary>
		/// Добавляет сертификат в хранилище.
		/// </summary>
		/// <param name="certificate">Добавляемый сертификат.</param>
		public
		void AddWithLock(X509Certificate2 certificate)
		{
			lock (threadLock)
			{
				// Serial numbers are compared case-insensitively via ToUpper. A certificate whose
				// serial is already present is ignored, so the first one added wins.
				if (!_certificateCollection.Cast<X509Certificate2>().Where(c => c.SerialNumber.ToUpper() == certificate.SerialNumber.ToUpper()).ToArray().Any())
				{
					_certificateCollection.Add(certificate);
				}
			}
		}

		/// <summary>
		/// Добавляет сертификат в хранилище.
		/// </summary>
		/// <param name="certificate">Добавляемый сертификат.</param>
		public
		void Add(X509Certificate2 certificate)
		{
			// No duplicate check and no lock, so repeated serials can enter here and are resolved
			// later by Find.
			_certificateCollection.Add(certificate);
		}

		/// <summary>
		/// Удаляет требуемый сертификат из хранилища.
		/// </summary>
		/// <param name="certificate">Сертификат, который требуется удалить.</param>
		public
		void Remove(X509Certificate2 certificate)
		{
			lock (threadLock)
			{
				_certificateCollection.Remove(certificate);
			}
		}

		/// <summary>
		/// Возвращает сертификат из хранилища с указанным серийным номером.
		/// </summary>
		/// <param name="serialNumber">Серийный номер.</param>
		public
		X509Certificate2 Find(string serialNumber)
		{
			// A null serialNumber throws here.
			X509Certificate2[] foundCertificates = _certificateCollection.Cast<X509Certificate2>().Where(c => c.SerialNumber.ToUpper() == serialNumber.ToUpper()).ToArray();

			if (foundCertificates.Length == 0)
			{
				return null;
			}

			if (foundCertificates.Length > 1)
			{
				// Duplicates are accepted when all share one thumbprint, or when every currently
				// valid match has the first match's thumbprint. If none is currently valid, All
				// over an empty sequence is true and the first match is returned.
				if (foundCertificates.All(cert => cert.Thumbprint == foundCertificates[0].Thumbprint) ||
				    foundCertificates.Where(x => x.NotAfter > DateTime.Now && x.NotBefore < DateTime.Now).All(cert => cert.Thumbprint == foundCertificates[0].Thumbprint))
				{
					return foundCertificates[0];
				}
				// Reached when differing certificates share the serial.
				throw new SerialNumberConflictException(foundCertificates[0].SerialNumber);
			}
			return foundCertificates[0];
		}

		/// <summary>
		/// Возвращает сертификат из хранилища с указанным серийным номером.
		/// </summary>
		/// <param name="serialNumber">Серийный номер.</param>
		public
		X509Certificate2 FindWithLock(string serialNumber)
		{
			X509Certificate2Collection cloneCollection;
			lock (threadLock)
			{
				// Copies references under the lock so the search runs outside it. The certificate
				// objects themselves are shared.
				cloneCollection = new X509Certificate2Collection(_certificateCollection);
			}
			var result = cloneCollection.Cast<X509Certificate2>().Where(c => c.SerialNumber.ToUpper() == serialNumber.ToUpper()).ToArray();
			if (result.Length == 0)
			{
				return null;
			}

			if (result.Length > 1)
			{
				if (result.All(cert => cert.Thumbprint == result[0].Thumbprint) ||
				    result.Where(x => x.NotAfter > DateTime.Now && x.NotBefore < DateTime.Now).All(cert => cert.Thumbprint == result[0].Thumbprint))
				{
					return result[0];
				}
				throw new SerialNumberConflictException(result[0].SerialNumber);
			}
			return result[0];
		}

		/// <inheritdoc cref="IEnumerable.GetEnumerator"/>
		public
		IEnumerator<X509Certificate2> GetEnumerator()
		{
			// Enumerates the live collection without taking threadLock.
			return _certificateCollection.Cast<X509Certificate2>().GetEnumerator();
		}

		/// <inheritdoc cref="IEnumerable.GetEnumerator"/>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#region private fields

		private X509Certificate2Collection _certificateCollection;

		#endregion
	}
}
