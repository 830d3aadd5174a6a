/*
 * Runs the checklist registry screen on top of a shared grid base class. The overridden properties
 * hand that base class this control's grid, toolbar, filter panels and layout parts, and name the
 * server method and column setting it loads from. Toolbar and menu handlers read the selected grid
 * rows and build a map from checklist id to display name. They pass that map to server calls that
 * delete, change status, check, sign and remove signatures. Slow checks and signing go through one
 * shared background worker, with IsMainDataLoading raised before the worker starts and cleared in
 * its completion callback. Most actions that change data end with RefreshData, so the grid reloads
 * from the server.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Data;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using Velvotra.Client.Common.WPF.Signs;
using Velvotra.Client.Operator.WPF.CheckLists;
using Velvotra.Common;
using Velvotra.Common.WPF;
using Velvotra.Common.WPF.AttachedDocuments.DataModel;
using Velvotra.Common.WPF.AttachedDocuments.Factory;
using Velvotra.Common.WPF.AttachedDocuments.Partition;
using Velvotra.Common.WPF.AttachedDocuments.ViewModel;
using Velvotra.Common.WPF.Customer;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Config;
using Velvotra.Cryptography.Exceptions;
using Velvotra.Cryptography.Providers;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Interfaces;
using Velvotra.Security;

namespace Velvotra.Client.Operator.WPF.CheckList
{
    public partial class UC_CheckList : Velvotra.Common.WPF.Tools.InternalControls.CustomUserControl, ITools
    {
        #region Свойства и конструктор

        /// <summary>
        /// Column that holds the checklist id. It is the key of every id-to-name map built from the
        /// selection, and the id passed when opening the edit, access and change-history windows.
        /// </summary>
        private static string _checkListIdName = "CheckList_Id";
        /// <summary>
        /// Column that CheckListName reads for its fallback label. It names the same column as
        /// _checkListIdName, so a list without a registry number is shown by its id in angle
        /// brackets.
        /// </summary>
        private static string _checkListInternalNumberName = "CheckList_Id";
        /// <summary>
        /// Created empty in the constructor, so the Count check in StatusesList never meets null.
        /// </summary>
        private List<MyItems> _statusesList;  // Список статусов проверочного листа
        /// <summary>
        /// One worker instance serves delete, status change, check and sign. Each action passes
        /// UseBackgroundWorker a do-work callback and a completion callback, and reads the result
        /// from args.Result.
        /// </summary>
        private readonly MyBackgroundWorker _backgroundWorker;

        /// <summary>
        /// Report catalog mapping that SignCheckList renders and signs once for each checklist.
        /// </summary>
        private static string _signedReportForCheckList = "CheckListSign";
        /// <summary>
        /// Report catalog mapping used only by btnPreview_Click for the unsigned preview.
        /// </summary>
        private static string _reportForCheckList = "CheckList";

        /// <summary>
        /// These overrides give the base class the grid, drop target, dock manager, bar manager,
        /// page counter, panels and toolbar from this control's XAML. They return XAML fields, so
        /// they are null until InitializeComponent has run.
        /// </summary>
        public override GridControl dgMain
        {
            get { return dgCheckList; }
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
        /// Name of the data provider method that the base class uses for loading the registry rows.
        /// </summary>
        protected override string InternalDataProviderMethodName
        {
            get { return "GetCheckLists"; }
        }

        protected override string synchronizeColumnsParametrName
        {
            get { return "ClientOperator_CheckList"; }
        }

        /// <summary>
        /// Root_Id is the unique row key for the base class. The documents and commission windows
        /// also read it through UniqueColumnName, and history and binding read the same column by
        /// its literal name.
        /// </summary>
        protected override string UniqueColumnName
        {
            get { return "Root_Id"; }
        }

        /// <summary>
        /// Returns the provider declared as the GridData resource. The as cast gives null if that
        /// resource is missing or has another type.
        /// </summary>
        public override AsyncObjectDataProvider InternalDataProvider
        {
            get { return Resources["GridData"] as AsyncObjectDataProvider; }
        }

        /// <summary>
        /// Событие - клик по ячейке 'Строка плана закупок'
        /// </summary>
        public event EventHandler CheckListPlanCellClick;

        /// <summary>
        /// Raises CheckListPlanCellClick with the filter built in AddMainFilter, and always returns
        /// true. The bool return lets this method match the Func&lt;object, CellClickEventArgs,
        /// bool&gt; that AddMainFilter takes.
        /// </summary>
        protected virtual bool OnCheckListPlanCellClick(object sender, CellClickEventArgs e)
        {
            if (CheckListPlanCellClick != null)
                CheckListPlanCellClick(sender, e);
            return true;
        }

        /// <summary>
        /// Событие - клик по ячейке 'Конкурс'
        /// </summary>
        public event EventHandler CheckListCompetitionCellClick;

        /// <summary>
        /// Same pattern as the plan raiser, for the competition link column.
        /// </summary>
        protected virtual bool OnCheckListCompetitionCellClick(object sender, CellClickEventArgs e)
        {
            if (CheckListCompetitionCellClick != null)
                CheckListCompetitionCellClick(sender, e);
            return true;
        }

        /// <summary>
        /// Событие - клик по ячейке 'Заказы'
        /// </summary>
        public event EventHandler CheckListOrderCellClick;

        /// <summary>
        /// Same pattern as the plan raiser, for the order link column.
        /// </summary>
        protected virtual bool OnCheckListOrderCellClick(object sender, CellClickEventArgs e)
        {
            if (CheckListOrderCellClick != null)
                CheckListOrderCellClick(sender, e);
            return true;
        }

        /// <summary>
        /// Событие - клик по ячейке 'Строка плана закупок ФЗ-223'
        /// </summary>
        public event EventHandler CheckListPurchasePlanCellClick;

        /// <summary>
        /// Same pattern as the plan raiser, for the purchase plan link column.
        /// </summary>
        protected virtual bool OnCheckListPurchasePlanCellClick(object sender, CellClickEventArgs e)
        {
            if (CheckListPurchasePlanCellClick != null)
                CheckListPurchasePlanCellClick(sender, e);
            return true;
        }

        /// <summary>
        /// Статусы проверочных листов
        /// </summary>
        public IEnumerable<MyItems> StatusesList
        {
            get
            {
                // The list is built only while it is empty, and after that it is reused. If
                // AdditionalData has no CheckList_Status table, the empty list is returned and the
                // build is tried again on the next read.
                if (_statusesList.Count == 0)
                {
                    // AdditionalData.Data is read as a DataSet. The null-conditional chain gives
                    // null for a missing dataset, table or row collection, and the build is then
                    // skipped.
                    var statuses = AdditionalData.Data as DataSet;
                    if (statuses?.Tables["CheckList_Status"]?.Rows != null)
                    {
                        // The CommentToChangeStatus column is optional. When it is absent, every
                        // status gets BoolValue false, and ChangeStatus then asks for no reason on
                        // any transition.
                        bool commentToChangeStatus = statuses.Tables["CheckList_Status"].Columns.Contains("CommentToChangeStatus");
                        // Rows marked deleted in the DataSet are skipped, and so is the DELETED
                        // status itself. The status dialog therefore never offers deletion;
                        // btnDelete_Click sends DELETED directly.
                        var notDeleted = statuses.Tables["CheckList_Status"].Rows.Cast<DataRow>().Where(dr =>
                                dr.RowState != DataRowState.Deleted &&
                                !dr["CheckList_Status"].ToString().ToUpper().Equals("DELETED"));

                        // Name is the upper-cased status code used in permission keys and server
                        // calls, and Value is the display text. BoolValue is true only when the
                        // column exists, the cell is not null and it converts to true.
                        _statusesList =
                            notDeleted.Select(dataRow =>
                                    new MyItems(dataRow["CheckList_Status"].ToString().ToUpper(), dataRow["CheckList_Status_Text"].ToString())
                                    {
                                        BoolValue =
                                            commentToChangeStatus &&
                                            !dataRow.IsNull("CommentToChangeStatus") &&
                                            Convert.ToBoolean(dataRow["CommentToChangeStatus"])
                                    }).ToList();
                    }
                }

                return _statusesList;
            }
        }

        /// <summary>
        /// Доступность открытия окна 'Доступ к редактированию проверочного листа'
        /// </summary>
        public bool EditingAccessIsEnabled
        {
            get
            {
                // The null-conditionals make a missing grid or selection compare as "not one", so
                // the property returns false.
                if (dgCheckList?.SelectedItems?.Count != 1)
                    return false;

                DataRowView drv = GetLastSelectedItem();
                if (drv == null)
                    return false;

                // Editing access is offered only for a single list in status ONREWORK. The status
                // is upper-cased before the comparison, so for example "OnRework" also matches.
                return string.Equals(drv["CheckList_Status"].ToString().ToUpper(), "ONREWORK");
            }
        }

        /// <summary>
        /// Does the same refresh as the lambda that the constructor attaches to
        /// stackPanelDropTarget.ValueUpdated.
        /// </summary>
        private void FilterPanel_ValueUpdated(object s, EventArgs e)
        {
            RefreshAutoFilterRowValues();
        }

        public UC_CheckList()
            : base("CheckList")
        {
            // StatusesList reads _statusesList.Count, so the list is created here before anything
            // can read that property.
            _statusesList = new List<MyItems>();
            _backgroundWorker = new MyBackgroundWorker();

            // The default filter column comes from a client parameter and is set before
            // InitializeComponent runs.
            DEFAULT_FILTER_COLUMN_NAME = Velvotra.Common.Parameters.Instance.GetValue("DefaultFilterColumnCheckList");

            // Must run before the lines below, because dgMain, stackPanelDropTarget and the panels
            // return fields that XAML creates here.
            InitializeComponent();

            // Tells bindings that FilterDictionary may have a new value now that the components
            // exist.
            OnPropertyChanged("FilterDictionary");

            // Hooks the DevExpress layout serialization events for the grid's collection items.
            // One handler decides which items are saved, and the other recreates items when a
            // saved layout is restored.
            dgMain.AddHandler(DevExpress.Xpf.Core.Serialization.DXSerializer.ShouldSerializeCollectionItemEvent,
                              new DevExpress.Xpf.Core.Serialization.XtraShouldSerializeCollectionItemEventHandler(ShouldSerializeCollectionItemDelegate));
            dgMain.AddHandler(DevExpress.Xpf.Core.Serialization.DXSerializer.CreateCollectionItemEvent,
                              new DevExpress.Xpf.Core.Serialization.XtraCreateCollectionItemEventHandler(CreatecollectionItemDelegate));

            //Наследники вызывают при получении события стека панели свойств
            stackPanelDropTarget.ValueUpdated += new EventHandler((s, e) => RefreshAutoFilterRowValues());

            //проставим хелпы панелям компонента
            VelvotraHelpProvider.AddHelpProvider(lpFilters, "DevExPanelFilter");
            VelvotraHelpProvider.AddHelpProvider(lpControlInspector, "DevExPanelConfig");
            VelvotraHelpProvider.AddHelpProvider(dpWorkArea, "ReestrCommon");
            VelvotraHelpProvider.AddHelpProvider(dgCheckList, "ReestrSearch");
        }
        #region Настройка грида / Инит

        /// <summary>
        /// For the CheckList_Id summary item, the total is the data row count from
        /// GridDataRowCount, formatted as text. Every other custom summary gets an empty string, so
        /// only that column footer shows a value.
        /// </summary>
        void dgMain_CustomSummary(object sender, CustomSummaryEventArgs e)
        {
            if ((e.Item as GridSummaryItem)?.FieldName == "CheckList_Id")
                e.TotalValue = string.Format("{0}", GridDataRowCount());
            else
                e.TotalValue = string.Empty; 
        }

        /// <summary>
        /// FiltersItems lists column names to show as filter items in the drop target. Names with
        /// no matching grid column are skipped rather than failing.
        /// </summary>
        protected override void LoadGridParamsAdditionalActions()
        {
            //Наследники добавляют DropTarget 
            if (FiltersItems != null)
                foreach (string fieldName in FiltersItems)
                {
                    if (dgMain.Columns[fieldName] != null)
                    {
                        stackPanelDropTarget.AddFilterItem(dgMain.Columns[fieldName]);
                    }
                }

            // Each link column gets its clickable template only when the user has the matching
            // module permission and the column exists. Otherwise it keeps its default template.
            // The templates come from the grid's resources, and a missing key gives null through
            // the as cast.
            if (PermissionSet.LocalPermissions["Planning", "UsePlan"] && dgMain.Columns["PlanPosLink"] != null)
                dgMain.Columns["PlanPosLink"].CellTemplate = dgMain.Resources["PlanCellTemplate"] as DataTemplate;

            if (PermissionSet.LocalPermissions["PurchasePlan", "UsePurchasePlan"] && dgMain.Columns["PurchasePlanPosLink"] != null)
                dgMain.Columns["PurchasePlanPosLink"].CellTemplate = dgMain.Resources["PurchasePlanCellTemplate"] as DataTemplate;

            if (PermissionSet.LocalPermissions["Order", "UseOrdersDirectoryWPF"] && dgMain.Columns["OrderLink"] != null)
                dgMain.Columns["OrderLink"].CellTemplate = dgMain.Resources["OrderCellTemplate"] as DataTemplate;

            if (PermissionSet.LocalPermissions["Competition", "UseCompetitionsDirectoryWPF"] && dgMain.Columns["CompetitionLink"] != null)
                dgMain.Columns["CompetitionLink"].CellTemplate = dgMain.Resources["CompetitionCellTemplate"] as DataTemplate;
        }

        /// <summary>
        /// Filter templates and the column tags below are applied only when column metadata from
        /// the database is present. The tags choose the filter editor: auto-search for the customer
        /// and curator names, and numeric input for the registry number and the id.
        /// </summary>
        protected override void ApplyAutoFilterTemplates()
        {
            if ((ColumnsDataDB != null) && (ColumnsDataDB.Length > 0))
                base.ApplyAutoFilterTemplates();

            if ((ColumnsDataDB != null) && (ColumnsDataDB.Length > 0))
            {
                base.ApplyAutoFilterTemplates();
                if (dgMain.Columns["Cust_Name"] != null)
                    dgMain.Columns["Cust_Name"].Tag = FilterControlType.AutoSearchControl;

                if (dgMain.Columns["Curator_Name"] != null)
                    dgMain.Columns["Curator_Name"].Tag = FilterControlType.AutoSearchControl;

                if (dgMain.Columns["ReestrNumber"] != null)
                    dgMain.Columns["ReestrNumber"].Tag = FilterControlType.NumberControl;

                if (dgMain.Columns["CheckList_Id"] != null)
                    dgMain.Columns["CheckList_Id"].Tag = FilterControlType.NumberControl;

            }

            // Row multi-selection is set whether or not column data exist, because delete, status
            // change, sign and signature removal act on every selected row.
            dgMain.SelectionMode = DevExpress.Xpf.Grid.MultiSelectMode.Row;
        }
        #endregion
        /// <summary>
        /// Настройка видимости кнопок по правам пользователя
        /// </summary>
        protected override void ApplyColumnsPremissionsScheme()
        {
            // Each button's visibility follows one local permission. Copy shares the Add
            // permission, and both sign and remove-sign follow SignCheckList. Sign, signature
            // removal, commission and binding check their permission again when clicked.
            btnAdd.SetVisible(Velvotra.Security.PermissionSet.LocalPermissions["CheckList", "Add"]);
            btnCopy.SetVisible(Velvotra.Security.PermissionSet.LocalPermissions["CheckList", "Add"]);
            btnEdit.SetVisible(Velvotra.Security.PermissionSet.LocalPermissions["CheckList", "Edit"]);
            btnChangeStatus.SetVisible(Velvotra.Security.PermissionSet.LocalPermissions["CheckList", "ChangeStatus"]);
            btnDeletePos.SetVisible(Velvotra.Security.PermissionSet.LocalPermissions["CheckList", "Delete"]);
            btnHistory.SetVisible(Velvotra.Security.PermissionSet.LocalPermissions["CheckList", "ViewHistory"]);
            btnChangeHistory.SetVisible(Velvotra.Security.PermissionSet.LocalPermissions["CheckList", "ViewChangeHistory"]);
            btnChangeList.SetVisible(Velvotra.Security.PermissionSet.LocalPermissions["CheckList", "AllowEditCheckListChanges"]);
            btnBindCheckListAndPlanPos.SetVisible(Velvotra.Security.PermissionSet.LocalPermissions["CheckList", "BindCheckList"]);
            btnSign.SetVisible(Velvotra.Security.PermissionSet.LocalPermissions["CheckList", "SignCheckList"]);
            btnDeleteSign.SetVisible(Velvotra.Security.PermissionSet.LocalPermissions["CheckList", "SignCheckList"]);
            btnDeleteAllSign.SetVisible(Velvotra.Security.PermissionSet.LocalPermissions["CheckList", "DeleteAllSignCheckList"]);
            btnPreview.SetVisible(Velvotra.Security.PermissionSet.LocalPermissions["CheckList", "ViewReportButton"]);
            btnComission.SetVisible(Velvotra.Security.PermissionSet.LocalPermissions["CheckList", "EditComission"]);
        }

        /// <summary>
        /// Получение значений, при создании элемента фильтрации
        /// </summary>
        protected override void SetFilterItemDataFromCellValue(FilterData filterData)
        {
            // When a filter item is made from the focused cell, text columns are mapped to their
            // id columns so the filter matches by key. For example, a cell in Cust_Name stores the
            // focused row's Cust_Id. Field names are compared in lower case, and any other column
            // leaves filterData unchanged.
            if (!string.IsNullOrEmpty(dgMain.CurrentColumn.FieldName))
                switch (dgMain.CurrentColumn.FieldName.ToLower())
                {
                    case "checklist_status_text":
                        {
                            filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("CheckList_Status").ToString();
                            break;
                        }
                    case "cust_name":
                        {
                            filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("Cust_Id").ToString();
                            break;
                        }
                    case "curator_name":
                        {
                            filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("Curator_Id").ToString();
                            break;
                        }
                }
        }
        #endregion

        #region События

        #region Click
        /// <summary>
        /// Событие для кнопки 'Строка плана закупок' (привязка к строке плана закупок)
        /// </summary>
        private void PlanCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Each link cell handler passes its own raiser, so one filter-building routine serves
            // all four link columns.
            AddMainFilter(sender, OnCheckListPlanCellClick);
        }

        /// <summary>
        /// Событие для кнопки 'Строка плана закупок ФЗ-223' (привязка к строке плана закупок)
        /// </summary>
        private void PurchasePlanCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            AddMainFilter(sender, OnCheckListPurchasePlanCellClick);
        }

        /// <summary>
        /// Событие для кнопки 'Заказы/Договора'
        /// </summary>
        private void OrderCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            AddMainFilter(sender, OnCheckListOrderCellClick);
        }

        /// <summary>
        /// Событие для кнопки 'Конкурсы/Аукционы'
        /// </summary>
        private void CompetitionCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            AddMainFilter(sender, OnCheckListCompetitionCellClick);
        }

        /// <summary>
        /// Acts only when the click came from a Label. It builds the filter from the grid's
        /// selected row, not from the label's own data. The filter has the field checklist_id and
        /// the row's id as text, and it is handed to the chosen raiser with this control as Source.
        /// </summary>
        private void AddMainFilter(object sender, Func<object, CellClickEventArgs, bool> onCellClick)
        {
            if (sender is Label)
            {
                DataRowView drv = dgMain.SelectedItem as DataRowView;
                if (drv != null)
                {
                    var filter =  new FilterData(null, null, null) { TextValue = drv["CheckList_Id"].ToString(), FieldName = "checklist_id" };
                    onCellClick(this, new CellClickEventArgs { Source = this, FilterData = filter });
                }
            }
        }

        /// <summary>
        /// Номер проверочного листа для сообщений (реестровый номер или внутренний идентификатор)
        /// </summary>
        private static string CheckListName(DataRowView dataRowView)
        {
            // The as cast gives null for DBNull or a non-string value, and both fall back to the
            // id. Example: an empty ReestrNumber with CheckList_Id 42 gives "<42>", while a filled
            // registry number is returned unchanged.
            string reestrNumber = dataRowView["ReestrNumber"] as string;
            if (string.IsNullOrEmpty(reestrNumber))
                return string.Format("<{0}>", Convert.ToInt32(dataRowView[_checkListInternalNumberName]));

            return reestrNumber;
        }

        #region каталоги
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // A null id opens the editor for a new list. The grid reloads whatever the dialog
            // outcome.
            var frmCheckListEdit = new CheckLists.Wnd_CheckListEdit(null, false) { OwnerAny = this, };
            frmCheckListEdit.ShowDialog();

            RefreshData();
        }
        
        private void miEditCellValue_Click(object sender, RoutedEventArgs e)
        {
            EditObject();
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            EditObject();
        }

        private void EditObject()
        {
            //получим текущую выбранную строку таблицы
            DataRowView drv = GetLastSelectedItem();

            if (drv != null)
            {
                try
                {
                    // Opens the editor on the selected list's id, and the grid reloads only when
                    // the window reports UpdateAfterClose. Any exception while creating or showing
                    // the editor is caught and ignored, and the grid is left as it was.
                    var frmCheckListEdit = new CheckLists.Wnd_CheckListEdit(Convert.ToInt32(drv[_checkListIdName]),
                        false) {OwnerAny = this,};
                    frmCheckListEdit.ShowDialog();

                    if (frmCheckListEdit.UpdateAfterClose)
                    {
                        RefreshData();
                    }
                }
                catch { }
            }
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            List<DataRowView> drvNames = dgMain.SelectedItems?.Cast<DataRowView>().ToList();
            if (drvNames?.Count > 0)
            {
                // Each row needs the CheckListOn permission keyed as status plus "-DELETED", for
                // example "ONREWORK-DELETED". The first row without it stops the whole deletion
                // before any prompt, and the message names that row's status text.
                var curStatus = drvNames.FirstOrDefault(t => !PermissionSet.LocalPermissions["CheckListOn", t["CheckList_Status"].ToString().ToUpper() + "-DELETED"]);

                if (curStatus != null)
                {
                    DXMessageBox.Show(this,
                        string.Format("Нельзя удалить проверочный лист в статусе '{0}'.",
                                      curStatus["CheckList_Status_Text"]),
                        "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                // The default result is No, so the confirmation does not delete unless the user
                // picks Yes.
                if (DXMessageBox.Show(this,
                                      string.Format(
                                          "Вы действительно хотите удалить проверочные листы в количестве: {0}",
                                          drvNames.Count), "Удаление",
                                      MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) ==
                    MessageBoxResult.Yes)
                {

                    // Raised before the map is built and the worker starts; it is cleared in the
                    // completion callback.
                    IsMainDataLoading = true;
                    // Keyed by id, so duplicate ids keep one entry with the last name written.
                    var names = new Dictionary<int, string>();
                    foreach (var drv in drvNames)
                        names[Convert.ToInt32(drv[_checkListIdName])] = CheckListName(drv);

                    _backgroundWorker.UseBackgroundWorker(
                        (o, args) =>
                        {
                            try
                            {
                                // Runs the server checks for the DELETED transition of every list
                                // inside the worker. Any exception becomes one generic error, so
                                // the completion callback still runs.
                                args.Result = CheckCheckList(names, "DELETED", true);
                            }
                            catch
                            {
                                args.Result = new List<ErrorMessage>
                                {
                                    new ErrorMessage("Ошибка при проверке проверочного листа.", MessageType.Error)
                                };
                            }
                        },
                        (o, args) =>
                        {
                            // ShowCheckResultsAndAsk shows the check messages and returns whether
                            // to go on. The delete itself is sent afterwards, as a status change
                            // to DELETED with an empty comment for every id.
                            if (GeneralMethods.ShowCheckResultsAndAsk(this, args.Result as List<ErrorMessage>, "", "", "", false))
                            {
                                var hasChanges =
                                    ServerProxyCommon.Instance.ChangeCheckListStatus(
                                        names.ToDictionary(name => name.Key, name => string.Empty),
                                        "DELETED");
                                // Any result other than true is reported as a failed deletion, and
                                // the grid is not reloaded.
                                if (hasChanges == true)
                                {
                                    RefreshData();
                                }
                                else
                                {
                                    DXMessageBox.Show(this, "Не удалось удалить проверочные листы.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                                }
                            }
                            // The loading flag is cleared whether the user confirmed, declined or
                            // the change failed. If the worker threw, Result holds one error and
                            // the check helper blocks the deletion.
                            IsMainDataLoading = false;
                        });
                }
            }
        }

        private void btnHistory_Click(object sender, RoutedEventArgs e)
        {
            DataRowView drv = GetLastSelectedItem();
            if (drv != null)
            {
                // History is requested by Root_Id, not CheckList_Id. Nothing is shown when the
                // server returns null.
                var webJournalHistory = ServerProxyCommon.Instance.GetWebDocJournalRootData("CheckList", Convert.ToInt32(drv["Root_Id"]));
                string checkListNumber = CheckListName(drv);
                
                if (webJournalHistory != null)
                {
                    new Wnd_History(webJournalHistory)
                    {
                        // The title uses CheckListName, so a list without a registry number
                        // appears as its id in angle brackets.
                        Title = "История проверочного листа №" + checkListNumber,
                        ShowData = true,
                        OwnerAny = this,
                    }.ShowDialog();
                }
            }
        }
        #endregion

        #region Статусы

        private void miChangeStatusCellValue_Click(object sender, RoutedEventArgs e)
        {
            ChangeStatus();
        }

        private void btnChangeStatus_Click(object sender, RoutedEventArgs e)
        {
            ChangeStatus();
        }
        
        /// <summary>
        /// Смена статуса (для всех выделенных в гриде объектов)
        /// </summary>
        private void ChangeStatus()
        {
            var drvNames = dgMain.SelectedItems?.Cast<DataRowView>().ToList();
            if (drvNames?.Count > 0)
            {
                // The first selected row's status is the source for every allowed transition.
                string curStatus = drvNames[0]["CheckList_Status"].ToString().ToUpper();
                // A target is offered only if the CheckListOn permission grants "current-target".
                // For example, a move from ONREWORK to a status X uses the key "ONREWORK-X". The
                // dictionary maps status code to display text for the dialog.
                var dataStatus = StatusesList.Where(odj => PermissionSet.LocalPermissions["CheckListOn", curStatus + "-" + odj.Name]).ToDictionary(odj => odj.Name, odj => odj.Value);

                if (drvNames.Count > 1)
                {
                    // With several rows, all must share the first row's status, because the
                    // allowed targets were worked out for that one status only.
                    if (drvNames.Any(t => String.CompareOrdinal(t["CheckList_Status"].ToString().ToUpper(), curStatus) != 0))
                    {
                        DXMessageBox.Show(string.Format("Невозможно сменить статусы у {0} листов, так как они имеют различные значения", drvNames.Count), "Предупреждение", MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }

                    if (DXMessageBox.Show(string.Format("Вы уверены что хотите изменить статус у {0} листов одновременно?", drvNames.Count), "Внимание", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                    {
                        return;
                    }
                }

                // An empty target map means the user has no permitted transition from the current
                // status.
                if (!dataStatus.Any())
                {
                    DXMessageBox.Show(this, "У вас недостаточно прав на смену статуса.", "Недостаточно прав", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                Wnd_ChangeStatusCommon wnd = new Wnd_ChangeStatusCommon(dataStatus)
                {
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Title = "Смена статуса проверочного листа",
                };

                // A cancelled dialog gives an empty key, which matches no status, so newStatus is
                // null and nothing further happens.
                bool status = wnd.ShowDialog() == true;
                var statusKey = status ? wnd.SelectedStatusId : string.Empty;
                // The chosen code is matched against StatusesList ignoring case, which gives back
                // the full item including its BoolValue.
                var newStatus = StatusesList.FirstOrDefault(p => p.Name.Equals(statusKey, StringComparison.CurrentCultureIgnoreCase));

                if (!string.IsNullOrEmpty(newStatus?.Name))
                {
                    // Raised only once a target is known; every path through the completion
                    // callback clears it again.
                    IsMainDataLoading = true;

                    var names = new Dictionary<int, string>();
                    foreach (var drv in drvNames)
                        names[Convert.ToInt32(drv[_checkListIdName])] = CheckListName(drv);

                    _backgroundWorker.UseBackgroundWorker(
                        (o, args) =>
                        {
                            try
                            {
                                // Checks each list against the chosen target status in the worker
                                // before anything is changed.
                                args.Result = CheckCheckList(names, newStatus.Name, true);
                            }
                            catch
                            {
                                args.Result = new List<ErrorMessage>
                                {
                                    new ErrorMessage("Ошибка при проверке проверочного листа.", MessageType.Error)
                                };
                            }
                        },
                        (o, args) =>
                        {
                            if (GeneralMethods.ShowCheckResultsAndAsk(this, args.Result as List<ErrorMessage>,
                                    "Смена статуса невозможна, так как проверочные листы заполнены с ошибками.",
                                    "Некоторые данные внесены некорректно, продолжить?", "", false))
                            {
                                // Reasons are collected only after the checks pass and the user
                                // agrees to go on. For a status with BoolValue true, every
                                // returned entry must carry a reason; otherwise the change stops
                                // and the loading flag is cleared before the return.
                                Dictionary<int, string> poses = GetCheckListsWithComments(newStatus, names);
                                if (newStatus.BoolValue == true)
                                {
                                    // A reason that is null, or empty after the Trim in
                                    // GetCheckListsWithComments, counts as missing.
                                    if (poses.Any(p => string.IsNullOrEmpty(p.Value)))
                                    {
                                        DXMessageBox.Show(this, "Не заполнена причина отклонения!", "Внимание",
                                            MessageBoxButton.OK, MessageBoxImage.Error);
                                        IsMainDataLoading = false;
                                        return;
                                    }
                                }
                                // Sends the id-to-reason map together with the target status code.
                                var hasChanges = ServerProxyCommon.Instance.ChangeCheckListStatus(poses, newStatus.Name);
                                if (hasChanges == true)
                                {
                                    RefreshData();
                                }
                                else
                                {
                                    DXMessageBox.Show(this, "Не удалось сменить статус.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                                }
                            }
                            IsMainDataLoading = false;
                        });
                }
            }
        }

        /// <summary>
        /// Builds the id-to-reason map sent with a status change. For a status without BoolValue,
        /// every id maps to an empty string. For a status that needs a reason and more than one
        /// list, the user may enter one reason for all: a single form gets the names joined by ";
        /// ", such as "A-1; &lt;42&gt;", and its trimmed comment is stored under every id. Ids
        /// whose form is not closed with OK get no entry.
        /// </summary>
        private Dictionary<int, string> GetCheckListsWithComments(MyItems newStatus, Dictionary<int, string> poses)
        {
            var changesData = new Dictionary<int, string>();
            if (newStatus.BoolValue == true)
            {
                if (poses.Count > 1 &&
                        DXMessageBox.Show(this, "Внести одну причину отклонения для всех листов?", "Внимание",
                            MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    var rejectForm = new Velvotra.Common.Order.RejectOrderForm(string.Empty, string.Join("; ", poses.Values), true);
                    if (rejectForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        foreach (KeyValuePair<int, string> pos in poses)
                        {
                            changesData.Add(pos.Key, rejectForm.Comment?.Trim());
                        }
                    }
                }
                else if (newStatus.BoolValue == true)
                {
                    foreach (KeyValuePair<int, string> pos in poses)
                    {
                        var rejectForm = new Velvotra.Common.Order.RejectOrderForm(string.Empty, pos.Value, true);
                        if (rejectForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            changesData.Add(pos.Key, rejectForm.Comment?.Trim());
                        }
                    }
                }
            }
            else
            {
                foreach (KeyValuePair<int, string> pos in poses)
                {
                    changesData.Add(pos.Key, string.Empty);
                }
            }
            return changesData;
        }

        /// <summary>
        /// Calls the server check once per id, in the map's order, and joins all returned messages.
        /// An empty map gives an empty list. An exception from any call propagates, which is why
        /// the callers wrap this in try/catch.
        /// </summary>
        public static List<ErrorMessage> CheckCheckList(Dictionary<int, string> poses, string newStatus, bool changeStatus = true)
        {
            var errorMessages = new List<ErrorMessage>();
            foreach (var pos in poses)
            {
                var checkRes = ServerProxyCommon.Instance.CheckCheckList(
                    pos.Key, newStatus, changeStatus);
                errorMessages.AddRange(checkRes);
            }
            return errorMessages;
        }
        #endregion

        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            DataRowView drv = GetLastSelectedItem();
            if (drv != null)
            {
                // The flag stays raised around the confirmation and the synchronous copy call, and
                // is cleared before the editor opens.
                IsMainDataLoading = true;
                int? newCheckList = null;
                if (DXMessageBox.Show(this, "Скопировать проверочный лист?", "Внимание", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
                {
                    // Copies with the flag false; btnChangeList_Click passes true for its copy.
                    newCheckList = ServerProxyCommon.Instance.CopyCheckList(Convert.ToInt32(drv[_checkListIdName]), false);
                }
                IsMainDataLoading = false;

                // The editor opens on the new list only when the server returned an id. Declining
                // the prompt leaves newCheckList null, and nothing more happens.
                if (newCheckList.HasValue)
                {
                    var frmCheckListEdit = new Wnd_CheckListEdit(newCheckList.Value, false) { OwnerAny = this, };
                    frmCheckListEdit.ShowDialog();
                    RefreshData();
                }
            }
        }
        
        #region Менеджмент закупок / плана закупок

        private void btnPreview_Click(object sender, RoutedEventArgs e)
        {
            DataRowView drvSelected = dgMain.SelectedItem as DataRowView;
            if (drvSelected != null)
            {
                // The report is found by catalog mapping. A null result is reported as a missing
                // report or missing rights.
                var report = ClientReport.List.GetReportByMappingCatalog(_reportForCheckList);
                if (report != null)
                {
                    // Sets the report's CheckList_Id parameter from the selected row. The using
                    // block disposes the form once its dialog closes.
                    report.Parameters["CheckList_Id"].Value = Convert.ToInt32(drvSelected[_checkListIdName]);
                    using (var reportForm = new UniversalReportForm(report))
                    {
                        reportForm.ShowDialog();
                    }
                }
                else
                {
                    DXMessageBox.Show("Отчет не найден или у вас недостаточно прав для его выполнения.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }
        
        private void btnSign_Click(object sender, RoutedEventArgs e)
        {
            // The permission is checked again here even though the button is hidden without it.
            if (!PermissionSet.LocalPermissions["CheckList", "SignCheckList"])
            {
                DXMessageBox.Show(this, "Недостаточно прав", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            var drvNames = dgMain.SelectedItems.Cast<DataRowView>().ToList();
            if (drvNames.Count > 0)
            {
                // The prompt text differs for one list and for several; the plural form warns that
                // signing may take time.
                if (DXMessageBox.Show(this, drvNames.Count > 1 ? string.Format("Вы действительно хотите подписать проверочные листы в количестве: {0}?  Это может занять некоторое время.", drvNames.Count) : "Вы действительно хотите подписать проверочный лист?", "Подпись план. закупки", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    var names = new Dictionary<int, string>();
                    foreach (var drv in drvNames)
                        names[Convert.ToInt32(drv[_checkListIdName])] = CheckListName(drv);

                    Sign(names);
                }
            } 
        }

        private void Sign(Dictionary<int,string> names)
        {
            // The container is chosen on the UI thread before the worker starts. Null means the
            // user cancelled, and nothing starts.
            string containerName = CryptoProProvider.ShowSelectContainerDialog();

            if (containerName != null)
            {
                IsMainDataLoading = true;

                _backgroundWorker.UseBackgroundWorker(
                    (o, args) =>
                    {
                        try
                        {
                            // Passes this control as owner, so SignCheckList can prompt through
                            // its Dispatcher while it runs inside the worker.
                            var errorMessages = SignCheckList(containerName, names, this);
                            args.Result = errorMessages;
                        }
                        catch (CryptoAPIException ex)
                        {
                            // CryptoAPI failures keep their message text; any other exception
                            // becomes one generic error.
                            args.Result = new List<ErrorMessage>
                            {
                                new ErrorMessage("Ошибка при подписании проверочного листа :" + (ex.Message ?? string.Empty), MessageType.Error)
                            };
                        }
                        catch
                        {
                            args.Result = new List<ErrorMessage>
                            {
                                new ErrorMessage("Ошибка при подписании строки плана закупок", MessageType.Error)
                            };
                        }
                    },
                    (o, args) =>
                    {
                        GeneralMethods.ShowCheckResults(this, args.Result as List<ErrorMessage>, "Отчёт", null, null);
                        IsMainDataLoading = false;
                        var errorMessages = args.Result as List<ErrorMessage>;
                        // Reloads when at least one message is not an error; for example, one list
                        // signed and one failed still reloads. If the user stops at the prompt in
                        // SignCheckList, the list is empty and nothing reloads.
                        if (errorMessages != null && errorMessages.Any(p => p.Type != MessageType.Error))
                        {
                            RefreshData();
                        }
                    });
            }
        }

        /// <summary>
        /// Signs each list with the certificate from the chosen container. First the server checks
        /// the certificate's validity dates. Then it checks that this certificate may sign these
        /// ids, and the content checks run. Any message leads to a prompt, and only if the user
        /// goes on is each list's report rendered and signed. The returned list holds one result
        /// per list attempted; the earlier check messages are not part of it.
        /// </summary>
        public static List<ErrorMessage> SignCheckList(string containerName, Dictionary<int, string> posIds, FrameworkElement owner)
        {
            var errorMessages = new List<ErrorMessage>();
            using (var cryptoProProvider = new CryptoProProvider(containerName, false))
            {
                // NotBefore and NotAfter are sent to the server. A false answer returns one error,
                // and no list is signed.
                if (!ServerProxyCommon.Instance.SatisfyCertificateTimeAction(
                        cryptoProProvider.GetProviderCertificate().NotBefore,
                        cryptoProProvider.GetProviderCertificate().NotAfter))
                {
                    errorMessages.Add(new ErrorMessage("Время действия сертификата уже кончилось, или ещё не наступило.", MessageType.Error));
                    return errorMessages;
                }

                bool readyResult = true;
                // Starts the message list with the server's answer on whether this certificate may
                // sign these ids. The content checks are appended to it.
                var mes = ServerProxyCommon.Instance.CheckIfUserCanSignCheckList(posIds.Keys.ToArray(),
                    cryptoProProvider.GetProviderCertificate().RawData);
                
                // Сделал, так как в методе происходит вызов серверного метода
                mes.AddRange(CheckCheckList(posIds, string.Empty, true));

                if (mes.Count > 0)
                    readyResult = owner.Dispatcher.Invoke(() => GeneralMethods.ShowCheckResultsAndAsk(owner, mes, "Не удалось подписать проверочные листы, так как один или несколько заполнены с ошибками", "", "", false));

                if (readyResult)
                {
                    foreach (KeyValuePair<int, string> pair in posIds)
                    {
                        // The report is looked up again for every list. Parameters[0] is set to
                        // the id, so the report's first parameter must be the checklist id.
                        Report report = ClientReport.List.GetReportByMappingCatalog(_signedReportForCheckList);
                        if (report != null)
                        {
                            var clientReport = new ClientReport(report);
                            clientReport.Parameters[0].Value = pair.Key;
                            // The report is rendered as MHTML. Those exact bytes get a detached
                            // signature and are sent to the server with the certificate data, so
                            // the stored body matches its signature.
                            var reportBody = clientReport.Render("MHTML");
                            if (reportBody != null)
                            {
                                var signBody = CryptoProProvider.CreateDetachedMessageSignature(reportBody.ReportBody,
                                    cryptoProProvider.GetProviderCertificate());
                                if (ServerProxyCommon.Instance.AddCheckListSign(pair.Key, cryptoProProvider.GetProviderCertificate().RawData, reportBody.ReportBody, signBody))
                                {
                                    // A success adds an information message, naming the list when
                                    // its display name is not empty.
                                    errorMessages.Add(new ErrorMessage(string.IsNullOrEmpty(pair.Value)
                                        ? "Проверочный лист подписан."
                                        : "Проверочный лист №" + pair.Value + " подписан.", MessageType.Information));
                                }
                                else
                                {
                                    errorMessages.Add(new ErrorMessage(string.IsNullOrEmpty(pair.Value)
                                        ? "Подпись проверочного листа завершилась неудачей."
                                        : "Подпись проверочного листа №" + pair.Value + " завершилась неудачей.", MessageType.Error));
                                }
                            }
                            else
                            {
                                // A null render result becomes an error for this list only, and
                                // the loop moves on to the next list.
                                errorMessages.Add(new ErrorMessage("Подпись проверочного листа " + (string.IsNullOrEmpty(pair.Value) ? "" : "№") + pair.Value + " завершилась неудачей. Вероятно, отсутствует отчет (не удалось построить отчёт). Обратитесь, пожалуйста, в техническую поддержку за помощью.", MessageType.Error));
                            }
                        }
                        else
                        {
                            // A missing report mapping also gives an error per list, so with
                            // several lists the same failure is reported once for each.
                            errorMessages.Add(new ErrorMessage(
                                "Подпись проверочного листа №" + pair.Value + " завершилась неудачей. Вероятно, отсутствует отчет (не удалось получить отчёт). Обратитесь, пожалуйста, в техническую поддержку за помощью.", MessageType.Error));
                        }
                    }
                }
            }
            return errorMessages;
        }

        private void btnDeleteSign_Click(object sender, RoutedEventArgs e)
        {
            DeleteSigns(false);
        }

        private void btnDeleteAllSign_Click(object sender, RoutedEventArgs e)
        {
            DeleteSigns(true);
        }

        private void DeleteSigns(bool all)
        {
            // && binds tighter than ||, so this reads as follows: removing a signature needs
            // SignCheckList, and removing all signatures needs DeleteAllSignCheckList.
            if (!all && !PermissionSet.LocalPermissions["CheckList", "SignCheckList"] || all && !PermissionSet.LocalPermissions["CheckList", "DeleteAllSignCheckList"])
            {
                DXMessageBox.Show(this, "Недостаточно прав!", "Снятие подписи", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            List<DataRowView> drvNames = dgMain.SelectedItems.Cast<DataRowView>().ToList();
            if (drvNames.Count <= 0)
                return;

            // Goes on when a single row is selected, when the signCount column is absent, or when
            // any selected row has a non-null, non-zero signCount. For example, three rows that
            // all have signCount 0 are refused with the message below.
            if (drvNames.Count == 1 || !drvNames[0].Row.Table.Columns.Contains("signCount") || drvNames.Any(p => !p.Row.IsNull("signCount") && Convert.ToInt32(p["signCount"]) != 0))
            {
                Wnd_DeleteSignComment commentForm = new Wnd_DeleteSignComment();
                var commentResult = commentForm.ShowDialog() == true
                    ? commentForm.Comment
                    : null;

                // A reason with at least one non-whitespace character is required; otherwise
                // nothing is sent.
                if (!string.IsNullOrEmpty(commentResult) && !string.IsNullOrWhiteSpace(commentResult))
                {
                    var names = new Dictionary<int, string>();
                    foreach (var drv in drvNames)
                        names[Convert.ToInt32(drv[_checkListIdName])] = CheckListName(drv);

                    // The removal runs synchronously on the UI thread, without the worker or the
                    // loading flag. all chooses DeleteAllCheckListSign over DeleteCheckListSign.
                    IList<ErrorMessage> errorMessages =
                            all ? ServerProxyCommon.Instance.DeleteAllCheckListSign(names, commentResult)
                                : ServerProxyCommon.Instance.DeleteCheckListSign(names, commentResult);
                    GeneralMethods.ShowCheckResults(this, errorMessages, "Отчёт", null, null);

                    // Reloads when at least one returned message is not an error.
                    if (errorMessages != null && errorMessages.Any(p => p.Type != MessageType.Error))
                    {
                        RefreshData();
                    }
                }
                else
                {
                    DXMessageBox.Show(this, "Не заполнена причина снятия подписи!", "Снятие подписи", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            else
            {
                DXMessageBox.Show(this, "Ни одна из выбранных строк плана закупок не подписана.", "Снятие подписи",
                                  MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        #endregion

        private void btnDocuments_Click(object sender, RoutedEventArgs e)
        {
            var currentRow = dgMain.SelectedItem as DataRowView;
            if (currentRow != null)
            {
                // The documents belong to the row's Root_Id under the CheckListDoc category. Part
                // size and attempt counts come from client parameters, and the same parameter sets
                // both send and receive attempts.
                AttachedDocumentsEntity entCheckListDocuments =
                    new AttachedDocumentsEntity(null) {OwnerRow_Id = Convert.ToInt32(currentRow[this.UniqueColumnName]), BelongsTo = "CheckListDoc",
                        PartSize = Int32.Parse(Parameters.Instance.GetValue("FilePartLength")),
                        MaxAttemptsSend = Int32.Parse(Parameters.Instance.GetValue("FilePartSendingAttempts")),
                        MaxAttemptsReceive = Int32.Parse(Parameters.Instance.GetValue("FilePartSendingAttempts")),
                    };

                // The control is set up for the entity before the designer window is shown with
                // that same entity.
                AttachedDocumentsFactoryEntity.MakeControl(entCheckListDocuments, ContractSingleton.CheckList);

                // Viewing is always granted. Each further flag is combined through ReturnOrDefault
                // with one local permission. AppendReport reuses the CheckListDocument Append
                // permission, and the three signature flags use CheckListDocumentSign.
                AccessToMethod accessCheckListDocuments = AccessToMethod.ViewThisWindow
                                                          | AccessToMethodHelper.ReturnOrDefault(
                                                                AccessToMethod.Append,
                                                                () =>
                                                                PermissionSet.LocalPermissions["CheckListDocument", "Append"])
                                                          | AccessToMethodHelper.ReturnOrDefault(
                                                                AccessToMethod.Modify,
                                                                () =>
                                                                PermissionSet.LocalPermissions["CheckListDocument", "Modify"])
                                                          | AccessToMethodHelper.ReturnOrDefault(
                                                                AccessToMethod.Delete,
                                                                () =>
                                                                PermissionSet.LocalPermissions["CheckListDocument", "Delete"])
                                                          | AccessToMethodHelper.ReturnOrDefault(
                                                                AccessToMethod.ChangeStatus,
                                                                () =>
                                                                PermissionSet.LocalPermissions["CheckListDocument", "ChangeStatus"])
                                                          | AccessToMethodHelper.ReturnOrDefault(
                                                                AccessToMethod.SetActual,
                                                                () =>
                                                                PermissionSet.LocalPermissions["CheckListDocument", "SetActual"])
                                                          | AccessToMethodHelper.ReturnOrDefault(
                                                                AccessToMethod.ViewComissionSession,
                                                                () =>
                                                                PermissionSet.LocalPermissions["CheckListDocument", "ViewComissionSession"])
                                                          | AccessToMethodHelper.ReturnOrDefault(
                                                                AccessToMethod.AppendReport,
                                                                () =>
                                                                PermissionSet.LocalPermissions["CheckListDocument", "Append"])
                                                          | AccessToMethodHelper.ReturnOrDefault(AccessToMethod.ReviewSign,
                                                                () =>
                                                                PermissionSet.LocalPermissions["CheckListDocumentSign",
                                                                    "Review"])
                                                          | AccessToMethodHelper.ReturnOrDefault(
                                                                AccessToMethod.AttachSign,
                                                                () =>
                                                                PermissionSet.LocalPermissions["CheckListDocumentSign",
                                                                    "Attach"])
                                                          | AccessToMethodHelper.ReturnOrDefault(
                                                                AccessToMethod.DetachSign,
                                                                () =>
                                                                PermissionSet.LocalPermissions["CheckListDocumentSign",
                                                                    "Detach"]);

                AttachedDocumentsFactoryWnd.ShowDesigner(entCheckListDocuments, ContractSingleton.CheckList,
                                                         accessCheckListDocuments);
            }
        }
        #endregion

        #region Проверка / Правка
        
        /// <summary>
        /// Редактирование комиссии проверочного листа
        /// </summary>
        private void btnComission_Click(object sender, RoutedEventArgs e)
        {
            //получим текущую выбранную строку таблицы
            var drv = dgMain.SelectedItem as DataRowView;
            if (drv != null)
            {
                if (!PermissionSet.LocalPermissions["CheckList", "EditComission"])
                {
                    DXMessageBox.Show("Не достаточно прав на редактирование комиссии!", "Редактирование комиссии", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else
                {
                    // With no authorized agency selected, -1 is passed to the commission window.
                    int? autAgenId = GlobalOperatorInfo.SelectedAuthorizedAgency?.Id;
                    if (!autAgenId.HasValue)
                        autAgenId = -1;

                    // The commission window is opened on the row's Root_Id, not on CheckList_Id.
                    var commissionEditorWindow = new Wnd_CheckListCommissionManager(Convert.ToInt32(drv[UniqueColumnName]), autAgenId.Value);
                    commissionEditorWindow.ShowDialog();
                }
            }
        }

        private void btnCheckPos_Click(object sender, RoutedEventArgs e)
        {
            var drvNames = dgMain.SelectedItems?.Cast<DataRowView>().ToList();
            if (drvNames?.Count > 0)
            {
                // Confirmation is asked only when more than one list is selected.
                if (drvNames.Count <= 1 || DXMessageBox.Show( string.Format("Вы уверены что хотите проверить {0} листов закупок? Это может занять некоторое время.", drvNames.Count), "Внимание", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    IsMainDataLoading = false;

                    var names = new Dictionary<int, string>();
                    foreach (var drv in drvNames)
                        names[Convert.ToInt32(drv[_checkListIdName])] = CheckListName(drv);

                    _backgroundWorker.UseBackgroundWorker(
                        (o, args) =>
                        {
                            try
                            {
                                // Runs only the checks, with changeStatus false and an empty
                                // target status. The messages are shown, and nothing is changed or
                                // reloaded.
                                args.Result = CheckCheckList(names, string.Empty, false);
                            }
                            catch
                            {
                                args.Result = new List<ErrorMessage>
                                {
                                    new ErrorMessage("Ошибка при проверке проверочного листа.", MessageType.Error)
                                };
                            }
                        },
                        (o, args) =>
                        {
                            GeneralMethods.ShowCheckResults(this, args.Result as List<ErrorMessage>, "Строка плана закупок заполнена без ошибок", "Отчёт", null);
                            IsMainDataLoading = false;
                        });
                }
            }
        }
        
        #region Права

        /// <summary>
        /// Изменение кнопок управления при смене записи в основном гриде
        /// </summary>
        private void DgCheckList_OnCurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // Re-evaluates EditingAccessIsEnabled so bound controls update. Both the current-item
            // and the selection handlers raise it, because the property depends on the selection
            // count and on the last selected row's status.
            OnPropertyChanged("EditingAccessIsEnabled");
        }

        /// <summary>
        /// Изменение кнопок управления при изменении числа выбранных записей
        /// </summary>
        private void DgCheckList_OnSelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            OnPropertyChanged("EditingAccessIsEnabled");
        }

        private void btnEditingAccess_Click(object sender, RoutedEventArgs e)
        {
            var drv = GetLastSelectedItem();
            if (drv != null)
            {
                try
                {
                    // Any exception while opening the access editor is caught and ignored.
                    var wnd = new Wnd_CheckListAccessEdit(Convert.ToInt32(drv[_checkListIdName]));
                    wnd.ShowDialog();
                }
                catch { }
            }
        }
        #endregion
        
        #region Внесение изменений
        /// <summary>
        /// Внесение изменений в проверочный лист
        /// </summary>
        private void btnChangeList_Click(object sender, RoutedEventArgs e)
        {
            var drv = GetLastSelectedItem();
            if (drv != null)
            {
                // Raised for the whole sequence, including the dialogs, and cleared after the try
                // block even when an exception has been swallowed.
                IsMainDataLoading = true;
                try
                {
                    var checkListId = Convert.ToInt32(drv[_checkListIdName]);

                    // The server pre-check returns one message. Information means a change may be
                    // made, and its text, if any, becomes the confirmation question. Any other
                    // type is shown as an error, and null is reported as a failure.
                    var changesStatus = ServerProxyCommon.Instance.CheckCheckListBeforeChange(checkListId);
                    if (changesStatus != null)
                    {
                        if (changesStatus.Type == MessageType.Information)
                        {
                            // Only a No answer stops here.
                            if (DXMessageBox.Show(this,
                                          string.IsNullOrEmpty(changesStatus.Text)
                                              ? "Вы действительно хотите внести изменения в проверочный лист?"
                                              : changesStatus.Text, "Внесение изменений",
                                          MessageBoxButton.YesNo, MessageBoxImage.Question) !=
                                MessageBoxResult.No)
                            {
                                // Copies with the flag true. A missing id, or an id of zero or
                                // less, counts as failure.
                                var newCheckListId = ServerProxyCommon.Instance.CopyCheckList(checkListId, true);

                                if (newCheckListId.HasValue && newCheckListId.Value > 0)
                                {
                                    var wnd = new Wnd_CheckListEdit(newCheckListId.Value, false)
                                        {OwnerAny = this};
                                    wnd.ShowDialog();
                                    // The grid reloads only when the editor closes with
                                    // DialogResult true.
                                    if (wnd.DialogResult == true)
                                    {
                                        RefreshData();
                                    }
                                }
                                else
                                {
                                    DXMessageBox.Show(this, "Не удалось внести изменения.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                                }
                            }
                        }
                        else
                        {
                            DXMessageBox.Show(this,
                                              string.IsNullOrEmpty(changesStatus.Text)
                                                  ? "Не удалось внести изменения."
                                                  : changesStatus.Text, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                    else
                    {
                        DXMessageBox.Show(this, "Ошибка внесения изменений.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
                catch { }
                IsMainDataLoading = false;
            }
        }

        /// <summary>
        /// История внесения изменений в проверочный лист
        /// </summary>
        private void btnChangeHistory_Click(object sender, RoutedEventArgs e)
        {
            var drv = GetLastSelectedItem();
            if (drv != null)
            {
                var wnd = new Wnd_CheckListChangeHistory(Convert.ToInt32(drv[_checkListIdName]));
                wnd.ShowDialog();

                // The grid reloads only when the history window reports IsChanged.
                if (wnd.IsChanged)
                {
                    RefreshData();
                }
            }
        }
        #endregion
        
        #region Привязка к слою проверочного листа

        /// <summary>
        /// Привязка (или отвязка) строк заказов / договоров / конкурсов / объектов / гражданских дел к слоям проверочного листа
        /// </summary>
        private void btnBindCheckListAndPlanPos_Click(object sender, RoutedEventArgs e)
        {
            if (!PermissionSet.LocalPermissions["CheckList", "BindCheckList"])
            {
                DXMessageBox.Show(this, "Недостаточно прав", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else
            {
                var drv = GetLastSelectedItem();
                if (drv != null)
                {
                    try
                    {
                        // Binding works on Root_Id with the Plan source type. The grid reloads
                        // only when the window closes with DialogResult true, and any exception is
                        // caught and ignored.
                        var id = Convert.ToInt32(drv["Root_Id"]);
                        var wnd = new Wnd_BindListForCheckList(null, id, null,
                            Wnd_BindListForCheckList.SourceType.Plan, true) { OwnerAny = this, };
                        wnd.ShowDialog();

                        if (wnd.DialogResult == true)
                        {
                            RefreshData();
                        }
                    }
                    catch { }
                }
            }
        }
        #endregion
        #endregion
        #endregion
    }
}
