/*
 * Lists attachments under numbered display keys and lets the user add one through a file dialog
 * opened by pressing on the text box, or remove one by double-clicking its list item. A removal
 * renumbers every remaining entry so the keys stay consecutive from 1. After each change the
 * list's ItemsSource is set to null and back to the Keys collection, which makes the list read the
 * current keys again.
 */
using Microsoft.Win32;
using Velvotra.Messages.Entities.MailObjects;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace Velvotra.Mail.Windows
{
    /// <summary>
    /// Interaction logic for EditAttachmentsWindow.xaml
    /// </summary>
    public partial class EditAttachmentsWindow : Window
    {
        /// <summary>
        /// Keys have the form "n) name", so two attachments with the same file name still get
        /// distinct keys.
        /// </summary>
        private Dictionary<string, Attachment> _mapNamesToAttachments;

        public EditAttachmentsWindow(IEnumerable<Attachment> attachments)
        {
            InitializeComponent();

            _mapNamesToAttachments = new Dictionary<string, Attachment>();

            foreach(var attachment in attachments)
            {
                addAttachment(attachment);
            }

            ListViewAttachments.ItemsSource = _mapNamesToAttachments.Keys;
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void ListViewAttachmentItemDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Items without content are ignored; the entry removed is the one the list has
            // selected.
            if (((ListViewItem)(sender)).Content != null)
            {
                removeAttachment((string)ListViewAttachments.SelectedItem);
                
                ListViewAttachments.ItemsSource = null;
                ListViewAttachments.ItemsSource = _mapNamesToAttachments.Keys;
            }
        }

        private void TextBoxAddAttachment_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            if (dialog.ShowDialog() == true)
            {
                // SafeFileName gives the attachment its display name and FileName gives its full
                // path.
                addAttachment(new Attachment(dialog.SafeFileName, dialog.FileName));

                ListViewAttachments.ItemsSource = null;
                ListViewAttachments.ItemsSource = _mapNamesToAttachments.Keys;
            }
        }

        private void addAttachment(Attachment attachment)
        {
            // Example: with two entries, adding report.pdf stores it under "3) report.pdf".
            _mapNamesToAttachments.Add(string.Format("{0}) {1}", _mapNamesToAttachments.Count + 1, attachment.Name), attachment);
        }

        /// <summary>
        /// Example: removing "2) b" from "1) a", "2) b", "3) c" rebuilds the map as "1) a", "2) c",
        /// in the order Values enumerates the entries.
        /// </summary>
        private void removeAttachment(string key)
        {
            _mapNamesToAttachments.Remove(key);

            List<Attachment> attachments = new List<Attachment>(_mapNamesToAttachments.Values);
            _mapNamesToAttachments.Clear();
            foreach(var attachment in attachments)
            {
                addAttachment(attachment);
            }
        }
    }
}
