// Written from its callers (declared nowhere): the WinForms-style handle on the competition groups directory
// Wnd_CompetitionGroupDir (ClientCommon), as CompetitionParametersEditorForm and UC_Orders open it to pick a group.
using System;
using System.Data;
using System.Windows.Forms;
using System.Windows.Interop;
using Velvotra.Common;

namespace Velvotra.Client.Operator
{
    /// <summary>Выбор группы торгов: окно Wnd_CompetitionGroupDir, результат - DialogResult.OK и SelectedGroup.</summary>
    public class CompetitionGroupDirForm : IDisposable
    {
        private readonly Wnd_CompetitionGroupDir _wnd;

        public CompetitionGroupDirForm(bool withPassword)
        {
            _wnd = new Wnd_CompetitionGroupDir(withPassword);
        }

        public bool SelectMode
        {
            get { return _wnd.SelectMode; }
            set { _wnd.SelectMode = value; }
        }

        public DataRow SelectedGroup
        {
            get { return _wnd.SelectedGroup; }
        }

        public DialogResult ShowDialog(System.Windows.Forms.IWin32Window owner)
        {
            if (owner != null)
                new WindowInteropHelper(_wnd).Owner = owner.Handle;
            return _wnd.ShowDialog() == true ? DialogResult.OK : DialogResult.Cancel;
        }

        public void Dispose()
        {
        }
    }
}
