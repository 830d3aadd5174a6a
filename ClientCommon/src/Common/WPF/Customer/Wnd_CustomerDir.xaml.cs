/*
 * A DevExpress tree-list window for browsing, filtering, adding, editing and picking customers,
 * which can also act as a selection dialog. Data comes in two background loads on the one worker:
 * the lookup data set first (cached in GlobalOperatorInfo after the first fetch), then the
 * customer list. The list load is re-run by the refresh button and the filter combo boxes, and its
 * parameters come from the window's properties and combo values. Checked rows live in
 * _selectedItemsIDs as key strings, which the unbound Checker column reads and writes.
 * btnSelect_Click turns those keys into the Selected* result properties and closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Grid;
using Velvotra.Common.WPF.Tools;
using Velvotra.Config;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Security;
using ClientUtils = Velvotra.Common.ClientUtils;
using SqlDataProvider = Velvotra.Common.WPF.Tools.SqlDataProvider;

namespace Velvotra.Common.WPF.Customer
{
    /// <summary>
    /// Логика взаимодействия для Wnd_CustomerDir.xaml
    /// </summary>
    public partial class Wnd_CustomerDir : DXWindow, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Key values of the checked rows, kept as strings. They are matched against the tree's
        /// KeyFieldName column. The array starts empty and is replaced, never changed in place.
        /// </summary>
        private string[] _selectedItemsIDs;
        public bool AllowAutoSetMunicipalTypeFilter { get; set; } = true;
        public bool AllowToUseCkechBoxesInGrid { get; set; } = true;
        public int? AuthorizedAgencyId { get; set; }
        public CustomerDirWindowMode Mode { get; set; }
        public bool AllowSelect { get; set; }
        public bool AllowAdd { get; set; }
        public bool AllowEdit { get; set; }
        public bool WithSubDepartments { get; set; }
        public CustomerData CustomerData { get; set; }
        /// <summary>
        /// Write-through to the SqlDataProvider in DataContext. Reads always return null. Setting
        /// it does nothing when DataContext is some other type.
        /// </summary>
        public DataSet AdditionalDataSet
        {
            get { return null; }
            set
            {
                if (DataContext is SqlDataProvider)
                    (DataContext as SqlDataProvider).AdditionalCustomerDataSet = value;
            }
        }
        /// <summary>
        /// Set-only counterpart of AdditionalDataSet. It passes the loaded customer list to the
        /// SqlDataProvider.
        /// </summary>
        public DataSet CustomerDataSet
        {
            set
            {
                if (DataContext is SqlDataProvider)
                    (DataContext as SqlDataProvider).CustomerDataSet = value;
            }
        }

        public DataRowView SelectedCustomer
        {
            get { return tlvCutomers.SelectedItem as DataRowView; }
        }

        public DataRow[] SelectedCustomers
        {
            get;
            set;
        }

        public int[] CustomerObserversIds { get; set; }

        public bool IsApprover { get; set; }

        public ObjectDataProvider CustomersData
        {
            get
            {
                return Resources["CustomersData"] as ObjectDataProvider;
            }
        }

        /// <summary>
        /// The getter joins the checked keys with commas. The setter appends, and does not replace:
        /// it splits the value on commas and adds each part, duplicates and empty parts included.
        /// For example, with ["5"] stored, assigning "7,9" gives ["5","7","9"] and the getter
        /// returns "5,7,9". Assigning null is ignored.
        /// </summary>
        public string SelectedItemsIDs
        {
            get
            {
                return string.Join(",", _selectedItemsIDs);
            }
            set
            {
                if (value == null)
                    return;

                string[] values = value.Split(',');
                _selectedItemsIDs = _selectedItemsIDs.Concat(values).ToArray();
            }
        }

        /// <summary>
        /// Scratch key list used only by btnCheckAll_OnClick. It starts as null, so the setter and
        /// getter below work only after that handler has reset it to an empty array.
        /// </summary>
        public string[] _selectedItemsIDsTmp { get; set; }

        public string SelectedItemsIDsTmp
        {
            get
            {
                return string.Join(",", _selectedItemsIDsTmp);
            }
            set
            {
                if (value == null)
                    return;

                string[] values = value.Split(',');
                _selectedItemsIDsTmp = _selectedItemsIDsTmp.Concat(values).ToArray();
            }
        }

        public string SelectedItemsText { get; set; }
        public string SelectedItemsCodes { get; set; }

        public string SelectedItemsAddressActual { get; set; }
        public string SelectedItemsInn { get; set; }
        public int? CustId { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Auto-filter values recorded by SetForceSearch, keyed by column field name. They are
        /// re-applied and cleared on the next ItemsSource change.
        /// </summary>
        private Dictionary<string, string> _autoFiltersValues;
        private readonly MyBackgroundWorker _backgroundWorker;
        /// <summary>
        /// True when the pending reload was started by the user picking an agency. The next
        /// ItemsSource change then skips rebuilding the agency list once.
        /// </summary>
        private bool _isItselfAcencyFilter;
        /// <summary>
        /// True while code, not the user, is resetting cbAgency to index 0.
        /// cbAgency_SelectionChanged reads it so that the reset does not start a second reload.
        /// </summary>
        private bool _isAutoSetFilter;

        public Wnd_CustomerDir()
            : base()
        {
            AllowEdit = AllowAdd = true;
            _selectedItemsIDs = new string[] { };
            _backgroundWorker = new MyBackgroundWorker();
            InitializeComponent();
            // Binds the resource provider to the window's data context, so refreshing it re-reads
            // the data sets pushed into the SqlDataProvider.
            CustomersData.ObjectInstance = DataContext;
            // Runs after every provider refresh. It hides the loading panel once rows exist and
            // re-applies the code-built filter string, because btnRefreshData_Click cleared it.
            CustomersData.DataChanged += (s, e) =>
            {
                if (tlvCutomers.ItemsSource != null)
                    tlvCutomers.ShowLoadingPanel = false;
                SetFilterStringToTreeListData();
            };

            Loaded += CustomerDirWindow_Loaded;

            // First background job: it gets the lookup data set, then on completion stores it,
            // optionally presets the municipal type and loads the customer list.
            _backgroundWorker.UseBackgroundWorker((o, args) =>
            {
                // Uses the process-wide cached data set when one exists, and calls the server only
                // on the first load.
                args.Result = GlobalOperatorInfo.ServerProxyCommon_Instance_GetCustomerAdditionalData_Store ??
                              ServerProxyCommon.Instance.GetCustomerAdditionalData();
            }, (o, args) =>
            {
                AdditionalDataSet = args.Result as DataSet;
                if (GlobalOperatorInfo.ServerProxyCommon_Instance_GetCustomerAdditionalData_Store == null)
                {
                    GlobalOperatorInfo.ServerProxyCommon_Instance_GetCustomerAdditionalData_Store =
                        args.Result as DataSet;
                }

                // Presets the municipal type filter from the current customer's data. Any
                // exception here is swallowed, so a failed lookup leaves the combo as it was.
                if (AllowAutoSetMunicipalTypeFilter)
                {
                    try
                    {
                        curCustData = ServerProxyCommon.Instance.GetCustomerData();
                        if (curCustData != null)
                        {
                            cbMunicipalType.SelectedValue = curCustData.Customer.MunicipalType;
                        }
                    }
                    catch { }
                }
                // The list load starts only after the lookup data is in place. The Loaded
                // handler's own refresh is skipped while this first job keeps the worker busy.
                btnRefreshData_Click(null, null);
            });

            VelvotraHelpProvider.AddHelpProvider(this, "Wnd_CustomerDir");
        }

        /// <summary>
        /// Current customer data, read only to preset cbMunicipalType.
        /// </summary>
        CustomerData curCustData;
        private void CustomerDirWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Collapses the selection row to zero height when the window is not used as a picker.
            rowSelect.Height = new GridLength(AllowSelect ? 35 : 0);
            btnRefreshData_Click(null, null);
            // Without a server proxy, permissions are not consulted, and buttons follow only the
            // Allow* properties.
            if (!ServerProxyCommon.Instantiated)
            {
                btnAdd.IsEnabled = AllowAdd;
                btnSelect.Visibility = AllowSelect ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                btnAdd.IsEnabled = PermissionSet.LocalPermissions["Customer", "Add"] && AllowAdd;
                chbActive.SetVisible(PermissionSet.LocalPermissions["Customer", "SetVisible"]);
                btnSelect.Visibility = AllowSelect ? Visibility.Visible : Visibility.Collapsed;

                // Expands the subtree under each preselected key so the checked rows show.
                if (tlvCutomers.VisibleRowCount > 0)
                    _selectedItemsIDs.ForEach(selectedItem => tlvCutomersView.GetNodeByKeyValue(selectedItem)?.ExpandAll());
                OnPropertyChanged("WithSubDepartments");
            }

            // "Check all" is offered only in multi-select picker mode. btnCheckAll_OnClick also
            // returns early outside that mode.
            btnCheckAll.Visibility = WithSubDepartments && AllowSelect ? Visibility.Visible : Visibility.Collapsed;

            OnPropertyChanged("AllowEdit");
            OnPropertyChanged("AllowSelect");
        }

        /// <summary>
        /// Supplies the unbound columns. RowNumber shows the row handle. Checker has no data field:
        /// its value is read from and written to _selectedItemsIDs by key.
        /// </summary>
        private void tlvCutomersView_CustomUnboundColumnData(object sender, TreeListUnboundColumnDataEventArgs e)
        {
            switch (e.Column.FieldName)
            {
                case "RowNumber":
                    e.Value = e.Node.RowHandle;
                    break;
                case "Checker":// Селектор чекбоксов в grid
                    var rowView = e.Node.Content as DataRowView;

                    if (rowView != null)
                    {
                        var keyValue = rowView.Row[tlvCutomersView.KeyFieldName].ToString();

                        if (WithSubDepartments)
                        {
                            MultipleSelection(e, keyValue);
                        }
                        else
                        {
                            SingleSelection(e, keyValue);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Multi-select mode. With chbWithSubItems on, checking or unchecking a node also applies
        /// to every descendant found by GetChildrenNodesValue. With it off, only the node itself
        /// changes, and an already present key is not added again.
        /// </summary>
        private void MultipleSelection(TreeListUnboundColumnDataEventArgs e, string keyValue)
        {
            if (e.IsSetData)
            {
                if (chbWithSubItems.IsChecked == true)
                {
                    if ((bool)e.Value)
                    {
                        // GetChildrenNodesValue ends each key with a comma, so appending the node
                        // key gives a list. Example: node 10 with children 11 (child 12) and 13
                        // gives "11,12,13," + "10" = "11,12,13,10". A node without visible
                        // children yields null, and null + "10" is "10".
                        SelectedItemsIDs = GetChildrenNodesValue(e.Node) + keyValue;
                    }
                    else
                    {
                        // The extra comma can yield an empty entry, which Except ignores. Except
                        // also drops duplicates from the remaining keys.
                        var ids = (GetChildrenNodesValue(e.Node) + "," + keyValue).Split(',');
                        _selectedItemsIDs = _selectedItemsIDs.ToList().Except(ids).ToArray();
                    }
                }
                else
                {
                    if ((bool)e.Value && !_selectedItemsIDs.Contains(keyValue))
                        SelectedItemsIDs = keyValue;
                    else if (!(bool)e.Value)
                        _selectedItemsIDs = _selectedItemsIDs.Where(itemID => itemID != keyValue).ToArray();
                }
            }
            else if (e.IsGetData)
                e.Value = _selectedItemsIDs.Contains(keyValue);
        }

        /// <summary>
        /// Single-select mode: checking a row replaces the selection with that key alone, and
        /// unchecking any row clears the selection.
        /// </summary>
        private void SingleSelection(TreeListUnboundColumnDataEventArgs e, string keyValue)
        {
            if (e.IsSetData)

            {
                if ((bool)e.Value)
                    _selectedItemsIDs = new[] { keyValue };
                else
                    _selectedItemsIDs = new string[] { };
            }
            else if (e.IsGetData)
                e.Value = _selectedItemsIDs.Contains(keyValue);
        }

        /// <summary>
        /// Like GetChildrenNodesValue, but it keeps only direct children with a visible index, i.e.
        /// those passing the current filter. Each kept child contributes its whole subtree through
        /// GetChildrenNodesValue. It returns null when the node has no visible children.
        /// </summary>
        private string GetChildrenNodesValueOnlyVisible(TreeListNode node)
        {
            if (node.HasVisibleChildren)
            {
                // Visible indexes exist only for expanded rows, so the subtree is expanded first
                // and collapsed again afterwards if it was collapsed before.
                bool state = node.IsExpanded;
                node.ExpandAll();
                string result = string.Empty;
                foreach (var child in node.Nodes.Where(x => tlvCutomersView.GetNodeVisibleIndex(x) > -1))
                {
                    var rowView = child.Content as DataRowView;
                    if (rowView != null)
                    {
                        result += rowView.Row[tlvCutomersView.KeyFieldName]?.ToString() + ",";
                        result += GetChildrenNodesValue(child);
                    }
                }

                if (!state)
                    node.CollapseAll();

                return result;
            }
            return null;
        }

        /// <summary>
        /// Recursive depth-first walk that returns descendant keys as "a,b,c," with a trailing
        /// comma. A node whose HasVisibleChildren is false returns null, so its subtree adds
        /// nothing.
        /// </summary>
        private string GetChildrenNodesValue(TreeListNode node)
        {
            if (node.HasVisibleChildren)
            {
                string result = string.Empty;

                foreach (var child in node.Nodes)
                {
                    var rowView = child.Content as DataRowView;

                    if (rowView != null)
                    {
                        result += rowView.Row[tlvCutomersView.KeyFieldName]?.ToString() + ",";
                        result += GetChildrenNodesValue(child);
                    }
                }

                return result;
            }
            return null;
        }

        /// <summary>
        /// Reloads the customer list on the background worker. When a load is already running the
        /// call does nothing; it is not queued.
        /// </summary>
        private void btnRefreshData_Click(object sender, RoutedEventArgs e)
        {
            if (!_backgroundWorker.IsBusy)
            {
                CollapseTree();

                tlvCutomers.ShowLoadingPanel = true;
                tlvCutomers.BeginDataUpdate();
                // The data filter is cleared before the reload. The provider's DataChanged handler
                // rebuilds it afterwards.
                tlvCutomers.FilterString = string.Empty;
                _backgroundWorker.UseBackgroundWorker((o, args) =>
                {
                    // The argument array is in the order passed below: agency id, mode,
                    // active-only flag, municipal type, agency, customer id.
                    var argsArr = args.Argument as object[];
                    if (argsArr != null)
                        args.Result = ServerProxyCommon.Instance.GetCustomerListWPF((int?)argsArr[0], (CustomerDirWindowMode)argsArr[1], (bool)argsArr[2], (int?)argsArr[3], argsArr[4]?.ToString(), (int?)argsArr[5]);
                },
                    (o, args) =>
                    {
                        CustomerDataSet = args.Result as DataSet;
                        CustomersData.Refresh();
                        tlvCutomers.EndDataUpdate();
                    },
                    AuthorizedAgencyId, Mode, chbActive.IsChecked == true, cbMunicipalType.SelectedValue, cbAgency.SelectedValue, CustId);
            }
        }

        /// <summary>
        /// Builds the tree's filter string from the area combo, the excluded observer ids and the
        /// approver flag, joining the present parts with AND. For area 5 and observers [3,7] it
        /// gives "Area = 5 AND NOT Cust_Id IN (3,7)". The area part is added only when the selected
        /// value is an int.
        /// </summary>
        private void SetFilterStringToTreeListData()
        {
            if (tlvCutomers != null)
            {
                string filterString = string.Empty;

                if (cbArea != null && cbArea.SelectedValue != null && cbArea.SelectedValue is int)
                    filterString += "Area = " + cbArea.SelectedValue;

                if (CustomerObserversIds != null && CustomerObserversIds.Count() > 0)
                {
                    if (!string.IsNullOrEmpty(filterString))
                        filterString += " AND ";

                    filterString += "NOT Cust_Id IN (" + string.Join(",", CustomerObserversIds) + ")";
                }

                if (IsApprover)
                {
                    if (!string.IsNullOrEmpty(filterString))
                        filterString += " AND ";

                    filterString += "isApprover = 1";
                }
                tlvCutomers.FilterString = filterString;
            }
        }

        private void chbActive_Click(object sender, RoutedEventArgs e)
        {
            btnRefreshData_Click(null, null);
        }

        /// <summary>
        /// Ignored until the first list has arrived. Afterwards it re-applies the area filter,
        /// resets the agency combo without a second reload, and reloads for the new municipal type.
        /// </summary>
        private void cbMunicipalType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (tlvCutomers.ItemsSource != null)
            {
                cbArea_SelectionChanged(null, null);
                // Marks the agency reset as automatic. cbAgency_SelectionChanged then clears the
                // flag instead of reloading.
                _isAutoSetFilter = true;
                cbAgency.SelectedIndex = 0;
                btnRefreshData_Click(null, null);
            }
        }

        /// <summary>
        /// A user agency change reloads and marks the reload as agency-driven, so the agency list
        /// is not rebuilt. An automatic change only clears the flag.
        /// </summary>
        private void cbAgency_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (tlvCutomers.ItemsSource != null)
            {
                if (!_isAutoSetFilter)
                {
                    _isItselfAcencyFilter = true;
                    btnRefreshData_Click(null, null);
                }
                _isAutoSetFilter = false;
            }
        }


        /// <summary>
        /// Applies the area filter at once. Once data exists, it also resets the agency combo and
        /// reloads.
        /// </summary>
        private void cbArea_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetFilterStringToTreeListData();

            if (tlvCutomers.ItemsSource != null)
            {
                _isAutoSetFilter = true;
                cbAgency.SelectedIndex = 0;
                btnRefreshData_Click(null, null);
            }
        }

        /// <summary>
        /// Rebuilds the Agencies lookup table from the OriginalAgencies copy. The table is narrowed
        /// to cdID values that occur among the customers, or among the customers of the selected
        /// area. The agency combo is then reset to index 0.
        /// </summary>
        private void ChangeFilterComboBox()
        {
            var sqlDataProvider = DataContext as SqlDataProvider;

            if (sqlDataProvider != null)
            {
                _isAutoSetFilter = true;
                cbAgency.SelectedIndex = 0;
                var dataSet = sqlDataProvider.AdditionalCustomerDataSet;
                // Replaces Agencies with a fresh copy of OriginalAgencies, so agencies dropped by
                // an earlier area choice come back before narrowing again.
                dataSet.Tables.Remove("Agencies");
                var origAgenciesDt = dataSet.Tables["OriginalAgencies"];
                var orig = origAgenciesDt.Copy();
                orig.TableName = "Agencies";
                dataSet.Merge(orig);

                if (dataSet != null)
                {
                    // With no area chosen, all customers count. Otherwise only rows whose Area
                    // text equals the selected value count.
                    var rowsCust = cbArea.SelectedValue == null
                        ? sqlDataProvider.CustomerDataSet.Tables["Customer"].Rows.Cast<DataRow>()
                        : sqlDataProvider.CustomerDataSet.Tables["Customer"].Rows.Cast<DataRow>().Where(x => x["Area"].ToString() == cbArea.SelectedValue.ToString());

                    IEnumerable<object> distRows = rowsCust.Select(x => x["cdID"]).Distinct();

                    // Removes each agency whose cdID is not used by any counted customer.
                    foreach (var row in dataSet.Tables["Agencies"].Rows.Cast<DataRow>().Where(row => !distRows.Contains(row["cdID"])))
                        row.Delete();

                    // A blank row is inserted at the top of the table.
                    var emptyRow = dataSet.Tables["Agencies"].NewRow();
                    emptyRow.ItemArray = new object[] { null, null, null };
                    dataSet.Tables["Agencies"].Rows.InsertAt(emptyRow, 0);

                    // A second blank row at the top is added when some counted customer has no
                    // cdID.
                    if (distRows.Where(x => x is DBNull).Any())
                    {
                        var emptyRowNull = dataSet.Tables["Agencies"].NewRow();
                        emptyRowNull.ItemArray = new object[] { null, null, null };
                        dataSet.Tables["Agencies"].Rows.InsertAt(emptyRowNull, 0);
                    }
                }


                dataSet.Merge(dataSet.Tables["Agencies"]);
                sqlDataProvider.AdditionalCustomerDataSet = dataSet;
                // The flag stays set only if the index is not 0 yet, because only then does the
                // next line raise SelectionChanged, whose handler clears it.
                _isAutoSetFilter = cbAgency.SelectedIndex != 0;
                cbAgency.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Custom node filtering. Checker conditions are stripped, StartsWith comparisons become
        /// Contains (substring match), and a node whose descendants match is expanded. Each node's
        /// own visibility still depends only on its own row. When nothing remains after stripping,
        /// the handler returns without handling the event.
        /// </summary>
        private void tlvCutomersView_CustomNodeFilter(object sender, TreeListNodeFilterEventArgs e)
        {
            var criteria = ((TreeListView)sender).DataControl.FilterCriteria;
            if (!string.IsNullOrEmpty(((TreeListView)sender).SearchString))
                e.Node.IsExpanded = true;
            // Checker is an unbound column backed by _selectedItemsIDs, so conditions on it are
            // removed before evaluation against the row data.
            criteria = ReplaceCheckerCondition(criteria);
            if (criteria == null)
                return;

            // The rewrite is textual: every "StartsWith" in the criteria string becomes "Contains"
            // before the string is parsed again.
            criteria = DevExpress.Data.Filtering.CriteriaOperator.Parse(criteria.ToString().Replace("StartsWith", "Contains"));

            if (IsChildNodeVisible(e.Node, criteria))
            {
                e.Node.IsExpanded = true;
            }

            e.Visible = IsNodeVisible(e.Node, criteria);
            e.Handled = true;
        }

        /// <summary>
        /// Depth-first search that returns true as soon as any descendant at any depth fits the
        /// filter.
        /// </summary>
        public bool IsChildNodeVisible(TreeListNode node, DevExpress.Data.Filtering.CriteriaOperator filter)
        {
            foreach (TreeListNode childNode in node.Nodes)
            {
                if (IsNodeVisible(childNode, filter)) return true;

                if (IsChildNodeVisible(childNode, filter)) return true;
            }

            return false;
        }

        /// <summary>
        /// Evaluates the criteria against the node's DataRowView through its property descriptors,
        /// so field names in the filter refer to the row's columns.
        /// </summary>
        public bool IsNodeVisible(TreeListNode node, DevExpress.Data.Filtering.CriteriaOperator filter)
        {
            var pprops = TypeDescriptor.GetProperties(node.Content as DataRowView);
            DevExpress.Data.Filtering.Helpers.ExpressionEvaluator evaluator = new DevExpress.Data.Filtering.Helpers.ExpressionEvaluator(pprops, filter, false);
            return evaluator.Fit(node.Content);
        }

        /// <summary>
        /// Returns the criteria without Checker conditions. A group whose text mentions Checker is
        /// rebuilt from its operands, each processed recursively with dropped ones left out. Any
        /// other operator mentioning Checker becomes null, i.e. removed. Criteria not mentioning
        /// Checker come back unchanged.
        /// </summary>
        public DevExpress.Data.Filtering.CriteriaOperator ReplaceCheckerCondition(DevExpress.Data.Filtering.CriteriaOperator criteriaOperator)
        {
            if (criteriaOperator != null && criteriaOperator.ToString().Contains("Checker"))
            {
                var groupop = criteriaOperator as DevExpress.Data.Filtering.GroupOperator;
                if (groupop != null)
                {
                    var newGroupOp = new DevExpress.Data.Filtering.GroupOperator();
                    foreach (var op in groupop.Operands)
                    {
                        var newOp = ReplaceCheckerCondition(op);
                        if (newOp != null)
                            newGroupOp.Operands.Add(newOp);
                    }

                    return newGroupOp;
                }

                return null;
            }
            return criteriaOperator;
        }

        /// <summary>
        /// Toggles the auto-filter row after resetting the search panel's match mode to the default
        /// condition.
        /// </summary>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            tlvCutomersView.SearchPanelFindFilter = DevExpress.Data.Filtering.FilterCondition.Default;
            tlvCutomersView.ShowAutoFilterRow = !tlvCutomersView.ShowAutoFilterRow;
        }

        private void btnExtendedSearch_Click(object sender, RoutedEventArgs e)
        {
            tlvCutomersView.ShowSearchPanel(true);
        }

        /// <summary>
        /// Asks for a name, creates the customer on the server, then opens the edit dialog for the
        /// new Cust_Id from the returned "Customer" table. The list reloads after that dialog
        /// closes, whatever its result.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (AllowAdd)
            {
                var wnd = new Wnd_CustomerAdd();
                wnd.Title = "Новый заказчик";

                if (wnd.ShowDialog() == true)
                {
                    // The "updateCustomerByOOS" parameter value is passed through to the server
                    // call.
                    var retv = ServerProxyCommon.Instance.NewCustomer(wnd.OrganizationName, Parameters.Instance["updateCustomerByOOS"]);
                    if (retv != null)
                    {
                        Wnd_CustomerEdit.ShowDialog_Owner = this;
                        Wnd_CustomerEdit.ShowDialog(Convert.ToInt32(retv.Tables["Customer"].Rows[0]["Cust_Id"]), AuthorizedAgencyId);
                        btnRefreshData_Click(null, null);
                    }
                }
            }
        }

        /// <summary>
        /// Edits the focused customer when its key is non-null. The Customer/Edit permission
        /// decides whether the dialog allows changes, and the list reloads only when the dialog
        /// returns true.
        /// </summary>
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            if (AllowEdit)
            {
                // The key column value is unboxed as int?, so the key column is expected to hold
                // integers or be null.
                var custId = (int?)(tlvCutomersView?.FocusedNode?.Content as DataRowView)?.Row[tlvCutomersView.KeyFieldName];
                if (custId != null)
                {
                    Wnd_CustomerEdit.ShowDialog_Owner = this;
                    if (Wnd_CustomerEdit.ShowDialogWithAllowEdit(custId.Value, AuthorizedAgencyId, PermissionSet.LocalPermissions["Customer", "Edit"]) == true)
                        btnRefreshData_Click(null, null);
                }
            }
        }

        /// <summary>
        /// Turns the checked keys into results: names, department codes, INNs, actual addresses and
        /// the matching rows. In multi-select mode each value is followed by a comma; in single
        /// mode values are joined with no separator. Rows with a null code, INN or address are
        /// skipped for that list. The window closes whenever keys exist.
        /// </summary>
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(SelectedItemsIDs))
            {
                var dt = CustomersData.Data as DataTable;
                if (dt != null)
                {
                    // A leading comma, which an empty first entry produces, is dropped. For
                    // example ",12,15" becomes "12,15" and the filter "[key] in (12,15)".
                    var keys = SelectedItemsIDs.IndexOf(',') == 0 ? SelectedItemsIDs.Substring(1) : SelectedItemsIDs;
                    var filterString = $"[{tlvCutomersView.KeyFieldName}] in ({keys})";
                    SelectedItemsText = dt.Select(filterString).Aggregate(string.Empty, (current, row) => current + (row["Cust_Name"]?.ToString() + (!WithSubDepartments ? string.Empty : ",")));
                    SelectedItemsCodes = dt.Select(filterString).Where(row => !row.IsNull("CodeDepartment")).Aggregate(string.Empty, (current, row) => current + (row["CodeDepartment"]?.ToString() + (!WithSubDepartments ? string.Empty : ",")));
                    if (dt.Columns.Contains("Inn"))
                        SelectedItemsInn = dt.Select(filterString).Where(row => !row.IsNull("Inn")).Aggregate(string.Empty, (current, row) => current + (row["Inn"]?.ToString() + (!WithSubDepartments ? string.Empty : ",")));

                    if (dt.Columns.Contains("AddressActual"))
                        SelectedItemsAddressActual = dt.Select(filterString).Where(row => !row.IsNull("AddressActual")).Aggregate(string.Empty, (current, row) => current + (row["AddressActual"]?.ToString() + (!WithSubDepartments ? string.Empty : ",")));

                    // DialogResult is set only when the provider's data is a DataTable; otherwise
                    // the window just closes.
                    SelectedCustomers = dt.Select(filterString);
                    DialogResult = true;
                }

                Close();
            }
            else
                DXMessageBox.Show("Заказчик не выбран. Выберите, пожалуйста, заказчика из списка.", "Ошибка",
                    MessageBoxButton.OK, MessageBoxImage.Warning);

        }

        /// <summary>
        /// Renders the report mapped as "CustomerReestr" to Excel and opens it. This only works
        /// with a live server proxy, and render errors are ignored silently.
        /// </summary>
        private void btnPrintReestr_Click(object sender, RoutedEventArgs e)
        {
            if (ServerProxyCommon.Instantiated)
            {
                var report = ClientReport.List.GetReportByMappingCatalog("CustomerReestr");
                if (report != null)
                {
                    var clientReport = new ClientReport(report);
                    var res = clientReport.Render("EXCEL");
                    if (res.Error == ReportRenderResult.RenderError.None)
                        ClientUtils.ViewReport(res.ReportBody, "xls");
                }
                else
                    MessageBox.Show("Report \"Report_Reestr_Customer\" not found");
            }
        }

        /// <summary>
        /// Expands every node. The button then reads "Collapse all", and the next click collapses.
        /// </summary>
        private void ExpandTree()
        {
            tlvCutomersView.ExpandAllNodes();
            btnExpandCollapseAll.Content = "Свернуть все";
            _expandNodes = false;
        }

        /// <summary>
        /// Also called before each reload, so fresh data always starts collapsed and the button
        /// offers "Expand all".
        /// </summary>
        private void CollapseTree()
        {
            tlvCutomersView.CollapseAllNodes();
            btnExpandCollapseAll.Content = "Развернуть все";
            _expandNodes = true;
        }

        private void btnExpandCollapseAll_Click(object sender, RoutedEventArgs e)
        {
            if (_expandNodes)
                ExpandTree();
            else
                CollapseTree();
        }

        /// <summary>
        /// True when the next button click should expand.
        /// </summary>
        private bool _expandNodes = true;
        /// <summary>
        /// A double-click outside the Checker column opens the editor when editing is enabled.
        /// Otherwise it toggles the row's selection with the same rules as the checkbox.
        /// </summary>
        private void tlvCutomersView_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            var hitInfo = e.HitInfo as TreeListViewHitInfo;
            if (hitInfo != null && hitInfo.Column != null && hitInfo.Column.FieldName != "Checker")
            {
                if (btnEdit.IsEnabled)
                {
                    btnEdit_Click(btnEdit, null);
                }
                else
                {
                    var row = tlvCutomers.GetRow(hitInfo.RowHandle) as DataRowView;
                    if (row != null)
                    {
                        var keyValue = row.Row[tlvCutomersView.KeyFieldName].ToString();

                        if (!WithSubDepartments)
                        {
                            // In single-select mode a double-click picks the row and confirms at
                            // once, closing the window.
                            _selectedItemsIDs = new[] { keyValue };
                            btnSelect_Click(btnSelect, null);
                        }
                        else
                        {
                            if (chbWithSubItems.IsChecked == true)
                            {
                                if (_selectedItemsIDs.Contains(keyValue))
                                {
                                    var ids = (GetChildrenNodesValue(tlvCutomersView.GetNodeByKeyValue(keyValue)) + "," + keyValue).Split(',');
                                    _selectedItemsIDs = _selectedItemsIDs.ToList().Except(ids).ToArray();
                                }
                                else
                                    SelectedItemsIDs = GetChildrenNodesValue(tlvCutomersView.GetNodeByKeyValue(keyValue)) + keyValue;

                            }
                            else
                            {
                                if (_selectedItemsIDs.Contains(keyValue))
                                    _selectedItemsIDs = _selectedItemsIDs.Where(itemID => itemID != keyValue).ToArray();
                                else
                                    SelectedItemsIDs = keyValue;
                            }
                        }

                        // Redraws the rows so the unbound Checker column re-reads
                        // _selectedItemsIDs.
                        tlvCutomers.RefreshData();
                    }
                }
            }
        }

        /// <summary>
        /// After each load, it expands the ancestors of the checked keys. It then re-applies the
        /// pending forced-search filters and rebuilds the agency list, unless the load came from an
        /// agency choice.
        /// </summary>
        private void tlvCutomers_OnItemsSourceChanged(object sender, ItemsSourceChangedEventArgs e)
        {
            if (tlvCutomers.VisibleRowCount > 0)
                _selectedItemsIDs.ForEach(ExpandTreeNode);

            // Values from SetForceSearch are applied again on the new source and then discarded,
            // so each one survives exactly one reload.
            if (_autoFiltersValues != null)
            {
                foreach (KeyValuePair<string, string> autoFilter in _autoFiltersValues)
                    if (tlvCutomers.Columns[autoFilter.Key] != null)
                        tlvCutomers.Columns[autoFilter.Key].AutoFilterValue = autoFilter.Value;
                _autoFiltersValues.Clear();
            }

            if (_isItselfAcencyFilter)
                _isItselfAcencyFilter = false;
            else
                ChangeFilterComboBox();
        }

        /// <summary>
        /// Reacts only to the checkbox column. It closes the editor as soon as the checkbox
        /// changes, instead of waiting for focus to leave the cell.
        /// </summary>
        private void tlvCutomersView_OnCellValueChanging(object sender, TreeListCellValueChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Column.Name) && e.Column.Name.Equals("tlcChecker"))// метод срабатывает при изменении флажка
            {
                tlvCutomersView.UpdateLayout();
                if (!WithSubDepartments)
                {
                    // In single-select mode, focus moves away and back to the view before the
                    // editor closes.
                    MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    tlvCutomersView.Focus();
                }
                tlvCutomersView.CloseEditor();
            }
        }

        /// <summary>
        /// Walks upward from the node with this key, expanding each parent in turn. Unknown keys
        /// and root nodes stop the walk.
        /// </summary>
        private void ExpandTreeNode(string selectedItemID)
        {
            TreeListNode node = tlvCutomersView.GetNodeByKeyValue(selectedItemID);
            if (node != null && node.ParentNode != null)
            {
                node.ParentNode.IsExpanded = true;
                var parentRow = node.ParentNode.Content as DataRowView;
                if (parentRow != null)
                    ExpandTreeNode(parentRow[tlvCutomersView.KeyFieldName].ToString());
            }
        }

        /// <summary>
        /// Shows the selected customer's Cust_name in the label. Non-row selections leave the label
        /// as it was.
        /// </summary>
        private void TlvCutomers_OnSelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            var rowView = (tlvCutomers.SelectedItem as DataRowView);
            if (rowView != null)
                tbExternalCustomName.Content = rowView.Row["Cust_name"] as string;
        }

        /// <summary>
        /// Disposing closes the window.
        /// </summary>
        public void Dispose()
        {
            this.Close();
        }

        /// <summary>
        /// Forces an auto-filter on Inn or Cust_Name and records it so the next reload re-applies
        /// it. A second call for the same column before that reload makes Dictionary.Add throw
        /// ArgumentException.
        /// </summary>
        public void SetForceSearch(bool foundedByInn, string s)
        {
            if (tlvCutomers.Columns[foundedByInn ? "Inn" : "Cust_Name"] != null)
            {
                tlvCutomers.Columns[foundedByInn ? "Inn" : "Cust_Name"].AutoFilterValue = s;
                _autoFiltersValues = _autoFiltersValues ?? new Dictionary<string, string>();
                _autoFiltersValues.Add(foundedByInn ? "Inn" : "Cust_Name", s);
            }
        }

        /// <summary>
        /// Toggles all visible rows. When AllSelectCheck reports every visible row checked, the
        /// selection is cleared. Otherwise it becomes every visible top-level key plus, for each
        /// visible direct child, that child's subtree.
        /// </summary>
        private void btnCheckAll_OnClick(object sender, RoutedEventArgs e)
        {
            if (!WithSubDepartments)
                return;
            // Checked before the selection is cleared, because the result decides between clearing
            // and filling.
            bool allNodesChecked = AllSelectCheck();
            _selectedItemsIDs = new string[] { };
            _selectedItemsIDsTmp = new string[] { };
            if (!allNodesChecked)
            {
                foreach (var parent in tlvCutomersView.Nodes)
                {
                    var rowView = parent.Content as DataRowView;
                    string id = rowView?.Row[tlvCutomersView.KeyFieldName].ToString();

                    // A top-level node filtered out of view is not added, but its visible children
                    // still are.
                    if (tlvCutomersView.GetNodeVisibleIndex(parent) > -1)
                        SelectedItemsIDsTmp = id;

                    // Null results are ignored by the setter. The trailing commas produce empty
                    // entries, which are removed below.
                    SelectedItemsIDsTmp = GetChildrenNodesValueOnlyVisible(parent);
                }
                _selectedItemsIDs = _selectedItemsIDsTmp.ToList().Where(x => !string.IsNullOrEmpty(x)).ToArray();
            }
            tlvCutomers.RefreshData();
        }

        /// <summary>
        /// Returns false at the first visible unchecked node. Only top-level nodes and their direct
        /// children are examined.
        /// </summary>
        private bool AllSelectCheck()
        {
            if (!WithSubDepartments)
                return false;
            foreach (var parent in tlvCutomersView.Nodes)
            {
                if (tlvCutomersView.GetNodeVisibleIndex(parent) > -1)
                {
                    // The Checker value of a visible top-level node is unboxed as bool.
                    var isChek = (bool)tlvCutomersView.GetNodeValue(parent, tlcChecker);
                    if (isChek == false)
                        return false;
                }

                if (parent.HasVisibleChildren)
                {
                    var state = parent.IsExpanded;
                    parent.ExpandAll();

                    bool isChek;
                    // A child whose Checker value is null is skipped rather than counted as
                    // unchecked.
                    foreach (var child in parent.Nodes.Where(x => tlvCutomersView.GetNodeVisibleIndex(x) > -1))
                    {
                        var currentValue = tlvCutomersView.GetNodeValue(child, tlcChecker);
                        if (currentValue != null)
                        {
                            isChek = (bool)currentValue;
                            if (isChek == false)
                                return false;
                        }
                    }
                    if (!state)
                        parent.CollapseAll();
                }
            }
            return true;
        }

        /// <summary>
        /// Custom ordering applies only when SystemUUID.IsValvatra is true; otherwise the default
        /// sort is used. Rows compare by the integer in the third dash-separated part, and equal
        /// parts give 0.
        /// </summary>
        private void tlvCutomersView_CustomColumnSort(object sender, TreeListCustomColumnSortEventArgs e)
        {
            if (!SystemUUID.IsValvatra)
                return;

            var firstValue = GetSortableValue(e.Value1.ToString());
            var secondValue = GetSortableValue(e.Value2.ToString());

            if (firstValue == secondValue)
                e.Result = 0;
            else
            {
                if (e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending)
                    e.Result = (firstValue > secondValue) ? 1 : -1;
                if (e.SortOrder == DevExpress.Data.ColumnSortOrder.Descending)
                    e.Result = (firstValue < secondValue) ? -1 : 1;
            }

            e.Handled = true;
        }

        /// <summary>
        /// Takes the third dash-separated part as an integer: "A-B-42" splits into three parts and
        /// gives 42. int.Parse throws when there are fewer than three parts or the part is not
        /// numeric.
        /// </summary>
        private int GetSortableValue(string toConvert)
        {
            return int.Parse(toConvert.Split('-')[2]);
        }
    }
}
