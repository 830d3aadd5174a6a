/*
 * Registry tab for rationing orders, built on `CustomUserControl`. The overrides hand the base
 * class this control's grid, filter drop target, dock and bar managers, page counter, panels and
 * toolbar. They also supply the names it needs: the data provider method, the column settings name
 * and the unique row column. The base is built with "Rationing". The constructor then hooks the
 * grid's layout-serialization events and refreshes auto-filter row values whenever the filter
 * panel changes. After grid parameters load, saved filter keys that match a grid column become
 * filter-panel items.
 */
using System.Linq;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core.Serialization;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Messages.Entities.Interfaces;

namespace Velvotra.Client.Operator.WPF
{
    /// <summary>
    /// Реестр приказов о нормировании (вкладка «Приказы о нормировании»).
    /// </summary>
    public partial class UC_Rationing : CustomUserControl, ITools
    {
        public override GridControl dgMain
        {
            get { return dgRationing; }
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

        /// <summary>
        /// Метод SqlDataProvider, отдающий страницу реестра.
        /// </summary>
        protected override string InternalDataProviderMethodName
        {
            // Name of the data provider method that returns a page of this registry.
            get { return "GetRationing"; }
        }

        protected override string synchronizeColumnsParametrName
        {
            // Setting name the base class uses for this registry's columns.
            get { return "ClientOperator_Rationing"; }
        }

        protected override string UniqueColumnName
        {
            // Grid rows are identified by the `Rationing_Id` column.
            get { return "Rationing_Id"; }
        }

        public override AsyncObjectDataProvider InternalDataProvider
        {
            // Taken from the XAML resource "GridData". The `as` cast gives null if that resource
            // is missing or of another type.
            get { return Resources["GridData"] as AsyncObjectDataProvider; }
        }

        public UC_Rationing() : base("Rationing")
        {
            InitializeComponent();

            // Raised after InitializeComponent, so bindings to `FilterDictionary` are read again.
            OnPropertyChanged("FilterDictionary");
            // Collection-item serialization of the grid layout is handled by the delegates these
            // two events are given.
            dgMain.AddHandler(DXSerializer.ShouldSerializeCollectionItemEvent, new XtraShouldSerializeCollectionItemEventHandler(ShouldSerializeCollectionItemDelegate));
            dgMain.AddHandler(DXSerializer.CreateCollectionItemEvent, new XtraCreateCollectionItemEventHandler(CreatecollectionItemDelegate));
            //Реагирует на событие изменения фильтров.
            stackPanelDropTarget.ValueUpdated += (s, e) => RefreshAutoFilterRowValues();
        }

        protected override void LoadGridParamsAdditionalActions()
        {
            // Nothing is added when `FiltersItems` is null, and keys without a matching grid
            // column are skipped.
            if (FiltersItems != null)
                foreach (string key in FiltersItems.Where(key => dgMain.Columns[key] != null))
                    stackPanelDropTarget.AddFilterItem(dgMain.Columns[key]);
        }
    }
}
