/*
 * A dialog for choosing a substantiation source: a file or a web link, a method type, and a name.
 * When the UseSubstantiation parameter is on, the constructor loads every type from the server
 * once into list. The radio handlers switch the path field between a read-only file path and an
 * editable link, and they re-filter the types by "Файл" or "Ссылка". Accept validates the input
 * and uploads a chosen file. It sets DialogResult to OK only when nothing failed; otherwise None
 * keeps the dialog open. The caller reads the results through the public properties afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Velvotra.Messages;

namespace Velvotra.Common
{
	public partial class SubstantiationSourceForm : Form
	{
		public SubstantiationSourceForm()
		{
			InitializeComponent();

			if (Parameters.Instance["UseSubstantiation"])
			{
				// list is filled only here, so it stays null when UseSubstantiation is off; every
				// later use of it is behind the same flag.
				list = ServerProxyCommon.Instance.GetAllSubstantiationsTypes().ToList();
				InitializeTypeComboBox("Файл");
			}
			else
			{//Disable methods combobox if methods are disabled
				typeComboBox.Enabled = false;
			}
			//Hide path if substantiation files are ignored
			pathLabel.Visible = pathTextBox.Visible = browseFileButton.Visible = !Parameters.Instance["IgnoreSubstantiationSourse"];
		}

		private void urlRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			pathLabel.Text = "Ссылка:";
			// At 330 wide the box ends at x=466 (136+330), lined up with nameTextBox, because the
			// browse button is hidden. File mode uses 300 so the box ends at 436, just before the
			// 26-wide button at x=440.
			pathTextBox.Width = 330;
			pathTextBox.ReadOnly = false;
			browseFileButton.Visible = false;
			if (Parameters.Instance["UseSubstantiation"])
			{
				InitializeTypeComboBox("Ссылка");
			}
		}

		private void fileRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			pathLabel.Text = "Путь к файлу:";
			pathTextBox.Width = 300;
			pathTextBox.ReadOnly = true;
			browseFileButton.Visible = !Parameters.Instance["IgnoreSubstantiationSourse"];
			if (Parameters.Instance["UseSubstantiation"])
			{
				InitializeTypeComboBox("Файл");
			}
		}

		private void InitializeTypeComboBox(string type)
		{
			// Builds a new list on each call, keeping only types whose Type equals the given
			// string exactly; an empty result leaves nothing selectable.
			typeComboBox.DataSource = new BindingList<SubstantiationSourceType>(list.Where(s => s.Type == type).ToList());
			typeComboBox.DisplayMember = "Name";
			typeComboBox.ValueMember = "Id";
		}

		private string _sourceUserDescription;
		private string _sourceAddress = "";

		private void acceptButton_Click(object sender, EventArgs e)
		{
			errorProvider.Clear();
			var hasErrors = false;
			// The stored description is trimmed; the emptiness check below uses the raw text, but
			// IsNullOrWhiteSpace treats all-space text as empty anyway.
			_sourceUserDescription = nameTextBox.Text.Trim();
			//Check source address if ignoring is disabled
			if (!Parameters.Instance["IgnoreSubstantiationSourse"])
			{
				//Check url
				if (urlRadioButton.Checked && !string.IsNullOrWhiteSpace(pathTextBox.Text))
				{
					try
					{
						// The Uri is built only to validate the text: this constructor rejects
						// relative or malformed strings with UriFormatException.
						new Uri(pathTextBox.Text);
					}
					catch (UriFormatException)
					{
						errorProvider.SetError(pathTextBox, "Адрес имеет неверный формат");
						hasErrors = true;
					}
					_sourceAddress = pathTextBox.Text;
				}
				else//Check file
					if (fileRadioButton.Checked && !string.IsNullOrWhiteSpace(pathTextBox.Text))
					{
						if (string.IsNullOrEmpty(pathTextBox.Text))
						{
							errorProvider.SetError(pathTextBox, "Необходимо указать файл");
							hasErrors = true;
						}
						else
						_sourceAddress = Path.GetFileName(pathTextBox.Text);
						// The upload runs before the type and name checks. A failed upload returns
						// at once, so those other errors are not shown on the same click. On
						// success, TryUploadFile replaces the file name stored above with the
						// server's address.
						if (!string.IsNullOrWhiteSpace(pathTextBox.Text))
							if (!TryUploadFile())
							{
								DialogResult = DialogResult.None;
								return;
							}
					}
			}
			// A type is required only when substantiation is on, because the combobox is disabled
			// otherwise.
			if (Parameters.Instance["UseSubstantiation"] && (typeComboBox.SelectedItem == null || typeComboBox.Text == ""))
			{
				errorProvider.SetError(typeComboBox, "Выберите тип");
				hasErrors = true;
			}
			//Check name text
			if (string.IsNullOrWhiteSpace(nameTextBox.Text))
			{
				errorProvider.SetError(nameTextBox, "Введите наименование");
				hasErrors = true;
			}
			if (hasErrors)
			{
				DialogResult = DialogResult.None;
				return;
			}
			// Only this assignment closes the dialog with OK; the accept button itself carries no
			// DialogResult.
			DialogResult = DialogResult.OK;
		}

		//Try upload, hand error if fail, otherwise return true
		private bool TryUploadFile()
		{
			// Path-format problems are marked next to the field; access problems are shown in a
			// message box. IOException comes last because the more specific IOException subclasses
			// must be caught before it.
			byte[] readBytes;
			try
			{
				readBytes = File.ReadAllBytes(pathTextBox.Text);
			}
			catch (ArgumentException)
			{
				errorProvider.SetError(pathTextBox, "Путь к файлу имеет неверный формат.");
				return false;
			}
			catch (NotSupportedException)
			{
				errorProvider.SetError(pathTextBox, "Данный тип файлов не поддерживается операционной системой.");
				return false;
			}
			catch (System.Security.SecurityException e)
			{
				DisplayError("Файл не может быть открыт. Недостаточно прав.", "Ошибка доступа к файлу");
				return false;
			}
			catch (UnauthorizedAccessException)
			{
				DisplayError("Файл не может быть открыт. Недостаточно прав.", "Ошибка доступа к файлу");
				return false;
			}
			catch (FileNotFoundException)
			{
				DisplayError("Файл не найден.", "Ошибка доступа к файлу");
				return false;
			}
			catch (DirectoryNotFoundException)
			{
				DisplayError("Путь не существует.", "Ошибка доступа к файлу");
				return false;
			}
			catch (PathTooLongException)
			{
				DisplayError("Слишком длинное имя файла.", "Ошибка доступа к файлу");
				return false;
			}
			catch (IOException)
			{
				DisplayError("Файл не может быть открыт. Возможно он не существует или исползуется другим приложением.", "Ошибка доступа к файлу");
				return false;
			}

			// Path.GetExtension returns the extension with its dot, or an empty string when there
			// is none. A null or empty answer from the server counts as a failed upload.
			_sourceAddress = ServerProxyCommon.Instance.UploadSubstantiationSourceFile(readBytes, Path.GetExtension(pathTextBox.Text));
			if (string.IsNullOrEmpty(_sourceAddress))
			{
				DisplayError("При отправке файла возник сбой.", "Ошибка отправки файла");
				return false;
			}
			return true;
		}
		// Display message on error
		private void DisplayError(string text, string caption)
		{
			MessageBox.Show(this, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
		public bool IsUrl { get { return urlRadioButton.Checked; } }
		public bool IsFile { get { return fileRadioButton.Checked; } }
		public string SourceAddress { get { return _sourceAddress; } }
		public string SourceUserDescription { get { return _sourceUserDescription; } }
		/// <summary>
		/// Casts SelectedItem, so reading this with nothing selected throws; when UseSubstantiation
		/// is on, OK is only set after the check that a type is selected.
		/// </summary>
		public string TypeName { get { return ((SubstantiationSourceType)typeComboBox.SelectedItem).Name; } }
		/// <summary>
		/// Like TypeName, this throws if read while nothing is selected.
		/// </summary>
		public int TypeId { get { return ((SubstantiationSourceType)typeComboBox.SelectedItem).Id; } }
		public SubstantiationSourceType Type
		{
			get
			{
				if (Parameters.Instance["UseSubstantiation"])
				{
					// Returns the entry from the full server list whose Id matches the selection;
					// this is null when no entry matches.
					return list.FirstOrDefault(l => l.Id == ((SubstantiationSourceType)typeComboBox.SelectedItem).Id);
				}
				return null;
			}
		}
		private void browseFileButton_Click(object sender, EventArgs e)
		{
			// The using disposes the dialog. If the user cancels, the path text is left unchanged.
			using (var browseFile = new OpenFileDialog())
			{
				if (browseFile.ShowDialog(this) == DialogResult.OK)
				{
					pathTextBox.Text = browseFile.FileName;
				}
			}
		}
		private readonly List<SubstantiationSourceType> list;

		private void sourceAliasComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Choosing a type copies its Name into the name box, overwriting whatever was typed
			// there.
			var selected = typeComboBox.SelectedItem as SubstantiationSourceType;
			if (selected != null)
				nameTextBox.Text = selected.Name;
		}
	}
}
