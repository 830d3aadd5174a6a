/*
 * Adds a small panel of filter and sort buttons that act on the column of the grid's current cell,
 * with the text box supplying the filter value. Setting CurrentDataGrid moves the
 * CurrentCellChanged subscription to the new grid. Each cell change then copies that cell's value
 * into the text box. The usual flow is to select a cell, optionally edit the text, then press a
 * button. The filtering and sorting themselves are done by the grid's
 * DataGridTableStyleWithFilter.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Velvotra.Controls;

namespace Velvotra.Common
{
    /// <summary>
    /// Фильтры и сортировка по текущей колонке грида (через его DataGridTableStyleWithFilter)
    /// </summary>
    public class UC_FiltersAndSortingForm : UserControl
    {
        private DataGrid currentDataGrid;
        private TextBox tbValue;
        private FlowLayoutPanel pnlButtons;
        private ToolTip toolTip;

        public UC_FiltersAndSortingForm()
        {
            tbValue = new TextBox();
            tbValue.Dock = DockStyle.Top;
            pnlButtons = new FlowLayoutPanel();
            pnlButtons.Dock = DockStyle.Fill;
            toolTip = new ToolTip();
            // The number passed with each condition goes unchanged to the style's AddFilter as its
            // mode: 1 for "=" and "<>", 0 for LIKE.
            AddButton("=", "Показать строки, где значение колонки равно введённому", delegate { AddFilter("=", 1); });
            AddButton("≠", "Скрыть строки, где значение колонки равно введённому", delegate { AddFilter("<>", 1); });
            AddButton("*", "Показать строки, где значение колонки содержит введённое", delegate { AddFilter("LIKE", 0); });
            AddButton("×", "Снять фильтры", delegate { FilterStyle.ClearFilters(); });
            AddButton("▲", "Сортировать по возрастанию", delegate { FilterStyle.AddSort(CurrentColumnName, true); });
            AddButton("▼", "Сортировать по убыванию", delegate { FilterStyle.AddSort(CurrentColumnName, false); });
            AddButton("○", "Снять сортировку", delegate { FilterStyle.SortingClear(); });
            // The panel is added before the text box, so the text box docks to the top first and
            // the button panel fills the rest.
            Controls.Add(pnlButtons);
            Controls.Add(tbValue);
        }

        /// <summary>
        /// Each button is 32 pixels wide and placed by the flow panel in the order added; the hint
        /// becomes its tooltip.
        /// </summary>
        private void AddButton(string text, string hint, EventHandler click)
        {
            Button btn = new Button();
            btn.Text = text;
            btn.Width = 32;
            btn.Click += click;
            toolTip.SetToolTip(btn, hint);
            pnlButtons.Controls.Add(btn);
        }

        /// <summary>
        /// Текущий DataGrid
        /// </summary>
        public DataGrid CurrentDataGrid
        {
            get { return currentDataGrid; }
            set
            {
                // Unsubscribing from the previous grid stops its cell changes from overwriting
                // this text box after a switch.
                if (currentDataGrid != null)
                    currentDataGrid.CurrentCellChanged -= CurrentDataGrid_CurrentCellChanged;
                currentDataGrid = value;
                // Работает только с гридом, у которого стиль таблицы умеет фильтровать
                Enabled = FilterStyle != null;
                if (currentDataGrid != null)
                    currentDataGrid.CurrentCellChanged += CurrentDataGrid_CurrentCellChanged;
            }
        }

        private DataGridTableStyleWithFilter FilterStyle
        {
            get
            {
                if (currentDataGrid == null) return null;
                foreach (DataGridTableStyle ts in currentDataGrid.TableStyles)
                    if (ts is DataGridTableStyleWithFilter) return (DataGridTableStyleWithFilter)ts;
                return null;
            }
        }

        /// <summary>
        /// Returns the mapping name of the column style at the current cell's column index. It
        /// returns null when there is no filtering style or the index is out of range. CurrentCell
        /// is read before any check, so a grid must already be set.
        /// </summary>
        private string CurrentColumnName
        {
            get
            {
                int col = currentDataGrid.CurrentCell.ColumnNumber;
                if (FilterStyle == null || col < 0 || col >= FilterStyle.GridColumnStyles.Count) return null;
                return FilterStyle.GridColumnStyles[col].MappingName;
            }
        }

        private void CurrentDataGrid_CurrentCellChanged(object sender, EventArgs e)
        {
            // The text box receives the value's ToString, with null and DBNull shown as an empty
            // string.
            object value = currentDataGrid[currentDataGrid.CurrentCell];
            tbValue.Text = value == null || value is DBNull ? string.Empty : value.ToString();
        }

        private void AddFilter(string condition, int mode)
        {
            string column = CurrentColumnName;
            DataView dv = currentDataGrid.DataSource as DataView;
            // The filter is skipped unless the grid's DataSource is a DataView whose table
            // contains the column. The column's DataType is passed to the style together with the
            // raw text.
            if (column == null || dv == null || !dv.Table.Columns.Contains(column)) return;
            FilterStyle.AddFilter(dv.Table.Columns[column].DataType, column, condition, tbValue.Text, mode);
        }
    }
}
