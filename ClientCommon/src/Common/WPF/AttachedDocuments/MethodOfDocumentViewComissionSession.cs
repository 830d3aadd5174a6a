// Метод открытия разбивки по процедурам комиссионной сессии
namespace Velvotra.Common.WPF.AttachedDocuments {
    /// <summary>
    /// Метод открытия разбивки по процедурам комиссионной сессии
    /// </summary>
    /// <param name="documentId">Идентификатор документа</param>
    public delegate void MethodOfDocumentViewComissionSession(int documentId);
}
