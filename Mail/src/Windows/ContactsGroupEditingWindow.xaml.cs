/*
 * Edits a contact group's name on a ContactsGroup built from the one passed in. The text box
 * writes every change into that group, and the caller reads ContactsGroup once Accept has returned
 * true.
 */
using Velvotra.Messages.Entities.MailObjects;
using System.Windows;
using System.Windows.Controls;

namespace Velvotra.Mail.Windows
{
    /// <summary>
    /// Interaction logic for ContactsGroupEditingWindow.xaml
    /// </summary>
    public partial class ContactsGroupEditingWindow : Window
    {
        private ContactsGroup _contactsGroup;

        public ContactsGroupEditingWindow( ContactsGroup contactsGroup)
        {
            InitializeComponent();

            _contactsGroup = new ContactsGroup(contactsGroup);
            textBoxName.Text = _contactsGroup.Name;
        }

        /// <summary>
        /// Holds typed edits even after Close, so only the dialog result tells whether to use them.
        /// </summary>
        public ContactsGroup ContactsGroup { get { return _contactsGroup; } }

        private void ButtonAccept_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// Runs on each text change, so Name follows the box exactly, including the initial text
        /// set in the constructor.
        /// </summary>
        private void textBoxName_TextChanged(object sender, TextChangedEventArgs e)
        {
            _contactsGroup.Name = textBoxName.Text;
        }
    }
}
