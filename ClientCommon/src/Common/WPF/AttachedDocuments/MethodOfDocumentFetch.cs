using Velvotra.Messages.Entities;

// Метод получения заданного вложения
namespace Velvotra.Common.WPF.AttachedDocuments {
    /// <summary>
    /// Метод получения строки вложения по номеру строки
    /// </summary>
    /// <param name="rowId">Номер строки</param>
    public delegate AttachedDocument[] MethodOfDocumentFetch(int rowId);
}
