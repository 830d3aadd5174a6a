/*
 * Loads the tender plan of one customer and period at construction and binds it. The send button
 * is enabled on Loaded from AllowSetToOos, which the caller sets after construction. Saving
 * replaces the plan with the server's copy when one is returned. Sending runs the server check,
 * lets the user stop or continue, and shows the server's reply.
 */
using System.Windows;
using DevExpress.Xpf.Core;
using Velvotra.Common;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages;
using Velvotra.Messages.Entities.Plan;

namespace Velvotra.Client.Operator.WPF.Planning
{
    /// <summary>
    /// План-график заказчика за период (до 2020 года): загрузка GetTenderPlanWithInfo, сохранение SaveSingleTenderPlan,
    /// отправка на ЕИС (CheckTenderPlanBeforeSend, SetReadyPlanToOOS) при AllowSetToOos.
    /// </summary>
    public partial class Wnd_TenderPlanEdit : DXWindow
    {
        private TenderPlan _tenderPlan;

        public bool AllowSetToOos { get; set; }

        public Wnd_TenderPlanEdit(int customerId, int planPeriodId)
        {
            InitializeComponent();
            _tenderPlan = ServerProxyCommon.Instance.GetTenderPlanWithInfo(customerId, planPeriodId).TenderPlan;
            DataContext = _tenderPlan;
            Loaded += (s, e) => btnSetToOos.IsEnabled = AllowSetToOos;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // A null reply keeps the current object. Rebinding makes the fields show whatever
            // object is now held.
            _tenderPlan = ServerProxyCommon.Instance.SaveSingleTenderPlan(_tenderPlan) ?? _tenderPlan;
            DataContext = _tenderPlan;
        }

        private void btnSetToOos_Click(object sender, RoutedEventArgs e)
        {
            if (!GeneralMethods.ShowCheckResultsAndAsk(this, ServerProxyCommon.Instance.CheckTenderPlanBeforeSend(_tenderPlan),
                    "Отправка плана-графика на ЕИС невозможна, так как некоторые строки заполнены с ошибками.", "Некоторые данные внесены некорректно, продолжить?"))
                return;
            // This step is reached only after the check passes or the user agrees to continue.
            var result = ServerProxyCommon.Instance.SetReadyPlanToOOS(_tenderPlan);
            if (!string.IsNullOrEmpty(result?.Text))
                DXMessageBox.Show(this, result.Text, "Отправка плана-графика на ЕИС", MessageBoxButton.OK,
                    result.Type == MessageType.Information ? MessageBoxImage.Information : MessageBoxImage.Error);
        }
    }
}
