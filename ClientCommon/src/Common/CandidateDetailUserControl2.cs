using System.Data;
using System.Windows.Forms;

namespace Velvotra.Common
{
    /// <summary>
    /// Реквизиты соискателя - юридического лица: как у индивидуального предпринимателя, плюс
    /// учредители и форма собственности (поле Property, в строку его пишет карточка).
    /// </summary>
    public class CandidateDetailUserControl2 : CandidateDetailUserControl3
    {
        private DataTable _candidateFounders;

        public DataTable CandidateFounders
        {
            get { return _candidateFounders; }
            set { _candidateFounders = value; AddTable("Учредители", value); }
        }

        public bool PropertyValueIsNull()
        {
            Control editor = GetEditor("Property");
            return editor == null || string.IsNullOrWhiteSpace(editor.Text);
        }

        public string PropertyValueGetString()
        {
            return GetEditor("Property").Text.Trim();
        }
    }
}
