/*
 * A login dialog whose Login and Password properties read and write the username and password
 * boxes directly, so the constructor fills them in and the caller reads whatever was typed after
 * Confirm returns true.
 */
using System.Windows;
using System.Windows.Threading;
  
namespace Velvotra.Mail.Windows
{
    /// <summary>
    /// Interaction logic for LoginWindow.xaml
    /// </summary>
    public partial class LoginWindow : Window
    {
        public LoginWindow(string login, string password)
        {
            InitializeComponent();
            this.Login = login;
            this.Password = password;
        }

        /// <summary>
        /// Each button only sets DialogResult, false here and true on Confirm, which closes the
        /// dialog.
        /// </summary>
        private void ButtonReject_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void ButtonConfirm_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        public string Login
        {
            get
            {
                return TextBoxUsername.Text;
            }
            set
            {
                TextBoxUsername.Text = value;
            }
        }

        /// <summary>
        /// It has no field of its own; its value lives only in the password box.
        /// </summary>
        public string Password
        {
            get
            {
                return TextBoxPassword.Password;
            }
            set
            {
                TextBoxPassword.Password = value;
            }
        }
    }
}
