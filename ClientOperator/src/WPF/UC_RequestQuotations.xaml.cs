/*
 * Shows request quotations in a DevExpress grid hosted by the shared CustomUserControl base,
 * supplying it with this view's grid, filter drop panel, docking manager, toolbar, page counter
 * and the "GridData" async data provider. The constructor builds the XAML, then hooks grid layout
 * serialization and filter-panel updates into base-class handlers. Overrides adjust filtering for
 * the customer name column, and the view button opens a modal details window for the selected
 * row's Id.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using System.Linq;
using DevExpress.Xpf.Grid;
using DevExpress.Data;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Core.Serialization;
using DevExpress.Xpf.Bars;
using Velvotra.Common;
using Velvotra.Config;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Messages;
using Velvotra.Messages.Entities.Interfaces;
using Velvotra.Client.Operator.WPF.RequestQuotations;


namespace Velvotra.Client.Operator.WPF
{
	/// <summary>
	/// Логика взаимодействия для UC_RequestQuotations.xaml
	/// </summary>
	public partial class UC_RequestQuotations : CustomUserControl, ITools
	{
		public override GridControl dgMain
		{
			get { return dgCustomerReports; }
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

		protected override string InternalDataProviderMethodName
		{
			get { return "GetRequestQuotationsData"; }
		}

		protected override string synchronizeColumnsParametrName
		{
			get { return "ClientOperator_RequestQuotations"; }
		}

	    /// <summary>
	    /// Rows are keyed by "Id"; BtnView_OnClick casts the same column to int, so it must hold
	    /// integer values.
	    /// </summary>
	    protected override string UniqueColumnName
		{
			get { return "Id"; }
		}

		public override AsyncObjectDataProvider InternalDataProvider
		{
			// The "as" cast yields null if the resource is missing or of another type.
			get { return Resources["GridData"] as AsyncObjectDataProvider; }
		}

		public MainForm MainForm { get; set; }

		public static readonly DependencyProperty IsDataLoadingProperty =
			DependencyProperty.Register("IsDataLoading", typeof (bool), typeof (UC_RequestQuotations), new PropertyMetadata(default(bool)));

		public bool IsDataLoading
		{
			get { return (bool) GetValue(IsDataLoadingProperty); }
			set { SetValue(IsDataLoadingProperty, value); }
		}

		private MyBackgroundWorker _myBackgroundWorker = new MyBackgroundWorker();

		public UC_RequestQuotations() : base("RequestQuotations")
		{
		    // The default filter column is read from the parameter store before
		    // InitializeComponent builds the XAML.
		    DEFAULT_FILTER_COLUMN_NAME = Parameters.Instance.GetValue("DefaultFilterColumnCompetitionsList");
			InitializeComponent();

            // Raised after InitializeComponent so bindings created from the XAML re-read
            // FilterDictionary.
            OnPropertyChanged("FilterDictionary");

			// Routes saving and restoring of grid collection items, such as columns, through the
			// base delegates.
			dgMain.AddHandler(DXSerializer.ShouldSerializeCollectionItemEvent,
							  new XtraShouldSerializeCollectionItemEventHandler(ShouldSerializeCollectionItemDelegate));
			dgMain.AddHandler(DXSerializer.CreateCollectionItemEvent, new XtraCreateCollectionItemEventHandler(CreatecollectionItemDelegate));

			// Any value change in the filter drop panel refreshes the values shown in the grid's
			// auto-filter row.
			stackPanelDropTarget.ValueUpdated += delegate { RefreshAutoFilterRowValues(); };
			VelvotraHelpProvider.AddHelpProvider(lpFilters, "DevExPanelFilter");
			VelvotraHelpProvider.AddHelpProvider(lpControlInspector, "DevExPanelConfig");
            VelvotraHelpProvider.AddHelpProvider(dpWorkArea, "ReestrCommon");
			VelvotraHelpProvider.AddHelpProvider(dgCustomerReportsView, "ReestrSearch");
		}
        private void DgCustomerReports_OnSelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
        }
		private void dgMain_CustomSummary(object sender, CustomSummaryEventArgs e)
		{
			// Every GridSummaryItem total is replaced by the row count as text; other summary
			// items keep their computed value.
			if (e.Item is GridSummaryItem)
			{
				e.TotalValue = string.Format("{0}", GridDataRowCount());
				return;
			}
		}

		protected override void LoadGridParamsAdditionalActions()
		{
			if (FiltersItems != null)
			{
				// Saved filter names with no matching grid column are skipped, so AddFilterItem
				// never receives a null column.
				foreach (string item in FiltersItems.Where(key => dgMain.Columns[key] != null))
				{
					stackPanelDropTarget.AddFilterItem(dgMain.Columns[item]);
				}
			}
		}

		private void AdditionalData_OnDataChanged(object sender, EventArgs e)
		{
			// The shared handler runs first and only then is IsConstructed cleared.
			AdditionalData_DataChanged(sender, e); IsConstructed = false;
		}


		protected override void SetFilterItemDataFromCellValue(FilterData filterData)
		{
			// The match ignores case: a focused "Cust_Name" cell fills the filter combo with that
			// row's CustomerId, not the displayed name.
			if (dgMain.CurrentColumn.FieldName.ToLower() == "cust_name")
			{
				filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("CustomerId").ToString();
			}
		}

		protected override void ApplyAutoFilterTemplates()
		{
			// Base templates apply only when column metadata exists, but row selection mode is set
			// in both cases.
			if ((ColumnsDataDB != null) && (ColumnsDataDB.Length > 0))
			{
				base.ApplyAutoFilterTemplates();
				// The customer name column gets a button-type filter control.
				if (dgMain.Columns["Cust_Name"] != null) dgMain.Columns["Cust_Name"].Tag = FilterControlType.Button;
			}
			dgMain.SelectionMode = MultiSelectMode.Row;
		}

		protected override void ApplyColumnsPremissionsScheme()
		{
		}

		private void BbiView_OnItemClick(object sender, ItemClickEventArgs e)
		{
		}

		private void BtnView_OnClick(object sender, RoutedEventArgs e)
		{
			DataRowView item = dgCustomerReports.SelectedItem as DataRowView;
			// With no selected row, or a selection that isn't a DataRowView, no window opens.
			if (item == null)
				return;
			Wnd_RequestQuotation wnd = new Wnd_RequestQuotation((int) item["Id"]);
			// ShowDialog blocks this handler until the details window closes.
			wnd.ShowDialog();
		}
	}
}
