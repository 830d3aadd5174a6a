// Written from its callers: the kinds of candidates' documents (main menu, shown under
// CandidateDocTypes View or Edit), also opened to pick a kind (select). As in CandidateDocTypesListForm,
// the kinds are edited with CandidateDocTypes Edit, when not read-only and not picking: new and changed kinds go to
// SaveCandidateDocumentsTypes (the form deleted none).
using System.Linq;
using Velvotra.Messages.CandidateDocuments;
using Velvotra.Messages.Entities.CompetitionDocuments;
using Velvotra.Security;

namespace Velvotra.Common.WPF
{
    /// <summary>
    /// Виды документов на торги. В режиме выбора двойной щелчок по виду закрывает окно с DialogResult = true,
    /// вид - Selected.
    /// </summary>
    public class Wnd_CandidateDocTypesList : DirectoryWindow
    {
        /// <param name="select">режим выбора вида документа</param>
        public Wnd_CandidateDocTypesList(bool select)
            : base("Виды документов на торги", select, () => ServerProxyCommon.Instance.GetCandidateDocumentsTypes()?.Types)
        {
            AllowEditing(false, select);
        }

        /// <param name="data">уже загруженные виды документов</param>
        /// <param name="readOnly">только просмотр</param>
        /// <param name="select">режим выбора вида документа</param>
        public Wnd_CandidateDocTypesList(DocumentTypesData data, bool readOnly, bool select)
            : base("Виды документов на торги", select, () => data.Types)
        {
            AllowEditing(readOnly, select);
        }

        public DocumentType Selected
        {
            get { return SelectedItem as DocumentType; }
        }

        private void AllowEditing(bool readOnly, bool select)
        {
            if (PermissionSet.LocalPermissions["CandidateDocTypes", "Edit"] && !readOnly && !select)
                EnableEditing(changes => ServerProxyCommon.Instance.SaveCandidateDocumentsTypes(new DocumentTypesData(Enumerable.Empty<DocumentSystemType>(),
                        changes.Marked<DocumentType>(type => type.SetStated(true), type => { }))),
                    () => new DocumentType(0, true, "Введите наименование нового вида документов"), false);
        }
    }
}
