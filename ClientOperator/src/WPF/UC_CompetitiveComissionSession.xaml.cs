/*
 * Shows competitive commission sessions in a DevExpress grid, built on CustomUserControl. The
 * overridden properties give the base class the grid, filter panel, docking and bar managers,
 * panels and toolbar, and name the server load method, the column-layout key and the unique id
 * column. Permissions decide which toolbar buttons are visible. The buttons act on the selected
 * row and open dialogs: competition choice then session editing, history, voting, voting results,
 * and participant applications. A "Users" table is rebuilt from the data set's "UsersEtalon" rows
 * for the selected authorized agency and put back into that same data set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Data;
using Velvotra.Common;
using Velvotra.Common.WPF;
using Velvotra.Common.WPF.Customer;
using Velvotra.Common.WPF.ParticipantsApplications.Services;
using Velvotra.Common.WPF.ParticipantsApplications.Services.Interfaces;
using Velvotra.Common.WPF.ParticipantsApplications.ViewModels;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.DXMessages;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Config;
using Velvotra.Messages;
using DevExpress.Xpf.Grid;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Interfaces;
using Velvotra.Security;
using CellClickEventArgs = Velvotra.Common.WPF.Tools.CellClickEventArgs;
using ErrorMessage = Velvotra.Messages.ErrorMessage;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using Wnd_ParticipantsApplications = Velvotra.Common.WPF.ParticipantsApplications.Wnd_ParticipantsApplications;

namespace Velvotra.Client.Operator.WPF
{
	/// <summary>
	/// Логика взаимодействия для UC_CompetitiveComissionSession.xaml
	/// </summary>
	public partial class UC_CompetitiveComissionSession : CustomUserControl, ITools
	{
		/// <summary>
		/// The base class reaches its grid only through this override, which returns the XAML
		/// element dgSession; the overrides below do the same for the other layout parts.
		/// </summary>
		public override GridControl dgMain
		{
			get
			{
				return dgSession;
			}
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
			get { return lpFilters; }
		}
		public override DevExpress.Xpf.Docking.LayoutPanel ControlInspectorPanel
		{
			get { return lpControlInspector; }
		}
		public override DevExpress.Xpf.Bars.Bar ToolbarPanel
		{
			get { return tbToolbar; }
		}
		/// <summary>
		/// Name of the server method that supplies the grid rows.
		/// </summary>
		protected override string InternalDataProviderMethodName
		{
			get { return "GetCompetitiveComissionSessionList"; }
		}
		/// <summary>
		/// Key under which this grid's column layout is stored and synchronized.
		/// </summary>
		protected override string synchronizeColumnsParametrName
		{
			get
			{
				return "ClientOperator_Session";
			}
		}
		/// <summary>
		/// Column that identifies each row; the button handlers read session ids from it.
		/// </summary>
		protected override string UniqueColumnName
		{
			get { return "CompetitiveComissionSession_Id"; }
		}

		/// <summary>
		/// The provider is declared in the control's resources as "GridData"; the as-cast gives
		/// null if it is missing or of another type.
		/// </summary>
		public override AsyncObjectDataProvider InternalDataProvider
		{
			get { return Resources["GridData"] as AsyncObjectDataProvider; }
		}

		public UC_CompetitiveComissionSession()
			: base("CompetitiveComissionSession")
		{
			DEFAULT_FILTER_COLUMN_NAME = Velvotra.Common.Parameters.Instance.GetValue("DefaultFilterColumnSession");
			InitializeComponent();
			// Raised after InitializeComponent so that bindings created from the XAML read
			// FilterDictionary again.
			OnPropertyChanged("FilterDictionary");
			// Hooks the grid's layout serialization, so collection items pass through these
			// delegates when a layout is saved and restored.
			dgMain.AddHandler(DevExpress.Xpf.Core.Serialization.DXSerializer.ShouldSerializeCollectionItemEvent,
				new DevExpress.Xpf.Core.Serialization.XtraShouldSerializeCollectionItemEventHandler(ShouldSerializeCollectionItemDelegate));
			dgMain.AddHandler(DevExpress.Xpf.Core.Serialization.DXSerializer.CreateCollectionItemEvent,
				new DevExpress.Xpf.Core.Serialization.XtraCreateCollectionItemEventHandler(CreatecollectionItemDelegate));

			// Whenever a filter panel value changes, the grid's auto-filter row is refreshed to
			// match it.
			stackPanelDropTarget.ValueUpdated += (s, e) => RefreshAutoFilterRowValues();

			VelvotraHelpProvider.AddHelpProvider(lpFilters, "DevExPanelFilter");
			VelvotraHelpProvider.AddHelpProvider(lpControlInspector, "DevExPanelConfig");
			VelvotraHelpProvider.AddHelpProvider(dpWorkArea, "ReestrCommon");
			VelvotraHelpProvider.AddHelpProvider(dgSession, "ReestrSearch");
		}

		/// <summary>
		/// Each GridSummaryItem shows the row count from GridDataRowCount as its total text; other
		/// summary item kinds are left unchanged.
		/// </summary>
		private void dgMain_CustomSummary(object sender, DevExpress.Data.CustomSummaryEventArgs e)
		{
			if (e.Item is DevExpress.Xpf.Grid.GridSummaryItem)
			{
				e.TotalValue = string.Format("{0}", GridDataRowCount());
			}
		}

		/// <summary>
		/// Runs after grid parameters are loaded. It re-adds the stored filter columns to the
		/// filter panel and skips names the grid no longer has. CompCode gets the competition
		/// template only with the directory permission; EtpUrl gets the protocol template whenever
		/// that column exists.
		/// </summary>
		protected override void LoadGridParamsAdditionalActions()
		{
			if (FiltersItems != null)
			{
				foreach (string colname in FiltersItems)
				{
					if (dgMain.Columns[colname] != null)
					{
						stackPanelDropTarget.AddFilterItem(dgMain.Columns[colname]);
					}
				}
			}
			if (PermissionSet.LocalPermissions["Competition", "UseCompetitionsDirectoryWPF"] &&
				dgMain.Columns["CompCode"] != null)
			{
				dgMain.Columns["CompCode"].CellTemplate = dgMain.Resources["CompetitionCellTemplate"] as DataTemplate;
			}

			if (dgMain.Columns["EtpUrl"] != null)
			{
				dgMain.Columns["EtpUrl"].CellTemplate = dgMain.Resources["ProtocolUrlCellTemplate"] as DataTemplate;
			}
		}

		/// <summary>
		/// Base auto-filter templates are applied only when column metadata has loaded, but
		/// row-based multi-selection is set in every case.
		/// </summary>
		protected override void ApplyAutoFilterTemplates()
		{
			if (ColumnsDataDB != null && ColumnsDataDB.Length > 0)
			{
				base.ApplyAutoFilterTemplates();
			}
			dgMain.SelectionMode = MultiSelectMode.Row;
		}

		/// <summary>
		/// Edit-results is shown for either of two permissions, and view-results for any of three.
		/// The handlers below narrow this again by role.
		/// </summary>
		protected override void ApplyColumnsPremissionsScheme()
		{
			btnAdd.SetVisible(PermissionSet.LocalPermissions["Session", "Add"]);
			btnHistory.SetVisible(PermissionSet.LocalPermissions["Session", "ViewHistory"]);
			btnVoiting.SetVisible(PermissionSet.LocalPermissions["Competition", "ViewVoiting"]);
			btnEditVoitingResults.SetVisible(PermissionSet.LocalPermissions["Session", "EditVoitingResults"]
				|| PermissionSet.LocalPermissions["Session", "EditVoitingResultsBySecretary"]);
			btnViewVoitingResults.SetVisible(PermissionSet.LocalPermissions["Session", "ViewVoitingResultsByOwner"]
				|| PermissionSet.LocalPermissions["Session", "ViewVoitingResultsBySecretary"]
				|| PermissionSet.LocalPermissions["Session", "ViewVoitingResults"]);
		}

		/// <summary>
		/// Builds a new three-column string table from the "UsersEtalon" rows whose User_Org_Id
		/// equals the selected agency id. Rows with a null org id never match. For example, with
		/// org ids 5, 5 and 7 and agency 5, two users are loaded. With no agency or no etalon
		/// table, the table gets no users, only the null item added below.
		/// </summary>
		private DataTable PrepareAndGetUsersList()
		{
			// DataContext must be an ObjectDataProvider holding a DataSet; otherwise this cast
			// throws.
			var dataSet = (DataSet)((ObjectDataProvider)DataContext).Data;
			var usersEtalon = dataSet.Tables["UsersEtalon"];

			var usersTable = new DataTable("Users");
			usersTable.Columns.Add("User_Id", typeof(string));
			usersTable.Columns.Add("User_Name", typeof(string));
			usersTable.Columns.Add("Full_Name", typeof(string));

			if (GlobalOperatorInfo.SelectedAuthorizedAgency != null && usersEtalon != null)
			{
				foreach (var row in usersEtalon.AsEnumerable()
					.Where(row => row.Field<int?>("User_Org_Id") == GlobalOperatorInfo.SelectedAuthorizedAgency.Id))
				{
					usersTable.LoadDataRow(new object[] { row.Field<string>("User_Id"),
														  row.Field<string>("User_Name"),
														  row.Field<string>("Full_Name") }, false);
				}
			}

			// DataSet table names must be unique, so the old "Users" table is removed before the
			// new one is added.
			if (dataSet.Tables.Contains("Users")) dataSet.Tables.Remove("Users");
			dataSet.Tables.Add(usersTable);
			// Adds the null-value list item to the table, keyed by User_Id and shown by Full_Name.
			CustomFilterControl.InsertNullAvailableCheckBoxListItem(usersTable, "User_Id", "Full_Name");

			return usersTable;
		}

		/// <summary>
		/// Each read rebuilds the table and replaces it in the data set, so bound reads are never
		/// cached.
		/// </summary>
		public DataTable UsersTable
		{
			get
			{
				return PrepareAndGetUsersList();
			}

		}

		public AuthorizedAgency AgencyId
		{
			get { return GlobalOperatorInfo.SelectedAuthorizedAgency; }
			// The value is not stored, because the getter reads GlobalOperatorInfo. The setter
			// only notifies UsersTable, rebuilds the list and refreshes the filter panel data.
			set
			{
				OnPropertyChanged("UsersTable");
				PrepareAndGetUsersList();
				stackPanelDropTarget.UpdateFilterPanelData();
			}
		}

		/// <summary>
		/// When a filter is taken from the focused cell, a display column is mapped to its id
		/// column so the combo box filter holds the id. For example, a User_Name cell gives that
		/// row's User_Id. Other columns leave filterData unchanged.
		/// </summary>
		protected override void SetFilterItemDataFromCellValue(FilterData filterData)
		{
			if (string.IsNullOrWhiteSpace(dgMain.CurrentColumn.FieldName)) return;
			switch (dgMain.CurrentColumn.FieldName.ToLower())
			{
				case "sessiontypename":
					{
						filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("SessionType_Id").ToString();
					}
					break;
				case "competitiontypetext":
					{
						filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("Competition_Type").ToString();
					}
					break;
				case "user_name":
					{
						filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("User_Id").ToString();
					}
					break;
				case "tradeplatform":
					{
						filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("TradePlatforms_Id").ToString();
					}
					break;
			}
		}

		/// <summary>
		/// Rebuilds the Users table before the base class handles the data change.
		/// </summary>
		protected override void AdditionalData_DataChanged(object sender, EventArgs e)
		{
			PrepareAndGetUsersList();
			base.AdditionalData_DataChanged(sender, e);
		}

		/// <summary>
		/// Two steps: a competition chooser, then a new-session editor for the chosen Comp_Id.
		/// Cancelling either one ends the action. The grid is refreshed only when the editor
		/// returns true.
		/// </summary>
		private void btnAdd_Click(object sender, RoutedEventArgs e)
		{
			var wndCompetitionSelect = new Wnd_CompetitionSelect(true);

			if (wndCompetitionSelect.ShowDialog() == true
				&& wndCompetitionSelect.SelectedCompetition != null)
			{
				var editWindow = new Wnd_CompetitiveComissionSessionEdit
				{
					IsNew = true,
					CompId = Convert.ToInt32(wndCompetitionSelect.SelectedCompetition["Comp_Id"])
				};

				if (editWindow.ShowDialog() == true)
				{
					RefreshData();
				}
			}
		}

		/// <summary>
		/// Opens the editor for the selected session id and refreshes the grid only on a true
		/// dialog result.
		/// </summary>
		private void btnEdit_Click(object sender, RoutedEventArgs e)
		{
			var curRow = GetLastSelectedItem();

			if (curRow != null)
			{
				var editWindow =
					new Wnd_CompetitiveComissionSessionEdit
					{
						SessionId = Convert.ToInt32(curRow["CompetitiveComissionSession_Id"])
					};

				if (editWindow.ShowDialog() == true)
				{
					RefreshData();
				}
			}
		}

		/// <summary>
		/// Loads the journal for this entity type and session id; no window opens when the server
		/// returns null.
		/// </summary>
		private void btnHistory_Click(object sender, RoutedEventArgs e)
		{
			var curRow = GetLastSelectedItem();

			if (curRow != null)
			{
				var wjdata = ServerProxyCommon.Instance.GetWebDocJournalRootData(
					"CompetitiveComissionSession", Convert.ToInt32(curRow["CompetitiveComissionSession_Id"]));
				if (wjdata != null)
				{
					var wndShowHistory = new Wnd_History(wjdata)
					{
						Title = "История заседания",
						ShowData = true,
						OwnerAny = this
					};
					wndShowHistory.ShowDialog();
				}
			}
		}

		private void btnVoiting_Click(object sender, RoutedEventArgs e)
		{
			var curRow = GetLastSelectedItem();

			if (curRow != null)
			{
				// The server checks the session before voting. If it returns any messages, they
				// are shown and the voting window does not open.
				ErrorMessage[] checkResults = ServerProxyCommon.Instance.CheckCompetitionBeforeVoiting(Convert.ToInt32(curRow["CompetitiveComissionSession_Id"]));

				if (checkResults.Length != 0)
				{
					GeneralMethods.ShowCheckResults(this, checkResults, null, null, null);
				}
				else
				{
					Wnd_Voiting voitingWnd = new Wnd_Voiting(Convert.ToInt32(curRow["CompetitiveComissionSession_Id"]));
					voitingWnd.ShowDialog();
				}
			}
		}

		private void btnViewVoitingResults_Click(object sender, RoutedEventArgs e)
		{
			var curRow = GetLastSelectedItem();

			if (curRow != null)
			{
				// && binds tighter than ||, so the owner permission counts only for the
				// competition owner and the secretary permission only for the secretary. The
				// general permission is enough on its own.
				if (IsCompetitionOwner() && PermissionSet.LocalPermissions["Session", "ViewVoitingResultsByOwner"]
					|| IsSecretary() && PermissionSet.LocalPermissions["Session", "ViewVoitingResultsBySecretary"]
					|| PermissionSet.LocalPermissions["Session", "ViewVoitingResults"])
				{
					var voitingWnd = new Wnd_VoitingResults(Convert.ToInt32(curRow["CompetitiveComissionSession_Id"]))
					{
						IsSecretary = IsSecretary()
					};

					voitingWnd.ShowDialog();
				}
			}
		}

		/// <summary>
		/// Compares the current row's User_Id with the configured transport user id, ignoring case.
		/// With no current row the left side is null, so the result is false.
		/// </summary>
		private bool IsCompetitionOwner()
		{
			return (dgMain.CurrentItem as DataRowView)?.Row["User_Id"].ToString().ToLower() ==
					OperatorConfig.Instance.Common.Transport.UserId.ToLower();
		}

		/// <summary>
		/// Same comparison as IsCompetitionOwner, but against the row's Secretary column.
		/// </summary>
		private bool IsSecretary()
		{
			return (dgMain.CurrentItem as DataRowView)?.Row["Secretary"].ToString().ToLower() ==
				   OperatorConfig.Instance.Common.Transport.UserId.ToLower();
		}

		/// <summary>
		/// Subscribers receive CellClickEventArgs carrying a FilterData on Comp_Id, even though the
		/// event is declared with the plain EventHandler type.
		/// </summary>
		public event EventHandler CompetitiveComissionSessionCellClick;
		protected virtual void OnCompetitiveComissionSessionCellClick(object sender, CellClickEventArgs e)
		{
			// The handler is copied first, so an unsubscribe between the null check and the call
			// cannot lead to a call on null.
			EventHandler handler = CompetitiveComissionSessionCellClick;
			if (handler != null) handler(sender, e);
		}
		private void CompetitionCell_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			var label = sender as System.Windows.Controls.Label;
			if (label != null)
			{
				// The filter value comes from the grid's selected row, not from the label's own
				// data.
				var row = dgMain.SelectedItem as System.Data.DataRowView;

				var fd = new FilterData(null, null, null)
				{
					TextValue = row["Comp_Id"].ToString(),
					FieldName = "Comp_Id"
				};
				OnCompetitiveComissionSessionCellClick(this, new CellClickEventArgs { Source = this, FilterData = fd });

			}
		}

		private void ProtocolUrlCell_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			var label = sender as System.Windows.Controls.Label;
			if (label != null)
			{
				string url = (dgMain.SelectedItem as System.Data.DataRowView)["EtpUrl"].ToString();
				Uri uri;
				// Only absolute http or https addresses are opened; empty, relative or
				// other-scheme values are ignored.
				if (!string.IsNullOrEmpty(url)
					&& Uri.TryCreate(url, UriKind.Absolute, out uri)
					&& (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
				{
					// Opens the address with the system's default handler for the URI.
					System.Diagnostics.Process.Start(uri.AbsoluteUri);
				}
			}
		}

		private void dgSession_OnSelectionChanged(object sender, GridSelectionChangedEventArgs e)
		{
			ManySelectedCase();
		}

		private void ManySelectedCase()
		{
			// When several rows are selected, all single-row actions are disabled together.
			btnHistory.IsEnabled =
			btnEdit.IsEnabled =
			btnVoiting.IsEnabled =
			btnEditVoitingResults.IsEnabled =
			btnViewVoitingResults.IsEnabled = !IsManySelected;

			// Visibility is re-applied from permissions, and BtnOffersIsEnabled is announced so
			// its binding reads it again.
			ApplyColumnsPremissionsScheme();
			OnPropertyChanged("BtnOffersIsEnabled");
		}

		private void btnEditVoitingResults_Click(object sender, RoutedEventArgs e)
		{
			var curRow = GetLastSelectedItem();

			if (curRow != null)
			{
				// The secretary permission counts only when the current user is the row's
				// secretary; the general permission alone is enough.
				if (IsSecretary() && PermissionSet.LocalPermissions["Session", "EditVoitingResultsBySecretary"]
					|| PermissionSet.LocalPermissions["Session", "EditVoitingResults"])
				{
					var voitingResultsWnd = new Wnd_VoitingResultsEdit(Convert.ToInt32(curRow["CompetitiveComissionSession_Id"]))
					{
						IsSecretary = IsSecretary()
					};
					voitingResultsWnd.ShowDialog();
				}
			}
		}

		public System.Data.DataRow CurrentItemRow
		{
			// Null when there is no grid, no current item, or the item is not a DataRowView.
			get { return (dgMain?.CurrentItem as System.Data.DataRowView)?.Row; }
		}

		public bool BtnOffersIsEnabled
		{
			get
			{
				// The column must exist and not be DBNull before the int unboxing, which also
				// needs the stored value to be an Int32. Only the listed type codes enable the
				// button.
				return CurrentItemRow != null
					   && CurrentItemRow.Table.Columns.Contains("Competition_Type")
					   && !CurrentItemRow.IsNull("Competition_Type")
					   && ((int)CurrentItemRow["Competition_Type"] == 322
						   || (int)CurrentItemRow["Competition_Type"] == 324
						   || (int)CurrentItemRow["Competition_Type"] == 325);
			}
		}

		private void btnOffers_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// The condition is checked again here because the button's state can lag behind
				// the current row.
				if (BtnOffersIsEnabled)
				{
					var curRow = (dgMain.CurrentItem as System.Data.DataRowView);
					if (curRow != null)
					{
						int compId = Convert.ToInt32(curRow.Row["Comp_Id"]);
						string message = string.Empty;
						// The server check runs only when this parameter is on. Any message it
						// returns is shown as a warning, but the window still opens.
						if (Parameters.Instance["UseCheckCompetitionBeforeUsersQueriesOpenning"])
						{
							message = ServerProxyCommon.Instance.CheckCompetitionBeforeUsersQueriesOpenning(compId);
						}

						if (!string.IsNullOrWhiteSpace(message))
						{
							DXMessageBox.Show(this, message, "Предупреждение!", MessageBoxButton.OK,
								MessageBoxImage.Asterisk);
						}

						// One message box service is shared by the covers load service and the
						// view model.
						var messageBoxService = new CenterOwnerMessageBoxService();

						var contWnd =
							new Wnd_ParticipantsApplications(new ParticipantsApplicationsVm(compId,
								new CoversLoadService(messageBoxService), messageBoxService, true))
							{ WindowStartupLocation = WindowStartupLocation.CenterScreen };
						contWnd.ShowDialog();
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure while preparing or showing the window is reported by its message
				// only.
				DevExpress.Xpf.Core.DXMessageBox.Show(ex.Message);
			}
		}
	}
}
