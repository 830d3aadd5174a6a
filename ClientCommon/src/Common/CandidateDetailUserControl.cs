/*
 * Builds the editors lazily. LoadData creates a labelled editor for each column name the first
 * time it appears, keeps it in a case-insensitive map and fills it. GetData walks that map back
 * into a row. The read-only flag and the highlighted names are kept next to the map, so editors
 * created later still follow them. Each table property adds or replaces a grid tab. Derived
 * controls send fields to their own containers through GetFieldContainer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Velvotra.Common
{
    /// <summary>
    /// Реквизиты соискателя (физического лица) в карточке соискателя: поле на каждый столбец строки
    /// Candidate, связанные таблицы (счета и т.п.) - на вкладках. LoadData заполняет поля из строки,
    /// GetData пишет в строку измененные значения (пустое поле - DBNull).
    /// </summary>
    public class CandidateDetailUserControl : UserControl
    {
        private readonly Label _candidateIdLabel = new Label { Dock = DockStyle.Top, Height = 20 };
        private readonly TableLayoutPanel _fields = new TableLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, ColumnCount = 2 };
        private readonly TabControl _tables = new TabControl { Dock = DockStyle.Bottom, Height = 150 };
        private readonly Button _reestrNumberButton = new Button { Text = "Сгенерировать реестровый номер", Dock = DockStyle.Top, Height = 24 };
        /// <summary>
        /// Keys ignore case, so "region" and "Region" share one editor. GetData, GetEditor and
        /// ReadOnly all work from this map.
        /// </summary>
        private readonly Dictionary<string, Control> _editors = new Dictionary<string, Control>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Names stored by HighlightControl, so that CreateEditor colours editors created after the
        /// call.
        /// </summary>
        private readonly HashSet<string> _highlighted = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private bool _readOnly;
        private DataTable _accounts;

        public CandidateDetailUserControl()
        {
            // The button only raises ReestrNumberGenerate; the work is left to subscribers.
            _reestrNumberButton.Click += (s, e) => ReestrNumberGenerate?.Invoke(this, EventArgs.Empty);
            // The Fill control is added first, so the Top and Bottom controls added after it take
            // their space and the field table fills the rest.
            Controls.Add(_fields);
            Controls.Add(_reestrNumberButton);
            Controls.Add(_candidateIdLabel);
            Controls.Add(_tables);
        }

        public event EventHandler ReestrNumberGenerate;

        public string CandidateId
        {
            get { return _candidateIdLabel.Text; }
            set { _candidateIdLabel.Text = value; }
        }

        /// <summary>Справочник регионов (Region_Id, RegionName) для поля Region.</summary>
        public DataTable Regions { get; set; }

        public DataTable Areas { get; set; }

        public DataTable Okved { get; set; }

        public DataTable Accounts
        {
            get { return _accounts; }
            // Each set adds a tab and replaces any earlier tab with the same caption.
            set { _accounts = value; AddTable("Счета", value); }
        }

        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                // Covers the editors and tabs that exist now. Later editors read _readOnly in
                // CreateEditor, and later tabs read it in AddTable.
                _readOnly = value;
                _reestrNumberButton.Enabled = !value;
                foreach (Control editor in _editors.Values)
                    editor.Enabled = !value;
                foreach (TabPage page in _tables.TabPages)
                    ((DataGridView)page.Controls[0]).ReadOnly = value;
            }
        }

        /// <summary>Обязательное поле: подсвечивается (поля могут появиться позже, при LoadData).</summary>
        public void HighlightControl(string fieldName)
        {
            // The set ignores duplicate names. A field without an editor yet is coloured when
            // LoadData creates it.
            _highlighted.Add(fieldName);
            Control editor;
            if (_editors.TryGetValue(fieldName, out editor))
                editor.BackColor = Color.LightYellow;
        }

        public void LoadData(DataRow row)
        {
            // A column without an editor gets one here, so the first call builds the form and
            // later calls only refill values. For example, a first row with columns Candidate_Id
            // and Region creates two editors.
            foreach (DataColumn column in row.Table.Columns)
            {
                Control editor;
                if (!_editors.TryGetValue(column.ColumnName, out editor))
                    editor = CreateEditor(column);
                // Combos take the raw value as SelectedValue. Text boxes get the value's ToString,
                // so DBNull shows as an empty field.
                var combo = editor as ComboBox;
                if (combo != null)
                    combo.SelectedValue = row[column];
                else
                    editor.Text = row[column].ToString();
            }
        }

        public void GetData(DataRow row)
        {
            foreach (var pair in _editors)
            {
                // Editors for columns that this table lacks or marks read-only are skipped.
                if (!row.Table.Columns.Contains(pair.Key) || row.Table.Columns[pair.Key].ReadOnly)
                    continue;
                DataColumn column = row.Table.Columns[pair.Key];
                // Ключ строки (Candidate_Id) не правится.
                if (Array.IndexOf(row.Table.PrimaryKey, column) >= 0)
                    continue;
                var combo = pair.Value as ComboBox;
                // A combo with no selection and a blank text field both write DBNull. Other text
                // is trimmed and converted to the column type: " 42 " in an Int32 column becomes
                // 42, and text that cannot be converted throws.
                object value = combo != null ? combo.SelectedValue ?? DBNull.Value
                    : string.IsNullOrWhiteSpace(pair.Value.Text) ? DBNull.Value
                    : Convert.ChangeType(pair.Value.Text.Trim(), column.DataType);
                // Assigning only on a real change keeps untouched columns from marking the row as
                // modified.
                if (!Equals(row[column], value))
                    row[column] = value;
            }
        }

        /// <summary>Контейнер для поля столбца column (наследники кладут часть полей в свои группы).</summary>
        protected virtual Control GetFieldContainer(DataColumn column)
        {
            // The base control puts every field into the shared two-column table.
            return _fields;
        }

        protected Control GetEditor(string columnName)
        {
            Control editor;
            // Returns null for a column that LoadData has not seen yet.
            return _editors.TryGetValue(columnName, out editor) ? editor : null;
        }

        protected void AddTable(string caption, DataTable table)
        {
            // Повторная установка таблицы заменяет ее вкладку.
            if (_tables.TabPages.ContainsKey(caption))
                _tables.TabPages.RemoveByKey(caption);
            // Name is set to the caption so that ContainsKey and RemoveByKey above can find this
            // tab again.
            var page = new TabPage(caption) { Name = caption };
            // The new grid takes the current read-only state.
            page.Controls.Add(new DataGridView { Dock = DockStyle.Fill, DataSource = table, ReadOnly = _readOnly });
            _tables.TabPages.Add(page);
        }

        private Control CreateEditor(DataColumn column)
        {
            Control editor;
            // Region gets a drop-down list only if Regions is set before that column's editor is
            // created; any other column gets a text box.
            if (column.ColumnName == "Region" && Regions != null)
                editor = new ComboBox { DataSource = Regions, ValueMember = "Region_Id", DisplayMember = "RegionName", DropDownStyle = ComboBoxStyle.DropDownList };
            else
                editor = new TextBox();
            editor.Width = 300;
            editor.Enabled = !_readOnly;
            if (_highlighted.Contains(column.ColumnName))
                editor.BackColor = Color.LightYellow;
            // The label and the editor go as a pair into the container chosen by
            // GetFieldContainer. In the base two-column table they fill one row.
            Control container = GetFieldContainer(column);
            container.Controls.Add(new Label { Text = column.Caption, AutoSize = true });
            container.Controls.Add(editor);
            // Add throws on a repeated name; LoadData avoids that by looking the name up first.
            _editors.Add(column.ColumnName, editor);
            return editor;
        }
    }
}
