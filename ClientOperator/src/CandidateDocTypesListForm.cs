/*
 * Shows the candidate document types held in a DocumentTypesData object and works in one of three
 * modes chosen at construction: editing, selecting or plain viewing. Editing is blocked whenever
 * the local "CandidateDocTypes"/"Edit" permission is absent. In editing mode the list control's
 * add and edit events open CandidateDocTypeEditForm on the shared _data, and the accept button
 * sends the changed types to the server. In selecting mode the accept button closes the dialog
 * with OK and exposes the chosen type through Selected. Every server reply replaces _data, and
 * FillForm then rebuilds the list from it.
 */
#region Using directives
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Velvotra.Controls;
using Velvotra.Common;
using Velvotra.Messages.CandidateDocuments;
using Velvotra.Messages.Entities.CompetitionDocuments;
using Velvotra.Security;
#endregion Using directives

namespace Velvotra.Client.Operator
{
	/// <summary>
	/// Форма со списком видов документов для кандидатов на торги
	/// </summary>
	public partial class CandidateDocTypesListForm : Form
	{
		#region Поля

		/// <summary>
		/// Данные по видам документов
		/// </summary>
		private DocumentTypesData _data;

		/// <summary>
		/// Признак только для чтения
		/// </summary>
		private bool _readOnly;

		#endregion Поля


		#region Конструкторы и методы
		/// <summary>
		/// Создание формы
		/// </summary>
		protected CandidateDocTypesListForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Создание формы
		/// </summary>
		public CandidateDocTypesListForm(DocumentTypesData data, bool readOnly, bool select)
			: this()
		{
			_data = data;
			// The form is read-only if the caller asks for it or the user lacks the edit
			// permission; either one is enough.
			_readOnly = (!PermissionSet.LocalPermissions["CandidateDocTypes", "Edit"]) || readOnly;

			// The name column can be edited in place only when the form is writable.
			GLColumn docTypeColumn = new GLColumn("docTypeName", "Наименование");
			docTypeColumn.ReadOnly = _readOnly;
			this.listViewDirectoryControl.Columns.Add(docTypeColumn);

			this.listViewDirectoryControl.RefreshItems += listViewDirectoryControl_RefreshItems;

			// Selecting takes precedence over editing: with select true, this branch is skipped
			// even for a writable form. With read-only and no select, neither branch runs, so the
			// accept button keeps its designer text and has no click handler.
			if ((!_readOnly) && (!select))
			{
				this.listViewDirectoryControl.AddItem += listViewDirectoryControl_AddItem;
				this.listViewDirectoryControl.EditItem += listViewDirectoryControl_EditItem;
				this.acceptButton.Text = "Сохранить";
				this.acceptButton.Image = (Image)Properties.Resources.save_16x16;
				this.acceptButton.Click += new EventHandler(saveChangesButton_Click);
			}
			else if (select)
			{
				// Setting DialogResult makes the click close the dialog. The click handler still
				// runs first and fills Selected. If no row is chosen, the dialog closes with OK
				// and Selected stays null.
				this.acceptButton.DialogResult = DialogResult.OK;
				this.acceptButton.Text = "Выбрать";
				this.acceptButton.Image = (Image)Properties.Resources.accept_16x16;
				this.acceptButton.Click += new EventHandler(selectButton_Click);
			}

			this.listViewDirectoryControl.Refresh();
			// FillForm reads _data.Types, so data passed to the constructor must not be null.
			FillForm();
		}

		/// <summary>
		/// Выбранный тип документа
		/// </summary>
		public DocumentType Selected
		{
			// Null until the select button is clicked with a row chosen; only the select handler
			// assigns it.
			get;
			private set;
		}

		/// <summary>
		/// Перезагрузить данные
		/// </summary>
		private void RefreshData()
		{
			DocumentTypesData newData = ServerProxyCommon.Instance.GetCandidateDocumentsTypes();

			// A null reply leaves the current data and the shown list unchanged.
			if (newData != null)
			{
				_data = newData;
				FillForm();
			}
		}

		/// <summary>
		/// Заполнить поля формы данными
		/// </summary>
		private void FillForm()
		{
			// Clearing first keeps repeated calls from duplicating rows.
			listViewDirectoryControl.Items.Clear();

			GLItem glItem;
			foreach (DocumentType t in _data.Types)
			{
				glItem = new GLItem(listViewDirectoryControl.SourceListView);
				glItem.SubItems[0].Text = t.Name;
				// The row's Tag holds the same DocumentType object that sits in _data, so edits
				// made through the row change _data directly.
				glItem.Tag = t;

				listViewDirectoryControl.Items.Add(glItem);
			}
		}

		/// <summary>
		/// Сохранить изменения в типах документа кандидата
		/// </summary>
		private void SaveChanges()
		{
			DocumentTypesData data = new DocumentTypesData();
			foreach (DocumentType t in _data.Types)
			{
				// Only types whose State is not None are sent. For example, with five types of
				// which one was edited and one added, the request carries two.
				if (t.State != DocumentType.UnitState.None)
				{
					data.AddType(t);
				}
			}

			// With nothing changed, no server call is made and the list stays as it is.
			if (data.TypesCount != 0)
			{
				DocumentTypesData newData = ServerProxyCommon.Instance.SaveCandidateDocumentsTypes(data);

				if (newData != null)
				{
					_data = newData;
					FillForm();
				}
			}
		}
		#endregion Конструкторы и методы

		#region Обработчики событий

		private void CompetitionDocumentList_Load(object sender, EventArgs e)
		{
			// Stretches the last column to fill the list's width. The ResizeEnd handler repeats
			// this after the user resizes the form.
			this.listViewDirectoryControl.SourceListView.Columns.GrowLastColumn();
		}

		private void listViewDirectoryControl_RefreshItems(object sender, EventArgs e)
		{
			RefreshData();
		}

		private void CandidateDocTypesListForm_ResizeEnd(object sender, EventArgs e)
		{
			this.listViewDirectoryControl.SourceListView.Columns.GrowLastColumn();
		}

		private void saveChangesButton_Click(object sender, EventArgs e)
		{
			SaveChanges();
		}

		private void selectButton_Click(object sender, EventArgs e)
		{
			if (this.listViewDirectoryControl.SelectedItem != null)
			{
				this.Selected = (DocumentType)this.listViewDirectoryControl.SelectedItem.Tag;
			}
		}

		private void listViewDirectoryControl_AddItem(object sender, GLItemEventArgs e)
		{
			if (!_readOnly)
			{
				// The new type joins _data and the list only after the dialog returns OK; on
				// cancel it is simply discarded.
				DocumentType newType = DocumentType.CreateNew("Введите наименование нового вида документов");

				using (CandidateDocTypeEditForm typeEditForm = new CandidateDocTypeEditForm(newType, _data))
				{
					typeEditForm.StartPosition = FormStartPosition.CenterParent;

					if (typeEditForm.ShowDialog(this) == DialogResult.OK)
					{
						_data.AddType(newType);

						GLItem glItem = new GLItem(listViewDirectoryControl.SourceListView);
						glItem.SubItems[0].Text = newType.Name;
						glItem.Tag = newType;

						listViewDirectoryControl.Items.Add(glItem);

						// Success tells the directory control whether a row was actually added.
						e.Success = true;

						// Это обязательно для того чтобы сработала ф-ция ListViewDirectoryControl.CheckCurrentItem и добавился новый item в _readOnlyItems, для обработки редактирования его ячеек
						this.listViewDirectoryControl.SourceListView.FocusedItem = glItem;
						this.listViewDirectoryControl.SourceListView.Refresh();
					}
					else
					{
						e.Success = false;
					}
				}
			}
			else
			{
				e.Success = false;
			}
		}

		private void listViewDirectoryControl_EditItem(object sender, GLItemEventArgs e)
		{
			if ((!_readOnly) && (e.Item != null))
			{
				// The edit form changes the tagged object in place, so after OK only the visible
				// name text needs updating.
				DocumentType newType = (DocumentType)e.Item.Tag;

				using (CandidateDocTypeEditForm typeEditForm = new CandidateDocTypeEditForm(newType, _data))
				{
					typeEditForm.StartPosition = FormStartPosition.CenterParent;
					if (typeEditForm.ShowDialog(this) == DialogResult.OK)
					{
						e.Item.SubItems[0].Text = newType.Name;
						e.Success = true;
					}
					else
					{
						e.Success = false;
					}
				}
			}
			else
			{
				e.Success = false;
			}
		}
		#endregion Обработчики событий

	}
}
