/*
 * Shows the commission and working-group sessions of one order in a grid and lets the user reload,
 * add, edit and delete them, and open their members, history and attached documents. Each server
 * change runs on a background worker, and when it finishes it calls RefreshData. RefreshData
 * replaces the local list and raises a change notification so the grid rebinds. Permission checks
 * read the local permission set, with CommissionType.Id 0 mapped to the
 * "InterdepartmentalComission" section and 1 to "WorkingGroup". Data first loads on the Loaded
 * event, so callers can set CustId, IsCooperativeCompetiton and DefaultSessionType after
 * construction and before showing the window.
 */
#pragma warning disable 1591

namespace Velvotra.Common.WPF.Order {
    using DevExpress.Xpf.Bars;
    using DevExpress.Xpf.Core;
    using DevExpress.Xpf.Grid;
    using Velvotra.Common.WPF;
    using Velvotra.Common.WPF.AttachedDocuments;
    using Velvotra.Common.WPF.AttachedDocuments.DataModel;
    using Velvotra.Common.WPF.AttachedDocuments.Factory;
    using Velvotra.Common.WPF.AttachedDocuments.Partition;
    using Velvotra.Common.WPF.AttachedDocuments.ViewModel;
    using Velvotra.Common.WPF.Customer;
    using Velvotra.Common.WPF.Tools;
    using Velvotra.Messages;
    using Velvotra.Messages.Entities;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    
    
    /// <summary>
    /// Interaction logic for Wnd_InterdepartmentalComissionSessions.xaml
    /// </summary>
    public partial class Wnd_InterdepartmentalComissionSessions : DXWindow, INotifyPropertyChanged {
        
        /// <summary>
        /// Holds every session from the last load, including any whose State is Deleted. The public
        /// views filter those out instead of removing them here.
        /// </summary>
        private List<InterdepartmentalComissionSession> _sessions = new List<InterdepartmentalComissionSession>();
        
        /// <summary>
        /// One worker instance carries the load, add, update and delete operations of this window.
        /// </summary>
        private MyBackgroundWorker _myBackgroundWorker = new MyBackgroundWorker();
        
        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Raised only for "InterdepartmentalComissionSessions" after a reload. The bound list is
        /// rebuilt on every get, so the grid receives a fresh List rather than a mutated one.
        /// </summary>
        protected void OnPropertyChanged(string name) {
            if ((this.PropertyChanged != null)) {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        
        /// <summary>
        /// Defaults to false. Each server operation sets it to true at start and back to false in
        /// its completion delegate.
        /// </summary>
        public static readonly DependencyProperty IsDataLoadingProperty = DependencyProperty.Register("IsDataLoading", typeof(bool), typeof(Wnd_InterdepartmentalComissionSessions), new PropertyMetadata(false));
        
        public bool IsDataLoading {
            get {
                return ((bool)(this.GetValue(Wnd_InterdepartmentalComissionSessions.IsDataLoadingProperty)));
            }
            set {
                this.SetValue(Wnd_InterdepartmentalComissionSessions.IsDataLoadingProperty, value);
            }
        }
        
        public int OrderId { get; set; }
        
        public int? CustId { get; set; }
        
        public bool IsCooperativeCompetiton { get; set; }
        
        public int? DefaultSessionType { get; set; }
        
        /// <summary>
        /// True when either the commission section or the working-group section grants
        /// AllowEditSession, so one of the two is enough.
        /// </summary>
        public bool AllowEdit => Velvotra.Security.PermissionSet.LocalPermissions["InterdepartmentalComission", "AllowEditSession"] || Velvotra.Security.PermissionSet.LocalPermissions["WorkingGroup", "AllowEditSession"]; 
        
        /// <summary>
        /// Builds a new filtered list on every access. Items are still the same objects held in
        /// _sessions, so edits to a row reach the cache.
        /// </summary>
        public List<InterdepartmentalComissionSession> InterdepartmentalComissionSessions => _sessions.Where(r => r.State != UnitState.Deleted).ToList(); 
        
        /// <summary>
        /// The current session is the highest Id among non-deleted sessions. For example, with Ids
        /// 5, 8 and 12 where 12 is Deleted, it returns 8. Max on an empty sequence throws, so
        /// callers expect at least one live session.
        /// </summary>
        public int CurrentSessionId => _sessions.Where(r => r.State != UnitState.Deleted).Max(r => r.Id); 
        
        public Wnd_InterdepartmentalComissionSessions(int orderId) {
            // OrderId is stored before InitializeComponent so it is in place for the Loaded
            // handler, whose RefreshData passes it to the server.
            this.OrderId = orderId;
            this.InitializeComponent();
        }
        
        private void RefreshData() {
            this.IsDataLoading = true;
            this._myBackgroundWorker.UseBackgroundWorker(delegate(object o, DoWorkEventArgs args) {
                        // Runs off the UI thread and only fetches. The cache is touched in the
                        // completion delegate instead.
                        args.Result = ServerProxyCommon.Instance.GetInterdepartmentalComissionSessions(this.OrderId);
                    }, delegate(object o, RunWorkerCompletedEventArgs args) {
                        // A null result leaves the previous list and grid contents unchanged, but
                        // the loading flag is still cleared below.
                        if ((args.Result != null)) {
                            InterdepartmentalComissionSession[] sessions = args.Result as InterdepartmentalComissionSession[];
                            // Clear plus AddRange replaces the cache in place, so _sessions keeps
                            // the same list instance.
                            this._sessions.Clear();
                            this._sessions.AddRange(sessions);
                            this.OnPropertyChanged("InterdepartmentalComissionSessions");
                        }
                        this.IsDataLoading = false;
                    });
        }
        
        private void AddSession(InterdepartmentalComissionSession session) {
            this.IsDataLoading = true;
            this._myBackgroundWorker.UseBackgroundWorker(delegate(object o, DoWorkEventArgs args) {
                        ServerProxyCommon.Instance.AddInterdepartmentalComissionSession(session);
                    }, delegate(object o, RunWorkerCompletedEventArgs args) {
                        // Reloads from the server rather than inserting locally, so the grid shows
                        // server-assigned values such as the new Id.
                        this.RefreshData();
                        this.IsDataLoading = false;
                    });
        }
        
        private void UpdateSession(InterdepartmentalComissionSession session) {
            this.IsDataLoading = true;
            this._myBackgroundWorker.UseBackgroundWorker(delegate(object o, DoWorkEventArgs args) {
                        // The session passed here already holds the dialog's changes, applied by
                        // CommitChanges in editButton_OnItemClick.
                        ServerProxyCommon.Instance.UpdateInterdepartmentalComissionSession(session);
                    }, delegate(object o, RunWorkerCompletedEventArgs args) {
                        this.RefreshData();
                        this.IsDataLoading = false;
                    });
        }
        
        private void DeleteSession(InterdepartmentalComissionSession session) {
            this.IsDataLoading = true;
            this._myBackgroundWorker.UseBackgroundWorker(delegate(object o, DoWorkEventArgs args) {
                        // Only the Id is sent. The row disappears from the grid after the
                        // following reload.
                        ServerProxyCommon.Instance.DeleteInterdepartmentalComissionSession(session.Id);
                    }, delegate(object o, RunWorkerCompletedEventArgs args) {
                        this.RefreshData();
                        this.IsDataLoading = false;
                    });
        }
        
        /// <summary>
        /// Shared by the members button and the grid double-click. Uses CurrentItem, the focused
        /// row, and does nothing when there is none.
        /// </summary>
        private void OpenInterdepartmentalCommission() {
            InterdepartmentalComissionSession session = this.mgrid.CurrentItem as InterdepartmentalComissionSession;
            if ((session != null)) {
                Wnd_InterdepartmentalCommission wnd = new Wnd_InterdepartmentalCommission(this.OrderId, session.CommissionType.Id, session.Id);
                // Editing members needs the Order-section permission that matches the type:
                // AllowManageInterdepartmentalComission for type 0 and AllowManageWorkingGroup for
                // type 1. Any other type id yields false.
                wnd.AllowEdit = ((Velvotra.Security.PermissionSet.LocalPermissions["Order", "AllowManageInterdepartmentalComission"] && (session.CommissionType.Id == 0)) 
                            || (Velvotra.Security.PermissionSet.LocalPermissions["Order", "AllowManageWorkingGroup"] && (session.CommissionType.Id == 1)));
                // Voting is open on the current session for everyone. On an older session it needs
                // AllowEditPreviousSession, and here every type other than 0 reads the
                // WorkingGroup section.
                wnd.AllowVote = ((session.Id == this.CurrentSessionId) || Velvotra.Security.PermissionSet.LocalPermissions[((session.CommissionType.Id == 0) ? "InterdepartmentalComission" : "WorkingGroup"), "AllowEditPreviousSession"]);
                
				// Owner is set so the modal child stays above this window, and ShowDialog blocks
				// until it closes.
				wnd.Owner = this;
                wnd.IsCooperativeOrder = this.IsCooperativeCompetiton;
                wnd.CustomerId = this.CustId;
                wnd.ShowDialog();
            }
        }
        
        private void wndCatalog_OnLoaded(object sender, RoutedEventArgs e) {
            this.RefreshData();
        }
        
        private void refreshButton_OnItemClick(object sender, ItemClickEventArgs e) {
            this.RefreshData();
        }
        
        private void btnRefresh_Click(object sender, RoutedEventArgs e) {
            this.RefreshData();
        }
        
        /// <summary>
        /// Both the grid filter string and each column's auto-filter value are reset, because a
        /// filter left in either would still hide rows.
        /// </summary>
        private void btnFilterClear_Click(object sender, RoutedEventArgs e) {
            this.mgrid.FilterString = string.Empty;
            foreach (GridColumn col in this.mgrid.Columns) {
                col.AutoFilterValue = null;
            }
        }
        
        private void addButton_OnItemClick(object sender, ItemClickEventArgs e) {
            // && binds tighter than ||, so this rejects, in order: no default type, a negative
            // type, type 0 without commission AllowEditSession, and type 1 without working-group
            // AllowEditSession. A type of 2 or above passes without a permission check.
            if (((this.DefaultSessionType.HasValue == false) 
                        || ((this.DefaultSessionType.Value < 0) 
                        || ((this.DefaultSessionType.Value == 0) 
                        && (Velvotra.Security.PermissionSet.LocalPermissions["InterdepartmentalComission", "AllowEditSession"] == false))
                        || (this.DefaultSessionType.Value == 1) 
                        && (Velvotra.Security.PermissionSet.LocalPermissions["WorkingGroup", "AllowEditSession"] == false)))) {
                DXMessageBox.Show("Не достаточно прав для редактирования.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            else {
                Wnd_InterdepartmentalComissionSessionEdit wnd = new Wnd_InterdepartmentalComissionSessionEdit();
                // The edit dialog gets IsNew, the order and the default type. The session it
                // builds comes back through SavedSession.
                wnd.IsNew = true;
                wnd.OrderId = this.OrderId;
                wnd.DefaultSessionType = this.DefaultSessionType;
                bool? dlgResult = wnd.ShowDialog();
                // ShowDialog returns a nullable bool, and only an explicit true means the user
                // confirmed. Cancel and closing the window add nothing.
                if (((dlgResult.HasValue == true) 
                            && (dlgResult.Value == true))) {
                    InterdepartmentalComissionSession newSession = wnd.SavedSession;
                    this.AddSession(newSession);
                }
            }
        }
        
        private void editButton_OnItemClick(object sender, ItemClickEventArgs e) {
            // Edit and delete use SelectedItem, while the members, history and documents actions
            // use CurrentItem.
            InterdepartmentalComissionSession session = this.mgrid.SelectedItem as InterdepartmentalComissionSession;
            if ((session == null)) {
                DXMessageBox.Show("Не выбрана строка для редактирования.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            else {
                // Only type 0 and type 1 are checked. A session with another type id skips the
                // permission test and opens the editor.
                if (
                    ((session.CommissionType.Id == 0) && (Velvotra.Security.PermissionSet.LocalPermissions["InterdepartmentalComission", "AllowEditSession"] == false)) ||
                    ((session.CommissionType.Id == 1) && (Velvotra.Security.PermissionSet.LocalPermissions["WorkingGroup", "AllowEditSession"] == false)))
                {
                    DXMessageBox.Show("Не достаточно прав для редактирования.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                else
                {
                    Wnd_InterdepartmentalComissionSessionEdit wnd = new Wnd_InterdepartmentalComissionSessionEdit();
                    // The dialog receives the result of GetCopy. The grid row itself changes only
                    // through CommitChanges, after the user confirms, so a cancelled edit leaves
                    // the row as it was.
                    wnd.SavedSession = session.GetCopy();
                    bool? dlgResult = wnd.ShowDialog();
                    if (((dlgResult.HasValue == true) 
                                && (dlgResult.Value == true))) {
                        session.CommitChanges(wnd.SavedSession);
                        this.UpdateSession(session);
                    }
                }
            }
        }
        
        private void deleteButton_OnItemClick(object sender, ItemClickEventArgs e) {
            InterdepartmentalComissionSession session = this.mgrid.SelectedItem as InterdepartmentalComissionSession;
            if ((session == null)) {
                DXMessageBox.Show("Не выбрана строка для удаления.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            else {
                // Uses the same type-specific AllowEditSession rule as editing. The confirmation
                // prompt comes only after the permission check passes.
                if (((session.CommissionType.Id == 0) && (Velvotra.Security.PermissionSet.LocalPermissions["InterdepartmentalComission", "AllowEditSession"] == false))
                            || ((session.CommissionType.Id == 1) && (Velvotra.Security.PermissionSet.LocalPermissions["WorkingGroup", "AllowEditSession"] == false))) {
                    DXMessageBox.Show("Не достаточно прав для удаления.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                else if ((MessageBoxResult.Yes == DXMessageBox.Show("Вы уверены что хотите удалить заседание?", "Внимание", MessageBoxButton.YesNo, MessageBoxImage.Question))) {
                    this.DeleteSession(session);
                }
            }
        }
        
        private void biHistory_OnItemClick(object sender, ItemClickEventArgs e) {
            InterdepartmentalComissionSession session = this.mgrid.CurrentItem as InterdepartmentalComissionSession;
            if ((session != null)) {
                // Called synchronously on the UI thread, keyed by the entity name and the session
                // Id. A null result means there is no history, and no window opens.
                WebJournalHistory item = ServerProxyCommon.Instance.GetWebDocJournalRootData("InterdepartmentalComissionSession", session.Id);
                if ((item != null)) {
                    Wnd_History wnd = new Wnd_History(item);
                    wnd.ShowData = true;
					wnd.Title = "История заседания";
                    wnd.OwnerAny = this;
                    wnd.ShowDialog();
                }
            }
        }
        
        private void bbiMembers_OnItemClick(object sender, ItemClickEventArgs e) {
            this.OpenInterdepartmentalCommission();
        }
        
        private void mgrid_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            this.OpenInterdepartmentalCommission();
        }
        
        private void bbiDocuments_OnItemClick(object sender, ItemClickEventArgs e) {
            InterdepartmentalComissionSession session = this.mgrid.CurrentItem as InterdepartmentalComissionSession;
            if ((session != null)) {
                // Describes the session's attachment set: owner row, owner kind, chunk size and
                // retry counts. The three parameters go through int.Parse, which throws if a value
                // is missing or not numeric.
                AttachedDocumentsEntity entity = new AttachedDocumentsEntity(null);
                entity.OwnerRow_Id = session.Id;
                entity.BelongsTo = "InterdepartmentalComissionSession";
                entity.PartSize = int.Parse(Parameters.Instance.GetValue("FilePartLength"));
                entity.MaxAttemptsSend = int.Parse(Parameters.Instance.GetValue("FilePartSendingAttempts"));
                // The receive limit reads the same FilePartSendingAttempts parameter as the send
                // limit, so both counts are always equal.
                entity.MaxAttemptsReceive = int.Parse(Parameters.Instance.GetValue("FilePartSendingAttempts"));
                AttachedDocumentsFactoryEntity.MakeControl(entity, ContractSingleton.InterdepartmentalComissionSession);
                // The flags are combined with bitwise OR, and GetIt is always included. Append,
                // Modify and Delete need AllowEditSessionDocs in the type's section and either the
                // current session or AllowEditPreviousSession. ReviewSign needs only
                // ReviewSessionDocSign, on any session. AttachSign and DetachSign need their own
                // permission plus the same current-or-previous condition. For example, on an older
                // session without AllowEditPreviousSession, only GetIt and possibly ReviewSign
                // remain.
                AccessToMethod accessToMethod = (AccessToMethod.GetIt | AccessToMethodHelper.ReturnOrDefault(AccessToMethod.Append, () => (Velvotra.Security.PermissionSet.LocalPermissions[(session.CommissionType.Id == 0) ? "InterdepartmentalComission" : "WorkingGroup", "AllowEditSessionDocs"] && (session.Id == this.CurrentSessionId || Velvotra.Security.PermissionSet.LocalPermissions[(session.CommissionType.Id == 0) ? "InterdepartmentalComission" : "WorkingGroup", "AllowEditPreviousSession"]))) 
                            | AccessToMethodHelper.ReturnOrDefault(AccessToMethod.Modify, () => (Velvotra.Security.PermissionSet.LocalPermissions[(session.CommissionType.Id == 0) ? "InterdepartmentalComission" : "WorkingGroup", "AllowEditSessionDocs"] && (session.Id == this.CurrentSessionId || Velvotra.Security.PermissionSet.LocalPermissions[(session.CommissionType.Id == 0) ? "InterdepartmentalComission" : "WorkingGroup", "AllowEditPreviousSession"]))) 
                            | AccessToMethodHelper.ReturnOrDefault(AccessToMethod.Delete, () => (Velvotra.Security.PermissionSet.LocalPermissions[(session.CommissionType.Id == 0) ? "InterdepartmentalComission" : "WorkingGroup", "AllowEditSessionDocs"] && (session.Id == this.CurrentSessionId || Velvotra.Security.PermissionSet.LocalPermissions[(session.CommissionType.Id == 0) ? "InterdepartmentalComission" : "WorkingGroup", "AllowEditPreviousSession"]))) 
                            | AccessToMethodHelper.ReturnOrDefault(AccessToMethod.ReviewSign, () => (Velvotra.Security.PermissionSet.LocalPermissions[(session.CommissionType.Id == 0) ? "InterdepartmentalComission" : "WorkingGroup", "ReviewSessionDocSign"])) 
                            | AccessToMethodHelper.ReturnOrDefault(AccessToMethod.AttachSign, () => (Velvotra.Security.PermissionSet.LocalPermissions[(session.CommissionType.Id == 0) ? "InterdepartmentalComission" : "WorkingGroup", "AttachSessionDocSign"] && (session.Id == this.CurrentSessionId || Velvotra.Security.PermissionSet.LocalPermissions[(session.CommissionType.Id == 0) ? "InterdepartmentalComission" : "WorkingGroup", "AllowEditPreviousSession"]))) 
                            | AccessToMethodHelper.ReturnOrDefault(AccessToMethod.DetachSign, () => (Velvotra.Security.PermissionSet.LocalPermissions[(session.CommissionType.Id == 0) ? "InterdepartmentalComission" : "WorkingGroup", "DetachSessionDocSign"] && (session.Id == this.CurrentSessionId || Velvotra.Security.PermissionSet.LocalPermissions[(session.CommissionType.Id == 0) ? "InterdepartmentalComission" : "WorkingGroup", "AllowEditPreviousSession"]))));
                // The combined flags are passed to ShowDesigner, with this window as its owner.
                AttachedDocumentsFactoryWnd.ShowDesigner(entity, ContractSingleton.InterdepartmentalComissionSession, accessToMethod, false, this);
            }
        }
    }
}
