/*
 * A fixed dialog for entering a new organization name. OK closes it only when the trimmed text is
 * not empty; otherwise it warns and stays open. The cancel button, also bound to Escape, sets
 * DialogResult.Cancel, and the caller reads the trimmed name from OrgName.
 */
using System;
using System.Windows.Forms;

namespace Velvotra.Common
{
    /// <summary>
    /// Ввод наименования новой организации (соискателя); OK только с непустым наименованием.
    /// </summary>
    public class NewOrgForm : Form
    {
        private readonly TextBox _nameTextBox = new TextBox { Dock = DockStyle.Top };

        public NewOrgForm(Form owner, string caption)
        {
            Owner = owner;
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            Width = 400;
            Height = 110;

            var okButton = new Button { Text = "OK", Dock = DockStyle.Right };
            // The OK button has no DialogResult of its own, so a click and Enter (as AcceptButton)
            // both go through the check in OkButton_Click instead of closing the dialog at once.
            okButton.Click += OkButton_Click;
            var cancelButton = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var buttonsPanel = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttonsPanel.Controls.Add(okButton);
            buttonsPanel.Controls.Add(cancelButton);

            Controls.Add(_nameTextBox);
            Controls.Add(new Label { Text = "Наименование:", Dock = DockStyle.Top });
            Controls.Add(buttonsPanel);
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        public string OrgName
        {
            get { return _nameTextBox.Text.Trim(); }
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // The check uses the trimmed name, so a name of only spaces counts as empty: "   "
            // gives Length 0 and the dialog stays open.
            if (OrgName.Length == 0)
            {
                MessageBox.Show(this, "Введите наименование", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
