/*
 * Pairs file-receiving options with a document id and the server contract that fetches its parts.
 */
using Velvotra.Common.WPF.Tools.FileReceiving;

namespace Velvotra.Common.WPF.AttachedDocuments.DataModel
{
    public interface IDocumentToFileReceiving : IOptionsFileReceiving
    {
        int DocumentId { get; }
        IContractServerMethodForFileReceiving Contract { get; }
    }
}
