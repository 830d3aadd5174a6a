// Written from its callers: picks the plan line a new contract (договор) is created from.
using System;
using System.Data;
using System.Windows;
using DevExpress.Xpf.Core;

namespace Velvotra.Common.WPF.Dogovors
{
    /// <summary>
    /// Строки плана-графика, по которым заказчик может создать договор (GetPlanForDogovorCreation);
    /// выбранная строка в PlanPosId после DialogResult == true.
    /// </summary>
    public partial class Wnd_PlanForDogovorCreation : DXWindow
    {
        public Wnd_PlanForDogovorCreation(int year, int? competitionId, int? customerId)
        {
            InitializeComponent();
            Title = "Строки плана-графика на " + year + " год";
            var data = ServerProxyCommon.Instance.GetPlanForDogovorCreation(competitionId, customerId);
            gcPlan.ItemsSource = data != null && data.Tables.Count > 0 ? data.Tables[0] : null;
        }

        public int? PlanPosId { get; private set; }

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            var row = gcPlan.SelectedItem as DataRowView;
            PlanPosId = row == null || row.Row.IsNull("PlanPosId") ? (int?)null : Convert.ToInt32(row["PlanPosId"]);
            DialogResult = true;
        }
    }
}
