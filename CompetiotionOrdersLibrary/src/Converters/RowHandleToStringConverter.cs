/*
 * Builds the row-number text shown for a DevExpress grid row from a multi-binding of row handle,
 * table view and an optional ITools object. Group rows get "Гр." with their position among
 * siblings plus one and their group level. Data rows get the handle offset by the page's first row
 * number. GetVisibleIndexInContainer supplies the sibling position both to decide whether text is
 * produced and to number group rows.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Data;
using DevExpress.Xpf.Grid;
using Velvotra.Messages.Entities.Interfaces;

namespace CompetiotionOrdersLibrary.Converters
{
    using DevExpress.Data;
    using System.Windows.Markup;

    public class RowHandleToStringConverter : MarkupExtension, IMultiValueConverter
    {
        public RowHandleToStringConverter()
        {
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // An unresolved binding source yields null rather than a number.
            if (values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue)
                return null;
            var rowHandle = (int) values[0];
            var gridControl = values[1] as TableView;
            int pageFirstRowNumber = 0;

            var result = new StringBuilder();
            // A negative position leaves the result empty.
            if (gridControl != null && GetVisibleIndexInContainer(gridControl.Grid, rowHandle) >= 0)
            {
                
                if (gridControl.Grid.IsGroupRowHandle(rowHandle))
                {
                    // For example, the second top-level group has index 1 and level 0, giving "Гр.
                    // 2.0".
                    result.Append(string.Format("Гр. {0}.{1}",
                        GetVisibleIndexInContainer(gridControl.Grid, rowHandle) + 1,
                        gridControl.Grid.GetRowLevelByRowHandle(rowHandle)));
                }
                else
                {
                    if (values[2] is ITools)
                    {
                        pageFirstRowNumber = (values[2] as ITools).FirstPageRowNumber;
                    }
                    // For example, handle 4 with FirstPageRowNumber 100 gives "104"; without
                    // ITools the offset stays 0.
                    result.Append(rowHandle + pageFirstRowNumber);
                }
            }
            return  result.ToString();
        }

        private int GetVisibleIndexInContainer(GridControl grid, int rowHandle)
        {
            // For a top-level group, counts only earlier level-0 entries in GroupInfo, so nested
            // groups are skipped: with order A (level 0), A1 (level 1), B (level 0), B gets index
            // 1.
            if (grid.IsGroupRowHandle(rowHandle) && grid.GetRowLevelByRowHandle(rowHandle) == 0)
            {
                int index = 0;
                foreach(var group in grid.DataController.GroupInfo)
                {
                    if (group.Handle == rowHandle)
                    {
                        return index;
                    }
                    else
                    {
                        if (group.Level == 0)
                            index++;
                    }
                }
            }
            // A row with no parent uses its own handle as its position; otherwise its index among
            // the parent's children is searched.
            var parent = grid.GetParentRowHandle(rowHandle);
            if (parent == DataControllerBase.InvalidRow)
                return rowHandle;

            for (int i = 0; i < grid.GetChildRowCount(parent); i++)
            {
                if (grid.GetChildRowHandle(parent, i) == rowHandle)
                    return i;
            }
            throw new NotImplementedException();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
