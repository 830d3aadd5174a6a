/*
 * Chooses the grid cell template for a head-attribute row from the attribute's numeric Type,
 * mapped against ObjAttributeTypes values. It does this only in the column whose FieldName matches
 * the FieldName property, which defaults to "TextValue"; every other cell and every
 * non-IHeadAttrib row gets null.
 */
using DevExpress.Xpf.Grid;
using Velvotra.Messages.Entities;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Velvotra.Common.WPF.Tools.InternalClasses
{
    public class HeadAttribValueCellTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DefaultCellTemplate { get; set; }
        public DataTemplate AttribBooleanCellTemplate { get; set; }
        public DataTemplate AttribMultiSelectComboCellTemplate { get; set; }
        public DataTemplate AttribTextCellTemplate { get; set; }
        public DataTemplate AttribComboCellTemplate { get; set; }
        public DataTemplate AttribFixedComboCellTemplate { get; set; }
        public DataTemplate AttribNumericCellTemplate { get; set; }
        public string FieldName { get; set; } = "TextValue";

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The item must be a GridCellData or null; an item of any other type makes this cast
            // throw.
            var grdData = (GridCellData)item;

            if (grdData != null)
            {
                var headAttrib = grdData.RowData.Row as IHeadAttrib;
                // Both checks must pass: a row whose object isn't an IHeadAttrib, or a column with
                // another field name, falls through to null.
                if (headAttrib != null && grdData.Column.FieldName == FieldName)
                {
                    // select the corresponding tenplate
                    var dataTemplate =
                        headAttrib.Type == (int)ObjAttributeTypes.Text ? AttribTextCellTemplate :
                        headAttrib.Type == (int)ObjAttributeTypes.Boolean ? AttribBooleanCellTemplate :
                        headAttrib.Type == (int)ObjAttributeTypes.Dictionary ? AttribComboCellTemplate :
                        headAttrib.Type == (int)ObjAttributeTypes.FixedDictionary ? AttribFixedComboCellTemplate :
                        headAttrib.Type == (int)ObjAttributeTypes.MultiSelectDictionary ? AttribMultiSelectComboCellTemplate :
                        headAttrib.Type == (int)ObjAttributeTypes.Numeric ? AttribNumericCellTemplate :
                        DefaultCellTemplate;

                    // A template property left unset in XAML is null, so a matched type with no
                    // template still falls back to DefaultCellTemplate; if that is unset too, the
                    // result is null.
                    return dataTemplate ?? DefaultCellTemplate;
                }
            }
            return null;
        }
    }
}
