namespace Velvotra.Common.WPF.AttachedDocuments.DataModel
{
    using System;
    using Velvotra.Common.WPF.Tools.FileReceiving;

    /// <summary>
    /// Downloads a document file by id through the contract delegates. The base template gets the
    /// part count and each part from the two overrides below, which read DocumentId and Contract.
    /// </summary>
    public class ServerMethodForFileReceiving : TemplateMethodForFileReceiving, IDocumentToFileReceiving, IOptionsFileReceiving
    {
        /// <summary>
        /// Optional cancellation check. When it is absent, the download is never reported as
        /// cancelled.
        /// </summary>
        private Func<bool> isCancellationEx;

        public ServerMethodForFileReceiving()
        {
        }

        public ServerMethodForFileReceiving(Func<bool> isCancellation)
            : this()
        {
            this.isCancellationEx = isCancellation;
        }

        public ServerMethodForFileReceiving(int documentId, IContractServerMethodForFileReceiving contract, Func<bool> isCancellation = null)
            : this(isCancellation)
        {
            this.DocumentId = documentId;
            this.Contract = contract;
        }

        public override bool IsCancellation
        {
            get { return this.isCancellationEx != null ? this.isCancellationEx() : false; }
        }

        /// <summary>
        /// Id документа
        /// </summary>
        public int DocumentId { get; private set; }

        /// <summary>
        /// Контракт к серверу
        /// </summary>
        public IContractServerMethodForFileReceiving Contract { get; private set; }

        protected override int ReceiveCountPart()
        {
            // With no contract or no delegate, the file reports zero parts.
            return this.Contract?.GetFilePartCount?.Invoke(this.DocumentId) ?? 0;
        }

        protected override byte[] ReceiveNextPart(int part)
        {
            // With no contract or no delegate, this yields null instead of a part.
            return this.Contract?.GetFilePartNext?.Invoke(this.DocumentId, part);
        }

        /// <summary>
        /// Загрузка файла вызовом методов к серверу постепенно получая части (byte[]) из файла
        /// </summary>
        /// <param name="file">Данные файла для загрузки</param>
        /// <param name="saveToBytes">Будет ли сохраняться в память, находится ли файл в ереестре выбранных документов</param>
        /// <returns>Результат</returns>
        public bool Execute(IDocumentToFileReceiving file, bool saveToBytes = false)
        {
            // saveToBytes picks the in-memory FileData target over FilePath. The retry count comes
            // from file.MaxAttempts either way.
            if (!saveToBytes)
            {
                return this.Execute(file.FilePath, file.DocumentId, file.Contract, file.MaxAttempts);
            }
            else
            {
                return this.Execute(file.FileData, file.DocumentId, file.Contract, file.MaxAttempts);
            }
        }

        /// <summary>
        /// Загрузка файла вызовом методов к серверу постепенно получая части (byte[]) из файла
        /// </summary>
        /// <param name="filePath">Путь к файлу для загрузки</param>
        /// <param name="file">Данные для загрузки файла</param>
        /// <returns>Результат</returns>
        public bool Execute(string filePath, IDocumentToFileReceiving file)
        {
            return this.Execute(filePath, file.DocumentId, file.Contract, file.MaxAttempts);
        }

        /// <summary>
        /// Загрузка файла вызовом методов к серверу постепенно получая части (byte[]) из файла
        /// </summary>
        /// <param name="fileData">Массив байтов из файла для загрузки</param>
        /// <param name="file">Данные для загрузки файла</param>
        /// <returns>Результат</returns>
        public bool Execute(byte[] fileData, IDocumentToFileReceiving file)
        {
            return this.Execute(fileData, file.DocumentId, file.Contract, file.MaxAttempts);
        }

        /// <summary>
        /// Загрузка файла вызовом методов к серверу постепенно получая части (byte[]) из файла
        /// </summary>
        /// <param name="filePath">Путь к файлу для загрузки</param>
        /// <param name="documentId">Id документа файла для загрузки</param>
        /// <param name="contract">Вызов методов к серверу</param>
        /// <param name="maxAttempts">Колличество попыток загрузки каждой части из файла</param>
        /// <returns>Результат</returns>
        public bool Execute(string filePath, int documentId, IContractServerMethodForFileReceiving contract, int maxAttempts)
        {
            // IsExecute is forced to true for the call and restored in finally, also on
            // exceptions. A nested call therefore gives back the outer value instead of clearing
            // it.
            bool isExecute = base.IsExecute;
            base.IsExecute = true;
            try
            {
                // These must be set before base.Execute, which reads them through the part
                // methods. They keep the last call's values afterwards.
                this.DocumentId = documentId;
                this.Contract = contract;
                return base.Execute(filePath, maxAttempts);
            }
            finally
            {
                base.IsExecute = isExecute;
            }
        }

        /// <summary>
        /// Загрузка файла вызовом методов к серверу постепенно получая части (byte[]) из файла
        /// </summary>
        /// <param name="fileData">Массив байтов из файла для загрузки</param>
        /// <param name="documentId">Id документа файла для загрузки</param>
        /// <param name="contract">Вызов методов к серверу</param>
        /// <param name="maxAttempts">Колличество попыток загрузки каждой части из файла</param>
        /// <returns>Результат</returns>
        public bool Execute(byte[] fileData, int documentId, IContractServerMethodForFileReceiving contract, int maxAttempts)
        {
            // Same save, force and restore of IsExecute as the file-path overload.
            bool isExecute = base.IsExecute;
            base.IsExecute = true;
            try
            {
                this.DocumentId = documentId;
                this.Contract = contract;
                return base.Execute(fileData, maxAttempts);
            }
            finally
            {
                base.IsExecute = isExecute;
            }
        }
    }
}
