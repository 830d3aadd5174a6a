// Written from its callers (declared nowhere in the first commit): the directory of competition groups (main menu),
// also opened to pick a group (SelectMode).
using System.Data;
using System.Windows.Input;
using Velvotra.Common.WPF;

namespace Velvotra.Common
{
    /// <summary>
    /// Группы торгов (Competition_Group_Id, Group_Code, Group_Name). При SelectMode двойной щелчок по группе
    /// закрывает окно с DialogResult = true, группа - SelectedGroup.
    /// </summary>
    public class Wnd_CompetitionGroupDir : DirectoryWindow
    {
        /// <param name="withPassword">все вызывающие открывают справочник с ним (true); окно-список его не различает</param>
        public Wnd_CompetitionGroupDir(bool withPassword)
            : base("Группы торгов", false, () => ServerProxyCommon.Instance.GetCompetitionGroups())
        {
            dgMain.MouseDoubleClick += dgMain_MouseDoubleClick;
        }

        public new bool SelectMode { get; set; }

        public DataRow SelectedGroup
        {
            get { return (SelectedItem as DataRowView)?.Row; }
        }

        private void dgMain_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (SelectMode && SelectedGroup != null)
                DialogResult = true;
        }
    }
}
