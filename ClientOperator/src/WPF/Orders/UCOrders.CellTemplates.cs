using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace Velvotra.Client.Operator.WPF.Orders
{
    public partial class UCOrders
    {
        /// <summary>
        /// Шаблоны ячеек, которые LoadGridParamsAdditionalActions берёт из dgMain.Resources: ссылка - метка со значением
        /// ячейки, щелчок по которой вызывает обработчик ячейки (переход к торгам, плану, плану-графику, шаблону,
        /// предварительной заявке, договору, предыдущей заявке, на сайт ЕИС или в окно заявки). Шаблоны строятся здесь,
        /// а не в разметке: обработчик события в шаблоне разметки дал бы второй IStyleConnector.Connect рядом с UCOrders.StyleConnector.cs.
        /// </summary>
        private void dgOrders_Initialized(object sender, EventArgs e)
        {
            SetCellTemplate("CompetitionCellTemplate", CompetitionCell_MouseLeftButtonUp);
            SetCellTemplate("PlanCellTemplate", PlanCell_MouseLeftButtonUp);
            SetCellTemplate("PurchasePlanCellTemplate", PurchasePlanCell_MouseLeftButtonUp);
            SetCellTemplate("CoopCompTemplateCellTemplate", CoopCompTemplateCell_MouseLeftButtonUp);
            SetCellTemplate("OrderIdCellTemplate", OrderIdCell_MouseLeftButtonUp);
            SetCellTemplate("ReestrNumberOOSCellTemplate", ReestrNumberOOSCell_MouseLeftButtonUp);
            SetCellTemplate("PreliminaryOrderCellTemplate", PreliminaryOrderCell_MouseLeftButtonUp);
            SetCellTemplate("PreviousOrderCellTemplate", PreviousOrderCell_MouseLeftButtonUp);
            SetCellTemplate("DogovorCellTemplate", DogovorCell_MouseLeftButtonUp);
            // Подразделения и дни до публикации - не ссылки: обработчика у них нет
            SetCellTemplate("DepartmentsCellTemplate", null);
            SetCellTemplate("DaysToPublicCellTemplate", null);
        }

        /// <summary>
        /// Шаблон key: метка со значением ячейки; с обработчиком click - ссылка.
        /// </summary>
        private void SetCellTemplate(string key, MouseButtonEventHandler click)
        {
            var label = new FrameworkElementFactory(typeof(Label));
            label.SetBinding(ContentControl.ContentProperty, new Binding("Value"));
            if (click != null)
            {
                label.SetValue(FrameworkElement.CursorProperty, Cursors.Hand);
                label.SetValue(Control.ForegroundProperty, Brushes.Blue);
                label.AddHandler(UIElement.MouseLeftButtonUpEvent, click);
            }
            dgOrders.Resources[key] = new DataTemplate { VisualTree = label };
        }
    }
}
