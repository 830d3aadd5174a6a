using Velvotra.Client.Common.WPF.Candidates;

namespace Velvotra.Common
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
    }
}
