using Velvotra.Common.WPF.Tools.ViewModels;
using DevExpress.Xpf.Grid;
using System.Windows;
using System.Windows.Controls;

namespace Velvotra.Common.WPF.CommonForms
{
    /// <summary>
    /// بر اساس FieldName ستون، DataTemplateی مناسب ردیف سفارش انتخاب می‌کند؛
    /// ودر صورت ترکیبی بودن قلم دارو، یک نما (View) خاص تحمیل می‌نماید.
    /// </summary>
    public class BasicUnitCellTemplateSelector : DataTemplateSelector
    {
        public DataTemplate EditBasicUnitCellTemplate { get; set; }
        public DataTemplate CombinationCodeCellTemplate { get; set; }

        /// <summary>
        /// نام فیلد ستون در دیتاگرید که این selector باید روی آن اعمال شود.
        /// </summary>
        public string FieldName { get; set; } = string.Empty;

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // FieldName defaults to an empty string, so unless it is set no column matches.
            if (item is GridCellData cellData &&
                cellData.RowData.Row is DrugPurchasePositionVM vm &&
                cellData.Column.FieldName == FieldName)
            {
                // A combination line falls back to the basic-unit editor when
                // CombinationCodeCellTemplate is unset; the result is still null if both templates
                // are unset.
                return vm.IsCombination
                    ? CombinationCodeCellTemplate ?? EditBasicUnitCellTemplate
                    : EditBasicUnitCellTemplate;
            }

            // Returning null when the cell is not in the chosen column, is not GridCellData, or
            // its row is not a DrugPurchasePositionVM leaves the grid to pick its default cell
            // template.
            return null;
        }
    }
}
