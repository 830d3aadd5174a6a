// Written from its caller: UC_PurchasePlan lets the user pick the purchase plan
// to send to the EIS out of the table GetPurchasePlanToSend gives, and reads the chosen plan's id, customer, name, year.
using System;
using System.Data;
using System.Windows;
using DevExpress.Xpf.Core;

namespace Velvotra.Client.Operator.WPF.PurchasePlan
{
    /// <summary>
    /// Выбор одного плана закупок из списка.
    /// </summary>
    public partial class Wnd_PurchasePlanList : DXWindow
    {
        public int? PurchasePlanId { get; private set; }
        public string CustomerName { get; private set; }
        public string PurchasePlanName { get; private set; }
        public int StartYear { get; private set; }

        public Wnd_PurchasePlanList(DataTable purchasePlans)
        {
            InitializeComponent();
            gcPlans.ItemsSource = purchasePlans.DefaultView;
        }

        private void BtnOk_OnClick(object sender, RoutedEventArgs e)
        {
            var row = gcPlans.CurrentItem as DataRowView;
            if (row == null)
            {
                return;
            }
            // Поля читаются из тех же столбцов, что и у единственного плана в UC_PurchasePlan.
            PurchasePlanId = Convert.ToInt32(row["PurchasePlan_Id"]);
            CustomerName = row["Cust_Name"] as string;
            PurchasePlanName = row["Name"] as string;
            StartYear = Convert.ToInt32(row["StartYear"]);
            DialogResult = true;
            Close();
        }
    }
}
