/*
 * Lets the user pick two columns of a DataGrid and keep only the rows whose values in them differ,
 * or match, by installing a named row filter on the grid's DataGridTableStyleWithFilter. Setting
 * CurrentDataGrid fills both lists with that style's column styles, or disables the control when
 * the grid has no such style. Compare replaces the filter stored under the fixed name. Reset
 * deletes that filter and calls CreateFilter on the style.
 */
using System;
using System.Windows.Forms;
using Velvotra.Controls;

namespace Velvotra.Common
{
    /// <summary>
    /// Сравнение данных двух колонок грида: оставляет строки, где значения различаются (или совпадают)
    /// </summary>
    public class UC_CompareColumns : UserControl
    {
        /// <summary>
        /// A single fixed name means repeated comparisons replace one filter entry instead of
        /// stacking several.
        /// </summary>
        private const string FilterName = "CompareColumns";
        private DataGrid currentDataGrid;
        private ComboBox cbColumn1;
        private ComboBox cbColumn2;
        private RadioButton rbDifferent;
        private RadioButton rbEqual;
        private Button btnCompare;
        private Button btnReset;

        public UC_CompareColumns()
        {
            cbColumn1 = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new System.Drawing.Point(8, 8), Width = 240 };
            cbColumn2 = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new System.Drawing.Point(8, 40), Width = 240 };
            // The lists hold the DataGridColumnStyle objects themselves and display their
            // HeaderText. The compare handler casts SelectedItem back to read MappingName.
            cbColumn1.DisplayMember = cbColumn2.DisplayMember = "HeaderText";
            rbDifferent = new RadioButton { Text = "Различаются", Checked = true, Location = new System.Drawing.Point(8, 72), Width = 240 };
            rbEqual = new RadioButton { Text = "Совпадают", Location = new System.Drawing.Point(8, 96), Width = 240 };
            btnCompare = new Button { Text = "Сравнить", Location = new System.Drawing.Point(8, 128), Width = 115 };
            btnReset = new Button { Text = "Сбросить", Location = new System.Drawing.Point(133, 128), Width = 115 };
            btnCompare.Click += btnCompare_Click;
            btnReset.Click += btnReset_Click;
            Controls.AddRange(new Control[] { cbColumn1, cbColumn2, rbDifferent, rbEqual, btnCompare, btnReset });
        }

        /// <summary>
        /// Грид, колонки которого сравниваются
        /// </summary>
        public DataGrid CurrentDataGrid
        {
            get { return currentDataGrid; }
            set
            {
                currentDataGrid = value;
                cbColumn1.Items.Clear();
                cbColumn2.Items.Clear();
                // The lists are cleared before this check, so a grid without a filtering style, or
                // a null grid, leaves both lists empty and the control disabled.
                Enabled = FilterStyle != null;
                if (!Enabled) return;
                foreach (DataGridColumnStyle cs in FilterStyle.GridColumnStyles)
                {
                    cbColumn1.Items.Add(cs);
                    cbColumn2.Items.Add(cs);
                }
            }
        }

        /// <summary>
        /// Searched on every access: the first table style of the grid that is a
        /// DataGridTableStyleWithFilter, or null when there is no grid or no such style.
        /// </summary>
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

        private void btnCompare_Click(object sender, EventArgs e)
        {
            DataGridColumnStyle c1 = cbColumn1.SelectedItem as DataGridColumnStyle;
            DataGridColumnStyle c2 = cbColumn2.SelectedItem as DataGridColumnStyle;
            // Nothing happens until both columns are chosen; the same column may be picked twice.
            // For mapping names A and B with "Различаются" checked, the expression is
            // ISNULL(CONVERT([A], 'System.String'), '') <> ISNULL(CONVERT([B], 'System.String'),
            // ''). Under it, a null in A and an empty string in B count as equal.
            if (c1 == null || c2 == null) return;
            // Значения сравниваются как строки, пустое равно пустому
            string filter = string.Format("ISNULL(CONVERT([{0}], 'System.String'), '') {2} ISNULL(CONVERT([{1}], 'System.String'), '')",
                c1.MappingName, c2.MappingName, rbDifferent.Checked ? "<>" : "=");
            // Deleting any earlier comparison first leaves the style holding only the new
            // expression under this name.
            if (FilterStyle.FilterExist(FilterName))
                FilterStyle.DeleteFilter(FilterName);
            FilterStyle.AddFilter(FilterName, true, filter);
        }

        private void btnReset_Click(object sender, EventArgs e)
        {
            // Reset does nothing when no comparison filter is installed.
            if (!FilterStyle.FilterExist(FilterName)) return;
            FilterStyle.DeleteFilter(FilterName);
            FilterStyle.CreateFilter();
        }
    }
}
