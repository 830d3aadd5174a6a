/*
 * Hosts the contracts registry grid on CustomUserControl, handing the base class its grid, filter
 * panel, docking and bar managers, page counter, data provider and string keys through the
 * overrides below. Most toolbar actions take the current row from GetCurrentDataRow, require a
 * ContractId or CompId in it, and then open a dialog or call ServerProxyCommon for that contract.
 * Signing and the all-pages Excel export share _wndWaitIndicator: each passes its input through
 * InternalData to worker delegates assigned just before Wait. Sending to EIS and the XML import
 * use _myBackgroundWorker and toggle IsDataLoading around the work. FormTotalSummary builds the
 * totals row and dgMain_CustomSummary fills it, both branching on IsKemerovo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using DevExpress.Data;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Serialization;
using DevExpress.Xpf.Grid;
using DevExpress.Spreadsheet;
using DevExpress.XtraSpreadsheet;
using Velvotra.Client.Operator.WPF.Contracts;
using Velvotra.Client.Operator.WPF.Integration1c;
using Velvotra.Common;
using static Velvotra.Common.Constants;
using Velvotra.Common.Contracts;
using Velvotra.Common.WPF.Contracts;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Cryptography.Providers;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Interfaces;
using Velvotra.Security;
using Control = System.Windows.Controls.Control;
using BarButtonItem = DevExpress.Xpf.Bars.BarButtonItem;
using Button = System.Windows.Controls.Button;
using CheckBox = System.Windows.Controls.CheckBox;
using MenuItem = System.Windows.Controls.MenuItem;
using MessageBox = DevExpress.Xpf.Core.DXMessageBox;
using Window = System.Windows.Window;
using DXMessages = Velvotra.Common.WPF.Tools.DXMessages;

namespace Velvotra.Client.Operator.WPF.Contracts
{
    /// <summary>
    /// Логика взаимодействия для UC_ContractsDirectory.xaml
    /// </summary>
    public partial class UC_ContractsDirectory : CustomUserControl, ITools
    {
        /// <summary>
        /// Shared by the signing flow and the all-pages Excel export. Each flow overwrites the
        /// DoWork, ProgressChanged and RunWorkerCompleted delegates and InternalData before calling
        /// Wait, so the flow started last owns those settings. Both flows recreate the window if it
        /// has become null.
        /// </summary>
        private Wnd_WaitIndicator _wndWaitIndicator = new Wnd_WaitIndicator();
        /// <summary>
        /// Runs the EIS send and the XML import off the UI thread. UseBackgroundWorker takes the
        /// work delegate, the completion delegate and, for the import, an argument array that the
        /// work delegate reads back from DoWorkEventArgs.Argument.
        /// </summary>
        private MyBackgroundWorker _myBackgroundWorker = new MyBackgroundWorker();


        /// <summary>
        /// The overrides from here to ToolbarPanel only return named XAML elements, so they hold
        /// null until InitializeComponent has run. For that reason the constructor touches dgMain
        /// and stackPanelDropTarget only after that call.
        /// </summary>
        public override GridControl dgMain
        {
            get { return dgContractsDirectory; }
        }
        public override StackPanelDropTarget stackPanelDropTarget
        {
            get { return spdtFilterPanel; }
        }
        public override DevExpress.Xpf.Docking.DockLayoutManager dockLM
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
        public override DevExpress.Xpf.Docking.LayoutPanel FiltersPanel
        {
            get { return lpFilters; }
        }
        public override DevExpress.Xpf.Docking.LayoutPanel ControlInspectorPanel
        {
            get { return lpControlInspector; }
        }
        public override Bar ToolbarPanel
        {
            get { return tbToolbar; }
        }

        /// <summary>
        /// Plain string keys for the base class: a data method name, a key for column
        /// synchronization and the grid's unique key column. Because they are strings, a rename
        /// elsewhere is not caught at compile time.
        /// </summary>
        protected override string InternalDataProviderMethodName
        {
            get { return "GetContractsDirectoryData"; }
        }
        protected override string synchronizeColumnsParametrName
        {
            get { return "ClientOperator_Contracts_WPF"; }
        }
        protected override string UniqueColumnName
        {
            get { return "UniqueId"; }
        }

        /// <summary>
        /// Looks up the GridData resource on each access. The as-cast yields null instead of
        /// throwing when the resource is missing or has another type.
        /// </summary>
        public override AsyncObjectDataProvider InternalDataProvider
        {
            get { return Resources["GridData"] as AsyncObjectDataProvider; }
        }

        /// <summary>
        /// Registered with a default of false. The EIS send and the XML import set it to true
        /// before starting their worker and back to false in the completion callback. Being a
        /// dependency property, it can be bound from the markup.
        /// </summary>
        public static readonly DependencyProperty IsDataLoadingProperty =
           DependencyProperty.Register("IsDataLoading", typeof(bool), typeof(UC_ContractsDirectory), new PropertyMetadata(false));
        /// <summary>
        /// Получить/установить признак, выполняется ли закачка данных
        /// </summary>
        public bool IsDataLoading
        {
            get { return (bool)GetValue(IsDataLoadingProperty); }
            set { SetValue(IsDataLoadingProperty, value); }
        }

        /// <summary>
        /// Always returns the boxed value true, and nothing here changes it.
        /// </summary>
        public object IsToolBoxFullView
        {
            get { return true; }
        }

        public MainForm MainForm { get; set; }

        /// <summary>
        /// Evaluated on every access, not cached. It is true only when the RegionFeaturesName
        /// parameter exists and its lower-cased value is kemerovo, so Kemerovo or KEMEROVO also
        /// match. FormTotalSummary reads it once from the constructor, while dgMain_CustomSummary
        /// reads it on every summary pass, so both must see the same value for the summary items
        /// and the computed totals to match.
        /// </summary>
        public bool IsKemerovo
        {
            get
            {
                return Parameters.Instance.Contains("RegionFeaturesName") &&
                       Parameters.Instance.GetValue("RegionFeaturesName").ToLower() == "kemerovo";
            }
        }

        /// <summary>
        /// Lazy caches behind StatusesList and DocumentTypesList. An empty list means not yet
        /// loaded, so a source table with no rows is read again on every access.
        /// </summary>
        private List<MyItems> _statusesList = new List<MyItems>();
        private List<TradeType> _documentTypesList = new List<TradeType>();

        /// <summary>
        /// The base is constructed with the ContractsDirectory key. Order matters here: the default
        /// filter column is set before InitializeComponent, while the handlers on dgMain and
        /// stackPanelDropTarget and the totals row come after it, because those properties return
        /// elements that InitializeComponent creates.
        /// </summary>
        public UC_ContractsDirectory()
            : base("ContractsDirectory")
        {
            DEFAULT_FILTER_COLUMN_NAME = "ContractDate";
            FrozenFiltersAdditionalActions();
            InitializeComponent();

            // Raises PropertyChanged for FilterDictionary once the controls exist, so bindings
            // created by InitializeComponent read it again.
            OnPropertyChanged("FilterDictionary");
            // Routes the grid's layout serialization of collection items to
            // ShouldSerializeCollectionItemDelegate and CreatecollectionItemDelegate. These decide
            // which items are written and how items are recreated when a saved layout is restored.
            dgMain.AddHandler(DXSerializer.ShouldSerializeCollectionItemEvent,
                new XtraShouldSerializeCollectionItemEventHandler(ShouldSerializeCollectionItemDelegate));
            dgMain.AddHandler(DXSerializer.CreateCollectionItemEvent,
                new XtraCreateCollectionItemEventHandler(CreatecollectionItemDelegate));
            // Each time a value in the filter drop panel changes, RefreshAutoFilterRowValues runs
            // so the grid's auto-filter row follows the panel.
            stackPanelDropTarget.ValueUpdated += (s, e) => RefreshAutoFilterRowValues();
            // Builds the totals row once. A later change of RegionFeaturesName does not rebuild
            // it.
            FormTotalSummary();
        }




        /// <summary>
        /// Присвоение значений для итогов(суммы контрактов и количества)
        /// </summary>
        private void dgMain_CustomSummary(object sender, DevExpress.Data.CustomSummaryEventArgs e)
        {
            // Null when the event's item is not a GridSummaryItem. Every branch below checks for
            // that and then leaves TotalValue unset.
            DevExpress.Xpf.Grid.GridSummaryItem item = e.Item as DevExpress.Xpf.Grid.GridSummaryItem;

            // Kemerovo mode rescans the whole bound DataTable on every call, once per custom
            // summary item, and skips rows with a null ContractId. For example, rows (ContractId
            // 1, sum 100, paid null), (2, null, 50) and (null, 30, 0) give a count of 2,
            // ContractsSum 100 and ExecutionSumm 50.
            if (IsKemerovo)
            {
                // If the grid is bound to anything other than a DataTable, no Kemerovo total is
                // set.
                if (dgMain.ItemsSource is DataTable)
                {
                    var grouping = (dgMain.ItemsSource as DataTable).Rows.Cast<DataRow>().Where(row => row.Field<int?>("ContractId") != null)
                        .Select((row) => new { ContractSum = row.Field<decimal?>("ContractsSum"), ExecutionSumm = row.Field<decimal?>("ExecutionSumm") }).ToList();

                    var count = grouping.Count;

                    // Null amounts are dropped before adding, and an empty list yields 0m for both
                    // sums.
                    var contractsum = count > 0 ? grouping.Where(p => p.ContractSum.HasValue).Sum(p => p.ContractSum.Value) : 0m;
                    var executionsumm = count > 0 ? grouping.Where(p => p.ExecutionSumm.HasValue).Sum(p => p.ExecutionSumm.Value) : 0m;

                    if (item != null && item.FieldName == "ContractNumer")
                    {
                        e.TotalValue = string.Format("{0}", count);
                    }
                    else if (item != null && item.FieldName == "ExecutionSumm")
                    {
                        // {0:C} formats with the current culture's currency settings.
                        e.TotalValue = string.Format("{0:C}", executionsumm);
                    }
                    else if (item != null && item.FieldName == "ContractsSum")
                    {
                        e.TotalValue = string.Format("{0:C}", contractsum);
                    }
                }
            }
            else
            {
                // Получение количества контрактов
                if (item != null && item.FieldName == "ContractNumer")
                {
                    // The count comes from the base class's GridDataRowCount rather than from the
                    // loaded rows. The grid's own Count item on the same field covers the loaded
                    // rows.
                    e.TotalValue = GridDataRowCount().ToString();
                }
                // Сумма контрактов
                else if (item != null && item.FieldName == "ContractsSum")
                {
                    // Reads TotalSum from the first row only, so the figure shown is whatever that
                    // row carries, not a sum over the loaded rows. A hidden item, a non-DataTable
                    // source or an empty table fall through to the fixed text below.
                    if ((dgMain.ItemsSource is DataTable) && item.Visible && (dgMain.ItemsSource as DataTable).Rows.Count > 0)
                        e.TotalValue = string.Format("{0:C}", (dgMain.ItemsSource as DataTable).Rows[0]["TotalSum"]);
                    else
                    {
                        // A literal string, so unlike the {0:C} value above it is not formatted
                        // for the current culture.
                        e.TotalValue = "0.00р.";
                    }
                }
            }
        }

        /// <summary>
        /// Дополнительные действия при загрузки параметров
        /// </summary>
        protected override void LoadGridParamsAdditionalActions()
        {
            // Restores the filter drop panel from the saved FiltersItems list, silently skipping
            // field names that no longer match a grid column.
            List<string> filtersItems = FiltersItems;
            if (filtersItems != null)
            {
                foreach (string fieldName in filtersItems)
                {
                    if (dgMain.Columns[fieldName] != null)
                    {
                        stackPanelDropTarget.AddFilterItem(dgMain.Columns[fieldName]);
                    }
                }
            }

            // Takes the cell template from the grid's resources. If the resource key is missing,
            // the as-cast sets the template to null.
            if (dgMain.Columns["ReestrNumber"] != null)
            {
                dgMain.Columns["ReestrNumber"].CellTemplate = dgMain.Resources["ReestrNumberOSCellTemplate"] as DataTemplate;
            }

            // Each of these templates is applied only with the matching permission and only if the
            // column exists. Otherwise the column renders with its default template.
            if (PermissionSet.LocalPermissions["Competition", "UseCompetitionsDirectoryWPF"] && dgMain.Columns["CompCode"] != null)
            {
                dgMain.Columns["CompCode"].CellTemplate = dgMain.Resources["CompetitionCellTemplate"] as DataTemplate;
            }
            if (PermissionSet.LocalPermissions["Planning", "UsePlan"] && dgMain.Columns["PlanLink"] != null)
            {
                dgMain.Columns["PlanLink"].CellTemplate = dgMain.Resources["PlanCellTemplate"] as DataTemplate;
            }
        }
        /// <summary>
        /// Привязка выпадающих списков к колонкам
        /// </summary>
        protected override void ApplyAutoFilterTemplates()
        {
            // Runs only once column metadata has loaded; with a null or empty ColumnsDataDB even
            // the base templates are skipped. The base call comes first so that the Tag values set
            // below override any Tag the base assigned to these columns.
            if (ColumnsDataDB != null && ColumnsDataDB.Length > 0)
            {
                base.ApplyAutoFilterTemplates();
                if (dgMain.Columns["CustomerName"] != null)
                {
                    dgMain.Columns["CustomerName"].Tag = FilterControlType.ComboBox;
                }
                if (dgMain.Columns["CandidateName"] != null)
                {
                    dgMain.Columns["CandidateName"].Tag = FilterControlType.ComboBox;
                }
                if (dgMain.Columns["WinnerName"] != null)
                {
                    dgMain.Columns["WinnerName"].Tag = FilterControlType.ComboBox;
                }
                if (dgMain.Columns["ProjectName"] != null)
                {
                    dgMain.Columns["ProjectName"].Tag = FilterControlType.ComboBox;
                }
                if (dgMain.Columns["CodeOKPD"] != null)
                {
                    dgMain.Columns["CodeOKPD"].Tag = FilterControlType.ComboBox;
                }
                if (dgMain.Columns["MNN"] != null)
                {
                    dgMain.Columns["MNN"].Tag = FilterControlType.ComboBox;
                }
                // ReestrNumber and ContractNumer use the CustomNumbers filter control, while the
                // name, project, CodeOKPD and MNN columns use a combo box. Columns absent from the
                // layout are skipped.
                if (dgMain.Columns["ReestrNumber"] != null)
                {
                    dgMain.Columns["ReestrNumber"].Tag = FilterControlType.CustomNumbers;
                }
                if (dgMain.Columns["ContractNumer"] != null)
                {
                    dgMain.Columns["ContractNumer"].Tag = FilterControlType.CustomNumbers;
                }
            }
        }
        /// <summary>
        /// Применение разрешений на видимость колонок
        /// </summary>
        protected override void ApplyColumnsPremissionsScheme()
        {
            // Only the two exchange buttons are shown or hidden here, each by its own Integration
            // permission. No column visibility is changed.
            DevExpress.Xpf.Core.Native.UIElementExtensions.SetVisible(btnExport1c, PermissionSet.LocalPermissions["Integration", "ExportContractTo1c"]);
            DevExpress.Xpf.Core.Native.UIElementExtensions.SetVisible(btnImport1c, PermissionSet.LocalPermissions["Integration", "ImportContractFrom1c"]);
        }

        /// <summary>
        /// Empty body. It runs in the constructor before InitializeComponent, so code placed here
        /// cannot use named elements such as dgMain.
        /// </summary>
        private void FrozenFiltersAdditionalActions()
        {
        }

        /// <summary>
        /// Clear comes first so that a repeated call does not stack duplicate items. Outside
        /// Kemerovo, the two Custom items are filled by dgMain_CustomSummary with the overall count
        /// and TotalSum, and the grid itself computes the Count and Sum items over the loaded rows.
        /// In Kemerovo all three items are Custom and are computed from the bound table.
        /// </summary>
        private void FormTotalSummary()
        {
            dgMain.TotalSummary.Clear();
            if (!IsKemerovo)
            {
                dgMain.TotalSummary.Add(new GridSummaryItem { SummaryType = SummaryItemType.Custom, DisplayFormat = "Всего контрактов {0} ", Alignment = GridSummaryItemAlignment.Right, FieldName = "ContractNumer" });
                dgMain.TotalSummary.Add(new GridSummaryItem { SummaryType = SummaryItemType.Custom, DisplayFormat = "на сумму {0:C} ", Alignment = GridSummaryItemAlignment.Right, FieldName = "ContractsSum" });
                dgMain.TotalSummary.Add(new GridSummaryItem { SummaryType = SummaryItemType.Count, DisplayFormat = "На странице контрактов {0} ", Alignment = GridSummaryItemAlignment.Right, FieldName = "ContractNumer" });
                dgMain.TotalSummary.Add(new GridSummaryItem { SummaryType = SummaryItemType.Sum, DisplayFormat = "на сумму {0:C} ", Alignment = GridSummaryItemAlignment.Right, FieldName = "ContractsSum" });
            }
            else
            {
                dgMain.TotalSummary.Add(new GridSummaryItem { SummaryType = SummaryItemType.Custom, DisplayFormat = "На странице контрактов {0} ", Alignment = GridSummaryItemAlignment.Right, FieldName = "ContractNumer" });
                dgMain.TotalSummary.Add(new GridSummaryItem { SummaryType = SummaryItemType.Custom, DisplayFormat = "на сумму {0:C} ", Alignment = GridSummaryItemAlignment.Right, FieldName = "ContractsSum" });
                dgMain.TotalSummary.Add(new GridSummaryItem { SummaryType = SummaryItemType.Custom, DisplayFormat = "cумма по оплате: {0:C} ", Alignment = GridSummaryItemAlignment.Right, FieldName = "ExecutionSumm" });

            }
        }
        /// <summary>
        /// Заполнение выпадающих списков значениями
        /// </summary>
        protected override void SetFilterItemDataFromCellValue(FilterData filterData)
        {
            // Maps the focused column to the value the filter stores. Most name columns take the
            // matching id column of the focused row, so a click in CustomerName stores CustomerId
            // and one in StatusText stores Status. Columns not listed leave ComboBoxValues
            // untouched. CurrentColumn must be set, since its FieldName is read first.
            string filterColumn = dgMain.CurrentColumn.FieldName;
            switch (filterColumn)
            {
                case "ReestrNumber":
                    {
                        // The number columns ReestrNumber, ContractNumer and NumIzv filter by
                        // their own displayed value.
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("ReestrNumber").ToString();
                        break;
                    }
                case "ContractNumer":
                    {
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("ContractNumer").ToString();
                        break;
                    }
                case "NumIzv":
                    {
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("NumIzv").ToString();
                        break;
                    }
                case "CustomerName":
                    {
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("CustomerId").ToString();
                        break;
                    }
                case "CompetitionTypeText":
                    {
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("CompetitionType").ToString();
                        break;
                    }
                case "CandidateName":
                    {
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("CandidateId").ToString();
                        break;
                    }
                case "WinnerName":
                    {
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("WinnerId").ToString();
                        break;
                    }
                case "StatusText":
                    {
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("Status").ToString();
                        break;
                    }
                case "ContractsTypeText":
                    {
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("ContractsType").ToString();
                        break;
                    }
                case "QualifierCodes":
                {
                    // Spaces are stripped, so a cell such as "A, B" becomes "A,B" before it is
                    // used as the filter value.
                    string QualifierCodes = dgMain.GetFocusedRowCellValue("QualifierCodes").ToString().Replace(" ", "");
                    filterData.ComboBoxValues = QualifierCodes;
                    break;
                }
                case "NormalizedQualifierCodes":
                {
                    string NormalizedQualifierCodes = dgMain.GetFocusedRowCellValue("NormalizedQualifierCodes").ToString().Replace(" ", "");
                    filterData.ComboBoxValues = NormalizedQualifierCodes;
                    break;
                }
                    case "ProjectName":
                    {
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("NationalProject_Id").ToString();
                        break;
                    }
                    case "CandidateStatus_Text":
                    {
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("CandidateStatus_Id").ToString();
                        break;
                    }
                    case "Preference_Text":
                    {
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("Preference").ToString();
                        break;
                    }
                    // CodeOKPD filters by the NodeOKPD column, not by the code text itself.
                    case "CodeOKPD":
                    {
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("NodeOKPD").ToString();
                        break;
                    }
            }
        }

        /// <summary>
        /// Empty body, so changing the current row triggers nothing here beyond what the grid does
        /// itself.
        /// </summary>
        private void ManySelectedCase()
        {
         
        }

        private void dgMainView_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs currentItemChangedEventArgs)
        {
            ManySelectedCase();
        }

       

        /// <summary>
        /// Событие щелчка по номеру торгов контракта
        /// </summary>
        public event EventHandler ContractCompetitionCellClick;

        /// <summary>
        /// Создание события перехода к странице торгов от контрактов
        /// </summary>
        private void ContractCompetitionCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Acts only when raised by a Label, and reads the selected row rather than the current
            // row used by the toolbar actions. A DBNull ContractId passes the null check but
            // becomes an empty string, and that is what lets the CompId fallback run. For example,
            // ContractId DBNull and CompId 57 give a filter on field comp with text 57.
            if (sender is Label)
            {
                DataRowView rowView = dgMain.SelectedItem as DataRowView;
                if (rowView?["ContractId"] != null)
                {
                    FilterData filterData = null;
                    string contractId = rowView["ContractId"].ToString().Trim(),
                    competitionId = rowView["CompId"].ToString().Trim();
                    if (!string.IsNullOrEmpty(contractId))
                    {
                        filterData = new FilterData { TextValue = contractId, FieldName = "ContractId" };
                    }
                    else if (!string.IsNullOrEmpty(competitionId))
                    {
                        filterData = new FilterData { TextValue = competitionId, FieldName = "comp" };
                    }
                    if (filterData != null)
                    {
                        OnContractCompetitionCellClick(this, new CellClickEventArgs { Source = this, FilterData = filterData });
                    }
                }
            }
        }
        /// <summary>
        /// Copies the delegate to a local before the null check, so a handler removed between the
        /// check and the call cannot cause a null invocation. Subscribers get CellClickEventArgs
        /// through a plain EventHandler and must cast to reach FilterData.
        /// </summary>
        protected virtual void OnContractCompetitionCellClick(object sender, CellClickEventArgs e)
        {
            EventHandler handler = ContractCompetitionCellClick;
            if (handler != null) handler(sender, e);
        }

        /// <summary>
        /// Событие щелчка по плану
        /// </summary>
        public event EventHandler ContractPlanCellClick;
        /// <summary>
        /// Создание события перехода к плану от контрактов
        /// </summary>
        private void ContractPlanCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Same row logic as the competition cell, except that the fallback filter uses the
            // field name CompId rather than comp and the event raised is ContractPlanCellClick.
            if (sender is Label)
            {
                DataRowView rowView = dgMain.SelectedItem as DataRowView;
                if (rowView?["ContractId"] != null)
                {
                    FilterData filterData = null;
                    string contractId = rowView["ContractId"].ToString().Trim(),
                    competitionId = rowView["CompId"].ToString().Trim();
                    if (!string.IsNullOrEmpty(contractId))
                    {
                        filterData = new FilterData { TextValue = contractId, FieldName = "ContractId" };
                    }
                    else if (!string.IsNullOrEmpty(competitionId))
                    {
                        filterData = new FilterData { TextValue = competitionId, FieldName = "CompId" };
                    }
                    if (filterData != null)
                    {
                        OnContractPlanCellClick(this, new CellClickEventArgs { Source = this, FilterData = filterData });
                    }
                }
            }
        }
        /// <summary>
        /// Raises ContractPlanCellClick with the same local-copy pattern as
        /// OnContractCompetitionCellClick.
        /// </summary>
        protected virtual void OnContractPlanCellClick(object sender, CellClickEventArgs e)
        {
            EventHandler handler = ContractPlanCellClick;
            if (handler != null) handler(sender, e);
        }

        private void DgContractsDirectoryView_OnRowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // A double-click reuses the edit button handler. That handler ignores its sender and
            // arguments, so passing nulls has no effect on it.
            btnEditContractNew_Click(null, null);
        }

        private void btnSign_Click(object sender, RoutedEventArgs e)
        {
            // Requires the SignContract permission. With more than one row selected the user must
            // confirm, in a dialog that defaults to No. A single row is signed without asking.
            if (PermissionSet.LocalPermissions["Contracts", "SignContract"])
            {
                if (dgMain.SelectedItems.Count > 1 && DevExpress.Xpf.Core.DXMessageBox.Show(
                        $"Выбрано {dgMain.SelectedItems.Count} контрактов для подписания. Выполнение операции потребует{Environment.NewLine}существенное время, операцию нельзя будет прервать. Продолжить?",
                        "Внимание", MessageBoxButton.YesNo, MessageBoxImage.Exclamation,
                        MessageBoxResult.No) == MessageBoxResult.No)
                    return;
                if (_wndWaitIndicator == null) _wndWaitIndicator = new Wnd_WaitIndicator();
                _wndWaitIndicator.BackgroundWorkerDoWork = BackgroundWorkerDoWork;
                // The window's MaxHeight holds the selected-row count, which is set two lines
                // below. Progress i is shown as i+1 of that count: with three rows the worker
                // reports 0, then 0, 1 and 2, giving 1, 1, 2 and 3 of 3.
                _wndWaitIndicator.BackgroundWorkerProgressChanged = (o, args) => _wndWaitIndicator.Text = $"Подписано {(args.ProgressPercentage + 1)} контрактов из {_wndWaitIndicator.MaxHeight}";
                _wndWaitIndicator.BackgroundWorkerRunWorkerCompleted = BackgroundWorkerRunWorkerCompleted;
                // Selected rows are copied into a list on the UI thread before the worker starts,
                // so the worker never reads the grid's selection. MaxHeight must be set after this
                // line, because it reads the list's count.
                _wndWaitIndicator.InternalData = dgMain.SelectedItems.Cast<DataRowView>().ToList();
                _wndWaitIndicator.MaxHeight = (_wndWaitIndicator.InternalData as List<DataRowView>).Count;
                _wndWaitIndicator.Wait();
            }
            else
            {
                MessageBox.Show(this, "Недостаточно прав!", "Подпись заявки", MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Signs one contract and returns the outcome as a message with an Error or Success type;
        /// it runs on the worker thread for each selected row. First the server checks whether the
        /// user may sign with this certificate, and an empty reply means yes. Next the server
        /// checks the certificate's validity window. Then the ContractSign report is rendered as
        /// MHTML, signed detached, and sent together with the signature. Any other reply to the
        /// first check, including null, becomes an Error entry carrying that text.
        /// </summary>
        private Tuple<string, Velvotra.Common.MessageType> SetContractSign(DataRowView focusedRow, X509Certificate2 certificate)
        {
            Tuple<string, Velvotra.Common.MessageType> result = null;
            string message = ServerProxyCommon.Instance.CheckCanUserSignContract(Convert.ToInt32(focusedRow["ContractId"]), certificate.RawData);
            if (message == string.Empty)
            {
                // The report is looked up before the validity check, but an expired or
                // not-yet-valid certificate produces its own error ahead of a missing report.
                Report signReport = ClientReport.List.GetReportByMappingCatalog("ContractSign");
                if (!ServerProxyCommon.Instance.SatisfyCertificateTimeAction(certificate.NotBefore, certificate.NotAfter))
                {
                    result = new Tuple<string, Velvotra.Common.MessageType>($"Подпись контракта {focusedRow["ContractNumer"]} завершилась неудачей. Время действия сертификата уже кончилось, или ещё не наступило.",
                                Velvotra.Common.MessageType.Error);
                }
                else if (signReport != null)
                {
                    ClientReport report = new ClientReport(signReport);
                    // The report's first parameter, taken by position, receives the contract id.
                    report.Parameters[0].Value = Convert.ToInt32(focusedRow["ContractId"]);
                    ReportRenderResult renderResult = report.Render("MHTML");
                    // The signature is made over the exact rendered bytes, and those same bytes go
                    // to the server with it, so one can be verified against the other.
                    byte[] detachedSign = CryptoProProvider.CreateDetachedMessageSignature(renderResult.ReportBody,
                        certificate);
                    // When the server returns false, an error message is built for this contract.
                    bool addSignResult = ServerProxyCommon.Instance.AddContractSign(Convert.ToInt32(focusedRow["ContractId"]), certificate.RawData, renderResult.ReportBody, detachedSign);
                    if (addSignResult)
                    {
                        result = new Tuple<string, Velvotra.Common.MessageType>($"Контракт №{focusedRow["ContractNumer"]} успешно подписан.",
                                    Velvotra.Common.MessageType.Success);
                    }
                    else
                    {
                        result = new Tuple<string, Velvotra.Common.MessageType>($"Подпись контракта №{focusedRow["ContractNumer"]} завершилась неудачей.",
                                    Velvotra.Common.MessageType.Error);
                    }
                }
                else
                {
                    result = new Tuple<string, Velvotra.Common.MessageType>($"Подпись контракта №{focusedRow["ContractNumer"]} завершилась неудачей. Вероятно, отсутствует отчет по контракту. Обратитесь, пожалуйста, в техническую поддержку за помощью.",
                        Velvotra.Common.MessageType.Error);
                }
            }
            else
            {
                result = new Tuple<string, Velvotra.Common.MessageType>(message, Velvotra.Common.MessageType.Error);
            }
            return result;
        }

        /// <summary>
        /// Worker body for signing. The container dialog is opened from here; if it returns null,
        /// no result is set and the completion handler shows no message list. Rows are signed in
        /// turn and each outcome is appended. An exception from any row ends the loop and reaches
        /// RunWorkerCompleted as e.Error, dropping the results already collected.
        /// </summary>
        private void BackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker backgroundWorker = sender as BackgroundWorker;
            if (backgroundWorker != null)
            {
                _wndWaitIndicator.Text = "Загрузка...";
                string CpContaners = CryptoProProvider.ShowSelectContainerDialog();
                if (CpContaners != null)
                {
                    X509Certificate2 certificate = CryptoProProvider.GetCertificateFromContainer(CpContaners, false);

                    List<DataRowView> dataRows = (_wndWaitIndicator.InternalData as List<DataRowView>);
                    // Reports 0 before the loop, so the text switches from the loading text to the
                    // first count before the first row finishes.
                    backgroundWorker.ReportProgress(0);
                    List<Tuple<string, Velvotra.Common.MessageType>> res = new List<Tuple<string, Velvotra.Common.MessageType>>();
                    if (dataRows != null && dataRows.Count > 0)
                    {
                        for (int i = 0; i < dataRows.Count; i++)
                        {
                            // Progress is reported before row i is signed, so the displayed i+1
                            // counts the row now in progress.
                            backgroundWorker.ReportProgress(i);
                            var r = SetContractSign(dataRows[i], certificate);

                            res.Add(r);
                        }
                    }

                    e.Result = res;
                    _wndWaitIndicator.Text = "Загрузка...";
                }
            }
        }
        private void BackgroundWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

            // Closes the wait window first. On success, a message window lists each contract's
            // outcome; nothing is shown when the list is null or empty, as after a cancelled
            // container choice. On failure, only the exception text is shown.
            _wndWaitIndicator.Completed();
            if (e.Error == null)
            {
                Wnd_MessagesList wnd_MessagesList = new Wnd_MessagesList();
                List<Tuple<string, Velvotra.Common.MessageType>> resList = e.Result as List<Tuple<string, Velvotra.Common.MessageType>>;
                if (resList != null && resList.Count > 0)
                {
                    foreach (var item in resList)
                    {
                        wnd_MessagesList.AddMessage(item.Item1, item.Item2);
                    }
                    wnd_MessagesList.Show();
                }
            }
            else
            {
                MessageBox.Show(e.Error.Message, "Внимание", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void btnChangeStatus_Click(object sender, RoutedEventArgs routedEventArgs)
        {

            
            // Uses the current row, not the selection, so only one contract changes status per
            // click.
            DataRow dataRow = GetCurrentDataRow();

            if (dataRow != null && !dataRow.IsNull("ContractId"))
            {
                int ContractId = Convert.ToInt32(dataRow["ContractId"]);
                // Builds the dialog key from the competition type's enum name, ContractOn followed
                // by that name. For a value with no enum member, GetName returns null and the key
                // is just ContractOn.
                string controlName = "ContractOn" + Enum.GetName(typeof(CompetitionType), Convert.ToInt32(dataRow["CompetitionType"]));
                string newStatus = ChangeCompeitionStatusDialog.ChangeStatus(controlName, dataRow["Status"].ToString(), StatusesList, "Смена статуса контракта");

                // A null result from the dialog skips everything. The status is sent only after
                // CheckContract passes, and RefreshData then reloads the grid.
                if (newStatus != null && CheckContract(ContractId, newStatus))
                {
                    ServerProxyCommon.Instance.ChangeContractStatus(ContractId, newStatus);
                    RefreshData();
                }
            }
        }

        /// <summary>
        /// Built on first read as text/code pairs from the ContractsStatus table of the DataSet
        /// behind DataContext. DataContext must be an ObjectDataProvider whose Data is a DataSet
        /// containing that table. The setter replaces the cache, and assigning an empty list makes
        /// the next read load it again.
        /// </summary>
        protected List<MyItems> StatusesList
        {
            get
            {
                if (_statusesList.Count <= 0)
                {
                    var dataSourceTables = (((DataContext as ObjectDataProvider).Data as DataSet));
                    DataTable dataTable = dataSourceTables.Tables["ContractsStatus"];
                    foreach (DataRow dr in dataTable.Rows)
                        _statusesList.Add(new MyItems(dr["Contracts_Status_Text"].ToString(), dr["Contracts_Status"].ToString()));
                }
                return _statusesList;
            }
            set
            {
                _statusesList = value;
            }
        }

        private void btnSentToEIS_Click(object sender, RoutedEventArgs e)
        {
            // Rights are checked per status: the key is the row's Status plus -Edit, so a Status
            // of X needs the X-Edit permission, and a DBNull Status gives the key -Edit.
            var dataRow = GetCurrentDataRow();
            var status = dataRow?["Status"] as string;
            if (dataRow != null && !dataRow.IsNull("ContractId"))
            {
                //Проверка наличия прав на выполнение действия
                if (!PermissionSet.LocalPermissions["Contracts", status + "-Edit"])
                    DXMessages.InformationMessages.ShowDialog(
                        $"У вас нет прав для отправки исполнений по контракту в статусе '{dataRow["StatusText"]}'",
                        "Внимание", null, MessageBoxButton.OK);
                else
                {
                    // The server-side check runs first, and the confirmation, defaulting to No,
                    // appears only if the check passes, because && stops at the first false.
                    if (CheckAllContractProcedureBeforeSend(Convert.ToInt32(dataRow["ContractId"]), "READYTOOOS") &&
                        DXMessages.QuestionMessages.ShowDialog(
                            "Отправить все доступные для отправки исполнения по контракту на ЕИС", "Внимание", null,
                            MessageBoxButton.YesNo, MessageBoxResult.No) ==
                        MessageBoxResult.Yes)
                    {
                        // The id is read on the UI thread and captured, so the worker lambda does
                        // not touch the DataRow.
                        int contractId = Convert.ToInt32(dataRow["ContractId"]);
                        IsDataLoading = true;
                        // The completion callback only clears IsDataLoading. It does not read the
                        // worker's error or result, so nothing about the outcome is shown from
                        // here.
                        _myBackgroundWorker.UseBackgroundWorker(
                            (o, args) =>
                            {
                                ServerProxyCommon.Instance.SendContractProceduresToEIS(contractId);
                            },
                            (o, args) =>
                            {
                                IsDataLoading = false;
                            });
                    }
                }
            }
        }


        /// <summary>
        /// Passes the server's check results for sending procedures to
        /// GeneralMethods.ShowCheckResultsAndAsk, together with the blocking-error text and the
        /// continue question, and returns its answer. Callers here pass READYTOOOS as newStatus.
        /// </summary>
        private bool CheckAllContractProcedureBeforeSend(int contractId, string newStatus)
        {
            return
                GeneralMethods.ShowCheckResultsAndAsk(this,
                    ServerProxyCommon.Instance.CheckAllContractProcedureBeforeSend(contractId, newStatus, true),
                    "Отправка исполнения на ЕИС не возможна, так как имеются ошибки.",
                    "Некоторые данные внесены некорректно, продолжить?", "", false);
        }

        /// <summary>
        /// Sorts the server's check results by Weight: below 100 is a warning, and 100 or more is
        /// an error. Weights 20 and 150 list both entries and then refuse the change. Weight 20
        /// alone asks whether to continue, defaulting to No. No results return true without opening
        /// any window. The list window is opened with Show before the message box appears.
        /// </summary>
        private bool CheckContract(int contractId, string newStatus)
        {
            Wnd_MessagesList wnd_messages = new Wnd_MessagesList();

            bool warning = false, danger = false;

            var checkResult = Velvotra.Common.ServerProxyCommon.Instance.CheckContractWPF(contractId, newStatus, true);

            for (int i = 0; i < checkResult.Length; i++)
            {

                if (checkResult[i].Weight < 100)
                {
                    wnd_messages.AddMessage(checkResult[i].Text, Velvotra.Common.MessageType.Warning);
                    warning = true;
                }
                else if (checkResult[i].Weight >= 100)
                {
                    wnd_messages.AddMessage(checkResult[i].Text, Velvotra.Common.MessageType.Error);
                    danger = true;
                }
            }


            if (danger || warning)
                wnd_messages.Show();

            if (danger)
            {
                MessageBox.Show("Смена статуса невозможна, так как контракт заполнен с ошибками", "Ошибка!", MessageBoxButton.OK,
                    MessageBoxImage.Error);
                return false;
            }

            if (warning && MessageBox.Show("Внимание, некоторые данные внесены некорректно, продолжить?", "Внимание!", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.No)
                return false;

            return true;
        }

        private void btnEditContractNew_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            // Opens the edit dialog for the current row. AllowEdit follows the status-Edit
            // permission, the same key scheme as the EIS send, while AllowSave is always set to
            // true. Errors while creating or showing the dialog are caught and displayed. A row
            // without ContractId, or no current row at all, gives the same failure message.
            DataRow dataRow = GetCurrentDataRow();

            if (dataRow != null)
            {
                int? contractId = dataRow.IsNull("ContractId") ? null : (int?)Convert.ToInt32(dataRow["ContractId"]);
                if (contractId != null)
                {
                    try
                    {
                        string status = dataRow["Status"] as string;
                        Wnd_ContractEdit contractEditDialog = new Wnd_ContractEdit(contractId) { AllowEdit = PermissionSet.LocalPermissions["Contracts", status + "-Edit"], AllowSave = true };
                        contractEditDialog.ShowDialog();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(this, ex.Message, "Внимание", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
                else
                {
                    MessageBox.Show("Не удалось открыть контракт для редактирования.", "Внимание", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
            }
            else
                MessageBox.Show("Не удалось открыть контракт для редактирования.", "Внимание", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Does nothing when no contract is current. The dialog is centered on screen and owned by
        /// this control through OwnerAny.
        /// </summary>
        private void btnDocuments_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            DataRow dataRow = GetCurrentDataRow();

            if (dataRow != null && !dataRow.IsNull("ContractId"))
            {
                Wnd_ContractDocuments wndContractDocuments = new Wnd_ContractDocuments(Convert.ToInt32(dataRow["ContractId"]))
                {
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    OwnerAny = this
                };

                wndContractDocuments.ShowDialog();
            }
        }

        /// <summary>
        /// Same lazy scheme as StatusesList, but every lookup is null-conditional. A missing
        /// provider, DataSet or DocumentType table therefore leaves the list empty instead of
        /// throwing.
        /// </summary>
        protected List<TradeType> DocumentTypesList
        {
            get
            {
                if (_documentTypesList.Count <= 0)
                {
                    var dataSourceTables = (DataContext as ObjectDataProvider)?.Data as DataSet;
                    DataTable dataTable = dataSourceTables?.Tables["DocumentType"];
                    if (dataTable != null)
                    {
                        foreach (DataRow dr in dataTable.Rows)
                            _documentTypesList.Add(new TradeType(Convert.ToInt32(dr["DocumentTypeId"]), dr["DocumentTypeText"].ToString()));
                    }
                }
                return _documentTypesList;
            }
            set
            {
                _documentTypesList = value;
            }
        }

        /// <summary>
        /// Contract history is looked up by ContractId, and a null reply shows nothing.
        /// </summary>
        private void btnContractHistory_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            DataRow dataRow = GetCurrentDataRow();

            if (dataRow != null && !dataRow.IsNull("ContractId"))
            {
                WebJournalHistory history =
                    ServerProxyCommon.Instance.GetWebDocJournalRootData("Contracts", Convert.ToInt32(dataRow["ContractId"]));
                if (history != null)
                {
                    Velvotra.Common.WPF.Customer.Wnd_History contractModificationsWndHistory =
                        new Velvotra.Common.WPF.Customer.Wnd_History(history) {Title = "История контракта", ShowData = true};
                    contractModificationsWndHistory.ShowDialog();
                }
            }
        }
        /// <summary>
        /// Procedure history is keyed by the ReestrNumber text instead of the id, so a row with no
        /// ReestrNumber opens nothing.
        /// </summary>
        private void btnContractProcedureHistory_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            DataRow dataRow = GetCurrentDataRow();

            if (dataRow != null && !dataRow.IsNull("ReestrNumber"))
            {
                WebJournalHistory history =
                    ServerProxyCommon.Instance.GetWebDocJournalContractProcedureData("ContractProcedures", dataRow["ReestrNumber"].ToString());
                if (history != null)
                {
                    Velvotra.Common.WPF.Customer.Wnd_History contractModificationsWndHistory =
                        new Velvotra.Common.WPF.Customer.Wnd_History(history) {Title = "История исполнений контракта", ShowData = true};
                    contractModificationsWndHistory.ShowDialog();
                }
            }
        }

        /// <summary>
        /// After the errors dialog closes, its error and ignored-error counts are written into the
        /// row and the row is redrawn, so the grid shows them without a full reload. The redrawn
        /// row is the one whose handle GetCurrentRowHandler returns, the first in the selection.
        /// </summary>
        private void btnCheckErr_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            DataRow dataRow = GetCurrentDataRow();

            if (dataRow != null && !dataRow.IsNull("ContractId"))
            {
                Wnd_ContractsError wndContractsError = new Wnd_ContractsError(Convert.ToInt32(dataRow["ContractId"]))
                {
                    ContractStatus = dataRow.IsNull("Status") ? string.Empty : (dataRow["Status"] as string),
                };

                wndContractsError.ShowDialog();
                dataRow.SetField("ErrorCount", wndContractsError.ErrorCount);
                dataRow.SetField("IgnoreErrorCount", wndContractsError.IgnoreErrorCount);
                dgMain.RefreshRow(GetCurrentRowHandler());
            }
            else
            {
                MessageBox.Show(this, "Не выбран контракт.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// CalendarInfo is fetched once and kept for later clicks. If the server returns null,
        /// nothing opens and the next click asks again. The card is shown only when its RefreshData
        /// returns true, and the using block disposes it afterwards.
        /// </summary>
        private void btnCompParam_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            DataRow dataRow = GetCurrentDataRow();

            if (dataRow != null && !dataRow.IsNull("CompId"))
            {
                if (CalendarInfo == null)
                {
                    CalendarInfo = ServerProxyCommon.Instance.GetCalendarInfo();
                }
                if (CalendarInfo != null)
                {

                    using (CompetitionCardForm competitionCardForm = new CompetitionCardForm(Convert.ToInt32(dataRow["CompId"]), CalendarInfo))
                    {

                        if (competitionCardForm.RefreshData())
                            competitionCardForm.ShowDialog();
                    }
                }
            }
            else
            {
                MessageBox.Show(this, "Не найдены торги для выбранного контракта.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Cache for the calendar data used by btnCompParam_Click. Null means it has not been
        /// loaded yet.
        /// </summary>
        protected CompetitionDateInfo[] CalendarInfo { get; set; }

        private void btnCandidate_Click(object sender, RoutedEventArgs e)
        {
            var dataRow = GetCurrentDataRow();

            if (dataRow != null && !dataRow.IsNull("CompId"))
            {
                using (CompetitionRequestsForm competitionRequestsForm = new CompetitionRequestsForm(Convert.ToInt32(dataRow["CompId"])))
                {
                    // The as int? cast gives null for DBNull and for any boxed type other than
                    // int, such as a long value.
                    competitionRequestsForm.TradePlatforms_Id = dataRow["TradePlatformId"] as int?;
                    if (competitionRequestsForm.RefreshData())
                        competitionRequestsForm.ShowDialog();
                }
            }
            else
            {
                MessageBox.Show(this, "Не найдены торги для выбранного контракта.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void btnChangesHistory_Click(object sender, RoutedEventArgs e)
        {
            DataRow dataRow = GetCurrentDataRow();

            // Gated on ContractId, yet the form receives ReestrNumber, which is null when that
            // cell is DBNull.
            if (dataRow != null && !dataRow.IsNull("ContractId"))
            {
                using (ContractsChangesHistoryForm contractsChangesHistoryForm = new ContractsChangesHistoryForm())
                {
                    contractsChangesHistoryForm.ReestrNumber = dataRow["ReestrNumber"] as string;
                    contractsChangesHistoryForm.ShowDialog();
                }
            }
        }

        private void btnPreview_Click(object sender, RoutedEventArgs e)
        {
            DataRow dataRow = GetCurrentDataRow();

            if (dataRow != null && !dataRow.IsNull("ContractId"))
            {
                // The report parameter is set by name to the raw cell value. A null report,
                // whether it is absent or not permitted, ends in an error message.
                Report report = ClientReport.List.GetReportByMappingCatalog("ContractPreview");
                if (report != null)
                {
                    report.Parameters["Contract_Id"].Value = dataRow["ContractId"];
                    using (UniversalReportForm form = new UniversalReportForm(report))
                    {
                        form.ShowDialog();
                    }
                }
                else
                {
                    MessageBox.Show(this, "Отчет не найден или у вас недостаточно прав для его выполнения.", "Печать контракта", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Returns the first selected row handle, which btnCheckErr_Click uses to redraw the edited
        /// row.
        /// </summary>
        private int GetCurrentRowHandler()
        {
            return dgMain.GetSelectedRowHandles()[0];
        }
        /// <summary>
        /// Null when nothing is current or the current item is not a DataRowView. Every caller
        /// tests for null before reading columns.
        /// </summary>
        private DataRow GetCurrentDataRow()
        {
            return (dgMain.CurrentItem as DataRowView)?.Row;
        }

        private void btnExport1c_Click(object sender, RoutedEventArgs e)
        {
            ExportContracts ec = new ExportContracts(this);
            ec.ShowDialog();
        }
        private void btnImport1c_Click(object sender, RoutedEventArgs e)
        {
            // Only .xml files are offered. RestoreDirectory puts the working directory back after
            // the dialog, which matters because the Excel export writes to a relative path.
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
            dlg.Filter = "xml files (*.xml)|*.xml";
            dlg.RestoreDirectory = true;
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {

                IsDataLoading = true;
                // The button stays disabled until GetDataFromXmlCompleted, so a second import
                // cannot start meanwhile.
                btnImport1c.IsEnabled = false;
                _myBackgroundWorker.UseBackgroundWorker(GetDataFromXml, GetDataFromXmlCompleted, new object[] { dlg.FileName });
            }
        }
        /// <summary>
        /// Unwraps the file name from the argument array and returns the importer's result text as
        /// the worker result. The importer is handed this control.
        /// </summary>
        private void GetDataFromXml(object sender, DoWorkEventArgs args)
        {
            object[] param = args.Argument as object[];
            if (param != null)
            {
                string fileName = param[0].ToString();

                Velvotra.Client.Operator.Integration1с.Integration1c int1c = new Velvotra.Client.Operator.Integration1с.Integration1c();
                args.Result = int1c.import1c(this, fileName);
            }
        }
        private void GetDataFromXmlCompleted(object sender, RunWorkerCompletedEventArgs args)
        {
            IsDataLoading = false;
            btnImport1c.IsEnabled = true;
            // Success needs both no error and a non-blank result. An import that returns an empty
            // string counts as failed and shows the failure text with no error detail.
            if (args.Error == null && !string.IsNullOrWhiteSpace(args.Result?.ToString()))
                MessageBox.Show("Данные 1с успешно загружены!\r\n" + args.Result?.ToString(), "Загрузка данных 1с", MessageBoxButton.OK, MessageBoxImage.Information);
            else
                MessageBox.Show("Данные 1с не были загружены! " + (!string.IsNullOrWhiteSpace(args.Error?.Message) ? args.Error.Message : string.Empty), "Загрузка данных 1с", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// With one page or fewer, the grid view is exported directly without a question. With more
        /// pages, Yes fetches every page in the background, No exports only the loaded page, and
        /// Cancel stops.
        /// </summary>
        private void bbiExcelExportData_ItemClick(object sender, ItemClickEventArgs e)
        {
            MessageBoxResult messageBoxResult = MessageBoxResult.None;
            if (GridDataPageCount > 1)
                messageBoxResult = MessageBox.Show(this, $"Да - Вы хотите выгрузить ВСЕ страницы реестра.\r\nНет - Вы хотите выгрузить ОДНУ страницу реестра.\r\nОтмена - Вы хотите ОТМЕНИТЬ выгрузку.", "Внимание", MessageBoxButton.YesNoCancel, MessageBoxImage.Question);

            if (messageBoxResult == MessageBoxResult.Cancel) return;

            if (GridDataPageCount <= 1 || messageBoxResult == MessageBoxResult.No)
            {
                // The name is relative, so the file lands in the process's current directory. The
                // timestamp pattern is used as written.
                string filename = $"grid_export{DateTime.Now:ddmmyyyyhhMMssff}.xlsx";
                dgMainView.PrintAutoWidth = false;
                dgMainView.ExportToXlsx(filename);
                // Process.Start on a file path opens it with the program associated with .xlsx.
                if (File.Exists(filename))
                {
                    // открыть
                    Process.Start(filename);
                }
            }
            else
            {
                // An empty table whose columns copy the FieldName and FieldType of every grid
                // column, in grid order. The completion handler later renames columns by this same
                // index order.
                DataTable firstDataSource = new DataTable();
                foreach (var column in dgMain.Columns)
                {
                    firstDataSource.Columns.Add(column.FieldName, column.FieldType);
                }
                if (_wndWaitIndicator == null) _wndWaitIndicator = new Wnd_WaitIndicator();
                _wndWaitIndicator.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                _wndWaitIndicator.BackgroundWorkerDoWork = BackgroundExcelExportWorkerDoWork;
                _wndWaitIndicator.BackgroundWorkerProgressChanged = BackgroundExcelExportWorkerProgressChanged;
                _wndWaitIndicator.BackgroundWorkerRunWorkerCompleted = BackgroundExcelExportWorkerRunWorkerCompleted;
                // The worker and progress handlers read this array by index: 0 is the target
                // table, 1 the filter, 2 the page count, 3 the rows per page and 4 the total row
                // count for the progress text. Keep the order in step with those handlers.
                _wndWaitIndicator.InternalData = new object[] { firstDataSource, FilterDictionary, GridDataPageCount, PageRowCount, GridDataRowCount() };
                _wndWaitIndicator.Wait();
            }
        }

        /// <summary>
        /// Fetches every page from the server using the filter captured at click time and appends
        /// each row to the target table, copying only the columns present in both tables.
        /// </summary>
        private void BackgroundExcelExportWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker backgroundWorker = sender as BackgroundWorker;
            object[] internalData = _wndWaitIndicator.InternalData as object[];
            if (backgroundWorker != null && internalData != null)
            {
                _wndWaitIndicator.Text = "Загрузка...";
                DataTable firstDataSource = internalData[0] as DataTable;
                FilterDictionary filterDictionary = internalData[1] as FilterDictionary;
                int pageCount = Convert.ToInt32(internalData[2]);
                int rowCountOnPage = Convert.ToInt32(internalData[3]);

                backgroundWorker.ReportProgress(0);

                for (int pageNumber = 1; pageNumber <= pageCount; pageNumber++)
                {
                    // The start row is 1-based: with 100 rows per page, page 1 starts at 1 and
                    // page 3 at 201.
                    DataSet dataSet = ServerProxyCommon.Instance.GetContractsDirectoryDataWPF(filterDictionary, GlobalOperatorInfo.SelectedAuthorizedAgencyId, (pageNumber - 1) * rowCountOnPage + 1, rowCountOnPage);
                    if (dataSet != null && dataSet.Tables.Contains("ContractsDirectory"))
                    {
                        foreach (DataRow dataRow in dataSet.Tables["ContractsDirectory"].Rows)
                        {
                            DataRow insertRow = firstDataSource.NewRow();
                            foreach (DataColumn column in firstDataSource.Columns)
                            {
                                // Columns the server table lacks stay DBNull in the exported row.
                                if (dataSet.Tables["ContractsDirectory"].Columns.Contains(column.ColumnName))
                                {
                                    insertRow[column.ColumnName] = dataRow[column.ColumnName];
                                }
                            }
                            firstDataSource.Rows.Add(insertRow);
                        }
                    }
                    // Reports the page number times the page size as rows fetched, for example 100
                    // and then 200 with 100 rows per page.
                    backgroundWorker.ReportProgress(pageNumber * rowCountOnPage);
                }
                e.Result = firstDataSource;
                _wndWaitIndicator.Text = "Загрузка...";
            }
        }
        private void BackgroundExcelExportWorkerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            object[] internalData = _wndWaitIndicator.InternalData as object[];
            if (internalData != null)
            {
                // ProgressPercentage is used as a row count here and is shown against the total
                // row count taken at click time.
                _wndWaitIndicator.Text = $"Получено {e.ProgressPercentage} записей из " + internalData[4];
            }
        }
        private void BackgroundExcelExportWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Closes the wait window, then writes the collected table into a new spreadsheet. The
            // table is imported with headers at the top-left cell and turned into a worksheet
            // table. Each table column is renamed to the matching grid header by index, and date
            // and decimal formats are chosen from the column type.
            _wndWaitIndicator.Completed();
            if (e.Error == null)
            {
                string filename = $"grid_export{DateTime.Now:ddmmyyyyhhMMssff}.xlsx";
                if (e.Result != null)
                {
                    DataTable dataResult = (e.Result as DataTable);
                    SpreadsheetControl spreadsheetControl = new SpreadsheetControl();
                    Worksheet worksheet = spreadsheetControl.Document.Worksheets[0];
                    worksheet.Import(dataResult, true, 0, 0);

                    Range range = worksheet.GetUsedRange();
                    Table table = worksheet.Tables.Add(range, true);
                    table.HeaderRowRange.Alignment.Horizontal = SpreadsheetHorizontalAlignment.Center;
                    int columnIndexCount = 0;
                    foreach (var col in dgMain.Columns)
                    {
                        // Relies on the table's columns being in the same order as dgMain.Columns.
                        // That holds because the source table was built from that collection.
                        table.Columns[columnIndexCount].Name = col.Header.ToString();
                        if (col.FieldType == typeof(DateTime))
                        {
                            table.Columns[columnIndexCount].DataRange.NumberFormat = "dd.MM.yyyy";
                        }
                        if (col.FieldType == typeof(decimal))
                        {
                            table.Columns[columnIndexCount].DataRange.NumberFormat = "#,##0.00";
                        }
                        columnIndexCount++;
                    }

                    // Every column gets a width of 20 characters.
                    table.Range.ColumnWidthInCharacters = 20;

                    // Saved as OpenXml under a relative timestamped name, like the single-page
                    // export, and then opened. A null result saves nothing.
                    spreadsheetControl.SaveDocument(filename, DocumentFormat.OpenXml);
                    if (File.Exists(filename))
                    {
                        // открыть
                        Process.Start(filename);
                    }
                }
            }
            else
            {
                MessageBox.Show(e.Error.Message, "Внимание", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void ReestrNumberOSCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only an enabled Label opens the link. The URL comes from the current row's UrlOos
            // column, when the bound table has that column and the value is not blank, and is
            // passed to the shell to open.
            if ((sender as Label)?.IsEnabled == true)
            {
                DataRowView rowView = dgMain.CurrentItem as DataRowView;
                if (rowView != null)
                {
                    if (rowView.Row.Table.Columns.Contains("UrlOos"))
                    {
                        string oosUrl = rowView["UrlOos"] as string;
                        if (!string.IsNullOrWhiteSpace(oosUrl))
                        {
                            Process.Start(oosUrl);
                        }
                    }
                }
            }
        }

    }
}
