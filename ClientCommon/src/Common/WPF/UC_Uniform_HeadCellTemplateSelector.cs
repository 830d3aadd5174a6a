/*
 * Chooses a grid cell template for each row from the row's Uniform_Head attribute type code,
 * fetching a keyed DataTemplate from the resources of the GridControl that owns the cell's view.
 */
using DevExpress.Xpf.Grid;
using Velvotra.Messages.Entities;
using System.Windows;
using System.Windows.Controls;

namespace Velvotra.Common.WPF
{
    public class UC_Uniform_HeadCellTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var cell = (GridCellData)item;
            if (cell != null)
            {
                // The auto-filter row gets no template from this selector.
                if (cell.RowData.IndicatorState == IndicatorState.AutoFilterRow)
                    return null;

                // Resource keys must be defined on this GridControl.
                var ctrl = (GridControl)cell.View.Parent;

                var rowHead = cell.RowData.Row as Uniform_Head;
                // Type codes are tested in order and the first match wins, so ReadOnly is
                // consulted only when the code is none of 5, 6, 2, 7 or 8.
                if (rowHead.Document_Attrib_Type == 5)
                    return (DataTemplate)ctrl.Resources["UC_Uniform_Head_AttribComboCellTemplate"];

                if (rowHead.Document_Attrib_Type == 6)
                    return (DataTemplate)ctrl.Resources["UC_Uniform_Head_AttribFixedComboCellTemplate"];

                if (rowHead.Document_Attrib_Type == 2)
                    return (DataTemplate)ctrl.Resources["UC_Uniform_Head_AttribBooleanCellTemplate"];

                if (rowHead.Document_Attrib_Type == 7)
                    return (DataTemplate)ctrl.Resources["UC_Uniform_Head_attribMultiSelectComboCellTemplate"];

                if (rowHead.Document_Attrib_Type == 8)
                        return (DataTemplate)ctrl.Resources["UC_Uniform_Head_AttribNumericCellTemplate"];

                // A read-only row with code 5 still gets its combo template.
                if (rowHead.ReadOnly)
                    return null;

                // Any other code, such as 0 or 3, on an editable row falls back to the text
                // template.
                return (DataTemplate)ctrl.Resources["UC_Uniform_Head_AttribTextCellTemplate"];
            }

            return null;
        }
    }
}
