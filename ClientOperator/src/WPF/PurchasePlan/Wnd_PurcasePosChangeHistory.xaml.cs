// Written from its caller: UC_PurchasePlan shows the versions of a purchase
// plan line by its root id (GetPurcasePlanPosChanges) and refreshes when IsChanged.
using System.Collections.Generic;
using DevExpress.Xpf.Core;
using Velvotra.Common;
using Velvotra.Messages.Entities.PurchasePlan;

namespace Velvotra.Client.Operator.WPF.PurchasePlan
{
    /// <summary>
    /// История изменений строки плана закупок (только просмотр).
    /// </summary>
    public partial class Wnd_PurcasePosChangeHistory : DXWindow
    {
        public List<PurchasePositionData> Changes { get; private set; }

        /// <summary>
        /// Окно только показывает историю, поэтому данные в нём не меняются
        /// </summary>
        public bool IsChanged { get; private set; }

        public Wnd_PurcasePosChangeHistory(int rootId)
        {
            Changes = ServerProxyCommon.Instance.GetPurcasePlanPosChanges(rootId) ?? new List<PurchasePositionData>();
            InitializeComponent();
        }
    }
}
