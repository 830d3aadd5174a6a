/*
 * A dialog that binds a form to a Contact built from the one passed in and makes the fields
 * read-only when editing is not allowed. The caller reads the Contact field after a true result.
 */
using Velvotra.Messages.Entities.MailObjects;
using Velvotra.Mail.CommonData;
using System.Windows;

namespace Velvotra.Mail.Windows
{
    /// <summary>
    /// Interaction logic for ContactEditorWindow.xaml
    /// </summary>
    public partial class ContactEditorWindow : Window
    {
        public Contact Contact;
        
        public ContactEditorWindow(Contact contact, bool allowEdit)
        {
            InitializeComponent();

            Contact = new Contact(contact);
            Grid.DataContext = Contact;

            TextBoxName.IsReadOnly = !allowEdit;
            TextBoxOrganization.IsReadOnly = !allowEdit;
            TextBoxRole.IsReadOnly = !allowEdit;
            // With Save collapsed, a read-only view has no button that returns true.
            ButtonSave.Visibility = allowEdit ? Visibility.Visible : Visibility.Collapsed;
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // The dialog closes with true only when the confirmation returns true; otherwise
            // DialogResult is not set and the window stays open.
            if (CommonFunctions.ConfirmUsingWindow() == true)
                this.DialogResult = true;
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
