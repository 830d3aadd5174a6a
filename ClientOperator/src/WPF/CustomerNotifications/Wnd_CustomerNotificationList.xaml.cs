using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Velvotra.Common;
using Velvotra.Messages.Entities;

namespace Velvotra.Client.Operator.WPF.CustomerNotifications
{
    /// <summary>
    /// Выбор уведомлений заказчиков, по которым создан шаблон совместной закупки.
    /// </summary>
    public partial class Wnd_CustomerNotificationList : Window
    {
        /// <summary>
        /// Loads the notifications linked to the template synchronously. InitializeComponent has to
        /// run first because dgNotifications does not exist before it.
        /// </summary>
        public Wnd_CustomerNotificationList(int coopCompTemplateId)
        {
            InitializeComponent();
            dgNotifications.ItemsSource = ServerProxyCommon.Instance.GetCustomerNotificationByCoopCompTemplate(coopCompTemplateId);
        }

        /// <summary>
        /// Отмечено «все уведомления шаблона».
        /// </summary>
        public bool? IsSelectAll
        {
            // Returns the check box state unchanged, so the value can be null.
            get { return cbSelectAll.IsChecked; }
        }

        /// <summary>
        /// Stays null until OK is clicked, so read this and SelectedItemsIDs only after the dialog
        /// has returned true.
        /// </summary>
        public List<CustomerNotification> SelectedItems { get; private set; }

        public IEnumerable<int> SelectedItemsIDs
        {
            get { return SelectedItems.Select(notification => notification.CustomerNotificationsId); }
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            SelectedItems = dgNotifications.SelectedItems.Cast<CustomerNotification>().ToList();
            DialogResult = true;
        }
    }
}
