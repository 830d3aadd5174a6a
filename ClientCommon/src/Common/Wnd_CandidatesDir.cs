using Velvotra.Client.Common.WPF.Candidates;
using Velvotra.DataSets;

namespace Velvotra.Common.WPF.Candidate
{
    /// <summary>
    /// Реестр соискателей (окно DevExpress) под именем, которым его открывают формы клиента:
    /// SelectMode - режим выбора участника (кнопка "Выбрать", результат в SelectedCandidate).
    /// </summary>
    public class Wnd_CandidatesDir : Wnd_CandidatesDirWindow
    {
        public bool SelectMode
        {
            get { return IsDialog; }
            set { IsDialog = value; }
        }

        /// <summary>
        /// Выбранный соискатель строкой таблицы соискателей: и по именам колонок, и свойствами Candidate_Id,
        /// Candidate_Name, AddressLegal; null - соискатель не выбран.
        /// </summary>
        public new CandidateDetailDS.CandidateRow SelectedCandidate
        {
            get
            {
                if (base.SelectedCandidate == null)
                    return null;
                var candidates = new CandidateDetailDS.CandidateDataTable();
                candidates.ImportRow(base.SelectedCandidate);
                return candidates[0];
            }
        }
    }
}
