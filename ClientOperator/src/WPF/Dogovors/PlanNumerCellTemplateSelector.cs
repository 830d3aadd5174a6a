/*
 * Picks the cell template for the planString column of a DevExpress grid whose rows are
 * DataRowView objects. Rows whose PlanPosId is null get the contract template, and all other rows
 * get the plan template. Both templates are supplied through plain properties on the selector.
 */
using System.Data;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;

namespace Velvotra.Client.Operator.WPF.Dogovors
{
    public class PlanNumerCellTemplateSelector : DataTemplateSelector
    {
        public static readonly DependencyProperty PlanNumerCellTemplateForDogovorProperty =
            DependencyProperty.RegisterAttached("PlanNumerCellTemplateForDogovor", typeof(DataTemplate),
                typeof(PlanNumerCellTemplateSelector));
        public DataTemplate PlanNumerCellTemplateForDogovor { get; set; }

        public static readonly DependencyProperty PlanNumerCellTemplateForPlanProperty =
            DependencyProperty.RegisterAttached("PlanNumerCellTemplateForPlan", typeof(DataTemplate),
                typeof(PlanNumerCellTemplateSelector));
        public DataTemplate PlanNumerCellTemplateForPlan { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The direct cast throws for an item that is not a GridCellData. A null item passes
            // the cast and falls through to null.
            var cell = (GridCellData) item;
            if (cell != null)
            {
                var rowView = cell.RowData.Row as DataRowView;
                // Detached rows, other columns and rows not backed by a DataRowView all return
                // null, so this selector chooses no template for them.
                if (cell.Column.FieldName == "planString" 
                    && rowView != null && (rowView.Row.RowState != DataRowState.Detached))
                {
                    if (rowView.Row.IsNull("PlanPosId"))
                    {
                        return PlanNumerCellTemplateForDogovor;
                    }

                    return PlanNumerCellTemplateForPlan;
                }
            }

            return null;
        }
    }
}
