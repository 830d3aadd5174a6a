/*
 * Asks the user for one file and one document type, and hands them back through DocumentFilePath
 * and DocumentTypeId. The type list is bound to Manager.Instance.DocTypes, showing Name and taking
 * Id as the value. The path box is read-only, so only the browse dialog fills it. OK closes the
 * form with DialogResult.OK only when both a path and a type are chosen, so the caller should read
 * the two properties only after that result.
 */
using System;
using System.Windows.Forms;

namespace Velvotra.Common.ContractProjects
{
    /// <summary>
    /// Добавление документа в проект контракта: файл и тип документа (из Manager.Instance.DocTypes).
    /// </summary>
    public class AddDocumentForm : Form
    {
        private readonly TextBox _filePathTextBox = new TextBox { ReadOnly = true, Dock = DockStyle.Fill };
        private readonly ComboBox _typeComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };

        public AddDocumentForm()
        {
            Text = "Добавление документа";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            Width = 450;
            Height = 150;

            // The list is bound when the form is built. Its Id values must be boxed ints, because
            // DocumentTypeId unboxes SelectedValue with an int cast.
            _typeComboBox.DataSource = Manager.Instance.DocTypes;
            _typeComboBox.DisplayMember = "Name";
            _typeComboBox.ValueMember = "Id";

            var browseButton = new Button { Text = "...", Dock = DockStyle.Right, Width = 30 };
            browseButton.Click += BrowseButton_Click;
            var filePanel = new Panel { Dock = DockStyle.Top, Height = 24 };
            filePanel.Controls.Add(_filePathTextBox);
            // The button keeps 30 pixels at the right, and the read-only path box fills the rest
            // of the row.
            filePanel.Controls.Add(browseButton);

            var okButton = new Button { Text = "OK", Dock = DockStyle.Right };
            okButton.Click += OkButton_Click;
            var cancelButton = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var buttonsPanel = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttonsPanel.Controls.Add(okButton);
            buttonsPanel.Controls.Add(cancelButton);

            Controls.Add(_typeComboBox);
            Controls.Add(filePanel);
            Controls.Add(buttonsPanel);
            CancelButton = cancelButton;
        }

        public string DocumentFilePath
        {
            get { return _filePathTextBox.Text; }
        }

        public int DocumentTypeId
        {
            // Unboxes the Id of the selected type. It has a meaning only after OK, which will not
            // close the form while no type is selected.
            get { return (int)_typeComboBox.SelectedValue; }
        }

        private void BrowseButton_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    _filePathTextBox.Text = dialog.FileName;
            }
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // Без файла и типа документ не добавляется.
            if (DocumentFilePath.Length == 0 || _typeComboBox.SelectedValue == null)
            {
                MessageBox.Show(this, "Выберите файл и тип документа", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Setting DialogResult closes the modal dialog. On the warning path it stays unset, so
            // the form stays open for another try.
            DialogResult = DialogResult.OK;
        }
    }
}
