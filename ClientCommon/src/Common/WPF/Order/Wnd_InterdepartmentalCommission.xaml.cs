/*
 * Shows and saves the member and vote table of a commission for one order, commission type and
 * optional session. On load, the grid is made editable only if AllowEdit or AllowVote is set. The
 * data set is then loaded on a background worker while IsDataLoading is true. Save commits the
 * pending cell, sends only the changed rows and reloads.
 */
using System.ComponentModel;
using System.Data;
using System.Windows;
using Velvotra.Common.WPF.Tools;

namespace Velvotra.Common.WPF.Order
{
    /// <summary>
    /// Состав и голосование комиссии (межведомственной или рабочей группы) по заявке на заседании.
    /// Правка - при AllowEdit (состав) или AllowVote (голоса); изменения отправляются на сервер при сохранении.
    /// </summary>
    public partial class Wnd_InterdepartmentalCommission
    {
        /// <summary>
        /// Registered as a dependency property so the window's markup can bind to the loading flag.
        /// </summary>
        public static readonly DependencyProperty IsDataLoadingProperty =
            DependencyProperty.Register("IsDataLoading", typeof(bool), typeof(Wnd_InterdepartmentalCommission), new PropertyMetadata(false));

        private readonly int _orderId;
        private readonly int _commissionTypeId;
        private readonly int? _sessionId;
        private readonly MyBackgroundWorker _myBackgroundWorker = new MyBackgroundWorker();
        private DataSet _data;

        public Wnd_InterdepartmentalCommission(int orderId, int commissionTypeId, int? sessionId)
        {
            _orderId = orderId;
            _commissionTypeId = commissionTypeId;
            _sessionId = sessionId;
            InitializeComponent();
        }

        /// <summary>
        /// AllowEdit and AllowVote are read once on Loaded, so they must be set before the window
        /// is shown.
        /// </summary>
        public bool AllowEdit { get; set; }

        public bool AllowVote { get; set; }

        public bool IsCooperativeOrder { get; set; }

        public int? CustomerId { get; set; }

        public bool IsDataLoading
        {
            get { return (bool)GetValue(IsDataLoadingProperty); }
            set { SetValue(IsDataLoadingProperty, value); }
        }

        private void RefreshData()
        {
            IsDataLoading = true;
            _myBackgroundWorker.UseBackgroundWorker(delegate(object o, DoWorkEventArgs args)
            {
                args.Result = ServerProxyCommon.Instance.GetInterdepartmentalCommissionData(_orderId, _commissionTypeId, _sessionId);
            }, delegate(object o, RunWorkerCompletedEventArgs args)
            {
                _data = args.Result as DataSet;
                // Only the first table of the returned set is shown; a null result or a set with
                // no tables leaves the grid empty.
                dgMembers.ItemsSource = _data != null && _data.Tables.Count > 0 ? _data.Tables[0].DefaultView : null;
                IsDataLoading = false;
            });
        }

        private void wndInterdepartmentalCommission_OnLoaded(object sender, RoutedEventArgs e)
        {
            dgMembers.IsReadOnly = !(AllowEdit || AllowVote);
            btnSave.IsEnabled = AllowEdit || AllowVote;
            RefreshData();
        }

        private void btnSave_OnClick(object sender, RoutedEventArgs e)
        {
            // Commits a cell that is still being edited, so its value is in the DataSet before
            // GetChanges reads it.
            dgMembers.CommitEdit();
            DataSet changes = _data?.GetChanges();
            // GetChanges returns null when nothing changed, so no server call is made. After
            // saving, the reload replaces the whole set.
            if (changes != null)
            {
                ServerProxyCommon.Instance.SaveInterdepartmentalCommissionData(changes);
                RefreshData();
            }
        }

        private void btnClose_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
