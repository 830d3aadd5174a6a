/*
 * Lists the contacts of one ContactsGroup in a WPF control, filters them by name, organization and
 * role, tracks the selection and starts drag-and-drop. The constructor points the list at the
 * group's Contacts and shows the filter texts stored in the group. Each filter handler installs
 * the shared predicate on the list's default collection view and writes the trimmed text back to
 * the group. Selection changes are mirrored into one collection. That collection is passed to
 * ContactsSelected subscribers and, together with the group, put into the drag data. A
 * double-click raises ContactToEditEvent with the clicked contact and this control's group.
 */
using System.Collections.ObjectModel;
using Velvotra.Messages.Entities.MailObjects;
using System.Collections.Generic;
using System;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;

namespace Velvotra.Mail.Controls
{
    //Аргументы для события
    public class ContactToEditEventArgs : EventArgs
    {
        /// <summary>
        /// Carries the contact to edit and the group it was shown from.
        /// </summary>
        public ContactToEditEventArgs(Contact contactToEdit, ContactsGroup contactGroup)
        {
            ContactToEdit = contactToEdit;
            ContactGroup = contactGroup;
        }

        public Contact ContactToEdit { get; set; }
        public ContactsGroup ContactGroup { get; set; }
    }

    //Аргументы для события
    public class ContactsSelectedEventArgs : EventArgs
    {
        /// <summary>
        /// Each raise passes the control's own selection collection, so the receiver sees later
        /// selection changes through it.
        /// </summary>
        public ObservableCollection<Contact> SelectedContacts;
        //конструктор
        public ContactsSelectedEventArgs(ObservableCollection<Contact> selectedContacts)
        {
            this.SelectedContacts = selectedContacts;
        }
    }


    /// <summary>
    /// Логика взаимодействия для UC_Contacts.xaml
    /// </summary>
    public partial class UC_Contacts : UserControl
    {
        #region СВОЙСТВА

        private ContactsGroup _contactsGroup;
        /// <summary>
        /// Mirrors the ListView selection: SelectionChanged removes deselected items and adds newly
        /// selected ones.
        /// </summary>
        private ObservableCollection<Contact> _selectedContacts;
        public ObservableCollection<Contact> SelectedContacts { get => _selectedContacts; }
        public ContactsGroup ContactsGroup { get => _contactsGroup; }

        #endregion //СВОЙСТВА

        //Конструктор
        public UC_Contacts(ContactsGroup contactsGroup, ContextMenu contextMenu)
        {
            InitializeComponent();
            _contactsGroup = contactsGroup;       // ссылка на контакты

            //Выбор контактов
            _selectedContacts = new ObservableCollection<Contact>();

            // The group's Contacts collection is this list's data context.
            ListViewContacts.DataContext = _contactsGroup.Contacts;

            //столбцы
            ColumnName = GridViewData.Columns[0];
            ColumnOrganization = GridViewData.Columns[1];
            ColumnRole = GridViewData.Columns[2];

            //отображение  фильтра
            FilterNameTextBox.Text = contactsGroup.FilterName;
            // The filter boxes start with the texts saved in the group, so the group keeps them
            // between controls.
            FilterOrganizationTextBox.Text = contactsGroup.FilterOrganization;
            FilterRoleTextBox.Text = contactsGroup.FilterRole;

            // A null menu leaves the ListView's own context menu in place.
            if (contextMenu != null)
            {
                ListViewContacts.ContextMenu = contextMenu;
            }

        
        }




        public GridViewColumn ColumnName;
        public GridViewColumn ColumnOrganization;
        public GridViewColumn ColumnRole;

        #region ОБРАБОТЧИКИ СОБЫТИЙ ListViewContacts

        public delegate void ContactToEditHandler(Object sender, ContactToEditEventArgs e);
        /// <summary>
        /// Событие редатирование контакта выбранного
        /// </summary>
        public event ContactToEditHandler ContactToEditEvent;

        //по двойному щелчку
        void ListViewContactsItemDoubleClick(object sender, MouseButtonEventArgs e)
        {
            //контакт вообще выбран?
            if (((sender as ListViewItem)?.Content as Contact) != null)
            {
                // Only a ListViewItem whose content is a Contact raises the event, paired with
                // this control's group.
                ContactToEditEvent?.Invoke(this, new ContactToEditEventArgs((sender as ListViewItem).Content as Contact, _contactsGroup));
            }
        }


        public delegate void ContactsSelectedHandler(Object sender, ContactsSelectedEventArgs e);
        /// <summary>
        /// Событие выбора контактов
        /// </summary>
        public event ContactsSelectedHandler ContactsSelected;
        //по выделению
        private void ListViewContacts_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //удаление из мн-ва выбранных
            foreach (Contact obj in e.RemovedItems)
            {
                // Removals run before additions, so an item deselected and reselected in one
                // change stays in the collection once.
                _selectedContacts.Remove(obj);
            }
            //добавление в мн-во выбранных
            foreach (Contact obj in e.AddedItems)
            {
                _selectedContacts.Add(obj);
            }

            // Raised on every selection change, even when the selection ends up empty.
            ContactsSelected?.Invoke(this, new ContactsSelectedEventArgs(_selectedContacts));
        }

        //позиционирование начала перемещения
        private void ListViewContacts_MouseMove(object sender, MouseEventArgs e)
        {
            // A drag starts only while the left button is held and at least one contact is
            // selected.
            if (e.LeftButton == MouseButtonState.Pressed &&
            //если есть контакты
            _selectedContacts.Count > 0
            )
            {
                DataObject dragData = new DataObject();
                //контакты и внутренняя адресная книга
                dragData.SetData(_selectedContacts);
                dragData.SetData(_contactsGroup);
                // DoDragDrop blocks until the drop finishes or is cancelled.
                DragDrop.DoDragDrop(sender as ListView, dragData, DragDropEffects.Move);
            }
        }

        #endregion //ОБРАБОТЧИКИ СОБЫТИЙ ListViewContacts

        #region ФИЛЬТРАЦИЯ (ДЛЯ КАЖДОГО LIST VIEW, ЧТОБЫ МОЖНО БЫЛО ЭДИТДИРОВАТЬ ОТДЕЛЬНЫЙ КОНТАКТ И ПРИМЕНЯТЬ ПО ОТДЕЛЬНОСТИ ДЛЯ КАЖДОГО, ПОТОМУ ЧТО ДЛЯ КАЖДОГО ЕДИТЕД)


        //обработчик изменения фильтра
        private void FilterOrganizationTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The view can be null when ItemsSource is not set, and then only the group's saved
            // text is updated.
            ICollectionView view = CollectionViewSource.GetDefaultView(ListViewContacts.ItemsSource);
            if (view != null)
            {
                view.Filter = FilterNameAndOrganizationAndRole;
            }
            // The group keeps the trimmed text, while the predicate reads the boxes directly.
            _contactsGroup.FilterOrganization = FilterOrganizationTextBox.Text.Trim();
        }

        //обработчик изменения фильтра
        private void FilterNameTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            ICollectionView view = CollectionViewSource.GetDefaultView(ListViewContacts.ItemsSource);
            if (view != null)
            {
                view.Filter = FilterNameAndOrganizationAndRole;
            }
            _contactsGroup.FilterName = FilterNameTextBox.Text.Trim();
        }

        //обработчик изменения фильтра
        private void FilterRoleTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            ICollectionView view = CollectionViewSource.GetDefaultView(ListViewContacts.ItemsSource);
            if (view != null)
            {
                view.Filter = FilterNameAndOrganizationAndRole;
            }
            _contactsGroup.FilterRole = FilterRoleTextBox.Text.Trim();
        }

        //фильтровать и название контакта
        private bool FilterNameAndOrganizationAndRole(object obj)
        {
            // Non-Contact items are hidden. With all three boxes empty or whitespace, every
            // contact is shown.
            bool result = true;
            Contact contact = obj as Contact;
            if (contact == null)
            {
                result = false;
            }
            else
            {
                String name = FilterNameTextBox.Text;
                String organization = FilterOrganizationTextBox.Text;
                String role = FilterRoleTextBox.Text;

                // Trimmed lengths only decide whether a box counts as set. Contains searches for
                // the untrimmed text, lower-cased.
                if (name.Trim().Length > 0 ||
                    organization.Trim().Length > 0 ||
                    role.Trim().Length > 0)
                {
                    // Once any box is set, a contact whose IsActiveSert is false is hidden
                    // whatever the texts match.
                    result &= contact.IsActiveSert != false;
                    if (name.Trim().Length > 0)
                    {
                        // Conditions combine with AND. For example, name "iv" matches "Ivanov",
                        // but adding role "boss" also requires the role to contain "boss".
                        result &= contact.Name.ToLower().Contains(name.ToLower());
                    }
                    if (organization.Trim().Length > 0)
                    {
                        // The organization box also matches the INN, so typing digits finds a
                        // contact by that number.
                        result &= contact.Organization.ToLower().Contains(organization.ToLower()) || contact.INN.ToLower().Contains(organization.ToLower());
                    }
                    if (role.Trim().Length > 0)
                    {
                        result &= contact.Role.ToLower().Contains(role.ToLower());
                    }

                }
            }
            return result;
        }

        #endregion //ФИЛЬТРАЦИЯ (ДЛЯ КАЖДОГО LIST VIEW, ЧТОБЫ МОЖНО БЫЛО ЭДИТДИРОВАТЬ ОТДЕЛЬНЫЙ КОНТАКТ И ПРИМЕНЯТЬ ПО ОТДЕЛЬНОСТИ ДЛЯ КАЖДОГО, ПОТОМУ ЧТО ДЛЯ КАЖДОГО ЕДИТЕД)

        //очистить фильтр
        private void ClearFilterButton_Click(object sender, RoutedEventArgs e)
        {
            // Emptying all three boxes makes the predicate accept every contact again.
            FilterNameTextBox.Text = "";

            FilterOrganizationTextBox.Text = "";

            FilterRoleTextBox.Text = "";
        }

        //преопределить обработку прокрутки мышью
        private void ListViewContactsScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Integer division scales the wheel step. A standard notch of Delta 120 scrolls 40
            // units, upward for positive Delta because the offset decreases.
            ListViewContactsScrollViewer.ScrollToVerticalOffset(ListViewContactsScrollViewer.VerticalOffset - e.Delta / 3);
        }
    }
}
