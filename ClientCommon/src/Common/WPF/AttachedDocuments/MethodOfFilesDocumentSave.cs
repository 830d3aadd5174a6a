using System;
using System.Collections.Generic;
using Velvotra.Messages;
using Velvotra.Messages.Entities;

// Метод сохранения документов после передачи на сервер
namespace Velvotra.Common.WPF.AttachedDocuments {
    /// <summary>
    /// Метод сохранения документов после передачи на сервер по идентификатору файла
    /// </summary>
    /// <param name="docs">Список документов и идентификаторов файлов</param>
    /// <returns>Информация об ошибках</returns>
    public delegate ErrorMessage[] MethodOfFilesDocumentSave(Dictionary<AttachedDocument, Guid> docs);
}
