// Written from its caller: UC_PurchasePlan opens the plan of the selected line
// (new Wnd_PurchasePlanEdit(planId)) and refreshes when UpdateAfterClose; loads by GetPurchasePlanData and
// GetPurchasePositionList, saves by SavePurchasePlanData.
using System.Collections.Generic;
using System.Windows;
using DevExpress.Xpf.Core;
using Velvotra.Common;
using Velvotra.Messages.Entities.PurchasePlan;

namespace Velvotra.Client.Operator.WPF.PurchasePlan
{
    /// <summary>
    /// План закупок: его строки и сохранение.
    /// </summary>
    public partial class Wnd_PurchasePlanEdit : DXWindow
    {
        public PurchasePlanData Data { get; private set; }

        public List<PurchasePositionData> Positions { get; private set; }

        public bool UpdateAfterClose { get; private set; }

        public object OwnerAny { set { GlobalOperatorInfo.Owner(this, value); } }

        public Wnd_PurchasePlanEdit(int? planId)
        {
            Data = ServerProxyCommon.Instance.GetPurchasePlanData(planId);
            Positions = Data == null ? new List<PurchasePositionData>() : ServerProxyCommon.Instance.GetPurchasePositionList(Data.Id);
            InitializeComponent();
            Title = "План закупок" + (Data == null ? string.Empty : " № " + Data.Id);
        }

        private void BtnSave_OnClick(object sender, RoutedEventArgs e)
        {
            if (Data == null)
            {
                return;
            }
            var id = ServerProxyCommon.Instance.SavePurchasePlanData(Data);
            if (id == null)
            {
                DXMessageBox.Show(this, "Не удалось сохранить план закупок", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            UpdateAfterClose = true;
            Close();
        }
    }
}
