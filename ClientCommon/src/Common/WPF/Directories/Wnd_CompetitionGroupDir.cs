// Written from its callers: the directory of competition groups (main menu),
// also opened to pick a group (SelectMode). Groups are edited in the card Wnd_CompetitionGroupEdit and
// saved by its operations AddCompetitionGroup, UpdateCompetitionGroup, CheckCompetitionGroup and DeleteCompetitionGroup.
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using Velvotra.Common.WPF;

namespace Velvotra.Common
{
    /// <summary>
    /// Группы торгов (Competition_Group_Id, Group_Code, Group_Name). При SelectMode двойной щелчок по группе
    /// закрывает окно с DialogResult = true, группа - SelectedGroup.
    /// С withPassword группы добавляются, изменяются (карточка Wnd_CompetitionGroupEdit) и удаляются.
    /// </summary>
    public class Wnd_CompetitionGroupDir : DirectoryWindow
    {
        /// <param name="withPassword">справочник правится (true у меню и окон, где группа выбирается для заявки,
        /// закупки, шаблона; false - выбор группы для фильтра)</param>
        public Wnd_CompetitionGroupDir(bool withPassword)
            : base("Группы торгов", false, () => ServerProxyCommon.Instance.GetCompetitionGroups())
        {
            dgMain.MouseDoubleClick += dgMain_MouseDoubleClick;
            if (!withPassword)
                return;

            var buttons = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(4) };
            buttons.Children.Add(NewButton("Добавить", (s, e) => EditGroup(null)));
            buttons.Children.Add(NewButton("Изменить", (s, e) => EditGroup(SelectedGroup)));
            buttons.Children.Add(NewButton("Удалить", (s, e) => DeleteGroup(SelectedGroup)));
            var content = (UIElement)Content;
            Content = null;
            var panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Top);
            panel.Children.Add(buttons);
            panel.Children.Add(content);
            Content = panel;
        }

        public new bool SelectMode { get; set; }

        public DataRow SelectedGroup
        {
            get { return (SelectedItem as DataRowView)?.Row; }
        }

        private static Button NewButton(string text, RoutedEventHandler click)
        {
            var button = new Button { Content = text, MinWidth = 80, Margin = new Thickness(0, 0, 4, 0) };
            button.Click += click;
            return button;
        }

        /// <summary>
        /// Карточка группы: row = null - новая группа (AddCompetitionGroup), иначе изменение группы строки (UpdateCompetitionGroup)
        /// </summary>
        private void EditGroup(DataRow row)
        {
            var group = row == null
                ? new Velvotra.Messages.CompetitionGroup(null, null, null, 0, true)
                : new Velvotra.Messages.CompetitionGroup(row);
            var card = new Wnd_CompetitionGroupEdit
            {
                Owner = this,
                GroupCode = group.Code,
                GroupName = group.Name,
                GroupNameGenitiveCase = group.NameGenitiveCase,
                AvailableForUse = group.AvailableForUse
            };
            if (card.ShowDialog() != true)
                return;

            group.Code = card.GroupCode;
            group.Name = card.GroupName;
            group.NameGenitiveCase = card.GroupNameGenitiveCase;
            group.AvailableForUse = card.AvailableForUse;
            if (row == null)
                ServerProxyCommon.Instance.AddCompetitionGroup(group);
            else
                ServerProxyCommon.Instance.UpdateCompetitionGroup(group);
            RefreshData();
        }

        /// <summary>
        /// Группа удаляется, если проверка сервера (CheckCompetitionGroup) не нашла препятствий; иначе они показываются
        /// </summary>
        private void DeleteGroup(DataRow row)
        {
            if (row == null)
                return;
            int id = (int)row["Competition_Group_Id"];
            var errors = ServerProxyCommon.Instance.CheckCompetitionGroup(id);
            if (errors != null && errors.Length > 0)
            {
                DXMessageBox.Show(this, string.Join("\n", errors.Select(x => x.Text)), "Удаление группы",
                    MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            if (DXMessageBox.Show(this, "Удалить группу «" + row["Group_Name"] + "»?", "Удаление группы",
                    MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                return;
            ServerProxyCommon.Instance.DeleteCompetitionGroup(id);
            RefreshData();
        }

        private void dgMain_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (SelectMode && SelectedGroup != null)
                DialogResult = true;
        }
    }
}
