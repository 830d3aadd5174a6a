/*
 * A tool window over a legacy DataGrid that finds and replaces text in one column of a DataView.
 * The column list comes from the grid's table style for the view's table. Find moves the grid's
 * current cell, and both replace actions write through DataRowView with a conversion to the
 * column's type. Every action does nothing until a column is chosen and the search text is not
 * empty.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace Velvotra.Common
{
    /// <summary>
    /// Окно поиска и замены значений в колонке грида
    /// </summary>
    public class FindAndReplaceForm : Form
    {
        private DataGrid dataGrid;
        private DataView dataView;
        private ComboBox cbColumn;
        private TextBox tbFind;
        private TextBox tbReplace;

        /// <summary>
        /// Setting Owner keeps this window above the parent form and lets it close together with
        /// it.
        /// </summary>
        public FindAndReplaceForm(Form parentForm, DataGrid dg, DataView dv)
        {
            this.Owner = parentForm;
            this.dataGrid = dg;
            this.dataView = dv;

            Text = "Поиск и замена";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            ClientSize = new System.Drawing.Size(330, 130);
            cbColumn = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new System.Drawing.Point(90, 8), Width = 232 };
            tbFind = new TextBox { Location = new System.Drawing.Point(90, 38), Width = 232 };
            tbReplace = new TextBox { Location = new System.Drawing.Point(90, 68), Width = 232 };
            Button btnFind = new Button { Text = "Найти далее", Location = new System.Drawing.Point(8, 98), Width = 100 };
            Button btnReplace = new Button { Text = "Заменить", Location = new System.Drawing.Point(115, 98), Width = 100 };
            Button btnReplaceAll = new Button { Text = "Заменить все", Location = new System.Drawing.Point(222, 98), Width = 100 };
            btnFind.Click += delegate { FindNext(); };
            btnReplace.Click += delegate { Replace(); };
            btnReplaceAll.Click += delegate { ReplaceAll(); };
            Controls.AddRange(new Control[] {
                new Label { Text = "Колонка", Location = new System.Drawing.Point(8, 11), Width = 80 }, cbColumn,
                new Label { Text = "Найти", Location = new System.Drawing.Point(8, 41), Width = 80 }, tbFind,
                new Label { Text = "Заменить на", Location = new System.Drawing.Point(8, 71), Width = 80 }, tbReplace,
                btnFind, btnReplace, btnReplaceAll });

            // Колонки берутся из текущего стиля таблицы грида; по умолчанию текущая колонка
            DataGridTableStyle ts = dg.TableStyles[dv.Table.TableName];
            if (ts != null)
            {
                cbColumn.DisplayMember = "HeaderText";
                // Only column styles mapped to an existing column of the table are offered. The
                // selected style's MappingName gives the column to search.
                foreach (DataGridColumnStyle cs in ts.GridColumnStyles)
                    if (dv.Table.Columns.Contains(cs.MappingName))
                        cbColumn.Items.Add(cs);
                // The grid's current column is preselected when it falls within the style's column
                // list.
                if (dg.CurrentCell.ColumnNumber >= 0 && dg.CurrentCell.ColumnNumber < ts.GridColumnStyles.Count)
                    cbColumn.SelectedItem = ts.GridColumnStyles[dg.CurrentCell.ColumnNumber];
            }
        }

        /// <summary>
        /// Null while no column is selected. Each action checks this first and returns.
        /// </summary>
        private string ColumnName
        {
            get { return cbColumn.SelectedItem == null ? null : ((DataGridColumnStyle)cbColumn.SelectedItem).MappingName; }
        }

        /// <summary>
        /// A case-insensitive substring test under the current culture. A DBNull value never
        /// matches.
        /// </summary>
        private bool Matches(DataRowView drv)
        {
            object value = drv[ColumnName];
            return !(value is DBNull) && value.ToString().IndexOf(tbFind.Text, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }

        // Ищет со строки после текущей, по кругу
        private void FindNext()
        {
            // With an empty view there is nothing to search, which also keeps the modulo below
            // from dividing by zero.
            if (ColumnName == null || tbFind.Text.Length == 0 || dataView.Count == 0) return;
            int start = dataGrid.CurrentRowIndex;
            for (int i = 1; i <= dataView.Count; i++)
            {
                // The search wraps around. With 5 rows and current row 3 it checks rows 4, 0, 1, 2
                // and then 3, so the current row is checked last. With no current row (-1) it
                // starts at row 0.
                int row = (start + i) % dataView.Count;
                if (Matches(dataView[row]))
                {
                    // The grid keeps its current column; only the row changes to the match.
                    dataGrid.CurrentCell = new DataGridCell(row, dataGrid.CurrentCell.ColumnNumber);
                    return;
                }
            }
            MessageBox.Show(this, "Значение не найдено.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Replaces only the first occurrence: "abcab" with find "AB" and replace "x" gives "xcab".
        /// Callers check Matches first, so the found position is never -1.
        /// </summary>
        private bool ReplaceIn(DataRowView drv)
        {
            string text = drv[ColumnName].ToString();
            int pos = text.IndexOf(tbFind.Text, StringComparison.CurrentCultureIgnoreCase);
            text = text.Remove(pos, tbFind.Text.Length).Insert(pos, tbReplace.Text);
            try
            {
                // The text is converted to the column's data type. If the conversion or the write
                // fails, the edit is cancelled and false is returned.
                drv[ColumnName] = Convert.ChangeType(text, dataView.Table.Columns[ColumnName].DataType);
                drv.EndEdit();
                return true;
            }
            catch (Exception)
            {
                drv.CancelEdit();
                MessageBox.Show(this, "Ошибка преобразования типов.", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        private void Replace()
        {
            // Does nothing when the grid's current row lies outside the view.
            if (ColumnName == null || tbFind.Text.Length == 0 || dataGrid.CurrentRowIndex < 0 || dataGrid.CurrentRowIndex >= dataView.Count) return;
            DataRowView drv = dataView[dataGrid.CurrentRowIndex];
            // A current row that does not match is skipped to the next match. A matching row is
            // replaced and then the search moves on. A failed conversion leaves the cursor on that
            // row.
            if (!Matches(drv) || ReplaceIn(drv))
                FindNext();
        }

        private void ReplaceAll()
        {
            // Stops at the first failed conversion. Rows already replaced keep their new values.
            if (ColumnName == null || tbFind.Text.Length == 0) return;
            // Строки берутся заранее: после замены фильтр вида может их убрать
            DataRowView[] rows = new DataRowView[dataView.Count];
            dataView.CopyTo(rows, 0);
            foreach (DataRowView drv in rows)
                if (Matches(drv) && !ReplaceIn(drv)) return;
        }
    }
}
