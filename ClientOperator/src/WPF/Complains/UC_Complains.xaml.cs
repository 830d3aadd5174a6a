/*
 * Shows complaints in a DevExpress grid whose loading, paging, filtering and layout are run by the
 * CustomUserControl base class; this class supplies the XAML elements, the data method name and
 * "Complain_Id" as the row key. After grid parameters load, it restores the filter panel and puts
 * custom cell templates on the link, lot, order and date columns. Toolbar handlers act on the
 * selected row: each reads Complain_Id from its DataRowView and calls ServerProxyCommon or opens
 * ComplainEditForm. Lookup tables for statuses and other complaint reference data are filled from
 * the DataSet in AdditionalData.Data on first read and then kept.
 */
using DevExpress.Xpf.Grid;
using Velvotra.Common;
using Velvotra.Common.WPF;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Messages;
using Velvotra.Security;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Velvotra.Client.Operator.WPF.Complains
{
    public partial class UC_Complains : CustomUserControl, Messages.Entities.Interfaces.ITools 
    {
        #region Fields  

        /// <summary>
        /// Caches filled by the matching properties below on first read; an empty dictionary means
        /// "not loaded", so an empty source table is read again on every access. Status keys are
        /// strings (Status_Id.ToString()), while the other caches use int keys.
        /// </summary>
        private Dictionary<string, string> _statuses = new Dictionary<string, string>();
        private Dictionary<int, string> _viewStages = new Dictionary<int, string>();
        private Dictionary<int, string> _complainDescissions = new Dictionary<int, string>();
        private Dictionary<int, string> _complainOffenders = new Dictionary<int, string>();
        private Dictionary<int, string> _complainResult = new Dictionary<int, string>();
        #endregion

        #region Properties
        /// <summary>
        /// The base class reaches the grid, panels and toolbar only through these overrides, which
        /// return XAML-named elements, so they are null until InitializeComponent has run.
        /// </summary>
        public override GridControl dgMain
        {
            get { return dgComplain; }
        }

        public override StackPanelDropTarget stackPanelDropTarget
        {
            get { return spdtFilterPanel; }
        }

        public override DevExpress.Xpf.Docking.DockLayoutManager dockLM
        {
            get { return dockLayoutManager; }
        }

        public override DevExpress.Xpf.Bars.BarManager bm
        {
            get { return barManager; }
        }

        public override UC_PageCounter pageCounter
        {
            get { return PageCounter; }
        }

        public override DevExpress.Xpf.Docking.LayoutPanel FiltersPanel
        {
            get
            {
                return lpFilters;
            }
        }

        public override DevExpress.Xpf.Docking.LayoutPanel ControlInspectorPanel
        {
            get
            {
                return lpControlInspector;
            }
        }

        public override DevExpress.Xpf.Bars.Bar ToolbarPanel
        {
            get
            {
                return tbToolbar;
            }
        }

        /// <summary>
        /// Fixed strings handed to the base class; UniqueColumnName must match the "Complain_Id"
        /// column that every handler below reads from the selected row.
        /// </summary>
        protected override string InternalDataProviderMethodName
        {
            get
            {
                return ("GetComplainsInfo");
            }
        }

        protected override string synchronizeColumnsParametrName
        {
            get
            {
                return ("ClientOperator_Complains_WPF");
            }
        }

        protected override string UniqueColumnName
        {
            get
            {
                return "Complain_Id";
            }
        }

        /// <summary>
        /// Looks up the provider declared under the "GridData" resource key; the as-cast gives null
        /// if the key is missing or holds another type.
        /// </summary>
        public override AsyncObjectDataProvider InternalDataProvider
        {
            get
            {
                return Resources["GridData"] as AsyncObjectDataProvider;
            }
        }

        public event System.EventHandler CompetitionOrdersCellClick;

        /// <summary>
        /// True only when the local permission set grants "Add" on "Order".
        /// </summary>
        public bool AllowCopy
        {
            get
            {
                return PermissionSet.LocalPermissions["Order", "Add"];
            }
        }

        /// <summary>
        /// The null-conditional invoke makes raising with no subscribers a no-op.
        /// </summary>
        protected virtual void OnCompetitionOrdersCellClick(object sender, CellClickEventArgs e)
        {
            CompetitionOrdersCellClick?.Invoke(sender, e);
        }

        /// <summary>
        /// Raised by ComplainLotNameCell_MouseLeftButtonUp with a Comp_Id filter, so a subscriber
        /// can filter by the lot's competition.
        /// </summary>
        public event System.EventHandler ComplainLotNameCellClick;
        protected virtual void OnComplainLotNameCellClick(object sender, CellClickEventArgs e)
        {
            ComplainLotNameCellClick?.Invoke(sender, e);
        }

        public MainForm MainForm { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// The "Complains" name goes to the base constructor before any of the steps below run.
        /// </summary>
        public UC_Complains()
            : base("Complains")
        {
            DEFAULT_FILTER_COLUMN_NAME = "Complain_Date";
            DEFAULT_FILTER_COLUMN_NAME = "DateEexecutionOrder";
            // Must come before the following lines, because dgMain and stackPanelDropTarget return
            // XAML fields that exist only after this call.
            InitializeComponent();
            // Tells bindings to re-read FilterDictionary now that the controls exist.
            OnPropertyChanged("FilterDictionary");
            // Hooks the layout serializer so the two delegates decide which column items are saved
            // and how they are recreated when a stored grid layout is restored.
            dgMain.AddHandler(DevExpress.Xpf.Core.Serialization.DXSerializer.ShouldSerializeCollectionItemEvent, new DevExpress.Xpf.Core.Serialization.XtraShouldSerializeCollectionItemEventHandler(ShouldSerializeCollectionItemDelegate));
            dgMain.AddHandler(DevExpress.Xpf.Core.Serialization.DXSerializer.CreateCollectionItemEvent, new DevExpress.Xpf.Core.Serialization.XtraCreateCollectionItemEventHandler(CreatecollectionItemDelegate));
            // Whenever a value in the filter panel changes, the grid's auto-filter row is
            // refreshed to match it.
            stackPanelDropTarget.ValueUpdated += (s, e) => RefreshAutoFilterRowValues();
        }
        #endregion

        #region Overried
        /// <summary>
        /// Runs after grid parameters are loaded, so the columns exist; every step checks the
        /// column first, because a stored layout may lack it. Filter names with no matching column
        /// are skipped. Templates come from dgMain.Resources, and a missing resource key yields a
        /// null template.
        /// </summary>
        protected override void LoadGridParamsAdditionalActions()
        {
            if (FiltersItems != null)
            {
                foreach (string filterName in FiltersItems)
                {
                    if (dgMain.Columns[filterName] != null)
                    {
                        stackPanelDropTarget.AddFilterItem(dgMain.Columns[filterName]);
                    }
                }
            }
            // Without the "UseOrdersDirectory" permission the CompetitionOrders column keeps its
            // default cell.
            if (PermissionSet.LocalPermissions["Order", "UseOrdersDirectory"])
            {
                if (dgMain.Columns["CompetitionOrders"] != null)
                {
                    dgMain.Columns["CompetitionOrders"].CellTemplate =
                        dgMain.Resources["CompetitionOrdersCellTemplate"] as DataTemplate;
                }
            }
            if (dgMain.Columns["CompCode"] != null)
            {
                dgMain.Columns["CompCode"].CellTemplate =
                        dgMain.Resources["ComplainLotNameCellTemplate"] as DataTemplate;
            }
            if (dgMain.Columns["PrescriptionLink"] != null)
            {
                dgMain.Columns["PrescriptionLink"].CellTemplate =
                        dgMain.Resources["PrescriptionLinkCellTemplate"] as DataTemplate;
            }
            if (dgMain.Columns["ComplaintLink"] != null)
            {
                dgMain.Columns["ComplaintLink"].CellTemplate =
                        dgMain.Resources["ComplaintLinkCellTemplate"] as DataTemplate;
            }
            if (dgMain.Columns["Complain_Date"] != null)
            {
                dgMain.Columns["Complain_Date"].CellTemplate =
                        dgMain.Resources["ComplainDateTimeTemplate"] as DataTemplate;
            }
        }

        /// <summary>
        /// Returns early when there is no column metadata, so the base templating never runs on an
        /// empty set.
        /// </summary>
        protected override void ApplyAutoFilterTemplates()
        {
            if (ColumnsDataDB == null || ColumnsDataDB.Length == 0)
            {
                return;
            }
            base.ApplyAutoFilterTemplates();
            // Set after the base call, so it is the last tag assigned to Customers here.
            if (dgMain.Columns["Customers"] != null)
            {
                dgMain.Columns["Customers"].Tag = FilterControlType.EnumType;
            }
        }

        /// <summary>
        /// When a filter is taken from the focused cell, columns that show text are filtered by the
        /// id held in a sibling column, e.g. focusing "Customers" puts the row's CustomersID into
        /// ComboBoxValues. Other columns leave filterData as it came; a null id cell makes ToString
        /// throw.
        /// </summary>
        protected override void SetFilterItemDataFromCellValue(FilterData filterData)
        {
            switch (dgMain.CurrentColumn.FieldName)
            {
                case "Customers":
                    {
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("CustomersID").ToString();
                        break;
                    }
                case "User_Name":
                    {
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("User_Id").ToString();
                        break;
                    }
                case "Competition_Type_Text":
                    {
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("Type").ToString();
                        break;
                    }
                case "Comp_Status_Text":
                    {
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("Comp_Status").ToString();
                        break;
                    }
            }
        }
        #endregion
       
        #region Complain

        /// <summary>
        /// Nothing happens without a selected row. The dialog lists Statuses; on OK the chosen
        /// string key is converted to int for the server, and the row's Status cell is then set to
        /// the matching text locally, without reloading the grid.
        /// </summary>
        private void btnChangeStatus_Click(object sender, RoutedEventArgs e)
        {
            if (dgMain.SelectedItem == null)
            {
                return;
            }
            var wnd = new Wnd_ChangeStatusCommon(Statuses)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            if (wnd.ShowDialog() == true)
            {
                var id = wnd.SelectedStatusId;
                ServerProxyCommon.Instance.ChangeComplainStatus(System.Convert.ToInt32((dgMain.SelectedItem as DataRowView).Row["Complain_Id"]), System.Convert.ToInt32(id));
                (dgMain.SelectedItem as DataRowView).Row["Status"] = Statuses[id];
            }
        }

        /// <summary>
        /// Asks with Yes/No/Cancel: Cancel returns, No falls through with no change, and only Yes
        /// sets status 3 and reloads the grid so the row's new state is shown.
        /// </summary>
        private void btnDeleteComplain_Click(object sender, RoutedEventArgs e)
        {
            if (dgMain.SelectedItem == null)
            {
                return;
            }
            var result = DevExpress.Xpf.Core.DXMessageBox.Show("Вы уверены что хотите удалить эту жалобу?", "Внимание", MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
            if (result == MessageBoxResult.Cancel)
            {
                return;
            }
            if (result == MessageBoxResult.Yes)
            {
                ServerProxyCommon.Instance.ChangeComplainStatus(System.Convert.ToInt32((dgMain.SelectedItem as DataRowView).Row["Complain_Id"]), 3); //deleted 
                RefreshData();
            }
        }

        /// <summary>
        /// Opens the edit form in create mode, modally.
        /// </summary>
        private void btnNewComplaint_Click(object sender, RoutedEventArgs e)
        {
            var frComplaintEdit = new ComplainEditForm();
            frComplaintEdit.ShowDialog();
        }

        /// <summary>
        /// Without the "EditComplains" permission the click does nothing and shows no message. The
        /// grid reloads only when the form reports Changed, so closing without saving costs no
        /// round trip.
        /// </summary>
        private void btnEditComplaint_Click(object sender, RoutedEventArgs e)
        {
            if (dgMain.SelectedItem == null)
            {
                return;
            }
            if (PermissionSet.LocalPermissions["Complains", "EditComplains"])
            {
                var frComplaintEdit = new ComplainEditForm(System.Convert.ToInt32((dgMain.SelectedItem as DataRowView).Row["Complain_Id"]), true);
                frComplaintEdit.ShowDialog();
                if (frComplaintEdit.Changed)
                {
                    RefreshData();
                }
            }
        }

        /// <summary>
        /// Same form with false where editing passes true; Show keeps it modeless, so the grid
        /// stays usable while it is open.
        /// </summary>
        private void btnViewComplaint_Click(object sender, RoutedEventArgs e)
        {
            if (dgMain.SelectedItem == null)
            {
                return;
            }
            var frComplaintEdit = new ComplainEditForm(System.Convert.ToInt32((dgMain.SelectedItem as DataRowView).Row["Complain_Id"]), false);
            frComplaintEdit.Show();
        }

        /// <summary>
        /// Opens the row's prescription link only when the clicked Label is enabled; a disabled or
        /// non-Label sender gives the "not available" message. The URL is read from the grid's
        /// selected row, not from the Label.
        /// </summary>
        private void PrescriptionLinkCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if ((sender as Label)?.IsEnabled ?? false)
            {
                string url = (dgMain.SelectedItem as DataRowView)?["PrescriptionLink"] as string;
                if (!string.IsNullOrWhiteSpace(url))
                {
                    if (url != null && !(url.StartsWith("http://") || url.StartsWith("https://")))
                    {
                        url = "http://" + url;
                    }
                    System.Diagnostics.Process.Start(url);
                }
                else
                {
                    // Reached for null, empty or whitespace-only link text.
                    DevExpress.Xpf.Core.DXMessageBox.Show("Не корректное содержание ссылки.", "Ошибка!", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            else
            {
                DevExpress.Xpf.Core.DXMessageBox.Show("Ссылка не доступна.", "Ошибка!", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Same steps as PrescriptionLinkCell_MouseLeftButtonUp, reading the ComplaintLink column
        /// instead.
        /// </summary>
        private void ComplaintLinkCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if ((sender as Label)?.IsEnabled ?? false)
            {
                string url = (dgMain.SelectedItem as DataRowView)?["ComplaintLink"] as string;
                if (!string.IsNullOrWhiteSpace(url))
                {
                    if (url != null && !(url.StartsWith("http://") || url.StartsWith("https://")))
                    {
                        url = "http://" + url;
                    }
                    System.Diagnostics.Process.Start(url);
                }
                else
                {
                    DevExpress.Xpf.Core.DXMessageBox.Show("Не корректное содержание ссылки.", "Ошибка!", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            else
            {
                DevExpress.Xpf.Core.DXMessageBox.Show("Ссылка не доступна.", "Ошибка!", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Uses the grid's current item; with none, nothing is raised. The server maps the row's
        /// Lot_Id to a competition id, which becomes a text filter on "Comp_Id" sent out through
        /// ComplainLotNameCellClick.
        /// </summary>
        private void ComplainLotNameCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var row = dgMain.CurrentItem as DataRowView;
            int compId = 0;
            if (row != null)
            {
                compId = ServerProxyCommon.Instance.GetComplainLotCompId(System.Convert.ToInt32(row["Lot_Id"]));
                FilterData filterData = new FilterData(null, null, null)
                {
                    TextValue = compId.ToString(),
                    FieldName = "Comp_Id"
                };
                OnComplainLotNameCellClick(this, new CellClickEventArgs
                {
                    Source = this,
                    FilterData = filterData
                });
            }
        }

        /// <summary>
        /// Filled once from the "ComplainStatuses" table, skipping deleted rows and rows with blank
        /// StatusText. A repeated Status_Id makes Dictionary.Add throw ArgumentException. If
        /// AdditionalData.Data is not a DataSet, an empty dictionary is returned and loading is
        /// tried again on the next read.
        /// </summary>
        private Dictionary<string, string> Statuses
        {
            get
            {
                if (_statuses.Count == 0)
                {
                    var ds = AdditionalData.Data as DataSet;
                    if (ds != null)
                    {
                        if (ds.Tables["ComplainStatuses"].Rows != null)
                        {
                            foreach (DataRow dr in ds.Tables["ComplainStatuses"].Rows.Cast<DataRow>().Where(dr => dr.RowState != DataRowState.Deleted && dr["StatusText"] != null && !string.IsNullOrWhiteSpace(dr["StatusText"].ToString())))
                            {
                                _statuses.Add(dr["Status_Id"].ToString(), dr["StatusText"].ToString());
                            }
                        }
                    }
                }
                return _statuses;
            }
        }

        /// <summary>
        /// Same lazy loading as Statuses, from "ComplainViewStage", with ids converted to int and
        /// blank-text rows skipped.
        /// </summary>
        private Dictionary<int, string> ComplainViewStage
        {
            get
            {
                if (_viewStages.Count == 0)
                {
                    var ds = AdditionalData.Data as DataSet;
                    if (ds != null)
                    {
                        if (ds.Tables["ComplainViewStage"].Rows != null)
                        {
                            foreach (DataRow dr in ds.Tables["ComplainViewStage"].Rows.Cast<DataRow>().Where(dr => dr.RowState != DataRowState.Deleted && dr["ViewStageText"] != null && !string.IsNullOrWhiteSpace(dr["ViewStageText"].ToString())))
                            {
                                _viewStages.Add(System.Convert.ToInt32(dr["ViewStage_Id"]), dr["ViewStageText"].ToString());
                            }
                        }
                    }
                }
                return _viewStages;
            }
        }

        /// <summary>
        /// Like the lookups above, but only deleted rows are skipped, so entries with empty text
        /// are kept.
        /// </summary>
        private Dictionary<int, string> ComplainDescission
        {
            get
            {
                if (_complainDescissions.Count == 0)
                {
                    var ds = AdditionalData.Data as DataSet;
                    if (ds != null)
                    {
                        if (ds.Tables["ComplainDescission"].Rows != null)
                        {
                            foreach (DataRow dr in ds.Tables["ComplainDescission"].Rows.Cast<DataRow>().Where(dr => dr.RowState != DataRowState.Deleted))
                            {
                                _complainDescissions.Add(System.Convert.ToInt32(dr["Descission_Id"]), dr["DescissionText"].ToString());
                            }
                        }
                    }
                }
                return _complainDescissions;
            }
        }

        /// <summary>
        /// Built from "ComplainOffenders" the same way as ComplainDescission: deleted rows skipped,
        /// empty text kept, ids converted to int.
        /// </summary>
        private Dictionary<int, string> ComplainOffenders
        {
            get
            {
                if (_complainOffenders.Count == 0)
                {
                    var ds = AdditionalData.Data as DataSet;
                    if (ds != null)
                    {
                        if (ds.Tables["ComplainOffenders"].Rows != null)
                        {
                            foreach (DataRow dr in ds.Tables["ComplainOffenders"].Rows.Cast<DataRow>().Where(dr => dr.RowState != DataRowState.Deleted))
                            {
                                _complainOffenders.Add(System.Convert.ToInt32(dr["Offender_Id"]), dr["OffenderText"].ToString());
                            }
                        }
                    }
                }
                return _complainOffenders;
            }
        }

        /// <summary>
        /// Built from "ComplainResult" the same way as ComplainDescission: deleted rows skipped,
        /// empty text kept, ids converted to int.
        /// </summary>
        private Dictionary<int, string> ComplainResult
        {
            get
            {
                if (_complainResult.Count == 0)
                {
                    var ds = AdditionalData.Data as DataSet;
                    if (ds != null)
                    {
                        if (ds.Tables["ComplainResult"].Rows != null)
                        {
                            foreach (DataRow dr in ds.Tables["ComplainResult"].Rows.Cast<DataRow>().Where(dr => dr.RowState != DataRowState.Deleted))
                            {
                                _complainResult.Add(System.Convert.ToInt32(dr["ComplainResult_Id"]), dr["ComplainResultText"].ToString());
                            }
                        }
                    }
                }
                return _complainResult;
            }
        }
        /// <summary>
        /// Works only when exactly one row is selected; a multi-selection does nothing.
        /// </summary>
        private void btnHistory_Click(object sender, RoutedEventArgs e)
        {
            if (dgMain.SelectedItems.Count == 1)
            {
                var data = ServerProxyCommon.Instance.GetWebDocJournalRootData
                    ("Complains", System.Convert.ToInt32((dgMain.SelectedItem as DataRowView).Row["Complain_Id"]));

                // A null result from the server shows no window and no message.
                if (data != null)
                {
                    Velvotra.Common.WPF.Customer.Wnd_History wnd = new Velvotra.Common.WPF.Customer.Wnd_History(data);
                    wnd.Title = "История жалобы";
                    wnd.ShowData = true;
                    // Owned by this control, so the modal history window stays tied to it.
                    wnd.OwnerAny = this;
                    wnd.ShowDialog();
                }
            }
        }
        #endregion Complain
        #region CopyComplain
        /// <summary>
        /// Copies the selected complaint after a Yes/No confirmation; the server returns the new
        /// id, and only a positive id counts as success and offers to open the copy for editing.
        /// </summary>
        private void BtnCopyComplain_Click(object sender, RoutedEventArgs e)
        {
            if (dgMain.SelectedItem == null)
            {
                return;
            }
            if (DevExpress.Xpf.Core.DXMessageBox.Show("Скопировать выбранную запись?", "Копирование", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
            {
                return;
            }
            var newId = ServerProxyCommon.Instance.CopyComplain(System.Convert.ToInt32((dgMain.SelectedItem as DataRowView).Row["Complain_Id"]));
            // A zero or negative id ends the handler without any message.
            if (newId > 0)
            {
                if (DevExpress.Xpf.Core.DXMessageBox.Show("Открыть новую жалобу для редактирования?", "Копирование", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    var frComplaintEdit = new ComplainEditForm(newId, true);
                    frComplaintEdit.ShowDialog();
                }
            }
        }
        #endregion

    }
}
