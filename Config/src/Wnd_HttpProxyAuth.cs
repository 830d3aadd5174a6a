using System;
using System.Windows;

namespace Velvotra.Config
{
    /// <summary>
    /// Окно ввода логина и пароля для HTTP Proxy
    /// </summary>
    public partial class Wnd_HttpProxyAuth : Window
    {
        /// <summary>
        /// Адрес для которого вводится пароль
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// Логин для HTTP
        /// </summary>
        public string Login { get; set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="address">Адрес сервера</param>
        /// <param name="login">Логин</param>
        public Wnd_HttpProxyAuth(string address, string login)
        {
            // Null login or address throws before InitializeComponent, so the bindings always see
            // set values. Empty strings are accepted.
            if (login == null)  throw new ArgumentNullException("Не задан логин");
            if (address == null) throw new ArgumentNullException("Не задан адрес");
            Address = address;
            Login = login;

            InitializeComponent();
        }

        /// <summary>
        /// Возвращает введенный пользователем пароль
        /// </summary>
        /// <returns>Пароль для HTTP Proxy</returns>
        public string GetPassword()
        {
            // The password is read from the PasswordBox directly because it is not bound.
            return txtPassword.Password;
        }
        /// <summary>
        /// Вовращает имя пользователя для HTTP прокси
        /// </summary>
        /// <returns>Имя пользователя для HTTP Proxy</returns>
        public string GetUser()
        {
            // The login box is bound to Login, so edits the user commits there are returned here.
            return Login;
        }

        /// <summary>
        /// Требуется ли сохранить пароль
        /// </summary>
        /// <returns></returns>
        public bool SavePassword()
        {
            // An indeterminate (null) check state counts as not saving.
            return chkSavePassword.IsChecked == true;
        }

        private void cancelButton_Click(object sender, RoutedEventArgs input)
        {
            // Setting DialogResult closes a window opened with ShowDialog and makes ShowDialog
            // return this value.
            this.DialogResult = false;
        }

        private void okButton_Click(object sender, RoutedEventArgs input)
        {
            this.DialogResult = true;
        }
    }
}
