/*
 * Shows customer reports in a grid built on the shared CustomUserControl base. The control hands
 * that base its grid, filter drop panel, dock layout, bar manager, page counter and toolbar, along
 * with three fixed strings: a data method name, a column-settings key and the unique row column.
 * The constructor hooks layout serialization handlers on the grid and refreshes the auto-filter
 * row whenever the filter panel changes a value. The view button opens a modal window chosen by
 * the selected row's ReportType.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Messages;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common;
using Velvotra.Config;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Serialization;
using Microsoft.Win32;
using Velvotra.Messages.Entities.Interfaces;

namespace Velvotra.Client.Operator.WPF
{
    /// <summary>
    /// Логика взаимодействия для UC_CustomerReports.xaml
    /// </summary>
    public partial class UC_CustomerReports : CustomUserControl, ITools
    {
        MyBackgroundWorker _myBackgroundWorker = new MyBackgroundWorker();

        /// <summary>
        /// Registered as a dependency property with a default of false, so XAML can bind to it; the
        /// IsDataLoading wrapper below only reads and writes this property.
        /// </summary>
        public static readonly DependencyProperty IsDataLoadingProperty = DependencyProperty.Register("IsDataLoading", typeof(bool), typeof(UC_CustomerReports), new PropertyMetadata(false));

        public override GridControl dgMain
        {
            get { return dgCustomerReports; }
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

        protected override string InternalDataProviderMethodName
        {
            get { return "GetCustomerReportsData"; }
        }

        protected override string synchronizeColumnsParametrName
        {
            get { return "ClientOperator_CustomerReports"; }
        }

        protected override string UniqueColumnName
        {
            // This column is also the one BtnView_OnClick reads and casts to int to pass to the
            // report windows.
            get { return "CustomerReport_Id"; }
        }

        public override AsyncObjectDataProvider InternalDataProvider
        {
            // Because of the as cast, this returns null when the GridData resource is missing or
            // is of another type.
            get { return Resources["GridData"] as AsyncObjectDataProvider; }
        }

        public MainForm MainForm { get; set; }

        public bool IsDataLoading
        {
            get { return (bool)GetValue(IsDataLoadingProperty); }
            set { SetValue(IsDataLoadingProperty, value); }
        }

        public UC_CustomerReports() : base("CustomerReports")
        {
            // The default filter column comes from the parameter store and is assigned before
            // InitializeComponent runs.
            DEFAULT_FILTER_COLUMN_NAME = Parameters.Instance.GetValue("DefaultFilterColumnCompetitionsList");
            InitializeComponent();

            // Raised after InitializeComponent, once the named controls exist.
            OnPropertyChanged("FilterDictionary");
            dgMain.AddHandler(DXSerializer.ShouldSerializeCollectionItemEvent, new XtraShouldSerializeCollectionItemEventHandler(ShouldSerializeCollectionItemDelegate));
            dgMain.AddHandler(DXSerializer.CreateCollectionItemEvent, new XtraCreateCollectionItemEventHandler(CreatecollectionItemDelegate));
            // Each value change in the filter drop panel refreshes the values shown in the grid's
            // auto-filter row.
            stackPanelDropTarget.ValueUpdated += (s, e) =>
            {
                RefreshAutoFilterRowValues();
            };

            VelvotraHelpProvider.AddHelpProvider(lpFilters, "DevExPanelFilter");
            VelvotraHelpProvider.AddHelpProvider(lpControlInspector, "DevExPanelConfig");
            VelvotraHelpProvider.AddHelpProvider(dpWorkArea, "ReestrCommon");
            VelvotraHelpProvider.AddHelpProvider(dgCustomerReportsView, "ReestrSearch");
        }

        private void DgCustomerReports_OnSelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
        }
        private void dgMain_CustomSummary(object sender, DevExpress.Data.CustomSummaryEventArgs e)
        {
            // Every GridSummaryItem total is replaced by the row count as text, so a grid with 25
            // rows shows "25". Other summary items keep their computed value.
            if (e.Item is GridSummaryItem)
            {
                e.TotalValue = string.Format("{0}", GridDataRowCount());
            }
        }

        protected override void LoadGridParamsAdditionalActions()
        {
            // A null FiltersItems list skips this step. Keys with no matching grid column are
            // dropped, so only existing columns get filter items.
            if (FiltersItems != null)
                foreach (string key in FiltersItems.Where(key => dgMain.Columns[key] != null))
                    stackPanelDropTarget.AddFilterItem(dgMain.Columns[key]);
        }

        private void AdditionalData_OnDataChanged(object sender, EventArgs e)
        {
            AdditionalData_DataChanged(sender, e);
            // The flag is cleared only after the shared handler has run.
            IsConstructed = false;
        }

        protected override void SetFilterItemDataFromCellValue(FilterData filterData)
        {
            // The field name is lower-cased before the comparison, so "Cust_Name" also matches.
            // The filter then takes the row's CustomerId instead of the displayed name.
            if (dgMain.CurrentColumn.FieldName.ToLower() == "cust_name")
            {
                filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("CustomerId").ToString();
            }
        }
        
        protected override void ApplyAutoFilterTemplates()
        {
            // Base templates run only when column metadata has loaded. Both customer-name columns
            // then get text-comparison filters, provided they exist.
            if (ColumnsDataDB?.Length > 0)
            {
                base.ApplyAutoFilterTemplates();
                if (dgMain.Columns["Cust_Name"] != null) dgMain.Columns["Cust_Name"].Tag = FilterControlType.TextComparison;
                if (dgMain.Columns["Cust_Name_Publish"] != null) dgMain.Columns["Cust_Name_Publish"].Tag = FilterControlType.TextComparison;
            }
            // Row selection mode is set on every call, even when no column metadata is present.
            dgMain.SelectionMode = MultiSelectMode.Row;
        }
        
        protected override void ApplyColumnsPremissionsScheme()
        {
        }
        
        private void BbiView_OnItemClick(object sender, ItemClickEventArgs e)
        {
          
        }
        
        private void BtnView_OnClick(object sender, RoutedEventArgs e)
        {
            // With no selected row, the method returns without showing anything.
            DataRowView drvCurrent = dgMain.SelectedItem as DataRowView;
            if (drvCurrent == null)
            {
                return;
            }
            // ReportType is tested against three values in order. For a row of type
            // "SmallScaleBusiness" with id 42, Wnd_CustomerReportsSmallBusiness(42) opens modally,
            // and the method returns once that dialog closes.
            if ((drvCurrent["ReportType"]).ToString() == "SingleContractor")
            {
                 Wnd_CustomerReportsSingleContractor t = new Wnd_CustomerReportsSingleContractor((int)drvCurrent["CustomerReport_Id"]);
                 t.ShowDialog();
                return;
            }
            if ((drvCurrent["ReportType"]).ToString() == "SmallScaleBusiness")
            {
                Wnd_CustomerReportsSmallBusiness t = new Wnd_CustomerReportsSmallBusiness((int)drvCurrent["CustomerReport_Id"]);
                t.ShowDialog();
                return;
            }
            if ((drvCurrent["ReportType"]).ToString() == "ContractExecution")
            {
                Wnd_CustomerReportContractExecution t = new Wnd_CustomerReportContractExecution((int)drvCurrent["CustomerReport_Id"]);
                t.ShowDialog();
                return;
            }
            // Reached only when ReportType matches none of the three handled values.
            DXMessageBox.Show("Выбранный тип отчёта не поддерживается");

        }
    }
}
