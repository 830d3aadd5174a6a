/*
 * Picks a template for each grid cell by reading a resource key from the row's CellTemplate column
 * and looking it up in the owning grid's resources.
 */
using DevExpress.Xpf.Editors;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace Velvotra.Common.WPF
{
    public class VoitingResultsCellTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var cell = (DevExpress.Xpf.Grid.GridCellData)item;

            if (cell != null)
            {
                var relatedGrid = (DevExpress.Xpf.Grid.GridControl)cell.View.Parent;

                DataRowView dr = cell.RowData.Row as DataRowView;

                // Cells in the Title column, rows that are not DataRowView and detached rows get
                // no chosen template.
                if (!cell.Column.FieldName.Equals("Title") && dr != null && dr.Row.RowState != DataRowState.Detached)
                {
                    // A blank or whitespace key falls back to TextCellTemplate.
                    if (!string.IsNullOrWhiteSpace(dr["CellTemplate"].ToString()))
                        return (DataTemplate)relatedGrid.Resources[dr["CellTemplate"].ToString()];
                    else
                        return (DataTemplate)relatedGrid.Resources["TextCellTemplate"];
                }


            }

            // Returning null leaves the grid's default template in place.
            return null;
        }
    }
}
