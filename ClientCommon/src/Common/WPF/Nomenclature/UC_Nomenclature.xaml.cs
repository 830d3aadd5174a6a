/*
 * Shows nomenclature positions in a DevExpress grid and lets the user add, edit, copy, check,
 * change the status of, delete and view the history of positions. The grid rows come from the
 * "GridData" asynchronous provider, which calls GetNomenclaturePosList. In select mode,
 * RefreshData forces the select_mode and medicalproduct_restriction filters from the constructor
 * flags, and SynchronizeColumnData adds an unbound "Checker" checkbox column whose ticks are kept
 * as ids in SelectedItemsIDs. Check, status change and delete run server checks on a background
 * worker, then show the results on completion and, if accepted, ask the server to change the
 * status and reload the grid. Allowed status transitions come from permission keys built from the
 * current and target status codes, and the status list is read lazily from the AdditionalData
 * dataset.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Utils;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Serialization;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using Velvotra.Common.WPF.CommonForms;
using Velvotra.Common.WPF.Customer;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Common.WPF.Tools.ViewModels;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Interfaces;
using Velvotra.Security;

namespace Velvotra.Common.WPF.Nomenclature
{
    /// <summary>
    /// UC_Nomenclature.xaml
    /// </summary>
    public partial class UC_Nomenclature : CustomUserControl, ITools
    {
        #region Private fields

        /// <summary>
        /// Set once in the constructor; IsSelecteMode and the Loaded handler read it to switch
        /// between the plain list and the selection dialog layout.
        /// </summary>
        private readonly FormMode _currentFormMode;
        /// <summary>
        /// Filter entries kept across refreshes, so select mode can reuse an entry even when
        /// FilterDictionary no longer holds its key.
        /// </summary>
        private FilterData select_mode;
        private FilterData medicalProductFilter;

        #endregion

        /// <summary>
        /// Identity column of every row; returned as UniqueColumnName and read from each
        /// DataRowView to get the position id that every action sends to the server.
        /// </summary>
        private string _identifierColumnFieldName = "NomenclaturePos_Id";

        /// <summary>
        /// Backing field of AfterSearch; ApplyColumnsPremissionsScheme sets it to true on each
        /// selection change.
        /// </summary>
        private bool _afterSearch;

        /// <summary>
        /// Runs a work delegate off the UI thread and then a completion delegate; EditPosition,
        /// check, status change and delete all use this one instance.
        /// </summary>
        protected MyBackgroundWorker _backroundWorker = new MyBackgroundWorker();

        /// <summary>
        /// Lookup directories shared by every edit window that EditPosition opens; each edit merges
        /// newly fetched directories into it, and it is read-only in select mode.
        /// </summary>
        private NomenclaturePositionHolder _nomenclaturePositionHolder { get; set; } = new NomenclaturePositionHolder();

        /// <summary>
        /// Cache behind StatusesList; while it is empty the getter reads the dataset again on each
        /// access.
        /// </summary>
        private List<ObjectStatus> _statusesList = new List<ObjectStatus>();
        /// <summary>
        /// These overrides hand this form's XAML controls to the base class, which drives loading,
        /// filtering, paging and layout through them.
        /// </summary>
        public override GridControl dgMain
        {
            get { return gcNomenclaturePoses; }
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
            get { return rootBarManager; }
        }

        public override Bar ToolbarPanel
        {
            get { return tbToolbar; }
        }

        public override UC_PageCounter pageCounter
        {
            get { return PageCounter; }
        }

        public override LayoutPanel FiltersPanel
        {
            get { return lpFilters; }
        }

        /// <summary>
        /// Declared in XAML resources under "GridData"; the cast yields null if the resource is of
        /// another type.
        /// </summary>
        public override AsyncObjectDataProvider InternalDataProvider
        {
            get { return Resources["GridData"] as AsyncObjectDataProvider; }
        }

        /// <summary>
        /// Name of the server method the data provider calls to load the grid rows.
        /// </summary>
        protected override string InternalDataProviderMethodName
        {
            get { return "GetNomenclaturePosList"; }
        }

        /// <summary>
        /// Parameter name under which column settings for this grid are synchronized.
        /// </summary>
        protected override string synchronizeColumnsParametrName
        {
            get { return "ClientOperator_Nomenclature_WPF"; }
        }

        protected override string UniqueColumnName
        {
            get { return _identifierColumnFieldName; }
        }

        #region Флаги режимов формы

        /// <summary>
        /// True only for FormMode.Select; FormMode.Search has the same underlying value, so it is
        /// also true for Search.
        /// </summary>
        public bool IsSelecteMode
        {
            get { return _currentFormMode == FormMode.Select; }
        }

        /// <summary>
        /// Null means no restriction; true and false become the filter values that RefreshData
        /// writes in select mode.
        /// </summary>
        private bool? _drugPurchase { get; set; }
        private bool? _medicalProduct { get; set; }


        /// <summary>
        /// Raises a change notification on every set, even when the value is unchanged.
        /// </summary>
        public bool AfterSearch
        {
            get { return _afterSearch; }
            set
            {
                _afterSearch = value;
                OnPropertyChanged("AfterSearch");
            }
        }

        #endregion

        /// <summary>
        /// The mode and both flags are stored before InitializeComponent, and the holder's
        /// read-only flag follows the mode; PrepareForm runs afterwards because it uses named XAML
        /// controls.
        /// </summary>
        public UC_Nomenclature(FormMode mode = FormMode.Default, bool? drugPurchase = null, bool? medicalProduct = null)
            : base("Nomenclature")
        {
            _currentFormMode = mode;
            _drugPurchase = drugPurchase;
            _medicalProduct = medicalProduct;

            _nomenclaturePositionHolder.IsReadOnly = IsSelecteMode;
            // Default filter column is read from the Parameters setting
            // "DefaultFilterColumnNomenclature".
            DEFAULT_FILTER_COLUMN_NAME = Parameters.Instance.GetValue("DefaultFilterColumnNomenclature");

            InitializeComponent();

            PrepareForm();
        }

        private void PrepareForm()
        {
            // Lets the base class load data with no filter set.
            AllowEmptyFilter = true;
            OnPropertyChanged("FilterDictionary");
            //Подписка на сереализацию и десериализацию
            dgMain.AddHandler(DXSerializer.ShouldSerializeCollectionItemEvent,
                new XtraShouldSerializeCollectionItemEventHandler(ShouldSerializeCollectionItemDelegate));
            // Together with the handler registered just above, this hooks the grid's layout
            // serialization, so those delegates decide which collection items are saved and how
            // they are recreated when the layout is restored.
            dgMain.AddHandler(DXSerializer.CreateCollectionItemEvent,
                new XtraCreateCollectionItemEventHandler(CreatecollectionItemDelegate));
            // Every value change in the filter panel refreshes the values shown in the auto-filter
            // row.
            stackPanelDropTarget.ValueUpdated += (s, e) => { RefreshAutoFilterRowValues(); };

            // Calls the data-changed handler once with null arguments, so it runs at startup.
            AdditionalData_DataChanged(this, null);
        }

        /// <summary>
        /// Outside select mode, it only caches any existing filter entries before reloading; in
        /// select mode, both entries are ensured, checked and given values from the flags, then
        /// written back before base.RefreshData reloads. Examples: drugPurchase true gives "drug1",
        /// false gives "drug0" and null gives an empty string; medicalProduct true gives "1", false
        /// gives "0" and null gives an empty string.
        /// </summary>
        public override void RefreshData()
        {
            if (FilterDictionary.Keys.Contains("select_mode"))
            {
                select_mode = FilterDictionary["select_mode"];
            }

            if (FilterDictionary.Keys.Contains("medicalproduct_restriction"))
            {
                medicalProductFilter = FilterDictionary["medicalproduct_restriction"];
            }

            if (IsSelecteMode)
            {
                if (!FilterDictionary.Keys.Contains("select_mode"))
                {
                    // The ?? keeps an entry cached by an earlier refresh and only creates a new
                    // one when none was ever seen.
                    select_mode = select_mode ?? new FilterData { FieldName = "select_mode" };
                }
                if (!FilterDictionary.Keys.Contains("medicalproduct_restriction"))
                {
                    medicalProductFilter = medicalProductFilter ??
                                           new FilterData { FieldName = "medicalproduct_restriction" };
                }
                if (select_mode != null)
                {
                    select_mode.IsChecked = true;
                    select_mode.ComboBoxValues = !_drugPurchase.HasValue
                        ? string.Empty
                        : "drug" + ((bool)_drugPurchase ? "1" : "0");
                    // Written back, so the dictionary holds the forced entry when base.RefreshData
                    // runs.
                    FilterDictionary["select_mode"] = select_mode;
                }
                if (medicalProductFilter != null)
                {
                    medicalProductFilter.IsChecked = true;
                    medicalProductFilter.ComboBoxValues = _medicalProduct.HasValue
                        ? (bool)_medicalProduct ? "1" : "0"
                        : string.Empty;

                    FilterDictionary["medicalproduct_restriction"] = medicalProductFilter;
                }
            }

            base.RefreshData();
        }

        /// <summary>
        /// After grid parameters load, each saved filter item name that still matches a grid column
        /// is added back to the filter panel; names with no column are skipped.
        /// </summary>
        protected override void LoadGridParamsAdditionalActions()
        {
            if (FiltersItems != null)
            {
                foreach (var item in FiltersItems)
                {
                    if (dgMain.Columns[item] != null)
                    {
                        stackPanelDropTarget.AddFilterItem(dgMain.Columns[item]);
                    }
                }
            }
        }

        #region AutoFilter

        /// <summary>
        /// Runs only once column metadata from the database exists: base templates first, then
        /// combo-box filters for the lookup columns and no filter control for the id column. Row
        /// selection mode is set in every case.
        /// </summary>
        protected override void ApplyAutoFilterTemplates()
        {
            if (ColumnsDataDB != null && ColumnsDataDB.Length > 0)
            {
                base.ApplyAutoFilterTemplates();

                if (dgMain.Columns["Cust_Name"] != null)
                { dgMain.Columns["Cust_Name"].Tag = FilterControlType.ComboBox; }
                if (dgMain.Columns["CodeOKPD"] != null)
                { dgMain.Columns["CodeOKPD"].Tag = FilterControlType.ComboBox; }
                if (dgMain.Columns["Group_Name"] != null)
                { dgMain.Columns["Group_Name"].Tag = FilterControlType.ComboBox; }
                if (dgMain.Columns["CodeTRU"] != null)
                { dgMain.Columns["CodeTRU"].Tag = FilterControlType.ComboBox; }
                if (dgMain.Columns["NomenclaturePos_Id"] != null)
                { dgMain.Columns["NomenclaturePos_Id"].Tag = FilterControlType.NotSet; }
            }
            dgMain.SelectionMode = MultiSelectMode.Row;
        }

        /// <summary>
        /// Called through ManySelectedCase on every selection change: it applies the base
        /// auto-filter templates again, makes the Checker column editable when it exists, and sets
        /// AfterSearch.
        /// </summary>
        protected override void ApplyColumnsPremissionsScheme()
        {
            base.ApplyAutoFilterTemplates();

            var column = gcNomenclaturePoses?.Columns.FirstOrDefault(p => p.FieldName == "Checker");
            if (column != null)
            {
                column.AllowEditing = DefaultBoolean.True;
            }

            AfterSearch = true;
        }

        #endregion

        /// <summary>
        /// When a filter is taken from the focused cell, lookup columns filter by the id in a
        /// companion column instead of the displayed text. For example, a Cust_Name cell gives the
        /// row's Cust_Id value. The field name is compared in lower case; other columns leave
        /// filterData unchanged.
        /// </summary>
        protected override void SetFilterItemDataFromCellValue(FilterData filterData)
        {
            if (!string.IsNullOrWhiteSpace(dgMain.CurrentColumn.FieldName))
            {
                switch (dgMain.CurrentColumn.FieldName.ToLower())
                {
                    case "cust_name":
                        filterData.ComboBoxValues = (dgMain.GetFocusedRowCellValue("Cust_Id")).ToString();
                        break;
                    case "codeokpd":
                        filterData.ComboBoxValues = (dgMain.GetFocusedRowCellValue("Okpd_id")).ToString();
                        break;
                    case "codetru":
                        filterData.ComboBoxValues = (dgMain.GetFocusedRowCellValue("CatalogTRU_Id")).ToString();
                        break;
                    case "nomenclaturepos_status_text":
                        filterData.ComboBoxValues = (dgMain.GetFocusedRowCellValue("NomenclaturePos_Status")).ToString();
                        break;
                    case "group_name":
                        filterData.ComboBoxValues = (dgMain.GetFocusedRowCellValue("Competition_Group_Id")).ToString();
                        break;
                    case "enumnametext":
                        filterData.ComboBoxValues = (dgMain.GetFocusedRowCellValue("EnumOKEU_id")).ToString();
                        break;
                }
            }
        }
        #region Synchronize

        /// <summary>
        /// The Checker column is added after the base synchronization, and only in select mode.
        /// </summary>
        protected override void SynchronizeColumnData()
        {
            base.SynchronizeColumnData();

            if (IsSelecteMode)
            {
                gcNomenclaturePoses.Columns.Add(CreateSelectColumn());
            }
        }

        #endregion

        /// <summary>
        /// The selection panel is shown only in select mode; Search equals Select, so any value
        /// outside Default and Select can only come from a cast and throws.
        /// </summary>
        private void ucNomenclature_Loaded(object sender, RoutedEventArgs e)
        {
            switch (_currentFormMode)
            {
                case FormMode.Default:
                    spSelectPanel.Visibility = Visibility.Collapsed;
                    break;
                case FormMode.Select:
                    spSelectPanel.Visibility = Visibility.Visible;
                    break;
                default:
                    throw new Exception("Неизвестный режим работы формы.");
            }
        }

        /// <summary>
        /// Confirms the selection only when the control is directly the content of a Window; for
        /// any other parent the click does nothing.
        /// </summary>
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            var wnd = Parent as Window;
            if (wnd != null)
            {
                wnd.DialogResult = true;
                wnd.Close();
            }
        }

        #region SelectedSum

        /// <summary>
        /// Ids of ticked rows in select mode, filled by the Checker column handler and by the
        /// single-visible-row case in the selection handler.
        /// </summary>
        public List<int> SelectedItemsIDs = new List<int>();

        /// <summary>
        /// On every selection change, the column scheme is applied again; when filtering leaves
        /// exactly one visible row, the id of row 0 is appended to SelectedItemsIDs.
        /// </summary>
        private void gcNomenclaturePoses_OnSelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            ManySelectedCase();
            if (dgMain.VisibleRowCount == 1)
            {
                // Строка из нулевого индекса строки является единственной по результату фильтрации.
                // Подсчет строк - СОЗНАТЕЛЬНОЕ упрощение подсчетов, дабы не заполнять результат фильтрации вручную, т.к. не удалось найти простой способ.
                var id = Convert.ToInt32((dgMain.GetRow(0) as DataRowView)[_identifierColumnFieldName]);
                SelectedItemsIDs.Add(id);
            }
        }


        private void ManySelectedCase()
        {
            ApplyColumnsPremissionsScheme();
        }

        /// <summary>
        /// The unbound boolean column gets no data from the source;
        /// DgNomenclaturePoses_OnCustomUnboundColumnData supplies and stores its values. It is
        /// pinned left at a fixed 30 px and cannot be sorted, moved, resized or filtered. Its
        /// FieldName "Checker" is what the handler and ApplyColumnsPremissionsScheme look for.
        /// </summary>
        private GridColumn CreateSelectColumn()
        {
            var result = new GridColumn()
            {
                Header = " ",
                FieldName = "Checker",

                UnboundType = DevExpress.Data.UnboundColumnType.Boolean,
                Fixed = FixedStyle.Left,
                AllowDrop = false,

                AllowSorting = DefaultBoolean.False,
                AllowMoving = DefaultBoolean.False,
                ShowInColumnChooser = false,

                Name = "gcChecker",
                FixedWidth = true,
                Width = 30,

                AllowResizing = DefaultBoolean.False,

                AllowEditing = DefaultBoolean.True,
                AllowAutoFilter = false
            };

            return result;
        }
        #endregion

        private void btnAdd_Click(object sender, ItemClickEventArgs e)
        {
            // A null id sends EditPosition down the new-position path.
            EditPosition(null);
        }

        private void btnEdit_Click(object sender, ItemClickEventArgs e)
        {
            // Uses the last selected row; with no row selected, nothing happens.
            int? posId = GetLastSelectedItem() != null
                ? (int?)Convert.ToInt32(GetLastSelectedItem()[_identifierColumnFieldName])
                : null;

            if (posId == null)
            {
                return;
            }
            EditPosition(posId);
        }

        /// <summary>
        /// Before any background work, it asks which directories the holder still needs. Statuses
        /// are merged from the local StatusesList and their bit is cleared, so only the remaining
        /// types are requested from the server, together with the position, on the worker thread.
        /// For example, StatusList|X becomes X. On completion, a positive id opens the editor by
        /// id; otherwise the returned position object is used. The grid reloads only if the window
        /// reports UpdateAfterClose, and the loading flag is cleared at the end.
        /// </summary>
        private void EditPosition(int? posId)
        {
            IsMainDataLoading = true;
            var startType = PositionDirectories.TestDirectories(_nomenclaturePositionHolder.Directories);
            // A bitwise test, because startType can combine several directory flags.
            if ((startType & PositionDictionaryType.StatusList) > 0)
            {
                _nomenclaturePositionHolder.Directories.Merge(StatusesList);
                startType = startType & ~PositionDictionaryType.StatusList;
            }

            _backroundWorker.UseBackgroundWorker((o, args) =>
            {
                if (startType != PositionDictionaryType.None)
                {
                    _nomenclaturePositionHolder.Directories.Merge(
                        ServerProxyCommon.Instance.GetPositionDirectories((int)startType));
                }

                // posId is passed as given, so a null id asks the server for a position to use in
                // the new-position path.
                args.Result = ServerProxyCommon.Instance.GetNomenclaturePosition(posId);
            },
            (o, args) =>
            {
                var data = args.Result as Messages.Entities.Position;

                // A null id with no returned data means no position exists to edit, so an error is
                // shown instead.
                if ((posId != null && posId > 0) || data != null)
                {
                    var editForm = posId != null && posId > 0 ? new Wnd_PositionEdit((int)posId, _nomenclaturePositionHolder) : new Wnd_PositionEdit(data, _nomenclaturePositionHolder);
                    editForm.ShowDialog();
                    if (editForm.UpdateAfterClose)
                    {
                        RefreshData();
                    }
                }
                else
                {
                    DXMessageBox.Show(this, "Позиция не создана!", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
                }

                IsMainDataLoading = false;
            });
        }

        /// <summary>
        /// On Yes, the server copies the last selected row and returns the new id. EditPosition is
        /// called whatever the answer, so answering No passes a null id and takes the new-position
        /// path.
        /// </summary>
        private void btnCopy_Click(object sender, ItemClickEventArgs e)
        {
            var dataRowView = GetLastSelectedItem();
            if (dataRowView != null)
            {
                IsMainDataLoading = true;
                var id = Convert.ToInt32(dataRowView[_identifierColumnFieldName]);
                int? newId = null;
                if (DXMessageBox.Show(this, "Скопировать позицию?", "Внимание", MessageBoxButton.YesNo,
                        MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
                {
                    newId = ServerProxyCommon.Instance.CopyNomenclaturePosition(id);
                }
                EditPosition(newId);

                IsMainDataLoading = false;
            }
        }

        /// <summary>
        /// Checks the selected positions without changing their status (changeStatus false, empty
        /// target). More than one row needs confirmation. The report title names the position
        /// number only when a single row is checked.
        /// </summary>
        private void btnCheck_Click(object sender, ItemClickEventArgs e)
        {
            // SelectedItems being null makes rowes null, and rowes?.Count > 0 is then false, so
            // nothing runs.
            var rowes = dgMain.SelectedItems?.Cast<DataRowView>().ToList();

            if (rowes?.Count > 0)
            {
                if (rowes.Count > 1)
                {
                    if (DXMessageBox.Show(string.Format("Вы уверены что хотите проверить несколько ({0}) позиций? Это может занять некоторое время.", rowes.Count),
                        "Внимание", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                    {
                        return;
                    }
                }

                IsMainDataLoading = false;
                // Keyed by id, so rows that share an id collapse into one check.
                var names = new Dictionary<int, string>();
                foreach (var dataRowView in rowes)
                {
                    var id = Convert.ToInt32(dataRowView[_identifierColumnFieldName]);
                    names[id] = NomenclaturePositionName(dataRowView);
                }

                _backroundWorker.UseBackgroundWorker((o, args) =>
                {
                    try
                    {
                        args.Result = CheckNomenclaturePosition(names, string.Empty, false);
                    }
                    catch
                    {
                    }
                },
                    (o, args) =>
                    {
                        GeneralMethods.ShowCheckResults(this, args.Result as List<ErrorMessage>,
                            "Заполнено без ошибок",
                            rowes.Count == 1 ? "Отчёт для позиции №" + names.FirstOrDefault().Value
                                : "Отчёт для позиций");

                        IsMainDataLoading = false;
                    });
            }
        }

        /// <summary>
        /// Loads the "NomenclaturePos" journal for the last selected row synchronously on the UI
        /// thread; a null result shows nothing.
        /// </summary>
        private void btnHistory_Click(object sender, ItemClickEventArgs e)
        {
            var row = GetLastSelectedItem();
            if (row != null)
            {
                var id = Convert.ToInt32(row[_identifierColumnFieldName]);
                var history = ServerProxyCommon.Instance.GetWebDocJournalRootData("NomenclaturePos",
                    id);
                if (history != null)
                {
                    new Wnd_History(history)
                    {
                        Title = string.Format("История позиции №{0}", id),
                        ShowData = true,
                        OwnerAny = this
                    }.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Target options are the statuses for which "NomenclaturePosOn" grants the key
        /// "CURRENT-TARGET", with the first row's status upper-cased. For example, current "a" and
        /// target "B" give the key "A-B". Several rows must all share that status and need
        /// confirmation. With no allowed target, a message is shown. After a target is chosen, the
        /// check runs on the worker thread; if the results are accepted, the server changes every
        /// status and the grid reloads.
        /// </summary>
        private void btnChangeStatus_Click(object sender, ItemClickEventArgs e)
        {
            var rowes = dgMain.SelectedItems?.Cast<DataRowView>().ToList();

            if (rowes?.Count > 0)
            {
                string curStatus = rowes[0][_statusName].ToString().ToUpper();
                var statusesDict = StatusesList.Where(odj => PermissionSet.LocalPermissions["NomenclaturePosOn", curStatus + "-" + odj.Status]).ToDictionary(odj => odj.Status, odj => odj.Text);

                if (rowes.Count > 1)
                {
                    // Compares ordinally after upper-casing both sides, so status codes that
                    // differ only in case count as equal.
                    if (rowes.Any(t => string.CompareOrdinal(t[_statusName].ToString().ToUpper(), curStatus) != 0))
                    {
                        DXMessageBox.Show(
                            string.Format(
                                "Невозможно сменить статусы у {0} позиций, так как они имеют различные значения",
                                rowes.Count), "Предупреждение", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return;
                    }
                    if (DXMessageBox.Show(string.Format("Вы уверены что хотите изменить статус у {0} позиций?", rowes.Count),
                        "Внимание", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                    {
                        return;
                    }
                }
                if (!statusesDict.Any())
                {
                    DXMessageBox.Show(this, "У вас недостаточно прав на смену статуса.",
                       "Недостаточно прав", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }

                var dialogOwner = new Wnd_ChangeStatusCommon(statusesDict)
                {
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Title = "Смена статуса позиции",
                };

                // Closing the dialog without confirming gives an empty key, and the IsNullOrEmpty
                // test then stops the change.
                var statusKey = dialogOwner.ShowDialog() == true ? dialogOwner.SelectedStatusId : string.Empty;
                var newStatus = StatusesList.FirstOrDefault(p => p.Status.Equals(statusKey, StringComparison.CurrentCultureIgnoreCase));
                if (!string.IsNullOrEmpty(newStatus?.Status))
                {
                    IsMainDataLoading = true;
                    var names = new Dictionary<int, string>();
                    foreach (var dataRowView in rowes)
                    {
                        var id = Convert.ToInt32(dataRowView[_identifierColumnFieldName]);
                        names[id] = NomenclaturePositionName(dataRowView);
                    }
                    _backroundWorker.UseBackgroundWorker((o, args) =>
                    {
                        try
                        {
                            args.Result = CheckNomenclaturePosition(names, newStatus.Status);
                        }
                        catch
                        {
                        }
                    },
                    (o, args) =>
                    {
                        if (GeneralMethods.ShowCheckResultsAndAsk(this, args.Result as List<ErrorMessage>,
                                    "Смена статуса невозможна, так как имеются ошибки.",
                                    "Некоторые данные внесены некорректно, продолжить?"))
                        {
                            var statusChanged = ServerProxyCommon.Instance.ChangeNomenclaturePositionStatus(names.Keys.ToList(),
                                newStatus.Status);
                            if (statusChanged == true)
                            {
                                RefreshData();
                            }
                            else
                            {
                                DXMessageBox.Show(this, "Не удалось сменить статус.",
                                    "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
                            }
                        }

                        IsMainDataLoading = false;
                    });
                }
            }
        }

        /// <summary>
        /// Makes one server call per position and returns all messages in one list; the callers run
        /// it on the worker thread. With a single position the messages are added as returned; with
        /// more, each text gets the position prefix. For example, id 15 with text "X" becomes
        /// "Позиция №15: X".
        /// </summary>
        private static List<ErrorMessage> CheckNomenclaturePosition(Dictionary<int, string> poses, string newStatus,
            bool changeStatus = true)
        {
            var messages = new List<ErrorMessage>();

            foreach (var pos in poses)
            {
                var toCheck = ServerProxyCommon.Instance.CheckNomenclaturePosition(pos.Key, newStatus, changeStatus);
                messages.AddRange(poses.Count <= 1
                    ? toCheck
                    : toCheck.Select(message => new ErrorMessage("Позиция №" + pos.Value + ": " + message.Text,
                        message.Comment, message.Type)));
            }

            return messages;
        }

        /// <summary>
        /// The name shown in check reports is just the position id as text.
        /// </summary>
        private string NomenclaturePositionName(DataRowView dataRowView)
        {
            return string.Format("{0}", dataRowView[_identifierColumnFieldName]);
        }

        /// <summary>
        /// Every selected row needs the "STATUS-DELETED" transition permission; the first row
        /// without it is named by its status text and nothing is deleted. After confirmation, where
        /// No is the default, the rows are checked against "DELETED" and the deletion is done as a
        /// status change to "DELETED", followed by a reload.
        /// </summary>
        private void btnDelete_Click(object sender, ItemClickEventArgs e)
        {
            var rowes = dgMain.SelectedItems?.Cast<DataRowView>().ToList();

            if (rowes?.Count > 0)
            {
                var deletedRow = rowes.FirstOrDefault(t => !PermissionSet.LocalPermissions["NomenclaturePosOn", t[_statusName].ToString().ToUpper() + "-DELETED"]);
                if (deletedRow != null)
                {
                    DXMessageBox.Show(this,
                        string.Format("Недостаточно прав для удаления в статусе '{0}'.",
                            deletedRow[_statusNameText]),
                        "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
                if (DXMessageBox.Show(this, string.Format("Вы действительно хотите удалить {0} позиций?", rowes.Count), "Внимание", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
                {
                    IsMainDataLoading = true;
                    var names = new Dictionary<int, string>();
                    foreach (var dataRowView in rowes)
                    {
                        var id = Convert.ToInt32(dataRowView[_identifierColumnFieldName]);
                        names[id] = NomenclaturePositionName(dataRowView);
                    }
                    _backroundWorker.UseBackgroundWorker((o, args) =>
                    {
                        try
                        {
                            args.Result = CheckNomenclaturePosition(names, "DELETED");
                        }
                        catch
                        {
                        }
                    },
                    (o, args) =>
                    {
                        if (GeneralMethods.ShowCheckResultsAndAsk(this, args.Result as List<ErrorMessage>,
                                    "",
                                    "", ""))
                        {

                            var statusChanged = ServerProxyCommon.Instance.ChangeNomenclaturePositionStatus(names.Keys.ToList(),
                                "DELETED");
                            if (statusChanged == true)
                            {
                                RefreshData();
                            }
                            else
                            {
                                DXMessageBox.Show(this, "Операция удаления не завершена.", "Ошибка",
                                     MessageBoxButton.OK, MessageBoxImage.Hand);
                            }
                        }
                        IsMainDataLoading = false;
                    });
                }
            }
        }

        /// <summary>
        /// Backs the Checker column with SelectedItemsIDs by position id, not by row index, so
        /// ticks follow rows through sorting and reloads. Setting true adds the id once and any
        /// other non-null value removes it; getting the value reports whether the id is in the
        /// list. Both are ignored while main data is loading.
        /// </summary>
        private void DgNomenclaturePoses_OnCustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (!IsMainDataLoading && e.Column.FieldName == "Checker")
            {
                var row = gcNomenclaturePoses.GetRowByListIndex(e.ListSourceRowIndex) as DataRowView;

                if (row != null)
                {
                    var currentId = Convert.ToInt32(row[_identifierColumnFieldName]);

                    if (e.IsSetData && e.Value != null)
                    {
                        if ((e.Value as bool?) == true && !SelectedItemsIDs.Contains(currentId))
                        {
                            SelectedItemsIDs.Add(currentId);
                        }
                        else if ((e.Value as bool?) != true)
                        {
                            SelectedItemsIDs.Remove(currentId);
                        }
                    }
                    else if (e.IsGetData)
                    {
                        e.Value = SelectedItemsIDs.Contains(currentId);
                    }
                }
            }
        }

        /// <summary>
        /// Posting the editor while the value changes makes the unbound setter run at once, instead
        /// of when the editor is closed.
        /// </summary>
        private void tvNomenclaturePoses_OnCellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            (sender as TableView)?.PostEditor();
        }

        private void DgNomenclaturePosesView_OnRowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Double-clicking opens the editor only with the Nomenclature Edit permission; the
            // toolbar handlers do not check it.
            if (!ViewEdit)
            {
                return;
            }
            int? posId = GetLastSelectedItem() != null
                ? (int?)Convert.ToInt32(GetLastSelectedItem()[_identifierColumnFieldName])
                : null;

            if (posId == null)
            {
                return;
            }
            EditPosition(posId);
        }

        /// <summary>
        /// Search is an alias with Select's value, so every comparison and switch treats the two
        /// alike.
        /// </summary>
        public enum FormMode
        {
            Default,
            Select,
            /// <summary>Поиск позиций для добавления в шаблон закупки: тот же выбор, что Select</summary>
            Search = Select
        }

        /// <summary>
        /// Built on first use from the NomenclaturePos_Status table of the AdditionalData dataset,
        /// skipping rows marked Deleted and pairing each status code with its text. If the dataset
        /// or table is missing, the list stays empty and is tried again on the next access.
        /// </summary>
        public List<ObjectStatus> StatusesList
        {
            get
            {
                if (_statusesList.Count == 0)
                {
                    var data = AdditionalData.Data as DataSet;
                    if (data?.Tables["NomenclaturePos_Status"]?.Rows != null)
                    {
                        var listDataRows = data.Tables["NomenclaturePos_Status"].Rows.Cast<DataRow>()
                            .Where(dr => dr.RowState != DataRowState.Deleted);
                        _statusesList =
                            listDataRows.Cast<DataRow>().Select(dataRow =>
                                new ObjectStatus(dataRow["NomenclaturePos_Status"].ToString(),
                                    dataRow["NomenclaturePos_Status_Text"].ToString())).ToList();
                    }
                }
                return _statusesList;
            }
        }

        /// <summary>
        /// Each permission property queries LocalPermissions on every read, so nothing is cached.
        /// </summary>
        public bool ViewHistory
        {
            get { return PermissionSet.LocalPermissions["Nomenclature", "ViewHistory"]; }
        }


        public bool ViewChangeStatus
        {
            get { return PermissionSet.LocalPermissions["Nomenclature", "ChangeStatus"]; }
        }
        public bool ViewEdit
        {
            get { return PermissionSet.LocalPermissions["Nomenclature", "Edit"]; }
        }

        public bool ViewAdd
        {
            get { return PermissionSet.LocalPermissions["Nomenclature", "Add"]; }
        }

        public bool ViewDelete
        {
            get { return PermissionSet.LocalPermissions["Nomenclature", "Delete"]; }
        }

        /// <summary>
        /// Column names used to read a row's status code and its display text.
        /// </summary>
        private string _statusName = "NomenclaturePos_Status";

        private string _statusNameText = "NomenclaturePos_Status_Text";
    }
}
