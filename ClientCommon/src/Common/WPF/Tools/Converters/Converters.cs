/*
 * WPF binding converters for grids and forms, mostly built on ADO.NET rows and tables. Three
 * master-detail converters take a table bound from XAML and return a DataView whose RowFilter
 * limits it to the rows of one parent lot or placement feature. Other converters fold several
 * booleans into one bool or Visibility, choose an icon key from error counts, look up column
 * filter settings, wrap or unwrap filter text, and test list membership. One value converter is
 * driven by its string parameter and serves many different bindings in the competition parameters
 * window. The classes share no state; those deriving from MarkupExtension return themselves from
 * ProvideValue so XAML can create them inline.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Data;
using DevExpress.Xpf.Grid;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Common.WPF.Competition;
using Velvotra.Messages;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Velvotra.Common.WPF.Tools.Converters
{
    /// <summary>
    /// Expects one of two binding layouts, chosen by the converter parameter: "SubRequirement"
    /// binds (table, parent DataRowView), and any other parameter binds (TableView, RowHandle,
    /// table). Returns null whenever an expected value has the wrong type.
    /// </summary>
    public class MasterDetailOrderLotCustomerRequirementConverter : MarkupExtension, IMultiValueConverter
    {
        /// <summary>
        /// Returning the instance itself lets XAML use the class directly as a markup extension in
        /// a Converter assignment, with no resource declaration.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        /// <summary>
        /// Конвертор для фильтрации DataView с условием подчиненности к Деталям Заказов.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The comparison ignores case, so "subrequirement" also selects the nested branch.
            if (string.Equals((string)parameter, "SubRequirement", StringComparison.InvariantCultureIgnoreCase))
            {
                var subRequirementTable = values[0] as DataTable;
                if (subRequirementTable != null)
                {
                    var parentRow = values[1] as DataRowView;
                    if (parentRow != null)
                    {
                        // да, это рекурсивный вложенный запрос
                        var subRequirementDataView = subRequirementTable.AsDataView();
                        // A DBNull or null PlacementFeature_Id becomes -1, so the filter still
                        // parses and matches only children stored with parent -1. For example, a
                        // lot id of 15 and a DBNull feature give "Order_Lot_Id = 15 AND
                        // ParentPlacementFeature_Id = -1 ".
                        subRequirementDataView.RowFilter =
                            string.Format("Order_Lot_Id = {0} AND ParentPlacementFeature_Id = {1} ", parentRow.Row["Order_lot_Id"], (parentRow.Row["PlacementFeature_Id"] is DBNull ? (object)(-1) : parentRow.Row["PlacementFeature_Id"] ?? (-1)));

                        return subRequirementDataView;
                    }
                }
            }
            else
            {
                // Top-level branch: the parent row is read from the grid through the row handle
                // rather than being bound directly.
                var tableView = values[0] as TableView;
                if (tableView != null)
                {
                    var subRequirementTable = values[2] as DataTable;
                    if (subRequirementTable != null)
                    {
                        var rowHandle = values[1] as RowHandle;
                        if (rowHandle != null)
                        {
                            // GetRow gives the data item behind the handle; for a DataTable source
                            // that is a DataRowView, and any other item type ends in a null
                            // result.
                            var parentRow =
                                tableView.Grid.GetRow(rowHandle.Value) as DataRowView;
                            if (parentRow != null)
                            {
                                var orderLotId = parentRow["Order_Lot_ID"];
                                var subRequirementDataView = subRequirementTable.AsDataView();
                                // Both columns must exist before filtering. If either is missing,
                                // the view is returned with no filter and shows every row of the
                                // table.
                                if (subRequirementTable.Columns.Contains("Order_Lot_Id") && subRequirementTable.Columns.Contains("ParentPlacementFeature_Id"))
                                    subRequirementDataView.RowFilter =
                                        string.Format("Order_Lot_Id = {0} AND ParentPlacementFeature_Id IS NULL ", orderLotId);
                                return subRequirementDataView;
                            }
                        }

                    }
                }
            }


            // Reached when any cast or lookup above fails, so the bound detail source becomes
            // empty.
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }


    /// <summary>
    /// Unlike the order-lot version, this converter filters only by parent placement feature, not
    /// by lot. values[0] is the table and the optional values[1] is the parent row.
    /// </summary>
    public class MasterDetailLotCustomerRequirementConverter : MarkupExtension, IMultiValueConverter
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        /// <summary>
        /// Конвертор для фильтрации DataView с условием подчиненности к Деталям Заказов.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The length check allows a binding with a single value; in that case no parent is
            // available and the root-level filter is used.
            var parentRow = values.Length > 1 ? values[1] as DataRowView : null;

            var subRequirementTable = values[0] as DataTable;

            if (subRequirementTable != null)
            {
                var subRequirementDataView = subRequirementTable.AsDataView();
                // The child filter is used only when the parameter is "SubRequirement" and a
                // parent row exists. A feature id of 7 gives " ParentPlacementFeature_Id = 7 ",
                // and DBNull gives -1. Every other case shows the root rows whose parent is NULL.
                subRequirementDataView.RowFilter = string.Equals((string)parameter, "SubRequirement", StringComparison.InvariantCultureIgnoreCase) && parentRow != null
                    ? string.Format(" ParentPlacementFeature_Id = {0} ", (parentRow.Row["PlacementFeature_Id"] is DBNull ? (object)(-1) : parentRow.Row["PlacementFeature_Id"] ?? (-1)))
                    : " ParentPlacementFeature_Id IS NULL "; // конкретизируем дочернюю таблицу к родительской
                return subRequirementDataView;
            }
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }


    /// <summary>
    /// Binds (TableView, RowHandle, table) and limits restriction sections to the lot of the grid
    /// row under the handle.
    /// </summary>
    public class MasterDetailOrderLotRestrictionSectionConverter : MarkupExtension, IMultiValueConverter
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var tableView = values[0] as TableView;
            var restrictionSectionsTable = values[2] as DataTable;
            var rowHandle = values[1] as RowHandle;

            // The three nested checks require all inputs to be present; if any is missing, the
            // method falls through to return null.
            if (tableView != null)
                if (restrictionSectionsTable != null)
                    if (rowHandle != null)
                    {
                        DataRowView parentRow = tableView.Grid.GetRow(rowHandle.Value) as DataRowView;
                        if (parentRow != null)
                        {
                            var orderLotId = parentRow["Order_Lot_ID"];
                            DataView restrictionSectionsDataView = restrictionSectionsTable.AsDataView();
                            // Without an Order_Lot_Id column the view is returned unfiltered.
                            if (restrictionSectionsTable.Columns.Contains("Order_Lot_Id"))
                                restrictionSectionsDataView.RowFilter = "Order_Lot_Id = " + orderLotId;
                            return restrictionSectionsDataView;
                        }
                    }

            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }




    /// <summary>
    /// A null entry or a non-bool entry counts as false. With no values at all, AND gives true and
    /// OR gives false, before any inversion.
    /// </summary>
    public class BoolListToBoolConverter : MarkupExtension, IMultiValueConverter
    {
        /// <summary>
        /// True combines the values with AND (All); false combines them with OR (Any).
        /// </summary>
        public bool AsAnd { get; set; } = true;
        /// <summary>
        /// Negates the combined result, which gives NAND or NOR.
        /// </summary>
        public bool Inverse { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
        
        /// <summary>
        /// Преобразует массив булевых значений в единое булево значение. Использует 
        /// AsAnd - как вариант - И и ИЛИ
        /// </summary>
        /// <param name="values"> массив булевых значений</param>
        /// <param name="targetType">тип возвращаемого объекта</param>
        /// <param name="parameter">параметры из XAML формы. не используются</param>
        /// <param name="culture">не используется</param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Example: values [true, null] with AsAnd give false, and with Inverse set they give
            // true.
            if (Inverse)
                return AsAnd ? !values.All(value => value is bool? && (bool?)value == true) : !values.Any(value => value is bool? && (bool?)value == true);
            return AsAnd ? values.All(value => value is bool? && (bool?)value == true) : values.Any(value => value is bool? && (bool?)value == true);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// Uses the same combination rule as BoolListToBoolConverter, with no inversion, and maps true
    /// to Visible and false to Collapsed, never Hidden.
    /// </summary>
    public class BoolListToVisibilityConverter : MarkupExtension, IMultiValueConverter
    {
        public bool AsAnd { get; set; } = true;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        /// <summary>
        /// Преобразует массив булевых значений в видимость (Visibility)
        /// </summary>
        /// <param name="values">Булевые выражения</param>
        /// <param name="targetType">возвращаемый тип</param>
        /// <param name="parameter">параметры их XAMl</param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // An empty values array gives Visible under AND and Collapsed under OR.
            return AsAnd ?
                values.All(value => value is bool? && (bool?)value == true)
                    ? Visibility.Visible
                    : Visibility.Collapsed
                : values.Any(value => value is bool? && (bool?)value == true)
                    ? Visibility.Visible
                    : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }


    /// <summary>
    /// A single converter whose behaviour is picked by a string key in the parameter. Keys are
    /// tested in order; a branch that does not return falls through to the later tests and usually
    /// ends at the final null.
    /// </summary>
    public class CompetitionParametersEditWindow_Converter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // With no parameter there is no key to choose a branch, so the value passes through
            // unchanged.
            if (parameter is null)
                return value;

            // This check runs before any branch, so every key turns a null value into null.
            if (value is null)
                return null;

            // Shows the expand column when the value is a string or a non-empty IList; any other
            // type is Collapsed.
            if (parameter.ToString() == "GridExpandColumnEx_Visibility")
            {
                // A string is not an IList, so without this test it would fall to the Collapsed
                // result below.
                if (value is string)
                {
                    return Visibility.Visible;
                }

                var list = value as IList;

                if (list is null)
                    return Visibility.Collapsed;

                if (list.Count == 0)
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;
            }

            // Only the two bool2visibility keys are lower-cased before comparison; all other keys
            // must match their case exactly. A non-bool value gives null, not Collapsed.
            if (parameter.ToString().ToLower() == "bool2visibility")
            {
                if (!(value is bool)) return null;

                return ((bool)value) ? Visibility.Visible : Visibility.Collapsed;
            }

            if (parameter.ToString().ToLower() == "bool2visibilityinverse")
            {
                if (!(value is bool)) return null;

                return !((bool)value) ? Visibility.Visible : Visibility.Collapsed;
            }

            // Gives a plain list of the rows that are still live, leaving out Deleted and Detached
            // rows. Deleted rows stay in the collection until changes are accepted, and reading
            // their fields would throw.
            if (parameter.ToString() == "RowsToList")
            {
                var rows = value as DataRowCollection;

                var result = rows.Cast<DataRow>()
                    .Where(r =>
                        r.RowState != DataRowState.Deleted &&
                        r.RowState != DataRowState.Detached
                    )
                    .ToList();

                return result;
            }

            // Builds a display key from Name, falling back to Document_Attrib_Name.
            if (parameter.ToString() == "lvLot_Head_Rows_Key")
            {
                var drv = value as DataRowView;

                if (drv is null)
                    return null;

                var key = "";
                key +=      drv["Name"].ToString();
                // The fallback appends to the blank Name instead of replacing it, so a Name of " "
                // with attribute "X" gives " X".
                if (string.IsNullOrWhiteSpace(key))
                    key +=  drv["Document_Attrib_Name"].ToString();


                return key;
            }

            // Concatenating with "" makes the result a string even when Name_Pos holds a
            // non-string value.
            if (parameter.ToString() == "lvLot_Pos_Rows")
            {
                var dr = value as DataRow;

                if (dr is null)
                    return null;

                return "" + dr["Name_Pos"].ToString();
            }

            // Resolves the competition group name from the window's data set, using the group id
            // stored on its current competition row.
            if (parameter.ToString() == "competitionGroupTextBox")
            {
                var window = value as Wnd_CompetitionParametersEdit;

                if (window is null)
                    return null;

                // A detached row is treated like a missing one, and the lookup is skipped.
                if (window._data is null ||
                    window._competitionRow is null ||
                    window._competitionRow.RowState == DataRowState.Detached)
                    return null;

                // DBNull and 0 both mean no group. Casting to int requires the column to hold
                // Int32 values.
                if (window._competitionRow["CompetitionGroupId"] != DBNull.Value && (int)window._competitionRow["CompetitionGroupId"] != 0)
                {
                    // Builds a filter such as "[Id] = 5"; only the first matching row's Name is
                    // used. With no match, control falls through to the later checks and ends at
                    // null.
                    DataRow[] rows = window._data.Tables["CompetitionGroups"].Select("[Id] = " + window._competitionRow["CompetitionGroupId"].ToString());

                    if (rows.Length > 0)
                    {
                        return (string)rows[0]["Name"];
                    }
                }
            }

            // Subtracts the integer that follows the prefix. With parameter "minus_10" and value
            // 25, the result is the double 15.
            if (parameter.ToString().StartsWith("minus_"))
            {
                double val = 0;

                if (value is int) val = (int)value;
                // Any value type other than int, double or float keeps val at 0, so the result is
                // just the negated suffix, for example -10.
                if (value is double || value is float) val = System.Convert.ToDouble(value);

                // int.Parse means the suffix must be an integer; a decimal suffix such as
                // "minus_2.5" throws.
                int minusValue = int.Parse(parameter.ToString().Remove(0, "minus_".Length));

                return val - minusValue;
            }

            // Custom text is enabled for every head row type except 2 and 6.
            if (parameter.ToString() == "CompHeadEnableCustomText")
            {
                if (!(value is DataRowView)) return null;

                var row = (value as DataRowView).Row;
                if (row != null)
                {
                    // For example, Type 6 gives false and Type 3 gives true. The cast requires
                    // Type to be a non-null Int32.
                    return !new int[] { 2, 6 }.Contains((int)row["Type"]);
                }
            }

            // A row of Type 2 that has a bool value is shown as "<Да>" for true and "<Нет>" for
            // false. Every other row shows its text value, with DBNull shown as an empty string.
            if (parameter.ToString() == "Attrib_TextValue_Display")
            {
                var row = value as DataRowView;

                if (row != null)
                {
                    // A Type 2 row whose bool is DBNull takes the text branch.
                    if (row["Type"] != DBNull.Value && (int)row["Type"] == 2 && row["Attrib_BoolValue"] != DBNull.Value)
                    {
                        if (((bool)row["Attrib_BoolValue"]) == false)
                        {
                            return "<Нет>";
                        }
                        else
                        {
                            return "<Да>";
                        }
                    }
                    else
                    {
                        if (row["Attrib_TextValue"] == DBNull.Value)
                        {
                            return "";
                        }
                        else
                        {
                            return row["Attrib_TextValue"];
                        }

                    }
                }
            }


            // Only a value whose ToString is exactly "True" returns false. Any other non-null
            // value, such as "false", 0 or "yes", returns true.
            if (parameter.ToString() == "BoolInverse")
                if (value != null)
                    if (value.ToString() == bool.TrueString)
                        return false;
                    else
                        return true;

            // Also reached for unknown keys and for branches above that found nothing to return.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }


    /// <summary>
    /// Turns a "start-end" string into two dates formatted with the parameter, joined by " - ". Any
    /// input that does not parse gives an empty string, never null.
    /// </summary>
    public class DateIntervalStringFormatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string resultValue = string.Empty;

            string sourceValue = value != null ? value.ToString() : null;

            if (!string.IsNullOrWhiteSpace(sourceValue))
            {
                // The text must contain exactly one hyphen; a hyphen inside either date changes
                // the part count and the result is empty.
                string[] dateArray = sourceValue.Split('-');

                if (dateArray.Length == 2)
                {
                    // With no parameter, the day.month.year pattern "dd.MM.yyyy" is used.
                    string format = (parameter != null ? parameter.ToString() : null) ?? "dd.MM.yyyy";

                    DateTime startDate, endDate;

                    // Both parts are parsed with the current thread culture, not the converter
                    // culture argument.
                    if (DateTime.TryParse(dateArray[0], out startDate)
                        && DateTime.TryParse(dateArray[1], out endDate))
                    {
                        resultValue = startDate.ToString(format) + " - " + endDate.ToString(format);
                    }
                }
            }

            return resultValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }


    /// <summary>
    /// Binds (total error count, node error count, level) and returns an image key string. Any cast
    /// failure or short array is caught and gives an empty string.
    /// </summary>
    public class ErrorCountToValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // values[2] must be an int; any other type throws and is caught below, so a
                // missing level hides the icon.
                if ((int)values[2] < 0) return string.Empty;

                // The "as int?" cast turns a non-int value into null instead of throwing. A null
                // total then goes on to the node checks.
                int? errorCount = values[0] as int?;
                if (errorCount == 0) return string.Empty;

                int? nodeErrorCount = values[1] as int?;
                // Example: total 3 and node 0 give "error_16x16", total 3 and node 3 give
                // "Info_16x16", and total 3 and node 1 give "ignInfo_16x16".
                if (nodeErrorCount == 0) return "error_16x16";
                if (nodeErrorCount == errorCount) return "Info_16x16";

                return "ignInfo_16x16";
            }
            catch 
            { 
                return string.Empty; 
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// Binds (register data, field name) and returns one filter setting of the matching column,
    /// chosen by the case-insensitive parameter: value member, display member, items source table,
    /// or filter control type.
    /// </summary>
    public class FieldNameToColumnFilterParamsConverter : MarkupExtension, IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values != null && values.Length > 1)
            {
                var navigationData = values[0] as Velvotra.Messages.Entities.UITableSettings.RegisterDataClass;
                // The field name is matched exactly and case-sensitively against each column's
                // FieldName.
                var fieldName = values[1].ToString();

                var column = navigationData?.ColumnsData.FirstOrDefault(item => item.FieldName.Equals(fieldName));

                // When no column matches, the member branches return null rather than the
                // string.Empty fallback.
                if (parameter.ToString().ToLower().Equals("valuemember"))
                {
                    return column?.CatalogValueMember;
                }
                if (parameter.ToString().ToLower().Equals("displaymember"))
                {
                    return column?.CatalogDisplayMember;
                }
                // The catalog table is taken from the AdditionalDataSet of the register control.
                // If that control or table is missing, control falls through and ends at
                // string.Empty.
                if (parameter.ToString().ToLower().Equals("itemssource"))
                {
                    var additionalDataSet = (navigationData?.ContentControl as UC_Register)?.AdditionalDataSet;

                    if (additionalDataSet != null)
                    {
                        if (additionalDataSet.Tables.Contains(column?.CatalogName))
                            return additionalDataSet.Tables[column?.CatalogName];
                    }
                }
                if (parameter.ToString().ToLower().Equals("filtercontroltype"))
                {
                    // A missing column gives FilterControlType -1, which may not match any named
                    // member of the enum.
                    return (FilterControlType)(column?.FilterControlTypeId ?? -1);
                }
            }
            // Also returned when fewer than two values are bound.
            return string.Empty;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Shows a FilterData's TextValue and, going back, wraps the edited text in a new FilterData.
    /// </summary>
    public class FilterDictionaryToValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is FilterData filter))
            {
                return null;
            }
            return filter.TextValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Each edit creates a new FilterData built with a null argument, so only TextValue
            // carries over from the edit.
            return new Velvotra.Messages.FilterData(null)
            {
                TextValue = (value?.ToString())
            };
        }
    }

    /// <summary>
    /// Returns true when the string list holds the parameter text, ignoring case.
    /// </summary>
    [ValueConversion(typeof (List<string>), typeof (bool))]
    public class OkpdDecreeVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var list = value as List<string>;
            // A non-list value or a null parameter gives false.
            return value is List<string> && list.Any(p => p.Equals(parameter?.ToString(), StringComparison.InvariantCultureIgnoreCase));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Applies the same case-insensitive membership test as OkpdDecreeVisibleConverter, but returns
    /// Visible or Collapsed.
    /// </summary>
    [ValueConversion(typeof (List<string>), typeof (Visibility))]
    public class OkpdDecreeVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var checkList = value as List<string>;
            return (value is List<string> && checkList.Any(p => p.Equals(parameter?.ToString(), StringComparison.InvariantCultureIgnoreCase)))
                ? Visibility.Visible
                : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Logical OR over the bound values. Non-bool entries are ignored, and an empty array gives
    /// false.
    /// </summary>
    public class BooleanToOrValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values,
            Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool result = false;

            foreach(object value in values)
            {
                // Because result only becomes true here, the check below stops the loop at the
                // first true value.
                if (value is bool)
                    result |= (bool)value;

                if (result)
                    return true;
            }

            return result;
        }

        public object[] ConvertBack(object value,
            Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Shows a message box saying the value could not be converted back, then returns null
            // to the binding.
            DXMessageBox.Show("Ошибка возврата значения");
            return null;
        }
    }
}
