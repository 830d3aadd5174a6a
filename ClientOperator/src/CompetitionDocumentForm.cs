/*
 * Loads the list of required candidate documents for the competition whose id is given to the
 * constructor, shows it in a GlacialList, and keeps all edits in _data until Save. RefreshData,
 * which is public, fetches the data from the server and rebuilds the columns; adding does nothing
 * until it has succeeded at least once. Add, edit and delete change _data and the list rows
 * together. Each row's Tag points to its RequiredDocument. Save sends the whole _data to the
 * server, and a non-null reply replaces it and redraws the rows.
 */
#region Using directives
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Velvotra.Common;
using Velvotra.Controls;
using Velvotra.Messages.CandidateDocuments;
using Velvotra.Security;
#endregion Using directives

namespace Velvotra.Client.Operator
{
	/// <summary>
	/// Форма со списком документов для кандидатов на торги
	/// </summary>
	public partial class CompetitionDocumentForm : Form
	{
		/// <summary>
		/// Идентификатор торгов
		/// </summary>
		private int _competitionId;
		/// <summary>
		/// Данные по необходимым документам
		/// </summary>
		private RequiredDocumentsData _data;

		/// <summary>
		/// Создание формы
		/// </summary>
		protected CompetitionDocumentForm()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Создание формы
		/// </summary>
		public CompetitionDocumentForm(int competitionId)
			: this()
		{
			_competitionId = competitionId;
		}
		/// <summary>
		/// <see cref="Control.Dispose"/>
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}
		/// <summary>
		/// Обновить данные по документам в форме
		/// </summary>
		public bool RefreshData()
		{
			// On a null reply, the method returns false and keeps the previous data, columns and
			// rows.
			RequiredDocumentsData data = ServerProxyCommon.Instance.GetCandidateCompetitionRequiredDocs(_competitionId);

			if (data == null)
				return false;

			_data = data;

			// Columns are rebuilt on each refresh because their count depends on the competition
			// type: type 13 gets four columns, any other type gets two.
			glacialListDocuments.Columns.Clear();
			glacialListDocuments.Columns.Add(new GLColumn("docTypeColumn", "Тип документа", 300, ContentAlignment.MiddleLeft));
			glacialListDocuments.Columns.Add(new GLColumn("priorityColumn", "Приоритет", 300, ContentAlignment.MiddleLeft));
			
			if (_data.CompetitionType == 13) // Если это запрос котировок, добавляем 2 столбца 
			{
				glacialListDocuments.Columns.Add(new GLColumn("requestChapterColumn", "Часть заявки", 150, ContentAlignment.MiddleLeft));
				glacialListDocuments.Columns.Add(new GLColumn("substantiationRequirementsColumn", "Требования", 150, ContentAlignment.MiddleLeft));
			}

			FillDocumentsList();

			return true;
		}
		/// <summary>
		/// Заполняет форму документами из данных
		/// </summary>
		private void FillDocumentsList()
		{
			// Clearing first keeps a redraw after a save or refresh from duplicating rows.
			glacialListDocuments.Items.Clear();

			foreach (RequiredDocument doc in _data.Documents)
			{
				glacialListDocuments.Items.Add(CreateItem(doc));
			}
		}
		/// <summary>
		/// Добавляем необходимый документ
		/// </summary>
		private void AddRequiredDocument()
		{
			// Before the first successful RefreshData there is no data to add to.
			if (_data == null)
				return;
			// The new document is created from _data but is added to it only after the dialog
			// returns OK.
			RequiredDocument document = _data.CreateNewDocument();

			using (CompetitionRequiredDocEditForm form = new CompetitionRequiredDocEditForm(document, _data))
			{
				form.StartPosition = FormStartPosition.CenterParent;

				if (form.ShowDialog(this) == DialogResult.OK)
				{
					_data.AddDocument(document);
					glacialListDocuments.Items.Add(CreateItem(document));
				}
			}

			glacialListDocuments.Refresh();
		}
		/// <summary>
		/// Отредактировать необходимый документ
		/// </summary>
		private void EditRequiredDocument()
		{
			if (glacialListDocuments.SelectedItems.Count == 0)
				return;

			GLItem glItem = glacialListDocuments.SelectedItems[0];
			RequiredDocument document = (RequiredDocument)glItem.Tag;

			using(CompetitionRequiredDocEditForm form = new CompetitionRequiredDocEditForm(document, _data))
			{
				form.StartPosition = FormStartPosition.CenterParent;
				
				if (form.ShowDialog(this) == DialogResult.OK)
				{
					// The dialog edits the document in place; SetChanged marks it as modified once
					// the user confirms.
					document.SetChanged();
					var docType = _data.GetDocumentType(document.CandidateDocType);
					// If the document's type is not found in _data, the cell shows an empty
					// string.
					glItem.SubItems[0].Text = docType != null ? docType.Name : string.Empty;
					// A priority of 1 shows as mandatory and any other value as desirable. For
					// example, a priority of 2 gives "Желательные документы". RequestChapter
					// follows the same rule: 1 means first parts, anything else means second
					// parts.
					glItem.SubItems[1].Text = (document.Priority == 1) ? ("Обязательные документы") : ("Желательные документы");
					glItem.SubItems[2].Text = (document.RequestChapter == 1) ? ("Первые части заявки") : ("Вторые части заявки");
					glItem.SubItems[3].Text = document.SubstantiationRequirements;
				}
			}

			glacialListDocuments.Refresh();
		}
		/// <summary>
		/// Создает и возвращает список по типу документа
		/// </summary>
		/// <param name="document">Необходимый документ</param>
		/// <returns>Список с всеми свойствами документа</returns>
		private GLItem CreateItem(RequiredDocument document)
		{
			GLItem glItem = new GLItem();
			var docType = _data.GetDocumentType(document.CandidateDocType);
			glItem.SubItems[0].Text = docType != null ? docType.Name : string.Empty;
			glItem.SubItems[1].Text = (document.Priority == 1) ? ("Обязательные документы") : ("Желательные документы");
			glItem.SubItems[2].Text = (document.RequestChapter == 1) ? ("Первые части заявки") : ("Вторые части заявки");
			glItem.SubItems[3].Text = document.SubstantiationRequirements;
			// The Tag lets edit and delete reach the document behind the selected row.
			glItem.Tag = document;

			return glItem;
		}

		#region Обработчики событий

		private void refreshToolStripButton_Click(object sender, EventArgs e)
		{
			RefreshData();
		}

		private void saveChangesButton_Click(object sender, EventArgs e)
		{
			// The whole _data is sent, not only the changed documents. A null reply leaves the
			// list as it is.
			RequiredDocumentsData data = ServerProxyCommon.Instance.SaveCandidateCompetitionRequiredDocs(_competitionId, _data);

			if (data != null)
			{
				_data = data;
				FillDocumentsList();
			}
		}

		private void addDocumentToolStripButton_Click(object sender, EventArgs e)
		{
			AddRequiredDocument();
		}

		private void editDocumentToolStripButton_Click(object sender, EventArgs e)
		{
			EditRequiredDocument();
		}

		private void glacialListDocuments_DoubleClick(object sender, EventArgs e)
		{
			EditRequiredDocument();
		}

		private void delDocumentToolStripButton_Click(object sender, EventArgs e)
		{
			if(glacialListDocuments.SelectedItems.Count == 0)
				return;

			RequiredDocument document = (RequiredDocument)glacialListDocuments.SelectedItems[0].Tag;
			// The document is removed from _data first, then its row is removed from the list
			// using the same selected item.
			_data.RemoveDocument(document);
			glacialListDocuments.Items.Remove(glacialListDocuments.SelectedItems[0]);
		}

		private void glacialListDocuments_Resize(object sender, EventArgs e)
		{
			// Keeps the last column stretched to the list's width after every resize.
			glacialListDocuments.Columns.GrowLastColumn();
		}
		#endregion Обработчики событий
	}
}
