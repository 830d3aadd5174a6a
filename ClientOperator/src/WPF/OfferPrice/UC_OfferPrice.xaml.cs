/*
 * Shows offer prices in a DevExpress grid on top of CustomUserControl, handing the base class its
 * grid, filter panel, docking, toolbar and page-counter parts plus the names it needs to load and
 * store data. The constructor hooks layout serialization on the grid and makes any change in the
 * filter panel refresh the auto-filter row. Toolbar handlers work either on the last selected row
 * (history, status change, view, documents) or on every selected row (create contract or
 * competition), call ServerProxyCommon and then RefreshData. Permissions from
 * PermissionSet.LocalPermissions decide which buttons show and whether the contract and
 * competition columns are removed or given a special cell template. A catalog-type filter control
 * is built once on demand and toggled in and out of the filter panel, keeping FilterDictionary and
 * the panel's field-name list in step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Core.Serialization;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using Velvotra.Common;
using Velvotra.Common.Dogovors;
using Velvotra.Common.WPF.Customer;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Config;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Interfaces;
using Velvotra.Security;
using Application = System.Windows.Application;
using Binding = System.Windows.Data.Binding;
using ComboBox = System.Windows.Controls.ComboBox;
using CustomSummaryEventArgs = DevExpress.Data.CustomSummaryEventArgs;
using DataGrid = DevExpress.Xpf.Grid.GridControl;
using Grid = System.Windows.Controls.Grid;
using Label = System.Windows.Controls.Label;
using MenuItem = System.Windows.Controls.MenuItem;
using MessageBox = System.Windows.Forms.MessageBox;
using UserControl = System.Windows.Controls.UserControl;

namespace Velvotra.Client.Operator.WPF.OfferPrice
{
    public partial class UC_OfferPrice : CustomUserControl, ITools
    {
        /// <summary>
        /// Cache behind StatusesList: an empty list means not loaded yet, so if the status table is
        /// absent the lookup is retried on every read.
        /// </summary>
        private List<MyItems> _statusesList = new List<MyItems>();
        /// <summary>
        /// Built on the first catalog-filter click and reused for every later show and hide.
        /// </summary>
        private CustomFilterControl _catalogTypeFilter;

        /// <summary>
        /// These overrides hand the base class the parts named in the XAML; it works on them
        /// through these properties rather than by name.
        /// </summary>
        public override GridControl dgMain
        {
            get { return dgOfferPrice; }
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
        /// Strings the base class works with; the handlers below also read Offer_Price_Id from
        /// selected rows, so the unique column and the row data must agree on that name.
        /// </summary>
        protected override string InternalDataProviderMethodName
        {
            get { return "GetOfferPrices"; }
        }

        protected override string synchronizeColumnsParametrName
        {
            get { return "ClientOperator_OfferPrice"; }
        }

        protected override string UniqueColumnName
        {
            get { return "Offer_Price_Id"; }
        }

        public override AsyncObjectDataProvider InternalDataProvider
        {
            // The as cast yields null if the GridData resource is missing or has another type.
            get { return this.Resources["GridData"] as AsyncObjectDataProvider; }
        }

        public IEnumerable<MyItems> StatusesList
        {
            get
            {
                // Filled only once some rows are found; each of the three nested checks guards a
                // missing data set, table or row collection.
                if (_statusesList.Count == 0)
                {
                    var statusesDs = this.AdditionalData.Data as DataSet;
                    if (statusesDs != null)
                        if (statusesDs.Tables["OfferPriceStatus"] != null)
                            if (statusesDs.Tables["OfferPriceStatus"].Rows != null)
                            {
                                // Deleted rows are skipped because reading field values from a
                                // deleted DataRow throws.
                                var statusesDrs = from dr in statusesDs.Tables["OfferPriceStatus"].Rows.Cast<DataRow>()
                                                  where dr.RowState != DataRowState.Deleted
                                                  select dr;
                                // Each item takes the status text first and the status code
                                // second, both as strings; a row with text "Draft" and code "1"
                                // becomes MyItems("Draft", "1").
                                _statusesList = (from DataRow dataRow in statusesDrs.Cast<DataRow>()
                                                 select new MyItems(dataRow["Offer_Price_Status_Text"].ToString(), dataRow["Offer_Price_Status"].ToString())).ToList();
                            }
                }
                // Returns an empty list when no status table was found.
                return _statusesList;
            }
        }

        public void FillRegisterParameters()
        {
        }

        #region Handlers

        /// <summary>
        /// "OfferPrice" is passed to the base constructor as this view's key.
        /// </summary>
        public UC_OfferPrice() : base("OfferPrice")
        {
            // Read from Parameters before InitializeComponent, so the value is set by the time the
            // XAML parts are built.
            DEFAULT_FILTER_COLUMN_NAME = Parameters.Instance.GetValue("DefaultFilterColumnOfferPrice");

            InitializeComponent();

            // Raised after InitializeComponent so bindings created by the XAML re-read
            // FilterDictionary.
            OnPropertyChanged("FilterDictionary");

            // Layout saving and restoring of the grid goes through these two base-class delegates
            // for its collection items.
            dgMain.AddHandler(DXSerializer.ShouldSerializeCollectionItemEvent,
                              new XtraShouldSerializeCollectionItemEventHandler(ShouldSerializeCollectionItemDelegate));
            dgMain.AddHandler(DXSerializer.CreateCollectionItemEvent,
                              new XtraCreateCollectionItemEventHandler(CreatecollectionItemDelegate));

            //Реагирует на событие изменения фильтров.
            stackPanelDropTarget.ValueUpdated += (s, e) => RefreshAutoFilterRowValues();

            //Регистрация справочной системы
            VelvotraHelpProvider.AddHelpProvider(lpFilters, "DevExPanelFilter");
            VelvotraHelpProvider.AddHelpProvider(lpControlInspector, "DevExPanelConfig");
            VelvotraHelpProvider.AddHelpProvider(dpWorkArea, "ReestrCommon");
            VelvotraHelpProvider.AddHelpProvider(dgOfferPrice, "ReestrSearch");
        }

        #endregion

        #region Methods

        /// <summary>
        /// The total is not summed from the visible rows: it is read from the TotalSum column of
        /// the first row of the bound DataTable and formatted as currency in the current culture,
        /// e.g. TotalSum 1500 gives "Итого: " followed by the currency text for 1500. Any other
        /// source or an empty table gives the fixed zero text.
        /// </summary>
        private void dgMain_CustomSummary(object sender, CustomSummaryEventArgs e)
        {
            if (dgMain.ItemsSource is System.Data.DataTable && (dgMain.ItemsSource as System.Data.DataTable).Rows.Count > 0)
            {
                e.TotalValue = "Итого: " + string.Format("{0:C}", (dgMain.ItemsSource as System.Data.DataTable).Rows[0]["TotalSum"]);
            }
            else
            {
                e.TotalValue = "Итого: 0р.";
            }
        }

        /// <summary>
         /// Дополнительные действия при загрузки параметров грида.
         /// </summary>
        protected override void LoadGridParamsAdditionalActions()
        {
            //Обновляет элементы StackPanelDropTarget
            if (FiltersItems != null)
                foreach (var s in FiltersItems)
                    if (dgMain.Columns[s] != null)
                        stackPanelDropTarget.AddFilterItem(dgMain.Columns[s]);

            // Columns that survive ApplyColumnsPremissionsScheme get their template from the
            // grid's resources; the as cast leaves the template null if the resource key is
            // missing.
            if (PermissionSet.LocalPermissions["Dogovor", "UseDogovorQualifiers"])
                if (dgMain.Columns["DogovorNumer"] != null)
                    dgMain.Columns["DogovorNumer"].CellTemplate = dgMain.Resources["DogovorCellTemplate"] as DataTemplate;

            if (PermissionSet.LocalPermissions["Competition", "UseCompetitionsDirectoryWPF"])
                if (dgMain.Columns["CompCode"] != null)
                    dgMain.Columns["CompCode"].CellTemplate = dgMain.Resources["CompetitionCellTemplate"] as DataTemplate;
        }

        /// <summary>
        /// Base templates are only applied once column metadata from the database has arrived; the
        /// two columns tagged here get a combo-box filter whose value is taken from an id column in
        /// SetFilterItemDataFromCellValue.
        /// </summary>
        protected override void ApplyAutoFilterTemplates()
        {
            if ((ColumnsDataDB != null) && (ColumnsDataDB.Length > 0))
            {
                base.ApplyAutoFilterTemplates();

                if (dgMain.Columns["Candidate_Name"] != null) dgMain.Columns["Candidate_Name"].Tag = FilterControlType.ComboBox;

                if (dgMain.Columns["CodeOKPD"] != null) dgMain.Columns["CodeOKPD"].Tag = FilterControlType.ComboBox;
            }
            // Row multi-selection is set even without metadata; the create-contract and
            // create-competition handlers depend on SelectedItems holding several rows.
            dgMain.SelectionMode = MultiSelectMode.Row;
        }

        /// <summary>
        /// Runs again on every selection change through ManySelectedCase, so button visibility is
        /// re-applied each time; the column removals only act once, as the lookups return null
        /// after that.
        /// </summary>
        protected override void ApplyColumnsPremissionsScheme()
        {
            btnHistory.SetVisible(PermissionSet.LocalPermissions["OfferPrice", "ViewHistory"]);
            btnCreateDogovor.SetVisible(PermissionSet.LocalPermissions["OfferPrice", "CreateDogovor"]);
            btnCreateCompetition.SetVisible(PermissionSet.LocalPermissions["OfferPrice", "CreateCompetition"]);
            btnDocuments.SetVisible(PermissionSet.LocalPermissions["OfferPrice", "ViewDocuments"]);

            if (!PermissionSet.LocalPermissions["Dogovor", "UseDogovorQualifiers"])
                if (dgMain.Columns["DogovorNumer"] != null)
                    dgMain.Columns.Remove(dgMain.Columns["DogovorNumer"]);

            if (!PermissionSet.LocalPermissions["Competition", "UseCompetitionsDirectoryWPF"])
                if (dgMain.Columns["CompCode"] != null)
                    dgMain.Columns.Remove(dgMain.Columns["CompCode"]);
        }

        /// <summary>
        /// For combo-box filtered columns the filter value comes from a hidden id column of the
        /// focused row, not from the shown text: picking a cell in Offer_Price_Status_Text yields
        /// the row's Offer_Price_Status code. The field name is lower-cased so case does not
        /// matter; other columns leave filterData as it is.
        /// </summary>
        protected override void SetFilterItemDataFromCellValue(FilterData filterData)
        {
            if (!string.IsNullOrWhiteSpace(dgMain.CurrentColumn.FieldName))
            {
                switch (dgMain.CurrentColumn.FieldName.ToLower())
                {
                    case "offer_price_status_text":
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("Offer_Price_Status").ToString();
                        break;
                    case "candidate_name":
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("Candidate_Id").ToString();
                        break;
                    case "codeokpd":
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("NodeOKPD").ToString();
                        break;
                }
            }
        }

        /// <summary>
        /// Raised with CellClickEventArgs carrying an Offer_Price_Id filter; the event type is
        /// plain EventHandler, so subscribers must cast the arguments to read it.
        /// </summary>
        public event EventHandler OfferPriceDogovorCellClick;
        protected virtual void OnOfferPriceDogovorCellClick(object sender, CellClickEventArgs e)
        {
            if (OfferPriceDogovorCellClick != null)
                OfferPriceDogovorCellClick(sender, e);
        }

        public event EventHandler OfferPriceCompetitionCellClick;
        protected virtual void OnOfferPriceCompetitionCellClick(object sender, CellClickEventArgs e)
        {
            if (OfferPriceCompetitionCellClick != null)
                OfferPriceCompetitionCellClick(sender, e);
        }

        #endregion

        #region ribbon events


        /// <summary>
        /// Whether the control is currently a child of the filter panel decides between showing and
        /// hiding, so each click flips the state.
        /// </summary>
        private void bbiCatalogFilter_OnItemClick(object sender, ItemClickEventArgs e)
        {
            //Выбранные записи каталога
            CreateCatalogTypeFilter();

            if (!this.stackPanelDropTarget.Children.Contains(_catalogTypeFilter))
            {
                ShowCatalogTypeFilter();
            }
            else
            {
                HideCatalogTypeFilter();
            }
        }

        /// <summary>
        /// The items source is bound only if the CatalogType table exists at first creation; later
        /// calls do nothing because the control already exists.
        /// </summary>
        private void CreateCatalogTypeFilter()
        {
            if (_catalogTypeFilter == null)
            {
                _catalogTypeFilter = new CustomFilterControl();
                _catalogTypeFilter.FilterControlType = FilterControlType.AutoCompletedComboBox;
                _catalogTypeFilter.ManageImagesVisible = Visibility.Collapsed;
                _catalogTypeFilter.Title = "Фильтр по справочнику";
                _catalogTypeFilter.FilterFieldName = "CatalogType";
                var statusesDs = this.AdditionalData.Data as DataSet;
                if ((statusesDs != null) && (statusesDs.Tables.Contains("CatalogType")))
                {
                    _catalogTypeFilter.ItemsSource = statusesDs.Tables["CatalogType"];
                    _catalogTypeFilter.ValueMember = "CatalogType_Id";
                    _catalogTypeFilter.DisplayMember = "CatalogTypeName";
                }
            }
        }

        private void ShowCatalogTypeFilter()
        {
            // The control and FilterDictionary are given the same FilterData instance, so both see
            // one filter value.
            if (FilterDictionary != null)
            {
                // A missing key is expected to come back as null from this indexer, and a fresh
                // entry is then created.
                if (FilterDictionary["CatalogType"] == null)
                {
                    FilterDictionary["CatalogType"] = new FilterData(null, null, null);
                    FilterDictionary["CatalogType"].FieldName = "CatalogType";
                    FilterDictionary["CatalogType"].FilterControlType = FilterControlType.AutoCompletedComboBox;
                }
                _catalogTypeFilter.FilterDataItem = FilterDictionary["CatalogType"];
            }
            this.stackPanelDropTarget.Children.Add(_catalogTypeFilter);
            // The field name is added only once, so repeated shows leave no duplicates in the
            // list.
            if (!this.stackPanelDropTarget.FilterFieldNames.Contains("CatalogType"))
            {
                this.stackPanelDropTarget.FilterFieldNames.Add("CatalogType");
            }
            // This fires ValueUpdated, which the constructor wired to RefreshAutoFilterRowValues.
            this.stackPanelDropTarget.RiseValueUpdated(null, null);
        }

        /// <summary>
        /// Undoes ShowCatalogTypeFilter in reverse: drops the dictionary entry, clears the
        /// control's filter data, takes the control out of the panel and removes the field name,
        /// then signals the panel so the auto-filter row refreshes.
        /// </summary>
        private void HideCatalogTypeFilter()
        {
            if (FilterDictionary != null)
            {
                if (FilterDictionary["CatalogType"] != null)
                {
                    FilterDictionary.Remove("CatalogType");
                }
            }

            if (_catalogTypeFilter != null)
            {
                _catalogTypeFilter.FilterDataItem.Clear();
                this.stackPanelDropTarget.Children.Remove(_catalogTypeFilter);
            }
            if (this.stackPanelDropTarget.FilterFieldNames.Contains("CatalogType"))
            {
                this.stackPanelDropTarget.FilterFieldNames.Remove("CatalogType");
            }
            this.stackPanelDropTarget.RiseValueUpdated(null, null);
        }

        /// <summary>
        /// The row is taken from the grid's SelectedItem rather than from the clicked label, so the
        /// event carries the selected offer's Offer_Price_Id as a text filter.
        /// </summary>
        private void DogovorCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is Label)
            {
                var dr = dgMain.SelectedItem as DataRowView;
                if (dr != null)
                {
                    var filterData = new FilterData(null, null, null)
                    {
                        TextValue = dr["Offer_Price_Id"].ToString(),
                        FieldName = "Offer_Price_Id"
                    };

                    var eventArgs = new CellClickEventArgs()
                    {
                        Source = this,
                        FilterData = filterData,
                    };

                    OnOfferPriceDogovorCellClick(this, eventArgs);
                }
            }
        }

        /// <summary>
        /// Same flow as the contract cell, but raises the competition event.
        /// </summary>
        private void CompetitionCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is Label)
            {
                var dr = dgMain.SelectedItem as DataRowView;
                if (dr != null)
                {
                    var filterData = new FilterData(null, null, null)
                    {
                        TextValue = dr["Offer_Price_Id"].ToString(),
                        FieldName = "Offer_Price_Id"
                    };

                    var eventArgs = new CellClickEventArgs()
                    {
                        Source = this,
                        FilterData = filterData,
                    };

                    OnOfferPriceCompetitionCellClick(this, eventArgs);
                }
            }
        }

        /// <summary>
        /// History is looked up by Root_Id of the selected offer; the window opens only when the
        /// server returns a journal.
        /// </summary>
        private void btnHistory_Click(object sender, RoutedEventArgs e)
        {
            var dr = GetLastSelectedItem();
            if (dr != null)
            {
                WebJournalHistory wjhis = ServerProxyCommon.Instance.GetWebDocJournalRootData("Offer_Price", Convert.ToInt32(dr["Root_Id"]));
                if (wjhis != null)
                {
                    var wnd = new Wnd_History(wjhis) { Title = "История предложения", ShowData = true, OwnerAny = this };
                    wnd.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Requires the Offer_Price_Status column; the dialog gets the current status and
        /// StatusesList, and an empty or null result counts as cancel. Otherwise the new status is
        /// sent to the server and the grid reloaded.
        /// </summary>
        private void btnChangeStatus_Click(object sender, RoutedEventArgs e)
        {
            var dr = GetLastSelectedItem();
            if (dr != null && dr.Row.Table.Columns.Contains("Offer_Price_Status"))
            {
                var val = dr["Offer_Price_Status"].ToString();
                var result = ChangeCompeitionStatusDialog.ChangeStatus(null, "OfferPriceChangeStatus", val, StatusesList, "Смена статуса предложения");
                if (!string.IsNullOrEmpty(result))
                {
                    ServerProxyCommon.Instance.ChangeOfferPriceStatus(Convert.ToInt32(dr["Offer_Price_Id"]), result);
                    this.RefreshData();
                }
            }
        }

        /// <summary>
        /// Loads the full offer by id and opens it modally; the grid is not refreshed afterwards.
        /// </summary>
        private void btnView_Click(object sender, RoutedEventArgs e)
        {
            var dr = GetLastSelectedItem();
            if (dr != null)
            {
                var offerPrice = ServerProxyCommon.Instance.GetOfferPrice(Convert.ToInt32(dr["Offer_Price_Id"]));
                (new Wnd_OfferPriceEdit() { OfferPrice = offerPrice }).ShowDialog();
            }
        }

        private void btnDocuments_Click(object sender, RoutedEventArgs e)
        {
            var dr = GetLastSelectedItem();
            if (dr != null)
            {
                var wnd = new Wnd_OfferPriceDocuments(Convert.ToInt32(dr["Offer_Price_Id"]));
                wnd.ShowDialog();
            }
        }

        /// <summary>
        /// Order of steps: confirm, server check, pick customer, create, then open the new contract
        /// if the operator may edit it. Ids are joined with spaces, so rows with Offer_Price_Id 12
        /// and 40 give "12 40".
        /// </summary>
        private void btnCreateDogovor_Click(object sender, RoutedEventArgs e)
        {
            var dataRowViews = this.dgMain.SelectedItems?.Cast<DataRowView>().ToList();
            if(dataRowViews?.Count > 0)
            {
                if (DXMessageBox.Show($"Вы уверены, что хотите создать договор из {dataRowViews.Count} предложений?", "Внимание",
                                            MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                    return;

                string ids = string.Join(" ", dataRowViews.Select(r => Convert.ToInt32(r["Offer_Price_Id"])).ToArray());
                if (!this.CheckOfferPriceBeforeDogovorCreation(ids)) return;
                // The check runs before the customer is chosen, so a failed check never opens the
                // customer dialog.
                var custId = SelectCustomer();

                if (custId == null)
                {
                    DXMessageBox.Show(this, "Невозможно создать договор, не выбран заказчик!", "Ошибка", MessageBoxButton.OK,
                                      MessageBoxImage.Hand);
                    return;
                }
                // A result above zero is treated as the new contract's id; any other value ends
                // the handler without a refresh.
                int id = ServerProxyCommon.Instance.CreateDogovorFromOfferPrice(ids, custId.Value);
                if (id > 0)
                {
                    if(PermissionSet.LocalPermissions["Dogovor", "EditDogovor"])
                    {
                        // The flag is set only around the GetDogovor call and cleared right after
                        // it.
                        IsMainDataLoading = true;
                        Velvotra.Messages.Entities.Dogovor dogovorEntity = ServerProxyCommon.Instance.GetDogovor(id);
                        IsMainDataLoading = false;
                        if(dogovorEntity != null)
                        {
                            using (DogovorEditForm ucwnd = new DogovorEditForm(false, DogovorEditForm.EditingType.EditDialog))
                            {
                                ucwnd.Dogovor = dogovorEntity;
                                ucwnd.ShowDialog();
                            }
                        }

                    }
                    else
                    {
                        DXMessageBox.Show("Не удалось открыть договор. Недостаточно прав.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                    
                    // Reloads whether or not the editor was opened, so the created contract shows
                    // up in the grid.
                    this.RefreshData();
                }
            }
        }

        /// <summary>
        /// Same flow as contract creation, except the customer is chosen before the check, because
        /// the server check needs the customer id.
        /// </summary>
        private void btnCreateCompetition_Click(object sender, RoutedEventArgs e)
        {
            var dataRowViews = this.dgMain.SelectedItems?.Cast<DataRowView>().ToList();
            if (dataRowViews?.Count > 0)
            {
                if (DXMessageBox.Show($"Вы уверены, что хотите создать торги из {dataRowViews.Count} предложений?", "Внимание",
                                            MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                    return;

                
                var custId = SelectCustomer();
                if (custId == null)
                {
                    DXMessageBox.Show(this, "Невозможно создать торги, не выбран заказчик!", "Ошибка", MessageBoxButton.OK,
                                      MessageBoxImage.Hand);
                    return;
                }
                string ids = string.Join(" ", dataRowViews.Select(r => Convert.ToInt32(r["Offer_Price_Id"])).ToArray());
                // The cast cannot fail here since a null custId has already returned.
                if (!this.CheckOfferPriceBeforeCompetitionCreation(ids, (int)custId)) return;
                if (ServerProxyCommon.Instance.CreateCompetitionFromOfferPrice(ids, (int)custId) > 0)
                {
                    // Reports success; the grid is reloaded only when the server returns a value
                    // above zero.
                    DXMessageBox.Show("Торги из отобранных предложений созданы.", "Ошибка", MessageBoxButton.OK,
                                      MessageBoxImage.Asterisk);
                    this.RefreshData();
                }
            }
        }

        private void dgOfferPrice_OnSelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            ManySelectedCase();
        }

        /// <summary>
        /// Single-record buttons are disabled whenever IsManySelected is true, then
        /// permission-based visibility is applied again.
        /// </summary>
        private void ManySelectedCase()
        {
            btnHistory.IsEnabled = btnChangeStatus.IsEnabled = btnDocuments.IsEnabled = btnView.IsEnabled = !IsManySelected;
            ApplyColumnsPremissionsScheme();
        }

        /// <summary>
        /// Operators bound to a customer get GlobalClientInfo.CustomerId with no dialog; the rest
        /// pick one in the customer directory. A cancelled dialog, no selected customer or any
        /// exception gives null, which callers treat as no customer.
        /// </summary>
        private int? SelectCustomer()
        {
            int? result = null;
            if (!PermissionSet.LocalPermissions["Operators", "AssociateWithCustomer"])
            {
                try
                {
                    var sa = GlobalOperatorInfo.SelectedAuthorizedAgency;
                    // -1 is passed when no authorized agency is selected.
                    var authorizedAgencyId = sa == null ? -1 : sa.Id;
                    // AllowAdd always comes out true here, since this branch only runs when
                    // AssociateWithCustomer is not granted.
                    var wnd = new Wnd_CustomerDir
                    {
                        Title = "Выбор заказчика:",
                        AllowSelect = true,
                        AllowEdit = false,
                        AllowAdd = !PermissionSet.LocalPermissions["Operators", "AssociateWithCustomer"],
                        WithSubDepartments = false,
                        AuthorizedAgencyId = authorizedAgencyId,
                        Mode = CustomerDirWindowMode.MultiSelect,
                        SelectedItemsIDs = string.Empty
                    };
                    if (wnd.ShowDialog() == true)
                    {
                        if (wnd.SelectedCustomer != null)
                        {
                            // SelectedItemsIDs must hold a single integer; anything else throws in
                            // the conversion and ends in the error message below with a null
                            // result.
                            result = Convert.ToInt32(wnd.SelectedItemsIDs);
                        }
                    }
                }
                catch
                {
                    DXMessageBox.Show(this, "Ошибка при выборе заказчика", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            else
            {
                result = GlobalClientInfo.CustomerId;
            }
            return result;
        }

        /// <summary>
        /// The server check result is shown with the two texts; a false return stops contract
        /// creation before a customer is picked.
        /// </summary>
        private bool CheckOfferPriceBeforeDogovorCreation(string id)
        {
            var cres = ServerProxyCommon.Instance.CheckOfferPriceBeforeDogovorCreation(id);
            return GeneralMethods.ShowCheckResultsAndAsk(this, cres, "Создание договора невозможно, так как имеются ошибки.",
                                                         "Некоторые данные внесены некорректно, продолжить?");
        }

        /// <summary>
        /// Same as the contract check, but the server also gets the chosen customer id.
        /// </summary>
        private bool CheckOfferPriceBeforeCompetitionCreation(string id, int custId)
        {
            var cres = ServerProxyCommon.Instance.CheckOfferPriceBeforeCompetitionCreation(id, custId);
            return GeneralMethods.ShowCheckResultsAndAsk(this, cres, "Создание торгов невозможно, так как имеются ошибки.",
                                                         "Некоторые данные внесены некорректно, продолжить?");
        }

        #endregion
    }
}
