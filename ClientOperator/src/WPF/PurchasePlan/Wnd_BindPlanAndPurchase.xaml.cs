// Written from its callers: UC_PurchasePlan binds a purchase plan line to plan
// lines, UC_PreliminaryOrder binds a preliminary order to a plan line (SingleRow).
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using Velvotra.Common;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages;
using Velvotra.Messages.Entities;

namespace Velvotra.Client.Operator.WPF.PurchasePlan
{
    /// <summary>
    /// Связывание: показывает объект (строку плана закупок или предварительную заявку) и строки, которые можно к нему
    /// привязать; выбранные строки проверяются и привязываются на сервере.
    /// </summary>
    public partial class Wnd_BindPlanAndPurchase : DXWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Id of the object being bound (a purchase plan line or a preliminary order). It is passed
        /// unchanged to both the check call and the bind call; `_entityType` chooses which server
        /// pair is used.
        /// </summary>
        private readonly int _rootId;
        private readonly Constants.EntityType _entityType;

        /// <summary>
        /// Raised only once, for "Data", at the end of the constructor after the server list is
        /// loaded.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public object OwnerAny { set { GlobalOperatorInfo.Owner(this, value); } }

        public BindPlanData Data { get; private set; }

        /// <summary>
        /// Можно выбрать только одну строку
        /// </summary>
        public bool SingleRow
        {
            // Derived entirely from the grid. `MultiSelectMode.None` means BtnOk reads
            // `gcRows.SelectedItem`; `Row` means it reads `gcRows.SelectedItems`.
            get { return gcRows.SelectionMode == MultiSelectMode.None; }
            set { gcRows.SelectionMode = value ? MultiSelectMode.None : MultiSelectMode.Row; }
        }

        public Wnd_BindPlanAndPurchase(int rootId, Constants.EntityType entityType)
        {
            InitializeComponent();
            _rootId = rootId;
            _entityType = entityType;
            // `PreliminaryOrder` loads plan lines to bind to a preliminary order. Every other
            // entity type loads the plan-or-purchase list for `rootId`.
            Data = entityType == Constants.EntityType.PreliminaryOrder
                       ? ServerProxyCommon.Instance.GetPlanForBindingToPreliminaryOrder(rootId)
                       : ServerProxyCommon.Instance.GetPlanOrPurchaseListToBind(rootId);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Data"));
        }

        private void BtnOk_OnClick(object sender, RoutedEventArgs e)
        {
            // In single-row mode the one selected item is wrapped in an array and nulls are
            // filtered out. So no selection, or an item that is not a `RowForBindingPlan`, gives
            // an empty list. Multi-row mode keeps only the selected items of that type.
            var rows = SingleRow
                           ? new[] { gcRows.SelectedItem as RowForBindingPlan }.Where(p => p != null).ToList()
                           : gcRows.SelectedItems.OfType<RowForBindingPlan>().ToList();
            // With an empty list neither the check nor the bind reaches the server.
            if (rows.Count == 0)
            {
                DXMessageBox.Show(this, "Не выбрано ни одной строки", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            List<int> ids = rows.Select(p => p.Id).ToList();
            bool preliminaryOrder = _entityType == Constants.EntityType.PreliminaryOrder;
            // The server checks the ids before binding. If `ShowCheckResultsAndAsk` returns false,
            // the method stops and nothing is bound.
            List<ErrorMessage> errors = preliminaryOrder
                                            ? ServerProxyCommon.Instance.CheckPreliminaryOrderBeforeBind(_rootId, ids)
                                            : ServerProxyCommon.Instance.CheckPlanAndPurchaseBeforeBind(_rootId, ids);
            if (!GeneralMethods.ShowCheckResultsAndAsk(this, errors, "Связывание невозможно", "Некоторые данные внесены некорректно, продолжить?"))
            {
                return;
            }
            // The result is `bool?`. Only `true` counts as success; `false` or `null` shows the
            // error and leaves the window open.
            bool? result = preliminaryOrder
                               ? ServerProxyCommon.Instance.BindPreliminaryOrderAndPlanPos(_rootId, ids)
                               : ServerProxyCommon.Instance.BindPlanAndPurchase(_rootId, ids);
            if (result == true)
            {
                // `DialogResult` is set before `Close`, so the caller's `ShowDialog` returns true
                // and it can refresh.
                DialogResult = true;
                Close();
            }
            else
            {
                DXMessageBox.Show(this, "Не удалось связать строки", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
