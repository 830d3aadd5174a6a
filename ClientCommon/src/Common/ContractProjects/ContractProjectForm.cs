/*
 * Shows one contract project for editing. On Load it fetches the project's data, then shows the
 * candidate, the price and the document list. The user can add documents, mark them for deletion,
 * open them and save, or save and then send the project to ETP. Edits go into the project's
 * in-memory Data first. Save pushes them out and reports each document's result through callbacks
 * into a shared message window. RefreshForm rebuilds the controls from Data after each action, and
 * the message window is created on demand and closed together with this form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Velvotra.Common;
using Velvotra.Security;
using Velvotra.Messages.ContractProjects;


namespace Velvotra.Common.ContractProjects {
    public partial class ContractProjectForm : Form {
        /// <summary>
        /// Created lazily by GetMessageList; the user may close it, so it is checked for IsDisposed
        /// before reuse.
        /// </summary>
        private MessagesListForm _messagesList;

        private ContractProject _contractProject;

        /// <summary>
        /// Only stores the project; its data is not loaded until the Load event fires.
        /// </summary>
        public ContractProjectForm(ContractProject contractProject) {
            this._contractProject = contractProject;
            InitializeComponent();
        }

        private void ContractProjectForm_Load(object sender, EventArgs e) {
            this._contractProject.LoadData();
            RefreshForm();
        }

        /// <summary>
        /// Fills the controls from the current Data. The price uses "N2" in the current culture,
        /// e.g. 1234.5 shows as "1,234.50" in en-US. The price box is enabled only when
        /// EditingAllowed and PriceIsEditable are both true.
        /// </summary>
        private void RefreshForm() {
            this.sendToEtpButton.Enabled = this._contractProject.SendingAllowed;

            CandidateLinkLabel.Text = this._contractProject.Data.CandidateName;
            priceTextBox.Text = this._contractProject.Data.Price.ToString("N2");
            priceTextBox.Enabled = this._contractProject.EditingAllowed && this._contractProject.PriceIsEditable;

            RefreshDocumentsList();
        }

        /// <summary>
        /// Rebuilds the whole list from Data.Documents. Documents marked deleted stay in that
        /// collection and are shown grey.
        /// </summary>
        private void RefreshDocumentsList() {
            this.documentsListView.Items.Clear();
            foreach(ContractProjectDocument doc in this._contractProject.Data.Documents) {
                AddDocumentToList(doc);
            }
        }

        /// <summary>
        /// The new document goes only into Data and the list; nothing is stored until Save runs.
        /// </summary>
        private void addDocumentButton_Click(object sender, EventArgs e) {
            using(AddDocumentForm dialog = new AddDocumentForm()) {
                if(dialog.ShowDialog() == DialogResult.OK) {
                    ContractProjectDocument newDoc = new ContractProjectDocument(this._contractProject, dialog.DocumentFilePath, dialog.DocumentTypeId);
                    this._contractProject.Data.Documents.Add(newDoc);
                    AddDocumentToList(newDoc);
                }
            }
        }        

        /// <summary>
        /// Tag keeps the document so the selection handlers can get it back. First throws if no doc
        /// type matches DocTypeId. For colour, new wins over deleted: blue, then grey, otherwise
        /// black.
        /// </summary>
        private void AddDocumentToList(ContractProjectDocument document) {
            ListViewItem item = new ListViewItem();
            item.Tag = document;
            item.Text = document.UserFileName;
            item.ToolTipText = document.UserFileName;
            string typeName = Manager.Instance.DocTypes.First(t => t.Id == document.DocTypeId).Name;
            item.SubItems.Add(typeName);

            item.ForeColor = (document.IsNew) ? Color.Blue : ((document.IsDeleted) ? Color.Gray : Color.Black);

            this.documentsListView.Items.Add(item);
        }

        private void closeButton_Click(object sender, EventArgs e) {
            Close();
        }

        /// <summary>
        /// The candidate dialog is read-only unless the local permission set grants Candidate/Edit.
        /// </summary>
        private void CandidateLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            using(CandidateDetailForm dialog = new CandidateDetailForm(this._contractProject.Data.CandidateId)) {
                dialog.ReadOnly = !PermissionSet.LocalPermissions["Candidate", "Edit"];
                dialog.ShowDialog(this);
            }
        }

        /// <summary>
        /// Nothing is sent if validation fails, the user declines saving or the save returns false.
        /// Only SendToEtpException is caught here; RefreshForm then updates the send button from
        /// SendingAllowed.
        /// </summary>
        private void uploadETPToolStripButton_Click(object sender, EventArgs e) {
            if(!Save(true)) return;

            try {
                this._contractProject.SendToEtp();
                GetMessageList().AddMessage("Проект контракта приготовлен к отправке на ЭТП.", MessageType.Accept);
            } catch(ContractProject.SendToEtpException ex) {
                GetMessageList().AddMessage(string.Format("Не удалось подготовить проект контракта к отправке из-за ошибки: {0}",
                                                          ex.Message), MessageType.Error);
            }

            RefreshForm();
        }

        /// <summary>
        /// Button2 (No) is the default, so pressing Enter declines.
        /// </summary>
        private bool ConfirmSaving() {
            return (MessageBox.Show(this, "Для отправки на ЭТП необходимо сохранить изменения. Подтверждаете сохранение?",
                                         "Сохранение",
                                         MessageBoxButtons.YesNo,
                                         MessageBoxIcon.Question,
                                         MessageBoxDefaultButton.Button2) == DialogResult.Yes);
        }

        private void saveButton_Click(object sender, EventArgs e) {
            Save(false);
            RefreshForm();
        }

        /// <summary>
        /// Validate runs first so a price still being typed goes through priceTextBox_Validated
        /// into Data before HasChanges is read. Returns true without saving when nothing changed,
        /// and false when validation fails or the user declines.
        /// </summary>
        private bool Save(bool askConfirmation) {
            if(!this.Validate()) return false;
            if(!this._contractProject.HasChanges) return true;
            if(askConfirmation && !ConfirmSaving()) return false;

            return this._contractProject.Data.Save(this.OnDocumentSaved, this.OnDocumentDeleted);
        }

        /// <summary>
        /// A null errorMessage means the document was saved.
        /// </summary>
        private void OnDocumentSaved(ContractProjectDocument doc, string errorMessage) {
            if(errorMessage == null) {
                GetMessageList().AddMessage(System.IO.Path.GetFileName(doc.UserFileName) + " - Сохранен", MessageType.Accept);
            } else {
                GetMessageList().AddMessage(string.Format("Ошибка сохранения файла \"{0}\": {1}", System.IO.Path.GetFileName(doc.UserFileName),
                                                           errorMessage), MessageType.Error);
            }
        }


        private void OnDocumentDeleted(ContractProjectDocument doc) {
            GetMessageList().AddMessage(System.IO.Path.GetFileName(doc.UserFileName) + " - удален", MessageType.Accept);
        }

        /// <summary>
        /// Creates and shows a new window if none exists yet or the user closed the previous one.
        /// </summary>
        private MessagesListForm GetMessageList() {
            if(this._messagesList == null || this._messagesList.IsDisposed) {
                this._messagesList = new MessagesListForm();
                this._messagesList.Show();
                this._messagesList.Activate();
            }
            return this._messagesList;
        }

        private void openDocumentButton_Click(object sender, EventArgs e) {
            OpenSelectedDocument();
        }

        /// <summary>
        /// Relies on a selection existing, since the button is enabled only with one. A new
        /// document was never stored, so it is removed outright; a saved one is only marked through
        /// Delete and stays listed grey until Save.
        /// </summary>
        private void deleteDocumentButton_Click(object sender, EventArgs e) {
            ContractProjectDocument doc = (ContractProjectDocument)this.documentsListView.SelectedItems[0].Tag;
            if(doc.IsNew) {
                this._contractProject.Data.Documents.Remove(doc);
            } else {
                doc.Delete();
            }

            RefreshDocumentsList();
        }


        private void jumpToEtpButton_Click(object sender, EventArgs e) {
        }

        /// <summary>
        /// Closes the message window together with the form.
        /// </summary>
        private void ContractProjectForm_FormClosed(object sender, FormClosedEventArgs e) {
            if(this._messagesList != null) {
                this._messagesList.Close();
            }
        }

        /// <summary>
        /// Open is allowed only for saved documents, as new ones have nothing to download. Delete
        /// is allowed only for documents not already deleted, and only while editing is allowed.
        /// The add button follows EditingAllowed only from the first selection change onward.
        /// </summary>
        private void documentsListView_SelectedIndexChanged(object sender, EventArgs e) {
            ContractProjectDocument doc = (this.documentsListView.SelectedItems.Count == 0) ? 
                                           null : 
                                           (ContractProjectDocument)this.documentsListView.SelectedItems[0].Tag;

            this.openDocumentButton.Enabled = (doc != null) && !doc.IsNew;
            this.addDocumentButton.Enabled = this._contractProject.EditingAllowed;
            this.deleteDocumentButton.Enabled = this._contractProject.EditingAllowed && (doc != null) && !doc.IsDeleted;
        }

        /// <summary>
        /// Lets the name column fill the rest of the width, e.g. 637 - 176 - 3 = 458.
        /// </summary>
        private void documentsListView_SizeChanged(object sender, EventArgs e) {
            nameColumnHeader.Width = documentsListView.Width - typeColumnHeader.Width - 3;
        }

        private void documentsListView_ItemActivate(object sender, EventArgs e) {
            OpenSelectedDocument();
        }

        /// <summary>
        /// Shared by the open button and item activation. Download and open failures go to the
        /// message window; any other exception propagates.
        /// </summary>
        private void OpenSelectedDocument() {
            if(this.documentsListView.SelectedItems.Count == 0) return;
            ContractProjectDocument doc = (ContractProjectDocument)this.documentsListView.SelectedItems[0].Tag;

            try {
                doc.DownloadAndOpen();
            } catch(ContractProjectDocument.DownloadingException ex) {
                GetMessageList().AddMessage(ex.Message, MessageType.Error);
            } catch(ContractProjectDocument.OpeningException ex) {
                GetMessageList().AddMessage(ex.Message, MessageType.Error);
            }
        }

        /// <summary>
        /// Setting Cancel keeps focus in the box, and empty text fails too. Parsing uses the
        /// current culture, so the "N2" text with group separators parses back.
        /// </summary>
        private void priceTextBox_Validating(object sender, CancelEventArgs e) {
            decimal value;
            if(!decimal.TryParse(priceTextBox.Text, out value)) {
                this.errorProvider.SetError(priceTextBox, "Некорректное значение");
                e.Cancel = true;
            } else {
                this.errorProvider.SetError(priceTextBox, "");
            }

        }

        /// <summary>
        /// Runs only after validation succeeded, so Parse gets text that TryParse already accepted.
        /// RefreshForm then reformats the price and reloads the list.
        /// </summary>
        private void priceTextBox_Validated(object sender, EventArgs e) {
            this._contractProject.Data.Price = decimal.Parse(priceTextBox.Text);
            RefreshForm();
        }
    }
}
