/*
 * Edits a substantiation source message in a modal dialog. The constructor builds a working
 * message from the one passed in and copies its fields into the controls. The add and delete
 * source buttons write source fields into that working message at once, while the name, tax
 * number, sum and date fields are written back only after the OK button passes validation. Callers
 * read the result through Message.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Velvotra.Common.WPF.Candidate;
using Velvotra.Messages;

namespace Velvotra.Common {

	/// <summary>
	/// Форма отображения и редактирования обоснований
	/// </summary>
	public partial class SubstantiationEdit : Form {
		/// <summary>
		/// Working message; source fields change on add/delete, the remaining fields only in
		/// okButton_Click.
		/// </summary>
		private SubstantiationSourceMessage _editMessage;
		#region Конструкторы

		public SubstantiationEdit(SubstantiationSourceMessage message) {
			InitializeComponent();
			//обоснование редактируется, не хранится в сущности, при cancel все должно откатиться
			_editMessage = new SubstantiationSourceMessage(message);
			innTextBox.Text = _editMessage.Inn;
			candidateNameTextBox.Text = _editMessage.CandidateName;
			productNameTextBox.Text = _editMessage.ProductName;
			sumTextBox.Text = _editMessage.Sum.ToString();
			dateDTP.Value = _editMessage.Date;
			// Shows the user description, falling back to the address when the description is null
			// or empty.
			sourseTextBox.Text = String.IsNullOrEmpty(_editMessage.SourceUserDescription) ?
				_editMessage.SourceAddress : _editMessage.SourceUserDescription;

			// отображаем метод обоснования НМЦ
			substantiationTypeTextBox.Text = String.IsNullOrEmpty(_editMessage.TypeName) ?
				 "(тип не определен)" : _editMessage.TypeName;

			// Must run after InitializeComponent, because it sets the visibility of controls
			// created there.
			DisabledFields();
		}

		#endregion

		#region Public методы
		/// <summary>
		/// Обоснование
		/// </summary>
		public SubstantiationSourceMessage Message => _editMessage;

		#endregion

		#region Обработчики событий
		/// <summary>
		/// Обработчик кнопки добавления источника обоснования
		/// </summary>
		private void addSourseButton_Click(object sender, EventArgs e) {
			// The using block disposes the source form only after its properties have been read
			// into the message.
			using (SubstantiationSourceForm form = new SubstantiationSourceForm()) {
				if (form.ShowDialog(this) == DialogResult.OK) {
					sourseTextBox.Text = String.IsNullOrEmpty(form.SourceUserDescription) ? form.SourceAddress : form.SourceUserDescription;
					substantiationTypeTextBox.Text = form.Type.Name;
					_editMessage.SourceAddress = form.SourceAddress;
					_editMessage.TypeName = form.TypeName;
					_editMessage.SourceTypeId = form.TypeId;
					_editMessage.SourceUserDescription = form.SourceUserDescription;
					_editMessage.IsFile = form.IsFile;
				}
			}
		}

		/// <summary>
		/// One chained assignment sets the same visibility on five controls.
		/// </summary>
		private void DisabledFields() {
			// When IsFenlador is set, the tax number, the bidder choice button and the date are
			// hidden.
			innLabel.Visible = innTextBox.Visible = chooseCandidateButton.Visible
				= dateLabel.Visible = dateDTP.Visible = !SystemUUID.IsFenlador;
		}

		/// <summary>
		/// Обработка перед подтверждением
		/// </summary>
		private void okButton_Click(object sender, EventArgs e) {
			// Removes errors left on any control by an earlier attempt.
			errorProvider.Clear();
			Boolean hasErrors = false;
			//и что за источник?
			if (_editMessage == null || (string.IsNullOrWhiteSpace(_editMessage.SourceUserDescription)
					&& string.IsNullOrWhiteSpace(_editMessage.SourceAddress))) {
				// This parameter lets the dialog accept a missing source.
				if (!Parameters.Instance["IgnoreSubstantiationSourse"]) {
					errorProvider.SetError(
						sourseTextBox,
						"Необходимо выбрать источник.");
					// Returns before the name and sum checks, so only the source error is shown on
					// this pass.
					return;
				}
			}
			// Only an exactly empty name is rejected; whitespace passes.
			if (productNameTextBox.Text == String.Empty) {
				errorProvider.SetError(
						productNameTextBox,
						"Необходимо ввести наименование товара.");
				hasErrors = true;
			}

			Decimal tmp;
			// Parses with the current culture, so "1500,50" is accepted only where the comma is
			// the decimal separator.
			if (!Decimal.TryParse(sumTextBox.Text, out tmp)) {
				errorProvider.SetError(
						sumTextBox,
						"Некорректная запись в поле \"Сумма\".");
				hasErrors = true;
			}
			if (hasErrors) {
				// None keeps the dialog open so the user can correct the marked fields.
				DialogResult = DialogResult.None;
				return;
			}
			_editMessage.Inn = innTextBox.Text;
			_editMessage.CandidateName = candidateNameTextBox.Text;
			_editMessage.ProductName = productNameTextBox.Text;
			// Cannot throw here, because the same text passed TryParse above with the same current
			// culture.
			_editMessage.Sum = Convert.ToDecimal(sumTextBox.Text);
			_editMessage.Date = dateDTP.Value;

			// Setting OK closes the modal dialog.
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Обработка поля суммы
		/// </summary>
		private void sumTextBox_Validated(object sender, EventArgs e) {
			// Clear drops the errors on every control, including a name or source error set by
			// okButton_Click.
			errorProvider.Clear();

			Decimal tmp;
			if (!Decimal.TryParse(sumTextBox.Text, out tmp)) {
				errorProvider.SetError(
						sumTextBox,
						"Некорректная запись в поле \"Сумма\".");
			}
		}

		/// <summary>
		/// Обработка кнопки "Удалить"
		/// </summary>
		private void deleteSourseButton_Click(object sender, EventArgs e) {
			if (_editMessage == null) return;

			if (MessageBox.Show(this,
					"Вы действительно хотите удалить выбранный источник?",
					"Подтверждение удаления",
					MessageBoxButtons.YesNo,
					MessageBoxIcon.Question,
					MessageBoxDefaultButton.Button2) == DialogResult.Yes) {
				// Only the description and address are cleared; TypeName, SourceTypeId and IsFile
				// stay, so the type box below still shows the old type.
				_editMessage.SourceUserDescription = "";
				_editMessage.SourceAddress = "";

				sourseTextBox.Text = "";
				// отображаем метод обоснования НМЦ
				substantiationTypeTextBox.Text = String.IsNullOrEmpty(_editMessage.TypeName) ?
						"(тип не определен)" : _editMessage.TypeName;
			}
		}

		private void chooseCandidateButton_Click(object sender, EventArgs e) {
			// The parameter chooses between a window whose ShowDialog returns a nullable bool and
			// a form whose result is read from DialogResult.
			if (Parameters.Instance["UseDevExCandidateWindows"]) {
				Wnd_CandidatesDir dlgCandidate = new Wnd_CandidatesDir();
				var dialogResult = dlgCandidate.ShowDialog();
				if (dialogResult == true && dlgCandidate.SelectedCandidate != null) {
					// Reading with "as string" leaves the text box empty when the column holds
					// DBNull.
					innTextBox.Text = ((DataRow)dlgCandidate.SelectedCandidate)["INN"] as string;
					candidateNameTextBox.Text = ((DataRow)dlgCandidate.SelectedCandidate)["FullName"] as string;
				}
			} else {
				CandidatesDirForm dlgCandidate = new CandidatesDirForm {
					Text = "Выберите участника",
					SelectMode = true
				};
				// The result is read from the form's DialogResult property after ShowDialog
				// returns.
				dlgCandidate.ShowDialog(this);
				if (dlgCandidate.DialogResult == DialogResult.OK && dlgCandidate.SelectedCandidate != null) {
					innTextBox.Text = dlgCandidate.SelectedCandidate.INN;
					candidateNameTextBox.Text = dlgCandidate.SelectedCandidate.FullName;
				}
			}
		}
		#endregion

	}
}
