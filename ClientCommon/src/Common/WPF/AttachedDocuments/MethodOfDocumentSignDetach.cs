using Velvotra.Messages;
using Velvotra.Messages.Entities;

// Метод открепления подписи за указанными файлами
namespace Velvotra.Common.WPF.AttachedDocuments {
    // Метод открепления подписи за указанными файлами
    public delegate ErrorMessage[] MethodOfDocumentSignDetach(AttachedDocument[] docs);
}
