/*
 * Shows a caller's DataTable in a read-only DataGrid with a toolbar and an optional search line.
 * The DataView has its own add, edit and delete switched off, so changes are left to the AddItem,
 * EditItem and DeleteItem handlers. These receive the host form as sender and the row in
 * DirectoryListEventArgs. A button appears only while AllowEdit is on and its event has a handler.
 * Only the constructor and the AllowEdit setter run UpdateButtons here, so a handler subscribed
 * after construction shows its button only once one of them runs again.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace Velvotra.Common
{
    /// <summary>
    /// Список справочника: таблица строк (стиль задаёт вызывающий), кнопки «Добавить», «Изменить», «Удалить»
    /// вызывают обработчики вызывающего; строка поиска (UseFilters) отбирает строки по тексту в столбцах стиля.
    /// </summary>
    public class DirectoryListControl : UserControl
    {
        private readonly DataView _view;
        private readonly DataGridTableStyle _style;
        private readonly DataGrid _grid;
        private readonly ToolStrip _toolStrip;
        private readonly ToolStripButton _btnAdd;
        private readonly ToolStripButton _btnEdit;
        private readonly ToolStripButton _btnDelete;
        private readonly Velvotra.Controls.SearchStringControl _search;
        private bool _allowEdit = true;

        public event DirectoryListEventHandler AddItem;
        public event DirectoryListEventHandler EditItem;
        public event DirectoryListEventHandler DeleteItem;

        public DirectoryListControl(DataTable table, DataGridTableStyle style)
        {
            _view = new DataView(table) { AllowNew = false, AllowDelete = false, AllowEdit = false };
            _style = style;
            _grid = new DataGrid { Dock = DockStyle.Fill, ReadOnly = true, CaptionVisible = false };
            _grid.TableStyles.Add(style);
            _grid.DataSource = _view;
            _grid.DoubleClick += (s, e) => OnEdit();
            _btnAdd = new ToolStripButton("Добавить", null, (s, e) => OnAdd());
            _btnEdit = new ToolStripButton("Изменить", null, (s, e) => OnEdit());
            _btnDelete = new ToolStripButton("Удалить", null, (s, e) => OnDelete());
            _toolStrip = new ToolStrip(_btnAdd, _btnEdit, _btnDelete) { GripStyle = ToolStripGripStyle.Hidden };
            // Stays hidden until UseFilters turns it on, and Apply runs ApplySearch.
            _search = new Velvotra.Controls.SearchStringControl { Dock = DockStyle.Top, Height = 24, Visible = false, InitialText = "Поиск" };
            _search.Apply += (s, e) => ApplySearch();
            Controls.Add(_grid);
            Controls.Add(_search);
            Controls.Add(_toolStrip);
            UpdateButtons();
        }

        /// <summary>Разрешены ли добавление, изменение и удаление строк.</summary>
        public bool AllowEdit
        {
            get { return _allowEdit; }
            set
            {
                _allowEdit = value;
                UpdateButtons();
            }
        }

        /// <summary>Показывать строку поиска по столбцам списка.</summary>
        public bool UseFilters
        {
            get { return _search.Visible; }
            set { _search.Visible = value; }
        }

        /// <summary>Строка под курсором; null, если список пуст.</summary>
        public DataRow SelectedRow
        {
            get { return _grid.GetCurrentRow(); }
        }

        internal void UpdateButtons()
        {
            _btnAdd.Visible = _allowEdit && AddItem != null;
            _btnEdit.Visible = _allowEdit && EditItem != null;
            _btnDelete.Visible = _allowEdit && DeleteItem != null;
            // When no button remains, the whole toolbar is hidden.
            _toolStrip.Visible = _btnAdd.Visible || _btnEdit.Visible || _btnDelete.Visible;
        }

        private void OnAdd()
        {
            if (!_btnAdd.Visible) return;
            DirectoryListEventArgs e = new DirectoryListEventArgs();
            AddItem(FindForm(), e);
            // Новая строка становится текущей
            if (e.Success && e.Row != null)
            {
                // Searches the view linearly for the row the handler reported. If the current
                // filter hides that row, the cursor does not move.
                for (int i = 0; i < _view.Count; i++)
                {
                    if (_view[i].Row == e.Row)
                    {
                        _grid.CurrentRowIndex = i;
                        break;
                    }
                }
            }
        }

        private void OnEdit()
        {
            // Double-click also lands here. The Visible check applies the button's rule to it and
            // ensures EditItem has a handler. Row is null when the list is empty.
            if (!_btnEdit.Visible) return;
            EditItem(FindForm(), new DirectoryListEventArgs { Row = SelectedRow });
            // Redraws so that values the handler changed in the row show at once.
            _grid.Refresh();
        }

        private void OnDelete()
        {
            DataRow row = SelectedRow;
            // Nothing is raised when the list is empty, and removing the row is left to the
            // handler.
            if (!_btnDelete.Visible || row == null) return;
            DeleteItem(FindForm(), new DirectoryListEventArgs { Row = row });
        }

        private void ApplySearch()
        {
            // Знаки шаблона LIKE берутся в скобки, кавычка удваивается
            string text = string.Empty;
            foreach (char c in _search.Text)
            {
                // For example, 50%'s becomes 50[%]''s. The quote is doubled for the string
                // literal, and *, %, [ and ] are bracketed so they match literally.
                text += c == '\'' ? "''" : "[]*%".IndexOf(c) >= 0 ? "[" + c + "]" : c.ToString();
            }
            string filter = string.Empty;
            if (text.Length > 0)
            {
                foreach (DataGridColumnStyle column in _style.GridColumnStyles)
                {
                    if (column is DataGridTextBoxColumn && _view.Table.Columns.Contains(column.MappingName))
                    {
                        if (filter.Length > 0) filter += " OR ";
                        // CONVERT lets non-text columns be matched as text. Only text-box column
                        // styles whose MappingName is in the table take part, joined with OR.
                        // Empty search text, or no such column, leaves the filter empty and shows
                        // all rows.
                        filter += string.Format("CONVERT([{0}], 'System.String') LIKE '%{1}%'", column.MappingName, text);
                    }
                }
            }
            _view.RowFilter = filter;
        }
    }
}
