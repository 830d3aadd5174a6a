using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core.Serialization;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using Velvotra.Client.Common.WPF.CustomerNotifications.RemarksUser.Factory;
using Velvotra.Client.Common.WPF.CustomerNotifications.RemarksUser.ViewModel;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Messages;
using Velvotra.Messages.Entities.Interfaces;
using Velvotra.Security;

namespace Velvotra.Client.Operator.WPF.CustomerNotifications
{
    /// <summary>
    /// Реестр уведомлений заказчиков (вкладка «Уведомления заказчиков»).
    /// </summary>
    public partial class UC_CustomerNotifications : CustomUserControl, ITools
    {
        public override GridControl dgMain
        {
            get { return dgCustomerNotifications; }
        }

        public override StackPanelDropTarget stackPanelDropTarget
        {
            get { return spdtFilterPanel; }
        }

        public override DockLayoutManager dockLM
        {
            get { return dockLayoutManager; }
        }

        public override BarManager bm
        {
            get { return barManager; }
        }

        public override UC_PageCounter pageCounter
        {
            get { return PageCounter; }
        }

        public override LayoutPanel FiltersPanel
        {
            get { return lpFilters; }
        }

        public override LayoutPanel ControlInspectorPanel
        {
            get { return lpControlInspector; }
        }

        public override Bar ToolbarPanel
        {
            get { return tbToolbar; }
        }

        /// <summary>
        /// Метод SqlDataProvider, отдающий страницу реестра.
        /// </summary>
        protected override string InternalDataProviderMethodName
        {
            get { return "GetCustomerNotifications"; }
        }

        protected override string synchronizeColumnsParametrName
        {
            get { return "ClientOperator_CustomerNotifications"; }
        }

        protected override string UniqueColumnName
        {
            get { return "CustomerNotifications_Id"; }
        }

        public override AsyncObjectDataProvider InternalDataProvider
        {
            get { return Resources["GridData"] as AsyncObjectDataProvider; }
        }

        public UC_CustomerNotifications() : base("CustomerNotifications")
        {
            InitializeComponent();

            OnPropertyChanged("FilterDictionary");
            dgMain.AddHandler(DXSerializer.ShouldSerializeCollectionItemEvent, new XtraShouldSerializeCollectionItemEventHandler(ShouldSerializeCollectionItemDelegate));
            dgMain.AddHandler(DXSerializer.CreateCollectionItemEvent, new XtraCreateCollectionItemEventHandler(CreatecollectionItemDelegate));
            //Реагирует на событие изменения фильтров.
            stackPanelDropTarget.ValueUpdated += (s, e) => RefreshAutoFilterRowValues();
        }

        protected override void LoadGridParamsAdditionalActions()
        {
            if (FiltersItems != null)
                foreach (string key in FiltersItems.Where(key => dgMain.Columns[key] != null))
                    stackPanelDropTarget.AddFilterItem(dgMain.Columns[key]);

            // Ссылка на совместную закупку кликабельна только при праве на реестр шаблонов.
            if (PermissionSet.LocalPermissions["CoopCompTemplate", "UseCoopCompTemplate"])
                if (dgMain.Columns["CoopCompTemplateLink"] != null)
                    dgMain.Columns["CoopCompTemplateLink"].CellTemplate = dgMain.Resources["CoopCompTemplateCellTemplate"] as DataTemplate;
        }

        /// <summary>
        /// Замечания к выбранному уведомлению. Права реестра - как у замечаний заявки: добавлять (AddRemark),
        /// править все (EditRemarks) или свои (EditMyRemarks); без них замечания только для просмотра.
        /// </summary>
        private void bbiRemarks_ItemClick(object sender, ItemClickEventArgs e)
        {
            var row = GetLastSelectedItem();
            if (row == null)
                return;
            var accesses = AccessToMethod.Default
                | (PermissionSet.LocalPermissions["CustomerNotifications", "AddRemark"] ? AccessToMethod.Added : 0)
                | (PermissionSet.LocalPermissions["CustomerNotifications", "EditRemarks"] ? AccessToMethod.EditAll : 0)
                | (PermissionSet.LocalPermissions["CustomerNotifications", "EditMyRemarks"] ? AccessToMethod.EditMy : 0);
            RemarksFactoryWnd.ShowRemarksDesigner(Convert.ToInt32(row[UniqueColumnName]), accesses, accesses == AccessToMethod.Default);
        }

        /// <summary>
        /// Переход к шаблонам совместных закупок, созданным по выбранному уведомлению.
        /// </summary>
        public event EventHandler CustomerNotificationCoopCompTemplateCellClick;

        private void CoopCompTemplateCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var dataRowView = dgMain.SelectedItem as DataRowView;
            if (sender is Label && dataRowView != null)
            {
                CustomerNotificationCoopCompTemplateCellClick?.Invoke(this, new CellClickEventArgs
                {
                    Source = this,
                    FilterData = new FilterData
                    {
                        TextValue = dataRowView["CustomerNotifications_Id"].ToString(),
                        FieldName = "customernotificationid"
                    }
                });
            }
        }
    }
}
