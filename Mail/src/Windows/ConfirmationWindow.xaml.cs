using Velvotra.Mail.CommonData;
using System.Windows;
using System.Windows.Threading;

namespace Velvotra.Mail.Windows
{
    /// <summary>
    /// Interaction logic for ConfirmationWindow.xaml
    /// </summary>
    public partial class ConfirmationWindow : Window
    {
        /// <summary>
        /// Keeps the choice apart from DialogResult so the closing handler can write it back.
        /// </summary>
        public bool? WindowDialogResult;

        public ConfirmationWindow(string title, string text)
        {
            InitializeComponent();
                        
            // An empty title or text leaves the defaults from the markup; a null argument is not
            // empty and is assigned.
            if (title != "")
                this.Title = title;

            if (text != "")
                TextBlockMessage.Text = text;
        }

        private void ButtonReject_Click(object sender, RoutedEventArgs e)
        {
            WindowDialogResult = false;
            this.DialogResult = WindowDialogResult;
        }

        private void ButtonConfirm_Click(object sender, RoutedEventArgs e)
        {
            WindowDialogResult = true;
            this.DialogResult = WindowDialogResult;
        }

        /// <summary>
        /// Метод выполняется при закрытии окна, сохраняя в свойстве DialogResult
        /// значение свойства WindowDialogResult, чтобы этот результат сохранился даже после закрытия
        /// (если этого не сделать, то после закрытия окна свойство DialogResult становится равным null)
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Runs on every close, including the title bar close button, where WindowDialogResult
            // is still null and so reports no answer.
            this.DialogResult = WindowDialogResult;
        }
    }
}
