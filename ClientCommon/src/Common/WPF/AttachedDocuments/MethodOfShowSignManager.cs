using System;

// Метод открытия свойств подписей
namespace Velvotra.Common.WPF.AttachedDocuments {
    /// <summary>
    /// Метод открытия информации о подписях
    /// </summary>
    /// <param name="documentId">Идентификатор документа</param>
    /// <param name="documentName">Имя документа</param>
    public delegate void MethodOfShowSignManager(Int32 documentId, string documentName);
}
