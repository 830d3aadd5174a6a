/*
 * Shows a grid of competitions whose rows come from the asynchronous provider in the GridData
 * resource, and acts on the focused or selected rows through toolbar buttons, menu items and
 * clickable cells. The overridden properties hand the base CustomUserControl the grid, panels, bar
 * manager and page counter. The overridden hooks adjust cell templates, filter control types and
 * button and column visibility from local permissions. Most handlers read Comp_Id, Type,
 * Comp_Status and CompCode from a DataRowView, check ownership or a permission, call
 * ServerProxyCommon and then call RefreshData. Signing runs inside the wait indicator window's
 * background worker, which shares the selected rows and the progress text with three callbacks
 * here, while contract, plan and order cell clicks and ticket creation are passed outward as
 * events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;
using DevExpress.Data;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Core.Serialization;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using Velvotra.Client.Common.WPF.Competition.Factory;
using Velvotra.Client.Common.WPF.Competition.ViewModel;
using Velvotra.Common;
using Velvotra.Common.Competition;
using Velvotra.Common.WPF;
using Velvotra.Common.WPF.Competition;
using Velvotra.Common.WPF.CompetitionDocuments;
using Velvotra.Common.WPF.Customer;
using Velvotra.Common.WPF.Signs;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Config;
using Velvotra.Cryptography.Exceptions;
using Velvotra.Cryptography.Providers;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Competition;
using Velvotra.Messages.Entities.Interfaces;
using Velvotra.Security;
using CompetitionType = Velvotra.Common.Constants.CompetitionType;

namespace Velvotra.Client.Operator.WPF.Competitions
{
    /// <summary>
    /// Interaction logic for ZMO.
    /// </summary>
    public partial class UC_ZMOCompetitions : CustomUserControl, ITools
    {
        #region В Занчениях

        /// <summary>
        /// Окно-индикатор для операций с подпись заявкок.
        /// </summary>
        private Wnd_WaitIndicator _wndWaitIndicator;

        /// <summary>
        /// Runs the pre-delete server checks for btnDeleteComp_Click in the background; its
        /// completion callback is where the deletions, the grid refresh and the reset of
        /// IsMainDataLoading happen.
        /// </summary>
        private MyBackgroundWorker _myBackgroundWorker;

        public MainForm MainForm { get; set; }

        #endregion


        #region Конструкторы

        public UC_ZMOCompetitions()
            : base("ZMOCompetitions")
        {
            // The wait indicator created here can be replaced later, since btnSign_Click creates a
            // new one whenever this field is null.
            _wndWaitIndicator = new Wnd_WaitIndicator();
            _myBackgroundWorker = new MyBackgroundWorker();
            // The default filter column is read from the application parameter
            // DefaultFilterColumnCompetitionsList before InitializeComponent, so it is already set
            // when the XAML elements are created and bound.
            DEFAULT_FILTER_COLUMN_NAME = Parameters.Instance.GetValue(
                "DefaultFilterColumnCompetitionsList");

            this.InitializeComponent();
            // Raising the notification after InitializeComponent makes bindings created by the
            // XAML read FilterDictionary again now that the control exists.
            this.OnPropertyChanged("FilterDictionary");

            // DXSerializer raises these two events while the grid layout is saved and restored:
            // the first decides whether a collection item is written, the second creates the item
            // when a saved layout is read back.
            this.dgMain.AddHandler(DXSerializer.ShouldSerializeCollectionItemEvent,
                new XtraShouldSerializeCollectionItemEventHandler
                    (this.ShouldSerializeCollectionItemDelegate));
            this.dgMain.AddHandler(DXSerializer.CreateCollectionItemEvent,
                new XtraCreateCollectionItemEventHandler(this.CreatecollectionItemDelegate));

            // Whenever a value in the filter drop panel changes, the grid's auto-filter row is
            // refreshed so both places show the same filter.
            this.stackPanelDropTarget.ValueUpdated += (s, e) => this.RefreshAutoFilterRowValues();

            // Each panel gets its own help topic key, so the filter panel, the settings panel, the
            // work area and the search view each lead to a different help topic.
            VelvotraHelpProvider.AddHelpProvider(lpFilters, "DevExPanelFilter");
            VelvotraHelpProvider.AddHelpProvider(lpControlInspector, "DevExPanelConfig");
            VelvotraHelpProvider.AddHelpProvider(dpWorkArea, "ReestrCommon");
            VelvotraHelpProvider.AddHelpProvider(dgCompetitionView, "ReestrSearch");
        }

        #endregion
        
        #region Мосты к UI

        /// <summary>
        /// The Users table is rebuilt before the base handler runs, so any filter data the base
        /// refreshes from the DataSet already holds the users of the currently selected agency.
        /// </summary>
        protected override void AdditionalData_DataChanged(object sender, EventArgs e)
        {
            PrepareAndGetUsersList();
            base.AdditionalData_DataChanged(sender, e);
        }

        /// <summary>
        /// These overrides tie the base class's members to the controls named in this view's XAML;
        /// renaming a control in the XAML means changing the matching override here.
        /// </summary>
        public override Bar ToolbarPanel
        {
            get { return tbToolbar; }
        }

        public override BarManager bm
        {
            get { return barManager; }
        }

        public override DockLayoutManager dockLM
        {
            get { return dockLayoutManager; }
        }

        public override StackPanelDropTarget stackPanelDropTarget
        {
            get { return spdtFilterPanel; }
        }

        public override LayoutPanel ControlInspectorPanel
        {
            get { return lpControlInspector; }
        }

        public override LayoutPanel FiltersPanel
        {
            get { return lpFilters; }
        }

        public override GridControl dgMain
        {
            get { return dgCompetition; }
        }

        public override UC_PageCounter pageCounter
        {
            get { return PageCounter; }
        }

        public override AsyncObjectDataProvider InternalDataProvider
        {
            // The provider is looked up in the control's resources by the key GridData; the as
            // cast yields null when the resource is missing or has another type.
            get { return Resources["GridData"] as AsyncObjectDataProvider; }
        }

        protected override string InternalDataProviderMethodName
        {
            // Names the method used to fill GridData with competition rows.
            get { return "GetZMOCompetitionsData"; }
        }

        protected override string synchronizeColumnsParametrName
        {
            // Parameter name under which this grid's column set is synchronized.
            get { return "ClientOperator_ZMOCompetition_WPF"; }
        }

        protected override string UniqueColumnName
        {
            // Comp_Id is also the value every handler in this control reads from a row to address
            // a competition on the server.
            get { return "Comp_Id"; }
        }

        #endregion

        #region Синхронизация с сервером, асинхронная загрузка данных
        
        /// <summary>
        /// When a filter is taken from the focused cell, columns that display text are mapped to
        /// the hidden column holding their code, so the combo filter matches codes rather than
        /// captions. A click in Customers copies CustomersID, one in Competition_Type_Text copies
        /// Type, one in Comp_Status_Text copies Comp_Status and one in Errors copies ImageName. For
        /// any other column filterData is left as it came in.
        /// </summary>
        protected override void SetFilterItemDataFromCellValue(FilterData filterData)
        {
            switch (this.dgMain.CurrentColumn.FieldName)
            {
                case "Customers":   filterData.ComboBoxValues = this.dgMain.GetFocusedRowCellValue("CustomersID").ToString(); break;
                case "Competition_Type_Text": filterData.ComboBoxValues = this.dgMain.GetFocusedRowCellValue("Type").ToString(); break;
                case "Comp_Status_Text": filterData.ComboBoxValues = this.dgMain.GetFocusedRowCellValue("Comp_Status").ToString(); break;
                case "Errors": { filterData.ComboBoxValues = this.dgMain.GetFocusedRowCellValue("ImageName").ToString(); break; }
            }
        }

        /// <summary>
        /// Setting the template to null before assigning it again forces a real property change,
        /// because assigning an equal value to a dependency property raises no change. The cells
        /// are then rebuilt, and ReestrNumberETPCell_Loaded styles each label again for the
        /// reloaded data.
        /// </summary>
        protected override void ReLoadGridParamsAdditionalActions()
        {
            if (this.dgMain.Columns["ReestrNumberETP"] != null)
            {
                this.dgMain.Columns["ReestrNumberETP"].CellTemplate = null;
                this.dgMain.Columns["ReestrNumberETP"].CellTemplate = this.dgMain.Resources["ReestrNumberETPCellTemplate"] as DataTemplate;
            }
        }

        /// <summary>
        /// Runs after the saved grid settings are applied: it restores filter items into the filter
        /// panel and attaches the clickable cell templates. The permission conditions for the plan,
        /// contract and order templates match the ones ApplyColumnsPremissionsScheme uses to remove
        /// those columns, and each template is set only when the column still exists.
        /// </summary>
        protected override void LoadGridParamsAdditionalActions()
        {
            if (FiltersItems != null)
            {
                // Saved filter keys whose column no longer exists in the grid are skipped, so
                // stale entries never reach AddFilterItem.
                foreach (string key in FiltersItems.Where(key => this.dgMain.Columns[key] != null))
                {
                    this.stackPanelDropTarget.AddFilterItem(this.dgMain.Columns[key]);
                }
            }
            if (this.dgMain.Columns["ReestrNumberETP"] != null)
            {
                // Unlike ReLoadGridParamsAdditionalActions, the template is assigned directly here
                // without clearing it first.
                this.dgMain.Columns["ReestrNumberETP"].CellTemplate = this.dgMain.Resources["ReestrNumberETPCellTemplate"] as DataTemplate;
            }
            if (PermissionSet.LocalPermissions["Planning", "UsePlanningDirectory"] || PermissionSet.LocalPermissions["Planning", "UsePlan"])
            {
                if (this.dgMain.Columns["CompetitionPlan"] != null)
                {
                    this.dgMain.Columns["CompetitionPlan"].CellTemplate = this.dgMain.Resources["CompetitionPlanCellTemplate"] as DataTemplate;
                }
            }
            if (PermissionSet.LocalPermissions["Dogovor", "UseDogovorQualifiers"])
            {
                if (this.dgMain.Columns["CompetitionDogovor"] != null)
                {
                    this.dgMain.Columns["CompetitionDogovor"].CellTemplate = this.dgMain.Resources["CompetitionDogovorCellTemplate"] as DataTemplate;
                }
            }
            if (PermissionSet.LocalPermissions["Order", "UseOrdersDirectoryWPF"])
            {
                if (this.dgMain.Columns["CompetitionOrders"] != null)
                {
                    this.dgMain.Columns["CompetitionOrders"].CellTemplate = this.dgMain.Resources["CompetitionOrdersCellTemplate"] as DataTemplate;
                }
            }
        }

        /// <summary>
        /// Works only once column metadata in ColumnsDataDB is present. The base call runs first so
        /// the three Tag assignments after it override whatever filter control type the base chose:
        /// CompCode and ReestrNumberETP get a text box and Customers a multi-value editor. Row
        /// selection mode is set in every case, which lets several rows be selected for deletion,
        /// status change, signing and tickets.
        /// </summary>
        protected override void ApplyAutoFilterTemplates()
        {
            if (ColumnsDataDB != null && ColumnsDataDB.Length > 0)
            {
                base.ApplyAutoFilterTemplates();
                if (this.dgMain.Columns["CompCode"] != null)
                {
                    this.dgMain.Columns["CompCode"].Tag = FilterControlType.akTextBox;
                }
                if (this.dgMain.Columns["Customers"] != null)
                {
                    this.dgMain.Columns["Customers"].Tag = FilterControlType.akMultiEdit;
                }
                if (this.dgMain.Columns["ReestrNumberETP"] != null)
                {
                    this.dgMain.Columns["ReestrNumberETP"].Tag = FilterControlType.akTextBox; 
                }
            }
            this.dgMain.SelectionMode = MultiSelectMode.Row;
        }
        
        /// <summary>
        /// Rules run in order, and later ones can undo earlier ones. For a user with Add and
        /// EditAttribInCompList but without AllowWorkWithZMO, btnRequirements is shown by the
        /// EditAttribInCompList rule and hidden again by the AllowWorkWithZMO block. For a user
        /// with EditAttribInCompList but without Add, it is hidden by the first rule and never
        /// shown again, because the later rule needs both rights.
        /// </summary>
        protected override void ApplyColumnsPremissionsScheme()
        {
            if (!PermissionSet.LocalPermissions["ZMOCompetition", "Add"])
            {
                this.btnOrderParams.SetVisible(false);
                this.btnOrderCalendar.SetVisible(false);
                this.miOrderCalendar.SetVisible(false);
                this.btnRequirements.SetVisible(false);
            }

            this.btnDeleteComp.SetVisible(PermissionSet.LocalPermissions["ZMOCompetition", "Delete"]);

            // The users-queries button keeps its XAML visibility when either ViewUsersQueries or
            // Hold is granted and is hidden only when both are missing; the documentation button
            // follows the same pattern with Add or Hold.
            if (!PermissionSet.LocalPermissions["ZMOCompetition", "ViewUsersQueries"] && !PermissionSet.LocalPermissions["ZMOCompetition", "Hold"])
            {
                this.btnUsersQueries.SetVisible(false);
            }

            if (!PermissionSet.LocalPermissions["ZMOCompetition", "Add"] && !PermissionSet.LocalPermissions["ZMOCompetition", "Hold"])
            {
                this.btnDocumentation.SetVisible(false);
            }

            if (PermissionSet.LocalPermissions["ZMOCompetition", "EditAttribInCompList"] && PermissionSet.LocalPermissions["ZMOCompetition", "Add"])
            {
                this.btnRequirements.SetVisible(true);
            }

            // These four visibilities are set both ways from a single right or parameter, so their
            // XAML default does not matter; AllowCreateTicket comes from the UseHelpDesk parameter
            // rather than from a permission.
            this.btnCreateDogovor.SetVisible(PermissionSet.LocalPermissions["Dogovor", "CreateDogovorFromCompetition"]);
            this.btnCopyCompetition.SetVisible(PermissionSet.LocalPermissions["ZMOCompetition", "Copy"]);
            this.btnCreateTicket.SetVisible(AllowCreateTicket);
            this.miCreateTicket.SetVisible(AllowCreateTicket);

            #region Видимость кнопок при установке прав на ЖЦЗ

            // AllowWorkWithZMO acts as a master switch: placed after all other button rules, it
            // hides every listed button and menu item whatever the earlier rules decided.
            if (!PermissionSet.LocalPermissions["ZMOCompetition", "AllowWorkWithZMO"])
            {
                this.btnDeleteComp.SetVisible(false);
                this.btnSign.SetVisible(false);
                this.btnCertificate.SetVisible(false);
                this.btnChangeStatus.SetVisible(false);
                this.btnCheckCompetition.SetVisible(false);
                this.btnOrderHistory.SetVisible(false);
                this.miChangeStatus.SetVisible(false);
                this.miOrderHistory.SetVisible(false);
                this.btnOrderParams.SetVisible(false);
                this.btnOrderCalendar.SetVisible(false);
                this.miOrderCalendar.SetVisible(false);
                this.btnRequirements.SetVisible(false);
                this.btnUsersQueries.SetVisible(false);
                this.btnDocumentation.SetVisible(false);
                this.btnCreateDogovor.SetVisible(false);
                this.btnCopyCompetition.SetVisible(false);
                this.btnCreateTicket.SetVisible(false);
                this.miCreateTicket.SetVisible(false);
            }
            #endregion

            #region Отображение колонок в зависимости от доступных прав

            // Columns are removed from the grid rather than hidden, so later lookups by name
            // return null, and the null checks in LoadGridParamsAdditionalActions then skip
            // attaching templates to them.
            if (!PermissionSet.LocalPermissions["Order", "UseOrdersDirectoryWPF"])
            {
                if (this.dgMain.Columns["CompetitionOrders"] != null)
                {
                    this.dgMain.Columns.Remove(this.dgMain.Columns["CompetitionOrders"]);
                }
            }

            //нет прав на заявки, договор, план - убираем ячейки
            if (!PermissionSet.LocalPermissions["Contracts", "UseContractsFormation"] && !PermissionSet.LocalPermissions["Contracts", "UseContractsRegisterWPF"])
            {
                if (this.dgMain.Columns["contractsNumbers"] != null)
                {
                    this.dgMain.Columns.Remove(this.dgMain.Columns["contractsNumbers"]);
                }
            }
            if (!PermissionSet.LocalPermissions["Planning", "UsePlanningDirectory"] && !PermissionSet.LocalPermissions["Planning", "UsePlan"])
            {
                if (this.dgMain.Columns["CompetitionPlan"] != null)
                {
                    this.dgMain.Columns.Remove(this.dgMain.Columns["CompetitionPlan"]);
                }
            }
            if (!PermissionSet.LocalPermissions["Dogovor", "UseDogovorQualifiers"])
            {
                if (this.dgMain.Columns["CompetitionDogovor"] != null)
                {
                    this.dgMain.Columns.Remove(this.dgMain.Columns["CompetitionDogovor"]);
                }
            }
            #endregion
        }

        /// <summary>
        /// Является ли созданное торги торгами текущего пользователя.
        /// </summary>
        private bool IsCompetitionOwner()
        {
            // The logged-in user's id is compared with the row's User_Id after lowering both, so
            // case differences do not matter. With no current row the left side is null and the
            // result is false, so handlers that accept owner or permission then depend on the
            // permission alone.
            return (this.dgMain.CurrentItem as DataRowView)?.Row["User_Id"].ToString().ToLower() ==
                   GlobalOperatorInfo.UserInfo.UserId.ToLower();
        }
        #endregion

        #region DependencyProperty

        /// <summary>
        /// Backing dependency property for IsDataLoading, registered with a default of false.
        /// </summary>
        public static readonly DependencyProperty IsDataLoadingProperty =
            DependencyProperty.Register("IsDataLoading", typeof(bool), typeof(UC_ZMOCompetitions), new PropertyMetadata(false));

        public string DogovorButtonName
        {
            get
            {
                // Caption picked by the SystemUUID.IsRalrolioKrai flag between two fixed texts.
                return SystemUUID.IsRalrolioKrai ? "Создать контракт" : "Создать договор";
            }
        }

        public bool IsDataLoading
        {
            get { return (bool)GetValue(IsDataLoadingProperty); }
            set { SetValue(IsDataLoadingProperty, value); }
        }

        #endregion

        #region Процедуры заполнения и обновления таблицы пунктов меню в стороне

        /// <summary>
        /// Each read rebuilds the Users table and swaps it into the DataSet, so a binding that
        /// re-reads this property gets the users of the agency selected at that moment.
        /// </summary>
        public DataTable UsersTable
        {
            get { return this.PrepareAndGetUsersList(); }
        }

        /// <summary>
        /// Requires the DataContext to be an ObjectDataProvider whose Data is a DataSet; the casts
        /// throw otherwise. Rows of UsersEtalon are copied when User_Org_Id equals the selected
        /// agency's Id. With agency 5, rows holding 5 are kept, and rows with a null User_Org_Id
        /// are dropped because null never equals 5. With no selected agency or no UsersEtalon
        /// table, the new table gets no copied rows.
        /// </summary>
        private DataTable PrepareAndGetUsersList()
        {
            DataSet dsSet = (DataSet)((ObjectDataProvider)this.DataContext).Data;
            DataTable table = dsSet.Tables["UsersEtalon"];
            DataTable customersTable = new DataTable("Users");
            customersTable.Columns.Add("User_Id", typeof(string));
            customersTable.Columns.Add("User_Name", typeof(string));
            customersTable.Columns.Add("Full_Name", typeof(string));
            if (GlobalOperatorInfo.SelectedAuthorizedAgency != null &&
                table != null)
            {
                foreach (var row in table.AsEnumerable().Where(row => row.Field<int?>("User_Org_Id") == GlobalOperatorInfo.SelectedAuthorizedAgency.Id))
                {
                    // The new table has no primary key, so LoadDataRow always appends; false
                    // leaves the rows in the Added state.
                    customersTable.LoadDataRow(new object[] { row.Field<string>("User_Id"), row.Field<string>("User_Name"), row.Field<string>("Full_Name") }, false);
                }
            }
            // An existing Users table is removed first because a DataSet does not accept two
            // tables with the same name.
            if (dsSet.Tables.Contains("Users")) dsSet.Tables.Remove("Users");
            dsSet.Tables.Add(customersTable);
            // The helper receives the table after it is in the DataSet, with User_Id as the value
            // column and Full_Name as the display column.
            CustomFilterControl.InsertNullAvailableCheckBoxListItem(customersTable, "User_Id", "Full_Name");
            return customersTable;
        }

        /// <summary>
        /// Called when the selected agency changes. The notification makes bindings re-read
        /// UsersTable, which itself rebuilds the table. The explicit rebuild then leaves the
        /// DataSet holding the new list before the filter panel reloads its data from it.
        /// </summary>
        public void UpdateAgencyId()
        {
            this.OnPropertyChanged("UsersTable");
            this.PrepareAndGetUsersList();
            this.stackPanelDropTarget.UpdateFilterPanelData();
        }

        #endregion

        #region Процедура обработки события при клике в ячейке-договоре таблицы закупок

        /// <summary>
        /// Raised from DogovorCell_MouseLeftButtonUp with a CellClickEventArgs whose FilterData
        /// pairs FieldName CompId with the row's Comp_Id, so a listener can open related records
        /// filtered by this competition.
        /// </summary>
        public event EventHandler DogovorCellClick;

        /// <summary>
        /// The null-conditional invoke makes raising the event harmless when nothing is subscribed.
        /// </summary>
        protected virtual void OnDogovorCellClick(object sender, CellClickEventArgs e)
        {
            this.DogovorCellClick?.Invoke(sender, e);
        }

        #endregion

        #region Процедура обработки события при клике в ячейке-плане таблицы закупок

        /// <summary>
        /// Raised from PlanCell_MouseLeftButtonUp with the same CompId filter built from the
        /// current row.
        /// </summary>
        public event EventHandler PlanCellClick;

        protected virtual void OnPlanCellClick(object sender, CellClickEventArgs e)
        {
            this.PlanCellClick?.Invoke(sender, e);
        }

        #endregion

        #region Процедура обработки события при клике в ячейке-заявки таблицы закупок

        /// <summary>
        /// Raised from OrderCell_MouseLeftButtonUp with the same CompId filter built from the
        /// current row.
        /// </summary>
        public event EventHandler CompetitionOrderCellClick;

        protected virtual void OnCompetitionOrderCellClick(object sender, CellClickEventArgs e)
        {
            this.CompetitionOrderCellClick?.Invoke(sender, e);
        }

        #endregion

        #region Процедура обработки создания заявки к ЗМО

        /// <summary>
        /// Raised by btnCreateTicket_Click with one TicketEntity per selected row.
        /// </summary>
        public event EventHandler<TicketEntityEventArgs> ZMOTicketClick;

        protected virtual void OnZMOTicketClick(object sender, TicketEntityEventArgs e)
        {
            this.ZMOTicketClick?.Invoke(sender, e);
        }

        #endregion

        #region Обработчики событий нажатий на кнопки

        /// <summary>
        /// Acts on the current row only. History opens for the competition's owner or with
        /// ViewHistory; a null answer from GetWebDocJournalRootData opens nothing and shows no
        /// message.
        /// </summary>
        private void btnOrderHistory_Click(object sender, RoutedEventArgs e)
        {
            DataRowView focusedRow = this.dgMain.CurrentItem as DataRowView;
            if (focusedRow != null)
            {
                if (IsCompetitionOwner() || PermissionSet.LocalPermissions["ZMOCompetition", "ViewHistory"])
                {
                    WebJournalHistory history =
                        ServerProxyCommon.Instance.GetWebDocJournalRootData("Competition",
                            Convert.ToInt32(focusedRow.Row["Comp_Id"]));
                    if (history != null)
                    {
                        new Wnd_History(history) {Title = "История торгов", ShowData = true, OwnerAny = this}
                            .ShowDialog();
                    }
                }
                else
                {
                    DXMessageBox.Show("Извините, недостаточно прав для просмотра истории торгов.", "Внимание!",
                        MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
        }

        /// <summary>
        /// Обработка события при нажатии кнопки «Параметры».
        /// </summary>
        private void btnOrderParams_Click(object sender, RoutedEventArgs e)
        {
            DataRowView selectedDataRowView = this.dgMain.CurrentItem as DataRowView;
            if (selectedDataRowView != null)
            {
                // The numeric Type is turned into its CompetitionType member name, which serves as
                // the permission section. A row whose Type equals CompetitionType.Konkurs100
                // checks the right Edit in section Konkurs100, and owners pass without that right.
                string competitionType = Enum.GetName(typeof(CompetitionType), selectedDataRowView.Row["Type"]);
                if (!this.IsCompetitionOwner() && (!PermissionSet.LocalPermissions[competitionType, "Edit"]))
                {
                    DXMessageBox.Show("Недостаточно прав!");
                }
                else
                {
                    // The agency id is null when no authorized agency is selected, and is passed
                    // to the editor as is.
                    int? agencyId = GlobalOperatorInfo.SelectedAuthorizedAgency?.Id;
                    new Wnd_CompetitionParametersEdit(Convert.ToInt32(selectedDataRowView.Row["Comp_Id"]), agencyId) { OwnerAny = this, IsParantZMO = true }.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Обработка события при нажатии кнопки «Удаление торгов».
        /// </summary>
        private void btnDeleteComp_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            // Deletion covers all selected rows, not just the current one. After the right check
            // and a confirmation that defaults to No, the server checks run in the background
            // worker. Their combined results are shown in its completion callback, which alone
            // decides whether anything is deleted.
            List<DataRowView> dataRowViews = dgMain.SelectedItems?.Cast<DataRowView>().ToList();
            if (dataRowViews?.Count > 0)
            {
                if (PermissionSet.LocalPermissions["ZMOCompetition", "Delete"])
                {
                    if (
                        DXMessageBox.Show(this, "Вы действительно хотите удалить выбранные торги?", "Удаление",
                            MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) ==
                        MessageBoxResult.Yes)
                    {
                        // Ids are copied out of the rows before the worker starts, so the
                        // background code does not touch the grid's row views.
                        List<int> compIds = dataRowViews.Select(x => Convert.ToInt32(x["Comp_Id"])).ToList();

                        // Set before the worker starts and cleared at the end of the completion
                        // callback, whether or not the user goes on with deletion.
                        this.IsMainDataLoading = true;

                        this._myBackgroundWorker.UseBackgroundWorker((o, args) =>
                        {
                            try
                            {
                                List<ErrorMessage> checkResults = new List<ErrorMessage>();
                                // Every competition is checked and the messages are merged, so the
                                // user sees all problems for the whole selection in one report.
                                foreach (int compId in compIds)
                                {
                                    ErrorMessage[] checkResult = ServerProxyCommon.Instance.CheckCompetitionBeforDelete(compId);
                                    // A null check result is treated as an empty list of problems. If
                                    // the server call throws, its message is passed on as an error.
                                    if (checkResult != null)
                                    {
                                        checkResults.AddRange(checkResult);
                                    }
                                }
                                args.Result = checkResults;
                            }
                            catch (Exception ex)
                            {
                                // An exception in any check replaces all gathered results with one
                                // error carrying its message, so the completion callback still has
                                // a list to show and still clears the loading flag.
                                args.Result = new List<ErrorMessage> { new ErrorMessage(ex.Message, MessageType.Error) };
                            }
                        }, (o, args) =>
                        {
                            // Deletion only goes ahead when ShowCheckResultsAndAsk returns true
                            // for the merged messages.
                            if (GeneralMethods.ShowCheckResultsAndAsk(this, args.Result as List<ErrorMessage>, "", "", "", false))
                            {
                                // Each id is deleted even after an earlier failure, and any result
                                // other than true marks the batch as not fully deleted. The grid
                                // is refreshed before the error message, so partial deletions are
                                // already visible.
                                bool allDeleted = true;
                                foreach (int compId in compIds)
                                {
                                    if (ServerProxyCommon.Instance.DeleteCompetitionsWPF(compId) != true)
                                    {
                                        allDeleted = false;
                                    }
                                }
                                this.RefreshData();
                                if (!allDeleted)
                                {
                                    DXMessageBox.Show(this, "Не удалось удалить строки плана закупок.", "Ошибка",
                                        MessageBoxButton.OK, MessageBoxImage.Hand);
                                }
                            }

                            this.IsMainDataLoading = false;
                        });
                    }
                }
                else
                {
                    DXMessageBox.Show(this, "Недостаточно прав для просмотра для удаления", "Ошибка", MessageBoxButton.OK,
                        MessageBoxImage.Hand);
                }
            }
            else
            {
                DXMessageBox.Show(this, "Не выбраны торги для удаления", "Ошибка", MessageBoxButton.OK,
                    MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Обработка события при нажатии кнопки «Календарь».
        /// </summary>
        private void btnOrderCalendar_Click(object sender, RoutedEventArgs e)
        {
            // Acts on the current row. Enum.TryParse also accepts numeric strings, so a Type text
            // such as 3 parses even when no member has that number. An empty text from a DBNull
            // cell fails and stops with a message.
            DataRowView selectedRow = this.dgMain.CurrentItem as DataRowView;
            if (selectedRow != null)
            {
                int selectedRowCompID = Convert.ToInt32(selectedRow.Row["Comp_Id"]);
                CompetitionType competitionType = CompetitionType.All;
                if (!Enum.TryParse(selectedRow.Row["Type"].ToString(), out competitionType))
                {
                    DXMessageBox.Show("Не удалось определить тип процедуры торгов.", "Внимание!",
                        MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
                if (this.IsCompetitionOwner() || PermissionSet.LocalPermissions[competitionType.ToString(), "Edit"])
                {
                    // EditCalendar is always granted, and each ReturnOrDefault adds its flag
                    // depending on its condition. Four flags come from permissions, and
                    // AllowReplacingExecutorContacts depends on whether the row's Type is among
                    // Constants.GetSomeCompetitionTypes. The flags are combined with a bitwise or,
                    // so the calendar receives one value describing every allowed action.
                    AccessToMethod methodAccess = AccessToMethod.EditCalendar |
                                                  AccessToMethodHelper.ReturnOrDefault(AccessToMethod.SetVisibleWWW, () => PermissionSet.LocalPermissions["ZMOCompetition", "SetVisibleWWW"]) |
                                                  AccessToMethodHelper.ReturnOrDefault(AccessToMethod.AvoidVerify, () => PermissionSet.LocalPermissions["ZMOCompetition", "AvoidVerify"]) |
                                                  AccessToMethodHelper.ReturnOrDefault(AccessToMethod.GetCalendarReport, () => PermissionSet.LocalPermissions["Calendar", "GetCalendarReport"]) |
                                                  AccessToMethodHelper.ReturnOrDefault(AccessToMethod.EditCalendarWithoutRestrictions, () => PermissionSet.LocalPermissions["Calendar", "EditCalendarWithoutRestrictions"]) |
                                                  AccessToMethodHelper.ReturnOrDefault(AccessToMethod.AllowReplacingExecutorContacts, () => Constants.GetSomeCompetitionTypes().Contains((CompetitionType)selectedRow.Row["Type"]));
                    
                    CalendarFactoryWnd.ShowCalendarCompetition(selectedRowCompID, methodAccess, false, null);
                }
                else
                {
                    DXMessageBox.Show("Извините, недостаточно прав для просмотра и редактирования календаря торгов.",
                        "Внимание!",
                        MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
        }

        private void btnRequirements_Click(object sender, RoutedEventArgs e)
        {
            DataRowView focusedRow = this.dgMain.CurrentItem as DataRowView;
            if (focusedRow != null)
            {
                // Opens the requirements editor in ForCompetition mode for the current row's
                // Comp_Id.
                new Wnd_Uniform_Head(Uniform_Head.TypeEnum.ForCompetition, Convert.ToInt32(focusedRow.Row["Comp_Id"])).ShowDialog();
            }
        }

        private void btnDocumentation_Click(object sender, RoutedEventArgs e)
        {
            DataRowView focusedRow = this.dgMain.CurrentItem as DataRowView;
            if (focusedRow != null)
            {
                // A DBNull CompCode becomes an empty string; Type is read back by parsing its
                // text, so the cell must hold an integer value.
                new Wnd_CompetitionDocuments(Convert.ToInt32(focusedRow.Row["Comp_Id"]),
                    focusedRow.Row["Comp_Name"].ToString(),
                    focusedRow.Row.IsNull("CompCode") ? string.Empty : focusedRow.Row["CompCode"].ToString(),
                    int.Parse(focusedRow.Row["Type"].ToString()), true) { OwnerAny = this }.ShowDialog();
            }
        }

        /// <summary>
        /// Changes the status of all selected rows to one target. Several rows must share a status
        /// and the user must confirm. The chosen status is then checked per row on the server, and
        /// extra input (a closing date or change reasons) is gathered for some targets. One server
        /// call changes every row that passed, and a report with counts is shown.
        /// </summary>
        private void btnChangeStatus_Click(object sender, RoutedEventArgs e)
        {
            if (this.dgMain.SelectedItems.Count > 0)
            {
                System.Collections.IList focusedRow = this.dgMain.SelectedItems;
                if (focusedRow.Count > 1)
                {
                    // Comparing each row only with its neighbour is enough because equality is
                    // transitive: for statuses A, A, B the second pair differs and the method
                    // stops before any dialog.
                    for (int i = 0; i < focusedRow.Count - 1; i++)
                    {
                        if (string.CompareOrdinal((focusedRow[i] as DataRowView).Row["Comp_Status"].ToString(),
                                (focusedRow[i + 1] as DataRowView).Row["Comp_Status"].ToString()) != 0)
                        {
                            DXMessageBox.Show(string.Format("Невозможно сменить статусы у {0} торгов, так как они имеют разные статусы", focusedRow.Count), "Предупреждение", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            return;
                        }
                    }

                    if (DXMessageBox.Show(string.Format("Вы уверены что хотите изменить статус у {0} торгов одновременно?", focusedRow.Count), "Предупреждение", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                        return;
                }
                // The button stays disabled for the whole procedure; every early return below and
                // the normal end enable it again.
                btnChangeStatus.IsEnabled = false;
                List<MyItems> statuses = new List<MyItems>();
                // Status choices come from the Competition_Status table of the data set, as
                // caption and code pairs.
                foreach (DataRow row in ((this.DataContext as ObjectDataProvider).Data as DataSet).Tables["Competition_Status"].Rows)
                {
                    statuses.Add(new MyItems(row["Comp_Status_Text"].ToString(), row["Comp_Status"].ToString()));
                }
                // The dialog is seeded with the type name and the current status of the grid's
                // SelectedItem; all selected rows share that status. An empty result means nothing
                // was chosen, and only the button is re-enabled.
                string result = ChangeCompeitionStatusDialog.ChangeStatus(null,
                    ((CompetitionType)Convert.ToInt32((this.dgMain.SelectedItem as DataRowView).Row["Type"]))
                    .ToString(),
                    (this.dgMain.SelectedItem as DataRowView).Row["Comp_Status"].ToString(), statuses,
                    "Смена статуса торгов");
                if (!String.IsNullOrEmpty(result))
                {
                    #region MyRegion
                    List<int> openedCompIds = new List<int>();
                    int compId = 0;
                    List<ErrorMessage> errors = new List<ErrorMessage>();
                    List<MyItems> checkList = new List<MyItems>();
                    string noticeModification = null;
                    int modificationNumber = 0;
                    List<DateTime> finishDate = new List<DateTime>();
                    bool isWasPublish = false;
                    // Each row is checked against the target status, and a null answer is replaced
                    // by one error so the row cannot pass. All messages get the row's CompCode as
                    // ObjectName for the report. A row goes on to the status change only when none
                    // of its messages is an error, so warnings do not block it.
                    foreach (DataRowView row in focusedRow)
                    {
                        compId = Convert.ToInt32(row.Row["Comp_Id"]);
                        string compCode = row.Row["CompCode"].ToString();
                        var checkingErrorMessages = ServerProxyCommon.Instance.CheckCompetition(compId, result, true);
                        if (checkingErrorMessages == null)
                        {
                            checkingErrorMessages = new List<ErrorMessage>
                        {
                            new ErrorMessage("Произошла ошибка во время проверки. Обратитесь в техническую поддержку.",
                                MessageType.Error)
                        };
                        }
                        checkingErrorMessages.ForEach(x => x.ObjectName = compCode);
                        errors.AddRange(checkingErrorMessages);
                        if (!checkingErrorMessages.Any(x => x.Type == MessageType.Error))
                        {
                            openedCompIds.Add(compId);
                        }
                    }

                    if (openedCompIds.Count > 0)
                    {
                        // For the two closing statuses, and only when the ItogOnCompetitionClose
                        // parameter is on and the user agrees, results are summed for every
                        // passing competition before its status changes.
                        if ((result == Constants.CompetitionStatus.CLOSED.ToString()) || (result == Constants.CompetitionStatus.CLOSEDNOTRADE))
                        {
                            if (Parameters.Instance["ItogOnCompetitionClose"] && DXMessageBox.Show("Подвести итоги?",
                                    "Закрытие торгов", MessageBoxButton.YesNo, MessageBoxImage.Question) ==
                                MessageBoxResult.Yes)
                            {
                                ServerProxyCommon.Instance.ToCompetitionSum(openedCompIds.ToArray());
                            }
                        }
                        if (result == Constants.CompetitionStatus.CLOSED.ToString() || result == Constants.CompetitionStatus.CLOSEDNOTRADE)
                        {
                            // With several passing competitions one date applies to all of them;
                            // answering No cancels the whole change.
                            if (openedCompIds.Count > 1)
                            {
                                if (DXMessageBox.Show("Для всех торгов ввести одну дату закрытия?", "Внимание!",
                                        MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.No)
                                {
                                    btnChangeStatus.IsEnabled = true;
                                    DXMessageBox.Show("Процедура смены статуса торгов остановлена!", "Внимание!",
                                        MessageBoxButton.OK, MessageBoxImage.Hand);
                                    return;
                                }
                            }
                            // The date dialog starts at the PublicDate of the grid's SelectedItem,
                            // or at the current time when that cell is null; cancelling it ends
                            // the procedure without a message.
                            DateTime defaultCloseDate = DateTime.Now;
                            if (!(this.dgMain.SelectedItem as DataRowView).Row.IsNull("PublicDate"))
                            {
                                defaultCloseDate =
                                    Convert.ToDateTime((this.dgMain.SelectedItem as DataRowView).Row["PublicDate"]);
                            }
                            using (RequestFinDate rfd = new RequestFinDate(defaultCloseDate))
                            {
                                rfd.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                                if (rfd.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                                {
                                    btnChangeStatus.IsEnabled = true;
                                    return;
                                }
                                finishDate.Add(rfd.FinishDate);
                            }
                        }
                        else if (result == Constants.CompetitionStatus.READYTOOOS.ToString())
                        {
                            // AreTradePublished returns one flag per competition. If all are
                            // published, change reasons are asked for; if only some are, the
                            // procedure stops with a message. If none are, or the list is empty,
                            // the status changes without reasons.
                            checkList = ServerProxyCommon.Instance.AreTradePublished(openedCompIds.ToArray());
                            isWasPublish = checkList.Count != 0 && checkList.All(x => x.BoolValue == true);
                            if (isWasPublish)
                            {
                                if (openedCompIds.Count > 1)
                                {
                                    if (DXMessageBox.Show("Для всех торгов ввести одну причину внесения изменений в извещение?",
                                            "Внимание!", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.No)
                                    {
                                        btnChangeStatus.IsEnabled = true;
                                        DXMessageBox.Show("Процедура смены статуса торгов остановлена!", "Внимание!",
                                            MessageBoxButton.OK, MessageBoxImage.Hand);
                                        return;
                                    }
                                }
                                // With more than one id returned, the modification number starts
                                // at 1; with one, it is the returned value plus one, so a returned
                                // 2 suggests 3. The form may change it, and the value read back
                                // from the form is what gets written.
                                int[] control = ServerProxyCommon.Instance.ChangeCompetitionStatusGetInfo(openedCompIds.ToArray());
                                using (ReasonsChangesCompForm reasonsChangesCompForm = new ReasonsChangesCompForm()
                                {
                                    StartPosition = System.Windows.Forms.FormStartPosition.CenterParent,
                                    ModificationNumber = control.Length > 1 ? 1 : control[0] + 1
                                })
                                {
                                    if (reasonsChangesCompForm.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                                    {
                                        btnChangeStatus.IsEnabled = true;
                                        DXMessageBox.Show("Процедура смены статуса торгов остановлена!", "Внимание!",
                                            MessageBoxButton.OK, MessageBoxImage.Hand);
                                        return;
                                    }
                                    noticeModification = reasonsChangesCompForm.ModificationInfo;
                                    modificationNumber = reasonsChangesCompForm.ModificationNumber;
                                    finishDate.Add(reasonsChangesCompForm.DecisionDate);
                                }
                            }
                            else if (checkList.Any(x => x.BoolValue == true))
                            {
                                string begin = string.Empty;
                                // The message names whichever group is not larger. With 4 selected
                                // and 1 unpublished, 1 is not more than 4/2, so the unpublished
                                // one is named. With 3 unpublished, 3 is more than 2, so the
                                // single published one is named instead.
                                if (checkList.Where(x => x.BoolValue != true).Count() <= checkList.Count / 2)
                                {
                                    begin = string.Format("Торги {0} не опубликованы. ",
                                        string.Join(", ",
                                            checkList.Where(x => x.BoolValue != true).Select(x => x.Name)));
                                }
                                else
                                {
                                    begin = string.Format("Из выбранных торгов опубликованы только {0}. ",
                                        string.Join(", ", checkList.Where(x => x.BoolValue == true).Select(x => x.Name)));
                                }
                                result = begin + "Процедура смены статуса торгов остановлена!";
                                btnChangeStatus.IsEnabled = true;
                                DXMessageBox.Show(result,
                                    "Внимание!", MessageBoxButton.OK, MessageBoxImage.Hand);
                                return;
                            }
                        }
                        {
                            // result is reused to hold the server's error text, and a non-empty
                            // text becomes one error in the report. finishDate holds one date for
                            // closing or for published changes, and none otherwise.
                            result =
                            ServerProxyCommon.Instance.ChangeCompetitionStatus(result, openedCompIds.ToArray(),
                                finishDate?.ToArray(), noticeModification);
                            // For published competitions, the first gathered date and the
                            // modification number are written after the status change.
                            if (isWasPublish)
                            {
                                ServerProxyCommon.Instance.ChangeCompetitionStatusWriteInfo(openedCompIds.ToArray(), finishDate.First(), modificationNumber);
                            }
                            if (!string.IsNullOrEmpty(result))
                            {
                                errors.Add(new ErrorMessage(result, MessageType.Error));
                            }
                        }

                    }
                    // Error messages are grouped by ObjectName, so each competition with errors
                    // counts once: two failed checks for the same CompCode count as 1. The
                    // server's error text is not tagged with a CompCode, so it falls into a
                    // separate group.
                    int webErrorCount = errors.Where(x => x.Type == MessageType.Error).GroupBy(x => x.ObjectName).Count();
                    {
                        string reportMaker = string.Format(
                                "Количество ЗМО, сменивших статус: {0}; Количество ЗМО с ошибкой: {1};", openedCompIds.Count,
                                webErrorCount);
                        errors.Add(new ErrorMessage(reportMaker, MessageType.Information));
                        // The report and the refresh run whenever a status was chosen, even if no
                        // row passed its check.
                        GeneralMethods.ShowCheckResults(errors);
                        this.RefreshData();
                    }
                    #endregion
                }
                btnChangeStatus.IsEnabled = true;
            }
        }


        private void btnCertificate_Click(object sender, RoutedEventArgs e)
        {
            var focusedRows = this.dgMain.SelectedItems?.Cast<DataRowView>().ToList();
            if (focusedRows?.Count > 0)
            {
                // Only the first selected row is used; the sign list opens in competition mode
                // with that row's status.
                int compId = Convert.ToInt32(focusedRows[0]["Comp_Id"]);
                if (PermissionSet.LocalPermissions["ZMOCompetition", "ViewCompetitionSigns"])
                {
                    new Wnd_SignsListManager(compId, focusedRows[0]["CompCode"].ToString(),
                        SignsListMode.Competition)
                    {
                        ObjectStatus = focusedRows[0]["Comp_Status"].ToString()
                    }.ShowDialog();
                }
                else
                {
                    DXMessageBox.Show(this, "Недостаточно прав!", "Подписи торгов", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
        }

        private void btnSign_Click(object sender, RoutedEventArgs e)
        {
            // Signing needs SignCompetition plus, for each row, a right whose names are built from
            // the row's Type and Comp_status: Type 5 in status 2 checks section
            // ZMOCompetitionSign-5 and right 5-2-Sign. With several rows, any row lacking its
            // right blocks them all. With none selected, mbResult stays None and nothing happens.
            if (PermissionSet.LocalPermissions["ZMOCompetition", "SignCompetition"])
            {
                MessageBoxResult mbResult = MessageBoxResult.None;
                if (this.dgMain.SelectedItems.Count > 1)
                {
                    List<ErrorMessage> errors = new List<ErrorMessage>();
                    foreach (DataRowView row in this.dgMain.SelectedItems)
                    {
                        if (PermissionSet.LocalPermissions[string.Format("ZMOCompetitionSign-{0}", row.Row["Type"]), string.Format("{0}-{1}-Sign", row.Row["Type"], row.Row["Comp_status"])] == false)
                        {
                            errors.Add(
                                new ErrorMessage(
                                    string.Format("Вы не можете подписать заявку {0} в статусе '{1}'",
                                        Convert.ToString(row.Row["currentOrganizationName"]),
                                        row.Row["order_status_text"]),
                                    MessageType.Error));
                        }
                    }
                    if (errors.Any())
                    {
                        mbResult = MessageBoxResult.No;
                        GeneralMethods.ShowCheckResults(this, errors);
                    }
                    else
                    {
                        mbResult =
                            DXMessageBox.Show(
                                string.Format(
                                    "Выбрано {0} заявок для подписания. Выполнение операции потребует{1}существенное время, операцию нельзя будет прервать. Продолжить?",
                                    this.dgMain.SelectedItems.Count, Environment.NewLine), "Внимание",
                                MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No);
                    }
                }
                else if (this.dgMain.SelectedItems.Count == 1)
                {
                    DataRowView focusedRow = (DataRowView)this.dgMain.SelectedItem;
                    if (PermissionSet.LocalPermissions[string.Format("ZMOCompetitionSign-{0}", focusedRow.Row["Type"]), string.Format("{0}-{1}-Sign", focusedRow.Row["Type"], focusedRow.Row["Comp_status"])])
                    {
                        mbResult = MessageBoxResult.Yes;
                    }
                    else
                    {
                        DXMessageBox.Show(this,
                            string.Format("Вы не можете подписать заявку {0} в статусе '{1}'",
                                Convert.ToString(focusedRow.Row["currentOrganizationName"]),
                                focusedRow.Row["order_status_text"]), "Подпись заявки", MessageBoxButton.OK,
                            MessageBoxImage.Hand);
                    }
                }

                if (mbResult == MessageBoxResult.Yes)
                {
                    if (this._wndWaitIndicator == null)
                    {
                        this._wndWaitIndicator = new Wnd_WaitIndicator();
                    }
                    // The callbacks are set on every run. InternalData holds a snapshot list of
                    // the selected rows that BackgroundWorkerDoWork reads, and MaxHeight carries
                    // their count, which BackgroundWorkerProgressChanged prints as the total.
                    this._wndWaitIndicator.BackgroundWorkerDoWork = this.BackgroundWorkerDoWork;
                    this._wndWaitIndicator.BackgroundWorkerProgressChanged =
                        this.BackgroundWorkerProgressChanged;
                    this._wndWaitIndicator.BackgroundWorkerRunWorkerCompleted =
                        this.BackgroundWorkerRunWorkerCompleted;
                    this._wndWaitIndicator.InternalData =
                        this.dgMain.SelectedItems.Cast<DataRowView>().ToList();
                    this._wndWaitIndicator.MaxHeight =
                        (this._wndWaitIndicator.InternalData as List<DataRowView>)?.Count ?? 0;
                    this._wndWaitIndicator.Wait();
                }
            }
            else
            {
                DXMessageBox.Show(this, "Недостаточно прав!", "Подпись заявки", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Asks once for a key container and certificate, then signs each row in turn and collects
        /// all messages into e.Result. If the container dialog returns null, the method ends with
        /// no result. If reading the certificate fails, the error is recorded and no row is signed.
        /// </summary>
        private void BackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            if (worker != null)
            {
                List<ErrorMessage> errors = new List<ErrorMessage>();

                X509Certificate2 certificate = null;
                this._wndWaitIndicator.Text = "Загрузка...";

                try
                {
                    string containerName = CryptoProProvider.ShowSelectContainerDialog();
                    if (containerName == null)
                    {
                        return;
                    }
                    certificate = CryptoProProvider.GetCertificateFromContainer(containerName, false);
                }
                catch (CryptoAPIException ex)
                {
                    errors.Add(new ErrorMessage("Ошибка при подписании торгов :" + (ex.Message ?? string.Empty),
                        MessageType.Error));
                }
                catch
                {
                    errors.Add(new ErrorMessage("Ошибка при подписании торгов",
                        MessageType.Error));
                }

                List<DataRowView> items = this._wndWaitIndicator.InternalData as List<DataRowView>;

                // Progress is reported with 0 first, then with each index before that row is
                // signed. With 3 rows the text reads 1 of 3, 1 of 3, 2 of 3, 3 of 3.
                worker.ReportProgress(0);
                if (items != null && items.Count > 0 && !errors.Any())
                {
                    for (int i = 0; i < items.Count; i++)
                    {
                        worker.ReportProgress(i);
                        List<ErrorMessage> operationErrors = this.SetCompetitionSign(items[i], certificate);
                        errors.AddRange(operationErrors);
                    }
                }
                e.Result = errors;
                this._wndWaitIndicator.Text = "Загрузка...";
            }
        }

        private void BackgroundWorkerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // ProgressPercentage holds a row index here rather than a percentage, hence the plus
            // one.
            this._wndWaitIndicator.Text = string.Format("Подписано {0} торгов из {1}", e.ProgressPercentage + 1,
                this._wndWaitIndicator.MaxHeight);
        }

        private void BackgroundWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The indicator is closed first; a worker exception is shown as a message, otherwise
            // the collected messages are shown as a report.
            this._wndWaitIndicator.Completed();
            if (e.Error == null)
            {
                GeneralMethods.ShowCheckResults(this, e.Result as List<ErrorMessage>, "Отчёт");
            }
            else
            {
                DXMessageBox.Show(e.Error.Message, "Внимание", MessageBoxButton.OK,
                    MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// Returns the messages for one row. The certificate's validity period is checked by the
        /// server; on failure the row is not signed, and because the else branch then also runs,
        /// two errors are returned for it. Otherwise the competition is read from the server and
        /// serialized to XML. Its UTF-8 bytes are signed and sent together with the certificate
        /// bytes and the detached signature.
        /// </summary>
        private List<ErrorMessage> SetCompetitionSign(DataRowView focusedRow, X509Certificate2 certificate)
        {
            List<ErrorMessage> errors = new List<ErrorMessage>();
            if (!ServerProxyCommon.Instance.SatisfyCertificateTimeAction(certificate.NotBefore, certificate.NotAfter))
            {
                errors.Add(
                       new ErrorMessage(
                           string.Format("Подпись торгов {0} завершилась неудачей. Время действия сертификата уже кончилось, или ещё не наступило.", focusedRow["CompCode"]),
                           MessageType.Error));
            }
            int compId = Convert.ToInt32(focusedRow["Comp_Id"]);
            CompetitionForSign competition = ServerProxyCommon.Instance.GetCompetitionForSign(compId);
            string inputData = string.Empty;
            if (competition != null && errors.All(x => x.Type != MessageType.Error))
            {
                // The serializer is built from the runtime type, so a derived competition type is
                // written with its own contract. The exact bytes that are signed are the ones
                // passed to AddCompetitionSign, so the data and signature the server receives
                // belong together.
                DataContractSerializer dataContractSerializer = new DataContractSerializer(competition.GetType());
                StringBuilder sb = new StringBuilder();
                XmlWriter xmlWriter = new XmlTextWriter(new StringWriter(sb));
                dataContractSerializer.WriteObject(xmlWriter, competition);
                inputData += sb.ToString();
                byte[] data = Encoding.UTF8.GetBytes(inputData);
                byte[] dataSignature = CryptoProProvider.CreateDetachedMessageSignature(data, certificate);
                if (ServerProxyCommon.Instance.AddCompetitionSign(Convert.ToInt32(focusedRow["Comp_Id"]), certificate.RawData, data, dataSignature))
                {
                    errors.Add(new ErrorMessage(string.Format("Торги {0} успешно подписаны.", focusedRow["CompCode"]), MessageType.Information));
                }
                else
                {
                    errors.Add(
                        new ErrorMessage(
                            string.Format("Подпись торгов {0} завершилась неудачей. Ошибка сервера при  установке подписи. Обратитесь, пожалуйста, в техническую поддержку за помощью.", focusedRow["CompCode"]),
                            MessageType.Error));
                }
            }
            else
            {
                errors.Add(
                    new ErrorMessage(
                        string.Format("Подпись торгов {0} завершилась неудачей. Обратитесь, пожалуйста, в техническую поддержку за помощью.", focusedRow["CompCode"]),
                        MessageType.Error));
            }
            return errors;
        }

        private void btnUsersQueries_Click(object sender, RoutedEventArgs e)
        {
            DataRowView currentItem = this.dgMain.CurrentItem as DataRowView;
            if (currentItem != null)
            {
                // A matching file persistence extension, picked by the row's Type, takes over
                // completely, and the method returns after the first one runs. Otherwise the
                // requests form opens with TradePlatforms_Id, or null when the cell is DBNull, and
                // only if its RefreshData returns true.
                int compId = Convert.ToInt32(currentItem.Row["Comp_Id"]);
                if (Compose() && FilePersistenceExtensions != null)
                {
                    foreach (var extension in FilePersistenceExtensions.Where(extension => extension.CheckExtension(currentItem.Row["Type"])))
                    {
                        extension.RunClientExtension(compId, string.Empty, currentItem.Row["Type"],
                            currentItem.Row["TradePlatforms_Id"]);
                        return;
                    }
                }
                using (CompetitionRequestsForm form = new CompetitionRequestsForm(compId))
                {
                    if (!currentItem.Row["TradePlatforms_Id"].Equals(DBNull.Value))
                    {
                        form.TradePlatforms_Id = Convert.ToInt32(currentItem.Row["TradePlatforms_Id"]);
                    }
                    else
                    {
                        form.TradePlatforms_Id = null;
                    }
                    if (form.RefreshData())
                        form.ShowDialog();
                }
            }
        }
        
        private void BtnCheckCompetition_OnClick(object sender, RoutedEventArgs e)
        {
            int compId = 0;
            DataRowView focusedRow = this.dgMain.CurrentItem as DataRowView;
            // With no current row, compId stays 0 and that value is still sent to
            // CheckCompetition.
            if (focusedRow != null)
            {
                compId = Convert.ToInt32(focusedRow.Row["Comp_Id"]);
            }
            List<ErrorMessage> errors = ServerProxyCommon.Instance.CheckCompetition(compId, string.Empty, false);
            GeneralMethods.ShowCheckResults(this, errors, "Все проверки успешно пройдены", "Отчёт");
        }

        private bool CheckCompetitionBeforeDogovorCreation(int compId)
        {
            // Returns whether contract creation may go on after the server's check messages have
            // been shown.
            return
                GeneralMethods.ShowCheckResultsAndAsk(this,
                    ServerProxyCommon.Instance.CheckCompetitionBeforeDogovorCreation(compId),
                    "Создание договора невозможно, так как имеются ошибки.",
                    "Некоторые данные внесены некорректно, продолжить?", "", false);
        }

        private void btnCreateDogovor_Click(object sender, RoutedEventArgs e)
        {
            DataRowView focusedRow = this.dgMain.CurrentItem as DataRowView;
            if (focusedRow == null)
                return;
            // Contract creation requires the row's Type to be Konkurs100 or EF94_097_CONKURS and
            // its status to be CLOSED or CLOSEDNOTRADE, then a confirmation and a passing server
            // check.
            if (Convert.ToInt32(focusedRow.Row["Type"]) != Convert.ToInt32(CompetitionType.Konkurs100) && Convert.ToInt32(focusedRow.Row["Type"]) != Convert.ToInt32(CompetitionType.EF94_097_CONKURS))
            {
                DXMessageBox.Show("Выбранный вид размещения не предназначен для создания договора.", "Создание договора",
                    MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            if (focusedRow.Row["Comp_Status"].ToString() != Constants.CompetitionStatus.CLOSED.ToString() && focusedRow.Row["Comp_Status"].ToString() != Constants.CompetitionStatus.CLOSEDNOTRADE.ToString())
            {
                DXMessageBox.Show("Выбранные торги не завершены.", "Создание договора",
                    MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            if (DXMessageBox.Show("Вы уверены, что хотите создать договор?", "Внимание", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) return;
            if (!CheckCompetitionBeforeDogovorCreation(Convert.ToInt32(focusedRow.Row["Comp_Id"])))
            {
                return;
            }
            int result = ServerProxyCommon.Instance.CreateDogovorFromCompetition(Convert.ToInt32(focusedRow.Row["Comp_Id"]));
            // A positive result is the new record's id. It opens in the edit form only with
            // EditDogovor, and the grid is refreshed either way; zero or less leaves the grid as
            // it was without a message.
            if (result > 0)
            {
                if (PermissionSet.LocalPermissions["Dogovor", "EditDogovor"])
                {
                    this.IsMainDataLoading = true;
                    Dogovor dogovorEntity = ServerProxyCommon.Instance.GetDogovor(result);
                    this.IsMainDataLoading = false;
                    if (dogovorEntity != null)
                    using (Velvotra.Common.Dogovors.DogovorEditForm dogovorEditForm = new Velvotra.Common.Dogovors.DogovorEditForm(false, Velvotra.Common.Dogovors.DogovorEditForm.EditingType.Reg))
                    {
                        dogovorEditForm.Dogovor = dogovorEntity;
                        dogovorEditForm.ShowDialog();
                    }
                }
                else
                {
                    DXMessageBox.Show("Не удалось открыть договор. Недостаточно прав.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                this.RefreshData();
            }
        }

        private bool CheckCompetitionBeforeCopy(int compId)
        {
            return
                GeneralMethods.ShowCheckResultsAndAsk(this,
                    ServerProxyCommon.Instance.CheckCompetitionBeforeCopy(compId),
                    "Создание копии торгов невозможно, так как имеются ошибки.",
                    "Некоторые данные внесены некорректно, продолжить?", "", false);
        }

        private void btnCopyCompetition_Click(object sender, RoutedEventArgs e)
        {
            DataRowView focusedRow = this.dgMain.CurrentItem as DataRowView;
            if (focusedRow == null)
                return;
            if (DXMessageBox.Show("Вы уверены, что хотите создать копию торгов?", "Внимание", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) return;
            if (!CheckCompetitionBeforeCopy(Convert.ToInt32(focusedRow.Row["Comp_Id"])))
            {
                return;
            }
            // The copy is made on the server, and its new id is opened in the parameter editor.
            // The edit right is checked against the source row's Type and owner, because the copy
            // has no grid row until RefreshData runs.
            int result = ServerProxyCommon.Instance.CopyCompetition(Convert.ToInt32(focusedRow.Row["Comp_Id"]));
            if (result > 0)
            {
                string competitionType = Enum.GetName(typeof(CompetitionType), focusedRow.Row["Type"]);
                if (!this.IsCompetitionOwner() && (!PermissionSet.LocalPermissions[competitionType, "Edit"]))
                {
                    DXMessageBox.Show("Не удалось открыть параметры торгов. Недостаточно прав!");
                }
                else
                {
                    int? agencyId = GlobalOperatorInfo.SelectedAuthorizedAgency?.Id;
                    new Wnd_CompetitionParametersEdit(result, agencyId) { OwnerAny = this, IsParantZMO = true }.ShowDialog();
                }
                this.RefreshData();
            }
        }

        /// <summary>
        /// Загрузка изображения в ячейки колонки статусов.
        /// </summary>
        private void StatusErrorsImageLoaded(object sender, RoutedEventArgs e)
        {
            // The tooltip text is built from the row's ErrorsCount; when the row cannot be
            // reached, the count part is empty but the prefix remains.
            string toolTipContent = "Найдено ошибок: " + ((((sender as Image)?.DataContext as EditGridCellData)?.RowData.Row as DataRowView)?.Row["ErrorsCount"])?.ToString();
            if (toolTipContent != string.Empty && sender is Image image)
                image.ToolTip = toolTipContent;
        }

        private void ErrorsImageMouseUp(object sender, MouseButtonEventArgs e)
        {
            DataRowView focusedRow = ((sender as Image)?.DataContext as EditGridCellData)?.RowData.Row as DataRowView;
            if (focusedRow != null)
            {
                // The direct int cast requires Comp_Id to be stored as an int. The grid is
                // refreshed only when the errors dialog returns true.
                int competitionId = (int)focusedRow.Row["Comp_Id"];
                if (CompetitionErrorsDialog.Open(ServerProxyCommon.Instance.GetErrorsForCompetition(competitionId), competitionId))
                    RefreshData();
            }
        }

        /// <summary>
        /// Всплывающая подсказка для ячейки со статусом - содержит количество ошибок.
        /// </summary>
        private void ErrorsImageToolTipOpening(object sender, ToolTipEventArgs e)
        {
            Image img = sender as Image;
            DataRowView focusedRow = ((sender as Image)?.DataContext as EditGridCellData)?.RowData.Row as DataRowView;
            if (focusedRow != null)
            {
                // A DBNull ErrorsCount gives an empty string and therefore the no-errors text.
                string count = focusedRow.Row["ErrorsCount"].ToString();
                if (string.IsNullOrEmpty(count))
                {
                    img.ToolTip = @"Нет ошибок";
                    return;
                }
                string toolTipContent = "Найдено ошибок: " + count;
                if (toolTipContent != string.Empty)
                {
                    img.ToolTip = toolTipContent;
                }
            }
        }

        #endregion

        private void ReestrNumberETPCell_Loaded(object sender, RoutedEventArgs e)
        {
            // Labels of rows without an EtpUrl value, or in tables without that column, are
            // disabled and given plain black text with no cursor, so they no longer look
            // clickable; ReestrNumberETPCell_MouseLeftButtonUp ignores disabled labels.
            Label label = sender as Label;
            DataRowView dataRowView = (label?.DataContext as EditGridCellData)?.RowData.Row as DataRowView;
            if (dataRowView != null)
            {
                var id = dataRowView.Row.Table.Columns.Contains("EtpUrl") ? dataRowView["EtpUrl"] as string : string.Empty;
                if (!string.IsNullOrWhiteSpace(id))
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

        private void ReestrNumberETPCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if ((sender as Label)?.IsEnabled == true)
            {
                // The URL comes from the grid's current row rather than from the label's own row.
                DataRowView selectedRow = this.dgMain.CurrentItem as DataRowView;
                if (selectedRow != null)
                {
                    string url = selectedRow["EtpUrl"] as string;
                    Uri uri;
                    // Only absolute http or https addresses are passed to Process.Start; any other
                    // text, such as a relative path or a file address, is ignored.
                    if (!string.IsNullOrWhiteSpace(url) && Uri.TryCreate(url, UriKind.Absolute, out uri) &&
                        (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                    {
                        Process.Start(url);
                    }
                }
            }
        }

        private void DogovorCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Uses SelectedItem, while the plan and order handlers use CurrentItem.
            DataRowView focusedRow = this.dgMain.SelectedItem as DataRowView;
            if (focusedRow != null)
            {
                this.DogovorCellClick(this,
                    new CellClickEventArgs
                    {
                        Source = this,
                        FilterData = new FilterData { TextValue = focusedRow["Comp_Id"].ToString(), FieldName = "CompId" }
                    });
            }
        }

        private void PlanCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            DataRowView focusedRow = this.dgMain.CurrentItem as DataRowView;
            if (focusedRow != null)
            {
                this.OnPlanCellClick(this,
                    new CellClickEventArgs
                    {
                        Source = this,
                        FilterData = new FilterData { TextValue = focusedRow["Comp_Id"].ToString(), FieldName = "CompId" }
                    });
            }
        }

        private void OrderCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            DataRowView focusedRow = this.dgMain.CurrentItem as DataRowView;
            if (focusedRow != null)
            {
                FilterData filterData = new FilterData { TextValue = focusedRow["Comp_Id"].ToString(), FieldName = "CompId" };
                this.OnCompetitionOrderCellClick(this,
                    new CellClickEventArgs { Source = this, FilterData = filterData });
            }
        }

        private void dgMain_CustomSummary(object sender, CustomSummaryEventArgs e)
        {
            // The footer shows the CompetitionTotalSum column of the first row, so the total comes
            // ready from the data rather than being summed here; with no rows it shows 0. The C
            // format uses the current culture's currency.
            var totalSum = (dgMain.ItemsSource as DataTable)?.Rows.Count > 0 ? ((DataTable)dgMain.ItemsSource).Rows[0]["CompetitionTotalSum"]  : 0;
            e.TotalValue = string.Format("Итого: {0:C}", totalSum);
        }
        
        private void dgMainView_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            DataRowView selectedData = this.dgMain.CurrentItem as DataRowView;
    
        }

        private void DgCompetition_OnSelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            this.dgMainView_CurrentItemChanged(sender, null);
        }

        #region Заявки от ЗМО

        /// <summary>
        /// Reads the UseHelpDesk parameter on each access; ApplyColumnsPremissionsScheme uses it
        /// for the ticket button and menu item.
        /// </summary>
        public bool AllowCreateTicket => Parameters.Instance["UseHelpDesk"];

        private void btnCreateTicket_Click(object sender, RoutedEventArgs e)
        {
            if (dgMain.SelectedItems.Count > 0)
            {
                var tickets = dgMain.SelectedItems.Cast<DataRowView>().ToList();
                if (tickets.Count > 0)
                {
                    // Each selected row becomes a TicketEntity with its Comp_Id, the Competition
                    // ticket type and its CompCode; creating the tickets is left to whoever
                    // handles ZMOTicketClick.
                    List<TicketEntity> list = tickets.Select(x =>
                         new TicketEntity(Convert.ToInt32(x["Comp_Id"]), (int)Velvotra.Messages.Enums.TicketTypes.Competition, x["CompCode"].ToString())).ToList();
                    OnZMOTicketClick(this, new TicketEntityEventArgs(list));
                }
            }
            else
            {
                DXMessageBox.Show("Не выбран ЗМО.");
            }
        }

        #endregion
    }
}
