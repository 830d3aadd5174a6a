/*
 * Shows tickets in a grid and adds ticket actions to the shared CustomUserControl base. The
 * property overrides hand the base this control's XAML elements, the "GridData" data provider
 * resource and the key names it works with. Every row action first reads the selected grid row as
 * a DataRowView and takes its TicketId. The actions open the edit dialog, ask the server to change
 * the ticket's status, show the ticket's journal, or raise TicketEntityClick for the host to
 * handle. Selection changes re-announce the two properties that depend on the current row so that
 * bound buttons re-evaluate them.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Input;
using Velvotra.Common.WPF.Customer;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Config;
using Velvotra.Data;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Security;
using Velvotra.Messages.Entities.Interfaces;

namespace Velvotra.Common.WPF.Ticket
{
    /// <summary>
    /// Логика взаимодействия для UC_Ticket.xaml
    /// </summary>
    public partial class UC_Ticket : CustomUserControl, ITools
    {
        /// <summary>
        /// Backing store for IsDataLoading, which defaults to false.
        /// </summary>
        public static readonly DependencyProperty IsDataLoadingProperty = DependencyProperty.Register("IsDataLoading",
                                                                                                      typeof(bool),
                                                                                                      typeof(Wnd_TicketList),
                                                                                                      new PropertyMetadata(false));

        private readonly MyBackgroundWorker _myBackgroundWorker = new MyBackgroundWorker();

        /// <summary>
        /// These overrides map the base class's grid, panel, toolbar and page-counter members to
        /// the named elements created by InitializeComponent.
        /// </summary>
        public override DevExpress.Xpf.Grid.GridControl dgMain { get { return dgTickets; } }

        public override StackPanelDropTarget stackPanelDropTarget { get { return spdtFilterPanel; } }

        public override DevExpress.Xpf.Docking.DockLayoutManager dockLM { get { return dockLayoutManager; } }

        public override DevExpress.Xpf.Bars.BarManager bm { get { return barManager; } }

        public override UC_PageCounter pageCounter { get { return PageCounter; } }

        public override DevExpress.Xpf.Docking.LayoutPanel FiltersPanel { get { return lpFilters; } }

        public override DevExpress.Xpf.Docking.LayoutPanel ControlInspectorPanel { get { return lpControlInspector; } }

        public override DevExpress.Xpf.Bars.Bar ToolbarPanel { get { return tbToolbar; } }

        protected override string InternalDataProviderMethodName
        {
            get
            {
                return "GetTicketsData";
            }
        }

        protected override string synchronizeColumnsParametrName
        {
            get
            {
                return "ClientOperator_Tickets_WPF";
            }
        }

        /// <summary>
        /// TicketId is the row key, and it is the same column that Edit, the status buttons and
        /// history read.
        /// </summary>
        protected override string UniqueColumnName
        {
            get
            {
                return "TicketId";
            }
        }

        public override AsyncObjectDataProvider InternalDataProvider
        {
            get
            {
                // The provider is looked up by key in this control's Resources, and the as cast
                // yields null if the entry is absent or of another type.
                return Resources["GridData"] as AsyncObjectDataProvider;
            }
        }

        public bool IsDataLoading
        {
            get { return (bool)GetValue(IsDataLoadingProperty); }
            set { SetValue(IsDataLoadingProperty, value); }
        }

        public bool GetInWorkbtnReadOnly
        {
            get
            {
                // This is true only when exactly one row is selected and its TicketStatus is
                // "SENT". No selection, several selected rows or any other status give false.
                if (dgMain?.SelectedItems?.Count == 1)
                {
                    return (String)(dgMain?.SelectedItem as DataRowView)?["TicketStatus"] ==  "SENT";
                }
                return false;
            }

        }

        public bool GoToSourceEnable
        {
            get
            {
                if (dgMain?.SelectedItems?.Count == 1)
                {
                    // A row qualifies only when EntityId is not DBNull and its text is non-empty,
                    // so a null column and an empty value both disable the action.
                    if ((dgMain?.SelectedItem as DataRowView)?.Row.IsNull("EntityId") == false)
                    {
                        return !string.IsNullOrEmpty((dgMain?.SelectedItem as DataRowView)["EntityId"].ToString());
                    }
                }
                return false;
            }

        }

        public bool CloseTicketVisibility
        {
            get
            {
                // The permission is read fresh on every get from the local permission set.
                return PermissionSet.LocalPermissions["Ticket", "AllowCloseTicket"];
            }
        }

        public UC_Ticket()
            : base("Tickets")
        {
            InitializeComponent();

            // This notifies bindings of FilterDictionary once the markup has been loaded.
            OnPropertyChanged("FilterDictionary");

            // These hook DevExpress layout serialization on the grid, so the inherited delegates
            // decide which collection items are saved and how they are rebuilt when a layout is
            // restored.
            dgMain.AddHandler(DevExpress.Xpf.Core.Serialization.DXSerializer.ShouldSerializeCollectionItemEvent, new DevExpress.Xpf.Core.Serialization.XtraShouldSerializeCollectionItemEventHandler(ShouldSerializeCollectionItemDelegate));
            dgMain.AddHandler(DevExpress.Xpf.Core.Serialization.DXSerializer.CreateCollectionItemEvent, new DevExpress.Xpf.Core.Serialization.XtraCreateCollectionItemEventHandler(CreatecollectionItemDelegate));

            // Whenever a value in the filter drop panel changes, the grid's auto-filter row is
            // refreshed to match.
            stackPanelDropTarget.ValueUpdated += (s, e) => RefreshAutoFilterRowValues();

            // Each panel and the grid get their own help topic key.
            VelvotraHelpProvider.AddHelpProvider(lpFilters, "DevExPanelFilter");
            VelvotraHelpProvider.AddHelpProvider(lpControlInspector, "DevExPanelConfig");
            VelvotraHelpProvider.AddHelpProvider(dpWorkArea, "ReestrCommon");
            VelvotraHelpProvider.AddHelpProvider(dgTickets, "ReestrSearch");
        }

        private void DgTickets_OnSelectionChanged(object sender, DevExpress.Xpf.Grid.GridSelectionChangedEventArgs e)
        {
            // Both properties depend on the current selection, so they are re-raised on every
            // change.
            OnPropertyChanged("GetInWorkbtnReadOnly");
            OnPropertyChanged("GoToSourceEnable");
        }

        protected override void ApplyAutoFilterTemplates()
        {
            // Without column metadata there is nothing to template, so even the base step is
            // skipped.
            if (ColumnsDataDB == null || ColumnsDataDB.Length == 0)
                return;

            base.ApplyAutoFilterTemplates();

            // The Tag is set after the base call, so Cust_Name uses the undoable text box filter
            // even if the base assigned something else.
            if (dgMain.Columns["Cust_Name"] != null)
                dgMain.Columns["Cust_Name"].Tag = FilterControlType.TextBoxUndo;
        }

        private void Control_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        private void DgTicketsView_KeyUp(object sender, KeyEventArgs e)
        {
            // The Enter key opens the same edit dialog as a double-click.
            if (e.Key == Key.Return)
                Edit();
        }

        private void DgTicketsView_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Only left-button double-clicks open the editor.
            if (e.ChangedButton == MouseButton.Left)
                Edit();
        }

        private void Edit()
        {
            // With no selected row this does nothing. The dialog is modal, and unlike create, the
            // grid is not refreshed afterwards.
            if (dgMain.SelectedItem is DataRowView queries)
            {
                var wndQueryEdit = new Wnd_TicketEdit(Convert.ToInt32(queries["TicketId"]),true);
                wndQueryEdit.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                wndQueryEdit.ShowDialog();
            }
        }

        private void btnCreate_Click(object sender, RoutedEventArgs e)
        {
            Wnd_TicketEdit wndTicketEdit = new Wnd_TicketEdit();
            Nullable<Boolean> dialogResult = wndTicketEdit.ShowDialog();
            // ShowDialog returns bool?, so only an explicit true refreshes the grid, while false
            // or null leave it unchanged.
            if (dialogResult == true)
            {
                RefreshData();
            }

        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            Edit();
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnGetInWork_Click(object sender, RoutedEventArgs e)
        {
            if (dgMain.SelectedItem is DataRowView record)
            {
                // The server returns a list of errors for the move to INWORK. Any errors are
                // shown, and the grid is refreshed either way so it reflects the server's state.
                var lstErrors = ServerProxyCommon.Instance.ChangeTicketStatus(Convert.ToInt32(record["TicketId"]), "INWORK");
                if (lstErrors != null && lstErrors.Count > 0)
                {
                    GeneralMethods.ShowCheckResults(lstErrors);
                }
                RefreshData();
            }
        }

        public event EventHandler<TicketEntityEventArgs> TicketEntityClick;

        protected virtual void OnTicketEntityClickClick(object sender, TicketEntityEventArgs e)
        {
            // With no subscribers the null-conditional call does nothing.
            TicketEntityClick?.Invoke(sender, e);
        }

        private void btnGoToSource_Click(object sender, RoutedEventArgs e)
        {
            // Both TicketId and EntityTypeId must be non-null. The entity passed to subscribers is
            // built from the entity type id and the ticket id.
            if (dgMain.SelectedItem is DataRowView record && !record.Row.IsNull("TicketId") && !record.Row.IsNull("EntityTypeId"))
            {
                var oEntity = new TicketEntity(Convert.ToInt32(record["EntityTypeId"]), Convert.ToInt32(record["TicketId"]));
                OnTicketEntityClickClick(this, new TicketEntityEventArgs(oEntity));
            }
        }

        private void btnCloseTicket_Click(object sender, RoutedEventArgs e)
        {
            if (dgMain.SelectedItem is DataRowView record)
            {
                // This works like taking a ticket into work but sends the "CLOSE" status, and it
                // also refreshes even when errors were reported.
                var lstErrors = ServerProxyCommon.Instance.ChangeTicketStatus(Convert.ToInt32(record["TicketId"]), "CLOSE");
                if (lstErrors != null && lstErrors.Count > 0)
                {
                    GeneralMethods.ShowCheckResults(lstErrors);
                }
                RefreshData();
            }
        }

        private void btnHistory_Click(object sender, RoutedEventArgs e)
        {
            if (dgMain.SelectedItem is DataRowView record)
            {
                // The journal is requested by the entity kind "Ticket" plus the id, and a null
                // result shows no window.
                var items = ServerProxyCommon.Instance.GetWebDocJournalRootData("Ticket", Convert.ToInt32(record["TicketId"]));
                if (items != null)
                {
                    // The history window opens modally, with its data shown and this control set
                    // as its owner.
                    Wnd_History wnd = new Wnd_History(items);
                    wnd.ShowData = true;
                    wnd.Title = "История обращения";
                    wnd.OwnerAny = this;
                    wnd.ShowDialog();
                }
            }
        }
    }
}
