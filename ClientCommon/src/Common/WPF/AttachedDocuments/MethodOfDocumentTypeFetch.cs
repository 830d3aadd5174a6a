using Velvotra.Messages.Entities;

// Метод получения списка типов направленности файлов
namespace Velvotra.Common.WPF.AttachedDocuments {
    /// <summary>
    /// Метод получения списка типов направленности файлов
    /// </summary>
    public delegate AttachedDocumentType[] MethodOfDocumentTypeFetch();
}
