using System;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using System.Collections.Generic;

// Метод сохранения подписей после передачи на сервер
namespace Velvotra.Common.WPF.AttachedDocuments {
    /// <summary>
    /// Метод сохранения подписей после передачи на сервер по идентификатору файла
    /// </summary>
    /// <param name="docSigns">Список подписей и идентификаторов файлов</param>
    /// <returns>Информация об ошибках</returns>
    public delegate ErrorMessage[] MethodOfFilesDocumentSignSave(Dictionary<AttachedDocumentSign, Guid> docSigns);
}
