// Written from its caller: UC_PurchasePlan shows the remarks of a purchase plan
// (new Wnd_PurchaseRemarks(planId)); list by GetPurchaseRemarkList, a remark opens in Wnd_PurchaseRemarkEdit.
using System;
using System.Data;
using System.Windows;
using DevExpress.Xpf.Core;
using Velvotra.Common;

namespace Velvotra.Client.Operator.WPF.PurchasePlan
{
    /// <summary>
    /// Замечания к плану закупок: список, открытие замечания, удаление.
    /// </summary>
    public partial class Wnd_PurchaseRemarks : DXWindow
    {
        /// <summary>
        /// The plan whose remarks every reload asks for.
        /// </summary>
        private readonly int _planId;

        public object OwnerAny { set { GlobalOperatorInfo.Owner(this, value); } }

        public Wnd_PurchaseRemarks(int planId)
        {
            _planId = planId;
            InitializeComponent();
            LoadRemarks();
        }

        private void LoadRemarks()
        {
            // Only the first table of the result is shown. A null result or one with no tables
            // leaves the grid without a source.
            var data = ServerProxyCommon.Instance.GetPurchaseRemarkList(_planId, false);
            gcRemarks.ItemsSource = data != null && data.Tables.Count > 0 ? data.Tables[0].DefaultView : null;
        }

        private int? SelectedRemarkId()
        {
            // Returns the `Id` column of the current grid row, or null when there is no current
            // row.
            var row = gcRemarks.CurrentItem as DataRowView;
            return row == null ? (int?)null : Convert.ToInt32(row["Id"]);
        }

        private void BtnEdit_OnClick(object sender, RoutedEventArgs e)
        {
            var remarkId = SelectedRemarkId();
            if (remarkId == null)
            {
                return;
            }
            // The remark is fetched again from the server by id. The list reloads only when the
            // edit dialog returns true.
            var dialog = new Wnd_PurchaseRemarkEdit(ServerProxyCommon.Instance.GetPurchaseRemarkData(remarkId.Value)) { OwnerAny = this };
            if (dialog.ShowDialog() == true)
            {
                LoadRemarks();
            }
        }

        private void BtnDelete_OnClick(object sender, RoutedEventArgs e)
        {
            var remarkId = SelectedRemarkId();
            // When no row is current, the `||` short-circuits and no confirmation is shown.
            if (remarkId == null || DXMessageBox.Show(this, "Удалить замечание?", "Удаление", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return;
            }
            // One id is sent as a one-element array, and the list is reloaded after the call.
            ServerProxyCommon.Instance.DeletePurchaseRemarks(new[] { remarkId.Value });
            LoadRemarks();
        }
    }
}
