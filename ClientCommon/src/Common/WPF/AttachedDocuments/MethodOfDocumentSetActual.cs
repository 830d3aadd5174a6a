using System;
using Velvotra.Messages;

// Метод установки признака "Действующий"
namespace Velvotra.Common.WPF.AttachedDocuments {
    /// <summary>
    /// Сетод установки признака "Действующий"
    /// </summary>
    /// <param name="rowIds">Коллекция строк</param>
    /// <returns>Информация об ошибках</returns>
    public delegate ErrorMessage[] MethodOfDocumentSetActual(Int32[] rowIds);
}
