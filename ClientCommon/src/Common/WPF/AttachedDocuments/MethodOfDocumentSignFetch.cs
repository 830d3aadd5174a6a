using System;
using Velvotra.Messages.Entities;

// Метод получения коллекции подписей к вложению
namespace Velvotra.Common.WPF.AttachedDocuments {
    /// <summary>
    /// Метод получения коллекции подписей к вложению
    /// </summary>
    /// <param name="rowId">Номер строки</param>
    public delegate AttachedDocumentSign[] MethodOfDocumentSignFetch(Int32 rowId);
}
