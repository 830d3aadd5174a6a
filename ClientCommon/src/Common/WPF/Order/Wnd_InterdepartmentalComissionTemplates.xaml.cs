/*
 * Edits the member templates of one commission type. The template grid is a DirectoryView whose
 * loader asks the server for the templates of _commissionTypeId. Selecting a row shows its
 * members, which can be added through a member picker, deleted or edited in place. Every member
 * edit marks the template changed unless it is new, so the template's own state decides which
 * server call Save makes for it.
 */
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Velvotra.Messages;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.Order
{
    /// <summary>
    /// Шаблоны состава комиссии данного типа (межведомственная комиссия / рабочая группа) и их члены. Шаблоны
    /// добавляются, переименовываются и удаляются в таблице справочника (DirectoryView), члены выбранного шаблона -
    /// из списка членов комиссии этого типа; сохранение - AddInterdepartmentalComissionTemplate,
    /// UpdateInterdepartmentalComissionTemplate и DeleteInterdepartmentalComissionTemplate по состоянию шаблона.
    /// </summary>
    public partial class Wnd_InterdepartmentalComissionTemplates
    {
        private readonly int _commissionTypeId;

        private readonly DirectoryView _templates;

        public Wnd_InterdepartmentalComissionTemplates(int commissionTypeId)
        {
            // Assigned before the loader lambda and the new-template factory are built, since both
            // read it.
            _commissionTypeId = commissionTypeId;
            InitializeComponent();
            _templates = new DirectoryView(() => ServerProxyCommon.Instance.GetInterdepartmentalComissionTemplates(_commissionTypeId, null));
            _templates.Grid.AutoGenerateColumns = false;
            _templates.Grid.SelectionMode = DataGridSelectionMode.Single;
            // Columns are added by hand because auto generation is off. The name column stays
            // editable while the customer column is read-only.
            _templates.Grid.Columns.Add(new DataGridTextColumn { Header = "Шаблон", Width = new DataGridLength(1, DataGridLengthUnitType.Star), Binding = new System.Windows.Data.Binding("Name") });
            _templates.Grid.Columns.Add(new DataGridTextColumn { Header = "Заказчик", Width = new DataGridLength(1, DataGridLengthUnitType.Star), Binding = new System.Windows.Data.Binding("CustName"), IsReadOnly = true });
            _templates.Grid.SelectionChanged += (s, e) => ShowMembers();
            // New rows start with this commission type and an empty name rather than null.
            _templates.EnableEditing(Save, () => new InterdepartmentalComissionTemplate(_commissionTypeId) { Name = string.Empty });
            ccTemplates.Content = _templates;
        }

        private InterdepartmentalComissionTemplate SelectedTemplate
        {
            get { return _templates.Grid.SelectedItem as InterdepartmentalComissionTemplate; }
        }

        private void Save(DirectoryChanges changes)
        {
            // Each template yielded by Marked is sent according to its State. States other than
            // Added, Changed and Deleted fall through with no call, and deletion sends only the
            // id.
            foreach (InterdepartmentalComissionTemplate template in changes.Marked<InterdepartmentalComissionTemplate>(item => item.SetChanged(), item => item.Delete()))
            {
                switch (template.State)
                {
                    case UnitState.Added:
                        ServerProxyCommon.Instance.AddInterdepartmentalComissionTemplate(template);
                        break;
                    case UnitState.Changed:
                        ServerProxyCommon.Instance.UpdateInterdepartmentalComissionTemplate(template);
                        break;
                    case UnitState.Deleted:
                        ServerProxyCommon.Instance.DeleteInterdepartmentalComissionTemplate(template.Id);
                        break;
                }
            }
        }

        /// <summary>
        /// Члены выбранного шаблона без удаленных
        /// </summary>
        private void ShowMembers()
        {
            // No selection gives a null source and an empty grid. ToList builds a fresh list each
            // time, so the grid is rebound after members are added or removed.
            dgMembers.ItemsSource = SelectedTemplate?.Members.Where(member => member.State != UnitState.Deleted).ToList();
        }

        /// <summary>
        /// Члены шаблона изменены: сохраненный шаблон становится измененным (новый остается новым)
        /// </summary>
        private void MembersChanged(InterdepartmentalComissionTemplate template)
        {
            // An Added template keeps that state, so Save still calls Add for it rather than
            // Update.
            if (template.State != UnitState.Added)
                template.SetChanged();
            ShowMembers();
        }

        private void wndTemplates_OnLoaded(object sender, RoutedEventArgs e)
        {
            _templates.RefreshData();
        }

        private void wndTemplates_OnClosing(object sender, CancelEventArgs e)
        {
            // The window closes only when ConfirmClose returns true.
            e.Cancel = !_templates.ConfirmClose(Title);
        }

        private void btnRefresh_OnClick(object sender, RoutedEventArgs e)
        {
            _templates.RefreshData();
        }

        private void btnClose_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnAddMember_OnClick(object sender, RoutedEventArgs e)
        {
            InterdepartmentalComissionTemplate template = SelectedTemplate;
            if (template == null)
                return;
            var wnd = new Wnd_SelectInterdepartmentalCommissionMember(_commissionTypeId) { Owner = this };
            // Cancelling the picker, or a selection that is not a DataRowView, leaves the template
            // unchanged.
            var row = wnd.ShowDialog() == true ? wnd.dgMembers.SelectedItem as DataRowView : null;
            if (row == null)
                return;
            // строка члена комиссии - как ее читает первая версия (InterdepartmentalCommission): User_Name, InterdepartmentalComissionMembers_Id
            template.Members.Add(new InterdepartmentalComissionTemplateMember(row.Row.IsNull("InterdepartmentalComissionMembers_Id") ? 0 : System.Convert.ToInt32(row["InterdepartmentalComissionMembers_Id"]))
            {
                InterdepartmentalComissionTemplateId = template.Id,
                UserName = row.Row.IsNull("User_Name") ? string.Empty : row["User_Name"].ToString(),
                Vote = true
            });
            // The new member gets id 0 when the row has no member id, an empty name when it has no
            // user name, and a vote by default. The template is then marked changed.
            MembersChanged(template);
        }

        private void btnDeleteMember_OnClick(object sender, RoutedEventArgs e)
        {
            InterdepartmentalComissionTemplate template = SelectedTemplate;
            var member = dgMembers.SelectedItem as InterdepartmentalComissionTemplateMember;
            if (template == null || member == null)
                return;
            // A member added since the last save is dropped from the list outright. A saved one is
            // only marked deleted, so it stays in the template's list for Save while ShowMembers
            // hides it.
            if (member.State == UnitState.Added)
                template.Members.Remove(member);
            else
                member.Delete();
            MembersChanged(template);
        }

        private void dgMembers_OnCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            var member = e.Row.Item as InterdepartmentalComissionTemplateMember;
            // Only committed edits count; a cancelled edit, or an edit with no template selected,
            // marks nothing.
            if (e.EditAction != DataGridEditAction.Commit || member == null || SelectedTemplate == null)
                return;
            // New members and templates keep their Added state; saved ones become Changed so Save
            // sends an update.
            if (member.State != UnitState.Added)
                member.SetChanged();
            if (SelectedTemplate.State != UnitState.Added)
                SelectedTemplate.SetChanged();
        }
    }
}
