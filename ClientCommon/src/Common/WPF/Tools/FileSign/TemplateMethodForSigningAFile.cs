namespace Velvotra.Common.WPF.Tools.FileSign
{
	using System.IO;
	using System.Linq;
	using Velvotra.Cryptography.Providers;

	/// <summary>
	/// Шаблонный метод для подписи файла
	/// </summary>
	public abstract class TemplateMethodForSigningAFile : TemplateMethods.TemplateMethod<IDetailSigningAFile, IOptionsSigningAFile, byte[]>, IDetailSigningAFile
	{
		/// <summary>
		/// Подпись файла
		/// </summary>
		/// <param name="filePath">Полный путь к файлу</param>
		/// <param name="container">Имя контейнера (название сертификата). Если null, то будет вызван диалог выбора сертификата.</param>
		public virtual byte[] Execute(string filePath, string container)
		{
			// Mutates this instance's own state and then passes the instance itself as the
			// options, so two concurrent calls on one object would overwrite each other's path and
			// container.
			this.FilePath = filePath;
			this.FileData = null;
			this.Container = container;
			return this.Execute(this);
		}
		/// <summary>
		/// Подпись файла
		/// </summary>
		/// <param name="fileData">Файл в бинарных данных. Если String.IsNullOrEmpty(IOptionsSigningAFile.FilePath) = true, то будет создан временный файл.</param>
		/// <param name="container">Имя контейнера (название сертификата). Если null, то будет вызван диалог выбора сертификата.</param>
		public virtual byte[] Execute(byte[] fileData, string container)
		{
			this.FileData = fileData;
			this.Container = container;
			return this.Execute(this);
		}

		/// <summary>
		/// Выполняется ли в текущий момент процесс?
		/// </summary>
		public override bool IsExecute {
			get {
				return this._isExecute;
			}
			protected set {
				this._isExecute = value;
			}
		}
		private bool _isExecute = false;

		/// <summary>
		/// Полный путь к файлу
		/// </summary>
		public string FilePath { get; protected set; }

		/// <summary>
		/// Файл в бинарных данных
		/// </summary>
		public byte[] FileData { get; protected set; }

		/// <summary>
		/// Имя контейнера (название сертификата). Если null, то будет вызван диалог выбора сертификата.
		/// </summary>
		public string Container { get; set; }

		/// <summary>
		/// Используемый сертификат.
		/// </summary>
		public System.Security.Cryptography.X509Certificates.X509Certificate2 Certificate { get; protected set; }

		/// <summary>
		/// Подпись файла
		/// </summary>
		/// <param name="fileStream">Файл</param>
		/// <param name="options">Параметры подписи файла</param>
		private byte[] ExecuteEx(Stream fileStream, IOptionsSigningAFile options)
		{
			this.Result = new byte[0];

			if ((fileStream != null && fileStream.Length == 0) || options == null) {
				return this.Result;
			}

			bool oldValue = this.IsExecute;
			this.IsExecute = true;
			try {
				this.FilePath = options.FilePath;
				// An empty container opens the selection dialog; an empty choice from that dialog
				// ends the run with an empty result.
				this.Container = string.IsNullOrEmpty(options.Container) ? CryptoProProvider.ShowSelectContainerDialog() : options.Container;
				if (string.IsNullOrEmpty(this.Container) || this.IsCancellation) {
					return this.Result;
				}

				this.Certificate = CryptoProProvider.GetCertificateFromContainer(this.Container, false);
				this.OnStartedMethod();
				this.OnExecutionMethod();

				// HasSatisfy is checked only after the certificate is loaded, so a subclass can
				// inspect Certificate when it decides.
				if (false == this.HasSatisfy() || this.IsCancellation) {
					return this.Result;
				}

				this.OnExecutionMethod();
				// The whole file is read into memory at once; a single Read is relied on to fill
				// the buffer.
				var fileData = new byte[fileStream.Length];
				fileStream.Position = 0;
				if (fileStream.Read(fileData, 0, fileData.Length) <= 0 || this.IsCancellation) {
					return this.Result;
				}

				this.OnExecutionMethod();
				// The signature is detached, so the result holds only the signature and not the
				// file content.
				this.Result = CryptoProProvider.CreateDetachedMessageSignature(fileData, this.Certificate);
				if (false == (bool)this.Result?.Any() || this.IsCancellation) {
					return this.Result;
				}
				return this.Result;
			}
			finally {
				this.OnExecutionMethod();
				if ((bool)this.Result?.Any()) {
					this.OnFinishedMethod();
				} else {
					this.OnCanceledMethod();
				}
				this.IsExecute = oldValue;
			}
		}

		/// <summary>
		/// Шаблонный метод
		/// </summary>
		/// <param name="options">Параметры подписи файла</param>
		public override byte[] Execute(IOptionsSigningAFile options)
		{
			if (options == null) {
				throw new System.NullReferenceException();
			}
			// The file must exist only for a rooted path; a relative path that does not exist is
			// not rejected here and fails later when the FileStream opens.
			if (string.IsNullOrEmpty(options.FilePath) && options.FileData?.Any() != true || (!File.Exists(options.FilePath) && Path.IsPathRooted(options.FilePath))) {
				throw new FileNotFoundException();
			}

			bool oldValue = this.IsExecute;
			this.IsExecute = true;

			try {
				// Non-empty FileData takes priority over FilePath, even when both are set.
				using (Stream fileStream = (options.FileData == null || false == options.FileData.Any()) ? new FileStream(options.FilePath, FileMode.Open, FileAccess.Read) : new MemoryStream(options.FileData)) {
					try {
						if (fileStream.Length == 0) {
							// An empty stream throws here, so the empty-stream check inside
							// ExecuteEx is never reached through this path.
							throw new UserErrorException("Файл пуст или не читается.");
						}
						return this.ExecuteEx(fileStream, options);
					}
					finally {
						fileStream.Close();
					}
				}
			}
			finally {
				this.IsExecute = oldValue;
			}
		}

		/// <summary>
		/// Имеет ли место возможность выполнения?
		/// </summary>
		protected abstract bool HasSatisfy();
	}

}
