/*
 * Modal dialog that shows a MessagesFolder's properties for editing through bindings on a separate
 * MessagesFolder built from the one passed in. The caller reads the MessagesFolder property after
 * ShowDialog returns true; the reject button and Escape both return false.
 */
using Velvotra.Messages.Entities.MailObjects;
using System.Windows;
using System.Windows.Input;

namespace Velvotra.Mail.Windows
{
	/// <summary>
	/// Логика взаимодействия для MessagesFolderPropertiesWindow.xaml
	/// </summary>
	public partial class MessagesFolderPropertiesWindow : Window
	{
        #region Поля.

        private MessagesFolder _messagesFolder;

        #endregion

        public MessagesFolderPropertiesWindow(MessagesFolder messagesFolder)
        {
            InitializeComponent();

            // PreviewKeyDown tunnels from the window before the focused control handles the key,
            // so Escape cancels even while an input field has focus.
            PreviewKeyDown += HandleEsc;

            // Bindings edit this new object rather than the caller's instance, leaving the caller
            // to decide whether to apply the result.
            _messagesFolder = new MessagesFolder(messagesFolder);

            Properties.DataContext = _messagesFolder;
        }

        /*===============================================================================================================*/

        public MessagesFolder MessagesFolder
        { get { return _messagesFolder; } }

        /*===============================================================================================================*/

        private void ButtonConfirm_Click(object sender, RoutedEventArgs e)
        { DialogResult = true; }//ButtonConfirm_Click()
        /*---------------------------------------------------------------------------------------------------------------*/

        private void ButtonReject_Click(object sender, RoutedEventArgs e)
        { DialogResult = false; }//ButtonReject_Click()
        /*---------------------------------------------------------------------------------------------------------------*/

        private void HandleEsc(object sender, KeyEventArgs e)
        {
            // Other keys pass through untouched.
            if (e.Key == Key.Escape)
                DialogResult = false;
        }//HandleEsc()
        /*===============================================================================================================*/

    }//class MessagesFolderPropertiesWindow
}//Velvotra.Mail.Windows
