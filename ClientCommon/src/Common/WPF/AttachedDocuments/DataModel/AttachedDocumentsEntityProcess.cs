namespace Velvotra.Common.WPF.AttachedDocuments.DataModel
{
    /// <summary>
    /// Progress of a multi-file operation: Current is the position within the loop, Count is the
    /// total number of files.
    /// </summary>
    public class AttachedDocumentsEntityProcess
    {
        /// <summary>
        /// Текущий файл в цикле
        /// </summary>
        public int Current { get; set; }

        /// <summary>
        /// количество файлов в цикле
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// Текущие сообщения
        /// </summary>
        public string Message { get; set; }
    }
}
