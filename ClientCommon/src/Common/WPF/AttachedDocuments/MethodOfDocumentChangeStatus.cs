using System;
using Velvotra.Messages;

// Метод изменения статуса
namespace Velvotra.Common.WPF.AttachedDocuments {
    /// <summary>
    /// Метод изменения статуса
    /// </summary>
    /// <param name="rowIds">Коллекция строк</param>
    /// <param name="newStatus">Новый статус</param>
    /// <returns>Информация об ошибках</returns>
    public delegate ErrorMessage[] MethodOfDocumentChangeStatus(Int32[] rowIds, String newStatus);
}
