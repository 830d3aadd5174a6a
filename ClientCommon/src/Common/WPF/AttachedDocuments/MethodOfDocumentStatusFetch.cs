using Velvotra.Messages.Entities;

// Метод получения списка доступных статусов для управляемых файлов
namespace Velvotra.Common.WPF.AttachedDocuments {
    /// <summary>
    /// Метод получения списка доступных статусов для управляемых файлов
    /// </summary>
    public delegate AttachedDocumentStatus[] MethodOfDocumentStatusFetch();
}
