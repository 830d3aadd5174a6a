/*
 * Registration-request registry screen built on CustomUserControl: the overriding properties hand
 * the base class this view's XAML grid, panels, toolbar and data provider, plus the strings it
 * needs to load and key rows. Toolbar handlers act on the row returned by GetLastSelectedItem.
 * Each status change (delete, send, reject) first checks a permission keyed by the row's current
 * status plus the target status, then asks for confirmation or a comment. It then calls
 * ServerProxyCommon.ChangeStatusRegistrationRequest and reloads through RefreshData. Other
 * handlers open the edit, attached-documents and history windows for that row.
 */
using System;
using System.Windows.Controls;
using Velvotra.Common.WPF.AttachedDocuments.DataModel;
using Velvotra.Common.WPF.AttachedDocuments.Factory;
using Velvotra.Common.WPF.AttachedDocuments.Partition;
using Velvotra.Common.WPF.AttachedDocuments.ViewModel;
using Velvotra.Common.WPF.Customer;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Config;
using Velvotra.Messages;
using Velvotra.Security;
using Velvotra.Common.WPF.Tools;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Grid;

namespace Velvotra.Common.WPF.Ticket
{
    /// <summary>
    /// Логика взаимодействия для UC_RegistrationRequest.xaml
    /// </summary>
    public partial class UC_RegistrationRequest : CustomUserControl 
    {
        /// <summary>
        /// These overrides let the base class reach XAML-named elements through fixed abstract
        /// slots, so renaming an element in the XAML needs only the matching getter changed.
        /// </summary>
        public override GridControl dgMain
        {
            get { return dgRegistrationRequest; }
        }

        public override StackPanelDropTarget stackPanelDropTarget
        {
            get { return spdtFilterPanel; }
        }

        

        public override DevExpress.Xpf.Docking.DockLayoutManager dockLM
        {
            get { return this.dockLayoutManager; }
        }

        public override DevExpress.Xpf.Bars.BarManager bm
        {
            get { return this.barManager; }
        }

        public override UC_PageCounter pageCounter
        {
            get { return this.PageCounter; }
        }

        public override DevExpress.Xpf.Docking.LayoutPanel FiltersPanel
        {
            get { return lpFilters; }
        }

        public override DevExpress.Xpf.Docking.LayoutPanel ControlInspectorPanel
        {
            get { return this.lpControlInspector; }
        }

        public override DevExpress.Xpf.Bars.Bar ToolbarPanel
        {
            get { return this.tbToolbar; }
        }

        /// <summary>
        /// A plain string returned to the base class; the rows this screen works with carry the
        /// RegistrationRequest_Id, RegistrationRequest_Status and RegistrationRequest_StatusText
        /// columns read below.
        /// </summary>
        protected override string InternalDataProviderMethodName
        {
            get { return "GetRegistrationRequests"; }
        }
        
        protected override string synchronizeColumnsParametrName
        {
            get { return "ClientOperator_RegistrationRequest"; }
        }
       
        /// <summary>
        /// The documents and history handlers read the row id through this property, while the
        /// edit, delete, send and reject handlers use the same literal directly, so both must
        /// change together.
        /// </summary>
        protected override string UniqueColumnName
        {
            get { return "RegistrationRequest_Id"; }
        }

        public override Velvotra.Common.WPF.Tools.AsyncObjectDataProvider InternalDataProvider
        {
            // The as-cast yields null if the "GridData" resource is missing or is not an
            // AsyncObjectDataProvider.
            get { return this.Resources["GridData"] as AsyncObjectDataProvider; }
        }

        /// <summary>
        /// Evaluated on every read rather than cached, so a binding gets the permission as it
        /// stands when the binding updates.
        /// </summary>
        public bool RejectVisibility
        {
            get
            {
                return PermissionSet.LocalPermissions[@"RegistrationRequest", @"AllowReject"];
            }
        }

        /// <summary>
        /// InitializeComponent must run before anything else here, because the overriding
        /// properties return XAML fields that are null until then.
        /// </summary>
        public UC_RegistrationRequest()
            : base("RegistrationRequest")
        {
            InitializeComponent();

            // Raised after the XAML exists so bindings on FilterDictionary are read again once the
            // controls are created.
            OnPropertyChanged("FilterDictionary");
            // Both handlers are attached to the grid so the base class's delegates take part when
            // the grid layout is saved or restored.
            this.dgMain.AddHandler(DevExpress.Xpf.Core.Serialization.DXSerializer.ShouldSerializeCollectionItemEvent, new DevExpress.Xpf.Core.Serialization.XtraShouldSerializeCollectionItemEventHandler(this.ShouldSerializeCollectionItemDelegate));
            this.dgMain.AddHandler(DevExpress.Xpf.Core.Serialization.DXSerializer.CreateCollectionItemEvent, new DevExpress.Xpf.Core.Serialization.XtraCreateCollectionItemEventHandler(this.CreatecollectionItemDelegate));
            //подписываемся на измениление выбранного значению фильтра в автофильтре
            stackPanelDropTarget.ValueUpdated += (s, e) =>
            {
                RefreshAutoFilterRowValues();
            };

            // Each panel gets its own help key, so help opened from the filters, settings, work
            // area or grid shows a different topic.
            VelvotraHelpProvider.AddHelpProvider(this.lpFilters, @"DevExPanelFilter");
            VelvotraHelpProvider.AddHelpProvider(this.lpControlInspector, @"DevExPanelConfig");
            VelvotraHelpProvider.AddHelpProvider(this.dpWorkArea, @"ReestrCommon");
            VelvotraHelpProvider.AddHelpProvider(this.dgRegistrationRequest, @"ReestrSearch");
        }

        /// <summary>
        /// Rebuilds the filter panel from saved column names, skipping any name that no longer
        /// matches a grid column, so a stale saved layout adds nothing instead of failing.
        /// </summary>
        protected override void LoadGridParamsAdditionalActions()
        {
                   //применяем грузим фильтры
            if (FiltersItems != null)
            {
                foreach (var columnName in FiltersItems)
                {
                    if (dgMain.Columns[columnName] != null)
                    {
                        stackPanelDropTarget.AddFilterItem(dgMain.Columns[columnName]);
                    }
                }
            }
        }

        /// <summary>
        /// The base templates are applied only when column metadata exists and is non-empty; row
        /// multi-selection is set in every case.
        /// </summary>
        protected override void ApplyAutoFilterTemplates()
        {
            if (ColumnsDataDB != null && ColumnsDataDB.Length>0)
            {
                base.ApplyAutoFilterTemplates();
            }
            this.dgMain.SelectionMode = MultiSelectMode.Row;

        }

        /// <summary>
        /// Only the history button is governed here; this runs again on every grid selection change
        /// through ManySelectedCase.
        /// </summary>
        protected override void ApplyColumnsPremissionsScheme()
        {
            //Кнопка история документу - отображается в случае прав
            btnHistory.SetVisible(PermissionSet.LocalPermissions[@"RegistrationRequest", @"ViewHistory"]);
        }

        /// <summary>
        /// For the status text column the filter takes the status code from the focused row, not
        /// the shown text. For example, a row whose StatusText is a readable label and whose Status
        /// is code X stores X as the combo-box value. Other columns are left unchanged.
        /// </summary>
        protected override void SetFilterItemDataFromCellValue(FilterData filterData)
        {
            if (!String.IsNullOrWhiteSpace(dgMain.CurrentColumn.FieldName))
            {
                if (dgMain.CurrentColumn.FieldName == "RegistrationRequest_StatusText")
                {
                    filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("RegistrationRequest_Status").ToString();
                }
            }
        }

        /// <summary>
        /// The new-request dialog is modal; the grid reloads only when the window sets
        /// UpdateAfterClose, so a cancelled dialog costs no server round trip.
        /// </summary>
        private void btnCreate_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var wnd = new Wnd_RegistrationRequestEdit {IsNew = true};
            wnd.ShowDialog();
            if (wnd.UpdateAfterClose)
            {
                RefreshData();
            }
        }
         
        /// <summary>
        /// Acts on the row GetLastSelectedItem returns and does nothing when it returns null; the
        /// id is converted from the row's RegistrationRequest_Id cell.
        /// </summary>
        private void btnEdit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            //Получение выделенной строки
            var selectRow = GetLastSelectedItem();
            if (selectRow != null)
            {
                var wnd = new Wnd_RegistrationRequestEdit() { RequestId = Convert.ToInt32(selectRow["RegistrationRequest_Id"])};
                wnd.ShowDialog();
                if (wnd.UpdateAfterClose)
                {
                    RefreshData();
                }
            }
        }

        /// <summary>
        /// The permission key joins current status and target, so a row in status X needs
        /// "X-DELETED" under RegistrationRequestOn. The confirmation defaults to No, and the grid
        /// reloads after the server call.
        /// </summary>
        private void btnDelete_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var selectedItem = GetLastSelectedItem();
            if (selectedItem != null)
            {                
                if (!PermissionSet.LocalPermissions[@"RegistrationRequestOn", selectedItem["RegistrationRequest_Status"].ToString() + "-DELETED"])
                {
                    DXMessageBox.Show(this, "Нельзя удалить запрос в статусе " + selectedItem["RegistrationRequest_StatusText"].ToString() + "!", "Внимание", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    return;
                }
                if (DXMessageBox.Show(this, "Вы уверенны, что хотите удалить запрос на регистрацию?", "Внимание", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question,
                    System.Windows.MessageBoxResult.No) == System.Windows.MessageBoxResult.Yes)
                {
                    ServerProxyCommon.Instance.ChangeStatusRegistrationRequest(Convert.ToInt32(selectedItem["RegistrationRequest_Id"]), "DELETED", "");
                    RefreshData();
                }
            }           
        }

        /// <summary>
        /// Same pattern as delete, with the "-SENT" key and target status SENT; the comment
        /// argument is an empty string.
        /// </summary>
        private void btnSent_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var selectedItem = GetLastSelectedItem();
            if (selectedItem != null)
            {
                if (!PermissionSet.LocalPermissions[@"RegistrationRequestOn", selectedItem["RegistrationRequest_Status"].ToString() + "-SENT"])
                {
                    DXMessageBox.Show(this, "Нельзя отправить запрос в статусе " + selectedItem["RegistrationRequest_StatusText"].ToString() + "!", "Внимание", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    return;
                }

                if (DXMessageBox.Show(this, "Вы уверенны, что хотите отправить запрос на регистрацию?", "Внимание", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question,
                    System.Windows.MessageBoxResult.No) == System.Windows.MessageBoxResult.Yes)
                {
                    ServerProxyCommon.Instance.ChangeStatusRegistrationRequest(Convert.ToInt32(selectedItem["RegistrationRequest_Id"]), "SENT", "");
                        RefreshData();
                    }
                }
            } 

        /// <summary>
        /// Editing rights for attachments depend first on the row's status through the
        /// RegistrationRequestEdit "&lt;status&gt;-Edit" permission. They are then narrowed per
        /// operation below.
        /// </summary>
        private void btnDocuments_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            //Получение выделенной строки
            var selectRow = this.GetLastSelectedItem();

            if (selectRow != null)
            {
                var allowEdit = PermissionSet.LocalPermissions[@"RegistrationRequestEdit",
                    selectRow["RegistrationRequest_Status"].ToString() + "-Edit"];

                // The part size and attempt limits come from the Parameters store. Sending and
                // receiving both use the FilePartSendingAttempts value.
                var attachedDocumentsEntity = new AttachedDocumentsEntity(null)
                {
                    OwnerRow_Id = Convert.ToInt32(selectRow[this.UniqueColumnName]),
                    BelongsTo = "RegistrationRequest",
                    PartSize = int.Parse(Parameters.Instance.GetValue("FilePartLength")),
                    MaxAttemptsSend = int.Parse(Parameters.Instance.GetValue("FilePartSendingAttempts")),
                    MaxAttemptsReceive = int.Parse(Parameters.Instance.GetValue("FilePartSendingAttempts"))
                };

                // MakeControl is called with the same entity before ShowDesigner opens it.
                AttachedDocumentsFactoryEntity.MakeControl(attachedDocumentsEntity, ContractSingleton.RegistrationRequest);

                //1664 -- зашит дефолтный уровень доступа для предупреждения, закрытия и просмотра документов
                var access = (AccessToMethod)1664 |
                             AccessToMethodHelper.ReturnOrDefault(AccessToMethod.Append,
                                 () => allowEdit && PermissionSet.LocalPermissions[@"RegistrationRequestDocument", @"Append"]) |
                             AccessToMethodHelper.ReturnOrDefault(AccessToMethod.Modify,
                                 () => allowEdit && PermissionSet.LocalPermissions[@"RegistrationRequestDocument", @"Modify"]) |
                             AccessToMethodHelper.ReturnOrDefault(AccessToMethod.Delete,
                                 () => allowEdit && PermissionSet.LocalPermissions[@"RegistrationRequestDocument", @"Delete"]);
                
                AttachedDocumentsFactoryWnd.ShowDesigner(attachedDocumentsEntity, ContractSingleton.RegistrationRequest, access);
            }          
        }

        /// <summary>
        /// History is fetched by the row id under the "RegistrationRequest" journal name; a null
        /// result from the server opens no window.
        /// </summary>
        private void btnHistory_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            //Получение выделенной строки
            var selectRow = this.GetLastSelectedItem();
            if (selectRow != null)
            {
                var webJournalHistory = ServerProxyCommon.Instance.GetWebDocJournalRootData("RegistrationRequest",Convert.ToInt32(selectRow[UniqueColumnName]));
                if (webJournalHistory != null)
                {
                    var viewer = new Wnd_History(webJournalHistory) { Title = "История запроса на регистрацию", ShowData = true, OwnerAny = this };
                    viewer.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Every selection change re-applies the permission scheme, so the history button follows
        /// the current permissions.
        /// </summary>
        private void DgRegistrationRequest_OnSelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            ManySelectedCase();
        }

        /// <summary>
        /// Метод определения доступности действией кнопок и панели действии для множественного выделения
        /// </summary>
        private void ManySelectedCase()
        {
            this.ApplyColumnsPremissionsScheme();
        }

        /// <summary>
        /// Reject uses the "-REJECTED" permission key and then requires a comment. The text is sent
        /// as the third argument of the status change, where delete and send pass an empty string.
        /// </summary>
        private void BtnReject_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var selectedItem = GetLastSelectedItem();
            if (selectedItem != null)
            {
                if (!PermissionSet.LocalPermissions[@"RegistrationRequestOn", selectedItem["RegistrationRequest_Status"].ToString() + "-REJECTED"])
                {
                    DXMessageBox.Show(this, "Нельзя менять статуса запроса на \"Возврат\" с статуса " + selectedItem["RegistrationRequest_StatusText"].ToString() + "!", "Внимание", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    return;
                }
                //вызываем окно для ввода комментариев
                var wndComment = new Wnd_TextEdit("Комментарий");
                if (wndComment.ShowDialog() == true)
                {
                    // A blank or whitespace-only comment aborts with an error and no status
                    // change; the user must start the reject action again.
                    if (String.IsNullOrWhiteSpace(wndComment.SavedTextValue))
                    {
                        DXMessageBox.Show(this, "Комментарий не должен быть пустым!", "Внимание", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                        return;
                    }
                    ServerProxyCommon.Instance.ChangeStatusRegistrationRequest(Convert.ToInt32(selectedItem["RegistrationRequest_Id"]), "REJECTED", wndComment.SavedTextValue);
                    RefreshData();
                }
            }
        }
	}
}
