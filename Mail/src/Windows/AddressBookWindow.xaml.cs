/*
 * Shows an address book's contact groups in a tree and, for the selected group, a contacts control
 * placed in the viewer panel; the caller reads the chosen group and contacts once the dialog
 * closes. The constructor marks the first group as selected when there is one. Each later
 * selection builds a new contacts control and copies the three column widths from the previous
 * one, so the user's column sizing carries over between groups. The Select and Cancel buttons only
 * set DialogResult.
 */
using Velvotra.Mail.Controls;
using Velvotra.Messages.Entities.MailObjects;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;

namespace Velvotra.Mail.Windows
{
    /// <summary>
    /// Interaction logic for AddressBookWindow.xaml
    /// </summary>
    public partial class AddressBookWindow : Window
    {
        /// <summary>
        /// The contacts control now on display; it is replaced on every non-null selection and
        /// stays null until the first one.
        /// </summary>
        private UC_Contacts _uc_c;
        private AddressBook _addressBook;


        public AddressBookWindow(AddressBook addressBook)
        {
            InitializeComponent();
            _addressBook = addressBook;

            treeViewContacts.ItemsSource = _addressBook.ContactsGroups;
            // The guard keeps an empty address book from indexing a missing first group.
            if (_addressBook.ContactsGroups.Count > 0)
                _addressBook.ContactsGroups[0].IsSelected = true;
        }

        public ContactsGroup SelectedContactsGroup { get { return _selectedContactsGroup; } }

        /// <summary>
        /// The contacts control stays null until a group has been selected, so with an empty address
        /// book this returns an empty collection.
        /// </summary>
        public ObservableCollection<Contact> SelectedContacts { get { return _uc_c != null ? _uc_c.SelectedContacts : new ObservableCollection<Contact>(); } }

        /// <summary>
        /// Casts the tree's SelectedItem, so it is null when nothing is selected.
        /// </summary>
        private ContactsGroup _selectedContactsGroup { get { return (ContactsGroup)treeViewContacts.SelectedItem; } }      

        private void treeViewContacts_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The viewer is cleared first, so a null selection leaves it empty while _uc_c still
            // holds the previous control, which SelectedContacts then keeps reading.
            ContactsViewer.Children.Clear();

            if (e.NewValue != null)
            {
                ContactsGroup cg = (ContactsGroup)e.NewValue;
                if( _uc_c == null)
                {
                    _uc_c = new UC_Contacts(cg, null);
                }
                else
                {
                    // A fresh control per group; the old one is only used as the source of the
                    // column widths.
                    UC_Contacts uc_c = new UC_Contacts(cg, null);
                    uc_c.ColumnName.Width = _uc_c.ColumnName.Width;
                    uc_c.ColumnOrganization.Width = _uc_c.ColumnOrganization.Width;
                    uc_c.ColumnRole.Width = _uc_c.ColumnRole.Width;
                    _uc_c = uc_c;
                }
                ContactsViewer.Children.Add(_uc_c);
            }
        }

        private void ButtonSelect_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
