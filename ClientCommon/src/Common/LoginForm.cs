/*
 * A fixed-size sign-in dialog. The user name is prefilled from the ClientTransportConfig
 * singleton. On OK the trimmed name and the password are written back to that singleton before the
 * dialog closes. AddError shows a red message in a label docked at the top, which stays hidden
 * until the first call.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Velvotra.Transport.Client;

namespace Velvotra.Common
{
    /// <summary>
    /// Вход по имени пользователя и паролю. Имя берется из настроек транспорта и по OK туда же
    /// записывается; ошибка предыдущей попытки показывается над полями.
    /// </summary>
    public class LoginForm : Form
    {
        /// <summary>
        /// Hidden until AddError sets its text and shows it.
        /// </summary>
        private readonly Label _errorLabel = new Label { Dock = DockStyle.Top, ForeColor = Color.Red, AutoSize = true, Visible = false };
        private readonly TextBox _userBox = new TextBox { Left = 110, Top = 40, Width = 200 };
        private readonly TextBox _passwordBox = new TextBox { Left = 110, Top = 70, Width = 200, UseSystemPasswordChar = true };

        public LoginForm()
        {
            Text = "Вход в систему";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new Size(330, 140);

            // The button's DialogResult closes the dialog with OK after ok_Click has run.
            var ok = new Button { Text = "OK", Left = 150, Top = 105, DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Отмена", Left = 235, Top = 105, DialogResult = DialogResult.Cancel };
            ok.Click += ok_Click;
            AcceptButton = ok;
            CancelButton = cancel;

            Controls.AddRange(new Control[]
            {
                _errorLabel,
                new Label { Text = "Пользователь:", Left = 10, Top = 43, AutoSize = true }, _userBox,
                new Label { Text = "Пароль:", Left = 10, Top = 73, AutoSize = true }, _passwordBox,
                ok, cancel
            });

            // Prefilled from the stored user name, so a repeated sign-in keeps the last value
            // entered.
            _userBox.Text = ClientTransportConfig.Instance.UserId;
        }

        public void AddError(string error)
        {
            _errorLabel.Text = error;
            _errorLabel.Visible = true;
        }

        private void ok_Click(object sender, EventArgs e)
        {
            // The name is trimmed of surrounding spaces, while the password is stored exactly as
            // typed.
            ClientTransportConfig.Instance.UserId = _userBox.Text.Trim();
            ClientTransportConfig.Instance.Password = _passwordBox.Text;
        }
    }
}
