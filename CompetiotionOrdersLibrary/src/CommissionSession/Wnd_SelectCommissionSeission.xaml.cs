/*
 * Shows a competition's commission sessions in a grid and lets the user add, edit and delete them
 * through ServerProxyCommon, and bind votings to the selected session. The window's DataContext is
 * an AsyncObjectDataProvider that loads a DataSet through "LoadCommissionSessions". Its
 * data-changed handler raises the property notifications the bindings rely on. A second provider
 * resource, "CommissionDataProvider", reloads the ComissionSession after a delete. A voting counts
 * as bound to a session when its parameter 5 holds that session's id, and as unbound when it holds
 * "0"; the orders list edits this value in place on the ComissionSession supplied by the caller.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.Core;
using Velvotra.Common;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages.Votings;


namespace CompetiotionOrdersLibrary.CommissionSession
{
    public partial class Wnd_SelectCommissionSeission : DXWindow, INotifyPropertyChanged
    {
        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged by name, because the data-backed properties below are computed
        /// getters with no setters that could notify bindings themselves.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Set to false before every reload and back to true when a DataSet arrives; as an
        /// auto-property it only reaches bindings through explicit OnPropertyChanged calls.
        /// </summary>
        public bool IsDataLoaded { get; set; }
        public int CompetitionId { get; set; }

        /// <summary>
        /// Returns null until the provider holds a DataSet, so bindings show nothing while the load
        /// runs.
        /// </summary>
        public DataTable SessionTypesData
        {
            get
            {
                if (InternalDataProvider != null && InternalDataProvider.Data is DataSet)
                    return (InternalDataProvider.Data as DataSet).Tables["SessionTypes"];
                return null;
            }
        }


        /// <summary>
        /// Collects CompetitionWorkGroup_Id from every row of the "ComissionMembers" table, in row
        /// order; for example, rows holding 4, 7 and 9 give [4, 7, 9]. Returns an empty array while
        /// no DataSet is loaded.
        /// </summary>
        public Int32[] Members
        {
            get
            {
                if (InternalDataProvider.Data is DataSet)
                {
                    DataTable dataTable = (InternalDataProvider.Data as DataSet).Tables["ComissionMembers"];
                    int[] members = new int[dataTable.Rows.Count];
                    for (int i = 0; i < dataTable.Rows.Count; i++)
                        members[i] = Convert.ToInt32(dataTable.Rows[i]["CompetitionWorkGroup_Id"]);
                    return members;
                }
                return new int[0];
            }
        }

        public DataTable CommissionSessionsData
        {
            get
            {
                if (InternalDataProvider != null && InternalDataProvider.Data is DataSet)
                    return (InternalDataProvider.Data as DataSet).Tables["CompetitiveComissionSession"];
                return null;
            }
        }

        /// <summary>
        /// Yields 0 both when no row is selected and when the id is DBNull; 0 is also the unbound
        /// marker written into parameter 5.
        /// </summary>
        public Int32 SelectedCommissionSessionId
        {
            get
            {
                var row = dgMain.SelectedItem as DataRowView;
                if (row != null)
                    return Convert.ToInt32(row["CompetitiveComissionSession_Id"] != DBNull.Value ? row["CompetitiveComissionSession_Id"] : 0);
                return 0;
            }
        }

        /// <summary>
        /// Null whenever the DataContext is not an AsyncObjectDataProvider.
        /// </summary>
        public AsyncObjectDataProvider InternalDataProvider
        {
            get { return DataContext as AsyncObjectDataProvider; }
        }

        /// <summary>
        /// Keeps the votings of type VotingTypeId whose parameter 5 is "0" or the selected
        /// session's id. With session 12 selected, votings holding "0", "12" and "15" give the
        /// first two. Returns null when no row is selected, the id is DBNull or no voting has that
        /// type. It reads ComissionSession.Votings, so ComissionSession is expected to be set
        /// before a row is selected.
        /// </summary>
        public object CommissionSessionOrdersData
        {
            get
            {
                var row = dgMain.SelectedItem as DataRowView;
                if (row != null && row["CompetitiveComissionSession_Id"] != DBNull.Value)
                {
                    var votings = ComissionSession.Votings.Where(
                        voting => voting.Type.Id == VotingTypeId).ToArray();
                    if (votings.Length != 0)
                        return votings.Where(voting => voting.Parameters.Contains(
                            5) && (voting.Parameters[5].Value == "0" ||
                                          voting.Parameters[5].Value == SelectedCommissionSessionId.ToString())).ToArray();
                }
                return null;
            }
        }


        public ComissionSession ComissionSession { get; set; }
        public int VotingTypeId { get; set; }
        /// <summary>
        /// Set by any user change in the orders list; btnSelect_Click reads it to decide whether to
        /// offer saving.
        /// </summary>
        public bool isModifed { get; set; }

        #endregion Properties

        /// <summary>
        /// Cleared during a delete, so the grid reload does not announce IsDataLoaded before
        /// CommissionDataProvider has delivered the refreshed session; set back to true once that
        /// session arrives.
        /// </summary>
        private bool _isDeleteRefreshed = true;

        /// <summary>
        /// InitializeComponent must run first because the provider comes from the XAML DataContext.
        /// The parameter and method name are set before DeferRefresh so that the load runs for this
        /// competition.
        /// </summary>
        public Wnd_SelectCommissionSeission(int competitionId)
        {
            InitializeComponent();
            CompetitionId = competitionId;
            InternalDataProvider.MethodParameters.Add(competitionId);
            InternalDataProvider.MethodName = "LoadCommissionSessions";
            InternalDataProvider.DeferRefresh();
        }

        /// <summary>
        /// Focuses the grid row of the session passed in by the caller, if there is one.
        /// </summary>
        private void Wnd_SelectCommissionSeission_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (ComissionSession != null)
                dgMainView.FocusedRowHandle =
                    dgMain.FindRowByValue("CompetitiveComissionSession_Id", ComissionSession.Id);
        }

        /// <summary>
        /// Runs when the session list loads. It notifies both tables and then refocuses the current
        /// session's row, because the reload resets grid focus.
        /// </summary>
        private void DataSourceProvider_OnDataChanged(object sender, EventArgs e)
        {
            if (InternalDataProvider.Data is DataSet)
            {
                IsDataLoaded = true;
                OnPropertyChanged("SessionTypesData");
                OnPropertyChanged("CommissionSessionsData");
                if (_isDeleteRefreshed)
                    OnPropertyChanged("IsDataLoaded"); 
                if (ComissionSession != null)
                    dgMainView.FocusedRowHandle =
                        dgMain.FindRowByValue("CompetitiveComissionSession_Id", ComissionSession.Id);
            }
        }

        /// <summary>
        /// Takes the ComissionSession fetched after a delete, re-announces the grid data, and
        /// refocuses its row only if the grid DataSet has already loaded.
        /// </summary>
        private void CommissionDataProvider_OnDataChanged(object sender, EventArgs e)
        {
            if (sender is AsyncObjectDataProvider && (sender as AsyncObjectDataProvider).Data is ComissionSession)
            {
                ComissionSession = (sender as AsyncObjectDataProvider).Data as ComissionSession;
                OnPropertyChanged("SessionTypesData");
                OnPropertyChanged("CommissionSessionsData");
                OnPropertyChanged("IsDataLoaded");
                if (IsDataLoaded && ComissionSession != null)
                    dgMainView.FocusedRowHandle =
                        dgMain.FindRowByValue("CompetitiveComissionSession_Id", ComissionSession.Id);
                _isDeleteRefreshed = true;
            }
        }

        /// <summary>
        /// Rebuilds the orders list for the new session first, then marks which of its votings are
        /// bound to it.
        /// </summary>
        private void dgMain_OnSelectedItemChanged(object sender, DevExpress.Xpf.Grid.SelectedItemChangedEventArgs e)
        {
            OnPropertyChanged("CommissionSessionOrdersData");
            CheckBindingOrders();
        }

        /// <summary>
        /// Unhooks the selection handler while selecting from code, so these changes neither
        /// rewrite parameter 5 nor set isModifed. Only votings holding the selected id get
        /// selected; unbound ("0") ones stay unselected.
        /// </summary>
        private void CheckBindingOrders()
        {
            lbOrders.SelectedIndexChanged -= lbOrders_OnSelectedIndexChanged;
            lbOrders.SelectedItems.Clear();
            var votings = lbOrders.ItemsSource as Voting[];
            if (votings != null)
            {
                foreach (var voting in votings)
                {
                    if (voting.Parameters.Contains(5))
                        if (voting.Parameters[5].Value == SelectedCommissionSessionId.ToString())
                            lbOrders.SelectedItems.Add(voting);
                }
            }
            lbOrders.SelectedIndexChanged += lbOrders_OnSelectedIndexChanged;
        }

        /// <summary>
        /// Rewrites parameter 5 for every listed voting, not just the one that changed. With
        /// session 12 selected, selected votings get "12" and all others get "0".
        /// </summary>
        private void lbOrders_OnSelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            var votings = lbOrders.ItemsSource as Voting[];
            if (votings != null)
                foreach (var voting in votings)
                {
                    if (voting.Parameters.Contains(5))
                        voting.Parameters[5].Value = lbOrders.SelectedItems.Contains(voting)
                            ? SelectedCommissionSessionId.ToString()
                            : "0";
                }
            isModifed = true;
        }

        /// <summary>
        /// Saves only when something changed and the user confirms. DialogResult becomes true
        /// either way, and the window closes through the cancel handler.
        /// </summary>
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            if (isModifed)
                if (DXMessageBox.Show("Данные были изменены. Сохранить изменения?", "Внимание",
                    MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    ServerProxyCommon.Instance.SaveBindingVoteForSession(ComissionSession, VotingTypeId);
            DialogResult = true;
            btnCancel_Click(sender,e);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The new session is created with every member id from "ComissionMembers"; the grid
        /// reloads only when the edit dialog is confirmed.
        /// </summary>
        private void biAdd_OnItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            Wnd_CommissionSessionEdit wnd = new Wnd_CommissionSessionEdit();
            wnd.SessionTypesData = SessionTypesData;
            if (wnd.ShowDialog() == true)
            {
                ServerProxyCommon.Instance.CreateCompetitiveComissionSession(this.CompetitionId,
                    wnd.SessionTypeIdValue, wnd.DateValue, wnd.PlaceValue, Members);
                IsDataLoaded = false;
                OnPropertyChanged("IsDataLoaded");
                InternalDataProvider.DeferRefresh();     
            }
        }

        /// <summary>
        /// The dialog is prefilled from the selected row. After confirmation the grid reloads even
        /// when the update fails.
        /// </summary>
        private void biEdit_OnItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            var row = dgMain.SelectedItem as DataRowView;
            if (row != null)
            {
                Wnd_CommissionSessionEdit wnd = new Wnd_CommissionSessionEdit()
                {
                    CommissionSessionId = Convert.ToInt32(row["CompetitiveComissionSession_Id"]),
                    DateValue = Convert.ToDateTime(row["Date"]),
                    PlaceValue = row["Place"].ToString(),
                    SessionTypeIdValue = Convert.ToInt32(row["SessionType_Id"]),
                    SessionTypesData = SessionTypesData
                };
                if (wnd.ShowDialog() == true)
                {
                    if (
                        !ServerProxyCommon.Instance.UpdateCompetitiveComissionSession(wnd.CommissionSessionId,
                            wnd.DateValue, wnd.PlaceValue, wnd.SessionTypeIdValue))
                    {
                        DXMessageBox.Show(@"Ошибка при обновлении данных заседания", "Ошибка",
                            MessageBoxButton.OK, MessageBoxImage.Error);                        
                    }
                    IsDataLoaded = false;
                    OnPropertyChanged("IsDataLoaded");
                    InternalDataProvider.DeferRefresh();
                }
            }
        }

        /// <summary>
        /// Refuses when the grid shows one row or fewer. Once past the confirmation prompt, the
        /// grid reload and session refetch run whether the user answered yes or no and whether the
        /// delete succeeded.
        /// </summary>
        private void biDelete_OnItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            var row = dgMain.SelectedItem as DataRowView;
            if (row != null && row["CompetitiveComissionSession_Id"] != DBNull.Value)
            {
                if (dgMain.VisibleRowCount > 1)
                {
                    int commissionSessionId = Convert.ToInt32(row["CompetitiveComissionSession_Id"]);
                    if (DXMessageBox.Show(@"Вы действительно хотите удалить выбранное заседание?",
                        "Удаление заседания", MessageBoxButton.YesNo, MessageBoxImage.Question) ==
                        MessageBoxResult.Yes)
                    {
                        if (!ServerProxyCommon.Instance.DeleteCompetitiveComissionSession(commissionSessionId))
                        {
                            DXMessageBox.Show(@"Ошибка при удалении заседания", "Ошибка",
                                MessageBoxButton.OK, MessageBoxImage.Error);                            
                        }
                    }
                    IsDataLoaded = false;
                    _isDeleteRefreshed = false;
                    OnPropertyChanged("IsDataLoaded");
                    InternalDataProvider.DeferRefresh();
                    UpdateCommissionSessionData();
                }
                else
                    DXMessageBox.Show(@"Вы не можете удалить последнее заседание", "Внимание",
                        MessageBoxButton.OK, MessageBoxImage.Warning);
            }  
        }

        /// <summary>
        /// Moves focus to a neighbouring row (handle 0 goes to 1, handle 3 goes to 2), then fetches
        /// that row's session through CommissionDataProvider. CommissionDataProvider_OnDataChanged
        /// receives the result.
        /// </summary>
        private void UpdateCommissionSessionData()
        {
            AsyncObjectDataProvider commissionDataProvider = Resources["CommissionDataProvider"] as AsyncObjectDataProvider;
            if (commissionDataProvider != null && dgMain.VisibleRowCount > 1)
            {
                dgMainView.FocusedRowHandle = dgMainView.FocusedRowHandle + (dgMainView.FocusedRowHandle == 0 ? 1 : -1);
                commissionDataProvider.MethodParameters.Clear();
                commissionDataProvider.MethodParameters.Add(SelectedCommissionSessionId);
                commissionDataProvider.MethodName = "GetCompetitiveComissionSession";
                commissionDataProvider.DeferRefresh();
            }
        }

        /// <summary>
        /// Returns true only when exactly one row has this id. The RowFilter stays set on the
        /// table's DefaultView after the call returns.
        /// </summary>
        public Boolean CheckSessionExist(int sessionId)
        {
            CommissionSessionsData.DefaultView.RowFilter = "CompetitiveComissionSession_Id = " + sessionId;
            return CommissionSessionsData.DefaultView.Count == 1;
        }
    }
}
