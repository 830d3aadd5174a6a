/*
 * Shows the customer agreements register through the shared register base class. The overrides
 * hand that base the XAML grid, panels and toolbar, and also the name of the server data method,
 * the layout settings key and the row key column. A register description from the server can
 * replace the columns. SetRegisterData only stores the description, and FillRegisterParameters
 * later uses it to rebuild the columns and reload, so it must follow SetRegisterData.
 * ShowFilteredData replaces all current filters with the given ones and reloads.
 */
using System.Data;
using System.Linq;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core.Serialization;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Messages;
using Velvotra.Messages.Entities.Interfaces;
using Velvotra.Messages.Entities.UITableSettings;

namespace Velvotra.Client.Operator.WPF.CustomersAgreements
{
    /// <summary>
    /// Реестр соглашений заказчиков; колонки задаёт описание реестра с сервера (RegisterDataClass).
    /// </summary>
    public partial class UC_CustomerAgreements : CustomUserControl, ITools, IRegisters
    {
        /// <summary>
        /// These element overrides only return named XAML elements. The base class reaches the
        /// grid, filter panel, docking, bars and page counter through them.
        /// </summary>
        public override GridControl dgMain
        {
            get { return dgCustomerAgreements; }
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
            get { return "GetCustomerAgreement223ReestrData"; }
        }

        protected override string synchronizeColumnsParametrName
        {
            get { return "ClientOperator_CustomerAgreements"; }
        }

        /// <summary>
        /// Name of the row key column that is handed to the base class.
        /// </summary>
        protected override string UniqueColumnName
        {
            get { return "CustomerAgreement_Id"; }
        }

        public override AsyncObjectDataProvider InternalDataProvider
        {
            // The GridData resource is declared in the XAML, and the as-cast gives null if it is
            // missing or of another type.
            get { return Resources["GridData"] as AsyncObjectDataProvider; }
        }

        private RegisterDataClass _registerData;

        public bool IsRegister { get; set; }

        public UC_CustomerAgreements() : base("CustomerAgreement223")
        {
            InitializeComponent();

            // Raises the change notice once InitializeComponent has created the bindings, so that
            // anything bound to FilterDictionary reads it again.
            OnPropertyChanged("FilterDictionary");
            // These two handlers link serialization of the grid's collection items to the base
            // class delegates.
            dgMain.AddHandler(DXSerializer.ShouldSerializeCollectionItemEvent, new XtraShouldSerializeCollectionItemEventHandler(ShouldSerializeCollectionItemDelegate));
            dgMain.AddHandler(DXSerializer.CreateCollectionItemEvent, new XtraCreateCollectionItemEventHandler(CreatecollectionItemDelegate));
            //Реагирует на событие изменения фильтров.
            stackPanelDropTarget.ValueUpdated += (s, e) => RefreshAutoFilterRowValues();
        }

        protected override void LoadGridParamsAdditionalActions()
        {
            // Only saved filter keys that still match a grid column go back into the filter panel.
            // Keys of removed columns are skipped.
            if (FiltersItems != null)
                foreach (string key in FiltersItems.Where(key => dgMain.Columns[key] != null))
                    stackPanelDropTarget.AddFilterItem(dgMain.Columns[key]);
        }

        /// <summary>
        /// Описание реестра (заголовок, колонки), полученное с сервера.
        /// </summary>
        public void SetRegisterData(RegisterDataClass registerData)
        {
            _registerData = registerData;
            // Nothing is rebuilt here, and the grid keeps its columns until FillRegisterParameters
            // is called.
            IsRegister = true;
        }

        /// <summary>
        /// Строит колонки грида по описанию реестра и загружает данные.
        /// </summary>
        public void FillRegisterParameters()
        {
            // Every existing column is dropped, including any restored from a saved layout.
            dgMain.Columns.Clear();
            // Columns are added by ascending VisibleIndex, for example indexes 2, 0, 1 are added
            // as 0, 1, 2.
            foreach (var column in _registerData.ColumnsData.OrderBy(c => c.VisibleIndex))
                dgMain.Columns.Add(new GridColumn { FieldName = column.FieldName, Header = column.Header, VisibleIndex = column.VisibleIndex });
            RefreshData();
        }

        public void ShowFilteredData(FilterData filterData)
        {
            ShowFilteredData(new[] { filterData });
        }

        public void ShowFilteredData(FilterData[] filterData)
        {
            // Clearing first makes the new set replace the old one instead of merging. For a
            // duplicate FieldName, the last entry wins.
            ClearFilter();
            foreach (var filter in filterData)
                FilterDictionary[filter.FieldName] = filter;
            // The auto filter row is updated before the reload so that it shows the new values.
            RefreshAutoFilterRowValues();
            RefreshData();
        }

        public object GetCurrentRowCellValue(string fieldName)
        {
            // Returns null when no row is selected. The DataRowView indexer throws for a column
            // name the view lacks.
            return (dgMain.SelectedItem as DataRowView)?[fieldName];
        }
    }
}
