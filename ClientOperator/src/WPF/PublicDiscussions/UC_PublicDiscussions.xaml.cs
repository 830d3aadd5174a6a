/*
 * Shows public discussions in a DevExpress grid that is hosted by the CustomUserControl base
 * class, which gets its grid, filter panel, docking, bars, page counter and data provider through
 * the overridden properties. Grid data comes from the "GridData" provider resource, and rows are
 * keyed by Public_Discussion_Id. A users lookup table, limited to the selected authorized agency,
 * is rebuilt inside the DataContext's DataSet whenever the additional data changes or AgencyId is
 * set. Statuses for the change-status dialog are read lazily from the additional data's "Status"
 * table. Toolbar actions open a discussion, change the status of one or more rows after server
 * checks, and show history, while competition and plan cells raise events that carry filter data.
 * Permissions decide which buttons show and which columns are kept or get clickable cell
 * templates.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using DevExpress.Data;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Core.Serialization;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using Velvotra.Client.Operator.WPF.PublicDiscussions;
using Velvotra.Common;
using Velvotra.Common.WPF;
using Velvotra.Common.WPF.Customer;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Config;
using Velvotra.Messages;
using Velvotra.Messages.Entities.Interfaces;
using Velvotra.Security;
using CellClickEventArgs = Velvotra.Common.WPF.Tools.CellClickEventArgs;
using CoreWPF = DevExpress.Xpf.Core;

namespace Velvotra.Client.Operator.WPF.PublicDiscussions
{
	/// <summary>
	/// Логика взаимодействия для UC_PublicDiscussions.xaml
	/// </summary>
	public partial class UC_PublicDiscussions : CustomUserControl, ITools
	{
        /// <summary>
        /// Cache behind StatusesList. It starts empty and, once filled, is never reset, so later
        /// edits to the Status table are not picked up.
        /// </summary>
        private List<MyItems> _statusesList;
        /// <summary>
        /// These overrides hand the XAML-named controls to the base class. They are null until
        /// InitializeComponent has run in the constructor.
        /// </summary>
        public override DevExpress.Xpf.Grid.GridControl dgMain
        {
            get
            {
                return dgPublicDiscussions;
            }
        }
        public override StackPanelDropTarget stackPanelDropTarget
        {
            get
            {
                return spdtFilterPanel;
            }
        }
        public override DockLayoutManager dockLM
        {
            get
            {
                return dockLayoutManager;
            }
        }
        public override DevExpress.Xpf.Bars.BarManager bm
        {
            get
            {
                return barManager;
            }
        }
        public override UC_PageCounter pageCounter
        {
            get
            {
                return PageCounter;
            }
        }
        public override LayoutPanel FiltersPanel
        {
            get
            {
	            return lpFilters;
            }
        }
        public override LayoutPanel ControlInspectorPanel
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
        protected override string InternalDataProviderMethodName
        {
            get
            {
	            return "GetPublicDiscussions";
            }
        }
        /// <summary>
        /// Key under which this grid's column set is synchronized. It must stay distinct from other
        /// registries.
        /// </summary>
        protected override string synchronizeColumnsParametrName
        {
            get
            {
	            return "ClientOperator_PublicDiscussions";
            }
        }
        /// <summary>
        /// Row key column. OpenPublicDiscussion, the status change and history all read the same
        /// column from the selected rows.
        /// </summary>
        protected override string UniqueColumnName
        {
            get
            {
	            return "Public_Discussion_Id";
            }
        }

	    public override AsyncObjectDataProvider InternalDataProvider
	    {
	        get
	        {
	            // The "as" cast yields null when the resource is missing or of another type.
	            return Resources["GridData"] as AsyncObjectDataProvider;
	        }
	    }

	    /// <summary>
	    /// The getter returns the globally selected agency. The assigned value is never stored:
	    /// setting the property only raises the UsersTable notification, rebuilds the users table
	    /// and refreshes the filter panel data.
	    /// </summary>
	    public AuthorizedAgency AgencyId
        {
            get
            {
                return GlobalOperatorInfo.SelectedAuthorizedAgency;
            }
             
            set
            {
               OnPropertyChanged("UsersTable");
                PrepareAndGetUsersList();
                //Нужно для того, чтобы обновить фильтры в панели
                stackPanelDropTarget.UpdateFilterPanelData();
            }
        }

        /// <summary>
        /// Every read rebuilds the table and swaps it into the DataSet, so each read returns a new
        /// DataTable instance.
        /// </summary>
        public DataTable UsersTable
        {
            get
            {
                return PrepareAndGetUsersList();
            }
        }

		/// <summary>
		/// While the cache is empty, each read tries again. Having no data yet, or only deleted or
		/// null-status rows, leaves it empty for the next attempt.
		/// </summary>
		private IEnumerable<MyItems> StatusesList
		{
			get
			{
				if (_statusesList.Count == 0)
				{
					var dataSet = AdditionalData.Data as DataSet;

					if (dataSet?.Tables["Status"].Rows != null)
					{
						var dataRows =
							dataSet.Tables["Status"].Rows
								.Cast<DataRow>().Where(dr => dr.RowState != DataRowState.Deleted && dr.IsNull("Public_Discussion_Status") == false);
						// Each MyItems takes the display text first and the status code second, so
						// the dialog can show the text and return the code.
						_statusesList =
							dataRows.Cast<DataRow>()
								.Select(
									dataRow =>
										new MyItems(
											dataRow["Public_Discussion_Status_Text"].ToString(),
											dataRow["Public_Discussion_Status"].ToString()))
										.ToList();
					}
				}

				return _statusesList;
			}
        }
		/// <summary>
		/// DEFAULT_FILTER_COLUMN_NAME is read before InitializeComponent. The handlers are attached
		/// afterwards because dgMain and stackPanelDropTarget return XAML fields that only exist
		/// after it runs.
		/// </summary>
		public UC_PublicDiscussions()
			: base("PublicDiscussions")
		{
            _statusesList = new List<MyItems>();
            DEFAULT_FILTER_COLUMN_NAME = Parameters.Instance.GetValue(@"DefaultFilterColumnPublicDiscussions");
			InitializeComponent();

			OnPropertyChanged("FilterDictionary");

            // Routes the grid's DXSerializer events for collection items, used when the layout is
            // saved and restored, to the two delegates.
            dgMain.AddHandler(DXSerializer.ShouldSerializeCollectionItemEvent, new XtraShouldSerializeCollectionItemEventHandler(ShouldSerializeCollectionItemDelegate));
            dgMain.AddHandler(DXSerializer.CreateCollectionItemEvent, new XtraCreateCollectionItemEventHandler(CreatecollectionItemDelegate));

            // Any value edited in the filter panel is pushed back into the grid's auto-filter row.
            stackPanelDropTarget.ValueUpdated += (s, e) => RefreshAutoFilterRowValues();

            VelvotraHelpProvider.AddHelpProvider(lpFilters, "DevExPanelFilter");
            VelvotraHelpProvider.AddHelpProvider(lpControlInspector, "DevExPanelConfig");

            VelvotraHelpProvider.AddHelpProvider(dpWorkArea, "ReestrCommon");

            VelvotraHelpProvider.AddHelpProvider(dgPublicDiscussions, "ReestrSearch");
		}

        private void dgMain_CustomSummary(object sender, CustomSummaryEventArgs e)
        {
        }

        /// <summary>
        /// Restores the saved filter panel items. Names that no longer match a grid column are
        /// skipped, because AddFilterItem would otherwise get null.
        /// </summary>
        protected override void LoadGridParamsAdditionalActions()
        {
            if (FiltersItems != null)
            {
                foreach (var s in FiltersItems)
                {
	                if (dgMain.Columns[s] != null)
	                {
			                stackPanelDropTarget.AddFilterItem(dgMain.Columns[s]);
	                } 
                }
            }

            // A clickable cell template is set only when the user has the permission and the
            // column exists. ApplyColumnsPremissionsScheme removes Root_Id in the opposite case.
            if (PermissionSet.LocalPermissions["Competition", "UseCompetitionsDirectoryWPF"])
                if (dgMain.Columns["CompCode"] != null)
                    dgMain.Columns["CompCode"].CellTemplate = ((FrameworkElement)dgMain).Resources["CompetitionCellTemplate"] as DataTemplate;


            if (PermissionSet.LocalPermissions["Planning", "UsePlan"])
                if (dgMain.Columns["Root_Id"] != null)
                    dgMain.Columns["Root_Id"].CellTemplate = ((FrameworkElement)dgMain).Resources["PlanCellTemplate"] as DataTemplate;
        }

        protected override void ApplyAutoFilterTemplates()
	    {
		    // The base templates are applied only when column metadata has been loaded. Customers
		    // is then tagged as a String filter, overriding whatever the base assigned. Row
		    // selection mode is set in every case.
		    if (ColumnsDataDB != null && ColumnsDataDB.Length > 0)
		    {
				base.ApplyAutoFilterTemplates();
				if (dgMain.Columns["Customers"] != null)
					dgMain.Columns["Customers"].Tag = FilterControlType.String;
		    }
            dgMain.SelectionMode = MultiSelectMode.Row;
        }

        /// <summary>
        /// This also runs on every selection change through ManySelectedCase. The null checks let
        /// repeated calls pass once a column has already been removed.
        /// </summary>
        protected override void ApplyColumnsPremissionsScheme()
        {
            btnChangeStatus.SetVisible(PermissionSet.LocalPermissions["PublicDiscussion", "ChangeStatus"]);
            btnHistory.SetVisible(PermissionSet.LocalPermissions["PublicDiscussion", "ViewHistory"]);

            if (!PermissionSet.LocalPermissions["Competition", "UseCompetitionsDirectoryWPF"])
                if (dgMain.Columns["CompetitionLink"] != null)
                    dgMain.Columns.Remove(dgMain.Columns["CompetitionLink"]);

	        if (!PermissionSet.LocalPermissions["Planning", "UsePlan"])
		        if (dgMain.Columns["Root_Id"] != null)
			        dgMain.Columns.Remove(dgMain.Columns["Root_Id"]);
        }

        /// <summary>
        /// Maps a display column to the id column behind it, so the filter gets ids rather than
        /// text. For example, a focused Status_Text cell sets ComboBoxValues to that row's Status
        /// value. Any other column leaves filterData unchanged.
        /// </summary>
        protected override void SetFilterItemDataFromCellValue(FilterData filterData)
        {
	        if (!string.IsNullOrEmpty(dgMain.CurrentColumn.FieldName))
	        {
		        switch (dgMain.CurrentColumn.FieldName)
		        {
					case "Status_Text":
						filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("Status").ToString();
						break;
			        case "Type_Text":
						filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("Type_Id").ToString();
						break;
					case "Customers":
						filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("CustomersID").ToString();
						break;
					case "User_Name":
						filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("User_Id").ToString();
						break;
		        }
	        }
        }

        public event EventHandler PublicDiscussionCompetitionCellClick;

        /// <summary>
        /// Raises the event only when a handler is subscribed. The sender passed in is used as the
        /// event sender.
        /// </summary>
        protected virtual void OnPublicDiscussionCompetitionCellClick(object sender, CellClickEventArgs e)
        {
            if (PublicDiscussionCompetitionCellClick != null)
                PublicDiscussionCompetitionCellClick(sender, e);
        }

        public event EventHandler PublicDiscussionPlanCellClick;

        protected virtual void OnPublicDiscussionPlanCellClick(object sender, CellClickEventArgs e)
        {
            if (PublicDiscussionPlanCellClick != null)
                PublicDiscussionPlanCellClick(sender, e);
        }

		/// <summary>
		/// The users table is rebuilt before the base handler runs, so base processing already sees
		/// the current "Users" table.
		/// </summary>
		protected override void AdditionalData_DataChanged(object sender, EventArgs e)
		{
            PrepareAndGetUsersList();

			base.AdditionalData_DataChanged(sender, e);
		}

        /// <summary>
        /// Only clicks on a Label count. The row comes from the grid's SelectedItem, not from the
        /// label's own row, and its Comp_Id is sent as filter text.
        /// </summary>
        private void CompetitionCell_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (sender is System.Windows.Controls.Label)
            {
                if (dgMain.SelectedItem is DataRowView row)
                {
                    var filterData = new FilterData(null, null, null)
                    {
                        TextValue = row["Comp_Id"].ToString(),
                        FieldName = "Comp_Id"
                    };

                    this.OnPublicDiscussionCompetitionCellClick(this,
                        new CellClickEventArgs()
                        {
                            Source = this,
                            FilterData = filterData
                        });
                }
            }
        }

        /// <summary>
        /// Same flow as the competition cell, but it sends the row's Root_Id under the Root_Id
        /// field name.
        /// </summary>
        private void PlanCell_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (sender is System.Windows.Controls.Label)
            {
                if (dgMain.SelectedItem is DataRowView row)
                {
                    var filterData = new FilterData(null, null, null)
                    {
                        TextValue = row["Root_Id"].ToString(),
                        FieldName = "Root_Id"
                    };

                    this.OnPublicDiscussionPlanCellClick(this,
                        new CellClickEventArgs()
                        {
                            Source = this,
                            FilterData = filterData
                        });
                }
            }
        }

        #region ========================================================================= Events  =====================================================================================

        private void DgPublicDiscussions_OnSelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            ManySelectedCase();
        }

	    private void btnOpenPublicDiscussion_Click(object sender, RoutedEventArgs routedEventArgs)
		{
            // Открыть детализацию документа
            OpenPublicDiscussion();
        }

	    private void miOpenPublicDiscussionCellValue_Click(object sender, RoutedEventArgs e)
	    {
            // Открыть детализацию документа
            OpenPublicDiscussion();
        }

        /// <summary>
        /// Uses the last selected row. Editing is allowed only with the Edit permission. An
        /// exception while converting the id or creating or showing the window ends the call
        /// without a message.
        /// </summary>
        private void OpenPublicDiscussion()
        {
            var item = GetLastSelectedItem();

            if (item != null)
            {
                try
                {
                    var wnd = new Wnd_PublicDiscussionEdit(Convert.ToInt32(item["Public_Discussion_Id"]));
                    wnd.AllowEdit = PermissionSet.LocalPermissions["PublicDiscussion", "Edit"];
                    wnd.ShowDialog();
                }
                catch (Exception)
                {
                    return;
                }
            }
        }

        private void btnChangeStatus_Click(object sender, RoutedEventArgs e)
		{
            // The null-conditional operators make an empty or missing selection fall through with
            // no action.
            var dataRowViews = dgMain.SelectedItems?.Cast<DataRowView>().ToList();

            if (dataRowViews?.Count > 0)
            {
                string compStatus;

                if (dataRowViews.Count > 1)
                {
                    // Comparing neighbours is enough, because if every adjacent pair matches then
                    // all statuses match. For example, with statuses A, A, B the pair (2, 3)
                    // differs and the warning is shown. The comparison is ordinal and
                    // case-sensitive.
                    for (var i = 0; i < dataRowViews.Count() - 1; i++)
                    {
                        if (String.CompareOrdinal(dataRowViews[i]["Status"].ToString(),
                                dataRowViews[i + 1]["Status"].ToString()) != 0)
                        {
                            CoreWPF.DXMessageBox.Show( string.Format( "Невозможно сменить статусы выбранных обсуждений, так как они имеют различные значения.\r\nВыбрано обсуждений: {0}", dataRowViews.Count),@"Предупреждение",
                                MessageBoxButton.OK, MessageBoxImage.Exclamation );
                            return;
                        }
                    }

                    // A batch change needs an explicit Yes. A single row skips both the
                    // consistency check and this prompt.
                    if (CoreWPF.DXMessageBox.Show(
                            $@"Вы уверены что хотите изменить статус у {dataRowViews.Count} обсуждений одновременно?",
                            "Внимание", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                    {
                        return;
                    }
                }

                // The dialog starts from the first row's status in upper case, which is valid for
                // the whole batch because all rows were shown to match. A null or empty result
                // changes nothing.
                compStatus =
                    ChangeCompeitionStatusDialog.ChangeStatus(null, "PublicDiscussionOn",
                        dataRowViews[0]["Status"].ToString().ToUpper(),
                        StatusesList, "Смена статуса общественного обсуждения");

                if (!string.IsNullOrEmpty(compStatus))
                {
                    List<int> ids = new List<int>();
                    // Every row is checked on the server before anything is sent. The first check
                    // the user declines returns at once, so no id in the batch is changed.
                    foreach (var plan in dataRowViews.Select(dataRowView => dataRowView))
                    {
                        if (!CheckPublicDiscussion(Convert.ToInt32(plan["Public_Discussion_Id"]), compStatus))
                            return;

                        ids.Add(Convert.ToInt32(plan["Public_Discussion_Id"]));
                    }

					// All ids go in one call. An empty result string means success and triggers a
					// reload; any other text is shown as the error.
					var result =
						ServerProxyCommon.Instance.ChangePublicDiscussionStatus(ids.ToArray(), compStatus);

                    if (string.IsNullOrEmpty(result))
                        RefreshData();
                    else
                        CoreWPF.DXMessageBox.Show(this, result, "Ошибка!", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Passes the server's check result for this id and target status to
        /// ShowCheckResultsAndAsk, along with a blocking-error message and a continue prompt. The
        /// returned flag decides whether the status change goes ahead.
        /// </summary>
        private bool CheckPublicDiscussion(int id, string status)
        {
            return GeneralMethods.ShowCheckResultsAndAsk(this,
                 ServerProxyCommon.Instance.CheckPublicDiscussion(id, status, true),
                 "Смена статуса невозможна, так как в обсуждении имеются ошибки.",
                 "Некоторые данные внесены некорректно, продолжить?", "");
        }

        private void btnHistory_Click(object sender, RoutedEventArgs e)
        {
			var selectedItem = GetLastSelectedItem();

			if (selectedItem != null)
			{
				var data = ServerProxyCommon.Instance.GetWebDocJournalRootData("Public_Discussion",
				   Convert.ToInt32(selectedItem["Public_Discussion_Id"]));

				if (data != null)
				{
					// The competition code is used only when the CompCode column exists and is not
					// null for this row; otherwise the title has no number.
					var competitionCode = selectedItem.Row.Table.Columns.Contains("CompCode") && selectedItem.Row.IsNull("CompCode") == false ? 
										selectedItem["CompCode"].ToString() : string.Empty;

                    var wnd = new Wnd_History(data) { Title = string.IsNullOrEmpty(competitionCode) ? "История общественного обсуждения" : $"История общественного обсуждения по торгам №{competitionCode}", ShowData = true, OwnerAny = this };
                    wnd.ShowDialog();
                }
			}
        }

        #endregion ======================================================================  Events  =====================================================================================

        #region ================================================================== Support Methods  =================================================================================

        /// <summary>
        /// Builds "Users" from the UsersEtalon rows whose User_Org_Id equals the selected agency's
        /// Id, skipping null org ids. With no agency or no etalon table, the result is an empty
        /// table that still has its three columns.
        /// </summary>
        private DataTable PrepareAndGetUsersList()
        {
			// The DataContext must be an ObjectDataProvider holding a DataSet; anything else makes
			// these casts throw.
			var dSet = (DataSet)((ObjectDataProvider)DataContext).Data;
	        var userEtalonTable = dSet.Tables["UsersEtalon"];

			var usersTable = new DataTable( "Users" );
			usersTable.Columns.Add( "User_Id", typeof( string ) );
			usersTable.Columns.Add( "User_Name", typeof( string ) );
			usersTable.Columns.Add( "Full_Name", typeof( string ) );

			if (GlobalOperatorInfo.SelectedAuthorizedAgency != null && userEtalonTable != null)
				foreach (var row in userEtalonTable.AsEnumerable().Where(row => row.IsNull("User_Org_Id") == false && row.Field<int>("User_Org_Id") == GlobalOperatorInfo.SelectedAuthorizedAgency.Id))
					usersTable.LoadDataRow(new object[] { row.Field<string>( "User_Id" ), row.Field<string>( "User_Name" ), row.Field<string>( "Full_Name") }, false );

			// The old table is removed first, because adding a second table with the same name to
			// a DataSet throws DuplicateNameException.
			if (dSet.Tables.Contains("Users"))
				dSet.Tables.Remove( dSet.Tables["Users"] );

			dSet.Tables.Add(usersTable);

			CustomFilterControl.InsertNullAvailableCheckBoxListItem(usersTable, "User_Id", "Full_Name");

			return usersTable;
        }

        /// <summary>
        /// Open and History work on a single row, so they are disabled when several rows are
        /// selected. The permission scheme is then reapplied, which can hide those buttons
        /// entirely.
        /// </summary>
        private void ManySelectedCase()
        {
            btnOpenPublicDiscussion.IsEnabled = !IsManySelected;
            btnHistory.IsEnabled = !IsManySelected;

            this.ApplyColumnsPremissionsScheme();
        }

        #endregion ===============================================================  Support Methods  =================================================================================

    }
}
