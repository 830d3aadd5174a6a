// Written from its callers: UC_PurchasePlan creates a remark for plan lines
// (Id -1), Wnd_PurchaseRemarks opens a saved one; types by GetPurchaseRemarkDirectories, saved by SavePurchaseRemark.
using System.Windows;
using DevExpress.Xpf.Core;
using Velvotra.Common;
using Velvotra.Messages.Entities.PurchasePlan;

namespace Velvotra.Client.Operator.WPF.PurchasePlan
{
    /// <summary>
    /// Замечание к строкам плана закупок: тип, текст, строки (с признаком исправления).
    /// </summary>
    public partial class Wnd_PurchaseRemarkEdit : DXWindow
    {
        public PurchaseRemarkData Data { get; private set; }

        public object OwnerAny { set { GlobalOperatorInfo.Owner(this, value); } }

        public Wnd_PurchaseRemarkEdit(PurchaseRemarkData data)
        {
            Data = data;
            InitializeComponent();
            cbType.ItemsSource = ServerProxyCommon.Instance.GetPurchaseRemarkDirectories(data.Id);
            cbType.SelectedValue = data.TypeId;
            tbText.Text = data.Text;
            // Править чужое замечание нельзя.
            cbType.IsEnabled = tbText.IsEnabled = data.IsMine;
        }

        private void BtnSave_OnClick(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(tbText.Text))
            {
                DXMessageBox.Show(this, "Введите текст замечания", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            Data.Text = tbText.Text;
            Data.TypeId = cbType.SelectedValue as int?;
            Data.TypeText = cbType.Text;
            var id = ServerProxyCommon.Instance.SavePurchaseRemark(Data);
            if (id == null || id <= 0)
            {
                DXMessageBox.Show(this, "Не удалось сохранить замечание", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            DialogResult = true;
            Close();
        }
    }
}
