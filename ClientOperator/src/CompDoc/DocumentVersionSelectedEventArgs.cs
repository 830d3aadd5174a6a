using System;
using Velvotra.CompetitionDocuments;

namespace Velvotra.Client.Operator.CompDoc
{
    /// <summary>
    /// Документ, версию которого (публичную или рабочую) выбрали в DocumentVersionChoise.
    /// </summary>
    public class DocumentVersionSelectedEventArgs : EventArgs
    {
        public DocumentVersionSelectedEventArgs(CompetitionDocumentInfo document)
        {
            Document = document;
        }

        public CompetitionDocumentInfo Document { get; private set; }
    }
}
