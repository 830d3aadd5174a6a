/*
 * Loads one page of cooperative-trading positions for a customer from the server into a DataSet,
 * shows them in a paged grid, and sends the user's edits to positions, property values and prices
 * back to the server. Each reload follows the same chain: SetFilterTable turns the grid's filter
 * criteria into the shared filterData, PrepareFilter marks exact-match fields, GetSortString adds
 * the grid sort, and Refresh fetches the page through GlobalOperatorInfo.ThrowNewAsyncAction,
 * which runs the private ServerProxyCommon_Instance_* methods with their arguments in
 * GlobalOperatorInfo.InputedValues. Refresh also builds client-only columns: the price valid at
 * the date picker's value, taken from the price history table, and one text column per property.
 * The F5 key, the refresh button, sorting, paging and closing first ask HasChanges whether local
 * edits exist, and offer to save them. Export to Excel fetches every page again on a background
 * worker and writes an .xlsx file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.XPath;
using DevExpress.Data.Filtering;
using DevExpress.Spreadsheet;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Popups;
using DevExpress.Xpf.Grid;
using Velvotra.Common.WPF.Config;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Messages;
using Velvotra.Messages.Entities.Interfaces;
using Velvotra.Security;
using BackgroundWorker = System.ComponentModel.BackgroundWorker;
using ColumnBase = DevExpress.Xpf.Grid.ColumnBase;
using MessageBox = System.Windows.MessageBox;

namespace Velvotra.Common.WPF.Planning
{
    /// <summary>
    /// Логика взаимодействия для Wnd_CooperativeCompPositions.xaml
    /// </summary>
    public partial class Wnd_CooperativeCompPositions : DXWindow, INotifyPropertyChanged, ITools
    {
        #region Private Fields and Properties

        /// <summary>
        /// Makes OnContentRendered start the first load only once, on the first render of the
        /// window.
        /// </summary>
        private          bool                                                         _OnContentRendered_ignore = false;
        /// <summary>
        /// Set only by btnSelectRow_Click; the caller reads it through SelectedRow after the window
        /// closes.
        /// </summary>
        private          DataRow                                                      _selectedRow;
        /// <summary>
        /// Maps Prop_Id to PropValue for the chosen position; it stays null until a row is chosen
        /// in select mode.
        /// </summary>
        private          Dictionary<int, string>                                      _selectedProperties;
        private          Dictionary<int, string>                                      _selectedPropertiesIdToName;
        /// <summary>
        /// Taken from the constructor. Zero makes Refresh read the organisation id from the "info"
        /// table that the server returns.
        /// </summary>
        private          int                                                          _cust_id;
        /// <summary>
        /// Stamped into CustomerId on each position created by ButtonAdd_Click.
        /// </summary>
        private          int                                                          _myorg_id;
        /// <summary>
        /// Replaced by a new DataSet on every Refresh, so unsaved local edits are lost on reload.
        /// Every table property reads from it and returns null until the first load.
        /// </summary>
        private          DataSet                                                      _ds;
        /// <summary>
        /// Sent to the server on each fetch. SetFilterTable clears and refills this same instance,
        /// and GetSortString stores the sort order in it.
        /// </summary>
        private FilterDictionary filterData = new FilterDictionary();
        /// <summary>
        /// Set by controlButtonDatetimeGroup_Click from the custom range popups and cleared by the
        /// clear buttons. They live outside filterData because SetFilterTable clears filterData and
        /// then puts them back at the end.
        /// </summary>
        private          FilterData                                                   priceDateFilter = null;
        private          FilterData                                                   priceFilter     = null;
        /// <summary>
        /// Reused for every export. ExportToExel_Click creates a new one only if this is null.
        /// </summary>
        private Velvotra.Common.WPF.Tools.InternalControls.Wnd_WaitIndicator _wndWaitIndicator = new Wnd_WaitIndicator();
        /// <summary>
        /// Holds the answer from PageCounter_OnSelectedPageIndexBeforeChanged until
        /// PageCounter_SelectedPageIndexChanged acts on it after the page switch.
        /// </summary>
        private          MessageBoxResult                                             saveDialogResult = MessageBoxResult.No;

        /// <summary>
        /// Guards the move to the next row in TableView_CellValueChanged_1, so a nested call of
        /// that handler during the move does not move again.
        /// </summary>
        private bool isMoving            = false;
        /// <summary>
        /// True while dateEdit_Price_EditValueChanged_1 rewrites the Price column.
        /// TableView_CellValueChanged_1 then does nothing, so those writes add no price history
        /// rows.
        /// </summary>
        private bool ignoreChangedEvent  = false;
        #endregion Private Fields and Properties

        #region Public Event

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// A null or empty property name tells WPF bindings that every property changed, which is
        /// how mwindow_Loaded and the add and edit handlers refresh all bound values.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion Public Event

        /// <summary>
        /// Runs as the body of the async action. It reads its arguments by position in the order
        /// Refresh and the export pass them: customer id, a flag, first row number, rows per page
        /// and filters. The result goes into GlobalOperatorInfo.ReturnedValue at the slot given by
        /// ReturnedValue_curId. Both callers pass the page size as the fourth argument.
        /// </summary>
        private void ServerProxyCommon_Instance_GetCooperativeCompPositions()
        {
            int    curId           = GlobalOperatorInfo.ReturnedValue_curId;
            int    cust_id         = (int)GlobalOperatorInfo.InputedValues[0];
            bool   getCooperativeCompPosition = (bool)GlobalOperatorInfo.InputedValues[1];
            int    startPosition = (int) GlobalOperatorInfo.InputedValues[2];
            int    endPosition      = (int)GlobalOperatorInfo.InputedValues[3];
            FilterDictionary dicFilters      = (FilterDictionary)GlobalOperatorInfo.InputedValues[4];
            GlobalOperatorInfo.ReturnedValue[curId] = ServerProxyCommon.Instance.GetCooperativeCompPositions(cust_id, getCooperativeCompPosition, startPosition, endPosition, dicFilters);
        }

        /// <summary>
        /// Its only argument is _ds.GetChanges(), so only the added, changed or deleted rows are
        /// sent. Nothing is returned to the caller.
        /// </summary>
        private void ServerProxyCommon_Instance_UpdateCooperativeCompPositions()
        {
            DataSet dataset = (DataSet)GlobalOperatorInfo.InputedValues[0];
            ServerProxyCommon.Instance.UpdateCooperativeCompPositions(dataset);
        }

        /// <summary>
        /// The base call runs first. The flag is set before mwindow_Loaded, so a later render of
        /// the window does not reload the data.
        /// </summary>
        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);

            if (_OnContentRendered_ignore)
            {
                return;
            }

            _OnContentRendered_ignore = true;
            mwindow_Loaded(this, null);
        }

        /// <summary>
        /// Write-only. Setting it hands the window and the given owner to GlobalOperatorInfo.Owner.
        /// </summary>
        public object OwnerAny
        {
            set { GlobalOperatorInfo.Owner(this, value); }
            
        }


        /// <summary>
        /// The default -1 adds no group filter. SetFilterTable adds a Group_Id filter only when
        /// UseGrouping is on and this value is zero or more.
        /// </summary>
        public int? GroupingValue { get; set; } = -1;
        public bool UseGrouping
        {
            get
            {
                // Read from Parameters.Instance on every access, so a changed setting affects the
                // next filter rebuild.
                return Parameters.Instance["UseMultiLevelInPosTemplate"];
            }
        }

        public bool UseReestrNumber
        {
            get
            {
                return Parameters.Instance["UseReestrNumberInPosTemplate"];
            }
        }
        /// <summary>
        /// Before returning the shared filterData, the getter copies the two price popup filters
        /// into it, or removes their keys when they are null. Bindings to this property then show a
        /// cleared popup filter as gone. The clear and apply handlers raise a change for this
        /// property.
        /// </summary>
        public FilterDictionary FilterDictionary
        {
            get
            {
                if (priceDateFilter != null)
                {
                    filterData["PriceDate"] = priceDateFilter;
                }
                else
                {
                    filterData.Remove("PriceDate");
                }

                if (priceFilter != null)
                {
                    filterData["Price"] = priceFilter;
                }
                else
                {
                    filterData.Remove("Price");
                }
                return filterData;
            }
        }


        /// <summary>
        /// Row numbers start at 1. For example, page 3 with 70 rows per page gives (3 - 1) * 70 + 1
        /// = 141, and page numbers of 1 or less give 1.
        /// </summary>
        public int FirstPageRowNumber
        {
            get {
                if (PageCounter.CurrentPageNumber > 1)
                {
                    return (PageCounter.CurrentPageNumber - 1) * pageRowCount+1;
                }
                else
                {
                    return 1;
                }
            }
        }

        #region readOnly
        public bool IsConstructed { get; set; }


        /// <summary>
        /// Set in the constructor from the permission set. The two edit properties below are
        /// computed on read and raise no notification of their own, so bindings see them through
        /// OnPropertyChanged(null).
        /// </summary>
        public bool IsReadOnly { get; set; }

        public Visibility EditButtonsVisibility => IsReadOnly ? Visibility.Collapsed : Visibility.Visible;
        public bool EditButtonsIsEnabled => !IsReadOnly;

        /// <summary>
        /// Always false when the window is read-only, even if edits are pending. Refresh raises the
        /// change notification for it.
        /// </summary>
        public bool HasChangesToSave => EditButtonsIsEnabled && HasChanges();
        #endregion readOnly

        #region selectMode
        /// <summary>
        /// Comes from the constructor's openForSelect argument and only controls the visibility of
        /// the selection buttons.
        /// </summary>
        public bool SelectMode { get; set; }
        public Visibility SelectModeButtonsVisibility => SelectMode ? Visibility.Visible : Visibility.Collapsed;
        #endregion selectMode

        /// <summary>
        /// True when CoopCompTemplateStaticMethod places OKVED codes at product level.
        /// </summary>
        public bool UseCodesForPosition { get => CoopCompTemplateStaticMethod.OkvedCodesLocation == Constants.ElementLevel.Product; }

        // пользователь щкликом мыши выбрал строку в Wnd_CooperativeCompPositions
        public DataRow SelectedRow
        {
            get
            {
                return _selectedRow;
            }
        }

        /// <summary>
        /// Filled by btnSelectRow_Click with the property values of the chosen position; it stays
        /// null until then.
        /// </summary>
        public Dictionary<int, string> SelectedProperties
        {
            get
            {
                return _selectedProperties;
            }
        }

        /// <summary>
        /// Filled by btnSelectRow_Click with the names of all properties, keyed by Prop_Id, not
        /// only those the chosen position has.
        /// </summary>
        public Dictionary<int, string> SelectedPropertiesIdToName
        {
            get
            {
                return _selectedPropertiesIdToName;
            }
        }
        // пользователь щкликом мыши выбрал строку в Wnd_CooperativeCompPositions


        public DataTable CooperativeCompPositionsTable
        {
            // Returns null both before the first load and when the server's DataSet has no such
            // table. Refresh uses it directly after merging a successful load.
            get
            {
                if (_ds == null)
                {
                    return null;
                }

                if (_ds.Tables.Contains("CooperativeCompPositions"))
                {
                    return _ds.Tables["CooperativeCompPositions"];
                }

                return null;
            }
        }

        public DataTable CooperativeCompPositionsPricesTable
        {
            // Each read sets the default view's sort to newest first, so views bound to this table
            // show the price history that way. The Rows collection is not reordered, which is why
            // GetActualPriceForCooperativeCompPositions_Id sorts explicitly.
            get
            {
                if (_ds == null)
                {
                    return null;
                }

                if (_ds.Tables.Contains("CooperativeCompPositionsPrices"))
                {
                    _ds.Tables["CooperativeCompPositionsPrices"].DefaultView.Sort = "PriceDate DESC";
                    return _ds.Tables["CooperativeCompPositionsPrices"];
                }

                return null;
            }
        }


        public DataTable CooperativeCompPositionsPropertiesTable
        {
            // Holds one row per position and property pair, with the value in PropValue.
            // RefreshTempProperty and ApplyToPropertyTable copy between it and the temp_Prop_Name_
            // columns.
            get
            {
                if (_ds == null)
                {
                    return null;
                }

                if (_ds.Tables.Contains("CooperativeCompPositionsProperties"))
                {
                    return _ds.Tables["CooperativeCompPositionsProperties"];
                }

                return null;
            }
        }

        public DataTable CustomersTable
        {
            get
            {
                if (_ds == null)
                {
                    return null;
                }

                if (_ds.Tables.Contains("Customers"))
                {
                    return _ds.Tables["Customers"];
                }

                return null;
            }
        }

        public DataTable PropertiesTable
        {
            // The list of property definitions (Prop_Id, Prop_Name). It drives both the
            // temp_Prop_Name_ columns and the grid columns built in Refresh.
            get
            {
                if (_ds == null)
                {
                    return null;
                }

                if (_ds.Tables.Contains("Properties"))
                {
                    return _ds.Tables["Properties"];
                }

                return null;
            }
        }

        public DataTable GroupsTable
        {
            // Handed to the add and edit dialog together with PropertiesTable.
            get
            {
                if (_ds == null)
                {
                    return null;
                }
                if (_ds.Tables.Contains("Groups"))
                {
                    return _ds.Tables["Groups"];
                }
                return null;
            }
        }

        /// <summary>
        /// Sets the theme and makes the window focusable so it gets key events, then adds an F5
        /// handler that follows the same path as the refresh button. With pending changes it asks
        /// first: Yes commits the open cell edit and saves, No goes on and the reload drops the
        /// local edits, and Cancel stops.
        /// </summary>
        public void SetF5Hook()
        {
            ThemeManager.ApplicationThemeName = "DXStyle";
            this.Focusable = true;
            this.PreviewKeyUp += (sender, args) =>
            {
                if (args.Key == System.Windows.Input.Key.F5)
                {
                    if (HasChanges())
                    {
                        // Cancel is the default button, so an accidental confirmation neither
                        // saves nor reloads.
                        var resultDialog = MessageBox.Show("Были внесены изменения, сохранить изменения?", "Сохранить", MessageBoxButton.YesNoCancel, MessageBoxImage.Question, MessageBoxResult.Cancel);
                        if (resultDialog == MessageBoxResult.Yes)
                        {
                            // Pushes the value still in the cell editor into its DataRow, so
                            // GetChanges includes it.
                            mainGridControl.View.CommitEditing();
                            GlobalOperatorInfo.ThrowNewAsyncAction(this,"Сохранение", ServerProxyCommon_Instance_UpdateCooperativeCompPositions, _ds.GetChanges());
                        }
                        if (resultDialog == MessageBoxResult.Cancel)
                        {
                            return;
                        }
                        // При результатах сообщения No изменения не сохраняются.
                    }

                    // The order matters. The filter is rebuilt from scratch, then the exact-match
                    // flags are set on the rebuilt entries, then the sort is added, and only then
                    // does Refresh send filterData.
                    SetFilterTable();
                    PrepareFilter();
                    GetSortString();
                    Refresh();
                }
            };
        }


        #region constructors
        /// <summary>
        /// Builds the window for one customer. openForSelect shows the buttons used to return a
        /// chosen row to the caller.
        /// </summary>
        public Wnd_CooperativeCompPositions(int cust_id, Boolean openForSelect)
        {
            this.SelectMode = openForSelect;

            // Edit rights come from the Planning / AllowEditCooperativeCompPositions permission.
            // Both flags are set before InitializeComponent builds the XAML.
            this.IsReadOnly = !PermissionSet.LocalPermissions["Planning", "AllowEditCooperativeCompPositions"];

            InitializeComponent();
            this.SetF5Hook();

            // The price cell can be edited only when the window is not read-only.
            if (IsReadOnly)
            {
                PriceGridColumn.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
            }
            else
            {
                PriceGridColumn.AllowEditing = DevExpress.Utils.DefaultBoolean.True;
            }

            this.Title = "Список товарных позиций подлежащих размещению на совместных торгах";

            _cust_id = cust_id;

            // The picker starts at the current date and time. Its value chooses which historical
            // price is shown and dates every new price entry.
            dateEdit_Price.EditValue = DateTime.Now;

            // Restores the window's saved position, size and grid column widths.
            GlobalOperatorInfo.SetStartPosAndSize(this);
            GlobalOperatorInfo.SetColWidths(this, mainGridControl);
        }


        #endregion constructors

        /// <summary>
        /// Grid columns made for properties. Only the first successful Refresh fills this list;
        /// later loads add data columns only.
        /// </summary>
        List<GridColumn> tempPropColumns = new List<GridColumn>();
        /// <summary>
        /// Refresh returns true when the load failed and the window is already closed, so no change
        /// is raised then. Otherwise a null property name refreshes every binding. ButtonSave_Click
        /// also calls this to reload after saving.
        /// </summary>
        private void mwindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (Refresh())
            {
                return;
            }

            OnPropertyChanged(null);
        }

        /// <summary>
        /// Rebuilds filterData from the grid's current FilterCriteria. It always starts with an
        /// EditingDate entry taken from the picker and may add Group_Id. It then handles three
        /// criteria shapes: one function such as a text match, one binary comparison such as a
        /// check box, or a group of both kinds such as a date range. The price popup filters are
        /// added last.
        /// </summary>
        private void SetFilterTable()
        {
            filterData.Clear();
            // DateBeg is the picker value, or null when GetEditingDate cannot read it.
            filterData["EditingDate"] = new FilterData{FieldName = "EditingDate", DateBeg = GetEditingDate};
            if (UseGrouping)
            {
                if (GroupingValue != null)
                {
                    if (GroupingValue >= 0)
                    {
                        filterData["Group_Id"] = new FilterData { FieldName = "Group_Id", TextValue = GroupingValue.ToString() };
                    }
                }
            }
            if (mainGridControl.FilterCriteria != null)
            {
                if (mainGridControl.FilterCriteria is FunctionOperator)
                {
                    FunctionOperator functionFilter = mainGridControl.FilterCriteria as FunctionOperator;
                    // The first operand names the column and the second holds the value entered by
                    // the user.
                    FilterData localFilter = new FilterData() { FieldName = (functionFilter.Operands[0] as OperandProperty).PropertyName };
                    // A price typed into the auto filter becomes a one-unit integer range. For
                    // example, 125.7 is truncated to 125, giving DecimalPeriodBeg 125 and
                    // DecimalPeriodEnd 126. A value that does not parse leaves both bounds unset.
                    if (localFilter.FieldName == "Price")
                    {
                        decimal tempValue;
                        if (decimal.TryParse(((functionFilter.Operands[1] as OperandValue).Value ?? String.Empty).ToString(), out tempValue))
                        {
                            localFilter.DecimalPeriodBeg = (int) Math.Truncate(tempValue);
                            localFilter.DecimalPeriodEnd = localFilter.DecimalPeriodBeg+1;
                        }
                    }
                    else
                    {
                        // Other columns keep the entered value as trimmed text. PrepareFilter
                        // later decides whether it must match exactly.
                        localFilter.TextValue = ((functionFilter.Operands[1] as OperandValue).Value).ToString().Trim();
                    }
                    filterData[(functionFilter.Operands[0] as OperandProperty).PropertyName] = localFilter;
                }

                if (mainGridControl.FilterCriteria is BinaryOperator)
                {
                    BinaryOperator binaryFilter = (mainGridControl.FilterCriteria as BinaryOperator);
                    FilterData localFilter = new FilterData();
                    // The left operand prints as the field name wrapped in one character on each
                    // side, such as [Actual]. Substring(1, length - 2) removes those two
                    // characters, leaving Actual.
                    var length = binaryFilter.LeftOperand.ToString().Length;
                    var name = binaryFilter.LeftOperand.ToString().Substring(1, length - 2);
                    localFilter.FieldName = name;
                    // The check box state is true only when the right operand prints exactly as
                    // "True".
                    localFilter.IsChecked = binaryFilter.RightOperand.ToString().Equals("True");
                    filterData[name] = localFilter; 
                }

                if (mainGridControl.FilterCriteria is GroupOperator)
                {
                    // тут приходим, когда выбран диапазон дат
                    foreach (CriteriaOperator item in (mainGridControl.FilterCriteria as GroupOperator).Operands)
                    {
                        // Each operand of the group is read the same way as a single criterion.
                        // Operands that are neither functions nor binary operators add no filter.
                        if (item is FunctionOperator)
                        {
                            FunctionOperator functionFilter = item as FunctionOperator;
                            FilterData localFilter = new FilterData();

                            localFilter.FieldName = (functionFilter.Operands[0] as OperandProperty).PropertyName;
                            if (localFilter.FieldName == "Price")
                            {
                                decimal tempValue;
                                if (decimal.TryParse(((functionFilter.Operands[1] as OperandValue).Value ?? String.Empty).ToString(), out tempValue))
                                {
                                    localFilter.DecimalPeriodBeg = (int)Math.Truncate(tempValue);
                                    localFilter.DecimalPeriodEnd = localFilter.DecimalPeriodBeg + 1;
                                }
                            }
                            else
                            {
                                localFilter.TextValue = ((functionFilter.Operands[1] as OperandValue).Value).ToString().Trim();
                            }


                            filterData[(functionFilter.Operands[0] as OperandProperty).PropertyName] = localFilter;
                        }

                        if (item is BinaryOperator)
                        {
                            BinaryOperator binaryFilter = item as BinaryOperator;

                            FilterData localFilter = new FilterData();
                            localFilter.FieldName = (binaryFilter.LeftOperand as OperandProperty).PropertyName;
                            // A date range arrives as two binary operators on the same field. The
                            // first one creates the entry and the second one finds it here, a null
                            // from the indexer meaning no entry yet, so both bounds end up on one
                            // FilterData.
                            if (filterData[(binaryFilter.LeftOperand as OperandProperty).PropertyName] == null)
                            {
                                filterData[(binaryFilter.LeftOperand as OperandProperty).PropertyName] = localFilter;
                            }
                            else
                            {
                                localFilter = filterData[(binaryFilter.LeftOperand as OperandProperty).PropertyName];
                            }
                            // Operators are matched by name. Only GreaterOrEqual sets the start
                            // and only Less sets the end; other comparisons set no bound.
                            if (binaryFilter.OperatorType.ToString() == "GreaterOrEqual")
                            {
                                localFilter.DateBeg = Convert.ToDateTime((binaryFilter.RightOperand as OperandValue).Value);
                            }
                            if (binaryFilter.OperatorType.ToString() == "Less")
                            {
                                localFilter.DateEnd = Convert.ToDateTime((binaryFilter.RightOperand as OperandValue).Value);
                            }
                        }
                    }
                }
            }

            // Added after the grid criteria, so the popup price filters replace any Price entry
            // built above from the grid's auto filter.
            if (priceDateFilter != null)
            {
                filterData["PriceDate"] = priceDateFilter;
            }

            if (priceFilter != null)
            {
                filterData["Price"] = priceFilter;
            }
        }

        /// <summary>
        /// Sets Strict, an exact match, for the Price and Actual entries and clears it for every
        /// other entry it visits. Only entries whose TextValue is not the empty string are visited,
        /// and a null TextValue counts as not empty. The dictionary's keys are not changed, only
        /// the FilterData objects, so enumerating it while doing so is fine.
        /// </summary>
        private void PrepareFilter()
        {
            if (filterData == null)
            {
                return;
            }

            var filterKeys = Enumerable.Where(filterData.Keys, filterKey => filterData[filterKey].TextValue != string.Empty);
            foreach (var fieldNameKey in filterKeys)
            {
                
                filterData[fieldNameKey].Strict = filterData[fieldNameKey].FieldName == "Price" || filterData[fieldNameKey].FieldName == "Actual";
            }
        }
        
        /// <summary>
        /// Loads one page and rebuilds every client-side column. It returns true after closing the
        /// window when the fetch gave no DataSet, and false otherwise. The page is chosen by
        /// FirstPageRowNumber and pageRowCount, with filterData as last built by SetFilterTable.
        /// </summary>
        private bool Refresh()
        {
            _ds = new DataSet();

            // Set just before the call, so this fetch can be interrupted while it runs.
            GlobalOperatorInfo.ThrowNewAsyncAction_CanInterrupt = true;
            DataSet dsTemp = GlobalOperatorInfo.ThrowNewAsyncAction(this, "Получение справочника",
                ServerProxyCommon_Instance_GetCooperativeCompPositions,
                _cust_id,
                false,
                FirstPageRowNumber,
                pageRowCount,
                filterData) as DataSet;
            
            // With no data the window closes. Returning true stops mwindow_Loaded from raising
            // change notifications on a closed window.
            if (dsTemp == null)
            {
                Close();
                return true;
            }

            // The fetched tables are merged into the new _ds, so every table property reads them
            // from _ds.
            _ds.Merge(dsTemp);

            // A customer id of 0 means the window works for the current organisation. Its id is
            // read from the first row of the "info" table and used for new positions.
            if (_cust_id == 0)
            {
                _myorg_id = (int)_ds.Tables["info"].Rows[0]["cust_id"];
            }
            else
            {
                _myorg_id = _cust_id;
            }

            // Price, PriceDate and CooperativeCompPositionsPrices_Id are computed on the client.
            // All three are always added together, so checking for Price alone is enough.
            if (!CooperativeCompPositionsTable.Columns.Contains("Price"))
            {
                CooperativeCompPositionsTable.Columns.Add("Price", typeof(decimal));
                CooperativeCompPositionsTable.Columns.Add("PriceDate", typeof(DateTime));
                CooperativeCompPositionsTable.Columns.Add("CooperativeCompPositionsPrices_Id", typeof(int));
            }

            // The data columns must be added on every load because _ds is new each time. The grid
            // columns are made only when tempPropColumns is still empty, so reloads do not add
            // them twice.
            Boolean tempColumnsExist = tempPropColumns.Count != 0;
            foreach (DataRow rowProp in PropertiesTable.Rows)
            {
                if (!CooperativeCompPositionsTable.Columns.Contains("temp_Prop_Name_" + rowProp["Prop_Id"]))
                {
                    CooperativeCompPositionsTable.Columns.Add("temp_Prop_Name_" + rowProp["Prop_Id"], typeof(string));

                }
                if (!tempColumnsExist)
                {
                    // Property 1 gets a data column and values but no grid column.
                    if ((rowProp["Prop_Id"].ToString() == "1")) continue;
                    GridColumn newColumn = new GridColumn();
                    newColumn.Header = rowProp["Prop_Name"];
                    newColumn.FieldName = "temp_Prop_Name_" + rowProp["Prop_Id"];
                    // Sorting is turned off because the sort is sent to the server by field name,
                    // and these columns exist only on the client.
                    newColumn.AllowSorting = DevExpress.Utils.DefaultBoolean.False;
                    tempPropColumns.Add(newColumn);

                    mainGridControl.Columns.Add(newColumn);
                }
            }

            // Prices go in first. The loop below then fills each row's property columns and
            // normalises its MNN columns.
            FillPriceColumnToActual();

            foreach (DataRow dr in CooperativeCompPositionsTable.Rows)
            {
                RefreshTempProperty(dr);
                SetCorrectMNNColumns(dr);
            }
            
            OnPropertyChanged("CooperativeCompPositionsTable");
            // The page count comes from the server's total row count. The pager is updated only
            // when the count differs.
            if(PageCounter.PageCount != GridDataPageCount)
                PageCounter.PageCount = GridDataPageCount;
            OnPropertyChanged("HasChangesToSave");

            return false;
        }

        /// <summary>
        /// Keeps the three MNN columns consistent. A catalogue id wins and clears the free text.
        /// Non-blank free text without an id is copied into the node name (unless rewriteNode_Name
        /// is false) and gets the literal marker "{введен вручную}" as its code. With neither, all
        /// three are cleared: for example, a null id with text "  " is blank, so the second branch
        /// is skipped and the last one clears the text, name and code. The method is public and
        /// static, and the export worker also calls it on server rows.
        /// </summary>
        public static void SetCorrectMNNColumns(DataRow dr, bool rewriteNode_Name = true)
        {
            //1. если есть чиста мнн то CustomId_MNN = Null|| text.ToString().Length <= 0
            //2. если есть свободная мнн то CatalogMNN_Id = Null и CustomId_MNN != Null || text.ToString().Length > 0
            //3. если ничего нет то обнуляем оба

            if (dr["CatalogMNN_Id"] != DBNull.Value) // чиста мнн
            {
                dr["CatalogMNN_CustomText"] = DBNull.Value;
            }
            else if (dr["CatalogMNN_CustomText"] != DBNull.Value && !String.IsNullOrWhiteSpace(dr["CatalogMNN_CustomText"] as string))
            {
                if (rewriteNode_Name)
                {
                    dr["CatalogMNNNode_Name"] = dr["CatalogMNN_CustomText"];
                }
                dr["CatalogMNNNode_Code"] = "{введен вручную}";
            }

            if (dr["CatalogMNN_Id"] == DBNull.Value && String.IsNullOrWhiteSpace(dr["CatalogMNN_CustomText"] as string))
            {
                dr["CatalogMNN_CustomText"] = DBNull.Value;
                dr["CatalogMNNNode_Name"]   = DBNull.Value;
                dr["CatalogMNNNode_Code"]   = DBNull.Value;
            }
        }

        /// <summary>
        /// For each defined property, copies the position's value from the properties table into
        /// its temp_Prop_Name_ column. The first matching row is used, and an empty string is
        /// written when none exists, so every property column gets a value.
        /// </summary>
        private void RefreshTempProperty(DataRow positionRow)
        {
            foreach (DataRow propertyRow in PropertiesTable.Rows)
            {
                var r = CooperativeCompPositionsPropertiesTable.Select("CooperativeCompPositions_Id = " + positionRow["CooperativeCompPositions_Id"] + "AND Prop_Id = " + propertyRow["Prop_Id"]);
                if (r.Length == 0)
                {
                    positionRow["temp_Prop_Name_" + propertyRow["Prop_Id"]] = "";
                }
                else
                {
                    positionRow["temp_Prop_Name_" + propertyRow["Prop_Id"]] = r[0]["PropValue"];
                }
            }
        }

        /// <summary>
        /// Writes the temp_Prop_Name_ columns back into the properties table. It updates the first
        /// matching row or adds a new one, so every defined property gets a row for this position.
        /// Positions created in ButtonAdd_Click link here through their temporary negative id.
        /// </summary>
        private void ApplyToPropertyTable(DataRow positionRow)
        {
            foreach (DataRow propertyRow in PropertiesTable.Rows)
            {
                var existingRows = CooperativeCompPositionsPropertiesTable.Select("CooperativeCompPositions_Id = " + positionRow["CooperativeCompPositions_Id"] + "AND Prop_Id = " + propertyRow["Prop_Id"]);
                if (existingRows.Length == 0)
                {
                    DataRow newPropertyRow = CooperativeCompPositionsPropertiesTable.NewRow();
                    newPropertyRow["CooperativeCompPositions_Id"] = positionRow["CooperativeCompPositions_Id"];
                    newPropertyRow["Prop_Id"] = propertyRow["Prop_Id"];
                    newPropertyRow["PropValue"] = positionRow["temp_Prop_Name_" + propertyRow["Prop_Id"]];

                    CooperativeCompPositionsPropertiesTable.Rows.Add(newPropertyRow);
                }
                else
                {
                    existingRows[0]["PropValue"] = positionRow["temp_Prop_Name_" + propertyRow["Prop_Id"]];
                }
            }
        }

        /// <summary>
        /// Compares two times to the minute. Ticks are turned into whole minutes since year 1 and
        /// truncated, so 10:15:59 and 10:15:00 count as the same minute and the result is true.
        /// DateTime.Kind is ignored. The minute count fits in an int for dates before about the
        /// year 4083.
        /// </summary>
        private Boolean DateIsLowerOrEqual(DateTime dt1, DateTime dt2)
        {
            TimeSpan ts1 = new TimeSpan(dt1.Ticks);
            TimeSpan ts2 = new TimeSpan(dt2.Ticks);
            return (int)ts1.TotalMinutes <= (int)ts2.TotalMinutes;
        }

        /// <summary>
        /// Uses the same minute truncation as DateIsLowerOrEqual, so two times within the same
        /// clock minute are equal.
        /// </summary>
        private bool DateIsEqual(DateTime dt1, DateTime dt2)
        {
            TimeSpan ts1 = new TimeSpan(dt1.Ticks);
            TimeSpan ts2 = new TimeSpan(dt2.Ticks);
            return (int)ts1.TotalMinutes == (int)ts2.TotalMinutes;
        }

        /// <summary>
        /// Returns the price history row valid at the picker's date. The position's rows are sorted
        /// newest first and the first one dated at or before the picker, to the minute, is
        /// returned. For example, prices dated 1 March and 1 June with the picker on 15 April give
        /// the 1 March row. The result is null when the position has no prices or all are later.
        /// GetEditingDate.Value must have a value, which both callers check first.
        /// </summary>
        private DataRow GetActualPriceForCooperativeCompPositions_Id(int id)
        {
            var question = Enumerable.ToArray(
                    Enumerable.Where(
                        Enumerable.OrderByDescending(Enumerable.Cast<DataRow>(CooperativeCompPositionsPricesTable.Rows),
                            x => (DateTime) x["PriceDate"]), x => (int) x["CooperativeCompPositions_Id"] == id));

            if (question.Length == 0)
            {
                return null;
            }

            for (int i = 0; i < question.Length; i++)
            {
                if (DateIsLowerOrEqual((DateTime) question[i]["PriceDate"], GetEditingDate.Value))
                {
                    return question[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Writes the currently valid price, its date and its history row id into every position
        /// row. A position with no valid price gets Price 0 and null date and id.
        /// dateEdit_Price_EditValueChanged_1 sets ignoreChangedEvent around its call, so these
        /// writes add no history rows.
        /// </summary>
        private void FillPriceColumnToActual()
        {
            if (_ds == null)
            {
                return;
            }

            if (!GetEditingDate.HasValue)
            {
                return;
            }

            foreach (DataRow positionRow in CooperativeCompPositionsTable.Rows)
            {
                int cooperativeCompPositions_Id = (int) positionRow["CooperativeCompPositions_Id"];

                DataRow actualPrice = GetActualPriceForCooperativeCompPositions_Id(cooperativeCompPositions_Id);
                if (actualPrice == null)
                {
                    positionRow["Price"] = 0;
                    positionRow["PriceDate"] = DBNull.Value;
                    positionRow["CooperativeCompPositionsPrices_Id"] = DBNull.Value;
                }
                else
                {
                    positionRow["Price"] = actualPrice["Price"];
                    positionRow["PriceDate"] = actualPrice["PriceDate"];
                    positionRow["CooperativeCompPositionsPrices_Id"] = actualPrice["CooperativeCompPositionsPrices_Id"];
                }
            }
        }


        #region button

        /// <summary>
        /// Loads the OKEU list through GlobalOperatorInfo, then opens the add dialog on a new
        /// detached row with the properties and groups tables. On OK the row gets defaults, a
        /// temporary id, is added to the table, has its property rows created and its MNN columns
        /// normalised, and all bindings refresh.
        /// </summary>
        private void ButtonAdd_Click(object sender, RoutedEventArgs e)
        {
            GlobalOperatorInfo.ServerProxyCommon_Instance_GetEnumOKEU(this);
            var wnd = new Wnd_CooperativeCompPositionsAdd(CooperativeCompPositionsTable.NewRow(), PropertiesTable, GroupsTable)
            {
                Owner = this,
                PriceDate = GetEditingDate
            };

            bool? result = wnd.ShowDialog();
            if (result == true)
            {
                DataRow row = wnd.EditRow;
                row["CustomerId"] = _myorg_id;
                // A new position starts with price 0 and marked as current, meaning Actual 1.
                row["Price"] = 0;
                row["Actual"] = 1;
                // Gives -1, -2 and so on, one per added row in this window's lifetime. New rows
                // stay distinct, and ApplyToPropertyTable can key their property rows before they
                // are saved.
                row["CooperativeCompPositions_Id"] = counterForCreate--;

                CooperativeCompPositionsTable.Rows.Add(row);
                ApplyToPropertyTable(row);
                SetCorrectMNNColumns(row);
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Decremented by ButtonAdd_Click; never reset while the window is open.
        /// </summary>
        private int counterForCreate = -1;

        /// <summary>
        /// Does nothing when no row is selected. The dialog edits a copy of the selected row, so
        /// Cancel leaves the original untouched. On OK every column is copied back and the property
        /// rows are updated from the copied temp columns.
        /// </summary>
        private void ButtonEdit_Click(object sender, RoutedEventArgs e)
        {
            if (mainGridControl.SelectedItem == null)
            {
                return;
            }

            GlobalOperatorInfo.ServerProxyCommon_Instance_GetEnumOKEU(this);

            DataRow row = ((DataRowView)mainGridControl.SelectedItem).Row;

            // A new row of the same table is used as the copy, so it has every computed column the
            // dialog may read.
            DataRow localEditRow = row.Table.NewRow();
            foreach (DataColumn item in row.Table.Columns)
            {
                localEditRow[item.ColumnName] = row[item.ColumnName];
            }

            var wnd = new Wnd_CooperativeCompPositionsAdd(localEditRow, PropertiesTable, GroupsTable)
            {
                Owner = this,
                PriceDate = GetEditingDate
            };

            bool? result = wnd.ShowDialog();
            if (result == true)
            {
                foreach (DataColumn item in row.Table.Columns)
                {
                    row[item.ColumnName] = wnd.EditRow[item.ColumnName];
                }
                ApplyToPropertyTable(row);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// For each row not deleted, compares Price with the first history row that Select returns
        /// for that position, or 0 when there is none. When they differ it adds a history row dated
        /// at the picker's value.
        /// </summary>
        private void CheckNewPrices()
        {
            foreach (DataRow row in CooperativeCompPositionsTable.Rows)
            {
                if (row.RowState != DataRowState.Deleted)
                {
                    int cooperativeCompPositions_Id = (int)row["CooperativeCompPositions_Id"];

                    decimal lastPrice = 0.0m;

                    DataRow[] rowsLastPrice = CooperativeCompPositionsPricesTable.Select("CooperativeCompPositions_Id = " + cooperativeCompPositions_Id);

                    if (rowsLastPrice.Length == 0)
                    {
                        lastPrice = 0.0m;
                    }
                    else
                    {
                        lastPrice = (decimal)rowsLastPrice[0]["Price"];
                    }

                    if (row["Price"] != DBNull.Value)
                    {
                        if (row["Price"] != DBNull.Value)
                        {
                            if ((decimal)row["Price"] != lastPrice)
                            {
                                DataRow rowNewPrices = CooperativeCompPositionsPricesTable.NewRow();
                                rowNewPrices["Price"] = row["Price"];
                                rowNewPrices["PriceDate"] = dateEdit_Price.EditValue;
                                rowNewPrices["CooperativeCompPositions_Id"] = cooperativeCompPositions_Id;

                                CooperativeCompPositionsPricesTable.Rows.Add(rowNewPrices);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Commits the open cell edit, sends the changed rows, then reloads through mwindow_Loaded.
        /// The reload replaces _ds, so the view shows the data as the server returns it.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            mainGridControl.View.CommitEditing();

            GlobalOperatorInfo.ThrowNewAsyncAction(this, "Сохранение", ServerProxyCommon_Instance_UpdateCooperativeCompPositions, _ds.GetChanges());

            mwindow_Loaded(null, null);
        }
        #endregion button


        // реакция на выбор строки пользователем в главной таблице (GridControl mainGridControl)
        // происходит установка фильтра для таблицы дополнительных столбцов(GridControl selpriceGridControl)
        // т.о. выводится информация связанная с историей измений цены
        private void MainGridControl_CurrentItemChanged(object sender, CurrentItemChangedEventArgs currentItemChangedEventArgs)
        {
            if(mainGridControl.CurrentItem == null)
            {
                selpriceGridControl.FilterString = "CooperativeCompPositions_Id = NULL";
                return;
            }

            // The side grid is filtered to the current position's id, so it shows only that
            // position's price history.
            int cooperativeCompPositions_Id = (int) ((DataRowView) mainGridControl.CurrentItem)["CooperativeCompPositions_Id"];
            selpriceGridControl.FilterString = "CooperativeCompPositions_Id = " + cooperativeCompPositions_Id;
        }


        private void PriceTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            DataRow row = ((sender as TextBox).DataContext as EditGridCellData).RowData.Row as DataRow;
        }

        // изменение значения цены
        private void TableView_CellValueChanged_1(object sender, CellValueChangedEventArgs e)
        {
            // Returns early while the date picker handler rewrites prices, when no row is
            // selected, or when the picker holds no readable date.
            if (ignoreChangedEvent)
            {
                return;
            }
            if(mainGridControl.SelectedItem == null)
            {
                return;
            }

            if (!GetEditingDate.HasValue)
            {
                return;
            }

            // The row is taken from the grid's selected item, not from the event arguments, so the
            // edited cell is taken to be in the selected row.
            DataRowView row = (DataRowView)mainGridControl.SelectedItem;

            //Если Поле Price НЕ ==DBNULL
            if (row["Price"] == DBNull.Value)
            {
                return;
            }

            int cooperativeCompPositions_Id = (int)row["CooperativeCompPositions_Id"];

            // A new history row is added only when the entered price differs from the one valid at
            // the picker date. For example, with 100 valid since 1 March and the picker on 15
            // April, typing 100 changes nothing and typing 120 adds a 120 row dated at the picker.
            DataRow lastPrice = GetActualPriceForCooperativeCompPositions_Id(cooperativeCompPositions_Id);
            decimal lastPriceValue = 0.0m;
            if (lastPrice != null)
            {
                lastPriceValue = (decimal) lastPrice["Price"];
            }

           
            if (row["Price"] != DBNull.Value && (decimal) row["Price"] == lastPriceValue)
            {
                return;
            }

            row["PriceDate"] = (DateTime) dateEdit_Price.EditValue; // при ручном изменении цены дата изменения цены равна выставленной дате на окне (сейчас по умолчанию выбирается текущая дата)
            
            // Every price row of this position not yet saved whose date matches the picker to the
            // minute is deleted before the new row is added.
            foreach (DataRow rowDel in Enumerable.ToArray(Enumerable.Where(Enumerable.Cast<DataRow>(CooperativeCompPositionsPricesTable.Rows), x => x.RowState == DataRowState.Added && (int)x["CooperativeCompPositions_Id"] == cooperativeCompPositions_Id && DateIsEqual((DateTime)x["PriceDate"], (DateTime)dateEdit_Price.EditValue))))
            {
                // Deleting a row that is still in the Added state removes it from the table
                // outright. Typing 120 and then 130 with the same picker minute leaves one pending
                // row, 130, and nothing extra is sent.
                rowDel.Delete();
            }

            // The new history row has no CooperativeCompPositionsPrices_Id; only the price, its
            // date and the position are set.
            DataRow rowNewPrices = CooperativeCompPositionsPricesTable.NewRow();
            rowNewPrices["Price"] = row["Price"];
            rowNewPrices["PriceDate"] = dateEdit_Price.EditValue;
            rowNewPrices["CooperativeCompPositions_Id"] = cooperativeCompPositions_Id;

            CooperativeCompPositionsPricesTable.Rows.Add(rowNewPrices);
            // Raises a change for every property, so HasChangesToSave now sees the added price
            // row.
            OnPropertyChanged();


            if (isMoving)
            {
                return;
            }

            // After a price change the editor moves down one row and reopens, so a column of
            // prices can be typed in a row. The finally block clears the flag even if the move
            // throws.
            isMoving = true;
            try
            {
                mainGridControl.View.CloseEditor();
                (mainGridControl.View as TableView).MoveNextRow();
                mainGridControl.View.ShowEditor();
            }
            finally
            {
                isMoving = false;
            }
        }

        /// <summary>
        /// Starts true, matching the collapsed price history panel. Each click of the button flips
        /// it.
        /// </summary>
        private bool pricesishide = true;

        private void ShowHidePriceVersionsButton_Click(object sender, RoutedEventArgs e)
        {
            pricesishide = !pricesishide;
            if(pricesishide)
            {
                ShowHidePriceVersionsButton.Tag = "expand";
                ShowHidePriceVersionsButton.Content = "Показать изменения цены";
                selpriceGridControl.Visibility = Visibility.Collapsed;
                // The side panel's grid column is set to zero width when hidden and to 260 when
                // shown.
                grid.ColumnDefinitions[1].Width = new GridLength(0);
            }
            else
            {
                ShowHidePriceVersionsButton.Tag = "collapse";
                ShowHidePriceVersionsButton.Content = "Скрыть изменения цены";
                selpriceGridControl.Visibility = Visibility.Visible;
                grid.ColumnDefinitions[1].Width = new GridLength(260);
            }
        }

        /// <summary>
        /// Clears the grid's filter string, every column's auto filter value and both price popup
        /// filters, then refreshes FilterDictionary bindings. Nothing is reloaded here; the next
        /// reload builds its filter from the cleared state.
        /// </summary>
        private void btnFilterClear_Click(object sender, RoutedEventArgs e)
        {
            mainGridControl.FilterString = string.Empty;
            foreach (var column in mainGridControl.Columns)
            {
                column.AutoFilterValue = null;
            }
            priceDateFilter = priceFilter = null;

            OnPropertyChanged("FilterDictionary");
        }


        // Событие от выбраннных мусью строк в главной таблице
        private void btnSelectRow_Click(object sender, RoutedEventArgs e)
        {
            // In edit mode with unsaved changes the choice is refused, so the caller never gets a
            // row that differs from the saved data.
            if (!IsReadOnly && ButtonSave.IsEnabled && HasChanges())
            {
                DXMessageBox.Show(this, "Сохраните изменения перед выбором");
                return;
            }
            if (mainGridControl.SelectedItem == null)
            {
                DXMessageBox.Show(this, "Выберите строку");
                return;
            }
            // The chosen row is stored before the window closes; the caller reads it through
            // SelectedRow.
            _selectedRow = (mainGridControl.SelectedItem as DataRowView).Row;

            int id = (int)_selectedRow["CooperativeCompPositions_Id"];
            var collRows = CooperativeCompPositionsPropertiesTable.Select("CooperativeCompPositions_Id = " + id);
            _selectedProperties = new Dictionary<int, string>();
            foreach (DataRow row in collRows)
            {
                // Dictionary.Add throws if the properties table holds two rows with the same
                // Prop_Id for this position.
                _selectedProperties.Add((int)row["Prop_Id"], row["PropValue"] as string);
            }

            // Maps every defined property id to its name, whether or not the chosen position has a
            // value for it.
            _selectedPropertiesIdToName = new Dictionary<int, string>();
            foreach (DataRow row in PropertiesTable.Rows)
            {
                _selectedPropertiesIdToName.Add((int)row["Prop_Id"], row["Prop_Name"] as string);
            }
            Close();
        }


        #region Цены
        /// <summary>
        /// Unboxes the picker's EditValue as a nullable date. A null value gives null, and a value
        /// of another type throws InvalidCastException, which is caught, so the result is also
        /// null.
        /// </summary>
        private DateTime? GetEditingDate
        {
            get {
                try
                {
                    return (DateTime?)dateEdit_Price.EditValue;
                }
                catch
                {
                }
                return null;
            
            }
        }

        private void dateEdit_Price_EditValueChanged_1(object sender, EditValueChangedEventArgs e)
        {
            // Before the first load there is nothing to recompute. Otherwise the Price column is
            // refilled for the new date with ignoreChangedEvent set, so those writes add no
            // history rows.
            if (_ds == null)
            {
                return;
            }
            ignoreChangedEvent = true;
            FillPriceColumnToActual();
            ignoreChangedEvent = false;
        }
        #endregion Цены

        /// <summary>
        /// Reports pending edits: any added price row, any property row added or with a changed
        /// PropValue, or any position added, deleted or changed in one of the listed columns.
        /// Values are compared as strings, current version against original. Price and the temp
        /// columns are not listed, so values that Refresh writes into them do not count as edits.
        /// Added and Deleted are tested first because an added row has no original version and a
        /// deleted row has no current one, and the || operator stops before those are read.
        /// </summary>
        private bool HasChanges()
        {
            // With no DataSet or no tables loaded there is nothing to save.
            if (_ds == null || _ds.Tables.Count == 0)
            {
                return false;
            }

            if (CooperativeCompPositionsPricesTable == null)
            {
                return false;
            }

            if (Enumerable
                .Cast<DataRow>(CooperativeCompPositionsPricesTable.Rows)
                .Any(x => x.RowState == DataRowState.Added))
            {
                return true;
            }

            if (Enumerable
                .Cast<DataRow>(CooperativeCompPositionsPropertiesTable.Rows)
                .Any(x => x.RowState == DataRowState.Added ||
                    Enumerable
                        .Any(new[] { "PropValue" }, (colname) => x[colname, DataRowVersion.Current].ToString() != x[colname, DataRowVersion.Original].ToString())))
            {
                return true;
            }

            if (Enumerable
                .Cast<DataRow>(CooperativeCompPositionsTable.Rows)
                .Any(x => x.RowState == DataRowState.Added ||
                    x.RowState == DataRowState.Deleted ||
                    Enumerable
                        .Any(new[] { "Name", "Actual", "EnumOKEU_Id", "Node_Id", "CatalogMNN_Id", "CatalogMNN_CustomText", "GroupValue", "Okved_Id" }, (colname) => x[colname, DataRowVersion.Current].ToString() != x[colname, DataRowVersion.Original].ToString())))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Asks only when saving is possible and edits exist. Yes saves, which also reloads, and
        /// then the window closes. No closes without saving. Cancel keeps the window open.
        /// </summary>
        private void mwindow_Closing_1(object sender, CancelEventArgs e)
        {
            if (!ButtonSave.IsEnabled)
            {
                return;
            }
            if (!HasChanges())
            {
                return;
            }
            var messageResult = DXMessageBox.Show("Были внесены изменения, сохранить изменения?", "Сохранить", MessageBoxButton.YesNoCancel, MessageBoxImage.Question, MessageBoxResult.Cancel);

            if (messageResult == MessageBoxResult.Yes)
            {
                ButtonSave_Click(null, null);
            }

            if (messageResult == MessageBoxResult.No)
            {
                return;
            }
            if (messageResult == MessageBoxResult.Cancel)
            {
                e.Cancel = true;
                return;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }


        private void ResetDate_Click(object sender, RoutedEventArgs e)
        {
            // Puts the picker back to the current date and time, the same start value the
            // constructor sets.
            dateEdit_Price.EditValue = DateTime.Now;
        }

        #region ExportToExel
        /// <summary>
        /// Stops when edits are pending or the current page is empty. Otherwise it builds an empty
        /// table with one column per grid column, using the grid's field names and types in grid
        /// order. It then starts the wait indicator with the work arguments in InternalData, in a
        /// fixed order that the worker and the progress handler read by index; index 6 is the total
        /// row count.
        /// </summary>
        private void ExportToExel_Click(object sender, ItemClickEventArgs e)
        {
            mainGridControl.View.CommitEditing();
            if (this.HasChanges())
            {
                DXMessageBox.Show("Были внесены изменения. Сохраните изменения перед выгрузкой в Exel!", "Выгрузка в Exel", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            if (CooperativeCompPositionsTable.Rows.Count == 0)
            {
                DXMessageBox.Show("Нет данных для выгрузки в Exel!", "Выгрузка в Exel", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            DataTable exportTable = new DataTable();
            foreach (GridColumn col in mainGridControl.Columns)
            {
                exportTable.Columns.Add(col.FieldName, col.FieldType);
            }
            // The indicator field is created again only if it is null, so one instance serves
            // every export.
            if (_wndWaitIndicator == null)
            {
                _wndWaitIndicator = new Wnd_WaitIndicator();
            }
            _wndWaitIndicator.Owner = this;
            _wndWaitIndicator.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            _wndWaitIndicator.BackgroundWorkerDoWork = BackgroundWorkerDoWork;
            _wndWaitIndicator.BackgroundWorkerProgressChanged = BackgroundWorkerProgressChanged;
            _wndWaitIndicator.BackgroundWorkerRunWorkerCompleted = BackgroundWorkerRunWorkerCompleted;
            _wndWaitIndicator.InternalData = new object[] {
                exportTable,
                GridDataPageCount,
                _cust_id,
                pageRowCount,
                filterData,
                GetEditingDate,
                GridDataRowCount()
            };
            _wndWaitIndicator.Wait();
        }
        /// <summary>
        /// Runs on the worker thread and fetches pages 1 to the page count directly from
        /// ServerProxyCommon, with the filters and page size captured at click time. It rebuilds
        /// the same client-side columns that Refresh builds, then copies only the export table's
        /// columns into the result. The result goes to BackgroundWorkerRunWorkerCompleted through
        /// e.Result.
        /// </summary>
        private void BackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            if (sender is BackgroundWorker backgroundWorker)
            {
                if (_wndWaitIndicator.InternalData is object[] workData)
                {
                    _wndWaitIndicator.Text = "Загрузка...";
                    DataTable resultData = workData[0] as DataTable;
                    int pages = Convert.ToInt32(workData[1]);
                    int cust_id = Convert.ToInt32(workData[2]);
                    int rowCount = Convert.ToInt32(workData[3]);
                    FilterDictionary filters = workData[4] as FilterDictionary;
                    DateTime? editingDate = workData[5] as DateTime?;
                    // Progress is reported as a row count, not a percentage.
                    // BackgroundWorkerProgressChanged reads it that way.
                    backgroundWorker.ReportProgress(0);
                    for (int page = 1; page <= pages; page++)
                    {
                        // Uses the same first-row formula as FirstPageRowNumber. For example, page
                        // 2 with 70 rows per page starts at row 71.
                        DataSet Dataset = ServerProxyCommon.Instance.GetCooperativeCompPositions(cust_id, false, ((page - 1) * rowCount) + 1, rowCount, filters);
                        if (Dataset != null && Dataset.Tables.Contains("CooperativeCompPositions"))
                        {
                            if (!Dataset.Tables["CooperativeCompPositions"].Columns.Contains("Price"))
                            {
                                Dataset.Tables["CooperativeCompPositions"].Columns.Add("Price", typeof(decimal));
                                Dataset.Tables["CooperativeCompPositions"].Columns.Add("PriceDate", typeof(DateTime));
                                Dataset.Tables["CooperativeCompPositions"].Columns.Add("CooperativeCompPositionsPrices_Id", typeof(int));
                            }
                            if (Dataset.Tables.Contains("Properties"))
                            {
                                foreach (DataRow rowProp in Dataset.Tables["Properties"].Rows)
                                {
                                    if (!Dataset.Tables["CooperativeCompPositions"].Columns.Contains("temp_Prop_Name_" + rowProp["Prop_Id"]))
                                    {
                                        Dataset.Tables["CooperativeCompPositions"].Columns.Add("temp_Prop_Name_" + rowProp["Prop_Id"], typeof(string));
                                    }
                                }
                            }
                            foreach (DataRow row in Dataset.Tables["CooperativeCompPositions"].Rows)
                            {
                                // Price is filled only when a picker date was captured and the
                                // history table came back. Otherwise the row keeps a null Price.
                                if(editingDate != null && Dataset.Tables.Contains("CooperativeCompPositionsPrices"))
                                {
                                    int cooperativeCompPositions_Id = (int)row["CooperativeCompPositions_Id"];
                                    // Uses the same newest-first, to-the-minute rule as
                                    // GetActualPriceForCooperativeCompPositions_Id. Here a history
                                    // row with a null price exports as 0, and a position with no
                                    // valid price gets Price 0 and keeps null date and id columns.
                                    DataRow actualPrice = Enumerable.FirstOrDefault(Enumerable.Where(
                                                    Enumerable.OrderByDescending(Enumerable.Cast<DataRow>(Dataset.Tables["CooperativeCompPositionsPrices"].Rows),
                                                    x => (DateTime)x["PriceDate"]), x => (int)x["CooperativeCompPositions_Id"] == cooperativeCompPositions_Id && DateIsLowerOrEqual((DateTime)x["PriceDate"], (DateTime)editingDate)));
                                    if (actualPrice != null)
                                    {
                                        row["Price"] = actualPrice.IsNull("Price")? 0m : actualPrice["Price"];
                                        row["PriceDate"] = actualPrice["PriceDate"];
                                        row["CooperativeCompPositionsPrices_Id"] = actualPrice["CooperativeCompPositionsPrices_Id"];
                                    }
                                    else
                                        row["Price"] = 0m;
                                }
                                if (Dataset.Tables.Contains("Properties") && Dataset.Tables.Contains("CooperativeCompPositionsProperties"))
                                {
                                    foreach (DataRow propertyRow in Dataset.Tables["Properties"].Rows)
                                    {
                                        // Fills property columns the same way as
                                        // RefreshTempProperty, with an empty string when the
                                        // position has no value.
                                        var r = Dataset.Tables["CooperativeCompPositionsProperties"].Select("CooperativeCompPositions_Id = " + row["CooperativeCompPositions_Id"] + "AND Prop_Id = " + propertyRow["Prop_Id"]);
                                        if (r.Length == 0)
                                        {
                                            row["temp_Prop_Name_" + propertyRow["Prop_Id"]] = "";
                                        }
                                        else
                                        {
                                            row["temp_Prop_Name_" + propertyRow["Prop_Id"]] = r[0]["PropValue"];
                                        }
                                    }
                                }
                                SetCorrectMNNColumns(row);
                                // Copies by column name, so extra server columns are dropped. Each
                                // grid field must exist in the fetched table, which the columns
                                // added above provide for the price and property fields.
                                DataRow f = resultData.NewRow();
                                foreach (DataColumn col in resultData.Columns)
                                    f[col.ColumnName] = row[col.ColumnName];
                                resultData.Rows.Add(f);
                            }
                        }
                        // Reports the rows requested so far, page number times page size. With 3
                        // pages of 70 rows it reports 70, 140 and 210, even if the last page holds
                        // fewer rows.
                        backgroundWorker.ReportProgress(page*rowCount);
                    }
                    e.Result = resultData;
                    _wndWaitIndicator.Text = "Загрузка...";
                }
            }
        }
        /// <summary>
        /// The progress value is a row count and InternalData index 6 is the total, so the text
        /// reads as received rows out of the total.
        /// </summary>
        private void BackgroundWorkerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (_wndWaitIndicator.InternalData is object[] workData)
            {
                _wndWaitIndicator.Text = $"Получено {e.ProgressPercentage} записей из " + workData[6].ToString();
            }
        }
        /// <summary>
        /// Closes the wait indicator first. An error is shown as a warning; otherwise the result
        /// becomes a spreadsheet file that is then opened.
        /// </summary>
        private void BackgroundWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            _wndWaitIndicator.Completed();
            if(e.Error == null)
            {
                // The file name has no folder, so the file is written relative to the process's
                // current directory.
                string file = $"grid_export{DateTime.Now:ddmmyyyyhhMMssff}.xlsx";
                if (e.Result != null)
                {
                    DataTable exportData = e.Result as DataTable;
                    DevExpress.XtraSpreadsheet.SpreadsheetControl spreadsheet = new DevExpress.XtraSpreadsheet.SpreadsheetControl();
                    Worksheet worksheet = spreadsheet.Document.Worksheets[0];
                    // The header goes into row index 1 and column 0, and the table made from the
                    // used range takes that header row as its header.
                    worksheet.Import(exportData, true, 1, 0);
                    Range rng = worksheet.GetUsedRange();
                    Table tbl = worksheet.Tables.Add(rng, true);
                    tbl.HeaderRowRange.Alignment.Horizontal = SpreadsheetHorizontalAlignment.Center;
                    tbl.Style = worksheet.Workbook.TableStyles[BuiltInTableStyleId.TableStyleMedium9];
                    tbl.Range.ColumnWidthInCharacters = 20d;
                    int i = 0;
                    // Table columns are matched to grid columns by position. This lines up because
                    // the export table was built in the same grid column order, so each header
                    // gets the grid caption. Date columns get a date-time format and Price gets a
                    // two-decimal number format.
                    foreach (GridColumn col in mainGridControl.Columns)
                    {
                        tbl.Columns[i].Name = col.Header.ToString();
                        if (col.FieldType == typeof(DateTime))
                            tbl.Columns[i].DataRange.NumberFormat = "dd MMM yyyy HH:mm";
                        if (col.FieldName == "Price")
                            tbl.Columns[i].DataRange.NumberFormat = "#,##0.00";
                        i++;
                    }
                    spreadsheet.SaveDocument(file, DevExpress.Spreadsheet.DocumentFormat.OpenXml);
                    // The file is started only if saving actually created it.
                    if(File.Exists(file))
                        System.Diagnostics.Process.Start(file);
                }
            }
            else
            {
                DXMessageBox.Show(e.Error.Message, "Внимание", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
        #endregion ExportToExel

        protected void PageCounter_SelectedPageIndexChanged(object sender, EventArgs e)
        {
            // This acts on the answer stored by PageCounter_OnSelectedPageIndexBeforeChanged. The
            // field is set to No when there was nothing to save, so a page switch that never
            // prompted reloads without saving.
            if (saveDialogResult == MessageBoxResult.Yes)
            {
                // Yes commits the open cell edit, saves, then loads the new page. Cancel matches
                // neither branch, so nothing happens. Both reloads use filterData as last built,
                // without calling SetFilterTable first.
                mainGridControl.View.CommitEditing();
                GlobalOperatorInfo.ThrowNewAsyncAction(this, "Сохранение", ServerProxyCommon_Instance_UpdateCooperativeCompPositions, _ds.GetChanges());
                Refresh();
            }
            if (saveDialogResult == MessageBoxResult.No)
            {
                Refresh();
            }
        }

        #region Page Control

        /// <summary>
        /// Rows per page, read on each access from the GUI config element
        /// CoopCompPosition/RowsInPage. It is 70 when the config, its root or the element is
        /// missing. A non-integer element makes the int conversion throw. The setter changes only
        /// an existing element and creates none.
        /// </summary>
        protected int pageRowCount
        {
            get
            {

                {
                    if (ClientCommonConfig.Instance.GUIConfig != null && ClientCommonConfig.Instance.GUIConfig.Root != null)
                    {
                        System.Xml.Linq.XElement xElement = ClientCommonConfig.Instance.GUIConfig.Root.XPathSelectElement("./CoopCompPosition/RowsInPage");
                        if (xElement != null)
                        {
                            return (int)xElement;
                        }
                    }
                    return 70;
                }
            }
            set
            {

                {
                    if (ClientCommonConfig.Instance.GUIConfig != null && ClientCommonConfig.Instance.GUIConfig.Root != null)
                    {
                        System.Xml.Linq.XElement xElement = ClientCommonConfig.Instance.GUIConfig.Root.XPathSelectElement("./CoopCompPosition/RowsInPage");
                        if (xElement != null)
                        {
                            xElement.SetValue(value.ToString());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rounds up the total over the page size. For example, 141 rows at 70 per page gives 2
        /// with remainder 1, so 3 pages. Any exception, such as a page size of 0 giving a division
        /// by zero, makes the page count 0.
        /// </summary>
        private int GridDataPageCount
        {
            get {
                try
                {
                    int remainder = 0;
                    int quotient = Math.DivRem(GridDataRowCount(), pageRowCount, out remainder); ;
                    if (remainder > 0)
                    {
                        quotient++;
                    }

                    return quotient;
                }
                catch (Exception)
                {
                }

                return 0;

            }
        }

        /// <summary>
        /// Reads the total row count from the first cell of the server's RowsCount table. A missing
        /// table shows a warning each time this is called and returns 0; with no DataSet it returns
        /// 0 without a message.
        /// </summary>
        private int GridDataRowCount()
        {
            if (_ds != null)
            {
                if (_ds.Tables.Contains("RowsCount"))
                {
                    return Convert.ToInt32(_ds.Tables["RowsCount"].Rows[0][0]);
                }
                else
                {
                    MessageBox.Show("Не найдена таблица содержащая общее количество строк выборки", "Внимание", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }

            return 0;
        }

        #endregion
        #region OldFilters
        private void MainGridControl_OnFilterChanged(object sender, RoutedEventArgs e) 
        {
            // Turns off the grid's own filtering, so criteria the user builds are not applied on
            // the client. SetFilterTable reads them on the next reload and sends them to the
            // server.
            mainGridControl.IsFilterEnabled = false;
        }
        #endregion OldFilters

        protected virtual void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // The button click and the bar item share one path.
            ButtonRefresh_OnItemClick(null, null);
        }

        private void ButtonRefresh_OnItemClick(object sender, ItemClickEventArgs e)
        {
            // Same flow as the F5 hook. With pending edits, Yes saves, No drops them on reload,
            // and Cancel leaves everything as it is. The filter, exact-match flags and sort are
            // then rebuilt before Refresh.
            if (HasChanges())
            {
                MessageBoxResult result = MessageBox.Show("Были внесены изменения, сохранить изменения?", "Сохранить", MessageBoxButton.YesNoCancel, MessageBoxImage.Question, MessageBoxResult.Cancel);
                switch (result)
                {
                    case MessageBoxResult.Yes:
                        mainGridControl.View.CommitEditing();
                        GlobalOperatorInfo.ThrowNewAsyncAction(this, "Сохранение", ServerProxyCommon_Instance_UpdateCooperativeCompPositions, _ds.GetChanges());
                        break;
                    case MessageBoxResult.No:
                        break;
                    case MessageBoxResult.Cancel:
                        return;
                }
            }
            SetFilterTable();
            PrepareFilter();
            GetSortString();

            Refresh();
        }

        #region Пейджинг
        private void PageCounter_OnSelectedPageIndexBeforeChanged(object sender, CancelEventArgs e)
        {
            // With nothing to save the stored answer is No, so the page-changed handler reloads
            // without asking. Otherwise the user's answer is kept, and Cancel stops the page
            // switch.
            if (!HasChanges())
            {
                saveDialogResult = MessageBoxResult.No;
                return;
            }

            else
            {
                saveDialogResult = MessageBox.Show("Были внесены изменения, сохранить изменения?", "Сохранить", MessageBoxButton.YesNoCancel, MessageBoxImage.Question, MessageBoxResult.Cancel);
                if(saveDialogResult == MessageBoxResult.Cancel)
                    e.Cancel = true;
            }
        }
        #endregion Пейджинг
        #region Кастом сортирока

        /// <summary>
        /// Compares values by their text when both are present, so numbers sort as text: "10" comes
        /// before "9". When either value is null, Comparer.Default puts null before any other
        /// value.
        /// </summary>
        private void MainGridControl_OnCustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            e.Column.FieldName = e.Column.FieldName;
            if(e.Value1 != null && e.Value2 != null)
                e.Result = Comparer.Default.Compare(e.Value1.ToString(), e.Value2.ToString());
            else
                e.Result = Comparer.Default.Compare(e.Value1, e.Value2);
            e.Handled = true;
        }
        #endregion Кастом сортирока
        #region OldFilters

        /// <summary>
        /// Returns the named column's value for a grid row handle. It gives null when the handle is
        /// not a DataRowView row or the column is not in its table.
        /// </summary>
        private object GetSourceCellValue(int rowHandle, string columnName)
        {
            var row = mainGridControl.GetRow(rowHandle) as DataRowView;
            if (row != null)
            {
                if (row.Row.Table.Columns.Contains(columnName))
                {
                    return row[columnName];
                }
            }
            return null;
        }
        #endregion OldFilters
        #region New Sorting
        /// <summary>
        /// Lets OnEndSorting reload only once per sort action by the user. Header clicks, right
        /// clicks and a Yes or No answer in OnStartSorting set it; the reload and a Cancel answer
        /// clear it, so ClearSorting after Cancel does not reload.
        /// </summary>
        private bool needToSortUpdate = true;
        private void MainGridControl_OnEndSorting(object sender, RoutedEventArgs e)
        {
            // Cleared before the reload, so a sort event raised during Refresh does not start a
            // second reload.
            if(needToSortUpdate)
            {
                needToSortUpdate = false;
                SetFilterTable();
                PrepareFilter();
                GetSortString();

                Refresh();
            }
        }
        
        /// <summary>
        /// Adds each grid sort column to filterData in the grid's sort order, ascending as ASC and
        /// anything else as DESC. A field named "false" is skipped.
        /// </summary>
        private void GetSortString()
        {
            if(mainGridControl.SortInfo != null && mainGridControl.SortInfo.Count > 0)
            {
                foreach (GridSortInfo sortItem in mainGridControl.SortInfo)
                {
                    if (sortItem.FieldName.ToLower() != "false")
                    {
                        filterData.SetSortingString(sortItem.FieldName, sortItem.SortOrder.ToString().ToLower() == "ascending" ? "ASC" : "DESC");
                    }
                }
            }
        }

        /// <summary>
        /// Runs before the grid sorts. Yes saves and No leaves the edits to be dropped by the
        /// reload. Cancel clears the sort and blocks the reload, so the edits stay.
        /// </summary>
        private void MainGridControl_OnStartSorting(object sender, RoutedEventArgs e)
        {
            if (HasChanges())
            {
                var answer = MessageBox.Show("Были внесены изменения, сохранить изменения?", "Сохранить", MessageBoxButton.YesNoCancel, MessageBoxImage.Question, MessageBoxResult.Cancel);
                if(answer == MessageBoxResult.Yes)
                {
                    mainGridControl.View.CommitEditing();
                    GlobalOperatorInfo.ThrowNewAsyncAction(this, "Сохранение", ServerProxyCommon_Instance_UpdateCooperativeCompPositions, _ds.GetChanges());
                }
                if (answer == MessageBoxResult.Cancel)
                {
                    needToSortUpdate = false;
                    mainGridControl.SortInfo.ClearSorting();
                    return;
                }
                needToSortUpdate = true; 
                // При результатах сообщения No изменения не сохраняются.
            }
        }
        /// <summary>
        /// Marks the next sort end as coming from the user, so it reloads.
        /// </summary>
        private void DataViewBase_OnColumnHeaderClick(object sender, ColumnHeaderClickEventArgs e)
        {
            needToSortUpdate = true;
        }

        private void MainGridControl_OnMouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            needToSortUpdate = true;
        }

        #endregion New Sorting
        #region Фильтры
        /// <summary>
        /// The clicked button's ButtonInfo DataContext names the column. Only PriceDate and Price
        /// have stored popup filters to clear, and no reload happens here.
        /// </summary>
        private void btnClearAutoFilterItemValue_Click(object sender, RoutedEventArgs e)
        {
            var btn = e.Source as Button;
            if (btn != null)
            {
                if ((btn.DataContext as ButtonInfo) != null && (((ButtonInfo)(btn.DataContext)).DataContext).ToString() == "PriceDate")
                {
                    priceDateFilter = null;
                }
                if ((btn.DataContext as ButtonInfo) != null && (((ButtonInfo)(btn.DataContext)).DataContext).ToString() == "Price")
                {
                    priceFilter = null;
                }

                OnPropertyChanged("FilterDictionary");
            }            
        }

        /// <summary>
        /// When a range popup opens from a filter cell, its editors are filled from the stored
        /// popup filter, found by each child's name. Editors stay as they are when that filter is
        /// null.
        /// </summary>
        private void DateTimeGroup_PopupOpened(object sender, RoutedEventArgs e)
        {
            var grid = sender as Grid;
            if (grid != null)
            {
                var parent = grid.TemplatedParent as PopupContentControl;
                if (parent != null)
                {
                    if (parent.Editor.TemplatedParent is FilterCellContentPresenter)
                    {
                        foreach (UIElement child in grid.Children)
                        {
                            if (priceDateFilter != null)
                            {
                                if (child.GetValue(NameProperty).ToString() == "DateBeg")
                                {
                                    child.SetValue(DateEdit.EditValueProperty, priceDateFilter.DateBeg);
                                }
                                if (child.GetValue(NameProperty).ToString() == "DateEnd")
                                {
                                    child.SetValue(DateEdit.EditValueProperty, priceDateFilter.DateEnd);
                                }
                                if (child.GetValue(NameProperty).ToString() == "IncludeNullValues")
                                {
                                    (child as CheckBox).IsChecked = priceDateFilter.IncludeNullValues;
                                }
                            }
                            if (priceFilter != null)
                            {
                                if (child.GetValue(NameProperty).ToString() == "DecimalBeg")
                                {
                                    child.SetValue(TextEditBase.TextProperty, priceFilter.DecimalPeriodBeg.ToString());
                                }
                                else if (child.GetValue(NameProperty).ToString() == "DecimalEnd")
                                {
                                    child.SetValue(TextEditBase.TextProperty, priceFilter.DecimalPeriodEnd.ToString());
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the popup's editors by name into a new filter for the column named by the button's
        /// DataContext. A start date later than the end date shows a message and returns with the
        /// popup still open; with either date missing the comparison is false. Children are read in
        /// order, so DateBeg must come before DateEnd and DecimalBeg before DecimalEnd for these
        /// checks to see the start value.
        /// </summary>
        private void controlButtonDatetimeGroup_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn != null)
            {
                var grid = btn.Parent as Grid;
                FilterData localFilter = new FilterData() { FieldName = btn.DataContext.ToString() };
                for (int i = 0; i < grid.Children.Count; i++)
                {
                    if (grid.Children[i].GetValue(NameProperty).ToString() == "DateBeg")
                    {
                        localFilter.DateBeg = (DateTime?)((grid.Children[i] as DateEdit)).EditValue;
                    }
                    if (grid.Children[i].GetValue(NameProperty).ToString() == "DateEnd")
                    {
                        localFilter.DateEnd = (DateTime?)((grid.Children[i] as DateEdit)).EditValue;

                        if (((grid.Children[i] as DateEdit)).EditValue != null)
                        {
                            if (localFilter.DateBeg > localFilter.DateEnd)
                            {
                                DXMessageBox.Show("Дата начала временного промежутка не может быть больше даты окончания этого промежутка", "Внимание", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                return;
                            }
                        }
                    }
                    if (grid.Children[i].GetValue(NameProperty).ToString() == "IncludeNullValues")
                    {
                        localFilter.IncludeNullValues = (grid.Children[i] as CheckBox).IsChecked.GetValueOrDefault();
                    }
                    // A price bound that does not convert to an int is skipped silently and stays
                    // at its default.
                    try
                    {
                        if (grid.Children[i].GetValue(NameProperty).ToString() == "DecimalBeg")
                        {
                            localFilter.DecimalPeriodBeg = Convert.ToInt32((grid.Children[i] as TextEdit).Text);
                        }
                        if (grid.Children[i].GetValue(NameProperty).ToString() == "DecimalEnd")
                        {
                            // An empty or "0" upper bound with a start of zero or more means no
                            // upper limit. For example, 100 with an empty end gives 100 to
                            // int.MaxValue.
                            if ((string.IsNullOrEmpty((grid.Children[i] as TextEdit).Text) || (grid.Children[i] as TextEdit).Text == "0") && localFilter.DecimalPeriodBeg >= 0)
                            {
                                localFilter.DecimalPeriodEnd = int.MaxValue;
                            }
                            else
                            {
                                localFilter.DecimalPeriodEnd = Convert.ToInt32((grid.Children[i] as TextEdit).Text);
                            }
                        }
                    }
                    catch { }
                }
                if (grid.TemplatedParent is PopupContentControl)
                {
                    var parent = grid.TemplatedParent as PopupContentControl;
                    localFilter.FieldName = btn.DataContext.ToString();
                    parent.Editor.ClosePopup();
                }

                // The column must exist in the grid under this field name, because its Tag sets
                // the filter's control type.
                localFilter.SetFilterControlTypeValue(mainGridControl.Columns[localFilter.FieldName].Tag);
                // Only PriceDate and Price filters are stored; for any other field the built
                // filter is not kept. The next SetFilterTable adds the stored ones to filterData,
                // and the change below updates FilterDictionary bindings.
                if(localFilter.FieldName == "PriceDate")
                {
                    priceDateFilter = localFilter;
                }
                if (localFilter.FieldName == "Price")
                {
                    priceFilter = localFilter;
                }

                OnPropertyChanged("FilterDictionary");
            }
        }
        #endregion Фильтры
    }
}
