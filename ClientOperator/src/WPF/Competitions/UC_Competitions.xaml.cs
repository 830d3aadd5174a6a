/*
 * Lists tenders in a paged DevExpress grid and turns toolbar buttons, hot keys and cell clicks on
 * the current or selected rows into server calls and dialogs. The base class is handed the grid,
 * panels, provider method name and the Comp_Id key column through overrides, and it drives
 * loading, layout and filtering. After a layout load this class re-attaches cell templates and
 * filter control types, and hides buttons or removes columns according to local permissions.
 * Several link cells re-raise their clicks as events carrying a FilterData for the tender, while
 * the registry-number cells open a URL through the shell. Long tasks such as XML import, the
 * pre-delete check and bulk signing run on background workers whose completion handlers restore
 * the buttons and loading flags.
 */
using DevExpress.Data;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Core.Serialization;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using Velvotra.Client.Common.WPF;
using Velvotra.Client.Common.WPF.Competition.Factory;
using Velvotra.Client.Common.WPF.Competition.ViewModel;
using Velvotra.Client.Common.WPF.Competitions;
using Velvotra.Client.Operator.WPF.CompCovers;
using Velvotra.Client.Operator.WPF.Integration1c;
using Velvotra.Client.Operator.WPF.Orders;
using Velvotra.Common;
using Velvotra.Common.WPF.Competition;
using Velvotra.Common.WPF.Signs;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Config;
using Velvotra.Cryptography.Providers;
using Velvotra.DataSets;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Interfaces;
using Velvotra.Security;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;
using static Velvotra.Common.Constants;

namespace Velvotra.Client.Operator.WPF.Competitions
{
	public partial class UC_Competitions : CustomUserControl, ITools
	{
		/// <summary>
		/// Filled by LegendInit from the server's category table and bound as the items source of
		/// the legend list. Entries are only appended, so the list keeps whatever LegendInit loaded
		/// when the control was built.
		/// </summary>
		public List<CompetitionCategory> CompetitionCategories = new List<CompetitionCategory>();

		/// <summary>
		/// One legend row. The colour stays as the raw text the server returned, and nothing here
		/// parses or checks it.
		/// </summary>
		public class CompetitionCategory
		{
			public string CategoryColor { get; set; }

			public string CategoryName { get; set; }
		}

		/// <summary>
		/// Worker used only by the XML import in btnImport1c_Click. The pre-delete check has its
		/// own worker, _backgroundWorker, so the two tasks do not share one worker instance.
		/// </summary>
		private MyBackgroundWorker _myBackgroundWorker = new MyBackgroundWorker();

		/// <summary>
		/// Created lazily by GetExplanationRequestsWindow and keyed by Comp_Id, so each tender has
		/// at most one explanation-requests window at a time.
		/// </summary>
		private Dictionary<int, Wnd_ExplanationRequestsWindow> _explanationRequestsWindowRegistry;

		/// <summary>
		/// Runs the server check before deletion in btnDeleteComp_Click. The deletion call itself
		/// runs in the completion handler.
		/// </summary>
		protected MyBackgroundWorker _backgroundWorker = new MyBackgroundWorker();

		/// <summary>
		/// Cache behind StatusesList. It is filled once from the Competition_Status table and then
		/// returned as the same list instance on every read.
		/// </summary>
		private List<MyItems> _statusesList = new List<MyItems>();

		/// <summary>
		/// Shared wait window for bulk signing. btnSign_Click passes the rows to sign to the worker
		/// callbacks through InternalData, and the row count through MaxHeight.
		/// </summary>
		private Wnd_WaitIndicator _wndWaitIndicator = new Wnd_WaitIndicator();

		public MainForm MainForm { get; set; }

		/// <summary>
		/// These overrides give the base class the concrete controls declared in this control's
		/// markup: grid, filter drop target, dock manager, bar manager, page counter, panels and
		/// toolbar.
		/// </summary>
		public override GridControl dgMain => dgCompetition;

		public override StackPanelDropTarget stackPanelDropTarget => spdtFilterPanel;

		public override DockLayoutManager dockLM => dockLayoutManager;

		public override BarManager bm => barManager;

		public override UC_PageCounter pageCounter => PageCounter;

		public override LayoutPanel FiltersPanel => lpFilters;

		public override LayoutPanel ControlInspectorPanel => lpControlInspector;

		public override DevExpress.Xpf.Bars.Bar ToolbarPanel => tbToolbar;

		/// <summary>
		/// Null when there is no current row or the current item is not a DataRowView. Otherwise
		/// Comp_Id is converted to int, so the column must hold a value for the conversion to
		/// succeed.
		/// </summary>
		public int? dgMain_CurrentItem_Row_Comp_Id
		{
			get
			{
				if (dgMain.CurrentItem is DataRowView dataRowView)
				{
					return Convert.ToInt32(dataRowView.Row["Comp_Id"]);
				}
				return null;
			}
		}

		/// <summary>
		/// Null when there is no current row. Otherwise the column's text goes to TryEnum, and
		/// whatever that returns for unknown text is passed on.
		/// </summary>
		public CompetitionType? dgMain_CurrentItem_Row_Type
		{
			get
			{
				if (!(dgMain.CurrentItem is DataRowView dataRowView))
				{
					return null;
				}
				return StringExtensions.TryEnum<CompetitionType>(dataRowView.Row["Type"].ToString());
			}
		}

		/// <summary>
		/// Returns an empty string, never null, for a missing row or a DBNull CompCode, so callers
		/// can test it with IsNullOrWhiteSpace.
		/// </summary>
		public string dgMain_CurrentItem_Row_CompCode
		{
			get
			{
				if (dgMain.CurrentItem is DataRowView dataRowView && !dataRowView.Row.IsNull("CompCode"))
				{
					return dataRowView.Row["CompCode"].ToString();
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Prefers the registry code and falls back to the numeric id. Example: CompCode "  " with
		/// Comp_Id 1507 gives "1507". With no current row both parts are empty, so the result is
		/// null. Window titles and the delete confirmation use this text.
		/// </summary>
		public string dgMain_CurrentItem_Row_CompIdOrCompCode
		{
			get
			{
				if (!string.IsNullOrWhiteSpace(dgMain_CurrentItem_Row_CompCode))
				{
					return dgMain_CurrentItem_Row_CompCode;
				}
				return dgMain_CurrentItem_Row_Comp_Id?.ToString();
			}
		}

		/// <summary>
		/// Fixed names the base class reads: the provider method that loads the grid, the parameter
		/// name used for column synchronization, and the key column that identifies a row.
		/// </summary>
		protected override string InternalDataProviderMethodName => "GetCompetitionsData";

		protected override string synchronizeColumnsParametrName => "ClientOperator_Competition_WPF";

		protected override string UniqueColumnName => "Comp_Id";

		/// <summary>
		/// Looked up in this control's resources under "GridData". The as-cast gives null if the
		/// resource is missing or is of another type.
		/// </summary>
		public override AsyncObjectDataProvider InternalDataProvider => base.Resources["GridData"] as AsyncObjectDataProvider;

		/// <summary>
		/// Defaults to false. The XML import sets it to true while its worker runs and the
		/// completion handler clears it, so markup bound to IsDataLoading can show the busy state.
		/// </summary>
		public static readonly DependencyProperty IsDataLoadingProperty = DependencyProperty.Register("IsDataLoading", typeof(bool), typeof(UC_Competitions), new PropertyMetadata(false, null, null));

		public event EventHandler CompetitionComplainsNameCellClick;

		/// <summary>
		/// Raises the event only when it has subscribers. The null-conditional call makes raising
		/// with no handlers a no-op.
		/// </summary>
		protected virtual void OnCompetitionComplainsNameCellClick(object sender, CellClickEventArgs e)
		{
			this.CompetitionComplainsNameCellClick?.Invoke(sender, e);
		}

		public bool IsDataLoading
		{
			get
			{
				return (bool)GetValue(IsDataLoadingProperty);
			}
			set
			{
				SetValue(IsDataLoadingProperty, value);
			}
		}

        /// <summary>
        /// The getter returns the globally selected agency. The setter ignores the assigned value
        /// and only reacts to it: it announces a UsersTable change, rebuilds the Users table and
        /// refreshes the filter panel data, so assigning any value works as an agency-changed
        /// signal.
        /// </summary>
        public AuthorizedAgency AgencyId
        {
            get => GlobalOperatorInfo.SelectedAuthorizedAgency;
            set
            {
                OnPropertyChanged("UsersTable");
                PrepareAndGetUsersList();
                stackPanelDropTarget.UpdateFilterPanelData();
            }
        }

        /// <summary>
        /// Computed from a system identity check on every read, so it cannot be changed per
        /// instance.
        /// </summary>
        public bool UseStaticQualifierYearFilter
        {
            get => SystemUUID.IsValvatra;
        }

        /// <summary>
        /// Every read calls PrepareAndGetUsersList, which builds a new Users table and swaps it
        /// into the shared DataSet. Two reads therefore return two different DataTable instances.
        /// </summary>
        public DataTable UsersTable 
		{ 
			get { return PrepareAndGetUsersList(); } 
		}

        public event EventHandler CompetitionDogovorCellClick;

		protected virtual void OnCompetitionDogovorCellClick(object sender, CellClickEventArgs e)
		{
			this.CompetitionDogovorCellClick?.Invoke(sender, e);
		}

		/// <summary>
		/// Unlike CompetitionDogovorCell_MouseLeftButtonUp, this handler reads SelectedItem rather
		/// than CurrentItem. It filters by the CompetitionLink field with the tender's CompCode
		/// text, and calls the event delegate directly instead of going through
		/// OnCompetitionDogovorCellClick.
		/// </summary>
		private void DogovorCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if ((dgMain.SelectedItem as DataRowView) != null)
			{
				CellClickEventArgs e2 = new CellClickEventArgs
				{
					Source = this,
					FilterData = new FilterData
					{
						FieldName = "CompetitionLink",
						TextValue = (dgMain.SelectedItem as DataRowView)["CompCode"].ToString()
					}
				};
				CompetitionDogovorCellClick(this, e2);
			}
		}

		public event EventHandler CompetitionOrderCellClick;

		protected virtual void OnCompetitionOrderCellClick(object sender, CellClickEventArgs e)
		{
			this.CompetitionOrderCellClick?.Invoke(sender, e);
		}

		public event EventHandler CompetitionContractCellClick;

		protected virtual void OnCompetitionContractCellClick(object sender, CellClickEventArgs e)
		{
			this.CompetitionContractCellClick?.Invoke(sender, e);
		}

		public event EventHandler CompetitionPlanCellClick;

		protected virtual void OnCompetitionPlanCellClick(object sender, CellClickEventArgs e)
		{
			this.CompetitionPlanCellClick?.Invoke(sender, e);
		}

		public event EventHandler CompetitionComplainsCellClick;

		protected virtual void OnCompetitionComplainsCellClick(object sender, CellClickEventArgs e)
		{
			this.CompetitionComplainsCellClick?.Invoke(sender, e);
		}

		public event EventHandler CompetitionDocumentsCellClick;

		protected virtual void OnCompetitionDocumentsCellClick(object sender, CellClickEventArgs e)
		{
			this.CompetitionDocumentsCellClick?.Invoke(sender, e);
		}

		public event EventHandler CompetitionETPCellClick;

		protected virtual void OnCompetitionETPCellClick(object sender, CellClickEventArgs e)
		{
			this.CompetitionETPCellClick?.Invoke(sender, e);
		}

		/// <summary>
		/// The base is given the register name "Competitions". Wiring happens in a fixed order:
		/// read the default filter column, build the controls, hook serialization and filter
		/// updates, add help topics and hot keys, then load the legend.
		/// </summary>
		public UC_Competitions()
			: base("Competitions")
		{
			DEFAULT_FILTER_COLUMN_NAME = Velvotra.Common.Parameters.Instance.GetValue("DefaultFilterColumnCompetitionsList");
			// The default filter column is read before the controls are built, because the
			// filtering set up afterwards uses it.
			InitializeComponent();
			// Raised once the controls exist, so anything bound to FilterDictionary reads it again
			// after InitializeComponent.
			OnPropertyChanged("FilterDictionary");
			// DevExpress raises these serializer events while saving and restoring the grid
			// layout. The base-class delegates decide which column collection items are written
			// and how restored items are recreated.
			dgMain.AddHandler(DXSerializer.ShouldSerializeCollectionItemEvent, new XtraShouldSerializeCollectionItemEventHandler(base.ShouldSerializeCollectionItemDelegate));
			dgMain.AddHandler(DXSerializer.CreateCollectionItemEvent, new XtraCreateCollectionItemEventHandler(base.CreatecollectionItemDelegate));
			// Whenever the filter panel reports a changed value, the autofilter row is refreshed
			// so the two filter views show the same values.
			stackPanelDropTarget.ValueUpdated += delegate
			{
				RefreshAutoFilterRowValues();
			};
			// Each panel gets its own help topic key, so context help depends on which part of the
			// control has focus.
			VelvotraHelpProvider.AddHelpProvider(lpFilters, "DevExPanelFilter");
			VelvotraHelpProvider.AddHelpProvider(lpControlInspector, "DevExPanelConfig");
			VelvotraHelpProvider.AddHelpProvider(dpWorkArea, "ReestrCommon");
			VelvotraHelpProvider.AddHelpProvider(dgCompetitionView, "ReestrSearch");
			base.PreviewKeyUp += delegate(object sender, KeyEventArgs args)
			{
				// F3 opens the participant requests, F4 the commission and F2 the lot guarantees,
				// all for the current row.
				if (args.Key == Key.F3)
				{
					btnUsersQueries_Click(null, null);
				}
				if (args.Key == Key.F4)
				{
					OpenCommissionWindow();
				}
				if (args.Key == Key.F2)
				{
					ShowProvisionWPFWindow();
				}
			};
			// LegendInit calls the server for the category colours, so building this control also
			// makes that request.
			LegendInit();
		}

		private void LegendInit()
		{
			// Each category row is read by position: column 0 is the name and column 1 is the
			// colour.
			DataSet competitionCategoriesWithColors = ServerProxyCommon.Instance.GetCompetitionCategoriesWithColors();
			// Headers are hidden because the legend list shows only name and colour pairs.
			CompetitionCategoriesList.HeadersVisibility = DataGridHeadersVisibility.None;
			foreach (DataRow row in competitionCategoriesWithColors.Tables[0].Rows)
			{
				CompetitionCategory item = new CompetitionCategory
				{
					CategoryName = row.ItemArray[0].ToString(),
					CategoryColor = row.ItemArray[1].ToString()
				};
				CompetitionCategories.Add(item);
			}
			CompetitionCategoriesList.ItemsSource = CompetitionCategories;
			// NaN is WPF's automatic size, so the legend grid sizes itself to the rows just added.
			LegendGrid.Height = double.NaN;
		}

		private void dgMain_CustomSummary(object sender, CustomSummaryEventArgs e)
		{
			DataTable dataTable = dgMain.ItemsSource as DataTable;
			// The total comes from CompetitionTotalSum on the first row, which is assumed to hold
			// the total over all pages. With no rows, 0 is shown.
			object totalSum = ((dataTable != null && dataTable.Rows.Count > 0) ? (dgMain.ItemsSource as DataTable).Rows[0]["CompetitionTotalSum"] : ((object)0));
			// The {0:C} format uses the current culture's currency pattern, so the symbol and
			// separators follow the machine's regional settings.
			e.TotalValue = string.Format("Итого: {0:C}", totalSum);
		}

		/// <summary>
		/// Resets the register to only the default column filter with an empty FilterData, then
		/// reloads. RefreshData runs last, after both the dictionary and the autofilter row have
		/// their final values.
		/// </summary>
		public void RefreshCompetition()
		{
			ClearFilter();
			FilterDictionary[DEFAULT_FILTER_COLUMN_NAME] = new FilterData(DEFAULT_FILTER_COLUMN_NAME);
			RefreshAutoFilterRowValues();
			RefreshData();
		}

		/// <summary>
		/// Same reset, but the default column gets the date range and Comp_Status gets a combo-box
		/// filter. When status is null, ComboBoxValues is null too.
		/// </summary>
		public void RefreshCompetition(DateTime searchDateStart, DateTime searchDateEnd, string status = null)
		{
			ClearFilter();
			FilterDictionary[DEFAULT_FILTER_COLUMN_NAME] = new FilterData(DEFAULT_FILTER_COLUMN_NAME, searchDateStart, searchDateEnd);
			FilterDictionary["Comp_Status"] = new FilterData
			{
				FieldName = "Comp_Status",
				ComboBoxValues = status,
				FilterControlType = FilterControlType.ComboBox
			};
			RefreshAutoFilterRowValues();
			RefreshData();
		}

		public void RefreshCompetitionForMissedTrades()
		{
			ClearFilter();
			// The tender ids are joined as "id, id, " with a trailing separator, and this text is
			// used as the multi-text filter value.
			string comp = ServerProxyCommon.Instance.CheckForExplanationRequests().Aggregate(string.Empty, (string current, int i) => current + i + ", ");
			// The filter key is "comp", not Comp_Id. When the server returns no ids, the text is
			// empty.
			FilterDictionary["comp"] = new FilterData
			{
				FieldName = "comp",
				TextValue = comp,
				FilterControlType = FilterControlType.MultiText
			};
			RefreshAutoFilterRowValues();
			RefreshData();
		}

		/// <summary>
		/// Only the two URL link columns, ReestrNumberETP and TradePlatform, have their templates
		/// set again on a reload. The other column templates are set only in
		/// LoadGridParamsAdditionalActions.
		/// </summary>
		protected override void ReLoadGridParamsAdditionalActions()
		{
			if (dgMain.Columns["ReestrNumberETP"] != null)
			{
				// The template is cleared before it is set again, so the grid rebuilds the cells
				// after the saved layout has been reloaded.
				dgMain.Columns["ReestrNumberETP"].CellTemplate = null;
				dgMain.Columns["ReestrNumberETP"].CellTemplate = dgMain.Resources["ReestrNumberETPCellTemplate"] as DataTemplate;
			}
			if (dgMain.Columns["TradePlatform"] != null)
			{
				dgMain.Columns["TradePlatform"].CellTemplate = null;
				dgMain.Columns["TradePlatform"].CellTemplate = dgMain.Resources["CompetitionETPCellTemplate"] as DataTemplate;
			}
		}

		/// <summary>
		/// Runs after a saved layout is applied. Each template is set only when its column exists,
		/// because ApplyColumnsPremissionsScheme removes some columns and a saved layout may not
		/// contain others.
		/// </summary>
		protected override void LoadGridParamsAdditionalActions()
		{
			if (FiltersItems != null)
			{
				// Saved filter fields are re-added only for columns that exist in the current
				// grid.
				foreach (string columnName in from key in FiltersItems
					where dgMain.Columns[key] != null
					select key)
				{
					stackPanelDropTarget.AddFilterItem(dgMain.Columns[columnName]);
				}
			}
			// A link template needs the permission for the register it opens. For orders,
			// contracts, plan, complaints and agreements these are the same permission pairs that
			// ApplyColumnsPremissionsScheme uses to decide whether to remove the column.
			if (PermissionSet.LocalPermissions["WordDoc", "UseDocumentsDirectoryWPF"] && dgMain.Columns["CompetitionDocuments"] != null)
			{
				dgMain.Columns["CompetitionDocuments"].CellTemplate = dgMain.Resources["CompetitionDocumentsCellTemplate"] as DataTemplate;
			}
			if (PermissionSet.LocalPermissions["Order", "UseOrdersDirectoryWPF"] && dgMain.Columns["CompetitionOrders"] != null)
			{
				dgMain.Columns["CompetitionOrders"].CellTemplate = dgMain.Resources["CompetitionOrdersCellTemplate"] as DataTemplate;
			}
			if (PermissionSet.LocalPermissions["Contracts", "UseContractsFormation"] || PermissionSet.LocalPermissions["Contracts", "UseContractsRegisterWPF"])
			{
				if (dgMain.Columns["contractsNumbers"] != null)
				{
					dgMain.Columns["contractsNumbers"].CellTemplate = dgMain.Resources["CompetitionContractCellTemplate"] as DataTemplate;
				}
			}
			if ((PermissionSet.LocalPermissions["Planning", "UsePlanningDirectory"] || PermissionSet.LocalPermissions["Planning", "UsePlan"]) 
                && dgMain.Columns["CompetitionPlan"] != null)
			{
				dgMain.Columns["CompetitionPlan"].CellTemplate = dgMain.Resources["CompetitionPlanCellTemplate"] as DataTemplate;
			}
			if (PermissionSet.LocalPermissions["Complains", "UseComplainsDirectory"]
                && dgMain.Columns["CompetitionComplains"] != null)
			{
				dgMain.Columns["CompetitionComplains"].CellTemplate = dgMain.Resources["CompetitionComplainsCellTemplate"] as DataTemplate;
			}

			// The portal link on the registry number depends on a system parameter, not on a user
			// permission.
			if (Velvotra.Common.Parameters.Is.ShowOOSLinkOnNumber && dgMain.Columns["ReestrNumberOS"] != null)
			{
				dgMain.Columns["ReestrNumberOS"].CellTemplate = dgMain.Resources["ReestrNumberOSCellTemplate"] as DataTemplate;
			}
			if (dgMain.Columns["ReestrNumberETP"] != null)
			{
				dgMain.Columns["ReestrNumberETP"].CellTemplate = dgMain.Resources["ReestrNumberETPCellTemplate"] as DataTemplate;
			}
			if (dgMain.Columns["TradePlatform"] != null)
			{
				dgMain.Columns["TradePlatform"].CellTemplate = dgMain.Resources["CompetitionETPCellTemplate"] as DataTemplate;
			}
			if (PermissionSet.LocalPermissions["Dogovor", "UseDogovorQualifiers"]
                && dgMain.Columns["CompetitionDogovor"] != null)
			{
				dgMain.Columns["CompetitionDogovor"].CellTemplate = dgMain.Resources["CompetitionDogovorCellTemplate"] as DataTemplate;
			}
			// ComplainLink and DateItog get their templates whenever the columns exist. DateItog
			// uses the resource keyed "Competition".
			if (dgMain.Columns["ComplainLink"] != null)
			{
				dgMain.Columns["ComplainLink"].CellTemplate = dgMain.Resources["CompetitionComplainsLinkCellTemplate"] as DataTemplate;
			}
			if (dgMain.Columns["DateItog"] != null)
			{
				dgMain.Columns["DateItog"].CellTemplate = dgMain.Resources["Competition"] as DataTemplate;
			}
		}

		protected override void ApplyAutoFilterTemplates()
		{
			// Filter templates and tags are applied only when column metadata has been loaded. Row
			// selection mode is set in every case.
			if (ColumnsDataDB != null && ColumnsDataDB.Length != 0)
			{
				base.ApplyAutoFilterTemplates();
				// Each Tag is set after the base call, so the filter control types assigned here
				// are the ones that stay on these columns.
				if (dgMain.Columns["Customers"] != null)
				{
					dgMain.Columns["Customers"].Tag = FilterControlType.CheckBoxList;
				}
				if (dgMain.Columns["Group_Name"] != null)
				{
					dgMain.Columns["Group_Name"].Tag = FilterControlType.CheckBoxList;
				}
				if (dgMain.Columns["CodeOKPD"] != null)
				{
					dgMain.Columns["CodeOKPD"].Tag = FilterControlType.CheckBoxList;
				}
				if (dgMain.Columns["WinnerName"] != null)
				{
					dgMain.Columns["WinnerName"].Tag = FilterControlType.CheckBoxList;
				}
				if (dgMain.Columns["CompCode"] != null)
				{
					dgMain.Columns["CompCode"].Tag = FilterControlType.MultiText;
				}
				if (dgMain.Columns["ReestrNumberOS"] != null)
				{
					dgMain.Columns["ReestrNumberOS"].Tag = FilterControlType.MultiText;
				}
				if (dgMain.Columns["ReestrNumberETP"] != null)
				{
					dgMain.Columns["ReestrNumberETP"].Tag = FilterControlType.MultiText;
				}
				if (dgMain.Columns["NationalProject"] != null)
				{
					dgMain.Columns["NationalProject"].Tag = FilterControlType.CheckBoxList;
				}
				if (dgMain.Columns["CompetitionOrders"] != null)
				{
					dgMain.Columns["CompetitionOrders"].Tag = FilterControlType.MultiText;
				}
				if (dgMain.Columns["QualifierNationalProjects"] != null)
				{
					dgMain.Columns["QualifierNationalProjects"].Tag = FilterControlType.CheckBoxList;
				}
				// Only when this system identity check is true do the four columns get the special
				// cell style.
				if (SystemUUID.IsValdarixRepublic)
				{
					SetColumnsStyleForRalnotra();
				}
			}
			dgMain.SelectionMode = MultiSelectMode.Row;
		}

		/// <summary>
		/// Gives Customers, NationalProject, FullName and CompetitionSum the
		/// NationalProjectColumnStyle from this control's resources. Columns that are missing are
		/// skipped.
		/// </summary>
		private void SetColumnsStyleForRalnotra()
		{
			if (dgMain.Columns["Customers"] != null)
			{
				dgMain.Columns["Customers"].CellStyle = base.Resources["NationalProjectColumnStyle"] as Style;
			}
			if (dgMain.Columns["NationalProject"] != null)
			{
				dgMain.Columns["NationalProject"].CellStyle = base.Resources["NationalProjectColumnStyle"] as Style;
			}
			if (dgMain.Columns["FullName"] != null)
			{
				dgMain.Columns["FullName"].CellStyle = base.Resources["NationalProjectColumnStyle"] as Style;
			}
			if (dgMain.Columns["CompetitionSum"] != null)
			{
				dgMain.Columns["CompetitionSum"].CellStyle = base.Resources["NationalProjectColumnStyle"] as Style;
			}
		}

		protected override void ApplyColumnsPremissionsScheme()
		{
			// Without the Add right, the preparation buttons (documents, parameters, calendar,
			// guarantees, requirements, preview) are hidden. Later blocks may show some of them
			// again or hide them for good.
			if (!PermissionSet.LocalPermissions["Competition", "Add"])
			{
				btnRequiredDocuments.SetVisible(false);
				btnOrderParams.SetVisible(false);
				btnOrderCalendar.SetVisible(false);
				miOrderCalendar.SetVisible(false);
				btnGarantsForLots.SetVisible(false);
				btnRequirements.SetVisible(false);
				btnPreview.SetVisible(false);
			}
			if (!PermissionSet.LocalPermissions["System", "OosIntegrationInterface"])
			{
				btnOosPrintForm.SetVisible(false);
			}
			// Delete visibility follows the Delete right both ways here. The
			// AllowWorkWithCompetition block below can still hide it.
			btnDeleteComp.SetVisible(PermissionSet.LocalPermissions["Competition", "Delete"]);
			if (!PermissionSet.LocalPermissions["Competition", "Hold"])
			{
				btnLots.SetVisible(false);
				btnCommissionWPF.SetVisible(false);
				btnItogo.SetVisible(false);
			}
			if (!PermissionSet.LocalPermissions["Competition", "UseDevExExplanationRequests"])
			{
				btnRequests.SetVisible(false);
			}
			// The users-queries button stays visible if either ViewUsersQueries or Hold is
			// granted. It is hidden only when both are missing.
			if (!PermissionSet.LocalPermissions["Competition", "ViewUsersQueries"] && !PermissionSet.LocalPermissions["Competition", "Hold"])
			{
				btnUsersQueries.SetVisible(false);
			}
			if (!PermissionSet.LocalPermissions["Competition", "Add"] && !PermissionSet.LocalPermissions["Competition", "Hold"])
			{
				btnDocumentation.SetVisible(false);
				miDocumentation.SetVisible(false);
			}
			// Runs after the Add check above, so EditAttribInCompList can show the button again,
			// but only together with Add.
			if (PermissionSet.LocalPermissions["Competition", "EditAttribInCompList"] && PermissionSet.LocalPermissions["Competition", "Add"])
			{
				btnRequirements.SetVisible(true);
			}
			// These lines set visibility both ways from a single permission or parameter, so they
			// overwrite any earlier state of the same buttons.
			btnAddComissionSession.SetVisible(PermissionSet.LocalPermissions["Session", "Add"]);
			btnContractComp.SetVisible(PermissionSet.LocalPermissions["Competition", "ViewContractCompetition"]);
			btnCreateCompetition.SetVisible(PermissionSet.LocalPermissions["Competition", "CreateCompetition"]);
			btnLetters.SetVisible(Velvotra.Common.Parameters.Instance["ViewRecipientsOfLetters"]);
			btnContracts.SetVisible(PermissionSet.LocalPermissions["ContractProject", "UseContractProjectsDirectory"]);
			btnCreateContract.SetVisible(PermissionSet.LocalPermissions["Contracts", "CreateContractFromCompetition"]);
			btnCreateDogovor.SetVisible(PermissionSet.LocalPermissions["Dogovor", "CreateDogovorFromCompetition"]);
			btnImport1c.SetVisible(PermissionSet.LocalPermissions["Integration", "ImportCompetitionFrom1c"]);
			btnExport1c.SetVisible(PermissionSet.LocalPermissions["Integration", "ExportCompetitionTo1c"]);
			// With no AllowWorkWithCompetition permission, this overrides every visibility setting
			// made above.
			if (!PermissionSet.LocalPermissions["Competition", "AllowWorkWithCompetition"])
			{
				btnDeleteComp.SetVisible(false);
				btnSign.SetVisible(false);
				btnCertificate.SetVisible(false);
				btnChangeStatus.SetVisible(false);
				btnOpenAuction.SetVisible(false);
				btnCheckCompetition.SetVisible(false);
				btnOrderHistory.SetVisible(false);
				miChangeStatus.SetVisible(false);
				miOwner.SetVisible(false);
				miOrderHistory.SetVisible(false);
				btnRequiredDocuments.SetVisible(false);
				btnOrderParams.SetVisible(false);
				btnOrderCalendar.SetVisible(false);
				miOrderCalendar.SetVisible(false);
				btnGarantsForLots.SetVisible(false);
				btnRequirements.SetVisible(false);
				btnPreview.SetVisible(false);
				btnLots.SetVisible(false);
				btnCommissionWPF.SetVisible(false);
				btnUsersQueries.SetVisible(false);
				btnItogo.SetVisible(false);
				btnDocumentation.SetVisible(false);
				miDocumentation.SetVisible(false);
				btnContractComp.SetVisible(false);
				btnLetters.SetVisible(false);
				btnCreateCompetition.SetVisible(false);
				btnCreateContract.SetVisible(false);
				btnCreateDogovor.SetVisible(false);
				btnContracts.SetVisible(false);
				btnExport1c.SetVisible(false);
				btnImport1c.SetVisible(false);
			}
			// The category row style, which colours rows by tender category, is applied only with
			// this permission. Otherwise the view keeps its default row style.
			if (PermissionSet.LocalPermissions["Competition", "AllowViewCompetitionCategory"])
			{
				dgCompetitionView.RowStyle = base.Resources["RowStyleCompetitionCategory"] as Style;
			}
			// Columns the user has no permission for are removed from the grid, not hidden, so
			// later code must still check whether a column exists.
			if (!PermissionSet.LocalPermissions["Order", "UseOrdersDirectoryWPF"] && dgMain.Columns["CompetitionOrders"] != null)
			{
				dgMain.Columns.Remove(dgMain.Columns["CompetitionOrders"]);
			}
			if (!PermissionSet.LocalPermissions["Contracts", "UseContractsFormation"] && !PermissionSet.LocalPermissions["Contracts", "UseContractsRegisterWPF"] && dgMain.Columns["contractsNumbers"] != null)
			{
				dgMain.Columns.Remove(dgMain.Columns["contractsNumbers"]);
			}
			if (!PermissionSet.LocalPermissions["Planning", "UsePlanningDirectory"] && !PermissionSet.LocalPermissions["Planning", "UsePlan"] && dgMain.Columns["CompetitionPlan"] != null)
			{
				dgMain.Columns.Remove(dgMain.Columns["CompetitionPlan"]);
			}
			if (!PermissionSet.LocalPermissions["Complains", "UseComplainsDirectory"] && dgMain.Columns["CompetitionComplains"] != null)
			{
				dgMain.Columns.Remove(dgMain.Columns["CompetitionComplains"]);
			}
			if (!PermissionSet.LocalPermissions["Dogovor", "UseDogovorQualifiers"] && dgMain.Columns["CompetitionDogovor"] != null)
			{
				dgMain.Columns.Remove(dgMain.Columns["CompetitionDogovor"]);
			}
		}

		/// <summary>
		/// Fills the filter from the focused cell. For text columns that show names, the underlying
		/// id column is read instead. Example: a click in Customers puts the row's CustomersID into
		/// ComboBoxValues. WinnerName is the one case that fills TextValue. Columns not listed
		/// leave filterData unchanged.
		/// </summary>
		protected override void SetFilterItemDataFromCellValue(FilterData filterData)
		{
			string fieldName;
			switch (fieldName = dgMain.CurrentColumn.FieldName)
			{
			case "Customers":
				filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("CustomersID").ToString();
				break;
			case "CodeOKPD":
				filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("NodeOKPD").ToString();
				break;
			case "User_Name":
				filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("User_Id").ToString();
				break;
			case "Competition_Type_Text":
				filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("Type").ToString();
				break;
			case "Comp_Status_Text":
				filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("Comp_Status").ToString();
				break;
			case "Errors":
				filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("ImageName").ToString();
				break;
			case "WinnerName":
				filterData.TextValue = dgMain.GetFocusedRowCellValue("WinnerName").ToString();
				break;
			case "NationalProject":
				filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("NationalProjectID").ToString();
				break;
			case "ETP":
				filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("TradePlatforms_Id").ToString();
				break;
			case "IsCentralizedPurchase":
				// The centralized-purchase flag is turned into the "1"/"0" values the filter
				// expects.
				filterData.ComboBoxValues = (Convert.ToBoolean(dgMain.GetFocusedRowCellValue("IsCentralizedPurchase")) ? "1" : "0");
				break;
			case "QualifierCodes":
			{
				// Spaces are removed so the codes match the comma-separated filter values.
				string comboBoxValues = dgMain.GetFocusedRowCellValue("QualifierCodes").ToString().Replace(" ", "");
				filterData.ComboBoxValues = comboBoxValues;
				break;
			}
			}
		}

		/// <summary>
		/// The Users table is rebuilt before the base handler runs, so by the time the base handler
		/// executes, the table already reflects the new additional data.
		/// </summary>
		protected override void AdditionalData_DataChanged(object sender, EventArgs e)
		{
			PrepareAndGetUsersList();
			base.AdditionalData_DataChanged(sender, e);
		}

		/// <summary>
		/// Does nothing without a current row. Otherwise it raises the documents event with a
		/// FilterData whose field is "CompId" and whose text is the row's Comp_Id.
		/// </summary>
		private void CompetitionDocumentsCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (dgMain.CurrentItem is DataRowView dataRowView)
			{
				FilterData filterData = new FilterData
				{
					TextValue = dataRowView["Comp_Id"].ToString(),
					FieldName = "CompId"
				};
				OnCompetitionDocumentsCellClick(this, new CellClickEventArgs
				{
					Source = this,
					FilterData = filterData
				});
			}
		}

		/// <summary>
		/// Same pattern as the documents cell, but raises the orders event.
		/// </summary>
		private void CompetitionOrdersCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (dgMain.CurrentItem is DataRowView dataRowView)
			{
				FilterData filterData = new FilterData
				{
					TextValue = dataRowView["Comp_Id"].ToString(),
					FieldName = "CompId"
				};
				OnCompetitionOrderCellClick(this, new CellClickEventArgs
				{
					Source = this,
					FilterData = filterData
				});
			}
		}

		/// <summary>
		/// Same pattern, raising the contracts event with the tender's Comp_Id as "CompId".
		/// </summary>
		private void CompetitionContractCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (dgMain.CurrentItem is DataRowView dataRowView)
			{
				FilterData filterData = new FilterData
				{
					TextValue = dataRowView["Comp_Id"].ToString(),
					FieldName = "CompId"
				};
				OnCompetitionContractCellClick(this, new CellClickEventArgs
				{
					Source = this,
					FilterData = filterData
				});
			}
		}

		/// <summary>
		/// Same pattern, raising the plan event.
		/// </summary>
		private void CompetitionPlanCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (dgMain.CurrentItem is DataRowView dataRowView)
			{
				FilterData filterData = new FilterData
				{
					TextValue = dataRowView["Comp_Id"].ToString(),
					FieldName = "CompId"
				};
				OnCompetitionPlanCellClick(this, new CellClickEventArgs
				{
					Source = this,
					FilterData = filterData
				});
			}
		}

		/// <summary>
		/// Same pattern, raising the agreement event through OnCompetitionDogovorCellClick with the
		/// Comp_Id filter. This differs from DogovorCell_MouseLeftButtonUp, which sends the
		/// CompCode.
		/// </summary>
		private void CompetitionDogovorCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (dgMain.CurrentItem is DataRowView dataRowView)
			{
				FilterData filterData = new FilterData
				{
					TextValue = dataRowView["Comp_Id"].ToString(),
					FieldName = "CompId"
				};
				OnCompetitionDogovorCellClick(this, new CellClickEventArgs
				{
					Source = this,
					FilterData = filterData
				});
			}
		}

		/// <summary>
		/// Same pattern, raising the complaints event.
		/// </summary>
		private void CompetitionComplainsCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (dgMain.CurrentItem is DataRowView dataRowView)
			{
				FilterData filterData = new FilterData
				{
					TextValue = dataRowView["Comp_Id"].ToString(),
					FieldName = "CompId"
				};
				OnCompetitionComplainsCellClick(this, new CellClickEventArgs
				{
					Source = this,
					FilterData = filterData
				});
			}
		}

		private void CompetitionETPCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// A disabled label marks a cell with no link, so the click is ignored.
			if (!((sender as Label)?.IsEnabled ?? false) || !(dgMain.CurrentItem is DataRowView dataRowView))
			{
				return;
			}
			string etpUrl = dataRowView["EtpUrl"] as string;
			if (!string.IsNullOrWhiteSpace(etpUrl))
			{
				// UseShellExecute lets the operating system open the URL with its default handler,
				// instead of treating the text as an executable path.
				Process.Start(new ProcessStartInfo
				{
					FileName = etpUrl,
					UseShellExecute = true
				});
			}
		}


		/// <summary>
		/// Works together with ReestrNumberOSCell_Loaded. That handler disables labels with neither
		/// a URL nor a number, and this handler ignores clicks on disabled labels.
		/// </summary>
		private void ReestrNumberOSCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (!((sender as Label)?.IsEnabled ?? false)  || !(dgMain.CurrentItem is DataRowView dataRowView))
			{
				return;
			}
			string reestrNumberOs = dataRowView["ReestrNumberOS"] as string;
			string url = dataRowView["UrlOS"] as string;
			// A link is opened only if there is a portal URL or a registry number. Without either,
			// the click does nothing.
			if ((string.IsNullOrWhiteSpace(url) 
			     || !url.ToLower().Contains("zakupki.gov.ru")) 
			    && string.IsNullOrWhiteSpace(reestrNumberOs))
			{
				return;
			}
			if (!string.IsNullOrWhiteSpace(url) 
			    && !url.StartsWith("http://")
			    && !url.StartsWith("https://"))
			{
				url = "http://" + url;
			}
			// A URL that does not look like a portal page with a query parameter is replaced by
			// the default link plus the registry number. If there is no number, the URL is opened
			// as it is.
			if (string.IsNullOrWhiteSpace(url) || 
			    !Regex.IsMatch(url.ToLower(), @"[a-z0-9_\\\/:\.]+zakupki\.gov\.ru[a-z0-9_\-\\\/:\.]+\?[a-z_\-0-9]+=[a-z_0-9\-]+"))
			{
				if (!string.IsNullOrWhiteSpace(reestrNumberOs))
				{
					// Example: with an empty UrlOS and a registry number "0123", the opened link
					// is the configured default link followed by "0123". A URL that already
					// matches the pattern is opened as it is.
					url = Velvotra.Common.Parameters.Is.DefaultOOSLinkForCompetition + reestrNumberOs;
				}
			}
			Process.Start(new ProcessStartInfo
			{
				FileName = url,
				UseShellExecute = true
			});
		}

		private void ReestrNumberOSCell_Loaded(object sender, RoutedEventArgs e)
		{
			Label label = sender as Label;
			EditGridCellData editGridCellData = label?.DataContext as EditGridCellData;
			// The row comes from the cell's data context, not from the grid's current item,
			// because Loaded fires for each visible cell, whatever row is focused.
			if (!(editGridCellData?.RowData.Row is DataRowView dataRowView))
			{
				return;
			}
			string reestrNumberOS = dataRowView["ReestrNumberOS"] as string;
			// UrlOS may be absent from the loaded table, so its presence is checked before the
			// column is read.
			string urlOS = (dataRowView.Row.Table.Columns.Contains("UrlOS") 
				                    ? dataRowView["UrlOS"] as string 
				                    : string.Empty);
			// A portal URL leaves the label with its template styling. Otherwise a registry number
			// alone gives a dark-blue link, and with neither the label is disabled so clicks are
			// ignored.
			if (!string.IsNullOrWhiteSpace(urlOS)
			    && Regex.IsMatch(urlOS.ToLower(), @"[a-z0-9\\\/:\.]+zakupki\.gov\.ru.+"))
			{
				return;
			}
			if (!string.IsNullOrWhiteSpace(reestrNumberOS))
			{
				label.Foreground = Brushes.DarkBlue;
				return;
			}
			// These settings make the cell look like plain text. Clearing the cursor drops the
			// template's hand cursor.
			label.IsEnabled = false;
			label.FontStyle = FontStyles.Normal;
			label.FontWeight = FontWeights.Normal;
			label.Foreground = Brushes.Black;
			label.Cursor = null;
		}

		/// <summary>
		/// Opens EtpUrl through the shell, like the ETP platform cell. Clicks on labels disabled by
		/// ReestrNumberETPCell_Loaded are ignored.
		/// </summary>
		private void ReestrNumberETPCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (!((sender as Label)?.IsEnabled ?? false) || !(dgMain.CurrentItem is DataRowView dataRowView))
			{
				return;
			}
			string fileName = dataRowView["EtpUrl"] as string;
			if (!string.IsNullOrWhiteSpace(fileName))
			{
				Process.Start(new ProcessStartInfo
				{
					FileName = fileName,
					UseShellExecute = true
				});
			}
		}

		/// <summary>
		/// Disables the label and gives it plain text styling when the row has no EtpUrl, so the
		/// click handler ignores it.
		/// </summary>
		private void ReestrNumberETPCell_Loaded(object sender, RoutedEventArgs e)
		{
			Label label = sender as Label;
			EditGridCellData editGridCellData = label?.DataContext as EditGridCellData;
			DataRowView dataRowView = editGridCellData?.RowData.Row as DataRowView;
			if (dataRowView != null)
			{
				// The EtpUrl column may be missing from the data. In that case the cell is treated
				// as having no link.
				string etpUrl = (dataRowView.Row.Table.Columns.Contains("EtpUrl") ? (dataRowView["EtpUrl"] as string) : string.Empty);
				if (!string.IsNullOrWhiteSpace(etpUrl))
				{
					return;
				}
				label.IsEnabled = false;
				label.FontStyle = FontStyles.Normal;
				label.FontWeight = FontWeights.Normal;
				label.Foreground = Brushes.Black;
				label.Cursor = null;
			}
		}

		/// <summary>
		/// Recomputes the three context buttons for the current row. With no current row all three
		/// are disabled. Each also needs IsSingleRowSelected, so selecting several rows disables
		/// them even on a suitable tender.
		/// </summary>
		private void dgMainView_CurrentItemChanged(object sender, CurrentItemChangedEventArgs currentItemChangedEventArgs)
		{
			if (dgMain.CurrentItem is DataRowView dataRowView)
			{
				// The Type column is converted to an int so it can be compared with
				// CompetitionType values.
				int competitionType = Convert.ToInt32(dataRowView.Row["Type"]);
				// Example: a current row of type Competition with one row selected enables the
				// open-auction button. The same row with two rows selected disables it.
				btnOpenAuction.IsEnabled = (competitionType == Convert.ToInt32(CompetitionType.SimpleCalendar) || competitionType == Convert.ToInt32(CompetitionType.Competition)) && base.IsSingleRowSelected;
				btnCommissionWPF.IsEnabled = competitionType != Convert.ToInt32(CompetitionType.AfterPlan) && base.IsSingleRowSelected;
				string[] contractStatuses = "PUBLIC,CLOSED,CLOSEDNOTRADE".Split(',');
				// Contract projects are enabled only for electronic auctions that are published or
				// closed, and only when a single row is selected.
				btnContracts.IsEnabled = (competitionType == Convert.ToInt32(CompetitionType.ElectronicAuction)) && contractStatuses.Contains(dataRowView.Row["Comp_Status"].ToString()) && base.IsSingleRowSelected;
			}
			else
			{
				btnOpenAuction.IsEnabled = false;
				btnCommissionWPF.IsEnabled = false;
				btnContracts.IsEnabled = false;
			}
		}

		/// <summary>
		/// The event arguments are not used by the callee, so passing null is enough to run the
		/// recalculation.
		/// </summary>
		private void DgCompetition_OnSelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
		{
			// A change of selection can change IsSingleRowSelected, so the button states are
			// recalculated.
			dgMainView_CurrentItemChanged(sender, null);
		}

		private bool IsCompetitionOwner()
		{
			// User ids are compared without regard to case. With no current row, null never equals
			// the user id, so the result is false.
			return (dgMain.CurrentItem as DataRowView)?.Row["User_Id"].ToString().ToLower() == GlobalOperatorInfo.UserInfo.UserId.ToLower();
		}

		/// <summary>
		/// Checks three ways to get the right, in order: ownership of the current row, then an
		/// organization match under EditFromMyOrganization, then the EditFromAllOrganizations
		/// right. With no current row the answer is false.
		/// </summary>
		public bool CanChangeCompetition()
		{
			DataRow row = (dgMain.CurrentItem as DataRowView)?.Row;
			if (row == null) return false;
			bool canChange = IsCompetitionOwner();
			if (!canChange && PermissionSet.LocalPermissions["Competition", "EditFromMyOrganization"])
			{
				int customerId = GlobalClientInfo.CustomerId;
				// Only the first id in the comma-separated CustomersID value is compared with the
				// operator's customer.
				int? firstCustomerId = ((row.Table.Columns.Contains("CustomersID")) ? (row["CustomersID"].ToString().Split(',').FirstOrDefault().TryParseToInt()) : null);
				// AuthorizedAgencyId is read only when the column exists and is not DBNull.
				// Otherwise it is null, which counts as self-placement below.
				int? agencyId = ((row.Table.Columns.Contains("AuthorizedAgencyId")) ? (!row.IsNull("AuthorizedAgencyId")?(int?)row["AuthorizedAgencyId"]:(int?)null) : null);
				// A customer match counts only when the tender has no authorized agency, or its
				// agency is the self-placement mark.
				bool isSelfPlacement = !agencyId.HasValue || (agencyId.HasValue && agencyId == AuthorizedAgencySpecialMarks.SelfPlacement);
				// An agency id equal to the operator's customer id also grants the edit right.
				if ((agencyId != null && customerId == agencyId) || ((firstCustomerId.HasValue && (customerId == firstCustomerId.Value)) && isSelfPlacement))
				{
					canChange = true;
				}
			}
			if (!canChange)
			{
				// The all-organizations permission is checked last, as a fallback when neither
				// ownership nor an organization match grants access.
				canChange = PermissionSet.LocalPermissions["Competition", "EditFromAllOrganizations"];
			}
			return canChange;
		}

		/// <summary>
		/// The calendar info is requested before the row check, so the server call happens even
		/// with no current row. The card is shown only if its RefreshData returns true, and the
		/// using declaration disposes the form when the method ends.
		/// </summary>
		private void btnOrderCard_Click(object sender, RoutedEventArgs e)
		{
			CompetitionDateInfo[] calendarInfo = ServerProxyCommon.Instance.GetCalendarInfo();
			DataRowView dataRowView = dgMain.CurrentItem as DataRowView;
			if (dataRowView == null) return;
			using CompetitionCardForm competitionCardForm = new CompetitionCardForm(Convert.ToInt32(dataRowView.Row["Comp_Id"]), calendarInfo);
			if (competitionCardForm.RefreshData())
			{
				competitionCardForm.ShowDialog();
			}

		}

		/// <summary>
		/// History is shown to the owner or to a holder of ViewHistory. A null journal from the
		/// server means no window opens, and no message is shown.
		/// </summary>
		private void btnOrderHistory_Click(object sender, RoutedEventArgs e)
		{
			if (dgMain.CurrentItem is DataRowView dataRow)
			{
				if (IsCompetitionOwner() || PermissionSet.LocalPermissions["Competition", "ViewHistory"])
				{
					WebJournalHistory webDocJournalRootData = ServerProxyCommon.Instance.GetWebDocJournalRootData("Competition", Convert.ToInt32(dataRow.Row["Comp_Id"]));
					if (webDocJournalRootData != null)
					{
						new Velvotra.Common.WPF.Customer.Wnd_History(webDocJournalRootData)
						{
							Title = "История торгов " + dgMain_CurrentItem_Row_CompIdOrCompCode,
							ShowData = true,
							OwnerAny = this
						}.ShowDialog();
					}
				}
				else
				{
					DXMessageBox.Show("Извините, недостаточно прав для просмотра истории торгов.", "Внимание!", MessageBoxButton.OK, MessageBoxImage.Hand);
				}
			}
		}

		private void btnOrderParams_Click(object sender, RoutedEventArgs e)
		{
			DataRowView dataRowView = dgMain.CurrentItem as DataRowView;
			if (dataRowView == null) return;
			// The type enum name is also the permission section checked for the Edit right.
			string typeName = Enum.GetName(typeof(CompetitionType), dataRowView.Row["Type"]);
			if (!IsCompetitionOwner() && !PermissionSet.LocalPermissions[typeName, "Edit"])
			{
				DXMessageBox.Show("Недостаточно прав!");
				return;
			}
			// Null when no agency is selected. That null is passed to both edit windows.
			int? agencyId = GlobalOperatorInfo.SelectedAuthorizedAgency?.Id;
			if (new Velvotra.Common.WPF.Competition.Wnd_CompetitionParametersEdit(Convert.ToInt32(dataRowView.Row["Comp_Id"]), agencyId)
			    {
				    OwnerAny = this
			    }.ShowDialog() == true)
			{
				// When the first edit window is confirmed, it opens a second time for the same
				// tender.
				new Velvotra.Common.WPF.Competition.Wnd_CompetitionParametersEdit(Convert.ToInt32(dataRowView.Row["Comp_Id"]), agencyId)
				{
					OwnerAny = this
				}.ShowDialog();
			}
		}

		private void btnOrderCalendar_Click(object sender, RoutedEventArgs e)
		{
			DataRowView dataRowView = dgMain.CurrentItem as DataRowView;
			if (dataRowView != null)
			{
				string typeName = Enum.GetName(typeof(CompetitionType), dataRowView.Row["Type"]);
				if (IsCompetitionOwner() || PermissionSet.LocalPermissions[typeName, "Edit"])
				{
					int competitionId = Convert.ToInt32(dataRowView.Row["Comp_Id"]);
					// Each permission ORs in its own bit (8, 16, 4, 32, 2) when granted and 1 when
					// not, so a user with none of them gets exactly 1. Example: SetVisibleWWW plus
					// a type from GetSomeCompetitionTypes gives 8 | 2 | 1 = 11.
					AccessToMethod accessRights = (AccessToMethod)(((PermissionSet.LocalPermissions["Competition", "SetVisibleWWW"]) ? 8 : 1) | ((PermissionSet.LocalPermissions["Competition", "AvoidVerify"]) ? 16 : 1) | ((PermissionSet.LocalPermissions["Calendar", "GetCalendarReport"]) ? 4 : 1) | ((PermissionSet.LocalPermissions["Calendar", "EditCalendarWithoutRestrictions"]) ? 32 : 1) | ((Constants.GetSomeCompetitionTypes().Contains((CompetitionType)dataRowView.Row["Type"])) ? 2 : 1));
					CalendarFactoryWnd.ShowCalendarCompetition(competitionId, accessRights);
				}
				else
				{
					DXMessageBox.Show("Извините, недостаточно прав для просмотра и редактирования календаря торгов.", "Внимание!", MessageBoxButton.OK, MessageBoxImage.Hand);
				}
			}
		}

		/// <summary>
		/// The is-check ensures a current DataRowView, so the Comp_Id property's Value is read only
		/// when a row exists. The title gets the code or id added.
		/// </summary>
		private void btnRequirements_Click(object sender, RoutedEventArgs e)
		{
			if (dgMain.CurrentItem is DataRowView)
			{
				Wnd_Uniform_Head wnd_Uniform_Head = new Wnd_Uniform_Head(Uniform_Head.TypeEnum.Competition, dgMain_CurrentItem_Row_Comp_Id.Value);
				wnd_Uniform_Head.Title = wnd_Uniform_Head.Title + " " + dgMain_CurrentItem_Row_CompIdOrCompCode;
				wnd_Uniform_Head.OwnerAny = this;
				wnd_Uniform_Head.ShowDialog();
			}
		}

		/// <summary>
		/// The document window gets the id, the name, the code (empty when DBNull), the type parsed
		/// from its text, and false as the last flag.
		/// </summary>
		private void btnDocumentation_Click(object sender, RoutedEventArgs e)
		{
			DataRowView drv = dgMain.CurrentItem as DataRowView;
			if (drv != null)
			{
				new Velvotra.Common.WPF.CompetitionDocuments.Wnd_CompetitionDocuments(
					Convert.ToInt32(drv.Row["Comp_Id"]),
					drv.Row["Comp_Name"].ToString(),
					drv.Row.IsNull("CompCode")
						? string.Empty
						: drv.Row["CompCode"].ToString(),
					int.Parse(drv.Row["Type"].ToString()),
					false)
				{
					OwnerAny = this
				}.ShowDialog();
			}
		}

		private void btnLots_Click(object sender, RoutedEventArgs e)
		{
			if (dgMain.CurrentItem is DataRowView dataRowView)
			{
				// Opens without an owner and without modality. Each click creates a new lots
				// window, unlike the explanation requests, which reuse one window per tender.
				new Wnd_LotsList(Convert.ToInt32(dataRowView.Row["Comp_Id"])).Show();
			}
		}

		public List<MyItems> StatusesList
		{
			get
			{
				List<MyItems> statusesList = _statusesList;
				// The status list is filled once, from the additional data, the first time it is
				// read while empty. Later reads return the cached list.
				if (!statusesList.Any() && (base.DataContext as ObjectDataProvider)?.Data is DataSet { Tables: var tables } tablesContainer && tables.Contains("Competition_Status"))
				{
					// The lookup needs the data context to be an ObjectDataProvider whose Data is
					// a DataSet with a Competition_Status table. If the table is missing, the list
					// stays empty and the next read tries again.
					foreach (DataRow row in tablesContainer.Tables["Competition_Status"].Rows)
					{
						statusesList.Add(new MyItems(row["Comp_Status_Text"].ToString(), row["Comp_Status"].ToString()));
					}
				}
				return statusesList;
			}
		}

		/// <summary>
		/// Flow: validate the selection, pick a new status, check each tender on the server, then
		/// run the closing or publication branch, ask for a comment if the status needs one, create
		/// integration rows, change the status on the server, report the results and refresh.
		/// </summary>
		private void btnChangeStatus_Click(object sender, RoutedEventArgs e)
		{
			// With nothing selected the method returns before the button is disabled, so no
			// re-enabling is needed on this path.
			if (dgMain.SelectedItems.Count <= 0)
			{
				return;
			}
			IList selectedRows = dgMain.SelectedItems;
			if (selectedRows.Count > 1)
			{
				// Adjacent pairs are compared, so all selected rows must have exactly the same
				// status string (ordinal comparison) before a bulk change.
				for (int j = 0; j < selectedRows.Count - 1; j++)
				{
					if (string.CompareOrdinal((selectedRows[j] as DataRowView).Row["Comp_Status"].ToString(), (selectedRows[j + 1] as DataRowView).Row["Comp_Status"].ToString()) != 0)
					{
						DXMessageBox.Show(string.Format("Невозможно сменить статусы у {0} торгов, так как они имеют разные статусы", selectedRows.Count),
							"Предупреждение", MessageBoxButton.OK, MessageBoxImage.Asterisk);
						return;
					}
				}

				if (DXMessageBox.Show(string.Format("Вы уверены что хотите изменить статус у {0} торгов одновременно?", selectedRows.Count),
					    "Предупреждение", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
				{
					return;
				}
			}
			// The button stays disabled while the dialogs run. Every early return below must
			// re-enable it.
			btnChangeStatus.IsEnabled = false;
			// The type and current status shown in the dialog come from the single SelectedItem.
			// This is valid for the whole selection only because the statuses were checked to be
			// equal above.
			var newStatus = ChangeCompeitionStatusDialog
				.ChangeStatus(null, ((CompetitionType)System.Convert.ToInt32((dgMain.SelectedItem as DataRowView).Row["Type"])).ToString(),
					(dgMain.SelectedItem as DataRowView).Row["Comp_Status"].ToString(), StatusesList, "Смена статуса торгов");
			// An empty or null result means the dialog was cancelled. Control then skips to the
			// final line that re-enables the button.
			if (!string.IsNullOrEmpty(newStatus))
			{
				// Each selected tender is checked on the server. Only those without errors are
				// kept, and only if the user confirms. An empty result means nothing changes.
				List<int> competitionIds = CompetitionIdToChangeStatus(selectedRows, newStatus);
				List<MyItems> OOSPublishedInformation = new List<MyItems>();
				string modificationInfo = null;
				int modificationNumber = 0;
				List<DateTime> researchDates = new List<DateTime>();
				bool OOSInformationUpdate = false;
				List<ErrorMessage> errorMessages = new List<ErrorMessage>();
				if (competitionIds.Count > 0)
				{
					if (newStatus == "CLOSED" || newStatus == "CLOSEDNOTRADE")
					{
						// Summing runs only when the parameter is on and the user answers Yes. It
						// happens before the finish-date prompt below.
						if (Velvotra.Common.Parameters.Instance["ItogOnCompetitionClose"] && 
						    DXMessageBox.Show("Подвести итоги?", "Закрытие торгов",
							    MessageBoxButton.YesNo, MessageBoxImage.Question) ==
						    MessageBoxResult.Yes)
						{
							ServerProxyCommon.Instance.ToCompetitionSum(competitionIds.ToArray());
						}
					}
					string statusChangeProcedure = "Процедура смены статуса торгов остановлена!";
					if (newStatus == "CLOSED" || newStatus == "CLOSEDNOTRADE")
					{
						if (competitionIds.Count > 1 
						    && DXMessageBox.Show("Для всех торгов ввести одну дату закрытия?",
							    "Внимание!", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.No)
						{
							btnChangeStatus.IsEnabled = true;
							DXMessageBox.Show(statusChangeProcedure, "Внимание!", MessageBoxButton.OK,
								MessageBoxImage.Hand);
							return;
						}
						// The finish-date form starts at the SelectedItem's PublicDate, or at the
						// current time when that is DBNull.
						using (RequestFinDate requestFinDate = new RequestFinDate(
							       !(dgMain.SelectedItem as DataRowView).Row.IsNull("PublicDate") 
								       ? Convert.ToDateTime((dgMain.SelectedItem as DataRowView).Row["PublicDate"]) 
								       : DateTime.Now) { StartPosition = System.Windows.Forms.FormStartPosition.CenterParent})
						{
							if (requestFinDate.ShowDialog() != System.Windows.Forms.DialogResult.OK)
							{
								btnChangeStatus.IsEnabled = true;
								return;
							}
							// In the closing branch researchDates ends up with exactly one date,
							// and the server call applies it to every id.
							researchDates.Add(requestFinDate.FinishDate);
						}
					}
					else if (newStatus == "READYTOOOS")
					{
						OOSPublishedInformation = ServerProxyCommon.Instance.AreTradePublished(competitionIds.ToArray());
						// This holds only when every selected tender reports as published. A mix
						// of published and unpublished tenders falls through to the branch below,
						// which stops the procedure.
						OOSInformationUpdate = OOSPublishedInformation.Count != 0 && OOSPublishedInformation.All((MyItems x) => x.BoolValue == true);
						// When no tender reports as published, neither this branch nor the next
						// one runs. The change then continues with no modification reason and no
						// info write-back.
						if (OOSInformationUpdate)
						{
							if (competitionIds.Count > 1 
							    && DXMessageBox.Show("Для всех торгов ввести одну причину внесения изменений в извещение?", "Внимание!",
								    MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.No)
							{
								btnChangeStatus.IsEnabled = true;
								DXMessageBox.Show(statusChangeProcedure, "Внимание!", MessageBoxButton.OK,
									MessageBoxImage.Hand);
								return;
							}
							// The server returns the stored modification numbers for the ids.
							// Their count decides the starting number below.
							int[] cci = ServerProxyCommon.Instance.ChangeCompetitionStatusGetInfo(competitionIds.ToArray());
							using (Velvotra.Common.Competition.ReasonsChangesCompForm reasonsChangesCompForm = new Velvotra.Common.Competition.ReasonsChangesCompForm { StartPosition = System.Windows.Forms.FormStartPosition.CenterParent })
							{
								// When several tenders are selected, the modification number
								// restarts at 1. With a single tender it is the stored number plus
								// one, so a stored 3 gives 4. An empty array from the server would
								// fail on cci[0].
								reasonsChangesCompForm.ModificationNumber = cci.Length > 1 ? 1 : cci[0] + 1;
								if (reasonsChangesCompForm.ShowDialog() != System.Windows.Forms.DialogResult.OK)
								{
									btnChangeStatus.IsEnabled = true;
									DXMessageBox.Show(statusChangeProcedure, "Внимание!", MessageBoxButton.OK,
										MessageBoxImage.Hand);
									return;
								}
								modificationInfo = reasonsChangesCompForm.ModificationInfo;
								modificationNumber = reasonsChangesCompForm.ModificationNumber;
								researchDates.Add(reasonsChangesCompForm.DecisionDate);
							}
						}
						else if (OOSPublishedInformation.Any((MyItems x) => x.BoolValue == true))
						{
							// If at most half of the tenders are unpublished, the message names
							// the unpublished ones. Otherwise it names the published ones.
							// Example: 5 selected with 2 unpublished gives 2 <= 5/2 = 2, so the 2
							// unpublished are listed.
							statusChangeProcedure =
								(OOSPublishedInformation.Count(x => x.BoolValue != true) <= OOSPublishedInformation.Count / 2 
									? "Торги " + string.Join(", ", OOSPublishedInformation.Where(x => x.BoolValue != true).Select(x=> x.Name).ToArray()) + " не опубликованы. " 
										: "Из выбранных торгов опубликованы только " + string.Join(", ", OOSPublishedInformation.Where(x => x.BoolValue == true).Select(x => x.Name).ToArray()) + ". ") + statusChangeProcedure;
							btnChangeStatus.IsEnabled = true;
							DXMessageBox.Show(statusChangeProcedure, "Внимание!", MessageBoxButton.OK, MessageBoxImage.Hand);
							return;
						}
					}
					// The status code is put inside a quoted DataTable filter, so single quotes
					// are doubled. The code then assumes the status row exists and reads array[0]
					// directly.
					DataRow[] array = ((base.DataContext as ObjectDataProvider).Data as DataSet).Tables["Competition_Status"].Select("Comp_Status = '" + newStatus.Replace("'", "''") + "'");
					// A status flagged NoteRequired needs a comment, unless a modification reason
					// was already collected for a portal update.
					if (!array[0].IsNull("NoteRequired") && (bool)array[0]["NoteRequired"] && string.IsNullOrEmpty(modificationInfo))
					{
						Velvotra.Common.WPF.CommonForms.Wnd_InputComment wnd_InputComment;
						if ((bool)(wnd_InputComment = new Velvotra.Common.WPF.CommonForms.Wnd_InputComment("Комментарий")).ShowDialog())
						{
							modificationInfo = wnd_InputComment.Comment;
						}
						else
						{
							DXMessageBox.Show("Не заполнена причина изменения статуса!", "Внимание!", MessageBoxButton.OK, MessageBoxImage.Hand);
							btnChangeStatus.IsEnabled = true;
							return;
						}
					}

					if (newStatus == "READYTOOOS")
					{
						CreateNewOosIntegrationRows(selectedRows);
					}
					// statusChangeProcedure now holds the server's reply instead of the stop
					// message. A non-empty reply is treated as an error text.
					statusChangeProcedure = ServerProxyCommon.Instance.ChangeCompetitionStatus(newStatus, competitionIds.ToArray(), researchDates?.ToArray(), modificationInfo);
					if (OOSInformationUpdate)
					{
						// Only one date is written for all tenders. researchDates holds at most
						// the single decision date from the reasons form.
						ServerProxyCommon.Instance.ChangeCompetitionStatusWriteInfo(competitionIds.ToArray(), researchDates.First(), modificationNumber);
					}
					if (!string.IsNullOrEmpty(statusChangeProcedure))
					{
						errorMessages.Add(new ErrorMessage(statusChangeProcedure, MessageType.Error));
					}
					// Errors are counted per distinct ObjectName, so several errors on one tender
					// count as one.
					int count = errorMessages.Where((ErrorMessage x) => x.Type == MessageType.Error).GroupBy((ErrorMessage x) => x.ObjectName).Count();
					// The first count is the number of ids sent to the server, and the second is
					// the number of distinct tenders with errors.
					string objectName = string.Format("Количество торгов, сменивших статус: {0}; Количество торгов с ошибкой: {1};", competitionIds.Count, count);
					errorMessages.Add(new ErrorMessage(objectName, MessageType.Information));
					GeneralMethods.ShowCheckResults(errorMessages);
					// The grid reloads only when at least one tender passed the checks and was
					// sent for the change.
					RefreshData();
				}
			}
			// Reached on every path without an early return, including a cancelled status dialog
			// and an empty id list.
			btnChangeStatus.IsEnabled = true;
		}

        /// <summary>
        /// Builds one integration record per row it receives, using the configured transport user
        /// id. Each record is marked as added with a new id before one batch call to the server.
        /// Any exception is shown as a message and not rethrown, so the status change that follows
        /// still runs.
        /// </summary>
        private void CreateNewOosIntegrationRows(IList selectedRows)
        {
            try
            {
                List<OosIntegrationInterface> oosMessages = new List<OosIntegrationInterface>();
                // The caller passes the full selection, not the id list filtered by the server
                // check.
                foreach (DataRowView selectedRow in selectedRows)
                {
                    int compId = Convert.ToInt32(selectedRow.Row["Comp_Id"]);
                    int compType = Convert.ToInt32((dgMain.SelectedItem as DataRowView).Row["Type"]);
                    OosIntegrationInterface oosMessage = new OosIntegrationInterface()
                    {
                        Comp_Id = compId,
                        User_Id = OperatorConfig.Instance.Common.Transport.UserId,
                    };
                    oosMessages.Add(oosMessage);
                }

                oosMessages.ForEach(x => x.SetAddedStateAndGenerateId());
                ServerProxyCommon.Instance.SetOosIntegrationInterface(oosMessages.ToArray());
            }
            catch (Exception e)
            {
                DXMessageBox.Show("Заполнение требований ЕИС " + e.Message);
            }
        }

		/// <summary>
		/// Runs one server check per selected row and labels every message with the row's CompCode,
		/// so results group by tender. A row passes when none of its messages has the Error type.
		/// </summary>
		private List<int> CompetitionIdToChangeStatus(IList selectedRows, string newStatus)
		{
			List<int> passedIds = new List<int>();
			List<ErrorMessage> checkResults = new List<ErrorMessage>();
			foreach (DataRowView selectedRow in selectedRows)
			{
				int competitionId = Convert.ToInt32(selectedRow.Row["Comp_Id"]);
				string compCode = selectedRow.Row["CompCode"].ToString();
				List<ErrorMessage> errors = ServerProxyCommon.Instance.CheckCompetition(competitionId, newStatus, forStautusChange: true);
				// A null result from the server check becomes a blocking error, so the tender is
				// left out rather than treated as passing.
				if (errors == null)
				{
					errors = new List<ErrorMessage>();
					errors.Add(new ErrorMessage("Произошла ошибка во время проверки. Обратитесь в техническую поддержку.", MessageType.Error));
				}
				errors.ForEach(delegate(ErrorMessage x)
				{
					x.ObjectName = compCode;
				});
				checkResults.AddRange(errors);
				if (errors.All((ErrorMessage x) => x.Type != MessageType.Error))
				{
					passedIds.Add(competitionId);
				}
			}
			// The continue prompt is offered only when at least one tender passed. The
			// partial-change wording is used only when some, but not all, tenders passed.
			if (GeneralMethods.ShowCheckResultsAndAsk(this, checkResults, "Смена статуса невозможна, так как имеются ошибки.", (passedIds.Count > 0 && passedIds.Count != selectedRows.Count) ? $"Часть торгов содержит ошибки, смена статуса доступна только для торгов, не содержащих ошибок. Статус будет изменён для {passedIds.Count} из {selectedRows.Count}. Продолжить?" : "Некоторые данные внесены некорректно, продолжить?", string.Empty, passedIds.Count > 0))
			{
				return passedIds;
			}
			return new List<int>();
		}

		private void btnGarantsForLots_Click(object sender, RoutedEventArgs e)
		{
			// The parameter selects the WPF or the WinForms guarantee window. The F2 hot key
			// always opens the WPF one, whatever the parameter says.
			if (Velvotra.Common.Parameters.Instance["UseNewGuaranteeWindow"])
			{
				ShowProvisionWPFWindow();
			}
			else
			{
				ShowProvisionWinformWindow();
			}
		}

		/// <summary>
		/// Needs a current row, the Provision View right and at least one lot, checked in that
		/// order. The window is not modal, so several can be open at once.
		/// </summary>
		private void ShowProvisionWPFWindow()
		{
			DataRowView dataRowView = dgMain.CurrentItem as DataRowView;
			if (dataRowView == null)
			{
				return;
			}
			if (PermissionSet.LocalPermissions["Provision", "View"])
			{
				if (Convert.ToInt32(dataRowView.Row["LotsCount"]) > 0)
				{
					switch (Convert.ToInt32(dataRowView.Row["Type"]))
					{
					// The types 0 and 4 are refused with a message about quotation requests.
					case 0:
					case 4:
						DXMessageBox.Show(this, "Нельзя вносить обеспечение по торгам для запроса котировок!");
						return;
					}
					var compProvisionWnd = new Velvotra.Common.WPF.Provision.Wnd_Provision(
						Convert.ToInt32(dataRowView.Row["Comp_Id"]));
					compProvisionWnd.Title = "Обеспечение по лотам " + dgMain_CurrentItem_Row_CompIdOrCompCode;
					compProvisionWnd.Left = 5;
					compProvisionWnd.Top = 45;
					compProvisionWnd.WindowStartupLocation = WindowStartupLocation.CenterScreen;
					compProvisionWnd.Show();
				}
				else
				{
					DXMessageBox.Show("У торгов должен быть хотя бы один лот!");
				}
			}
			else
			{
				DXMessageBox.Show(this, "Недостаточно прав!");
			}
		}

		/// <summary>
		/// Same checks as the WPF variant. This one is modal, passes HasNumericAmount (false when
		/// DBNull) and disposes the form when the method ends.
		/// </summary>
		private void ShowProvisionWinformWindow()
		{
			DataRowView dataRowView = dgMain.CurrentItem as DataRowView;
			if (dataRowView == null)
			{
				return;
			}
			if (PermissionSet.LocalPermissions["Provision", "View"])
			{
				if (Convert.ToInt32(dataRowView.Row["LotsCount"]) > 0)
				{
					int competitionType = Convert.ToInt32(dataRowView.Row["Type"]);
					switch (competitionType)
					{
					case 0:
					case 4:
						DXMessageBox.Show(this, "Нельзя вносить обеспечение по торгам для запроса котировок!");
						return;
					}
					using Velvotra.Common.Provision.CompProvision compProvision = new Velvotra.Common.Provision.CompProvision(Convert.ToInt32(dataRowView.Row["Comp_Id"]));
					compProvision.Text = "Обеспечение по лотам";
					compProvision.HasNumericAmount = !dataRowView.Row.IsNull("HasNumericAmount") && Convert.ToBoolean(dataRowView.Row["HasNumericAmount"]);
					compProvision.ShowDialog();
				}
				else
				{
					DXMessageBox.Show("У торгов должен быть хотя бы один лот!");
				}
			}
			else
			{
				DXMessageBox.Show(this, "Недостаточно прав!");
			}
		}

		/// <summary>
		/// The owner, or a holder of the Edit right for the tender's type, opens the
		/// required-documents window without modality. Anyone else gets a message.
		/// </summary>
		private void btnRequiredDocuments_Click(object sender, RoutedEventArgs e)
		{
			DataRowView dataRowView = dgMain.CurrentItem as DataRowView;
			if (dataRowView == null)
				return;
			
			string typeName = Enum.GetName(typeof(CompetitionType), Convert.ToInt32(dataRowView.Row["Type"]));

			if (IsCompetitionOwner() || PermissionSet.LocalPermissions[typeName, "Edit"])
			{
				new Velvotra.Common.WPF.Competition.Wnd_CompetitionRequiredDoc(
					Convert.ToInt32(dataRowView.Row["Comp_Id"]),
					EntityType.Competition, true).Show();
				return;
			}

			DXMessageBox.Show("Недостаточно прав!");
		}


		private Wnd_ExplanationRequestsWindow GetExplanationRequestsWindow(DataRow competitionRow)
		{
			// The registry is created on first use, so it stays null until an explanation window
			// is requested.
			if (_explanationRequestsWindowRegistry == null)
			{
				_explanationRequestsWindowRegistry = new Dictionary<int, Wnd_ExplanationRequestsWindow>();
			}
			int key = Convert.ToInt32(competitionRow["Comp_Id"]);
			// One window is kept per tender. It is recreated when none exists or when the
			// registered one is no longer open in the application.
			if (!_explanationRequestsWindowRegistry.ContainsKey(key) || !Application.Current.Windows.OfType<Window>().Contains(_explanationRequestsWindowRegistry[key]))
			{
				// A DBNull registry number becomes an empty string through ToString. The title
				// uses CompCode as it is.
				_explanationRequestsWindowRegistry[key] = new Wnd_ExplanationRequestsWindow(key, competitionRow["ReestrNumberOS"].ToString())
				{
					Title = $"Запросы на разъяснения по аукциону № {competitionRow["CompCode"]}"
				};
			}
			return _explanationRequestsWindowRegistry[key];
		}

		private void btnRequests_Click(object sender, RoutedEventArgs e)
		{
			if (dgMain.CurrentItem is DataRowView dataRowView)
			{
				Wnd_ExplanationRequestsWindow explanationRequestsWindow = GetExplanationRequestsWindow(dataRowView.Row);
				explanationRequestsWindow.OwnerUC = this;
				// Show followed by Activate brings a reused, already open window to the front
				// instead of leaving it behind other windows.
				explanationRequestsWindow.Show();
				explanationRequestsWindow.Activate();
			}
		}

		/// <summary>
		/// Also called from the F3 hot key with null arguments, which are not used. Every exception
		/// is caught and its message shown, so a failure here does not leave this method.
		/// </summary>
		private void btnUsersQueries_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if (!(dgMain.CurrentItem is DataRowView dataRowView))
				{
					return;
				}
				int competitionId = Convert.ToInt32(dataRowView.Row["Comp_Id"]);
				string checkWarning = string.Empty;
				// The optional pre-check only warns. A warning is shown but does not stop the
				// window from opening.
				if (Velvotra.Common.Parameters.Instance["UseCheckCompetitionBeforeUsersQueriesOpenning"])
				{
					checkWarning = ServerProxyCommon.Instance.CheckCompetitionBeforeUsersQueriesOpenning(competitionId);
				}
				if (!string.IsNullOrWhiteSpace(checkWarning))
				{
					DXMessageBox.Show(this, checkWarning, "Предупреждение!", MessageBoxButton.OK, MessageBoxImage.Asterisk);
				}
				// The numeric types 322, 324 and 325 open the participants-applications window.
				// Types 317 and 318 open the electronic covers window. All other types try an
				// extension first and then the request form.
				if ((int)dataRowView.Row["Type"] == 322 ||
				    (int)dataRowView.Row["Type"] == 324 ||
				    (int)dataRowView.Row["Type"] == 325)
				{
					var messageBoxService = new Velvotra.Common.WPF.Tools.DXMessages.CenterOwnerMessageBoxService();
					new Velvotra.Common.WPF.ParticipantsApplications.Wnd_ParticipantsApplications(new Velvotra.Common.WPF.ParticipantsApplications.ViewModels.ParticipantsApplicationsVm(
						competitionId, new Velvotra.Common.WPF.ParticipantsApplications.Services.CoversLoadService(messageBoxService),
						messageBoxService, false))
					{
						WindowStartupLocation = WindowStartupLocation.CenterScreen
					}.ShowDialog();
					return;
				}
				else if ((int)dataRowView.Row["Type"] == 317 ||
				         (int)dataRowView.Row["Type"] == 318)
				{
					new Client.Operator.WPF.CompCovers.Wnd_CandidateCoversOpenEComp(competitionId, (int)dataRowView.Row["Type"]).ShowDialog();
					return;
				}
				// Extensions are used only when Compose() returns true and the base has a non-null
				// extension collection. If none accepts the type, the request form is used.
				if (Compose() && base.FilePersistenceExtensions != null)
				{
					// Only the first extension that accepts the tender type is run, and the method
					// returns after it.
					foreach (IExtension item in (IEnumerable<IExtension>)from extension in base.FilePersistenceExtensions
						where extension.CheckExtension(dataRowView.Row["Type"])
						select extension)
					{
						item.RunClientExtension(competitionId, string.Empty, dataRowView.Row["Type"], dataRowView.Row["TradePlatforms_Id"]);
						return;
					}
				}
				using CompetitionRequestsForm competitionRequestsForm = new CompetitionRequestsForm(competitionId);
				// A DBNull platform id becomes null, so the form gets no platform. The form is
				// shown only if its RefreshData returns true.
				competitionRequestsForm.TradePlatforms_Id = ((!dataRowView.Row["TradePlatforms_Id"].Equals(DBNull.Value)) ? new int?(Convert.ToInt32(dataRowView.Row["TradePlatforms_Id"])) : null);
				if (competitionRequestsForm.RefreshData())
				{
					competitionRequestsForm.ShowDialog();
				}
			}
			catch (Exception ex)
			{
				DXMessageBox.Show(ex.Message);
			}
		}

		private void btnCommissionWPF_Click(object sender, RoutedEventArgs e)
		{
			// The parameter chooses the new or the old commission window. The F4 hot key always
			// opens the new one.
			if (Velvotra.Common.Parameters.Instance["UseNewCommissionWindow"])
			{
				OpenCommissionWindow();
				return;
			}
			OpenOldCommissionWindow();
		}

		/// <summary>
		/// Opens the old WinForms commission form without modality. It needs ownership or the Edit
		/// right for the tender's type, and gets the base's selected agency id and the platform id,
		/// which is null when DBNull.
		/// </summary>
		private void OpenOldCommissionWindow()
		{
			if (dgMain.CurrentItem is DataRowView dataRowView)
			{
				int competitionType = Convert.ToInt32(dataRowView.Row["Type"]);
				string typeName = Enum.GetName(typeof(CompetitionType), competitionType);
				if (IsCompetitionOwner() || PermissionSet.LocalPermissions[typeName, "Edit"])
				{
					Velvotra.Common.Commission.CommissionMembersForm commissionMembersForm = new Velvotra.Common.Commission.CommissionMembersForm(Convert.ToInt32(dataRowView.Row["Comp_Id"]), base.SelectedAuthorizedAgencyId, competitionType);
					commissionMembersForm.TradePlatforms_Id = ((!dataRowView.Row["TradePlatforms_Id"].Equals(DBNull.Value)) ? new int?(Convert.ToInt32(dataRowView.Row["TradePlatforms_Id"])) : null);
					commissionMembersForm.Show();
				}
				else
				{
					DXMessageBox.Show("Недостаточно прав!", "Комиссия", MessageBoxButton.OK, MessageBoxImage.Hand);
				}
			}
		}

		/// <summary>
		/// Opens the commission manager as a modal dialog, under the same ownership or Edit right
		/// rule as the old window.
		/// </summary>
		private void OpenCommissionWindow()
		{
			if (dgMain.CurrentItem is DataRowView dataRowView)
			{
				int competitionType = Convert.ToInt32(dataRowView.Row["Type"]);
				string typeName = Enum.GetName(typeof(CompetitionType), competitionType);
				if (IsCompetitionOwner() || PermissionSet.LocalPermissions[typeName, "Edit"])
				{
					new Velvotra.Common.WPF.Commission.Wnd_CommissionManager(Convert.ToInt32(dataRowView.Row["Comp_Id"]), base.SelectedAuthorizedAgencyId, competitionType).ShowDialog();
				}
				else
				{
					DXMessageBox.Show("Недостаточно прав!", "Комиссия", MessageBoxButton.OK, MessageBoxImage.Hand);
				}
			}
		}

		private void btnItogo_Click(object sender, RoutedEventArgs e)
		{
			if (dgMain.CurrentItem is DataRowView dataRowView)
			{
				// Not modal. When CompCode is DBNull, a fixed placeholder text is passed instead.
				new Wnd_CompetitionItog(Convert.ToInt32(dataRowView.Row["Comp_Id"]), dataRowView.Row.IsNull("CompCode") ? "(реестровый номер ну задан)" : dataRowView.Row["CompCode"].ToString()).Show();
			}
		}

		private void btnLetters_Click(object sender, RoutedEventArgs e)
		{
			if (dgMain.CurrentItem is DataRowView dataRowView)
			{
				using Velvotra.Common.RecipientLetters.RecipientsList recipientsList = new Velvotra.Common.RecipientLetters.RecipientsList
				{
					Text = "Письма о продлении",
					CompetitionId = Convert.ToInt32(dataRowView.Row["Comp_Id"]),
					StartPosition = System.Windows.Forms.FormStartPosition.CenterParent
				};
				// Modal WinForms list of letters for the current tender, disposed by the using
				// declaration when the method ends.
				recipientsList.ShowDialog();
			}
		}

		private void btnOpenAuction_Click(object sender, RoutedEventArgs e)
		{
			if (dgMain.CurrentItem is DataRowView dataRowView)
			{
				// This button is enabled only for the two types allowed in
				// dgMainView_CurrentItemChanged and with a single row selected.
				new Velvotra.Common.OpenAuction.OpenAuctionPresenter(Convert.ToInt32(dataRowView.Row["Comp_Id"]), dataRowView.Row["Comp_Name"].ToString()).ShowForm(null);
			}
		}

		private void btnOosPrintForm_Click(object sender, RoutedEventArgs e)
		{
			if (!(dgMain.CurrentItem is DataRowView))
				return;
			try
			{
				// The agency id comes from Item1 of the server's tuple. Any exception from the
				// lookup or the window is caught and shown as a message.
				Wnd_OosIntegration.ShowWindow(this, dgMain_CurrentItem_Row_CompIdOrCompCode,
					ServerProxyCommon.Instance.GetCompetitionAuthorizedAgencyId(dgMain_CurrentItem_Row_Comp_Id.Value).Item1,
					dgMain_CurrentItem_Row_Comp_Id, null, null, null);
			}
			catch (Exception ex)
			{
				DXMessageBox.Show(ex.Message);
			}
		}

		private void btnPreview_Click(object sender, RoutedEventArgs e)
		{
			if (!(dgMain.CurrentItem is DataRowView dataRowView))
			{
				return;
			}
			// The report is found by its mapping key. A null result covers both a missing report
			// and missing rights, as the message says.
			Velvotra.Common.Report reportByMappingCatalog = ClientReport.List.GetReportByMappingCatalog("CompetitionPreview");
			if (reportByMappingCatalog == null)
			{
				DXMessageBox.Show(this, "Отчет не найден или у вас недостаточно прав для его выполнения.", "Печать заявки", MessageBoxButton.OK, MessageBoxImage.Hand);
				return;
			}
			// Comp_Id is set before the form is created, so the report opens for the current
			// tender.
			reportByMappingCatalog.Parameters["Comp_Id"].Value = dataRowView.Row["Comp_Id"];
			using Velvotra.Common.UniversalReportForm universalReportForm = new Velvotra.Common.UniversalReportForm(reportByMappingCatalog);
			universalReportForm.ShowDialog();
		}

		private void btnContractComp_Click(object sender, RoutedEventArgs e)
		{
			if (!(dgMain.CurrentItem is DataRowView dataRowView))
			{
				return;
			}
			Velvotra.Common.Report reportByMappingCatalog = ClientReport.List.GetReportByMappingCatalog("CompetitionContact");
			if (reportByMappingCatalog == null)
			{
				DXMessageBox.Show(this, "Отчет не найден или у вас недостаточно прав для его выполнения.", "Контракт для победителя", MessageBoxButton.OK, MessageBoxImage.Hand);
				return;
			}
			reportByMappingCatalog.Parameters["Comp_Id"].Value = dataRowView.Row["Comp_Id"];
			using Velvotra.Common.UniversalReportForm universalReportForm = new Velvotra.Common.UniversalReportForm(reportByMappingCatalog);
			universalReportForm.ShowDialog();
		}

		/// <summary>
		/// Returns the chosen customer, or null when the dialog is cancelled. Operators tied to a
		/// customer cannot add customers, and the list is rooted at their own customer through
		/// ParentCustomer.
		/// </summary>
		private CustomerDetailDS.CustomerRow SelectCustomer()
		{
			using Velvotra.Common.CustomerDirForm customerDirForm = new Velvotra.Common.CustomerDirForm("Выбор владельца заявки:");
			customerDirForm.AllowSelect = true;
			customerDirForm.AllowAdd = !PermissionSet.LocalPermissions["Operators", "AssociateWithCustomer"];
			if (!customerDirForm.AllowAdd)
			{
				customerDirForm.ParentCustomer = GlobalClientInfo.CustomerId;
			}
			customerDirForm.CustId = GlobalClientInfo.CustomerId;
			return (customerDirForm.ShowDialog() == System.Windows.Forms.DialogResult.OK) ? customerDirForm.SelectedCustomer : null;
		}

		private void btnCreateCompetition_Click(object sender, RoutedEventArgs e)
		{
			base.Cursor = Cursors.Wait;
			int customerId;
			// Operators tied to a customer that has no child customers use their own customer. All
			// others must pick one, and cancelling the pick leaves the wait cursor set.
			if (PermissionSet.LocalPermissions["Operators", "AssociateWithCustomer"] && !GlobalClientInfo.CustomerHasChild)
			{
				customerId = GlobalClientInfo.CustomerId;
			}
			else
			{
				CustomerDetailDS.CustomerRow customerRow = SelectCustomer();
				if (customerRow == null)
				{
					return;
				}
				customerId = customerRow.Cust_Id;
			}
			// A null start dataset means the edit window does not open.
			DataSet startOrderData = ServerProxyCommon.Instance.GetStartOrderData(customerId, GlobalOperatorInfo.SelectedAuthorizedAgency?.Id);
			if (startOrderData != null)
			{
				OrderDS orderDS = new OrderDS();
				// The server data is merged into a new typed OrderDS, which the edit window takes.
				orderDS.Merge(startOrderData);
				new Wnd_OrderEdit(orderDS)
				{
					OperatorId = OperatorConfig.Instance.Common.Transport.UserId, 
					CustomerId = customerId,
					AccessOwnerChange = PermissionSet.LocalPermissions["Order", "ChangeOwner"], 
					HavePermissionToSetOwner = HavePermissionToSetOwner
				}.ShowDialog();
			}
		}

		private bool HavePermissionToSetOwner
		{
			get
			{
				// This is false unless the additional data holds a non-null, non-zero
				// HavePermissions value in the first row.
				if (AdditionalData.Data is DataSet dataSet && dataSet.Tables.Contains("CheckUserInPerformersByOrdersGroup"))
				{
					DataTable dataTable = dataSet.Tables["CheckUserInPerformersByOrdersGroup"];
					if (dataTable.Rows.Count > 0 && !dataTable.Rows[0].IsNull("HavePermissions"))
					{
						// Example: HavePermissions 1 gives true and 0 gives false.
						return Convert.ToInt32(dataTable.Rows[0]["HavePermissions"]) != 0;
					}
				}
				return false;
			}
		}

		private void btnContracts_Click(object sender, RoutedEventArgs e)
		{
			if (!(dgMain.CurrentItem is DataRowView dataRowView))
			{
				return;
			}

			// The main form opens the contract projects for this id and code. The button is
			// enabled by the electronic-auction rule in dgMainView_CurrentItemChanged.
			MainForm.ShowContractProject(Convert.ToInt32(dataRowView.Row["Comp_Id"]), dataRowView.Row["CompCode"].ToString());
		}


		/// <summary>
		/// Checks are made in order: a current row, at least one lot, a closed status, and a lot
		/// choice when there are several lots. Any failure shows a message or returns without
		/// creating anything.
		/// </summary>
		private void btnCreateContract_Click(object sender, RoutedEventArgs e)
		{
			if (!(dgMain.CurrentItem is DataRowView dataRowView))
			{
				DXMessageBox.Show("Выберите торги!", "Создание контракта", MessageBoxButton.OK, MessageBoxImage.Hand);
				return;
			}

			if (Convert.ToInt32(dataRowView.Row["LotsCount"]) == 0)
			{
				DXMessageBox.Show("У торгов должен быть хотя бы один лот!", "Создание контракта", MessageBoxButton.OK, MessageBoxImage.Hand);
				return;
			}

			int competitionId = Convert.ToInt32(dataRowView.Row["Comp_Id"]);

			
			string compStatus = dataRowView.Row["Comp_Status"].ToString();
			if (compStatus != "CLOSED" && compStatus != "CLOSEDNOTRADE")
			{
				DXMessageBox.Show("Торги не завершены!", "Создание контракта", MessageBoxButton.OK, MessageBoxImage.Hand);
				return;
			}

			int selectedLotId;
			// if there are more than 1 lot selhct one
			if (Convert.ToInt32(dataRowView.Row["LotsCount"]) > 1)
			{
				using Velvotra.Common.Contracts.SelectLotForm selectLotForm = new Velvotra.Common.Contracts.SelectLotForm(competitionId);

				if (selectLotForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
						selectedLotId = selectLotForm.LotId;
				}
				else
				{
					return;
				}
			}
			else
			{
				// Example: with exactly one lot, 0 is sent as the lot id. With three lots, the id
				// picked in the form is sent.
				selectedLotId = 0;
			}

			// A null id means the server created no contract. Otherwise the new contract opens for
			// editing.
			int? contractId = ServerProxyCommon.Instance.CreateContractFromCompetition(competitionId, selectedLotId);
			if (contractId.HasValue)
			{
				using (Velvotra.Common.Contracts.ContractForm contractForm = new Velvotra.Common.Contracts.ContractForm(contractId.Value))
				{
					contractForm.ReadOnly = false;
					contractForm.ShowDialog();
				}
			}
			else
			{
				DXMessageBox.Show("Не удалось создать контракт из торгов!", "Создание контракта", MessageBoxButton.OK, MessageBoxImage.Hand);
			}
		}

		/// <summary>
		/// Routed-event overload. Each call toggles the legend popup, so a second call closes it.
		/// </summary>
		private void DisplayColorLegend(object sender, RoutedEventArgs e)
		{
			LegendPopUp.IsOpen = !LegendPopUp.IsOpen;
		}

		private void CompetitionCategoriesList_Loaded(object sender, RoutedEventArgs e)
		{
			// The popup is shifted so that its right edge lines up with the legend button.
			LegendPopUp.HorizontalOffset = LegendButton.ActualWidth - LegendGrid.ActualWidth;
		}

		/// <summary>
		/// Mouse-event overload with the same toggle.
		/// </summary>
		private void DisplayColorLegend(object sender, MouseEventArgs e)
		{
			LegendPopUp.IsOpen = !LegendPopUp.IsOpen;
		}

		private void btnCreateDogovor_Click(object sender, RoutedEventArgs e)
		{
			if (!(dgMain.CurrentItem is DataRowView dataRowView))
			{
				return;
			}
			// Agreements can be created only for the two NitroGenerationSupplySelection types, and
			// only once the tender is closed.
			if (Convert.ToInt32(dataRowView.Row["Type"]) != Convert.ToInt32(CompetitionType.NitroGenerationSupplySelection) && Convert.ToInt32(dataRowView.Row["Type"]) != Convert.ToInt32(CompetitionType.NitroGenerationSupplySelectionRU))
			{
				DXMessageBox.Show("Выбранный вид размещения не предназначен для создания договора.", "Создание договора", MessageBoxButton.OK, MessageBoxImage.Hand);
			}
			else if (!(dataRowView.Row["Comp_Status"].ToString() == "CLOSED") && !(dataRowView.Row["Comp_Status"].ToString() == "CLOSEDNOTRADE"))
			{
				DXMessageBox.Show("Выбранные торги не завершены.", "Создание договора", MessageBoxButton.OK, MessageBoxImage.Hand);
			}
			else
			{
				// The confirmation comes first, then the server pre-check. A No answer or a
				// refused check ends the method before anything is created.
				if (DXMessageBox.Show("Вы уверены, что хотите создать договор?", "Внимание", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No || !CheckCompetitionBeforeDogovorCreation(Convert.ToInt32(dataRowView.Row["Comp_Id"])))
				{
					return;
				}
				int dogovorId = ServerProxyCommon.Instance.CreateDogovorFromCompetition(Convert.ToInt32(dataRowView.Row["Comp_Id"]));
				// A non-positive id means no agreement was created, so the method stops without
				// refreshing.
				if (dogovorId <= 0)
				{
					return;
				}
				// The agreement is created either way. Opening it for editing needs EditDogovor,
				// and the grid is refreshed in both cases.
				if (PermissionSet.LocalPermissions["Dogovor", "EditDogovor"])
				{
					// The loading flag is set only around the GetDogovor call. It is cleared
					// before the form opens.
					base.IsMainDataLoading = true;
					Dogovor dogovor = ServerProxyCommon.Instance.GetDogovor(dogovorId);
					base.IsMainDataLoading = false;
					if (dogovor != null)
					{
						using Velvotra.Common.Dogovors.DogovorEditForm dogovorEditForm = new Velvotra.Common.Dogovors.DogovorEditForm();
						dogovorEditForm.Dogovor = dogovor;
						dogovorEditForm.ShowDialog();
					}
				}
				else
				{
					DXMessageBox.Show("Не удалось открыть договор. Недостаточно прав.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
				}
				RefreshData();
			}
		}

		/// <summary>
		/// Returns the answer of the results dialog. True lets agreement creation go on. The server
		/// result is converted with ToList, so it must not be null.
		/// </summary>
		private bool CheckCompetitionBeforeDogovorCreation(int compId)
		{
			List<ErrorMessage> errorMessageList = ServerProxyCommon.Instance.CheckCompetitionBeforeDogovorCreation(compId).ToList();
			return GeneralMethods.ShowCheckResultsAndAsk(this, errorMessageList, "Создание договора невозможно, так как имеются ошибки.", "Некоторые данные внесены некорректно, продолжить?", "", false);
		}

		/// <summary>
		/// Changes the owner of every selected tender in one server call. The Add right is
		/// required, and without it a UserErrorException is thrown rather than a message shown.
		/// </summary>
		private void btnChangeOwner_Click(object sender, RoutedEventArgs e)
		{
			if (dgMain.SelectedItems == null)
			{
				return;
			}
			if (!PermissionSet.LocalPermissions["Competition", "Add"])
			{
				throw new Velvotra.Common.UserErrorException("Недостаточно прав для редактирования параметров торгов");
			}
			List<DataRowView> list = ((IEnumerable)dgMain.SelectedItems).Cast<DataRowView>().ToList();
			if (list.Count > 1 && 
			    DXMessageBox.Show($"Вы действительно хотите сменить исполнителя у всех выбранных торгов?", "Смена исполнителя торогов",
				    MessageBoxButton.OKCancel, MessageBoxImage.Question) != MessageBoxResult.OK)
			{
				return;

			}
			string newOwner;
			List<int> competitionWithPermissions = new List<int>();
			// Collects the Comp_Id of every selected row. No row is filtered out by a per-row
			// permission check.
			foreach (DataRowView drv in list)
			{
				competitionWithPermissions.Add(Convert.ToInt32(drv["Comp_Id"]));
			}

			// Only owners that fit every selected tender in the operator's agency are offered. An
			// empty result ends the change.
			Dictionary<string, string> availableOwners = ServerProxyCommon.Instance.GetAvailableOwnersOfCompetitions(competitionWithPermissions.ToArray(), AgencyId.Id);
			if (availableOwners == null || availableOwners.Count==0)
			{
				DXMessageBox.Show("Отсутствуют исполнители, которые подходят ко всем торгам.", "Предупреждение", MessageBoxButton.OK, MessageBoxImage.Asterisk);
				return;
			}
			Wnd_ChangeCompetitionOwner wnd = new Wnd_ChangeCompetitionOwner(availableOwners);

			// A cancelled or closed dialog returns before the server is called, so the owner
			// changes only after an explicit confirmation.
			if (wnd.ShowDialog() == true)
			{
				newOwner = wnd.NewOwner;
			}
			else
			{
				return;
			}
			ServerProxyCommon.Instance.ChangeCompetitionOwner(competitionWithPermissions.ToArray(), newOwner);
			RefreshData();
		}

		private void StatusErrorsImage(object sender, RoutedEventArgs e)
		{
			// The string always starts with the prefix, so it is never empty and the tooltip is
			// always set for an Image.
			string toolTip = "Найдено ошибок: " + (((sender as System.Windows.Controls.Image)?.DataContext as EditGridCellData)?.RowData.Row as DataRowView)?.Row["ErrorsCount"];
			if (toolTip != string.Empty && sender is System.Windows.Controls.Image)
			{
				((System.Windows.Controls.Image)sender).ToolTip = toolTip;
			}
		}

		/// <summary>
		/// Needs the data context to be an ObjectDataProvider that holds a DataSet. UsersEtalon may
		/// be missing, and then the new table gets no performer rows.
		/// </summary>
		private DataTable PrepareAndGetUsersList()
		{
			// The Users table is rebuilt on every call and replaces any earlier table in the
			// shared DataSet. It holds the agency's performers, or all performers when the user
			// has the all-organizations permission, plus the empty-value item.
			DataSet dataSet = (DataSet)((ObjectDataProvider)base.DataContext).Data;
			DataTable tablePerformersToFilter = dataSet.Tables["UsersEtalon"];
			DataTable dataTable = new DataTable("Users");
			dataTable.Columns.Add("User_Id", typeof(string));
			dataTable.Columns.Add("User_Name", typeof(string));
			dataTable.Columns.Add("Full_Name", typeof(string));
			// With an agency selected and no all-organizations right, only rows whose User_Org_Id
			// equals the agency id are copied. Without an agency and without that right, no
			// performers are copied.
			if (GlobalOperatorInfo.SelectedAuthorizedAgency != null && tablePerformersToFilter != null && !PermissionSet.LocalPermissions["Competition", "AllowViewPerformersFromAllOrgForFilters"])
			{
				foreach (DataRow user in from row in tablePerformersToFilter.AsEnumerable()
					where row.Field<int?>("User_Org_Id") == GlobalOperatorInfo.SelectedAuthorizedAgency.Id
					select row)
				{
					dataTable.LoadDataRow(new object[3]
					{
						user.Field<string>("User_Id"),
						user.Field<string>("User_Name"),
						user.Field<string>("Full_Name")
					}, fAcceptChanges: false);
				}
			}
			else if (tablePerformersToFilter != null && PermissionSet.LocalPermissions["Competition", "AllowViewPerformersFromAllOrgForFilters"])
			{
				foreach (DataRow user in tablePerformersToFilter.AsEnumerable())
				{
					dataTable.LoadDataRow(new object[3]
					{
						user.Field<string>("User_Id"),
						user.Field<string>("User_Name"),
						user.Field<string>("Full_Name")
					}, fAcceptChanges: false);
				}
			}
			if (dataSet.Tables.Contains("Users"))
			{
				// A DataSet does not allow two tables with the same name, so the old Users table
				// is removed before the new one is added.
				dataSet.Tables.Remove("Users");
			}
			dataSet.Tables.Add(dataTable);
			// The empty-value entry is keyed on User_Id and shows its text in Full_Name.
			CustomFilterControl.InsertNullAvailableCheckBoxListItem(dataTable, "User_Id", "Full_Name");
			return dataTable;
		}

		private void ErrorsImageMouseUp(object sender, MouseButtonEventArgs e)
		{
			// The row comes from the image's cell data context, so the dialog opens for the
			// clicked row, even if another row is focused.
			if (((sender as System.Windows.Controls.Image)?.DataContext as EditGridCellData)?.RowData.Row is DataRowView dataRowView)
			{
				// The cast assumes Comp_Id is stored as a boxed int.
				int competitionId = (int)dataRowView.Row["Comp_Id"];
				// The dialog gets the server's error list for the tender. The grid is refreshed
				// only when the dialog returns true.
				if (Velvotra.Common.Competition.CompetitionErrorsDialog.Open(ServerProxyCommon.Instance.GetErrorsForCompetition(competitionId), competitionId))
				{
					RefreshData();
				}
			}
		}

		private void ErrorsImageToolTipOpening(object sender, System.Windows.Controls.ToolTipEventArgs e)
		{
			System.Windows.Controls.Image image = sender as System.Windows.Controls.Image;
			if (((image?.DataContext as EditGridCellData)?.RowData.Row is DataRowView dataRowView))
			{
				// A DBNull count also gives an empty string through ToString, so it is shown as no
				// errors too. Example: "3" gives "Найдено ошибок: 3".
				string errorsCount = dataRowView.Row["ErrorsCount"].ToString();
				// An empty count is shown as "no errors". Any other value is shown as a count.
				if (string.IsNullOrEmpty(errorsCount))
				{
					image.ToolTip = "Нет ошибок";
					return;
				}
				string toolTip = "Найдено ошибок: " + errorsCount;
				if (toolTip != string.Empty)
				{
					image.ToolTip = toolTip;
				}
			}
		}

		private void btnImport1c_Click(object sender, RoutedEventArgs e)
		{
			System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
			openFileDialog.Filter = "xml files (*.xml)|*.xml";
			openFileDialog.RestoreDirectory = true;
			if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				IsDataLoading = true;
				btnImport1c.IsEnabled = false;
				// The loading flag and the disabled button stay that way until
				// GetDataFromXmlCompleted restores them. The file name goes to the worker as a
				// one-element array.
				_myBackgroundWorker.UseBackgroundWorker(GetDataFromXml, GetDataFromXmlCompleted, new object[1] { openFileDialog.FileName });
			}
		}

		/// <summary>
		/// Raises the same complaints event as CompetitionComplainsCell_MouseLeftButtonUp, with the
		/// same "CompId" filter.
		/// </summary>
		private void CompetitionComplainsNameCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			var dataRowView = dgMain.CurrentItem as DataRowView;
			if (dataRowView == null)
				return;
			FilterData filterData = new FilterData
			{
				TextValue = dataRowView["Comp_Id"].ToString(),
				FieldName = "CompId"
			};
			OnCompetitionComplainsCellClick(this, new CellClickEventArgs
			{
				Source = this,
				FilterData = filterData
			});
		}

		private void GetDataFromXml(object sender, DoWorkEventArgs args)
		{
			// If the argument is not an object array, Result stays null, and the completion
			// handler reports the import as failed.
			if (args.Argument is object[])
			{
				string fileName = (args.Argument as object[])[0].ToString();
				Integration1с.Integration1c integration1с = new Integration1с.Integration1c();
				// The import runs on a background worker. The completion handler treats an empty
				// result as a failure.
				args.Result = integration1с.import1c(this, fileName);
			}
		}

		/// <summary>
		/// The flag and the button are restored on both paths. Success needs no worker error and a
		/// non-blank result, and the result text is added to the success message.
		/// </summary>
		private void GetDataFromXmlCompleted(object sender, RunWorkerCompletedEventArgs args)
		{
			IsDataLoading = false;
			btnImport1c.IsEnabled = true;
			if (args.Error == null && !string.IsNullOrWhiteSpace(args.Result?.ToString()))
			{
				DXMessageBox.Show("Данные 1с успешно загружены!\r\n" + args.Result, "Загрузка данных 1с", MessageBoxButton.OK, MessageBoxImage.Asterisk);
			}
			else
			{
				DXMessageBox.Show("Данные 1с не были загружены! " + (!string.IsNullOrWhiteSpace(args.Error?.Message) ? args.Error.Message : string.Empty), "Загрузка данных 1с", MessageBoxButton.OK, MessageBoxImage.Hand);
			}
		}
		private void btnExport1c_Click(object sender, RoutedEventArgs e)
		{
			// Modal export window. This control is passed to its constructor.
			ExportContracts exportContracts = new ExportContracts(this);
			exportContracts.ShowDialog();
		}

		private void BtnCheckCompetition_OnClick(object sender, RoutedEventArgs e)
		{
			// With no current row, id 0 is sent to the check. The empty status and the false flag
			// ask for a general check, not a status-change check.
			int competitionId = 0;
			if (dgMain.CurrentItem is DataRowView comp)
				competitionId = Convert.ToInt32(comp.Row["Comp_Id"]);
			var resMessages = ServerProxyCommon.Instance.CheckCompetition(competitionId, string.Empty, false);
			GeneralMethods.ShowCheckResults(this, resMessages, "Все проверки успешно пройдены", "Отчёт");
		}

		private void btnDeleteComp_Click(object sender, RoutedEventArgs routedEventArgs)
		{
			// The server check and the deletion cover only the current row, even when
			// several rows are selected.
			List<DataRowView> selectedRows = dgMain.SelectedItems?.Cast<DataRowView>().ToList();
			if (selectedRows?.Count > 0)
			{
				// CanChangeCompetition checks the current row, not each selected row.
				if (PermissionSet.LocalPermissions["Competition", "Delete"] && CanChangeCompetition())
				{
					if (DXMessageBox.Show(this, "Вы действительно хотите удалить выбранные торги? \r\n" + dgMain_CurrentItem_Row_CompIdOrCompCode, "Удаление", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
					{
						// The id is copied into a local before the worker starts, so a focus
						// change during the check does not change which tender gets deleted.
						var compId = dgMain_CurrentItem_Row_Comp_Id.Value;
						base.IsMainDataLoading = true;
						_backgroundWorker.UseBackgroundWorker(delegate (object o, DoWorkEventArgs args)
						{
							try
							{
								ErrorMessage[] performListCheck = ServerProxyCommon.Instance.CheckCompetitionBeforDelete(compId);
								// If the check throws, its message is passed on to the results
								// dialog as an error, which stops the deletion.
								args.Result = (performListCheck == null) ? new List<ErrorMessage>() : new List<ErrorMessage>(performListCheck);
							}
							catch (Exception ex)
							{
								args.Result = new List<ErrorMessage> { new ErrorMessage(ex.Message, MessageType.Error) };
							}
						}, delegate (object o, RunWorkerCompletedEventArgs args)
						{
							if (GeneralMethods.ShowCheckResultsAndAsk(this, args.Result as List<ErrorMessage>, "", "", "", false))
							{
								// Deletion runs in the completion handler, after the user has
								// accepted the check results. A null or false reply shows a
								// failure message instead of refreshing.
								bool? deleted = ServerProxyCommon.Instance.DeleteCompetitionsWPF(compId);
								if (deleted == true)
								{
									RefreshData();
								}
								else
								{
									DXMessageBox.Show(this, "Не удалось удалить закупку", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
								}
							}
							// Runs at the end of the completion handler, whether or not the
							// deletion happened, so the loading state set before the worker
							// started is cleared.
							base.IsMainDataLoading = false;
						});

					}
				}
				else
				{
					DXMessageBox.Show(this, "Недостаточно прав для удаления", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
				}
			}
			else
			{
				DXMessageBox.Show(this, "Не выбраны торги для удаления", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
			}
		}

		private void btnCertificate_Click(object sender, RoutedEventArgs e)
		{
			// Uses the first selected item, not the current item. The signatures window gets that
			// tender's code and status.
			List<DataRowView> list = dgMain.SelectedItems?.Cast<DataRowView>().ToList();
			if (list?.Count > 0)
			{
				int competitionId = Convert.ToInt32(list[0]["Comp_Id"]);
				if (PermissionSet.LocalPermissions["Competition", "ViewCompetitionSigns"])
				{
					new Wnd_SignsListManager(competitionId, list[0]["CompCode"].ToString(), SignsListMode.Competition)
					{
						ObjectStatus = list[0]["Comp_Status"].ToString()
					}.ShowDialog();
					return;
				}
				DXMessageBox.Show(this, "Недостаточно прав!", "Подписи торгов", MessageBoxButton.OK, MessageBoxImage.Hand);
			}
		}

		/// <summary>
		/// Several rows: every row's signing right is checked; any missing right lists the errors
		/// and nothing is signed, otherwise a confirmation is asked. One row: a passing check goes
		/// ahead without confirmation. With nothing selected, nothing happens.
		/// </summary>
		private void btnSign_Click(object sender, RoutedEventArgs e)
		{
			if (PermissionSet.LocalPermissions["Competition", "SignCompetition"])
			{
				MessageBoxResult messageBoxResult = MessageBoxResult.None;
				if (dgMain.SelectedItems.Count > 1)
				{
					List<ErrorMessage> list = new List<ErrorMessage>();
					foreach (DataRowView selectedItem in dgMain.SelectedItems)
					{
						// The signing permission key is built from the type and status, for
						// example type 5 with status PUBLIC gives "CompetitionSign-5" /
						// "5-PUBLIC-Sign".
						if (!PermissionSet.LocalPermissions[$"CompetitionSign-{selectedItem.Row["Type"]}", $"{selectedItem.Row["Type"]}-{selectedItem.Row["Comp_status"]}-Sign"])
						{
							list.Add(new ErrorMessage($"Вы не можете подписать заявку {Convert.ToString(selectedItem.Row["currentOrganizationName"])} в статусе '{selectedItem.Row["order_status_text"]}'", MessageType.Error));
						}
					}
					if (list.Any())
					{
						messageBoxResult = MessageBoxResult.No;
						GeneralMethods.ShowMessageList(list, "");
					}
					else
					{
						messageBoxResult = DXMessageBox.Show($"Выбрано {dgMain.SelectedItems.Count} заявок для подписания. Выполнение операции потребует{Environment.NewLine}существенное время, операцию нельзя будет прервать. Продолжить?", "Внимание", MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No);
					}
				}
				else if (dgMain.SelectedItems.Count == 1)
				{
					DataRowView dataRowView = (DataRowView)dgMain.SelectedItem;
					if (PermissionSet.LocalPermissions[$"CompetitionSign-{dataRowView.Row["Type"]}", $"{dataRowView.Row["Type"]}-{dataRowView.Row["Comp_status"]}-Sign"])
					{
						messageBoxResult = MessageBoxResult.Yes;
					}
					else
					{
						DXMessageBox.Show(this, $"Вы не можете подписать заявку {Convert.ToString(dataRowView.Row["currentOrganizationName"])} в статусе '{dataRowView.Row["order_status_text"]}'", "Подпись заявки", MessageBoxButton.OK, MessageBoxImage.Hand);
					}
				}
				if (messageBoxResult == MessageBoxResult.Yes)
				{
					// The field is created when it is declared, so this only rebuilds the window
					// if it was set to null.
					if (_wndWaitIndicator == null)
					{
						_wndWaitIndicator = new Wnd_WaitIndicator();
					}
					_wndWaitIndicator.BackgroundWorkerDoWork = BackgroundWorkerDoWork;
					_wndWaitIndicator.BackgroundWorkerProgressChanged = BackgroundWorkerProgressChanged;
					_wndWaitIndicator.BackgroundWorkerRunWorkerCompleted = BackgroundWorkerRunWorkerCompleted;
					// A snapshot list of the selection is taken, so rows selected later are not
					// added to the signing run.
					_wndWaitIndicator.InternalData = dgMain.SelectedItems.Cast<DataRowView>().ToList();
					// MaxHeight is used to hold the total row count, which the progress text
					// reads.
					_wndWaitIndicator.MaxHeight = (_wndWaitIndicator.InternalData as List<DataRowView>)?.Count ?? 0;
					_wndWaitIndicator.Wait();
				}
			}
			else
			{
				DXMessageBox.Show(this, "Недостаточно прав!", "Подпись заявки", MessageBoxButton.OK, MessageBoxImage.Hand);
			}
		}

		/// <summary>
		/// Returns the messages for one tender: an optional certificate-time error, then exactly
		/// one success or failure message. Example: an expired certificate gives two errors and no
		/// server call.
		/// </summary>
		private List<ErrorMessage> SetCompetitionSign(DataRowView focusedRow, X509Certificate2 certificate)
		{
			List<ErrorMessage> messages = new List<ErrorMessage>();
			// An expired or not yet valid certificate adds an error. That error stops the signing
			// below and adds a second failure message.
			if (!ServerProxyCommon.Instance.SatisfyCertificateTimeAction(certificate.NotBefore, certificate.NotAfter))
			{
				messages.Add(new ErrorMessage($"Подпись торгов {focusedRow["CompCode"]} завершилась неудачей. Время действия сертификата уже кончилось, или ещё не наступило.", MessageType.Error));
			}
			int compId = Convert.ToInt32(focusedRow["Comp_Id"]);
			CompetitionForSign competitionForSign = ServerProxyCommon.Instance.GetCompetitionForSign(compId);
			string serializedCompetition = string.Empty;
			if (competitionForSign != null && messages.All((ErrorMessage x) => x.Type != MessageType.Error))
			{
				// The tender is serialized with DataContractSerializer into a string, and that
				// text is the exact content that gets signed.
				DataContractSerializer serializer = new DataContractSerializer(competitionForSign.GetType());
				StringBuilder stringBuilder = new StringBuilder();

				XmlWriter xmlWriter = new XmlTextWriter(new StringWriter(stringBuilder));
				serializer.WriteObject(xmlWriter, competitionForSign);
				serializedCompetition += stringBuilder;
				// The signature is made over the UTF-8 bytes of the serialized tender, and the
				// same bytes are sent to the server with it.
				byte[] bytes = Encoding.UTF8.GetBytes(serializedCompetition);
				byte[] signature = CryptoProProvider.CreateDetachedMessageSignature(bytes, certificate);
				// The server receives the certificate's raw data, the signed bytes and the
				// detached signature.
				if (ServerProxyCommon.Instance.AddCompetitionSign(Convert.ToInt32(focusedRow["Comp_Id"]), certificate.RawData, bytes, signature))
				{
					messages.Add(new ErrorMessage($"Торги {focusedRow["CompCode"]} успешно подписаны.", MessageType.Information));
				}
				else
				{
					messages.Add(new ErrorMessage($"Подпись торгов {focusedRow["CompCode"]} завершилась неудачей. Ошибка сервера при  установке подписи. Обратитесь, пожалуйста, в техническую поддержку за помощью.", MessageType.Error));
				}
			}
			else
			{
				messages.Add(new ErrorMessage($"Подпись торгов {focusedRow["CompCode"]} завершилась неудачей. Обратитесь, пожалуйста, в техническую поддержку за помощью.", MessageType.Error));
			}
			return messages;
		}

		private void BackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
		{
			// The wait window passes its worker as the sender. Anything else returns with no
			// result.
			if (!(sender is BackgroundWorker backgroundWorker))
			{
				return;
			}
			List<ErrorMessage> messages = new List<ErrorMessage>();
			X509Certificate2 certificate = null;
			_wndWaitIndicator.Text = "Загрузка...";
			try
			{
				// A cancelled container dialog returns before Result is set, so the completion
				// report gets null.
				string containerShortName = CryptoProProvider.ShowSelectContainerDialog();
				if (containerShortName == null)
				{
					return;
				}
				certificate = CryptoProProvider.GetCertificateFromContainer(containerShortName, false);
			}
			catch (Velvotra.Cryptography.Exceptions.CryptoAPIException ex)
			{
				messages.Add(new ErrorMessage("Ошибка при подписании торгов :" + (ex.Message ?? string.Empty), MessageType.Error));
			}
			catch
			{
				messages.Add(new ErrorMessage("Ошибка при подписании торгов", MessageType.Error));
			}
			// The rows come from InternalData, which btnSign_Click set before Wait started the
			// worker.
			List<DataRowView> rowsToSign = _wndWaitIndicator.InternalData as List<DataRowView>;
			// Reporting 0 before the loop shows the first "1 of N" text before any tender is
			// signed.
			backgroundWorker.ReportProgress(0);
			// Signing runs only when the certificate was obtained without errors. Progress is
			// reported with a zero-based index, which the text shows plus one.
			if (rowsToSign != null && rowsToSign.Count > 0 && !messages.Any())
			{
				for (int i = 0; i < rowsToSign.Count; i++)
				{
					backgroundWorker.ReportProgress(i);
					messages.AddRange(SetCompetitionSign(rowsToSign[i], certificate));
				}
			}
			e.Result = messages;
			_wndWaitIndicator.Text = "Загрузка...";
		}

		private void BackgroundWorkerProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// Example: the third tender reports 2 and is shown as "3 of N", where N is the count
			// stored in MaxHeight.
			_wndWaitIndicator.Text = string.Format("Подписано {0} торгов из {1}", e.ProgressPercentage + 1, _wndWaitIndicator.MaxHeight);
		}

		private void BackgroundWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// The wait window is closed first. An exception from the worker arrives in e.Error and
			// is shown as a message; otherwise the collected messages are shown as a report.
			_wndWaitIndicator.Completed();
			if (e.Error == null)
			{
				GeneralMethods.ShowCheckResults(this, e.Result as List<ErrorMessage>, "Отчёт");
			}
			else
			{
				DXMessageBox.Show(e.Error.Message, "Внимание", MessageBoxButton.OK, MessageBoxImage.Exclamation);
			}
		}

		private void btnAddComissionSession_Click(object sender, RoutedEventArgs e)
		{
			if (dgMain.CurrentItem is DataRowView dataRowView)
			{
				// Opens a new session editor for the current tender as a modal dialog. IsNew is
				// true and the tender's Comp_Id is passed.
				new Velvotra.Common.WPF.Wnd_CompetitiveComissionSessionEdit
				{
					IsNew = true,
					CompId = Convert.ToInt32(dataRowView["Comp_Id"])
				}.ShowDialog();
			}
		}
	}
}
