using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Velvotra.Common
{
    /// <summary>
    /// Строки таблицы, показанной в DataGrid (WinForms): текущая и выделенные.
    /// </summary>
    public static class DataGridUtils
    {
        /// <summary>
        /// Строка под курсором сетки; null, если в сетке нет строк.
        /// </summary>
        public static DataRow GetCurrentRow(this DataGrid grid)
        {
            CurrencyManager cm = (CurrencyManager)grid.BindingContext[grid.DataSource, grid.DataMember];
            if (cm.Count == 0 || cm.Position < 0)
                return null;
            return ((DataRowView)cm.Current).Row;
        }

        /// <summary>
        /// Имя (MappingName) колонки под курсором сетки; "", если стиля колонки нет.
        /// </summary>
        public static string GetCurrentColumnName(DataGrid grid)
        {
            DataGridTableStyle ts = grid.TableStyles.Count > 0 ? grid.TableStyles[0] : null;
            if (grid.DataSource is DataView && grid.TableStyles[((DataView)grid.DataSource).Table.TableName] != null)
                ts = grid.TableStyles[((DataView)grid.DataSource).Table.TableName];
            int col = grid.CurrentCell.ColumnNumber;
            if (ts == null || col < 0 || col >= ts.GridColumnStyles.Count)
                return "";
            return ts.GridColumnStyles[col].MappingName;
        }

        /// <summary>
        /// Номера строк (с firstNumber + 1) в заголовках видимых строк сетки; вызывается из Paint.
        /// </summary>
        public static void NumerateRows(DataGrid grid, Graphics graphics, int firstNumber = 0)
        {
            CurrencyManager cm = (CurrencyManager)grid.BindingContext[grid.DataSource, grid.DataMember];
            for (int i = 0; i < cm.Count; i++)
            {
                Rectangle cell = grid.GetCellBounds(i, 0);
                if (cell.IsEmpty || cell.Bottom < 0 || cell.Top > grid.Height)
                    continue;
                graphics.DrawString((firstNumber + i + 1).ToString(), grid.Font, Brushes.Black, 2, cell.Top + 2);
            }
        }

        /// <summary>
        /// Строки, выделенные в сетке, в порядке отображения.
        /// </summary>
        public static DataRow[] GetSelectedRows(CurrencyManager cm, DataGrid grid)
        {
            List<DataRow> rows = new List<DataRow>();
            for (int i = 0; i < cm.Count; i++)
            {
                if (grid.IsSelected(i))
                    rows.Add(((DataRowView)cm.List[i]).Row);
            }
            return rows.ToArray();
        }
    }
}
