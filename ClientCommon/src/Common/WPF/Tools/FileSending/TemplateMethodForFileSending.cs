/*
 * Sends a file or byte array to a server in parts through three calls a subclass supplies:
 * SendFirstPart opens a transfer and returns its Guid, SendNextPart sends each following part
 * under that Guid, and SendCancel abandons it. Execute(options) picks the source, wraps it in a
 * stream and hands it to ExecuteEx, which slices the stream, retries failed calls up to
 * MaxAttempts and raises Started, Execution and then Finished or Canceled events. Progress lives
 * in the CurrentPart and CurrentAttempts properties. The convenience overloads pass the instance
 * itself as its options, so they must set its properties before delegating.
 */
namespace Velvotra.Common.WPF.Tools.FileSending
{
    using System;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Шаблонный метод для отправки файла на сервер
    /// </summary>
    public abstract class TemplateMethodForFileSending : TemplateMethods.TemplateMethod<IDetailFileSending, IOptionsFileSending, Guid>, IDetailFileSending
    {
        /// <summary>
        /// Отправка первой части
        /// </summary>
        /// <param name="partCurrent">Первая часть для отправки</param>
        protected abstract Guid SendFirstPart(byte[] partCurrent);

        /// <summary>
        /// Отправка последующих частей
        /// </summary>
        /// <param name="transportId">Сквозной идентификатор</param>
        /// <param name="partCurrent">Последующая часть для отправки</param>
        protected abstract bool SendNextPart(Guid transportId, byte[] partCurrent);

        /// <summary>
        /// Отправка сообщения об отмене отправки
        /// </summary>
        /// <param name="transportId">Сквозной идентификатор</param>
        protected abstract void SendCancel(Guid transportId);

        /// <summary>
        /// Отправка файла
        /// </summary>
        /// <param name="filePath">Полный путь к файлу</param>
        /// <param name="partSize">Размер фрагмента</param>
        /// <param name="maxAttempts">Кол-во попыток получения</param>
        public virtual Guid Execute(string filePath, int partSize, int maxAttempts)
        {
            // FileData is cleared because Execute(options) reads from FileData whenever it is
            // non-empty, which would otherwise override the new path.
            this.FilePath = filePath;
            this.FileData = null;
            this.PartSize = partSize;
            this.MaxAttempts = maxAttempts;
            return this.Execute(this);
        }
        /// <summary>
        /// Отправка файла
        /// </summary>
        /// <param name="fileData">Файл в бинарных данных. Если String.IsNullOrEmpty(IOptionsFileSending.FilePath) = true, то произведим отправку файла</param>
        /// <param name="partSize">Размер фрагмента</param>
        /// <param name="maxAttempts">Кол-во попыток получения</param>
        public virtual Guid Execute(byte[] fileData, int partSize, int maxAttempts)
        {
            // FilePath is not reset, so a path from an earlier call stays set; the stream still
            // comes from this data whenever it is non-empty.
            this.FileData = fileData;
            this.PartSize = partSize;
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
        /// Размер фрагмента
        /// </summary>
        public int PartSize { get; protected set; }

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
        /// Отправка файла
        /// </summary>
        /// <param name="fileStream">Файл</param>
        /// <param name="options">Параметры отправки файла</param>
        private Guid ExecuteEx(Stream fileStream, IOptionsFileSending options)
        {
            // Result doubles as the transfer Guid: it stays Guid.Empty until SendFirstPart returns
            // a non-empty id, and the finally block uses it to choose between Finished and
            // Canceled.
            this.Result = Guid.Empty;
            bool success = false;
            // This return happens before the try block, so no event is raised and IsExecute is
            // left unchanged.
            if ((fileStream != null && fileStream.Length == 0) || options == null) {
                return this.Result;
            }

            // Runs after every attempt: a failed attempt uses up one try, and a successful one
            // advances CurrentPart.
            Func<bool> incPartIsCancellation = () => {
                if (!success) {
                    this.CurrentAttempts++;
                }
                else {
                    this.CurrentPart++;
                }
                // CurrentAttempts reaching MaxAttempts stops the run; when a server transfer was
                // started, it is cancelled and the Guid is cleared, so Finished
                // is never raised.
                if (this.IsCancellation || this.CurrentAttempts == this.MaxAttempts) {
                    if (this.Result != Guid.Empty) {
                        try {
                            this.SendCancel(this.Result);
                        }
                        finally {
                            this.Result = Guid.Empty;
                        }
                    }
                    return true;
                }
                return false;
            };

            bool oldValue = this.IsExecute;
            this.IsExecute = true;
            try {
                this.Message = "Отправка файла";
                this.FilePath = options.FilePath;
                this.CurrentAttempts = 0;
                // A MaxAttempts of 0 is treated as one attempt, so each send loop runs at least
                // once.
                this.MaxAttempts = options.MaxAttempts == 0 ? 1 : options.MaxAttempts;
                this.CurrentPart = 0;
                this.PartSize = options.PartSize;
                // Parts after the first are counted by truncating division: 10 bytes with PartSize
                // 4 gives 2, and PartSize 0 or larger than the stream gives 1.
                this.PartsCount = (this.PartSize == 0 || (int)fileStream.Length == 0 || this.PartSize > (int)fileStream.Length ? 1 : (int)fileStream.Length / this.PartSize);
                // The first part holds PartSize bytes, or the whole stream when PartSize is 0 or
                // exceeds its length; the read leaves the position just after it for the loop
                // below.
                var partCurrent = new byte[this.PartSize];
                if (this.PartSize == 0 || this.PartSize > fileStream.Length) {
                    partCurrent = new byte[fileStream.Length];
                }
                fileStream.Position = 0;
                fileStream.Read(partCurrent, 0, partCurrent.Length);
                this.OnStartedMethod();
                this.OnExecutionMethod();
                while (false == success && this.CurrentAttempts < this.MaxAttempts) {
                    try {
                        this.Result = this.SendFirstPart(partCurrent);
                        success = (this.Result != Guid.Empty);
                        if (incPartIsCancellation()) {
                            return this.Result;
                        }
                    }
                    finally {
                        this.OnExecutionMethod();
                    }
                }
                if (success) {
                    // Attempts are reset only here, so failures on all following parts share one
                    // MaxAttempts budget rather than one per part.
                    this.CurrentAttempts = 0;
                    // CurrentPart is already 1 after the first part, so this needs PartsCount more
                    // successful sends. For 10 bytes with PartSize 4 they carry bytes 4–7 and then
                    // the last 2; for 8 bytes the final read gets nothing and an empty array is
                    // sent.
                    while (this.CurrentPart < this.PartsCount + 1) {
                        success = false;
                        partCurrent = new byte[this.PartSize];
                        int nBytes = fileStream.Read(partCurrent, 0, this.PartSize);
                        // A short read at the end of the stream is trimmed, so the part holds
                        // exactly the bytes read.
                        if (nBytes < this.PartSize) {
                            var tempPartCurrent = new byte[nBytes];
                            Array.Copy(partCurrent, tempPartCurrent, nBytes);
                            partCurrent = tempPartCurrent;
                        }
                        // A retry resends the same bytes, because the stream is read only once per
                        // part above.
                        while (false == success && this.CurrentAttempts < this.MaxAttempts) {
                            try {
                                success = this.SendNextPart(this.Result, partCurrent);
                                if (incPartIsCancellation()) {
                                    return this.Result;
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
                // Every stop path that leaves Result empty, including cancellation, raises
                // Canceled.
                if (this.Result != Guid.Empty) {
                    this.OnFinishedMethod();
                } else {
                    this.OnCanceledMethod();
                }
                // The previous flag is restored rather than set to false, because Execute(options)
                // also sets and restores it around this call.
                this.IsExecute = oldValue;
            }
        }

        /// <summary>
        /// Шаблонный метод
        /// </summary>
        /// <param name="options">Параметры отправки файла</param>
        public override Guid Execute(IOptionsFileSending options)
        {
            if (options == null) {
                throw new System.NullReferenceException();
            }
            // By operator precedence this throws when there is neither a path nor data, or when a
            // rooted path names a missing file; a relative path skips the existence check.
            if (string.IsNullOrEmpty(options.FilePath) && options.FileData?.Any() != true || (!File.Exists(options.FilePath) && Path.IsPathRooted(options.FilePath))) {
                throw new FileNotFoundException();
            }

            bool oldValue = this.IsExecute;
            this.IsExecute = true;

            try {
                // Non-empty FileData wins over FilePath; the file is opened for reading only when
                // no data is given.
                using (Stream fileStream = (options.FileData == null || false == options.FileData.Any()) ? new FileStream(options.FilePath, FileMode.Open, FileAccess.Read) : new MemoryStream(options.FileData)) {
                    try {
                        // An empty source is rejected with a user-facing error, so ExecuteEx never
                        // receives a zero-length stream from here.
                        if (fileStream.Length == 0) {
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

    }
}
