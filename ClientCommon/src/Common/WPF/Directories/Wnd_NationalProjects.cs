// Written from its callers: the national projects (main menu; picker of the order master
// and plan position). The pickers pass allowEdit false; the menu's window (one argument) edits: a project is added or changed
// in the card Wnd_NationalProjectEdit (a new one under the selected project) and saved by
// AddNationalProject and UpdateNationalProject (no project is deleted).
using System.Linq;
using Velvotra.Messages;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF
{
    public class Wnd_NationalProjects : DirectoryWindow
    {
        public Wnd_NationalProjects(bool selectMode, bool allowEdit = true)
            : base("Нацпроекты", selectMode, () => ServerProxyCommon.Instance.GetNationalProjects(new FilterDictionary()).NationalProjects)
        {
            if (allowEdit && !selectMode)
            {
                EditCard = item => EditProject((NationalProject)item);
                EnableEditing(changes =>
                {
                    foreach (NationalProject project in changes.Added.Cast<NationalProject>())
                        ServerProxyCommon.Instance.AddNationalProject(project);
                    foreach (NationalProject project in changes.Changed.Cast<NationalProject>().ToList())
                    {
                        project.SetChanged();
                        ServerProxyCommon.Instance.UpdateNationalProject(project);
                    }
                }, () => new NationalProject(string.Empty, string.Empty, true, 0, null, null, null), false);
            }
        }

        public NationalProject SelectedNationalProject
        {
            get { return SelectedItem as NationalProject; }
        }

        /// <summary>
        /// Карточка проекта; новый проект (State = Added) заводится под выбранным в таблице проектом
        /// </summary>
        private bool EditProject(NationalProject project)
        {
            bool isNew = project.State == UnitState.Added;
            NationalProject parent = isNew ? SelectedNationalProject : null;
            var card = new Wnd_NationalProjectEdit(parent)
            {
                Owner = this,
                IsEditForm = !isNew,
                NationalProjectCode = project.NationalProjectCode,
                ProjectName = project.ProjectName,
                Actual = project.Actual,
                CustIds = project.CustIds,
                CustNames = project.CustNames
            };
            if (card.ShowDialog() != true)
                return false;
            project.NationalProjectCode = card.NationalProjectCode;
            project.ProjectName = card.ProjectName;
            project.Actual = card.Actual;
            project.CustIds = card.CustIds ?? string.Empty;
            project.CustNames = card.CustNames ?? string.Empty;
            if (isNew && !card.IsHeadLevel && parent != null)
            {
                project.ParentId = card.ParentId;
                project.ParentNationalProjectName = parent.DisplayName;
            }
            return true;
        }
    }
}
