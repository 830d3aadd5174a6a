/*
 * Drives the planning register screen: a DevExpress grid of plan positions with a filter panel, a
 * settings panel and a toolbar, loaded through the inherited data-provider machinery under the
 * "Planning" key. The override properties hand the base control its grid, panels, bar manager and
 * provider method name. The computed properties turn the current grid selection and the selected
 * row's Plan_Status into toolbar enablement and captions. The constructor wires layout
 * serialization and filter-panel events. After grid parameters are loaded, link columns get
 * clickable cell templates according to the user's permissions.
 */
using DevExpress.Data;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core.Serialization;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using Velvotra.Common;
using static Velvotra.Common.Constants;
using Velvotra.Common.WPF;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Config;
using Velvotra.DataSets;
using Velvotra.Messages.Entities.Interfaces;
using Velvotra.Security;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Markup;
using MessageBox = System.Windows.MessageBox;
using MyItems = Velvotra.Messages.MyItems;

namespace Velvotra.Client.Operator.WPF.Planning
{
	public partial class UC_Plan : CustomUserControl, ITools, IComponentConnector, IStyleConnector
	{
		private readonly MyBackgroundWorker _myBackgroundWorker=new MyBackgroundWorker();

		private readonly OrderDS _orderDS=new OrderDS();

		private bool _accessOwnerChange;

		protected MyBackgroundWorker _backroundWorker=new MyBackgroundWorker();

		protected MyBackgroundWorker _bwCheck=new MyBackgroundWorker();

		private readonly DataTable _planPosEditRezume=new DataTable();

		/// <summary>
		/// Column name that identifies a plan position row.
		/// </summary>
		private string _positionIdName="PlanPosId";

		private List<MyItems> _statusesList=new List<MyItems>();
		private string _sentTenderPlanMessege="Все записи в статусе 'Подготовить к отправке на ЕИС' сейчас будут отправлены на ЕИС. \r\nПубликацию плана-графика Вам необходимо осуществить в личном кабинете ЕИС. \r\nВнимание! При существующих неопубликованных версиях плана графика в личном кабинете ЕИС отправленные записи будут переведены в статус возврат. \r\nПодтверждаете отправку данных?";

		/// <summary>
		/// Filled in the constructor from the "AdditionalData" resource once the markup has been
		/// loaded.
		/// </summary>
		internal System.Windows.Data.ObjectDataProvider AdditionalData;

		// Поля элементов (ucPlan, barManager, bbi*, btn*, dgPlan, PageCounter) и _contentLoaded объявляет UC_Plan.xaml.

		public override GridControl dgMain => dgPlan;

		public override StackPanelDropTarget stackPanelDropTarget => spdtFilterPanel;

		public override DockLayoutManager dockLM => dockLayoutManager;

		public override BarManager bm => barManager;

		public override UC_PageCounter pageCounter => PageCounter;

		public override LayoutPanel FiltersPanel => lpFilters;

		public override LayoutPanel ControlInspectorPanel => lpControlInspector;

		public override Bar ToolbarPanel => tbToolbar;

		protected override string InternalDataProviderMethodName => "GetPlanData";

		/// <summary>
		/// Needs both the user permission and the "DirectLinkBetweenDogovorAndPlan" system
		/// parameter; either one missing gives false.
		/// </summary>
		private bool _allowCreateDogovorFromPlan => Velvotra.Security.PermissionSet.LocalPermissions["Planning", "CreateDogovorFromPlan"] && Parameters.Instance["DirectLinkBetweenDogovorAndPlan"];

		/// <summary>
		/// Either of the two permissions is enough.
		/// </summary>
		private bool _allowChangePlanPos => Velvotra.Security.PermissionSet.LocalPermissions["Planning", "ChangePlanPos"] || Velvotra.Security.PermissionSet.LocalPermissions["Planning", "ChangePlanPosKBK"];

		private bool IsValvatra => SystemUUID.IsValvatra;

		protected override string synchronizeColumnsParametrName => "ClientOperator_Planning_WPF";

		protected override string UniqueColumnName => _positionRootIdName;

		/// <summary>
		/// Resolves to null when the "GridData" resource is not an AsyncObjectDataProvider, because
		/// the cast uses "as".
		/// </summary>
		public override AsyncObjectDataProvider InternalDataProvider => base.Resources["GridData"] as AsyncObjectDataProvider;

		private bool IsValdarix => SystemUUID.IsValdarixRepublic;

		public System.Windows.Visibility VisibilityOfSetEconomy => Parameters.Instance["VisibilityOfSetEconomy"] ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

		/// <summary>
		/// Backed by IsDataLoadingProperty, so bindings see the change.
		/// </summary>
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
		/// Returns false only when exactly one row is selected, that row is not a special purchase,
		/// and its Plan_Status, upper-cased, equals REJECTED. With no grid, no selection or several
		/// selected rows it stays true.
		/// </summary>
		public bool IsCanSentToOOS
		{
			get
			{
				GridControl gridControl = dgPlan;
				int? selectedCount = null;
				int singleRowCount;
				if (gridControl == null)
				{
					singleRowCount = 1;
				}
				else
				{
					var selectedItems = gridControl.SelectedItems;
					selectedCount = ((selectedItems != null) ? new int?(selectedItems.Count) : null);
					singleRowCount = 1;
				}

				// The null check makes a missing selection count true here, so that case also
				// returns true; for example, three selected rows give 3 != 1 and return true.
				if (!(selectedCount.GetValueOrDefault() == singleRowCount && selectedCount != null))
				{
					return true;
				}

				DataRowView lastSelectedItem = GetLastSelectedItem();
				if (lastSelectedItem == null || IsSpecialPurchase(lastSelectedItem))
				{
					return true;
				}

				// The status is upper-cased before the comparison, so "rejected" and "Rejected"
				// both match the enum name.
				return !Equals(lastSelectedItem["Plan_Status"].ToString().ToUpper(), Plan_Status.REJECTED.ToString());
			}
		}

		public bool IsSelectedCount
		{
			get
			{
				// A missing grid or selection gives null, and the lifted comparison null > 0 is
				// false.
				int? selectedCount = dgPlan?.SelectedItems?.Count;

				return selectedCount > 0;
			}
		}

		/// <summary>
		/// Only one selected row that is not a special purchase, with status SETTOOOS or PUBLIC in
		/// any letter case, enables cancel.
		/// </summary>
		public bool CancelPlanPosIsEnabled
		{
			get
			{
				GridControl gridControl = dgPlan;
				if (gridControl == null)
				{
					return false;
				}

				var collection = gridControl.SelectedItems;
				int selectedCount;
				bool result;
				selectedCount = ((collection != null) ? collection.Count : 0);
				if (selectedCount != 1)
				{
					result = false;
				}
				else
				{
					DataRowView lastSelectedItem = GetLastSelectedItem();
					if (lastSelectedItem == null || IsSpecialPurchase(lastSelectedItem))
					{
						result = false;
					}
					else
					{
						string planStatus = lastSelectedItem["Plan_Status"].ToString().ToUpper();
						result = (string.Equals(planStatus, "SETTOOOS") || string.Equals(planStatus, "PUBLIC"));
					}
				}

				return result;
			}
		}

		/// <summary>
		/// Matches the states of CancelPlanPosIsEnabled: SETTOOOS offers withdrawing the cancel,
		/// PUBLIC offers cancelling, and every other case, including no grid or several rows, shows
		/// the combined caption.
		/// </summary>
		public string CancelPlanPosText
		{
			get
			{
				GridControl gridControl = dgPlan;
				if (gridControl == null)
				{
					return "Отменить/Отказаться от отмены";
				}

				var collection = gridControl.SelectedItems;
				int selectedCount;
				string result;
				selectedCount = ((collection != null) ? collection.Count : 0);
				if (selectedCount != 1)
				{
					result = "Отменить/Отказаться от отмены";
				}
				else
				{
					DataRowView lastSelectedItem = GetLastSelectedItem();
					if (lastSelectedItem == null)
					{
						result = "Отменить/Отказаться от отмены";
					}
					else
					{
						string planStatus = lastSelectedItem["Plan_Status"].ToString().ToUpper();
						if (string.Equals(planStatus, "SETTOOOS"))
						{
							result = "Отказаться от отмены";
						}
						else
						{
							result = (string.Equals(planStatus, "PUBLIC") ? "Отменить" : "Отменить/Отказаться от отмены");
						}
					}
				}

				return result;
			}
		}

		/// <summary>
		/// A single selected row always enables order creation. With several rows, creation is
		/// blocked only if some row has IsCooperativeCompetiton explicitly false. With any other
		/// selection state it is disabled.
		/// </summary>
		public bool CreateOrderIsEnable
		{
			get
			{
				if (IsSingleRowSelected)
				{
					return true;
				}

				if (IsManySelected)
				{
					GridControl gridControl = dgPlan;
					if (gridControl == null)
					{
						// Without a grid the multi-select case stays enabled.
						return true;
					}

					System.Collections.IList selectedItems = gridControl.SelectedItems;
					bool? hasNonCooperativeRow;
					int blockingRowFound;
					if (selectedItems == null)
					{
						hasNonCooperativeRow = null;
					}
					else
					{
						hasNonCooperativeRow = new bool?(selectedItems.Cast<DataRowView>().Any(delegate(DataRowView s)
						{
							// A DBNull or non-boolean cell gives null through "as", and the check
							// below treats that as not blocking. Only a stored false blocks.
							bool? isCooperative = s["IsCooperativeCompetiton"] as bool?;
							return isCooperative.GetValueOrDefault() == false && isCooperative != null;
						}));
					}

					// A null selection list falls back to false, so it does not block either.
					blockingRowFound = (hasNonCooperativeRow ?? false) ? 1 : 0;
					return blockingRowFound == 0;
				}

				return false;
			}
		}

		/// <summary>
		/// Any selection other than exactly one row, including none, shows the joint-order caption.
		/// </summary>
		public string CreateOrderContent
		{
			get
			{
				if (!IsSingleRowSelected)
				{
					return "Создать совместную заявку";
				}

				return "Создать заявку";
			}
		}

		public string CreateDogovorContent
		{
			get
			{
				// The extended caption is used only for the Alritro system.
				if (!SystemUUID.IsAlritro)
				{
					return "Создать договор";
				}

				return "Создать счет/авансовый отчет/договор";
			}
		}

		public event EventHandler<TicketEntityEventArgs> PlanTicketClick;

		/// <summary>
		/// Id of the selected authorized agency, or null when none is selected.
		/// </summary>
		private static int? _selectedAgency
		{
			get
			{
				if (GlobalOperatorInfo.SelectedAuthorizedAgency != null)
				{
					return new int?(GlobalOperatorInfo.SelectedAuthorizedAgency.Id);
				}

				return null;
			}
		}
		
		/// <summary>
		/// Copying the delegate to a local first means a handler removed between the check and the
		/// call cannot cause a null invocation.
		/// </summary>
		protected virtual void OnPlanTicketClick(object sender, TicketEntityEventArgs e)
		{
			EventHandler<TicketEntityEventArgs> planTicketClick = this.PlanTicketClick;
			if (planTicketClick != null)
			{
				planTicketClick(sender, e);
			}
		}

		public UC_Plan() : base("Planning")
		{
			// Set before InitializeComponent, so the default filter column is known before the
			// markup builds the grid.
			DEFAULT_FILTER_COLUMN_NAME = Parameters.Instance.GetValue("DefaultFilterColumnPlanning");
			this.InitializeComponent();
			// Ресурс с x:Name разметка в поле не кладёт
			this.AdditionalData = (System.Windows.Data.ObjectDataProvider)this.Resources["AdditionalData"];
			this.OnPropertyChanged("FilterDictionary");
			// These two handlers take part in saving and restoring the grid layout collections
			// through DXSerializer.
			this.dgMain.AddHandler(DXSerializer.ShouldSerializeCollectionItemEvent, new XtraShouldSerializeCollectionItemEventHandler(this.ShouldSerializeCollectionItemDelegate));
			this.dgMain.AddHandler(DXSerializer.CreateCollectionItemEvent, new XtraCreateCollectionItemEventHandler(this.CreatecollectionItemDelegate));
			// When a value changes in the filter panel, the grid's auto-filter row is refreshed to
			// show the same values.
			this.stackPanelDropTarget.ValueUpdated += delegate(object s, EventArgs e)
			{
				this.RefreshAutoFilterRowValues();
			};
			VelvotraHelpProvider.AddHelpProvider(this.lpFilters, "DevExPanelFilter");
			VelvotraHelpProvider.AddHelpProvider(this.lpControlInspector, "DevExPanelConfig");
			VelvotraHelpProvider.AddHelpProvider(this.dpWorkArea, "ReestrCommon");
			VelvotraHelpProvider.AddHelpProvider(this.dgPlan, "ReestrSearch");
			// Runs after InitializeComponent, so dgMain and its summary items already exist to be
			// renamed.
			FormTotalSummary();
		}

		/// <summary>
		/// The count column shows the number of grid rows. The Valvatra system uses PlanPosNumber as
		/// the count column, to match FormTotalSummary. Every other summary item reads a plan-wide
		/// total from the first row, so each row is expected to carry the same PlanTotalSum and
		/// PlanTotalEconomySum. Any field other than EconomySum shows PlanTotalSum.
		/// </summary>
		private void dgMain_CustomSummary(object sender, CustomSummaryEventArgs e)
		{
			GridSummaryItem gridSummaryItem = e.Item as GridSummaryItem;
			if (gridSummaryItem != null && ((!IsValvatra && gridSummaryItem.FieldName == "PosCode") || (IsValvatra && gridSummaryItem.FieldName == "PlanPosNumber")))
			{
				// The count summary shows the grid's row count as text, for example "42".
				e.TotalValue = $"{GridDataRowCount()}";
				return;
			}

			// Null when the grid is bound to anything other than a DataTable, which leads to the
			// fallback branch.
			var table = dgMain.ItemsSource as DataTable;

			if (gridSummaryItem != null && table is DataTable && table.Rows.Count > 0)
			{
				// The values are formatted as currency in the current culture. For example, a
				// first-row PlanTotalSum of 1500 gives the currency form of 1500 for every
				// non-EconomySum summary field.
				e.TotalValue = ((gridSummaryItem.FieldName == "EconomySum") ? $"{table.Rows[0]["PlanTotalEconomySum"]:C}" : $"{table.Rows[0]["PlanTotalSum"]:C}");
			}
			else
			{
				// Used when no table is bound or it has no rows.
				e.TotalValue = " 0р.";
			}
		}

		/// <summary>
		/// Valvatra numbers positions with PlanPosNumber instead of PosCode. The count summary is
		/// moved to that field so dgMain_CustomSummary matches it.
		/// </summary>
		private void FormTotalSummary()
		{
			if (IsValvatra)
			{
				foreach (GridSummaryItem gridSummaryItem in dgMain.TotalSummary)
				{
					if (gridSummaryItem.FieldName == "PosCode")
					{
						gridSummaryItem.FieldName = "PlanPosNumber";
					}
				}
			}
		}

		/// <summary>
		/// Runs after grid parameters are loaded. It re-adds each saved filter field to the filter
		/// panel, then replaces the cell template of each link column with its clickable template
		/// from the grid resources when the user holds the matching permission. Columns not present
		/// in the current layout are skipped.
		/// </summary>
		protected override void LoadGridParamsAdditionalActions()
		{
			if (this.FiltersItems != null)
			{
				foreach (string fieldName in this.FiltersItems)
				{
					// Saved filter fields whose column no longer exists are ignored instead of
					// failing.
					if (this.dgMain.Columns[fieldName] != null)
					{
						this.stackPanelDropTarget.AddFilterItem(this.dgMain.Columns[fieldName]);
					}
				}
			}

			if (Velvotra.Security.PermissionSet.LocalPermissions["Order", "UseOrdersDirectoryWPF"] && this.dgMain.Columns["OrderLink"] != null)
			{
				this.dgMain.Columns["OrderLink"].CellTemplate = (this.dgMain.Resources["OrderCellTemplate"] as System.Windows.DataTemplate);
			}

			if (Velvotra.Security.PermissionSet.LocalPermissions["Order", "UseOrdersDirectoryWPF"] && this.dgMain.Columns["CanceledOrderLink"] != null)
			{
				this.dgMain.Columns["CanceledOrderLink"].CellTemplate = (this.dgMain.Resources["CanceledOrderCellTemplate"] as System.Windows.DataTemplate);
			}

			if (Velvotra.Security.PermissionSet.LocalPermissions["Competition", "UseCompetitionsDirectoryWPF"] && this.dgMain.Columns["CompetitionLink"] != null)
			{
				this.dgMain.Columns["CompetitionLink"].CellTemplate = (this.dgMain.Resources["CompetitionCellTemplate"] as System.Windows.DataTemplate);
			}

			if (Velvotra.Security.PermissionSet.LocalPermissions["Competition", "UseCompetitionsDirectoryWPF"] && this.dgMain.Columns["CanceledCompetitionLink"] != null)
			{
				this.dgMain.Columns["CanceledCompetitionLink"].CellTemplate = (this.dgMain.Resources["CanceledCompetitionCellTemplate"] as System.Windows.DataTemplate);
			}

			// The dogovor link needs either the register or the qualifiers permission.
			if ((Velvotra.Security.PermissionSet.LocalPermissions["Dogovor", "UseDogovorRegister"] || Velvotra.Security.PermissionSet.LocalPermissions["Dogovor", "UseDogovorQualifiers"]) && this.dgMain.Columns["DogovorLink"] != null)
			{
				this.dgMain.Columns["DogovorLink"].CellTemplate = (this.dgMain.Resources["DogovorCellTemplate"] as System.Windows.DataTemplate);
			}

			if (Velvotra.Security.PermissionSet.LocalPermissions["Contracts", "UseContractsRegisterWPF"] && this.dgMain.Columns["ContractLink"] != null)
			{
				this.dgMain.Columns["ContractLink"].CellTemplate = (this.dgMain.Resources["ContractCellTemplate"] as System.Windows.DataTemplate);
			}

			if (Velvotra.Security.PermissionSet.LocalPermissions["Limits", "ViewLimitsWPF"] && this.dgMain.Columns["QualifierCodes"] != null)
			{
				this.dgMain.Columns["QualifierCodes"].CellTemplate = (this.dgMain.Resources["LimitsCellTemplate"] as System.Windows.DataTemplate);
			}

			// The position-number link template applies whenever the column exists, with no
			// permission check.
			if (this.dgMain.Columns["OOSTenderPlanPostionReestrNumber"] != null)
			{
				this.dgMain.Columns["OOSTenderPlanPostionReestrNumber"].CellTemplate = (this.dgMain.Resources["OOSPostionNumberCellTemplate"] as System.Windows.DataTemplate);
			}

			if (Velvotra.Security.PermissionSet.LocalPermissions["CoopCompTemplate", "UseCoopCompTemplate"] && this.dgMain.Columns["CoopCompTemplateLink"] != null)
			{
				this.dgMain.Columns["CoopCompTemplateLink"].CellTemplate = (this.dgMain.Resources["CoopCompTemplateCellTemplate"] as System.Windows.DataTemplate);
			}

			if (Velvotra.Security.PermissionSet.LocalPermissions["PurchasePlan", "UsePurchasePlan"] && this.dgMain.Columns["PurchasePlanPosLink"] != null)
			{
				this.dgMain.Columns["PurchasePlanPosLink"].CellTemplate = (this.dgMain.Resources["PurchasePlanCellTemplate"] as System.Windows.DataTemplate);
			}

			if (Velvotra.Security.PermissionSet.LocalPermissions["PreliminaryOrder", "UsePreliminaryOrder"] && this.dgMain.Columns["PreliminaryOrderLink"] != null)
			{
				this.dgMain.Columns["PreliminaryOrderLink"].CellTemplate = (this.dgMain.Resources["PreliminaryOrderCellTemplate"] as System.Windows.DataTemplate);
			}
		}
	}
}
