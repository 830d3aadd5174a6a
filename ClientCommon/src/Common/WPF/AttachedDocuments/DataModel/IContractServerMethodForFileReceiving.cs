namespace Velvotra.Common.WPF.AttachedDocuments.DataModel
{
    /// <summary>
    /// Returns how many parts the document with the given id is split into.
    /// </summary>
    public delegate int MethodOfGetFilePartCount(int docId);
    /// <summary>
    /// Returns one part of the document's file by its number.
    /// </summary>
    public delegate byte[] MethodOfGetFilePartNext(int docId, int part);
    /// <summary>
    /// Server methods used to download a document's file part by part: first the part count, then
    /// each part.
    /// </summary>
    public interface IContractServerMethodForFileReceiving
    {
        /// <summary>
        /// Метод получения количества частей, на которые разбит файл
        /// </summary>
        MethodOfGetFilePartCount GetFilePartCount { get; }

        /// <summary>
        /// Метод получения части файла
        /// </summary>
        MethodOfGetFilePartNext GetFilePartNext { get; }
    }
}
