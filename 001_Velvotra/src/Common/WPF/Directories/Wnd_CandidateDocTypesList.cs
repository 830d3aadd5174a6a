// Written from its callers (declared nowhere in the first commit): the kinds of candidates' documents (main menu),
// also opened to pick a kind (select).
using Velvotra.Messages.CandidateDocuments;
using Velvotra.Messages.Entities.CompetitionDocuments;

namespace Velvotra.Common.WPF
{
    /// <summary>
    /// Виды документов на торги. В режиме выбора двойной щелчок по виду закрывает окно с DialogResult = true,
    /// вид - Selected. Правка видов в этом окне не предусмотрена.
    /// </summary>
    public class Wnd_CandidateDocTypesList : DirectoryWindow
    {
        /// <param name="select">режим выбора вида документа</param>
        public Wnd_CandidateDocTypesList(bool select)
            : base("Виды документов на торги", select, () => ServerProxyCommon.Instance.GetCandidateDocumentsTypes()?.Types)
        {
        }

        /// <param name="data">уже загруженные виды документов</param>
        /// <param name="readOnly">только просмотр (окно видов не правит в любом случае)</param>
        /// <param name="select">режим выбора вида документа</param>
        public Wnd_CandidateDocTypesList(DocumentTypesData data, bool readOnly, bool select)
            : base("Виды документов на торги", select, () => data.Types)
        {
        }

        public DocumentType Selected
        {
            get { return SelectedItem as DocumentType; }
        }
    }
}
