using System;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Начатое скачивание готового отчета: сервер отдает файл частями 0..ChunksCount-1,
    /// клиент возвращает этот объект в каждом вызове.
    /// </summary>
    [Serializable]
    public class ReportDownloading
    {
        /// <summary>Id запроса на формирование отчета, по которому сервер находит файл.</summary>
        public int RequestId { get; set; }

        public int ChunksCount { get; set; }
    }
}
