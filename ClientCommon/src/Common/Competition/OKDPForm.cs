// Written from its caller LotParametersEditForm.
using System.Windows.Forms;

namespace Velvotra.Common.Competition
{
    /// <summary>
    /// Выбор кода ОКДП из дерева каталога; по выбору узла окно закрывается с OK.
    /// </summary>
    public class OKDPForm : CatalogForm
    {
        public OKDPForm()
        {
            Text = "ОКДП";
            SelectMode = true;
            SelectCatalogNode += (s, e) => DialogResult = DialogResult.OK;
        }

        public string OKDPCode
        {
            get { return SelectedPos.Code; }
        }

        public string OKDPName
        {
            get { return SelectedPos.Node_Name; }
        }

        public int OKDPDbId
        {
            get { return SelectedPos.Node_Id; }
        }
    }
}
