/*
 * Shows report templates in a grid. A base class supplies data loading, filtering, column sync and
 * layout; this partial class plugs in its grid, panels, toolbar and data-provider method through
 * overrides. The toolbar handlers do four jobs: open the edit window to add or edit a template,
 * delete one through the server proxy after confirmation, and render one to a Word document.
 * Rendering fills the report's parameters from the "ReportTemplatesParametersValues" table of the
 * provider's DataSet, matched by ReportID. Delete and a confirmed add reload the grid with
 * RefreshData; the edit handler does not.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Grid;
using Velvotra.Common;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Config;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Security;

namespace Velvotra.Client.Operator.WPF.ReportTemplates
{
    /// <summary>
    /// Interaction logic for UC_ReportTemplates.xaml
    /// </summary>
    public partial class UC_ReportTemplates
    {
        private MyBackgroundWorker _myBackgroundWorker = new MyBackgroundWorker();
        public override DevExpress.Xpf.Grid.GridControl dgMain { get { return dgReportTemplates; } }
        public override StackPanelDropTarget stackPanelDropTarget { get { return spdtFilterPanel; } }
        public override DevExpress.Xpf.Docking.DockLayoutManager dockLM { get { return dockLayoutManager; } }
        public override DevExpress.Xpf.Bars.BarManager bm { get { return barManager; } }
        public override UC_PageCounter pageCounter { get { return PageCounter; } }
        public override DevExpress.Xpf.Docking.LayoutPanel FiltersPanel { get { return lpFilters; } }
        public override DevExpress.Xpf.Docking.LayoutPanel ControlInspectorPanel { get { return lpControlInspector; } }
        public override DevExpress.Xpf.Bars.Bar ToolbarPanel { get { return tbToolbar; } }
        /// <summary>
        /// The same key column that the edit and delete handlers read to identify a template.
        /// </summary>
        protected override string UniqueColumnName { get { return "ReportTemplates_id"; } }
        protected override string synchronizeColumnsParametrName { get { return "ClientOperator_ReportTemplates"; } }
        protected override string InternalDataProviderMethodName { get { return "GetReportTemplatesData"; } }
        /// <summary>
        /// The "as" cast yields null if the "gridData" resource is missing or is another type, so
        /// ReportsParametrsValues guards with null-conditional access.
        /// </summary>
        public override AsyncObjectDataProvider InternalDataProvider { get { return Resources["gridData"] as AsyncObjectDataProvider; } }

        /// <summary>
        /// Значения параметров шаблонов отчетов
        /// </summary>
        public DataTable ReportsParametrsValues
        {
            get
            {
                // Yields null when the provider is null, its Data is not a DataSet, or the table
                // is absent; the view handler skips parameter filling in that case.
                return ((InternalDataProvider?.Data as DataSet)?.Tables?.Contains("ReportTemplatesParametersValues") ?? false) 
                    ? ((DataSet)InternalDataProvider.Data).Tables["ReportTemplatesParametersValues"] 
                    : null;
            }
        }

        /// <summary>
        /// A WPF dependency property that defaults to false; GetValue/SetValue give it binding and
        /// change notification.
        /// </summary>
        public static readonly DependencyProperty IsDataLoadingProperty = DependencyProperty.Register(
            "IsDataLoading", typeof(bool), typeof(UC_ReportTemplates), new PropertyMetadata(default(bool)));

        public bool IsDataLoading
        {
            get { return (bool)GetValue(IsDataLoadingProperty); }
            set { SetValue(IsDataLoadingProperty, value); }
        }

        public MainForm Mainform { get; set; }

        public UC_ReportTemplates()
            : base("ReportTemplates")
        {
            // Assigned before InitializeComponent, so the value is already set while the XAML
            // content is built.
            DEFAULT_FILTER_COLUMN_NAME = Parameters.Instance.GetValue("DefaultFilterColumnReportsReestrList");
            InitializeComponent();
            // Raised after InitializeComponent so bindings to FilterDictionary re-read it once the
            // controls exist.
            OnPropertyChanged("FilterDictionary");
            // These handlers take part in grid layout serialization, deciding which collection
            // items are saved and how they are recreated on restore.
            dgMain.AddHandler(DevExpress.Xpf.Core.Serialization.DXSerializer.ShouldSerializeCollectionItemEvent, new DevExpress.Xpf.Core.Serialization.XtraShouldSerializeCollectionItemEventHandler(ShouldSerializeCollectionItemDelegate));
            dgMain.AddHandler(DevExpress.Xpf.Core.Serialization.DXSerializer.CreateCollectionItemEvent, new DevExpress.Xpf.Core.Serialization.XtraCreateCollectionItemEventHandler(CreatecollectionItemDelegate));
            // Keeps the auto-filter row in step with values entered in the filter panel.
            stackPanelDropTarget.ValueUpdated += (s, e) => { RefreshAutoFilterRowValues(); };

            VelvotraHelpProvider.AddHelpProvider(lpFilters, "DevExPanelFilter");
            VelvotraHelpProvider.AddHelpProvider(lpControlInspector, "DevExPanelConfig");
            VelvotraHelpProvider.AddHelpProvider(dpWorkArea, "ReestrCommon");
            VelvotraHelpProvider.AddHelpProvider(dgReportTemplatesView, "ReestrSearch");
        }

        private void btnAddReport_Click(object sender, RoutedEventArgs e)
        {
            var newReportTemplateWindow = new Wnd_ReportTemplateEdit();

            var dialogresult = newReportTemplateWindow.ShowDialog();

            // ShowDialog returns bool?; GetValueOrDefault treats null as false, so only an
            // explicit true result reloads the grid.
            if (dialogresult.GetValueOrDefault())
                RefreshData();
        }

        private void btnEditReportParams_Click(object sender, RoutedEventArgs e)
        {
            var row = dgMain.CurrentItem as System.Data.DataRowView;
            if (row != null)
            {
                // Convert.ToInt32 needs non-null numeric values in these columns; a DBNull value
                // makes it throw.
                int reportTemplateId = Convert.ToInt32(row["ReportTemplates_id"]);
                int reportId = Convert.ToInt32(row["ReportID"]);
                string reportTitle = row["ReportTemplateTitle"].ToString();
                int custId = Convert.ToInt32(row["Cust_Id"]);
                string custName = row["CustomerName"].ToString();
                var newReportTemplateWindow = new Wnd_ReportTemplateEdit(reportTemplateId)
                {
                    CustId = custId,
                    CustomerName = custName,
                    ReportId = reportId,
                    ReportTemplateTitle = reportTitle,
                };
                newReportTemplateWindow.ShowDialog();
            }

        }

        private void btnDeleteReport_Click(object sender, RoutedEventArgs e)
        {
            var row = dgMain.CurrentItem as System.Data.DataRowView;
            if (row != null)
            {
                // Nothing is deleted or reloaded unless the user answers Yes.
                if (DXMessageBox.Show(this, "Удалить выбранный шаблон отчета?", "Внимание", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    int reportTemplateId = Convert.ToInt32(row["ReportTemplates_id"]);
                    ServerProxyCommon.Instance.DeleteReportTemplate(reportTemplateId);
                    RefreshData();
                }
            }
        }

        private void btnViewReport_Click(object sender, RoutedEventArgs e)
        {
            var row = dgMain.CurrentItem as System.Data.DataRowView;
            if (row != null)
            {
                var name = row["Name"].ToString();
                // Looked up by the row's Name; a null result means the report is missing or the
                // user lacks rights, as the else branch reports.
                Report reportTemplate = ClientReport.List[name];
                if (reportTemplate != null)
                {
                    if (ReportsParametrsValues != null)
                    {
                        var reportId = row["ReportID"].ToString();
                        // Builds a filter such as "ReportID = 12" and copies each matching row's
                        // Value into the template parameter named by ParameterName.
                        foreach (var paramsRow in ReportsParametrsValues.Select("ReportID = " + reportId)?.ToList() ?? new List<DataRow>())
                        {
                            reportTemplate.Parameters[paramsRow["ParameterName"].ToString()].Value = paramsRow["Value"];
                        }
                    }
                    var report = new ClientReport(reportTemplate);
                    // The render timeout is 80% of the transport timeout, truncated to int; e.g. a
                    // timeout of 33 gives 26.4, passed as 26.
                    var renderResult = report.Render("AWDOCX", (int)(0.8 * ClientConfig.Instance.Transport.Timeout));
                    // A ready result opens the DOCX body at once; the
                    // UseReadableReportNameForRender parameter picks the template title or null as
                    // the displayed name.
                    if (renderResult.Error == ReportRenderResult.RenderError.ReportIsReady)
                    {
                        ClientUtils.ViewReport(renderResult.ReportBody, ".docx", false, Parameters.Instance["UseReadableReportNameForRender"]
                            ? reportTemplate.Title
                            : null);
                    }
                    else if (renderResult.Error == ReportRenderResult.RenderError.AddedInBackgroundTasks)
                    {
                        // In background mode the body carries the request id; BitConverter reads
                        // its first four bytes in the machine's byte order.
                        if (renderResult.ReportBody.Length > 0)
                        {
                            report._report.RequestId = BitConverter.ToInt32(renderResult.ReportBody, 0);
                        }
                        // Sends the creation request for background processing and notifies the
                        // watcher, which tracks pending requests.
                        report.SendReportCreationRequest("Word 2007", true);
                        ReportRequestsWatcher.NewRequest();
                        DXMessageBox.Show(this, "Отчет выполняется слишком долго. Переход в фоновый режим.", "Формирование отчета", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                }
                else
                {
                    DXMessageBox.Show(this,
                        "Отчет не найден или у вас недостаточно прав для его выполнения.",
                        "Печать заявки",
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                }
            }
        }


        protected override void LoadGridParamsAdditionalActions()
        {
            // Restores the saved filter items to the filter panel, skipping any name that no
            // longer matches a grid column.
            if (FiltersItems != null)
                foreach (var key in FiltersItems.Where(key => dgMain.Columns[key] != null))
                {
                    stackPanelDropTarget.AddFilterItem(dgMain.Columns[key]);
                }
        }

        protected override void ApplyAutoFilterTemplates()
        {
            // The base templates run only when column metadata was loaded; the CustomerName
            // override and row selection below apply either way.
            if (ColumnsDataDB != null && ColumnsDataDB.Length > 0)
                base.ApplyAutoFilterTemplates();

            if (dgMain.Columns["CustomerName"] != null)
            {
                // The Tag marks CustomerName for a single-value filter control.
                dgMain.Columns["CustomerName"].Tag = FilterControlType.Single;
            }

            dgMain.SelectionMode = MultiSelectMode.Row;
        }

        protected override void ApplyColumnsPremissionsScheme()
        {
            // Each button is hidden only when its permission is missing; otherwise its visibility
            // is left unchanged.
            if (!PermissionSet.LocalPermissions["ReportTemplates", "Add"])
                btnCreateReport.SetVisible(false);
            if (!PermissionSet.LocalPermissions["ReportTemplates", "Edit"])
                btnEditReport.SetVisible(false);
            if (!PermissionSet.LocalPermissions["ReportTemplates", "Delete"])
                btnDeleteReport.SetVisible(false);
        }

    }
}
