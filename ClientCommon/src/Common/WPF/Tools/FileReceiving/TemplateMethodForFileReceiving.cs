namespace Velvotra.Common.WPF.Tools.FileReceiving
{
    using System;
    using System.IO;

	/// <summary>
	/// Шаблонный метод для получения файла с сервера
	/// </summary>
	public abstract class TemplateMethodForFileReceiving : TemplateMethods.TemplateMethod<IDetailFileReceiving, IOptionsFileReceiving, bool>, IDetailFileReceiving
	{
		/// <summary>
		/// Получение кол-ва частей
		/// </summary>
		protected abstract int ReceiveCountPart();

		/// <summary>
		/// Получение последующей части
		/// </summary>
		/// <param name="part">Идентификатор фрагмента</param>
		protected abstract byte[] ReceiveNextPart(int part);

		/// <summary>
		/// Получение файла
		/// </summary>
		/// <param name="filePath">Полный путь к файлу</param>
		/// <param name="maxAttempts">Кол-во попыток получения</param>
		public virtual bool Execute(string filePath, int maxAttempts)
		{
			this.FilePath = filePath;
			this.MaxAttempts = maxAttempts;
			return this.Execute(this);
		}
		/// <summary>
		/// Получение файла
		/// </summary>
		/// <param name="fileData">Файл в бинарных данных. Если String.IsNullOrEmpty(IOptionsFileReceiving.FilePath) = true, то произведем загрузку файла в бинарные данные</param>
		/// <param name="maxAttempts">Кол-во попыток получения</param>
		public virtual bool Execute(byte[] fileData, int maxAttempts)
		{
			this.FileData = fileData;
			this.FilePath = null;
			this.MaxAttempts = maxAttempts;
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
		/// Кол-во фрагментов
		/// </summary>
		public int PartsCount { get; protected set; }

		/// <summary>
		/// Текущий фрагмент
		/// </summary>
		public int CurrentPart { get; protected set; }

		/// <summary>
		/// Кол-во попыток
		/// </summary>
		public int MaxAttempts { get; protected set; }

		/// <summary>
		/// Текущее кол-во попыток
		/// </summary>
		public int CurrentAttempts { get; protected set; }

		/// <summary>
		/// Получение файла
		/// </summary>
		/// <param name="fileStream">Файл</param>
		/// <param name="options">Параметры получения</param>
		private bool ExecuteEx(Stream fileStream, IOptionsFileReceiving options)
		{
			this.Result = false;
			bool success = false;
			if (fileStream == null || options == null) {
				return this.Result;
			}

			// incPart is false for the count request, so a successful count does not advance
			// CurrentPart.
			Func<bool, bool> incPartIsCancellation = (bool incPart) => {
				if (false == success) {
					this.CurrentAttempts++;
				}
				else if (incPart) {
					this.CurrentPart++;
				}
				if (this.IsCancellation || this.CurrentAttempts == this.MaxAttempts) {
					if (success) {
						this.Result = false;
					}
					return true;
				}
				return false;
			};

			bool oldValue = this.IsExecute;
			this.IsExecute = true;
			try {
				this.Message = "Получение файла";
				this.FilePath = options.FilePath;
				this.CurrentAttempts = 0;
				this.MaxAttempts = options.MaxAttempts == 0 ? 1 : options.MaxAttempts;
				this.CurrentPart = 0;
				this.OnStartedMethod();
				this.OnExecutionMethod();
				while (false == success && this.CurrentAttempts < this.MaxAttempts) {
					try {
						this.PartsCount = this.ReceiveCountPart();
						// A positive part count is treated as success, and Result is set from it
						// on every attempt.
						bool bSuccess = this.Result = this.PartsCount > 0;
						success = bSuccess;
						if (incPartIsCancellation(false)) {
							return this.Result;
						}
					}
					finally {
						this.OnExecutionMethod();
					}
				}

				if (success) {
					this.CurrentAttempts = 0;
					while (CurrentPart < this.PartsCount) {
						success = false;
						while (false == success && this.CurrentAttempts < this.MaxAttempts) {
							try {
								var part = this.ReceiveNextPart(this.CurrentPart);
								// A null or empty part counts as a failed attempt. As with
								// sending, attempts are not reset between parts.
								bool bSuccess = this.Result = part != null && part.Length > 0;
								success = bSuccess;
								if (incPartIsCancellation(true)) {
									return this.Result;
								}
								if (success) {
									// The write happens after the cancellation check, so a part
									// that arrives just as cancellation is requested is not
									// written.
									fileStream.Write(part, 0, part.Length);
								}
							}
							finally {
								this.OnExecutionMethod();
							}
						}
					}
				}
				return this.Result;
			}
			finally {
				if (this.Result) {
					this.OnFinishedMethod();
				}
				else {
					this.OnCanceledMethod();
				}
				this.IsExecute = oldValue;
			}
		}

		/// <summary>
		/// Шаблонный метод
		/// </summary>
		/// <param name="options">Параметры получения файла</param>
		public override bool Execute(IOptionsFileReceiving options)
		{
			if (options == null) {
				throw new System.NullReferenceException();
			}

			// Despite its name, this flag means the target is a rooted path, which selects file
			// output; otherwise the data is gathered in memory.
			var fileExists = (false == string.IsNullOrEmpty(options.FilePath) && Path.IsPathRooted(options.FilePath));
			if (fileExists && false == Directory.Exists(Path.GetDirectoryName(options.FilePath))) {
				Directory.CreateDirectory(Path.GetDirectoryName(options.FilePath));
			}

			bool oldValue = this.IsExecute;
			this.IsExecute = true;
			try {
				using (Stream fileStream = fileExists ? new FileStream(options.FilePath, FileMode.Create, FileAccess.Write) : (Stream)new MemoryStream()) {
					bool bResult = false;
					try {
						if (fileStream.Length > 0) {
							fileStream.SetLength(0);
						}
						bResult = this.ExecuteEx(fileStream, options);
						return bResult;
					}
					finally {
						// Received bytes are copied into FileData only when the call came through
						// the instance's own overloads, where the options object is this instance.
						if (fileStream is MemoryStream && options.Equals(this)) {
							this.FileData = new byte[fileStream.Length];
							fileStream.Position = 0;
							fileStream.Read(this.FileData, 0, this.FileData.Length);
						}
						fileStream.Close();
						// A partial or failed download is deleted after the stream closes, so no
						// incomplete file is left behind.
						if (fileStream is FileStream && false == bResult && File.Exists(options.FilePath)) {
							File.Delete(options.FilePath);
						}
					}
				}
			}
			finally {
				this.IsExecute = oldValue;
			}
		}
    }
}
