/*
 * Shows server data in a grid one page at a time, with a filter panel, an auto-filter row and
 * saved column layouts; derived controls supply the grid, panels, page counter, provider and
 * method name through virtual parts. On the first Loaded it wires events, builds columns from
 * register parameters, saves the base layout, loads the user's layout, sets up additional data and
 * requests the first page. FilterDictionary is the shared filter state: tiles, the auto-filter row
 * and menu actions write to it, RefreshData sends it with page bounds and records it for undo, and
 * InternalDataProvider_DataChanged fills the grid and page count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Serialization;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using Velvotra.Messages;
using Velvotra.Messages.Entities.Interfaces;

namespace Velvotra.Common.WPF.Tools.InternalControls
{
    /// <summary>
    /// Основа реестров: грид с постраничной загрузкой с сервера, панель фильтров, строка автофильтра,
    /// сохранение раскладки колонок.
    /// </summary>
    public partial class CustomUserControl : ITools, INotifyPropertyChanged
    {
        /// <summary>
        /// Описание колонки реестра из параметров реестров (GlobalOperatorInfo.RegistersData)
        /// </summary>
        public struct ColumnDataStruct
        {
            /// <summary>
            /// Field name of the grid column and key of its filter entry; columns, catalogs and
            /// filters are matched on it exactly.
            /// </summary>
            public string FieldName;
            public string Header;
            /// <summary>
            /// Name written into the server sort string instead of FieldName when it is set.
            /// </summary>
            public string SortingColumn;
            public string DisplayFormat;
            public bool AllowFilterSort;
            public int VisibleIndex;
            public bool ShowInColumnChooser;
            /// <summary>
            /// Becomes the column's FilterControlType Tag only if the number is a defined value of
            /// that enum.
            /// </summary>
            public int FilterControlTypeId;
            /// <summary>
            /// Table name inside the additional-data DataSet; the two members below bind combo
            /// boxes to that table's value and display columns.
            /// </summary>
            public string CatalogName;
            public string CatalogDisplayMember;
            public string CatalogValueMember;
        }

        /// <summary>
        /// Response table whose first cell holds the total row count; any other table is taken as
        /// grid data.
        /// </summary>
        private const string ROWS_COUNT_TABLE_NAME = "RowsCount";

        private readonly string _registerName;
        private bool _isMainDataLoading;
        /// <summary>
        /// Kept between pages and updated only by responses that carry a non-empty RowsCount table.
        /// </summary>
        private int _totalRowCount;
        /// <summary>
        /// Each RefreshData pushes a copy of the filters, so the top is the set of the last load;
        /// undo drops the top and reapplies the one beneath.
        /// </summary>
        private readonly Stack<FilterDictionary> _filterHistory = new Stack<FilterDictionary>();

        /// <summary>
        /// Without a register name the files are just "WPFParams" and "WPFBase", and the
        /// additional-data method looked for is "GetAdditionalData".
        /// </summary>
        public CustomUserControl() : this(null)
        {
        }

        public CustomUserControl(string registerName)
        {
            _registerName = registerName;
            // File names derive from the register name: "Contracts" gives "ContractsWPFParams" for
            // the user's layout and "ContractsWPFBase" for the base one.
            PARAMETRS_FILE_NAME = registerName + "WPFParams";
            BASE_FILE_NAME = registerName + "WPFBase";
            FilterDictionary = new FilterDictionary();
            // Setup waits for Loaded because the base constructor runs before a derived one, so
            // the overridden parts below can still be null here.
            Loaded += CustomUserControl_Loaded;
        }

        #region Части реестра (задают наследники)

        /// <summary>
        /// Each part defaults to null, and every feature that uses one checks for null and does
        /// nothing when the derived control supplies no such part.
        /// </summary>
        public virtual GridControl dgMain => null;
        public virtual StackPanelDropTarget stackPanelDropTarget => null;
        public virtual DockLayoutManager dockLM => null;
        public virtual BarManager bm => null;
        public virtual Bar ToolbarPanel => null;
        public virtual UC_PageCounter pageCounter => null;
        public virtual LayoutPanel FiltersPanel => null;
        public virtual LayoutPanel ControlInspectorPanel => null;
        public virtual AsyncObjectDataProvider InternalDataProvider => null;

        /// <summary>
        /// Справочники реестра: ресурс AdditionalData разметки, иначе источник DataContext реестра
        /// (реестр документов держит справочники в FilterData, шаблоны закупок создают их в коде)
        /// </summary>
        protected ObjectDataProvider AdditionalData => TryFindResource("AdditionalData") as ObjectDataProvider ?? DataContext as ObjectDataProvider;

        /// <summary>
        /// Отдельная плашка фильтра вне панели (её значение идёт в FilterDictionary по её полю)
        /// </summary>
        public virtual CustomFilterControl CustomFilter => null;

        /// <summary>
        /// Метод SqlDataProvider, отдающий страницу данных реестра
        /// </summary>
        protected virtual string InternalDataProviderMethodName => null;

        /// <summary>
        /// Имя реестра в параметрах реестров (GlobalOperatorInfo.RegistersData), по нему строятся колонки
        /// </summary>
        protected virtual string synchronizeColumnsParametrName => null;

        /// <summary>
        /// Колонка - ключ строки
        /// </summary>
        protected virtual string UniqueColumnName => null;

        #endregion

        #region Состояние

        /// <summary>
        /// Read by the panel, the auto-filter row and RefreshData; ApplyFilterDictionary replaces
        /// it wholesale, everything else edits it in place.
        /// </summary>
        public FilterDictionary FilterDictionary { get; set; }

        /// <summary>
        /// Колонки реестра из параметров реестров; null, если параметры не получены
        /// </summary>
        protected ColumnDataStruct[] ColumnsDataDB;

        /// <summary>
        /// Колонка фильтра по умолчанию (ставится, когда не задан ни один фильтр)
        /// </summary>
        protected string DEFAULT_FILTER_COLUMN_NAME;

        /// <summary>
        /// true - данные грузятся и без фильтров, без вопроса о фильтре по умолчанию
        /// </summary>
        protected bool AllowEmptyFilter;

        /// <summary>
        /// Поля фильтров панели из сохранённых параметров
        /// </summary>
        protected List<string> FiltersItems;

        /// <summary>
        /// Файл параметров грида пользователя
        /// </summary>
        protected string PARAMETRS_FILE_NAME;

        /// <summary>
        /// Файл исходной раскладки грида (сохраняется при первой загрузке, к ней возвращают "параметры по умолчанию")
        /// </summary>
        protected string BASE_FILE_NAME;

        /// <summary>
        /// A derived control that builds its layout itself sets this, so Loaded skips column sync,
        /// the base-layout save and the user-layout load.
        /// </summary>
        public bool IsConstructed { get; set; }

        /// <summary>
        /// One-based number of the page's first row: page 3 at 30 rows per page gives (3 - 1) * 30
        /// + 1 = 61; without a page counter it is 1.
        /// </summary>
        public int FirstPageRowNumber =>
            pageCounter == null ? 1 : (pageCounter.CurrentPageNumber - 1) * PageRowCount + 1;

        /// <summary>
        /// Строк на странице
        /// </summary>
        protected int PageRowCount => pageCounter?.CountOnPage ?? 30;

        /// <summary>
        /// Число страниц выборки
        /// </summary>
        protected int GridDataPageCount => (GridDataRowCount() + PageRowCount - 1) / PageRowCount;

        public int SelectedAuthorizedAgencyId => GlobalOperatorInfo.SelectedAuthorizedAgencyId;

        public bool IsMainDataLoading
        {
            get { return _isMainDataLoading; }
            set
            {
                // The change is raised on every set, even when the value is the same.
                _isMainDataLoading = value;
                OnPropertyChanged("IsMainDataLoading");
            }
        }

        /// <summary>
        /// A missing grid or selection makes the lifted comparison false, so both properties read
        /// false then.
        /// </summary>
        public bool IsSingleRowSelected => dgMain?.SelectedItems?.Count == 1;

        public bool IsManySelected => dgMain?.SelectedItems?.Count > 1;

        public DataRowView GetLastSelectedItem()
        {
            var selected = dgMain?.SelectedItems;
            // With a selection the last selected row wins, otherwise the focused item; anything
            // that is not a DataRowView gives null.
            return selected?.Count > 0 ? selected[selected.Count - 1] as DataRowView : dgMain?.SelectedItem as DataRowView;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// То же с вторым аргументом, как его передают вызывающие (UC_Plan: null); аргумент не используется.
        /// </summary>
        public void OnPropertyChanged(string name, object value)
        {
            OnPropertyChanged(name);
        }

        #endregion

        #region Первая загрузка

        /// <summary>
        /// Loaded fires again whenever the control re-enters the visual tree; this flag keeps
        /// wiring and the first load to a single run.
        /// </summary>
        private bool _isLoadedOnce;

        private void CustomUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (_isLoadedOnce)
                return;
            _isLoadedOnce = true;

            SetPanelOwner();
            if (pageCounter != null)
            {
                // Removing before adding leaves exactly one subscription even if the same handler
                // was already attached elsewhere.
                pageCounter.SelectedPageIndexChanged -= PageCounter_SelectedPageIndexChanged;
                pageCounter.SelectedPageIndexChanged += PageCounter_SelectedPageIndexChanged;
                pageCounter.CountOnPageChanged -= PageCounter_CountOnPageChanged;
                pageCounter.CountOnPageChanged += PageCounter_CountOnPageChanged;
            }
            if (CustomFilter != null)
            {
                // The tile's value goes into FilterDictionary under its field name, skipped when
                // the name is empty, and is mirrored to the auto-filter row; data reloads only
                // with the next RefreshData.
                CustomFilter.ValueUpdated += (s, args) =>
                {
                    if (!string.IsNullOrEmpty(CustomFilter.FilterFieldName))
                        FilterDictionary[CustomFilter.FilterFieldName] = CustomFilter.FilterDataItem;
                    RefreshAutoFilterRowValues();
                };
            }
            if (InternalDataProvider != null)
            {
                InternalDataProvider.DataChanged -= InternalDataProvider_DataChanged;
                InternalDataProvider.DataChanged += InternalDataProvider_DataChanged;
            }

            // Реестр, сам не загрузивший раскладку в конструкторе: колонки, исходная раскладка, параметры пользователя
            if (!IsConstructed)
            {
                // Order matters: columns must exist before filter types and permissions are
                // applied, the base layout is saved after them so "default parameters" return to
                // this state, and the user's layout is loaded last so it overrides it.
                SynchronizeColumnData();
                ApplyAutoFilterTemplates();
                ApplyColumnsPremissionsScheme();
                SaveParams(BASE_FILE_NAME);
                LoadGridParams(PARAMETRS_FILE_NAME);
                IsConstructed = true;
            }
            // The additional-data provider is configured before the first page is requested; if
            // its catalogs have not arrived yet, a combo-box default filter cannot be set during
            // that request.
            LoadAdditionalData();
            RefreshData();
        }

        /// <summary>
        /// Панель фильтров берёт данные плашек из FilterDictionary этого реестра
        /// </summary>
        private void SetPanelOwner()
        {
            if (stackPanelDropTarget != null)
                stackPanelDropTarget.Owner = this;
        }

        /// <summary>
        /// Справочники фильтров: метод SqlDataProvider, названный разметкой (MethodName без источника),
        /// иначе Get{реестр}AdditionalData; разметка, задавшая и источник, и метод, грузит сама
        /// </summary>
        private void LoadAdditionalData()
        {
            var additionalData = AdditionalData;
            // Nothing is done without a provider, when it already holds an instance, or when
            // markup gave both type and method, since such a provider loads by itself.
            if (additionalData == null || additionalData.ObjectInstance != null
                || additionalData.ObjectType != null && !string.IsNullOrEmpty(additionalData.MethodName))
                return;
            // A method name from markup wins; otherwise register "Contracts" gives
            // "GetContractsAdditionalData".
            var methodName = string.IsNullOrEmpty(additionalData.MethodName) ? "Get" + _registerName + "AdditionalData" : additionalData.MethodName;
            // Only a public parameterless method of SqlDataProvider qualifies; otherwise the
            // provider is left untouched.
            if (typeof(SqlDataProvider).GetMethod(methodName, Type.EmptyTypes) == null)
                return;
            // Inside DeferRefresh both properties change with a single reload when the block is
            // disposed, not one per property.
            using (additionalData.DeferRefresh())
            {
                if (additionalData.ObjectType == null)
                    additionalData.ObjectType = typeof(SqlDataProvider);
                additionalData.MethodName = methodName;
            }
        }

        #endregion

        #region Колонки

        /// <summary>
        /// Колонки реестра synchronizeColumnsParametrName из параметров реестров; грид получает недостающие
        /// </summary>
        protected virtual void SynchronizeColumnData()
        {
            ColumnsDataDB = SynchronizeGridColumns(dgMain, synchronizeColumnsParametrName);
        }

        /// <summary>
        /// Колонки реестра registerName; в грид добавляются те, которых в нём нет
        /// </summary>
        private protected static ColumnDataStruct[] SynchronizeGridColumns(GridControl grid, string registerName)
        {
            // An empty name or unknown register yields null, which leaves ColumnsDataDB null and
            // turns off filter types, catalogs and sort-column mapping.
            var registerData = string.IsNullOrEmpty(registerName) ? null : GlobalOperatorInfo.GetRegisterData(registerName);
            var columnsData = registerData?.ColumnsData?.Select(column => new ColumnDataStruct
            {
                FieldName = column.FieldName,
                Header = column.Header,
                SortingColumn = column.SortingFieldName,
                DisplayFormat = column.DisplayFormat,
                AllowFilterSort = column.AllowFilterSort,
                VisibleIndex = column.VisibleIndex,
                ShowInColumnChooser = column.ShowInColumnChooser,
                FilterControlTypeId = column.FilterControlTypeId,
                CatalogName = column.CatalogName,
                CatalogDisplayMember = column.CatalogDisplayMember,
                CatalogValueMember = column.CatalogValueMember
            }).ToArray();
            // The descriptions are returned even without a grid, so callers that only need them
            // still get them.
            if (grid == null || columnsData == null)
                return columnsData;
            // Only columns absent from the grid are added, in VisibleIndex order; columns declared
            // in markup are not rebuilt here.
            foreach (var columnData in columnsData.Where(c => grid.Columns[c.FieldName] == null).OrderBy(c => c.VisibleIndex))
            {
                grid.Columns.Add(new GridColumn
                {
                    FieldName = columnData.FieldName,
                    Header = columnData.Header,
                    VisibleIndex = columnData.VisibleIndex,
                    ShowInColumnChooser = columnData.ShowInColumnChooser,
                    AllowSorting = columnData.AllowFilterSort ? DevExpress.Utils.DefaultBoolean.True : DevExpress.Utils.DefaultBoolean.False,
                    AllowAutoFilter = columnData.AllowFilterSort
                });
            }
            return columnsData;
        }

        /// <summary>
        /// Вид фильтра колонок (Tag) по параметрам реестра
        /// </summary>
        protected virtual void ApplyAutoFilterTemplates()
        {
            if (dgMain == null || ColumnsDataDB == null)
                return;
            foreach (var column in dgMain.Columns)
            {
                var columnData = GetColumnData(column.FieldName);
                if (columnData == null)
                    continue;
                // Applies to every described column, markup columns included, so the parameters
                // decide where the auto-filter row accepts input.
                column.AllowAutoFilter = columnData.Value.AllowFilterSort;
                // A Tag set in markup is kept; an undefined type id leaves Tag null, and filters
                // on such a column fall back to text.
                if (column.Tag == null && Enum.IsDefined(typeof(FilterControlType), columnData.Value.FilterControlTypeId))
                    column.Tag = (FilterControlType)columnData.Value.FilterControlTypeId;
            }
        }

        /// <summary>
        /// Видимость и доступность колонок и кнопок по правам; схему задаёт каждый реестр
        /// </summary>
        protected virtual void ApplyColumnsPremissionsScheme()
        {
        }

        /// <summary>
        /// Linear search for the first match; the nullable result tells "no description" apart from
        /// a default struct.
        /// </summary>
        private ColumnDataStruct? GetColumnData(string fieldName)
        {
            if (ColumnsDataDB == null)
                return null;
            foreach (var columnData in ColumnsDataDB)
                if (columnData.FieldName == fieldName)
                    return columnData;
            return null;
        }

        #endregion

        #region Параметры грида

        /// <summary>
        /// Relative path per agency: agency 12 and file "ContractsWPFParams" give
        /// Params\12\FormParams\ContractsWPFParams.filters.
        /// </summary>
        private string FiltersFileName(string fileName) =>
            string.Format(@"Params\{0}\FormParams\{1}.filters", SelectedAuthorizedAgencyId, fileName);

        /// <summary>
        /// Сохраняет раскладку грида и поля панели фильтров
        /// </summary>
        protected virtual void SaveParams(string fileName)
        {
            if (dgMain == null || string.IsNullOrEmpty(fileName))
                return;
            Utils.SaveGridParams(dgMain, fileName, SelectedAuthorizedAgencyId);
            // One field name per line; without a filter panel an empty file is written.
            File.WriteAllLines(FiltersFileName(fileName), stackPanelDropTarget?.FilterFieldNames ?? new List<string>());
        }

        /// <summary>
        /// Загружает раскладку грида и поля панели фильтров (FiltersItems), затем LoadGridParamsAdditionalActions
        /// </summary>
        protected virtual void LoadGridParams(string fileName)
        {
            if (dgMain == null || string.IsNullOrEmpty(fileName))
                return;
            // Set again here so the panel has its owner even when layout loading runs before
            // Loaded.
            SetPanelOwner();
            Utils.LoadGridParams(dgMain, fileName, SelectedAuthorizedAgencyId);
            // FiltersItems stays null when no filters file exists and is an empty list for an
            // empty file, so derived actions can tell the two apart.
            FiltersItems = File.Exists(FiltersFileName(fileName)) ? File.ReadAllLines(FiltersFileName(fileName)).ToList() : null;
            LoadGridParamsAdditionalActions();
        }

        /// <summary>
        /// Действия после загрузки параметров грида (наследники ставят фильтры FiltersItems в панель)
        /// </summary>
        protected virtual void LoadGridParamsAdditionalActions()
        {
        }

        /// <summary>
        /// Действия после возврата к исходной раскладке
        /// </summary>
        protected virtual void ReLoadGridParamsAdditionalActions()
        {
        }

        private void DropGridParams()
        {
            // The user's file is not touched; reverting only reloads the base layout until the
            // user saves again.
            stackPanelDropTarget?.ClearPanel();
            LoadGridParams(BASE_FILE_NAME);
            ReLoadGridParamsAdditionalActions();
        }

        protected void btnSaveGridParams_Click(object sender, RoutedEventArgs e) => SaveParams(PARAMETRS_FILE_NAME);

        protected void btnLoadGridParams_Click(object sender, RoutedEventArgs e) => LoadGridParams(PARAMETRS_FILE_NAME);

        protected void btnDropGridParams_Click(object sender, RoutedEventArgs e) => DropGridParams();

        protected void bbiSaveParams_ItemClick(object sender, RoutedEventArgs e) => SaveParams(PARAMETRS_FILE_NAME);

        protected void bbiLoadParams_ItemClick(object sender, RoutedEventArgs e) => LoadGridParams(PARAMETRS_FILE_NAME);

        protected void bbiDefaultParams_ItemClick(object sender, RoutedEventArgs e) => DropGridParams();

        /// <summary>
        /// Колонки GridColumn при восстановлении раскладки создаются заново
        /// </summary>
        protected void CreatecollectionItemDelegate(object sender, XtraCreateCollectionItemEventArgs e)
        {
            // Layout restore asks for new items of the Columns collection; a plain GridColumn is
            // supplied so saved columns can be rebuilt.
            if (e.CollectionName == "Columns")
                e.CollectionItem = new GridColumn();
        }

        /// <summary>
        /// В раскладку пишутся только колонки с полем данных
        /// </summary>
        protected void ShouldSerializeCollectionItemDelegate(object sender, XtraShouldSerializeCollectionItemEventArgs e)
        {
            // Columns without a field name are not saved, so restoring a layout never recreates
            // them.
            var column = e.Item as GridColumn;
            if (column != null)
                e.ShouldSerialize = !string.IsNullOrEmpty(column.FieldName);
        }

        #endregion

        #region Загрузка данных

        /// <summary>
        /// Загружает текущую страницу с сервера по FilterDictionary
        /// </summary>
        public virtual void RefreshData()
        {
            var provider = InternalDataProvider;
            // Without a provider or method name nothing loads and no history entry is pushed.
            if (provider == null || string.IsNullOrEmpty(InternalDataProviderMethodName))
                return;

            // Asks only when empty filters are not allowed, a default column is set and every
            // filter is empty; answering No loads with no filter.
            if (!AllowEmptyFilter && !string.IsNullOrEmpty(DEFAULT_FILTER_COLUMN_NAME) && IsFilterEmpty()
                && DXMessageBox.Show(GetMessageForDefaultFilter(), "Внимание", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                SetDefaultFilter();
            }

            // Pushed on each load, page changes included, so the same set can appear several times
            // in a row.
            _filterHistory.Push(FilterDictionary.Clone());
            IsMainDataLoading = true;
            if (provider.ObjectType == null && provider.ObjectInstance == null)
            {
                // Смена ObjectType сразу перечитывает источник: без метода он лишь создаёт SqlDataProvider,
                // это делается синхронно, чтобы такой ответ не пришёл позже ответа с данными
                var isAsynchronous = provider.IsAsynchronous;
                provider.IsAsynchronous = false;
                provider.ObjectType = typeof(SqlDataProvider);
                provider.IsAsynchronous = isAsynchronous;
            }
            provider.MethodName = InternalDataProviderMethodName;
            // Arguments in the order the server method takes them: filters, the selected agency id
            // (null if none), first row number and page size; page 2 at 50 rows sends 51 and 50.
            provider.MethodParameters.Clear();
            provider.MethodParameters.Add(new object[]
            {
                FilterDictionary,
                GlobalOperatorInfo.SelectedAuthorizedAgency?.Id,
                FirstPageRowNumber,
                PageRowCount
            });
            provider.DeferRefresh();
        }

        private bool IsFilterEmpty()
        {
            // An empty dictionary counts as empty since All holds over no items; text of only
            // spaces and dashes such as " - " also counts as empty, provided no combo values or
            // null-inclusion are set.
            return FilterDictionary.Keys.Select(key => FilterDictionary[key])
                .All(filterData => filterData == null || string.IsNullOrEmpty(filterData.GetFilterTextValue?.Trim(' ', '-'))
                                   && string.IsNullOrEmpty(filterData.ComboBoxValues) && !filterData.IncludeNullValues);
        }

        public virtual string GetMessageForDefaultFilter()
        {
            return "Не задан ни один фильтр. Установить фильтр по умолчанию?";
        }

        /// <summary>
        /// Значение фильтра по умолчанию из строк справочника: первая строка (значение, текст)
        /// </summary>
        public virtual object[] GetComboboxValue(IEnumerable<DataRow> comboBoxRows)
        {
            // Value from the first column and text from the second of the first catalog row; no
            // rows give null and then no default filter is set.
            var row = comboBoxRows?.FirstOrDefault();
            return row == null ? null : new[] { row.ItemArray[0], row.ItemArray[1] };
        }

        private void SetDefaultFilter()
        {
            // When the column is missing or not a combo box, the entry carries only the field
            // name.
            var column = dgMain?.Columns[DEFAULT_FILTER_COLUMN_NAME];
            var catalog = GetCatalogTable(DEFAULT_FILTER_COLUMN_NAME);
            if (column != null && column.Tag is FilterControlType && (FilterControlType)column.Tag == FilterControlType.ComboBox)
            {
                // Значение списка - из справочника колонки; пока справочник не получен, фильтр не ставится
                var comboBoxValue = catalog == null ? null : GetComboboxValue(catalog.Rows.Cast<DataRow>());
                if (comboBoxValue != null)
                    FilterDictionary[DEFAULT_FILTER_COLUMN_NAME] = new FilterData(DEFAULT_FILTER_COLUMN_NAME, comboBoxValue);
            }
            else
            {
                FilterDictionary[DEFAULT_FILTER_COLUMN_NAME] = new FilterData(DEFAULT_FILTER_COLUMN_NAME);
            }
            // Only the auto-filter row is updated here; the data is loaded by the RefreshData that
            // asked for the default.
            RefreshAutoFilterRowValues();
        }

        /// <summary>
        /// Число строк выборки на сервере (таблица RowsCount ответа)
        /// </summary>
        protected virtual int GridDataRowCount()
        {
            return _totalRowCount;
        }

        protected void InternalDataProvider_DataChanged(object sender, EventArgs e)
        {
            // Falls back to InternalDataProvider when the sender is not an ObjectDataProvider.
            var provider = sender as ObjectDataProvider ?? InternalDataProvider;
            // запрос без метода - это обновление при создании поставщика из разметки (у него ещё нет источника), не загрузка реестра
            if (provider?.Error != null && !string.IsNullOrEmpty(provider.MethodName))
                DXMessages.ErrorMessages.ShowDialog("Не удалось получить данные реестра.", "Ошибка", provider.Error.Message);

            var data = provider?.Data as DataSet;
            if (data != null && dgMain != null)
            {
                // The total is Convert.ToInt32 of the first cell; a response without the table
                // keeps the previous total.
                if (data.Tables.Contains(ROWS_COUNT_TABLE_NAME) && data.Tables[ROWS_COUNT_TABLE_NAME].Rows.Count > 0)
                    _totalRowCount = Convert.ToInt32(data.Tables[ROWS_COUNT_TABLE_NAME].Rows[0][0]);
                // The first table not named RowsCount feeds the grid; a response holding only the
                // count table leaves the grid without a source.
                dgMain.ItemsSource = data.Tables.Cast<DataTable>().FirstOrDefault(table => table.TableName != ROWS_COUNT_TABLE_NAME);
                // Pages round up: 95 rows at 30 per page give (95 + 29) / 30 = 4; zero rows give
                // zero pages.
                if (pageCounter != null)
                    pageCounter.PageCount = GridDataPageCount;
            }
            // Источник, сам отдающий таблицу строк (реестр документов): грид берёт её привязкой, число строк - GridDataRowCount
            if (provider?.Data is DataTable && pageCounter != null)
                pageCounter.PageCount = GridDataPageCount;
            // Cleared even after an error, so the loading flag does not stay on.
            IsMainDataLoading = false;
        }

        protected virtual void AdditionalData_DataChanged(object sender, EventArgs e)
        {
            stackPanelDropTarget?.UpdateFilterPanelData();
        }

        protected virtual void dgMain_ItemsSourceChanged(object sender, ItemsSourceChangedEventArgs e)
        {
            RefreshAutoFilterRowValues();
        }

        protected void PageCounter_SelectedPageIndexChanged(object sender, EventArgs e)
        {
            RefreshData();
        }

        protected void PageCounter_CountOnPageChanged(object sender, EventArgs e)
        {
            // Back to the first page, since the old page number may lie beyond the new page count.
            pageCounter?.SetCurrentPageNumber(1);
            RefreshData();
        }

        protected void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshData();
        }

        /// <summary>
        /// Сортировка на сервере: меняется строка сортировки FilterDictionary, при её смене данные перечитываются
        /// </summary>
        protected virtual void dgMain_OnCustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            var sortingColumn = GetColumnData(e.Column.FieldName)?.SortingColumn;
            // Rows already on the page are compared locally so the grid shows an order at once;
            // the server order is set through the sort string.
            e.Result = Comparer.Default.Compare(e.Value1, e.Value2);
            e.Handled = true;
            // The event fires for each compared pair, so only the call that actually changes the
            // sort string queues a reload, and BeginInvoke runs it after the sort finishes.
            if (FilterDictionary.SetSortingString(string.IsNullOrEmpty(sortingColumn) ? e.Column.FieldName : sortingColumn,
                    e.SortOrder == DevExpress.Data.ColumnSortOrder.Descending ? "DESC" : "ASC"))
            {
                Dispatcher.BeginInvoke(new Action(RefreshData));
            }
        }

        protected void dgMain_CustomGroupDisplayText(object sender, CustomGroupDisplayTextEventArgs e)
        {
            // Date groups show only the date part, so all times of one day fall under one heading.
            if (e.Value is DateTime)
                e.DisplayText = ((DateTime)e.Value).ToShortDateString();
        }

        #endregion

        #region Фильтры

        /// <summary>
        /// Снимает все фильтры, кроме закреплённых в панели
        /// </summary>
        public void ClearFilter()
        {
            // Frozen tiles are the first FrozenFiltersCount filter controls in the panel; their
            // entries keep their values, and entries without a field name are dropped.
            var frozenFilters = stackPanelDropTarget?.Children.OfType<CustomFilterControl>()
                .Take(stackPanelDropTarget.FrozenFiltersCount)
                .Select(filterControl => filterControl.FilterDataItem)
                .Where(filterData => !string.IsNullOrEmpty(filterData?.FieldName)).ToList() ?? new List<FilterData>();
            FilterDictionary.Clear();
            foreach (var filterData in frozenFilters)
                FilterDictionary[filterData.FieldName] = filterData;
            stackPanelDropTarget?.ClearPanel();
            RefreshAutoFilterRowValues();
        }

        /// <summary>
        /// Переносит значения FilterDictionary в строку автофильтра грида
        /// </summary>
        public void RefreshAutoFilterRowValues()
        {
            if (dgMain == null)
                return;
            foreach (var column in dgMain.Columns)
            {
                var filterData = FilterDictionary[column.FieldName];
                // Combo-box values take precedence over text; a column without an entry gets its
                // cell cleared.
                column.AutoFilterValue = filterData == null ? null
                    : !string.IsNullOrEmpty(filterData.ComboBoxValues) ? (object)filterData.ComboBoxValues : filterData.GetFilterTextValue;
            }
        }

        /// <summary>
        /// Справочник значений колонки из дополнительных данных реестра
        /// </summary>
        private DataTable GetCatalogTable(string fieldName)
        {
            var catalogName = GetColumnData(fieldName)?.CatalogName;
            var additionalData = AdditionalData?.Data as DataSet;
            // Null unless the column names a catalog and the additional data is a DataSet holding
            // that table.
            return !string.IsNullOrEmpty(catalogName) && additionalData != null && additionalData.Tables.Contains(catalogName)
                ? additionalData.Tables[catalogName] : null;
        }

        /// <summary>
        /// Список значений плашки-списка панели фильтров
        /// </summary>
        internal void SetFilterItemsSource(CustomFilterControl filterControl)
        {
            var columnData = GetColumnData(filterControl.FilterFieldName);
            var catalog = GetCatalogTable(filterControl.FilterFieldName);
            // Without a description or catalog the tile keeps whatever list it had.
            if (columnData == null || catalog == null)
                return;
            filterControl.ValueMember = columnData.Value.CatalogValueMember;
            filterControl.DisplayMember = columnData.Value.CatalogDisplayMember;
            filterControl.ItemsSource = catalog.DefaultView;
        }

        private FilterData GetOrAddFilterData(string fieldName, FilterControlType filterControlType)
        {
            var filterData = FilterDictionary[fieldName];
            // A new entry gets the given control type; an existing entry keeps its own.
            if (filterData == null)
            {
                filterData = new FilterData { FieldName = fieldName, FilterControlType = filterControlType };
                FilterDictionary[fieldName] = filterData;
            }
            return filterData;
        }

        /// <summary>
        /// Колонка ячейки строки автофильтра, в которой стоит редактор
        /// </summary>
        private static ColumnBase GetAutoFilterColumn(object sender)
        {
            // Editors in the auto-filter row have the cell's GridCellData as DataContext, which
            // leads to the column; content elements are covered as well.
            var dataContext = (sender as FrameworkElement)?.DataContext ?? (sender as FrameworkContentElement)?.DataContext;
            return (dataContext as GridCellData)?.Column;
        }

        protected void ComboBoxEdit_OnLoaded(object sender, RoutedEventArgs e)
        {
            var comboBoxEdit = sender as ComboBoxEdit;
            var column = GetAutoFilterColumn(sender);
            if (comboBoxEdit == null || column == null)
                return;
            var columnData = GetColumnData(column.FieldName);
            var catalog = GetCatalogTable(column.FieldName);
            // Bound only while the editor has no list yet, so reloading the editor does not
            // replace its items.
            if (comboBoxEdit.ItemsSource == null && columnData != null && catalog != null)
            {
                comboBoxEdit.ValueMember = columnData.Value.CatalogValueMember;
                comboBoxEdit.DisplayMember = columnData.Value.CatalogDisplayMember;
                comboBoxEdit.ItemsSource = catalog.DefaultView;
            }
        }

        protected void ComboBoxEdit_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            var comboBoxEdit = sender as ComboBoxEdit;
            var column = GetAutoFilterColumn(sender);
            if (comboBoxEdit == null || column == null)
                return;
            // A multi-select editor returns a collection, and a string is excluded because it is
            // itself enumerable; selecting 3, null and 7 stores "3,7".
            var values = comboBoxEdit.EditValue is IEnumerable && !(comboBoxEdit.EditValue is string)
                ? ((IEnumerable)comboBoxEdit.EditValue).Cast<object>().ToList()
                : new List<object> { comboBoxEdit.EditValue };
            var filterData = GetOrAddFilterData(column.FieldName, FilterControlType.ComboBox);
            filterData.ComboBoxValues = string.Join(",", values.Where(value => value != null));
            filterData.TextValue = comboBoxEdit.Text;
            stackPanelDropTarget?.UpdateFilterPanelData();
            // A combo-box choice reloads the data at once.
            RefreshData();
        }

        protected void AutoFilterRowCell_TextChanging(object sender, EditValueChangingEventArgs e)
        {
            var column = GetAutoFilterColumn(sender);
            // Typing only records the text; the data reloads when the cell's button is pressed.
            if (column != null)
                GetOrAddFilterData(column.FieldName, FilterControlType.InputText).TextValue = e.NewValue?.ToString();
        }

        protected void beAutoFilterCustomersRowTemplateControl_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            stackPanelDropTarget?.UpdateFilterPanelData();
            RefreshData();
        }

        protected void btnClearAutoFilterItemValue_Click(object sender, RoutedEventArgs e)
        {
            var column = GetAutoFilterColumn(sender);
            if (column == null)
                return;
            // The entry stays with its values cleared, so its panel tile remains.
            FilterDictionary[column.FieldName]?.Clear();
            column.AutoFilterValue = null;
            stackPanelDropTarget?.UpdateFilterPanelData();
            RefreshData();
        }

        /// <summary>
        /// Поле, к которому относится элемент строки автофильтра: колонка ячейки или имя поля в DataContext
        /// </summary>
        private static string GetAutoFilterFieldName(object sender)
        {
            var dataContext = (sender as FrameworkElement)?.DataContext;
            // Outside a grid cell the DataContext itself may be the field name, as with popup
            // content bound to it.
            return GetAutoFilterColumn(sender)?.FieldName ?? (dataContext as string);
        }

        /// <summary>
        /// Окно фильтра ячейки (период дат/чисел, КБК) при открытии показывает последний применённый фильтр поля
        /// </summary>
        protected void DateTimeGroup_PopupOpened(object sender, RoutedEventArgs e)
        {
            var fieldName = GetAutoFilterFieldName(sender);
            var filterData = fieldName == null ? null : FilterDictionary[fieldName];
            // A KBK part always gets a value, empty when no filter is stored, and nothing else is
            // done for it.
            var kbkPart = sender as KBKCustomFilterControl_PART;
            if (kbkPart != null)
            {
                var kbkValue = new KBKDataStruct { KBKTextValue = filterData?.TextValue };
                kbkValue.SplitCode();
                kbkPart.KBKValue = kbkValue;
                return;
            }
            var grid = sender as Grid;
            // Date and number editors are found by name among the grid's direct children.
            if (grid == null || filterData == null)
                return;
            foreach (var child in grid.Children.OfType<FrameworkElement>())
            {
                switch (child.Name)
                {
                    case "DateBeg":
                        child.SetValue(BaseEdit.EditValueProperty, filterData.DateBeg);
                        break;
                    case "DateEnd":
                        child.SetValue(BaseEdit.EditValueProperty, filterData.DateEnd);
                        break;
                    case "IncludeNullValues":
                        (child as CheckBox).IsChecked = filterData.IncludeNullValues;
                        break;
                    case "DecimalBeg":
                        // Number bounds are shown as text of the stored integers.
                        child.SetValue(TextEditBase.TextProperty, filterData.DecimalPeriodBeg.ToString());
                        break;
                    case "DecimalEnd":
                        child.SetValue(TextEditBase.TextProperty, filterData.DecimalPeriodEnd.ToString());
                        break;
                }
            }
        }

        /// <summary>
        /// Применить фильтр из окна ячейки: поля DateBeg/DateEnd, IncludeNullValues, DecimalBeg/DecimalEnd
        /// (пустая или нулевая верхняя граница числа - без ограничения)
        /// </summary>
        protected void controlButtonDatetimeGroup_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            // The button must sit directly in the popup's Grid, whose named children supply the
            // values.
            var grid = button?.Parent as Grid;
            var fieldName = GetAutoFilterFieldName(sender);
            if (grid == null || string.IsNullOrEmpty(fieldName))
                return;
            // A new entry replaces the old one whole, so text or combo values stored for the field
            // before are dropped.
            var filterData = new FilterData { FieldName = fieldName };
            foreach (var child in grid.Children.OfType<FrameworkElement>())
            {
                switch (child.Name)
                {
                    case "DateBeg":
                        filterData.DateBeg = (DateTime?)((DateEdit)child).EditValue;
                        break;
                    case "DateEnd":
                        filterData.DateEnd = (DateTime?)((DateEdit)child).EditValue;
                        break;
                    case "IncludeNullValues":
                        filterData.IncludeNullValues = ((CheckBox)child).IsChecked.GetValueOrDefault();
                        break;
                    case "DecimalBeg":
                        int decimalBeg;
                        // Unparsable text leaves the lower bound at its default.
                        if (int.TryParse(((TextEdit)child).Text, out decimalBeg))
                            filterData.DecimalPeriodBeg = decimalBeg;
                        break;
                    case "DecimalEnd":
                        int decimalEnd;
                        // Empty, non-numeric or zero text gives int.MaxValue, an open upper bound:
                        // "" gives 2147483647, "500" gives 500.
                        filterData.DecimalPeriodEnd = int.TryParse(((TextEdit)child).Text, out decimalEnd) && decimalEnd != 0 ? decimalEnd : int.MaxValue;
                        break;
                }
            }
            // The lifted comparison is false when either date is null, so open-ended ranges pass;
            // only a start after an end is refused, and nothing is applied then.
            if (filterData.DateBeg > filterData.DateEnd)
            {
                DXMessageBox.Show("Дата начала временного промежутка не может быть больше даты окончания этого промежутка", "Внимание", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            // The control type comes from the column's Tag, so the server reads the entry as a
            // date, number or other range.
            filterData.SetFilterControlTypeValue(dgMain?.Columns[fieldName]?.Tag);
            FilterDictionary[fieldName] = filterData;
            stackPanelDropTarget?.UpdateFilterPanelData();
            RefreshAutoFilterRowValues();
            RefreshData();
        }

        protected void BeKBK_PopupOpening(object sender, OpenPopupEventArgs e)
        {
            var column = GetAutoFilterColumn(sender);
            var popup = sender as PopupBaseEdit;
            // The popup's Tag carries the stored text so its content can show the current code.
            if (popup != null && column != null)
                popup.Tag = FilterDictionary[column.FieldName]?.TextValue;
        }

        /// <summary>
        /// Закрытие окна КБК: собранный код становится фильтром колонки
        /// </summary>
        protected void BeKBK_OnPopupClosing(object sender, RoutedEventArgs e)
        {
            var kbkPart = sender as KBKCustomFilterControl_PART;
            var column = GetAutoFilterColumn(sender);
            if (kbkPart == null || column == null)
                return;
            var kbkValue = kbkPart.KBKValue;
            kbkValue.SetKBKValue();
            // The filter is recorded and the row updated, but the data loads only with the next
            // RefreshData.
            GetOrAddFilterData(column.FieldName, FilterControlType.KBKControl).TextValue = kbkValue.KBKTextValue;
            RefreshAutoFilterRowValues();
        }

        /// <summary>
        /// Фильтр по значению текущей ячейки: текст; наследники задают значения списков
        /// </summary>
        protected virtual void SetFilterItemDataFromCellValue(FilterData filterData)
        {
        }

        protected virtual int SetFilterDecimalPeriodBegFromCelllValue()
        {
            // The base versions use the focused cell for both ends, so the range is exactly that
            // value; Convert.ToInt32 of a null cell gives 0, making the range 0 to 0.
            return Convert.ToInt32(dgMain.GetFocusedRowCellValue(dgMain.CurrentColumn.FieldName));
        }

        protected virtual int SetFilterDecimalPeriodEndFromCelllValue()
        {
            return Convert.ToInt32(dgMain.GetFocusedRowCellValue(dgMain.CurrentColumn.FieldName));
        }

        protected virtual decimal SetFilterDoublePeriodBegFromCelllValue()
        {
            return Convert.ToDecimal(dgMain.GetFocusedRowCellValue(dgMain.CurrentColumn.FieldName));
        }

        protected virtual decimal SetFilterDoublePeriodEndFromCelllValue()
        {
            return Convert.ToDecimal(dgMain.GetFocusedRowCellValue(dgMain.CurrentColumn.FieldName));
        }

        /// <summary>
        /// Создать/изменить фильтр по колонке значением текущей ячейки
        /// </summary>
        protected void miAddEditFilter_Click(object sender, RoutedEventArgs e)
        {
            var column = dgMain?.CurrentColumn as GridColumn;
            if (column == null || string.IsNullOrEmpty(column.FieldName))
                return;
            // A column without a FilterControlType Tag is filtered as text.
            var filterControlType = column.Tag is FilterControlType ? (FilterControlType)column.Tag : FilterControlType.InputText;
            var filterData = GetOrAddFilterData(column.FieldName, filterControlType);
            // Cleared first, so values of another kind left in the entry do not mix with the new
            // ones.
            filterData.Clear();
            var value = dgMain.GetFocusedRowCellValue(column.FieldName);
            switch (filterControlType)
            {
                case FilterControlType.DateTime:
                    // A cell that is not a DateTime gives null for both ends.
                    filterData.DateBeg = filterData.DateEnd = value as DateTime?;
                    break;
                case FilterControlType.DecimalPeriod:
                    filterData.DecimalPeriodBeg = SetFilterDecimalPeriodBegFromCelllValue();
                    filterData.DecimalPeriodEnd = SetFilterDecimalPeriodEndFromCelllValue();
                    break;
                case FilterControlType.DoublePeriod:
                    filterData.DoublePeriodBeg = SetFilterDoublePeriodBegFromCelllValue();
                    filterData.DoublePeriodEnd = SetFilterDoublePeriodEndFromCelllValue();
                    break;
                default:
                    filterData.TextValue = value?.ToString();
                    break;
            }
            // The hook runs after the base values are set, so derived controls can add list values
            // on top of them.
            SetFilterItemDataFromCellValue(filterData);
            stackPanelDropTarget?.AddFilterItem(column);
            stackPanelDropTarget?.UpdateFilterPanelData();
            RefreshAutoFilterRowValues();
            RefreshData();
        }

        protected void miCopyCellValue_Click(object sender, RoutedEventArgs e)
        {
            var column = dgMain?.CurrentColumn;
            if (column == null)
                return;
            var value = dgMain.GetFocusedRowCellValue(column.FieldName);
            var format = GetColumnData(column.FieldName)?.DisplayFormat;
            // DisplayFormat is used as a composite format such as "{0:N2}"; an empty cell copies
            // an empty string.
            Clipboard.SetText(value == null ? string.Empty
                : string.IsNullOrEmpty(format) ? value.ToString() : string.Format(format, value));
        }

        /// <summary>
        /// Очистить поля фильтров: значения снимаются, плашки остаются
        /// </summary>
        protected void btnFilterClear_Click(object sender, RoutedEventArgs e)
        {
            // Keys are listed first, then each entry's values are cleared while entries and tiles
            // stay.
            foreach (var key in FilterDictionary.Keys.ToList())
                FilterDictionary[key]?.Clear();
            stackPanelDropTarget?.UpdateFilterPanelData();
            RefreshAutoFilterRowValues();
            RefreshData();
        }

        protected void bbiClearFilterPanel_ItemClick(object sender, RoutedEventArgs e)
        {
            ClearFilter();
            RefreshData();
        }

        protected void miClearFilterPanel_Click(object sender, RoutedEventArgs e)
        {
            ClearFilter();
            RefreshData();
        }

        /// <summary>
        /// Вернуть предыдущий набор фильтров
        /// </summary>
        protected void bbiUndoFilterHistory_ItemClick(object sender, RoutedEventArgs e)
        {
            // Needs two entries because the top is the set already shown: with A, B, C (C on top)
            // C and B are popped and B applied, and its RefreshData pushes B again, leaving A, B.
            if (_filterHistory.Count < 2)
                return;
            _filterHistory.Pop();
            ApplyFilterDictionary(_filterHistory.Pop());
        }

        private void ApplyFilterDictionary(FilterDictionary filterDictionary)
        {
            // The object itself is replaced, so OnPropertyChanged lets bindings to the old
            // dictionary follow.
            FilterDictionary = filterDictionary;
            OnPropertyChanged("FilterDictionary");
            stackPanelDropTarget?.ClearPanel();
            // The panel is rebuilt with one tile per key.
            foreach (var key in FilterDictionary.Keys.ToList())
                stackPanelDropTarget?.AddFilterItem(dgMain?.Columns[key]);
            RefreshAutoFilterRowValues();
            RefreshData();
        }

        /// <summary>
        /// Сохранить текущие фильтры в избранные
        /// </summary>
        protected void bbiSaveElectFilterDictionariy_OnItemClick(object sender, RoutedEventArgs e)
        {
            var wnd = new Wnd_ElectFilterDictionaryAdd();
            wnd.ShowDialog();
            // Saved only when a non-blank name was entered in the dialog.
            if (!string.IsNullOrWhiteSpace(wnd.TemplateName))
                ServerProxyCommon.Instance.SaveElectFilterDictionary(wnd.TemplateName, _registerName, FilterDictionary);
        }

        /// <summary>
        /// Избранные фильтры реестра: выбор из меню ставит фильтры и перечитывает данные
        /// </summary>
        protected void bbiElectFilterDictionaries_OnItemClick(object sender, RoutedEventArgs e)
        {
            // Fetched anew on each click; each menu item applies its own saved set.
            var electFilters = ServerProxyCommon.Instance.GetElectFilterDictionaries(_registerName);
            if (electFilters == null || electFilters.Count == 0)
            {
                DXMessageBox.Show("Нет сохранённых фильтров.", "Избранные фильтры");
                return;
            }
            var menu = new ContextMenu();
            foreach (var electFilter in electFilters)
            {
                var item = new MenuItem { Header = electFilter.Name };
                item.Click += (s, args) => ApplyFilterDictionary(electFilter.Filter);
                menu.Items.Add(item);
            }
            // The menu opens at this control.
            menu.PlacementTarget = this;
            menu.IsOpen = true;
        }

        #endregion

        #region Вид грида

        private DataViewBase MainView => dgMain?.View;

        /// <summary>
        /// Представление основного грида
        /// </summary>
        protected TableView dgMainView => MainView as TableView;

        /// <summary>
        /// Показана строка автофильтра
        /// </summary>
        public bool IsAutoFilterRowVisible
        {
            // Reads false without a grid; the setter raises the change even when there is no view
            // to update.
            get { return MainView?.ShowAutoFilterRow ?? false; }
            set
            {
                if (MainView != null)
                    MainView.ShowAutoFilterRow = value;
                OnPropertyChanged("IsAutoFilterRowVisible");
            }
        }

        /// <summary>
        /// Показана панель группировки
        /// </summary>
        public bool IsGroupPanelVisible
        {
            // Only a TableView has a group panel, so other views read false.
            get { return dgMainView?.ShowGroupPanel ?? false; }
            set
            {
                if (dgMainView != null)
                    dgMainView.ShowGroupPanel = value;
                OnPropertyChanged("IsGroupPanelVisible");
            }
        }

        protected void bbiAutoFilterRowState_ItemClick(object sender, RoutedEventArgs e)
        {
            IsAutoFilterRowVisible = !IsAutoFilterRowVisible;
        }

        protected void bbiGroupPanelState_ItemClick(object sender, RoutedEventArgs e)
        {
            IsGroupPanelVisible = !IsGroupPanelVisible;
        }

        protected void bbiClearGroupPanel_ItemClick(object sender, RoutedEventArgs e)
        {
            if (dgMain == null)
                return;
            // GroupIndex -1 ungroups each column.
            foreach (var column in dgMain.Columns)
                column.GroupIndex = -1;
        }

        protected void bbiColumnsSettings_OnItemClick(object sender, RoutedEventArgs e)
        {
            MainView?.ShowColumnChooser();
        }

        protected void bbiPrintPreview_ItemClick(object sender, RoutedEventArgs e)
        {
            MainView?.ShowPrintPreview(this);
        }

        /// <summary>
        /// Выгрузка текущей страницы в Excel (временный файл открывается сразу)
        /// </summary>
        protected void bbiExcelExportPageData_ItemClick(object sender, RoutedEventArgs e)
        {
            var tableView = MainView as TableView;
            if (tableView == null)
                return;
            // The grid holds only the current page, so only those rows go into the temporary
            // .xlsx, which is then opened with the program registered for that type.
            var fileName = DevExport.GetTempFile(".xlsx");
            tableView.ExportToXlsx(fileName);
            if (File.Exists(fileName))
                Process.Start(fileName);
        }

        #endregion
    }
}
