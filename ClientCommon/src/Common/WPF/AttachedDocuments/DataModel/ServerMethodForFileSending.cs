namespace Velvotra.Common.WPF.AttachedDocuments.DataModel
{
    using System;
    using System.IO;
    using System.Windows;
    using DevExpress.Xpf.Core;
    using Velvotra.Common.WPF.Tools;
    using Velvotra.Common.WPF.Tools.FileSending;

    /// <summary>
    /// Uploads a file in parts. The first part opens a transport and returns its id, and later
    /// parts and cancellation refer to that id.
    /// </summary>
    public class ServerMethodForFileSending : TemplateMethodForFileSending, IBelongsToFileSending, IOptionsFileSending
    {
        /// <summary>
        /// Optional cancellation check. When it is absent, the upload is never reported as
        /// cancelled.
        /// </summary>
        private Func<bool> isCancellationEx;

        public ServerMethodForFileSending(Func<bool> isCancellation)
            : base()
        {
            this.isCancellationEx = isCancellation;
        }

        public ServerMethodForFileSending()
        {
        }

        public ServerMethodForFileSending(string belongsTo, string folderName = "", Func<bool> isCancellation = null)
            : this(isCancellation)
        {
            this.BelongsTo = belongsTo;
            this.FolderName = folderName;
        }

        public override bool IsCancellation
        {
            get { return this.isCancellationEx != null ? this.isCancellationEx() : false; }
        }

        public string BelongsTo { get; private set; }

        public string FolderName { get; private set; }

        protected override Guid SendFirstPart(byte[] partCurrent)
        {
            // Only the file name, not the full path, goes to the server together with the total
            // parts count. A null reply becomes Guid.Empty, which callers read as failure.
            return ServerProxyCommon.Instance.SendDocumentToFolderFirstPart(this.BelongsTo, this.FolderName, Path.GetFileName(this.FilePath), partCurrent, this.PartsCount) ?? Guid.Empty;
        }

        protected override bool SendNextPart(Guid transportId, byte[] partCurrent)
        {
            return ServerProxyCommon.Instance.SendDocumentPart(transportId, partCurrent);
        }

        protected override void SendCancel(Guid transportId)
        {
            // Cancelling asks the server to drop the partial data stored under the transport id.
            ServerProxyCommon.Instance.CleanTempFileData(transportId);
        }

        /// <summary>
        /// Загрузка файла вызовом методов к серверу постепенно отсылая части (byte[]) из файла
        /// </summary>
        /// <param name="filePath">Путь к файлу для загрузки</param>
        /// <param name="belongsTo">Id документа или Guid deklId для соотнесения файла после загрузки</param>
        /// <param name="folderName">Папка для размещения файла на сервере (используется только для соотнесения файла к Guid deklId)</param>
        /// <param name="partSize">Размер частей, на которую необходимо разбить файл для передачи</param>
        /// <param name="maxAttempts">Колличество попыток передачи</param>
        /// <returns>Id передачи (если Guid.Empty значит есть какие-то ошибки)</returns>
        public Guid Execute(string filePath, string belongsTo, string folderName, int partSize, int maxAttempts)
        {
            // IsExecute is saved, forced true and restored in finally. BelongsTo and FolderName
            // must be set first because SendFirstPart reads them. They keep the last call's values
            // afterwards.
            bool isExecute = base.IsExecute;
            base.IsExecute = true;
            try
            {
                this.BelongsTo = belongsTo;
                this.FolderName = folderName;
                return base.Execute(filePath, partSize, maxAttempts);
            }
            finally
            {
                base.IsExecute = isExecute;
            }
        }

        /// <summary>
        /// Загрузка файла вызовом методов к серверу постепенно отсылая части (byte[]) из файла
        /// </summary>
        /// <param name="fileData">Массив байтов из файла для загрузки</param>
        /// <param name="belongsTo">Id документа или Guid deklId для соотнесения файла после загрузки</param>
        /// <param name="folderName">Папка для размещения файла на сервере (используется только для соотнесения файла к Guid deklId)</param>
        /// <param name="partSize">Размер частей, на которую необходимо разбить файл для передачи</param>
        /// <param name="maxAttempts">Колличество попыток передачи</param>
        /// <returns>Id передачи (если Guid.Empty значит есть какие-то ошибки)</returns>
        public Guid Execute(byte[] fileData, string belongsTo, string folderName, int partSize, int maxAttempts)
        {
            // Same save, force and restore of IsExecute as the file-path overload.
            bool isExecute = base.IsExecute;
            base.IsExecute = true;
            try
            {
                this.BelongsTo = belongsTo;
                this.FolderName = folderName;
                return base.Execute(fileData, partSize, maxAttempts);
            }
            finally
            {
                base.IsExecute = isExecute;
            }
        }

        /// <summary>
        /// Always sends from FilePath. A byte-array source needs the overload taking fileData.
        /// </summary>
        public Guid Execute(IBelongsToFileSending file)
        {
            return this.Execute(file.FilePath, file.BelongsTo, file.FolderName, file.PartSize, file.MaxAttempts);
        }
    }
}
