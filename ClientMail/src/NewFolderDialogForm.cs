/*
 * Modal WinForms dialog, built entirely in code, that asks for one folder name; Enter and OK close
 * it with OK, Escape and Отмена with Cancel, and the caller reads FolderName after ShowDialog
 * returns.
 */
using System;
using System.Windows.Forms;

namespace Velvotra.ClientMail
{
	/// <summary>
	/// Окно ввода имени новой папки
	/// </summary>
	public class NewFolderDialogForm : Form
	{
		private TextBox nameTextBox;
		private Button okButton;
		private Button cancelButton;

		public NewFolderDialogForm()
		{
			nameTextBox = new TextBox();
			okButton = new Button();
			cancelButton = new Button();

			nameTextBox.SetBounds(8, 8, 272, 20);
			okButton.SetBounds(124, 36, 75, 23);
			okButton.Text = "OK";
			// WinForms assigns the button's DialogResult to the form before it raises Click, which
			// is why okButton_Click can still reset it to None.
			okButton.DialogResult = DialogResult.OK;
			okButton.Click += new EventHandler(okButton_Click);
			cancelButton.SetBounds(205, 36, 75, 23);
			cancelButton.Text = "Отмена";
			cancelButton.DialogResult = DialogResult.Cancel;

			Text = "Новая папка";
			ClientSize = new System.Drawing.Size(288, 67);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			AcceptButton = okButton;
			CancelButton = cancelButton;
			Controls.AddRange(new Control[] { nameTextBox, okButton, cancelButton });
		}

		/// <summary>
		/// Имя новой папки
		/// </summary>
		public string FolderName
		{
			// Trimming makes a name of only spaces count as empty, so the OK check rejects it too.
			get { return nameTextBox.Text.Trim(); }
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			// Пустое имя не принимается, окно остается открытым
			if (FolderName.Length == 0)
				DialogResult = DialogResult.None;
		}
	}
}
