/*
 * Shows the user's notifications register through the shared register base class, and also tracks
 * the unread count. CheckNewNotifications runs the count query through a background worker. On a
 * successful reply it stores the count, raises CountNewNotifications and, when asked to and an
 * immediate notification exists, calls GoToNotificationRegistry. The constructor checks with that
 * jump allowed, while marking a notification read refreshes the grid and checks again without the
 * jump. A click on a source label raises SourceCellClick with two sources built from the selected
 * row. Restoring the grid layout also puts back the filter panel items and the template of the
 * source column.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core.Serialization;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using Velvotra.Common;
using Velvotra.Common.CustomEventArgs;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Interfaces;

namespace Velvotra.Client.Operator.WPF.Notifications
{
    /// <summary>
    /// Реестр уведомлений пользователя (вкладка «Уведомления»): число непрочитанных и переход к источнику.
    /// </summary>
    public partial class UC_Notifications : CustomUserControl, ITools
    {
        /// <summary>
        /// These element overrides only return named XAML elements for the base class.
        /// </summary>
        public override GridControl dgMain
        {
            get { return dgNotifications; }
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
            get { return "GetRegistryNotifications"; }
        }

        protected override string synchronizeColumnsParametrName
        {
            get { return "ClientOperator_Notifications"; }
        }

        protected override string UniqueColumnName
        {
            get { return "Notification_Id"; }
        }

        public override AsyncObjectDataProvider InternalDataProvider
        {
            get { return Resources["GridData"] as AsyncObjectDataProvider; }
        }

        public MainForm Mainform { get; set; }

        /// <summary>
        /// Вызывается, когда среди непрочитанных есть срочные уведомления.
        /// </summary>
        public Action GoToNotificationRegistry { get; set; }

        /// <summary>
        /// Число непрочитанных уведомлений по последнему запросу к серверу.
        /// </summary>
        public int NewNotificationsCount { get; private set; }

        /// <summary>
        /// Изменилось число непрочитанных уведомлений (NewNotificationsCount).
        /// </summary>
        public event EventHandler CountNewNotifications;

        /// <summary>
        /// Переход к документу, по которому пришло уведомление.
        /// </summary>
        public event EventHandler<SourceLinkEventArgs> SourceCellClick;

        public UC_Notifications() : base("Notifications")
        {
            InitializeComponent();

            // Raises the change notice after InitializeComponent so that bindings to
            // FilterDictionary read it again.
            OnPropertyChanged("FilterDictionary");
            // These two handlers link serialization of the grid's collection items to the base
            // class delegates.
            dgMain.AddHandler(DXSerializer.ShouldSerializeCollectionItemEvent, new XtraShouldSerializeCollectionItemEventHandler(ShouldSerializeCollectionItemDelegate));
            dgMain.AddHandler(DXSerializer.CreateCollectionItemEvent, new XtraCreateCollectionItemEventHandler(CreatecollectionItemDelegate));
            //Реагирует на событие изменения фильтров.
            stackPanelDropTarget.ValueUpdated += (s, e) => RefreshAutoFilterRowValues();
            // Ответ приходит после инициализатора объекта, так что GoToNotificationRegistry уже задан.
            CheckNewNotifications(true);
        }

        /// <summary>
        /// Запрашивает число непрочитанных уведомлений; при срочных и goToRegistry вызывает GoToNotificationRegistry.
        /// </summary>
        private void CheckNewNotifications(bool goToRegistry)
        {
            // The first delegate makes the server call and stores its answer in args.Result, and
            // the second handles that result or the error.
            new MyBackgroundWorker().UseBackgroundWorker(
                (o, args) => args.Result = ServerProxyCommon.Instance.GetRegistryNotificationsCount(),
                (o, args) =>
                {
                    // On an error or a result of another type nothing changes, and
                    // NewNotificationsCount keeps its previous value.
                    var info = args.Error == null ? args.Result as NotificationReestrInfo : null;
                    if (info == null)
                        return;
                    NewNotificationsCount = info.UnreadNotificationCount;
                    // Raised on every successful reply, even when the count is the same as before.
                    CountNewNotifications?.Invoke(this, EventArgs.Empty);
                    // Both the flag and an immediate notification are needed, so a recheck after
                    // marking read never moves the user.
                    if (goToRegistry && info.HasImmediateNotification)
                        GoToNotificationRegistry?.Invoke();
                });
        }

        private void btnRead_Click(object sender, RoutedEventArgs e)
        {
            var dataRowView = dgMain.SelectedItem as DataRowView;
            if (dataRowView == null)
                return;
            // Convert.ToInt32 throws on a DBNull id.
            ServerProxyCommon.Instance.ChangeRegistryNotificationReadField(Convert.ToInt32(dataRowView["Notification_Id"]));
            RefreshData();
            // The grid is reloaded first, and then the unread count is fetched again without the
            // jump.
            CheckNewNotifications(false);
        }

        private void SourceCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var dataRowView = dgMain.SelectedItem as DataRowView;
            // Only a Label sender counts, and the row is taken from the grid selection, not from
            // the label.
            if (sender is Label && dataRowView != null)
            {
                // Both sources share SourceId and differ only in type, for example SourceId 15
                // with types 3 and 5 gives (15, 3) and (15, 5). The enum casts accept any integer.
                int sourceId = Convert.ToInt32(dataRowView["SourceId"]);
                SourceCellClick?.Invoke(this, new SourceLinkEventArgs(
                    new EntitySource(sourceId, (Constants.EntityTypes)Convert.ToInt32(dataRowView["EntitySourceTypeId"])),
                    new EntitySource(sourceId, (Constants.EntityTypes)Convert.ToInt32(dataRowView["NavigationSourceTypeId"]))));
            }
        }

        protected override void LoadGridParamsAdditionalActions()
        {
            // Saved filter keys are put back only if their column still exists.
            if (FiltersItems != null)
                foreach (string key in FiltersItems.Where(key => dgMain.Columns[key] != null))
                    stackPanelDropTarget.AddFilterItem(dgMain.Columns[key]);

            // Runs only when the layout has a SourceLink column, which then gets the
            // SourceCellTemplate from the grid resources. The as-cast gives a null template if
            // that resource is absent.
            if (dgMain.Columns["SourceLink"] != null)
                dgMain.Columns["SourceLink"].CellTemplate = dgMain.Resources["SourceCellTemplate"] as DataTemplate;
        }
    }
}
