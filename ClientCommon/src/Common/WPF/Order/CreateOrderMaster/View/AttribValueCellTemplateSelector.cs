/*
 * Picks the editor template for a grid cell. Only cells in the TextValue column whose row is a
 * HeadAttribVM get a template, chosen by that row's numeric Type. Every other cell gets null.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel.HeadAttribs;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.View
{
    class AttribValueCellTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// These are plain settable properties, assigned where the selector is declared. Any
        /// template left unassigned makes SelectTemplate return null for its type code.
        /// </summary>
        public DataTemplate AttribBooleanCellTemplate { get; set; }
        public DataTemplate AttribTextCellTemplate { get; set; }
        public DataTemplate AttribComboCellTemplate { get; set; }
        public DataTemplate AttribFixedComboCellTemplate { get; set; }
        public DataTemplate AttribMultiSelectComboCellTemplate { get; set; }
        public DataTemplate AttribNumericCellTemplate { get; set; }
        
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var cell = (GridCellData)item;
            if (cell != null)
            {
                var grid = (GridControl)cell.View.Parent;
                var headAttrib = cell.RowData.Row as HeadAttribVM;
                if ((cell.Column.FieldName == "TextValue") && headAttrib != null)
                {
                    // Type codes 2, 5, 6, 7 and 8 each map to their own template. Any other code
                    // falls through to the text template, so an unknown type is edited as text.
                    switch (headAttrib.Type)
                    {
                        //boolean
                        case 2:
                            return AttribBooleanCellTemplate;
                        case 5:
                            return AttribComboCellTemplate;
                        case 6:
                            return AttribFixedComboCellTemplate;
                        case 7:
                            return AttribMultiSelectComboCellTemplate;
                        case 8:
                            return AttribNumericCellTemplate;
                        default:
                            return AttribTextCellTemplate;
                    }
                }
            }
            // Reached for null items, other columns, and rows that are not HeadAttribVM.
            return null;
        }
    }
}
