/*
 * Chooses a grid cell's data template by the row's calendar element kind, using the kind's name as
 * a resource key looked up from the cell's container.
 */
using DevExpress.Xpf.Grid;
using Velvotra.Client.Common.WPF.Competition.DataModel;
using System.Windows;
using System.Windows.Controls;

namespace Velvotra.Client.Common.WPF.Competition
{
    /// <summary>
    /// Шаблон для ячеек календаря
    /// </summary>
    class CalendarTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            GridCellData cell = (GridCellData)item;
            if (cell != null)
            {
                CalendarElementKind? kind = ((ICalendarPropertyCustom)cell.RowData.Row)?.ElementKind;

                // A row with no kind gives a null key, so the selector returns null and the grid
                // falls back to its default template.
                string res = kind != null ? kind.ToString() : null;

                if (!string.IsNullOrEmpty(res))
                    return (container as FrameworkElement).TryFindResource(res) as DataTemplate;
            }

            return null;
        }
    }
}
