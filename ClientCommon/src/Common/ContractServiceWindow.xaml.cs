/*
 * Hosts a WPF dialog for editing the contract-service contacts of one customer, along with a
 * row-number converter for list views and a lazily created shared catalog dataset. The window
 * merges a caller-supplied list with contacts loaded from the server and shows every entry not
 * marked for deletion. The user can add people typed into a popup form or picked from the
 * customer's existing users. Each entry carries a state (add, delete or unchanged), and saving
 * sends only the entries whose state is not unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Velvotra.Common;
using Velvotra.Messages.Entities;
using System.Windows.Data;
using Velvotra.DataSets;
using System.Globalization;

namespace Velvotra.Common
{
    public partial class ContractServiceWindow : Window
    {
        private bool _ReadOnly;
        /// <summary>
        /// The setter disables every editing button, and BorderInTable_Initialized reads it to
        /// decide whether cells get text boxes or plain text.
        /// </summary>
        public bool ReadOnly
        {
            get { return _ReadOnly; }
            set
            {
                _ReadOnly = value;
                button_Save.IsEnabled = button_AddUserIdInPopup.IsEnabled = button_AddCustomUserInPopup.IsEnabled = !_ReadOnly;
                button_AddCustomUser.IsEnabled = button_AddByUserId.IsEnabled = !_ReadOnly;
            }

        }
        /// <summary>
        /// A value of -1 means no customer: nothing is loaded from the server and Save only closes
        /// the dialog.
        /// </summary>
        int custId;

        public event EventHandler ContractServiceUserUpdateEvent;

        void RiseContractServiceUserUpdateEvent(object sender, EventArgs e)
        {
            if (ContractServiceUserUpdateEvent != null)
                ContractServiceUserUpdateEvent(sender, e);
        }

        /// <summary>
        /// If an equal entry is already in the list, that stored instance is kept and the passed
        /// object is dropped; a stored entry marked for deletion is restored to unchanged.
        /// Otherwise the object is marked add and appended.
        /// </summary>
        void AddToMainList(ContractServiceUser csu)
        {
            if (MainListOfUsers.Contains(csu))
            {
                csu = MainListOfUsers[MainListOfUsers.IndexOf(csu)];
                if (csu.State == ContractServiceUser.ContractServiceState.delete)
                    csu.State = ContractServiceUser.ContractServiceState.unchanged;
                // не будем трогать неизменившиеся
            }
            else // не удалённый,значит новый
            {
                csu.State = ContractServiceUser.ContractServiceState.add;
                MainListOfUsers.Add(csu);
            }
            // Clearing the filter and setting it again makes the view re-run the predicate, so a
            // restored entry reappears.
            listView1.Items.Filter = null;
            listView1.Items.Filter = FilterMainListView;
            listView1.Items.Refresh();
        }

        /// <summary>
        /// Save sets this to null when a customer id is present. With custId -1 it stays filled
        /// after the dialog closes.
        /// </summary>
        public List<ContractServiceUser> MainListOfUsers = new List<ContractServiceUser>();

        /// <summary>
        /// The started list is added before the server list, and the two are not checked against
        /// each other.
        /// </summary>
        public ContractServiceWindow(int cId,ContractServiceUser[] startedList,bool readOnly)
        {
            custId = cId;
            InitializeComponent();
            if (startedList != null)
                MainListOfUsers.AddRange(startedList);
            if(custId != -1)
                MainListOfUsers.AddRange(ServerProxyCommon.Instance.GetContractServiceForCustomer(custId));
            // Popup candidates are built from the customer's users with UserId set, so they show
            // as read-only rows once added.
            listView_UserIdInPopup.ItemsSource = ServerProxyCommon.Instance.GetUsersOfCustomers(cId).Select(x =>
                new ContractServiceUser(-1, custId, x.UserId, x.UserName, true, x.Post, x.Telephone, x.EMail, 0, null, true, null)
            ).ToArray();
            listView1.ItemsSource = MainListOfUsers;
            listView1.Items.Filter = FilterMainListView;
            
            //права
            bool isReadOnly = !Velvotra.Security.PermissionSet.LocalPermissions["Customer", "AllowEditContractServiceCustomer"] || readOnly;
            // Editing stays off when the permission is missing or the caller passed readOnly true.
            this.ReadOnly = isReadOnly;
        }

        // кнопка добавления нового контакта
        private void button_AddCustomUser_Click(object sender, RoutedEventArgs e)
        {
            if (!popup_AddCustomUser.IsOpen)
                popup_AddCustomUser.IsOpen = true;
        }

        // кнопка добавления существующего ответственного
        private void button_AddByUserId_Click(object sender, RoutedEventArgs e)
        {
            if (!popup_AddByUserId.IsOpen)
                popup_AddByUserId.IsOpen = true;
        }

        // кнопка добавления нового контакта из всплывающей формы
        private void button_AddCustomUserInPopup_Click(object sender, RoutedEventArgs e)
        {
            // Checks run in order: full name, INN, post, e-mail, phone. The first failure shows
            // its message, keeps the popup open and stops.
            if (textBox_FamilyAddCustomUser.Text.Trim().Length == 0 ||
                textBox_NameAddCustomUser.Text.Trim().Length == 0 ||
                textBox_DadNameAddCustomUser.Text.Trim().Length == 0)
            {
                System.Windows.MessageBox.Show("Не заполнены ФИО");
                popup_AddCustomUser.IsOpen = true;
                return;
            }
          

            if (tbContractServiceINN.Text.Trim().Length == 0)
            {
                System.Windows.MessageBox.Show("Введите ИНН");
                popup_AddCustomUser.IsOpen = true;
                return;
            }
            if (textBox_Post.Text.Trim().Length == 0)
            {
                System.Windows.MessageBox.Show("Введите должность");
                popup_AddCustomUser.IsOpen = true;
                return;
            }
            if (!ContractServiceUser.IsValidEmail(textBox_EMail.Text))
            {
                System.Windows.MessageBox.Show("Не правильный электронный адрес");
                popup_AddCustomUser.IsOpen = true;
                return;
            }
            if (!ContractServiceUser.IsValidPhone(textBox_Phone.Text))
            {
                System.Windows.MessageBox.Show("Не заполнен телефон");
                popup_AddCustomUser.IsOpen = true;
                return;
            }

            // For example, inputs " A ", "B" and "C " give "A B C".
            string userName = textBox_FamilyAddCustomUser.Text.Trim() + " " + textBox_NameAddCustomUser.Text.Trim()
                + " " + textBox_DadNameAddCustomUser.Text.Trim();

            // The null UserId marks a hand-typed contact, which makes its table cells editable
            // text boxes.
            AddToMainList(new ContractServiceUser(-1,custId,null,userName,true,textBox_Post.Text,
                textBox_Phone.Text,textBox_EMail.Text,0,tbContractServiceINN.Text.Trim(),true,null));
            popup_AddCustomUser.IsOpen = false;
         }

        // кнопка добавления существующего контакта из всплывающей формы
        private void button_AddUserIdInPopup_Click(object sender, RoutedEventArgs e)
        {
            if (listView_UserIdInPopup.SelectedItems.Count == 0)
                return;

            // Picking the same candidate twice reaches the existing-entry branch of AddToMainList,
            // so no duplicate is added.
            foreach (ContractServiceUser item in listView_UserIdInPopup.SelectedItems)
            {
                item.__ForceSetResponce(true);
                AddToMainList(item);
            }
            popup_AddByUserId.IsOpen = false;
        }

        // фильтрация листвью с всплывающей формой
        private void textBox_SearchAddByUserId_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The filter is reset so the view re-evaluates FilterListViewByUser against the new
            // search text.
            listView_UserIdInPopup.Items.Filter = null;
            listView_UserIdInPopup.Items.Filter = FilterListViewByUser;
        }
        //фильтрация главного листвью
        bool FilterMainListView(object o)
        {
            // Entries marked delete stay in MainListOfUsers so Save can send them, but they are
            // hidden here.
            if (!(o is ContractServiceUser))
                return false;
            if ((o as ContractServiceUser).State == ContractServiceUser.ContractServiceState.delete)
                return false;
            return true;
        }
        // фильтр листвью с всплывающей формой
        bool FilterListViewByUser(object o)
        {
            if (!(o is ContractServiceUser))
                return false;

            // An empty or blank search shows all candidates. Otherwise the match is a
            // case-insensitive substring test on UserName, so "ova" matches "Petrova A".
            if (textBox_SearchAddByUserId.Text.Trim().Length == 0)
                return true;
            if ((o as ContractServiceUser).UserName.ToLower().Contains(textBox_SearchAddByUserId.Text.ToLower().Trim()))
                return true;

            return false;
        }

        // кнопка сохранения
        private void button_Save_Click(object sender, RoutedEventArgs e)
        {
            if(custId != -1)
            {
                // Unchanged entries are filtered out, so only additions and deletions reach the
                // server.
                ServerProxyCommon.Instance.SaveContractServiceForCustomer(MainListOfUsers.Where(x => x.State != ContractServiceUser.ContractServiceState.unchanged).ToArray());
                MainListOfUsers = null;
                RiseContractServiceUserUpdateEvent(this, null);
            }
            // The dialog result is true even when no customer id was given; in that case the
            // caller can read the collected list from MainListOfUsers.
            DialogResult = true;
            this.Close();
        }

        // кнопка закрытия
        private void button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            this.Close();
        }

        // ячейка в таблице
        private void BorderInTable_Initialized(object sender, EventArgs e)
        {
            Border bor = sender as Border;
            FrameworkElement element = null;
            // The Border's Tag holds the property path to bind. Rows with a UserId, and every row
            // in read-only mode, get a TextBlock; hand-typed contacts get a TextBox.
            if (((sender as Border).DataContext as ContractServiceUser).UserId != null || ReadOnly)
            {
                // если редактировали юзера
                element = new TextBlock();
                (element as TextBlock).SetBinding(TextBlock.TextProperty, new Binding((sender as Border).Tag.ToString()));
            }
            else
            {
                // если добавляется кастомный
                element = new TextBox();
                (element as TextBox).SetBinding(TextBox.TextProperty, new Binding((sender as Border).Tag.ToString()));
            }
            bor.Child = element;
        }

        // выпадающий список должностей
        private void ComboBox_PostInContractService_Initialized(object sender, EventArgs e)
        {
            // The post list is cached in a static field, so the server is asked once and every
            // later combo box reuses it.
            if (ContractServiceUser.PostInContractServiceStaticList == null)
                ContractServiceUser.PostInContractServiceStaticList = ServerProxyCommon.Instance.GetPostInContractServiceList();
            (sender as ComboBox).ItemsSource = ContractServiceUser.PostInContractServiceStaticList;
        }


    }

    public class RowIndexConverter : IValueConverter
    {
        #region IValueConverter Members
        /// <summary>
        /// The value must be the ListViewItem container itself. Its zero-based container index is
        /// shifted to a one-based row number, so index 2 shows "3".
        /// </summary>
        public object Convert(object value, Type targetType,
           object parameter, CultureInfo culture)
        {
            ListViewItem item = (ListViewItem)value;
            ListView listView = ItemsControl.ItemsControlFromItemContainer(item) as ListView;
            int index = listView.ItemContainerGenerator.IndexFromContainer(item) + 1;
            return index.ToString(culture);
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            // The converter is one-way only.
            throw new NotSupportedException();
        }
        #endregion
    }

    public class CatalogCashDS
    {
        static string CnfDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\CatalogCashDS.xml";
        static CatalogDS catalogds = null;
        public static CatalogDS CatalogDS
        {
            get
            {
                // One CatalogDS instance is created empty on first access and shared by all static
                // members.
                if (catalogds == null)
                {
                    catalogds = new CatalogDS();
                }
                return catalogds;
            }
        }
        public static CatalogDS.CatalogRow[] GetCatalogRoot()
        {
            // Root nodes are the rows whose Node_Parent_Id is 0.
            return (CatalogDS.CatalogRow[])CatalogDS.Catalog.Select("Node_Parent_Id = 0");
        }
        public static CatalogDS.CatalogRow GetCatalogItem(int catalog_id)
        {
            // The typed-dataset lookup by primary key returns null when no row has that id.
            return CatalogDS.Catalog.FindByNode_Id(catalog_id);
        }
        public static void Merge(DataSet ds)
        {
            // A null dataset is ignored. Otherwise its rows are merged into the shared instance,
            // which is how the cache gets filled.
            if (ds != null)
                CatalogDS.Merge(ds);
        }
    }
}
