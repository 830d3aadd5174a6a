// Written from its callers (declared nowhere in the first commit): the organizer's competitive commission members and templates
// (main menu, check list commission manager). It does the job of the first commit's ComissionSamplesForm (003) on that form's
// data class ComissionSamplesClass (GetComissionSamplesData, GetComissionSampleMembers, UpdateComissionSamplesData); a template
// is named in the first commit's card Wnd_ComissionTemplateEdit.
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevExpress.Xpf.Core;
using Velvotra.Client.Operator;

namespace Velvotra.Common.WPF.Commission
{
    /// <summary>
    /// Члены и шаблоны конкурсных комиссий организатора: шаблоны (добавить, изменить, удалить), члены комиссий
    /// (правятся в таблице, добавляются и удаляются), члены выбранного шаблона (добавить выделенных членов комиссий,
    /// убрать). Все изменения сохраняются вместе кнопкой «Сохранить».
    /// </summary>
    public class Wnd_ComissionTemplates : Window
    {
        private readonly ComissionSamplesClass _comission;

        private readonly DataGrid dgSamples = new DataGrid { AutoGenerateColumns = false, IsReadOnly = true, SelectionMode = DataGridSelectionMode.Single };

        private readonly DataGrid dgSampleMembers = new DataGrid { AutoGenerateColumns = false, CanUserAddRows = false, CanUserDeleteRows = false };

        private readonly DataGrid dgMembers = new DataGrid { AutoGenerateColumns = false, CanUserAddRows = false, CanUserDeleteRows = false };

        // выбор шаблона возвращается, когда пользователь отменил смену шаблона
        private bool _restoringSelection;

        /// <param name="authorizedAgency">id организатора</param>
        public Wnd_ComissionTemplates(int authorizedAgency)
        {
            Title = "Члены и шаблоны конкурсных комиссий";
            Width = 900;
            Height = 650;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            _comission = new ComissionSamplesClass(authorizedAgency);

            dgSamples.Columns.Add(TextColumn("Наименование", "Name"));
            dgSamples.Columns.Add(TextColumn("Полное наименование", "FullName"));
            dgSamples.Columns.Add(TextColumn("Описание", "Notes"));
            dgSamples.SelectionChanged += dgSamples_SelectionChanged;

            dgSampleMembers.Columns.Add(TextColumn("Член комиссии", "MemberName", true));
            dgSampleMembers.Columns.Add(TextColumn("Должность в комиссии", "Post_Group"));
            dgSampleMembers.Columns.Add(TextColumn("Порядок сортировки", "Sort"));
            dgSampleMembers.Columns.Add(CheckColumn("По согласованию", "Sogl"));
            dgSampleMembers.Columns.Add(CheckColumn("Аукционист", "Auctionist"));
            dgSampleMembers.Columns.Add(CheckColumn("Секретарь", "Secretary"));
            dgSampleMembers.Columns.Add(CheckColumn("Право голоса", "Vote"));

            // Ф.И.О. (Name) собирает из фамилии, имени и отчества ComissionSamplesClass.Save
            dgMembers.Columns.Add(TextColumn("Фамилия", "LastName"));
            dgMembers.Columns.Add(TextColumn("Имя", "FirstName"));
            dgMembers.Columns.Add(TextColumn("Отчество", "Patronymic"));
            dgMembers.Columns.Add(TextColumn("Должность", "Post"));
            dgMembers.Columns.Add(TextColumn("Контактный телефон", "Telephone"));
            dgMembers.Columns.Add(TextColumn("Электронная почта", "E-mail"));
            dgMembers.Columns.Add(TextColumn("Место работы", "WorkOffice"));
            dgMembers.Columns.Add(CheckColumn("Актуальность данных", "Actual"));

            var tools = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(4) };
            tools.Children.Add(NewButton("Сохранить", (s, e) => SaveChanges()));
            tools.Children.Add(NewButton("Обновить", (s, e) => { if (CheckDataChanges()) _comission.Load(); }));

            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.RowDefinitions.Add(new RowDefinition());
            grid.RowDefinitions.Add(new RowDefinition());
            AddBox(grid, 0, 0, "Шаблоны комиссий", dgSamples,
                NewButton("Добавить", (s, e) => AddSample()),
                NewButton("Изменить", (s, e) => EditSample()),
                NewButton("Удалить", (s, e) => DeleteSample()));
            AddBox(grid, 0, 1, "Члены шаблона", dgSampleMembers,
                NewButton("Добавить в шаблон", (s, e) => AddMembersToSample()),
                NewButton("Убрать из шаблона", (s, e) => RemoveMembersFromSample()));
            Grid.SetColumnSpan(AddBox(grid, 1, 0, "Члены комиссий", dgMembers,
                NewButton("Добавить", (s, e) => _comission.ComissionMembers_AddEmpty()),
                NewButton("Удалить", (s, e) => DeleteMembers())), 2);

            var panel = new DockPanel();
            DockPanel.SetDock(tools, Dock.Top);
            panel.Children.Add(tools);
            panel.Children.Add(grid);
            Content = panel;

            Loaded += (s, e) =>
            {
                _comission.Load();
                dgSamples.ItemsSource = _comission.CompetitiveComissionSample.DefaultView;
                dgSampleMembers.ItemsSource = _comission.CompetitiveComissionSampleMembers.DefaultView;
                dgMembers.ItemsSource = _comission.ComissionMembers.DefaultView;
            };
        }

        private static DataGridColumn TextColumn(string header, string field, bool isReadOnly = false)
        {
            return new DataGridTextColumn { Header = header, Binding = new Binding("[" + field + "]"), IsReadOnly = isReadOnly };
        }

        private static DataGridColumn CheckColumn(string header, string field)
        {
            return new DataGridCheckBoxColumn { Header = header, Binding = new Binding("[" + field + "]") };
        }

        private static Button NewButton(string text, RoutedEventHandler click)
        {
            var button = new Button { Content = text, MinWidth = 80, Margin = new Thickness(0, 0, 4, 0) };
            button.Click += click;
            return button;
        }

        private static GroupBox AddBox(Grid grid, int row, int column, string header, DataGrid table, params Button[] buttons)
        {
            var bar = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 4, 0, 0) };
            foreach (var button in buttons)
                bar.Children.Add(button);
            var panel = new DockPanel();
            DockPanel.SetDock(bar, Dock.Bottom);
            panel.Children.Add(bar);
            panel.Children.Add(table);
            var box = new GroupBox { Header = header, Content = panel, Margin = new Thickness(4) };
            Grid.SetRow(box, row);
            Grid.SetColumn(box, column);
            grid.Children.Add(box);
            return box;
        }

        private static DataRow[] SelectedRows(DataGrid table)
        {
            return table.SelectedItems.OfType<DataRowView>().Select(x => x.Row).ToArray();
        }

        /// <summary>
        /// Перед сменой шаблона и обновлением: несохраненные изменения сохранить? false - пользователь отменил
        /// </summary>
        private bool CheckDataChanges()
        {
            CommitEdits();
            if (!_comission.HasChanges)
                return true;
            MessageBoxResult result = DXMessageBox.Show(
                "В текущий шаблон комиссии были внесены изменения. При выборе другого шаблона на редактирование изменения будут потеряны. Сохранить изменения?",
                "Сохранение изменений", MessageBoxButton.YesNoCancel, MessageBoxImage.Question, MessageBoxResult.Cancel);
            if (result == MessageBoxResult.Cancel)
                return false;
            if (result == MessageBoxResult.Yes)
                _comission.Save();
            return true;
        }

        private void CommitEdits()
        {
            dgSampleMembers.CommitEdit(DataGridEditingUnit.Row, true);
            dgMembers.CommitEdit(DataGridEditingUnit.Row, true);
        }

        private void SaveChanges()
        {
            CommitEdits();
            _comission.Save();
        }

        private void dgSamples_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var sample = dgSamples.SelectedItem as DataRowView;
            if (_restoringSelection || sample == null)
                return;
            if (!CheckDataChanges())
            {
                _restoringSelection = true;
                dgSamples.SelectedItem = e.RemovedItems.Count > 0 ? e.RemovedItems[0] : null;
                _restoringSelection = false;
                return;
            }
            _comission.Sample = (int)sample["CompetitiveComissionSample_Id"];
            _comission.LoadComissionSampleMember();
        }

        /// <summary>
        /// Карточка шаблона; строка шаблона добавляется в таблицу, только если карточка закрыта сохранением
        /// </summary>
        private void AddSample()
        {
            DataRow row = _comission.CompetitiveComissionSample.NewRow();
            row["Name"] = "Новый шаблон";
            if (ShowSampleCard(row))
                _comission.CompetitiveComissionSample.Rows.Add(row);
        }

        /// <summary>
        /// Карточка правит копию наименования: шаблон меняется, только если карточка закрыта сохранением
        /// </summary>
        private void EditSample()
        {
            DataRow row = SelectedRows(dgSamples).FirstOrDefault();
            if (row == null)
                return;
            DataRow card = _comission.CompetitiveComissionSample.NewRow();
            card["Name"] = row["Name"];
            if (ShowSampleCard(card))
                row["Name"] = card["Name"];
        }

        private bool ShowSampleCard(DataRow row)
        {
            return new Wnd_ComissionTemplateEdit { Owner = this, Title = "Шаблон комиссии", TemplateRow = row }.ShowDialog() == true;
        }

        /// <summary>
        /// Несохраненный шаблон убирается из таблицы, сохраненный помечается удаленным (удалится при сохранении)
        /// </summary>
        private void DeleteSample()
        {
            DataRow row = SelectedRows(dgSamples).FirstOrDefault();
            if (row == null)
                return;
            if (row.RowState == DataRowState.Added)
                _comission.CompetitiveComissionSample.Rows.Remove(row);
            else
                row.Delete();
        }

        private void AddMembersToSample()
        {
            if (!_comission.SampleIsSelected)
            {
                DXMessageBox.Show(this, "Не выбран шаблон комиссии для заполнения!", "Внимание!", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            foreach (DataRow row in SelectedRows(dgMembers))
                _comission.CompetitiveComissionSampleMembers_Add(null, _comission.Sample, (int)row[row.Table.PrimaryKey[0]]);
            _comission.UpdateExpressions();
        }

        private void RemoveMembersFromSample()
        {
            foreach (DataRow row in SelectedRows(dgSampleMembers))
                _comission.CompetitiveComissionSampleMembers_Del((int)row[row.Table.PrimaryKey[0]]);
        }

        private void DeleteMembers()
        {
            foreach (DataRow row in SelectedRows(dgMembers))
                _comission.ComissionMembers_Del((int)row[row.Table.PrimaryKey[0]]);
            _comission.UpdateExpressions();
        }
    }
}
