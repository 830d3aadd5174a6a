/*
 * Implements a Windows Forms dialog that edits or views one mail message: its headers, body,
 * attachments and digital signatures, and it can also send the message and print stamped
 * attachments. The constructor stores the message and the Reload methods copy its state into the
 * controls. The event handlers either read text back into the message (the Leave handlers,
 * SignMessage, SendMessage) or change it through the manager or the crypto provider, and they then
 * reload the affected list. ActivateForm turns the read-only flag and the message's signed state
 * into control states, so it must run again after either changes. The send button carries
 * DialogResult.Yes, so a modal caller gets Yes unless a handler resets the result to None.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

using Velvotra.Crypto;
using Velvotra.Common;
using Velvotra.MailCore;
using Velvotra.Controls;

namespace Velvotra.ClientMail
{
	/// <summary>
	/// Edits or views one message. The headers, body, signatures and attachments are kept in the
	/// MailMessage held by _message, and the controls are refreshed from it by the Reload methods.
	/// </summary>
	public class MessageEditor : Form
	{
		/// <summary>
		/// Set only through ReadOnly. When true, ActivateForm blocks editing, sending and signing,
		/// and the Leave, KeyDown and Popup handlers check it again before they change the message.
		/// </summary>
		private bool _readOnly;
        /// <summary>
        /// Starts false. When true, SendMessage asks for confirmation before it sends a message
        /// that has no signature.
        /// </summary>
        private bool _withoutSignSendingWarning;
        /// <summary>
        /// Supplies the address book, the MaxSize limit, server sending, the report view, and the
        /// attachment open, save and clipboard operations used by the handlers.
        /// </summary>
        private MailManager _manager;
        /// <summary>
        /// Assigned only in the constructor, which replaces a null argument with a new message, so
        /// every method can use it without a null check.
        /// </summary>
        private MailMessage _message;
        /// <summary>
        /// Read only by ReloadTitle, where it forms the last part of the window title.
        /// </summary>
        private string _folderName;
        /// <summary>
        /// Provides the image lists for the attachment view and an icon index for each file
        /// extension.
        /// </summary>
        private IconListManager _iconManager;
        
        #region Конструкторы и прочие функции

		/// <summary>
		/// folderName is required and only appears in the title. A null message starts a new one
		/// whose sender is the first account. InitializeComponent must run first, because the list
		/// views are configured right after it.
		/// </summary>
		public MessageEditor(MailMessage message, MailManager manager, IconListManager iconManager, string folderName)
		{
			InitializeComponent();

            if (folderName == null) throw new ArgumentNullException("folderName");

            _manager = manager;
            _message = message;
            _iconManager = iconManager;

            // Both image lists come from the same manager, so an index returned by
            // AddExtensionIcon in ReloadAttachList matches an image in either view mode.
            attachListView.SmallImageList = _iconManager.SmallImageList;
            attachListView.LargeImageList = _iconManager.LargeImageList;

            _folderName = folderName;

            if (_message == null)
            {
                _message = new MailMessage();
                // The sender is the text form of the first account. SendMessage sets From to the
                // same value again before sending, so the sender shown here is the one that is
                // sent.
                _message.From = new Header(_manager.AddressBook.Accounts.First.ToString());
            }

            // ReadOnly is still false at this point, so the title starts with the editing wording
            // even when the caller sets ReadOnly afterwards.
            ReloadTitle();

            // Fills the header and body boxes, then the signature and attachment lists, from
            // _message. ReloadSignList ends by calling ActivateForm.
            ReloadHeaders();
            ReloadSignList();
            ReloadAttachList();

            // Applies the control states for the current flags. Setting ReadOnly later calls it
            // again.
            ActivateForm();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			// Only the components container is disposed here; base.Dispose then releases the form
			// and its child controls.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

        /// <summary>
        /// Starts true, matching the select button panel being visible in the layout.
        /// </summary>
        private bool _selectReceived = true;
        /// <summary>
        /// Shows or hides the recipient selection button together with its panel.
        /// </summary>
        public bool CanSelectReceived
        {
            get { return _selectReceived; }
            // Hiding the panel hides the select button docked inside it. ActivateForm changes only
            // the button's Enabled state, so the two settings work independently.
            set { _selectReceived = value; this.selectButtonPanel.Visible = _selectReceived; }
        }

        /// <summary>
        /// Должна ли форма показаться, только в режиме просмотра
        /// </summary>
        public bool ReadOnly
        {
            get { return _readOnly; }
            // The controls are re-evaluated at once. The title is built only in the constructor.
            set { _readOnly = value; ActivateForm(); }
        }

        /// <summary>
        /// Показывать ли предупреждения об отправке неподписанных
        /// документов
        /// </summary>
        public bool WithoutSignSendingWarning
        {
            get { return _withoutSignSendingWarning; }
            set { _withoutSignSendingWarning = value; }
        }

        /// <summary>
        /// Отредактированное сообщение. Можно использовать в качестве
        /// результата диалоговой функции, можно обратиться 
        /// непосредственно.
        /// Не меняйте его, а то потом черти найдут!)
        /// </summary>
        public MailMessage Message
        {
            // Returns the instance the editor changes in place, so a caller reading it after the
            // dialog closes sees every stored edit, signature and attachment.
            get { return _message; }
        }

        #endregion

        #region Работа с содержанием письма

        /// <summary>
        /// Signs _message with a certificate the user selects and a time taken from the server.
        /// Container selection, the re-sign question and the signing itself run with the toolbar
        /// disabled, so no second sign or send can start meanwhile. The sign list and control
        /// states are refreshed at the end.
        /// </summary>
        private void SignMessage()
        {
            // Both are filled by SelectContainer through ref parameters. certificateId stays null
            // when selection returns none, and signing then ends without a message.
            string policiesString = null;
            string certificateId = null;

            // Re-enabled in the finally block on every path, including the early returns inside
            // the try.
            toolbarPanel.Enabled = false;
            try
            {
                // A non-null policiesString is an error text, and signing stops. resignCurrent is
                // true when the chosen certificate has already signed this message, and the user
                // is asked before signing again.
                bool resignCurrent = MailCryptoProvider.SelectContainer(_message, ref certificateId, ref policiesString);

                if (policiesString != null)
                {
                    MessageBox.Show(this, policiesString, "Выбор контейнера", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return;
                }

                // The typed body is copied into the message before signing so that the signature
                // covers it. Once a signature exists the body box is read-only and the stored body
                // is left untouched.
                if (!_message.IsSigned)
                    _message.Body = this.mailBodyTextBox.Text;

                // When no certificate id came back, signing stops here. The body has already been
                // copied into the message, and because this return skips the code after finally,
                // the lists are not reloaded.
                if (certificateId == null) return;
                if (resignCurrent && MessageBox.Show(this, "Сообщение уже подписано выбранной ЭЦП. Переподписать?", "Подпись сообщения", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    return;

                // Cleared so that only an error from SignMessage is reported after the try block,
                // not one left over from container selection.
                policiesString = null;

                // The signing time comes from the server clock rather than the local one. A
                // negative value means no time was obtained, and the message is left unsigned. The
                // return still runs the finally block, so the toolbar is re-enabled, but the sign
                // list is not reloaded.
                long UIntDate = ((Velvotra.Transport.Client.ServerProxyTransport)Common.ServerProxyCommon.Instance).GetServerDateTime();
                if (UIntDate < 0)
                    return;
                // The value is taken as ticks, the unit of the DateTime(long) constructor.
                DateTime now = new DateTime(UIntDate);
                // Failures from signing come back in policiesString rather than as a return value,
                // and the block after finally shows them.
                MailCryptoProvider.SignMessage(_message, now, certificateId, false, ref policiesString);
            }
            finally
            {
                toolbarPanel.Enabled = true;
            }

            // This is shown after the finally block, so the toolbar is already enabled when the
            // error box appears.
            if (policiesString != null)
            {
                MessageBox.Show(this, policiesString, "Подпись сообщения", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }

            // Reloads even after a reported error, so the list shows whatever signatures the
            // message now holds.
            ReloadSignList();
            ActivateForm();
        } 
        #endregion

        #region Список ЭЦП

        /// <summary>
        /// Signatures are checked again on every reload. An invalid signature is still listed, with
        /// its decision message, but in red. Fields absent from the certificate subject are shown
        /// as "(не указано)".
        /// </summary>
        private void ReloadSignList()
        {
            signsListView.SuspendLayout();
            signsListView.Items.Clear();

            // Reset to null for each decision that has no certificate, so the fields of an earlier
            // row are never reused for a later one.
            StringDictionary subjectFields = null;

            if (_message.IsSigned)
            {
                // Each returned decision becomes one row: organization, owner name, position, and
                // the decision message as the state column.
                MailSignValidateDecision[] decisions = MailCryptoProvider.CheckSigns(_message);

                for (int i=0; i<decisions.Length; i++)
                {
                    ListViewItem item = new ListViewItem();
                    // Makes the red ForeColor set below apply to the whole row, not only to the
                    // first column.
                    item.UseItemStyleForSubItems = true;

                    if (decisions[i].Certificate != null)
                    {
                        // SplitX509Fields returns the subject fields keyed by name. O, CN and T
                        // fill the organization, owner name and position columns in that order.
                        subjectFields = CryptoProProvider.SplitX509Fields(decisions[i].Certificate.Subject);
                    }
                    else
                    {
                        subjectFields = null;
                    }
                    // For example, a subject that has O and CN but no T fills the first two
                    // columns with their values and the third with the placeholder text.
                    item.Text = subjectFields == null || !subjectFields.ContainsKey("O") ? "(не указано)" : subjectFields["O"];
                    item.SubItems.Add(subjectFields == null || !subjectFields.ContainsKey("CN") ? "(не указано)" : subjectFields["CN"]);
                    item.SubItems.Add(subjectFields == null || !subjectFields.ContainsKey("T") ? "(не указано)" : subjectFields["T"]);
                    item.SubItems.Add(decisions[i].Message);

                    if (!decisions[i].Validated) item.ForeColor = Color.Red;

                    this.signsListView.Items.Add(item);
                }
            }
            else
            {
                // An unsigned message leaves the list empty. ActivateForm then hides signsPanel
                // and shows the unsigned label in its place.
                signsListView.Items.Clear();
            }
            
            // ResumeLayout(false) skips an immediate layout pass. Refresh then forces the list to
            // repaint with the new rows.
            signsListView.ResumeLayout(false);
            signsListView.Refresh();
            // Adding or removing signatures changes what may be edited, so the control states are
            // refreshed here too.
            ActivateForm();
        }
        #endregion

        #region Список вложений

        /// <summary>
        /// Asks for one or more files and adds each as an attachment under a name not yet used in
        /// the message. Each file is read on its own, so an I/O or access error on one file is
        /// reported and the loop moves on to the next. The list is reloaded once at the end.
        /// </summary>
        private void AddAttach()
        {
            // Attachments cannot be added to a signed message. ActivateForm hides the same actions
            // in the UI, and DeleteAttach applies the same rule.
            if (_message.IsSigned) return;

            string[] fileNames = null;
            using(OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.CheckFileExists = true;
                dialog.CheckPathExists = true;
                dialog.Multiselect = true;

                // The size checks run while the dialog is still open, so an oversize selection can
                // be corrected without reopening the dialog.
                dialog.FileOk +=new CancelEventHandler(addAttachDialog_FileOk);

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    // The names are copied out before the using block disposes the dialog.
                    fileNames = dialog.FileNames;
                }
                else return;
            }

            foreach(string fileName in fileNames)
            {
                // Only the bare file name becomes the attachment name; the folder part is dropped.
                string name = Path.GetFileName(fileName), newName = name;
                int i=1;
                // Avoids a clash with an existing attachment name by adding a counter before the
                // extension. For example, with "report.doc" already present, the new file becomes
                // "report_1.doc", then "report_2.doc". The suffix is always built from the
                // original name, so counters do not pile up as "report_1_2.doc".
                while(_message.GetAttachment(newName) != null)
                {
                   newName = string.Format("{0}_{1}{2}", Path.GetFileNameWithoutExtension(name), i++, Path.GetExtension(name));
                }

                // The chosen name is also checked against files added earlier in this same loop,
                // because each file is added to _message before the next one is named.
                name = newName;

                try
                {
                    byte[] content = null;
                    // The whole file is read into memory with one Read call; the attachment holds
                    // its full content.
                    using(FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        // The buffer is sized from stream.Length, so the attachment holds exactly
                        // the bytes the file had when it was opened.
                        content = new byte[stream.Length];
                        stream.Read(content, 0, content.Length);
                        stream.Close();
                    }
                    
                    Attachment attachment = new Attachment(name, content);
                    // Added directly to the message. The single ReloadAttachList after the loop
                    // shows it.
                    _message.Attachments.Add(attachment);
                }
                catch(IOException e)
                {
                    MessageBox.Show(this, string.Format("Ошибка обращения к файлу '{0}':\r\n{1}", Path.GetFileName(fileName), e.Message),
                        "Вложения", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
                catch(UnauthorizedAccessException e)
                {
                    MessageBox.Show(this, string.Format("Ошибка прав доступа к файлу '{0}':\r\n{1}", Path.GetFileName(fileName), e.Message),
                        "Вложения", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
            }

            // Runs even when some files failed, so the list shows every attachment that was added.
            ReloadAttachList();
        }

        /// <summary>
        /// Runs before the open dialog closes. Setting e.Cancel keeps the dialog open so the user
        /// can change the selection. A file larger than MaxSize is reported and left out of the
        /// running total. The total is then checked on its own; for example, with MaxSize at 10 MB,
        /// three 4 MB files give 12 MB and are refused, although each passes alone.
        /// </summary>
        private void addAttachDialog_FileOk(object sender, CancelEventArgs e)
        {
            // The sender is the dialog itself, because AddAttach attaches this handler only to
            // that dialog.
            OpenFileDialog dialog = (OpenFileDialog) sender;

            // Counts only files within MaxSize. Files already refused one by one are left out of
            // the total.
            long totalSize = 0;
            string path = null;

            try
            {
                foreach(string fileName in dialog.FileNames)
                {
                    // Remembers the file being processed so the catch blocks can name it in their
                    // messages.
                    path = fileName;
                    FileInfo fileInfo = new FileInfo(path);

                    // For example, with MaxSize at 5 MB, a 6 MB file gets its own warning and is
                    // skipped. The loop still checks the remaining files, so each oversize file is
                    // reported separately.
                    if (fileInfo.Length > _manager.MaxSize)
                    {
                        MessageBox.Show(this, string.Format("Размер файла '{0}' составляет {1} ({2} байт). Максимально допустимый размер письма {3} ({4} байт)",
                            Path.GetFileName(path), 
                            Velvotra.Common.Utils.ToHumanReadableSize(fileInfo.Length), fileInfo.Length,
                            Velvotra.Common.Utils.ToHumanReadableSize(_manager.MaxSize), _manager.MaxSize),
                            "Вложения", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                        // Cancelling keeps the dialog open, but the loop continues so every file
                        // is still checked.
                        e.Cancel = true;

                        continue;
                    }

                    totalSize += fileInfo.Length;
                }
            }
            catch(IOException exc)
            {
                // path is still null when the exception is raised before the first file name is
                // reached, so no file name can be shown.
                if (path != null)
                {
                    MessageBox.Show(this, string.Format("Ошибка обращения к файлу '{0}':\r\n{1}", Path.GetFileName(path), exc.Message),
                        "Вложения", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    e.Cancel = true;
                    return;
                }
                else
                {
                    MessageBox.Show(this, "Общая ошибка ввода-вывода", "Вложения", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    e.Cancel = true;
                    return;
                }
            }
            catch(UnauthorizedAccessException exc)
            {
                // An access error does not set Cancel. The total check below still decides whether
                // the dialog closes.
                MessageBox.Show(this, string.Format("Ошибка прав доступа к файлу '{0}':\r\n{1}", Path.GetFileName(path), exc.Message),
                    "Вложения", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }

            // Runs after the loop even when a file was already refused, so one selection can show
            // both a per-file warning and a total warning.
            if (totalSize > _manager.MaxSize) 
            {
                MessageBox.Show(this, string.Format("Общий размер выбранных файлов составляет {0} ({1} байт). Максимально допустимый размер письма {2} ({3} байт)",
                    Velvotra.Common.Utils.ToHumanReadableSize(totalSize), totalSize,
                    Velvotra.Common.Utils.ToHumanReadableSize(_manager.MaxSize), _manager.MaxSize),
                    "Вложения", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                e.Cancel = true;
            }
        }

        /// <summary>
        /// The names come from the list item texts. These equal Attachment.Name, because
        /// ReloadAttachList fills the items from that property.
        /// </summary>
        private void DeleteAttach(string[] names)
        {
            if (!_message.IsSigned)
            {
                Attachment attachment;
                foreach(string name in names)
                {
                    attachment = _message.GetAttachment(name);
                    // Removes whatever GetAttachment returned for the name, one name at a time.
                    _message.Attachments.Remove(attachment);
                }

                ReloadAttachList();
            }
        }

        /// <summary>
        /// Rebuilds the attachment list from _message.Attachments. The text of each item is the
        /// attachment name, which the delete, save, copy and open handlers pass back to the message
        /// and the manager.
        /// </summary>
        private void ReloadAttachList()
        {
            attachListView.SuspendLayout();
            attachListView.Items.Clear();

            ListViewItem item;
            foreach(Attachment attachment in _message.Attachments)
            {
                // Attachments whose name starts with "$" stay in the message but are never listed.
                // As a result they cannot be selected for opening, saving, copying or deleting
                // from this form.
                if (attachment.Name.StartsWith("$")) continue;

                item = new ListViewItem();

                item.Text = attachment.Name;
                // AddExtensionIcon returns the index, in the shared image lists, of the icon for
                // this extension.
                item.ImageIndex = _iconManager.AddExtensionIcon(Path.GetExtension(attachment.Name));

                attachListView.Items.Add(item);
            }

            attachListView.ResumeLayout(false);
        }
        #endregion

        #region Получение вложений

        /// <summary>
        /// Opening is handed to the manager. Only the three exception types below are caught and
        /// shown; any other exception leaves this method.
        /// </summary>
        private void OpenAttach(string attachName)
        {
            try
            {
                _manager.OpenAttach(_message, attachName);
            }
            catch(IOException exc)
            {
                MessageBox.Show(this, string.Format("Ошибка обращения к папке временных файлов: {0}", exc.Message), "Открытие вложения", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            catch(UnauthorizedAccessException exc)
            {
                MessageBox.Show(this, string.Format("Ошибка доступа к папке временных файлов: {0}", exc.Message), "Открытие вложения", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            catch(Win32Exception exc)
            {
                MessageBox.Show(this, string.Format("Ошибка открытия вложения: {0}", exc.Message), "Открытие вложения", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        /// <summary>
        /// Every save target is chosen first. Cancelling any one dialog returns without saving
        /// anything, including the files already chosen.
        /// </summary>
        private void SaveAttachs(string[] attachNames)
        {
            // Kept parallel to attachNames: the target at each index belongs to the attachment at
            // the same index.
            string[] destFiles = new string[attachNames.Length];

            using(SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.AddExtension = true;
                dialog.CheckPathExists = true;
                dialog.Filter = "All Files (*.*)|*.*";

                for(int i=0; i<attachNames.Length; i++)
                {
                    // One dialog is reused for every attachment. Its name, default extension and
                    // title are reset each time, so no setting carries over from the previous
                    // file.
                    dialog.FileName = attachNames[i];
                    dialog.DefaultExt = Path.GetExtension(attachNames[i]);
                    dialog.Title = string.Format("Сохранить вложение {0} как...", attachNames[i]);

                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        destFiles[i] = dialog.FileName;
                    }
                    else
                        return;
                }
            }

            try
            {
                // Every file is written in one call, after all the targets are known.
                _manager.SaveAttachs(_message, attachNames, destFiles);
            }
            catch(IOException exc)
            {
                MessageBox.Show(this, string.Format("Ошибка обращения к файлу: {0}", exc.Message), "Сохранение вложения", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            catch(UnauthorizedAccessException exc)
            {
                MessageBox.Show(this, string.Format("Ошибка доступа к папке временных файлов: {0}", exc.Message), "Сохранение вложения", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            catch(Win32Exception exc)
            {
                MessageBox.Show(this, string.Format("Ошибка открытия вложения: {0}", exc.Message), "Сохранение вложения", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }

        }
        #endregion

        #region Заполнение заголовков

        /// <summary>
        /// Shows the address book. On OK the To header is replaced with the text of the selected
        /// user. On any other result the message is left unchanged.
        /// </summary>
        private void SelectReceiver()
        {
            using(AddressBookForm form = new AddressBookForm(_manager.AddressBook))
            {
                form.ShowDialog(this);

                if (form.DialogResult == DialogResult.OK)
                {
                    _message.To = new Header(form.SelectedUser.ToString());
                    // Also rewrites the subject and body boxes from _message, so they show what
                    // the Leave handlers last stored.
                    ReloadHeaders();
                }
            }
        }

        #endregion

        #region Прочее

        /// <summary>
        /// This is the only place that maps the read-only and signed states to the controls. In
        /// read-only mode nothing can be edited. A signed message keeps its body and attachments
        /// fixed but can still be re-signed or have its signatures removed. Call it again after any
        /// change to either state.
        /// </summary>
        private void ActivateForm()
        {
            //
            // Разные возможности редактирования в зависимости
            // от подписанности
            bool signed = _message.IsSigned;

            subjectTextBox.ReadOnly = _readOnly;
            signButton.Enabled = !_readOnly;
            
            // The unsigned label and the signature panel replace each other, depending on the
            // signed state.
            doesntHaveSignsLabel.Visible = !signed;
            signsPanel.Visible = signed;

            // These context menu items are hidden rather than disabled. The paste item is handled
            // separately, in attachsContextMenu_Popup.
            addAttachMenuItem.Visible = !_readOnly && !signed;
            deleteAttachMenuItem.Visible = !_readOnly && !signed;
            saveSplitterMenuItem.Visible = !_readOnly && !signed;

            // A signed body cannot be changed, so the text covered by the signature stays as it
            // was.
            mailBodyTextBox.ReadOnly = _readOnly || signed; 
            attachToolboxPanel.Enabled = !_readOnly && !signed;

            // When signed, the attachment toolbox stays visible but disabled. In read-only mode it
            // is hidden completely.
            attachToolboxPanel.Visible = !_readOnly;

            sendButton.Enabled = !_readOnly;
            signButton.Enabled = !_readOnly;
            // Removing signatures is possible only when signatures exist and the form is not
            // read-only.
            delSignsButton.Enabled =  _readOnly ? false : signed; 
            selectToButton.Enabled = !_readOnly;

            // In read-only mode the attachment area appears only when there is something to show.
            attachsPanel.Visible = !_readOnly || _message.Attachments.Count>0;
        }

        /// <summary>
        /// A missing header or body is shown as empty text.
        /// </summary>
        private void ReloadHeaders()
        {
            this.fromTextBox.Text = _message.From != null ? _message.From.Value : string.Empty;
            this.toTextBox.Text = _message.To != null ? _message.To.Value : string.Empty;
            this.subjectTextBox.Text = _message.Subject != null ? _message.Subject.Value : string.Empty;
            
            mailBodyTextBox.Text = _message.Body != null ? _message.Body : string.Empty;
        }

        /// <summary>
        /// For example, in editing mode with subject "Report" and folder "Drafts", the title is
        /// "Редактирование письма - Report - Drafts". A subject of only spaces shows the no-subject
        /// placeholder instead.
        /// </summary>
        private void ReloadTitle()
        {
            StringBuilder titleBuilder = new StringBuilder();

            titleBuilder.Append(this.ReadOnly ? "Просмотр письма" : "Редактирование письма");
            titleBuilder.Append(" - ");

            // Value.Trim is called on a non-null Subject, so a Subject header must carry a
            // non-null Value.
            if (_message.Subject != null && _message.Subject.Value.Trim() != string.Empty)
                titleBuilder.Append(_message.Subject.Value);
            else 
                titleBuilder.Append("(без темы)");

            titleBuilder.Append(" - ");
            titleBuilder.Append(_folderName);

            Text = titleBuilder.ToString();
        }

        /// <summary>
        /// The body, sender and subject are written into the message before its size is measured,
        /// so the limit check covers the final content. The sender is always reset to the first
        /// account in the address book. An empty subject is stored as "(без темы)", while the
        /// question below still tests the text box.
        /// </summary>
        private void SendMessage()
        {
            _message.Body = mailBodyTextBox.Text;
            _message.From = new Header(_manager.AddressBook.Accounts.First.ToString());
            _message.Subject = new Header(subjectTextBox.Text.Trim() != string.Empty ? subjectTextBox.Text : "(без темы)");

            long messageSize = _message.Size;
            if (messageSize > _manager.MaxSize)
            {
                MessageBox.Show(this, string.Format("Письмо имеет размер {0} ({1} байт). Максимально допустимый размер письма равен {2} ({3} байт).",
                    Velvotra.Common.Utils.ToHumanReadableSize(messageSize), messageSize, 
                    Velvotra.Common.Utils.ToHumanReadableSize(_manager.MaxSize), _manager.MaxSize),
                    "Отправка письма", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                // The send button's DialogResult is Yes, so the click would close a modal form.
                // Setting None here and on every early return below keeps the editor open whenever
                // sending is refused or fails.
                this.DialogResult = DialogResult.None;

                return;
            }

            if (subjectTextBox.Text.Trim() == string.Empty
                && MessageBox.Show(this, "Не указана тема письма. Отправить письмо без темы?", "Отправка письма",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                this.DialogResult = DialogResult.None;
                return;
            }

            if (_withoutSignSendingWarning && !_message.IsSigned 
                && MessageBox.Show(this, "Внимание! Отправляемое письмо не подписано ЭЦП. Отправить письмо без подписи?", "Отправка письма",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                this.DialogResult = DialogResult.None;
                return;
            }

            // The From and To values are passed through GetEmailOnly, and the results become the
            // sender and the single recipient.
            string from = Velvotra.MailCore.Utils.GetEmailOnly(_message.From.Value);
            // To is not null here, because sendButton_Click checks it before calling SendMessage.
            string to = Velvotra.MailCore.Utils.GetEmailOnly(_message.To.Value);

            // The message goes to a single recipient, and a false result keeps the form open for
            // another attempt.
            if (!_manager.SendMessageToServer(from, new string[] {to}, _message))
            {
                this.DialogResult = DialogResult.None;
                return;
            }
        }

        #endregion

        #region Обработчики событий в форме

        private void signButton_Click(object sender, System.EventArgs e)
        {
            SignMessage();
        }

        /// <summary>
        /// Because the button's DialogResult is Yes, the form closes after this click unless
        /// DialogResult is set to None. The recipient check therefore sets None before it shows its
        /// warning.
        /// </summary>
        private void sendButton_Click(object sender, System.EventArgs e)
        {
            // Without a recipient there is no To header to take an address from in SendMessage.
            if (_message.To == null)
            {
                this.DialogResult = DialogResult.None;
                MessageBox.Show(this, "Не указан получатель письма.", "Отправка письма", 
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);

                return;
            }
                
            SendMessage();
        }

        private void addAttachButton_Click(object sender, System.EventArgs e)
        {
            AddAttach();
        }

        /// <summary>
        /// The context menu's delete item is wired to this handler as well. DeleteAttach ignores
        /// the request for a signed message.
        /// </summary>
        private void deleteAttachButton_Click(object sender, System.EventArgs e)
        {
            if (attachListView.SelectedItems.Count>0)
            {
                string[] names = new string[attachListView.SelectedItems.Count];
                int i=0;

                // The item texts are attachment names, as set by ReloadAttachList.
                foreach(ListViewItem item in attachListView.SelectedItems)
                {
                    names[i++] = item.Text;
                }

                DeleteAttach(names); 
            }
        }

        private void saveAttachToFileMenuItem_Click(object sender, EventArgs e)
        {
            if (attachListView.SelectedItems.Count>0)
            {
                string[] names = new string[attachListView.SelectedItems.Count];
                int i=0;

                foreach(ListViewItem item in attachListView.SelectedItems)
                {
                    names[i++] = item.Text;
                }

                SaveAttachs(names); 
            }
        }

        /// <summary>
        /// With several items selected, only the first selected item is opened.
        /// </summary>
        private void attachListView_DoubleClick(object sender, System.EventArgs e)
        {
            if (attachListView.SelectedItems.Count>0)
            {
                OpenAttach(attachListView.SelectedItems[0].Text);
            }
        }

        /// <summary>
        /// The enabled states are recomputed each time the menu opens, from the current selection
        /// and the current message state.
        /// </summary>
        private void attachsContextMenu_Popup(object sender, System.EventArgs e)
        {
            saveAttachToFileMenuItem.Enabled = attachListView.SelectedItems.Count>0;
            copyAttachsMenuItem.Enabled = attachListView.SelectedItems.Count>0;
            // Copying is allowed in any mode; pasting changes the message and is blocked in
            // read-only mode and for a signed message.
            pasteAttachsMenuItem.Enabled = !_readOnly && !_message.IsSigned && _manager.ClipboardHasFiles;
        }

        private void delSignsButton_Click(object sender, System.EventArgs e)
        {
            if (MessageBox.Show(this, "Вы уверены, что хотите удалить все подписи?", "Удаление подписей", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // ReloadSignList also calls ActivateForm, which unlocks the body and attachments
                // once no signature remains.
                MailCryptoProvider.ClearSigns(_message);
                ReloadSignList();
            }
        }

        /// <summary>
        /// Delete removes the selected attachments and Insert adds new ones, both outside read-only
        /// mode. A signed message is refused inside DeleteAttach and AddAttach.
        /// </summary>
        private void attachListView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyData == Keys.Delete && attachListView.SelectedItems.Count>0 && !_readOnly)
            {
                string[] names = new string[attachListView.SelectedItems.Count];
                int i=0;

                foreach(ListViewItem item in attachListView.SelectedItems)
                {
                    names[i++] = item.Text;
                }

                DeleteAttach(names); 
            }

            if (e.KeyData == Keys.Insert && !_readOnly)
            {
                AddAttach();
                // Returning here skips the select-all check for the Insert key.
                return;
            }

            // Ctrl+A or the numeric keypad * selects every listed attachment.
            if ( (e.Modifiers == Keys.Control && e.KeyCode == Keys.A) || e.KeyCode == Keys.Multiply)
            {
                attachListView.SuspendLayout();

                foreach(ListViewItem item in attachListView.Items)
                {
                    item.Selected = true;
                }

                // ResumeLayout with no argument also runs the pending layout pass.
                attachListView.ResumeLayout();
            }
        }

        private void selectToButton_Click(object sender, System.EventArgs e)
        {
            SelectReceiver();
        }

        private void subjectTextBox_Leave(object sender, System.EventArgs e)
        {
            // In read-only mode the subject stored in the message is left unchanged.
            if (!this.ReadOnly)
            {
                // The subject is stored trimmed and the window title is rebuilt to show it.
                _message.Subject = new Header(subjectTextBox.Text.Trim());
                ReloadTitle();
            }
        }

        /// <summary>
        /// Has no read-only or signed check, so the report is available in every mode.
        /// </summary>
        private void printButton_Click(object sender, System.EventArgs e)
        {
            _manager.ViewMessageReport(_message);
        }

        private void mailBodyTextBox_Leave(object sender, System.EventArgs e)
        {
            // A signed body is never overwritten from the text box.
            if (!this.ReadOnly && !_message.IsSigned)
            {
                _message.Body = mailBodyTextBox.Text;
            }
        }

        /// <summary>
        /// Copies the selected attachments to the clipboard through the manager. Any exception is
        /// shown with its full text as the detail part of the error box.
        /// </summary>
        private void copyAttachsToCBMenuItem_Click(object sender, System.EventArgs e)
        {
            if (attachListView.SelectedItems.Count>0)
            {
                string[] names = new string[attachListView.SelectedItems.Count];
                int i=0;

                foreach(ListViewItem item in attachListView.SelectedItems)
                {
                    names[i++] = item.Text;
                }

                try
                {
                    _manager.CopyAttachsToClipboard(_message, names); 
                }
                catch(Exception exc) 
                {
                    ErrorMessageBox.Show(this, 
                        "При работе с буфером обмена возникла ошибка. Проверьте наличие свободного места на системном диске.",
                        "Копирование вложений", exc.ToString()); 
                }
            }
        }

        /// <summary>
        /// This handler has no read-only or signed check of its own. The Popup handler disables the
        /// menu item in those states.
        /// </summary>
        private void pasteAttachsMenuItem_Click(object sender, System.EventArgs e)
        {
            try
            {
                _manager.PasteAttachsFromClipboard(_message);
            }
            catch(Exception exc)
            {
                ErrorMessageBox.Show(this, 
                    "При работе с буфером обмена возникла ошибка. Проверьте наличие свободного места на системном диске.",
                    "Вставка вложений", exc.ToString()); 
            }

            // Reloads whether or not the paste succeeded, so the list matches the message
            // afterwards.
            ReloadAttachList();
        }


        #endregion

     #region Designer

		private System.Windows.Forms.RichTextBox mailBodyTextBox;
		private System.Windows.Forms.Label subjectLabel;
		private System.Windows.Forms.TextBox subjectTextBox;
		/// <summary>
		/// Closes a modal form with DialogResult.OK and starts disabled. Nothing in this class
		/// changes its Enabled state.
		/// </summary>
		private System.Windows.Forms.Button saveButton;
		private System.Windows.Forms.ListView attachListView;
		private System.Windows.Forms.ColumnHeader attachNameColumnHeader;
		private System.Windows.Forms.Button addAttachButton;
		private System.Windows.Forms.Button deleteAttachButton;
		/// <summary>
		/// Its DialogResult is Yes. The send handlers reset the form's result to None whenever the
		/// editor should stay open.
		/// </summary>
		private System.Windows.Forms.Button sendButton;
		private System.Windows.Forms.Label toLabel;
		private System.Windows.Forms.StatusBar statusPanel;
		private System.Windows.Forms.StatusBarPanel statusBarPanel;
		private System.Windows.Forms.Button signButton;
		private System.Windows.Forms.Panel signsPanel;
		private System.Windows.Forms.ListView signsListView;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel toolbarPanel;
		private System.Windows.Forms.Panel headersPanel;
		private System.Windows.Forms.ContextMenu attachsContextMenu;
		private System.Windows.Forms.Panel attachsPanel;
		private System.Windows.Forms.Panel attachToolboxPanel;
		private System.Windows.Forms.Panel mailBodyPanel;
		/// <summary>
		/// Shown in place of signsPanel when the message has no signatures.
		/// </summary>
		private System.Windows.Forms.Label doesntHaveSignsLabel;
		private System.Windows.Forms.MenuItem addAttachMenuItem;
		private System.Windows.Forms.MenuItem deleteAttachMenuItem;
		private System.Windows.Forms.MenuItem saveAttachToFileMenuItem;
		private System.Windows.Forms.ColumnHeader organizationHeader;
		private System.Windows.Forms.ColumnHeader nameHeader;
		private System.Windows.Forms.ColumnHeader postHeader;
		private System.Windows.Forms.ColumnHeader stateHeader;
		private System.Windows.Forms.Splitter signsSplitter;
		private System.Windows.Forms.Splitter attachsSplitter;
		private System.Windows.Forms.Button delSignsButton;
		private System.Windows.Forms.MenuItem saveSplitterMenuItem;
		private System.Windows.Forms.Button selectToButton;
		private System.Windows.Forms.TextBox toTextBox;
		private System.Windows.Forms.TextBox fromTextBox;
		private System.Windows.Forms.Label fromLabel;
		/// <summary>
		/// Shown or hidden through CanSelectReceived.
		/// </summary>
		private System.Windows.Forms.Panel selectButtonPanel;
		private System.Windows.Forms.Panel fromAddressPanel;
		private System.Windows.Forms.Panel toAddressPanel;
		private System.Windows.Forms.Panel subjectPanel;
		private System.Windows.Forms.Button printButton;
		private System.Windows.Forms.MenuItem copyAttachsMenuItem;
		private System.Windows.Forms.MenuItem clipboardSeparatorMenuItem;
		private System.Windows.Forms.MenuItem pasteAttachsMenuItem;
		/// <summary>
		/// ActivateForm does not change it, so it stays available in read-only mode as well.
		/// </summary>
		private System.Windows.Forms.Button printAttachButton;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;


		/// <summary>
		/// Creates the controls, sets their layout, and wires their events to the handlers above.
		/// The form docks controls starting from the end of its Controls collection, so the status
		/// bar, toolbar, headers and attachment panel take their edges before the body panel fills
		/// the space left over.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MessageEditor));
            this.mailBodyTextBox = new System.Windows.Forms.RichTextBox();
            this.subjectLabel = new System.Windows.Forms.Label();
            this.subjectTextBox = new System.Windows.Forms.TextBox();
            this.saveButton = new System.Windows.Forms.Button();
            this.attachListView = new System.Windows.Forms.ListView();
            this.attachNameColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.attachsContextMenu = new System.Windows.Forms.ContextMenu();
            this.addAttachMenuItem = new System.Windows.Forms.MenuItem();
            this.deleteAttachMenuItem = new System.Windows.Forms.MenuItem();
            this.saveSplitterMenuItem = new System.Windows.Forms.MenuItem();
            this.saveAttachToFileMenuItem = new System.Windows.Forms.MenuItem();
            this.clipboardSeparatorMenuItem = new System.Windows.Forms.MenuItem();
            this.copyAttachsMenuItem = new System.Windows.Forms.MenuItem();
            this.pasteAttachsMenuItem = new System.Windows.Forms.MenuItem();
            this.addAttachButton = new System.Windows.Forms.Button();
            this.deleteAttachButton = new System.Windows.Forms.Button();
            this.sendButton = new System.Windows.Forms.Button();
            this.toLabel = new System.Windows.Forms.Label();
            this.statusPanel = new System.Windows.Forms.StatusBar();
            this.statusBarPanel = new System.Windows.Forms.StatusBarPanel();
            this.signButton = new System.Windows.Forms.Button();
            this.signsPanel = new System.Windows.Forms.Panel();
            this.signsListView = new System.Windows.Forms.ListView();
            this.organizationHeader = new System.Windows.Forms.ColumnHeader();
            this.nameHeader = new System.Windows.Forms.ColumnHeader();
            this.postHeader = new System.Windows.Forms.ColumnHeader();
            this.stateHeader = new System.Windows.Forms.ColumnHeader();
            this.label1 = new System.Windows.Forms.Label();
            this.toolbarPanel = new System.Windows.Forms.Panel();
            this.printAttachButton = new System.Windows.Forms.Button();
            this.printButton = new System.Windows.Forms.Button();
            this.delSignsButton = new System.Windows.Forms.Button();
            this.headersPanel = new System.Windows.Forms.Panel();
            this.subjectPanel = new System.Windows.Forms.Panel();
            this.toAddressPanel = new System.Windows.Forms.Panel();
            this.toTextBox = new System.Windows.Forms.TextBox();
            this.selectButtonPanel = new System.Windows.Forms.Panel();
            this.selectToButton = new System.Windows.Forms.Button();
            this.fromAddressPanel = new System.Windows.Forms.Panel();
            this.fromTextBox = new System.Windows.Forms.TextBox();
            this.fromLabel = new System.Windows.Forms.Label();
            this.attachsPanel = new System.Windows.Forms.Panel();
            this.attachToolboxPanel = new System.Windows.Forms.Panel();
            this.mailBodyPanel = new System.Windows.Forms.Panel();
            this.doesntHaveSignsLabel = new System.Windows.Forms.Label();
            this.signsSplitter = new System.Windows.Forms.Splitter();
            this.attachsSplitter = new System.Windows.Forms.Splitter();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel)).BeginInit();
            this.signsPanel.SuspendLayout();
            this.toolbarPanel.SuspendLayout();
            this.headersPanel.SuspendLayout();
            this.subjectPanel.SuspendLayout();
            this.toAddressPanel.SuspendLayout();
            this.selectButtonPanel.SuspendLayout();
            this.fromAddressPanel.SuspendLayout();
            this.attachsPanel.SuspendLayout();
            this.attachToolboxPanel.SuspendLayout();
            this.mailBodyPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // mailBodyTextBox
            // 
            this.mailBodyTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.mailBodyTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mailBodyTextBox.ForeColor = System.Drawing.SystemColors.WindowText;
            this.mailBodyTextBox.Location = new System.Drawing.Point(3, 3);
            this.mailBodyTextBox.Name = "mailBodyTextBox";
            this.mailBodyTextBox.Size = new System.Drawing.Size(1042, 211);
            this.mailBodyTextBox.TabIndex = 5;
            this.mailBodyTextBox.Text = "";
            this.mailBodyTextBox.Leave += new System.EventHandler(this.mailBodyTextBox_Leave);
            // 
            // subjectLabel
            // 
            this.subjectLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.subjectLabel.Location = new System.Drawing.Point(5, 5);
            this.subjectLabel.Name = "subjectLabel";
            this.subjectLabel.Size = new System.Drawing.Size(43, 20);
            this.subjectLabel.TabIndex = 2;
            this.subjectLabel.Text = "Тема:";
            this.subjectLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // subjectTextBox
            // 
            this.subjectTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.subjectTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.subjectTextBox.ForeColor = System.Drawing.SystemColors.WindowText;
            this.subjectTextBox.Location = new System.Drawing.Point(48, 5);
            this.subjectTextBox.MaxLength = 1024;
            this.subjectTextBox.Name = "subjectTextBox";
            this.subjectTextBox.Size = new System.Drawing.Size(995, 20);
            this.subjectTextBox.TabIndex = 2;
            this.subjectTextBox.Text = "";
            this.subjectTextBox.Leave += new System.EventHandler(this.subjectTextBox_Leave);
            // 
            // saveButton
            // 
            this.saveButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.saveButton.Enabled = false;
            this.saveButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.saveButton.Image = ((System.Drawing.Image)(resources.GetObject("saveButton.Image")));
            this.saveButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.saveButton.Location = new System.Drawing.Point(120, 4);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(104, 40);
            this.saveButton.TabIndex = 7;
            this.saveButton.Text = "Сохранить";
            this.saveButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // attachListView
            // 
            this.attachListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.attachNameColumnHeader});
            this.attachListView.ContextMenu = this.attachsContextMenu;
            this.attachListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.attachListView.HideSelection = false;
            this.attachListView.Location = new System.Drawing.Point(3, 32);
            this.attachListView.Name = "attachListView";
            this.attachListView.Size = new System.Drawing.Size(1042, 85);
            this.attachListView.TabIndex = 6;
            this.attachListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.attachListView_KeyDown);
            this.attachListView.DoubleClick += new System.EventHandler(this.attachListView_DoubleClick);
            // 
            // attachNameColumnHeader
            // 
            this.attachNameColumnHeader.Text = "Имя файлы";
            this.attachNameColumnHeader.Width = 280;
            // 
            // attachsContextMenu
            // 
            this.attachsContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.addAttachMenuItem,
            this.deleteAttachMenuItem,
            this.saveSplitterMenuItem,
            this.saveAttachToFileMenuItem,
            this.clipboardSeparatorMenuItem,
            this.copyAttachsMenuItem,
            this.pasteAttachsMenuItem});
            this.attachsContextMenu.Popup += new System.EventHandler(this.attachsContextMenu_Popup);
            // 
            // addAttachMenuItem
            // 
            this.addAttachMenuItem.Index = 0;
            this.addAttachMenuItem.Text = "Добавить вложение";
            this.addAttachMenuItem.Click += new System.EventHandler(this.addAttachButton_Click);
            // 
            // deleteAttachMenuItem
            // 
            this.deleteAttachMenuItem.Index = 1;
            this.deleteAttachMenuItem.Text = "Удалить вложение";
            this.deleteAttachMenuItem.Click += new System.EventHandler(this.deleteAttachButton_Click);
            // 
            // saveSplitterMenuItem
            // 
            this.saveSplitterMenuItem.Index = 2;
            this.saveSplitterMenuItem.Text = "-";
            // 
            // saveAttachToFileMenuItem
            // 
            this.saveAttachToFileMenuItem.Index = 3;
            this.saveAttachToFileMenuItem.Text = "Сохранить как...";
            this.saveAttachToFileMenuItem.Click += new System.EventHandler(this.saveAttachToFileMenuItem_Click);
            // 
            // clipboardSeparatorMenuItem
            // 
            this.clipboardSeparatorMenuItem.Index = 4;
            this.clipboardSeparatorMenuItem.Text = "-";
            // 
            // copyAttachsMenuItem
            // 
            this.copyAttachsMenuItem.Index = 5;
            this.copyAttachsMenuItem.Text = "Копировать";
            this.copyAttachsMenuItem.Click += new System.EventHandler(this.copyAttachsToCBMenuItem_Click);
            // 
            // pasteAttachsMenuItem
            // 
            this.pasteAttachsMenuItem.Index = 6;
            this.pasteAttachsMenuItem.Text = "Вставить";
            this.pasteAttachsMenuItem.Click += new System.EventHandler(this.pasteAttachsMenuItem_Click);
            // 
            // addAttachButton
            // 
            this.addAttachButton.ForeColor = System.Drawing.SystemColors.WindowText;
            this.addAttachButton.Image = ((System.Drawing.Image)(resources.GetObject("addAttachButton.Image")));
            this.addAttachButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.addAttachButton.Location = new System.Drawing.Point(0, -3);
            this.addAttachButton.Name = "addAttachButton";
            this.addAttachButton.Size = new System.Drawing.Size(96, 35);
            this.addAttachButton.TabIndex = 7;
            this.addAttachButton.Text = "Прикрепить вложение";
            this.addAttachButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.addAttachButton.Click += new System.EventHandler(this.addAttachButton_Click);
            // 
            // deleteAttachButton
            // 
            this.deleteAttachButton.ForeColor = System.Drawing.SystemColors.WindowText;
            this.deleteAttachButton.Image = ((System.Drawing.Image)(resources.GetObject("deleteAttachButton.Image")));
            this.deleteAttachButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.deleteAttachButton.Location = new System.Drawing.Point(104, -3);
            this.deleteAttachButton.Name = "deleteAttachButton";
            this.deleteAttachButton.Size = new System.Drawing.Size(88, 35);
            this.deleteAttachButton.TabIndex = 8;
            this.deleteAttachButton.Text = "Удалить вложение";
            this.deleteAttachButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.deleteAttachButton.Click += new System.EventHandler(this.deleteAttachButton_Click);
            // 
            // sendButton
            // 
            this.sendButton.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.sendButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.sendButton.Image = ((System.Drawing.Image)(resources.GetObject("sendButton.Image")));
            this.sendButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.sendButton.Location = new System.Drawing.Point(8, 4);
            this.sendButton.Name = "sendButton";
            this.sendButton.Size = new System.Drawing.Size(104, 40);
            this.sendButton.TabIndex = 6;
            this.sendButton.Text = "Отправить";
            this.sendButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.sendButton.Click += new System.EventHandler(this.sendButton_Click);
            // 
            // toLabel
            // 
            this.toLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.toLabel.Location = new System.Drawing.Point(5, 5);
            this.toLabel.Name = "toLabel";
            this.toLabel.Size = new System.Drawing.Size(43, 20);
            this.toLabel.TabIndex = 12;
            this.toLabel.Text = "Кому:";
            this.toLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // statusPanel
            // 
            this.statusPanel.Location = new System.Drawing.Point(0, 624);
            this.statusPanel.Name = "statusPanel";
            this.statusPanel.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.statusBarPanel});
            this.statusPanel.ShowPanels = true;
            this.statusPanel.Size = new System.Drawing.Size(1048, 22);
            this.statusPanel.TabIndex = 15;
            // 
            // statusBarPanel
            // 
            this.statusBarPanel.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this.statusBarPanel.Width = 1032;
            // 
            // signButton
            // 
            this.signButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.signButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.signButton.Image = ((System.Drawing.Image)(resources.GetObject("signButton.Image")));
            this.signButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.signButton.Location = new System.Drawing.Point(928, 4);
            this.signButton.Name = "signButton";
            this.signButton.Size = new System.Drawing.Size(112, 40);
            this.signButton.TabIndex = 10;
            this.signButton.Text = "Подписать сообщение";
            this.signButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.signButton.Click += new System.EventHandler(this.signButton_Click);
            // 
            // signsPanel
            // 
            this.signsPanel.Controls.Add(this.signsListView);
            this.signsPanel.Controls.Add(this.label1);
            this.signsPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.signsPanel.DockPadding.All = 5;
            this.signsPanel.Location = new System.Drawing.Point(0, 144);
            this.signsPanel.Name = "signsPanel";
            this.signsPanel.Size = new System.Drawing.Size(1048, 120);
            this.signsPanel.TabIndex = 18;
            // 
            // signsListView
            // 
            this.signsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.organizationHeader,
            this.nameHeader,
            this.postHeader,
            this.stateHeader});
            this.signsListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.signsListView.FullRowSelect = true;
            this.signsListView.GridLines = true;
            this.signsListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.signsListView.Location = new System.Drawing.Point(5, 24);
            this.signsListView.MultiSelect = false;
            this.signsListView.Name = "signsListView";
            this.signsListView.Size = new System.Drawing.Size(1038, 91);
            this.signsListView.TabIndex = 0;
            this.signsListView.View = System.Windows.Forms.View.Details;
            // 
            // organizationHeader
            // 
            this.organizationHeader.Text = "Организация";
            this.organizationHeader.Width = 190;
            // 
            // nameHeader
            // 
            this.nameHeader.Text = "Ф.И.О. владельца ЭЦП";
            this.nameHeader.Width = 236;
            // 
            // postHeader
            // 
            this.postHeader.Text = "Должность";
            this.postHeader.Width = 151;
            // 
            // stateHeader
            // 
            this.stateHeader.Text = "Состояние";
            this.stateHeader.Width = 268;
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Location = new System.Drawing.Point(5, 5);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(1038, 19);
            this.label1.TabIndex = 1;
            this.label1.Text = "Письмо подписано:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // toolbarPanel
            // 
            this.toolbarPanel.Controls.Add(this.printAttachButton);
            this.toolbarPanel.Controls.Add(this.printButton);
            this.toolbarPanel.Controls.Add(this.delSignsButton);
            this.toolbarPanel.Controls.Add(this.saveButton);
            this.toolbarPanel.Controls.Add(this.sendButton);
            this.toolbarPanel.Controls.Add(this.signButton);
            this.toolbarPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.toolbarPanel.Location = new System.Drawing.Point(0, 0);
            this.toolbarPanel.Name = "toolbarPanel";
            this.toolbarPanel.Size = new System.Drawing.Size(1048, 48);
            this.toolbarPanel.TabIndex = 19;
            // 
            // printAttachButton
            // 
            this.printAttachButton.Location = new System.Drawing.Point(336, 4);
            this.printAttachButton.Name = "printAttachButton";
            this.printAttachButton.Size = new System.Drawing.Size(120, 40);
            this.printAttachButton.TabIndex = 13;
            this.printAttachButton.Text = "Печать вложения с ЭЦП";
            this.printAttachButton.Click += new System.EventHandler(this.printAttachButton_Click);
            // 
            // printButton
            // 
            this.printButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.printButton.Image = ((System.Drawing.Image)(resources.GetObject("printButton.Image")));
            this.printButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.printButton.Location = new System.Drawing.Point(232, 4);
            this.printButton.Name = "printButton";
            this.printButton.Size = new System.Drawing.Size(96, 40);
            this.printButton.TabIndex = 12;
            this.printButton.Text = "Печатать";
            this.printButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.printButton.Click += new System.EventHandler(this.printButton_Click);
            // 
            // delSignsButton
            // 
            this.delSignsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.delSignsButton.Image = ((System.Drawing.Image)(resources.GetObject("delSignsButton.Image")));
            this.delSignsButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.delSignsButton.Location = new System.Drawing.Point(824, 4);
            this.delSignsButton.Name = "delSignsButton";
            this.delSignsButton.Size = new System.Drawing.Size(96, 40);
            this.delSignsButton.TabIndex = 11;
            this.delSignsButton.Text = "Удалить подписи";
            this.delSignsButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.delSignsButton.Click += new System.EventHandler(this.delSignsButton_Click);
            // 
            // headersPanel
            // 
            this.headersPanel.Controls.Add(this.subjectPanel);
            this.headersPanel.Controls.Add(this.toAddressPanel);
            this.headersPanel.Controls.Add(this.fromAddressPanel);
            this.headersPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.headersPanel.Location = new System.Drawing.Point(0, 48);
            this.headersPanel.Name = "headersPanel";
            this.headersPanel.Size = new System.Drawing.Size(1048, 96);
            this.headersPanel.TabIndex = 0;
            // 
            // subjectPanel
            // 
            this.subjectPanel.Controls.Add(this.subjectTextBox);
            this.subjectPanel.Controls.Add(this.subjectLabel);
            this.subjectPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.subjectPanel.DockPadding.All = 5;
            this.subjectPanel.Location = new System.Drawing.Point(0, 60);
            this.subjectPanel.Name = "subjectPanel";
            this.subjectPanel.Size = new System.Drawing.Size(1048, 30);
            this.subjectPanel.TabIndex = 20;
            // 
            // toAddressPanel
            // 
            this.toAddressPanel.Controls.Add(this.toTextBox);
            this.toAddressPanel.Controls.Add(this.toLabel);
            this.toAddressPanel.Controls.Add(this.selectButtonPanel);
            this.toAddressPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.toAddressPanel.DockPadding.All = 5;
            this.toAddressPanel.Location = new System.Drawing.Point(0, 30);
            this.toAddressPanel.Name = "toAddressPanel";
            this.toAddressPanel.Size = new System.Drawing.Size(1048, 30);
            this.toAddressPanel.TabIndex = 19;
            // 
            // toTextBox
            // 
            this.toTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.toTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toTextBox.Location = new System.Drawing.Point(48, 5);
            this.toTextBox.Name = "toTextBox";
            this.toTextBox.ReadOnly = true;
            this.toTextBox.Size = new System.Drawing.Size(923, 20);
            this.toTextBox.TabIndex = 0;
            this.toTextBox.Text = "";
            // 
            // selectButtonPanel
            // 
            this.selectButtonPanel.Controls.Add(this.selectToButton);
            this.selectButtonPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.selectButtonPanel.DockPadding.Left = 3;
            this.selectButtonPanel.Location = new System.Drawing.Point(971, 5);
            this.selectButtonPanel.Name = "selectButtonPanel";
            this.selectButtonPanel.Size = new System.Drawing.Size(72, 20);
            this.selectButtonPanel.TabIndex = 13;
            // 
            // selectToButton
            // 
            this.selectToButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.selectToButton.Location = new System.Drawing.Point(3, 0);
            this.selectToButton.Name = "selectToButton";
            this.selectToButton.Size = new System.Drawing.Size(69, 20);
            this.selectToButton.TabIndex = 1;
            this.selectToButton.Text = "Выбрать";
            this.selectToButton.Click += new System.EventHandler(this.selectToButton_Click);
            // 
            // fromAddressPanel
            // 
            this.fromAddressPanel.Controls.Add(this.fromTextBox);
            this.fromAddressPanel.Controls.Add(this.fromLabel);
            this.fromAddressPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.fromAddressPanel.DockPadding.All = 5;
            this.fromAddressPanel.Location = new System.Drawing.Point(0, 0);
            this.fromAddressPanel.Name = "fromAddressPanel";
            this.fromAddressPanel.Size = new System.Drawing.Size(1048, 30);
            this.fromAddressPanel.TabIndex = 18;
            // 
            // fromTextBox
            // 
            this.fromTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.fromTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fromTextBox.Location = new System.Drawing.Point(48, 5);
            this.fromTextBox.Name = "fromTextBox";
            this.fromTextBox.ReadOnly = true;
            this.fromTextBox.Size = new System.Drawing.Size(995, 20);
            this.fromTextBox.TabIndex = 17;
            this.fromTextBox.Text = "";
            // 
            // fromLabel
            // 
            this.fromLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.fromLabel.Location = new System.Drawing.Point(5, 5);
            this.fromLabel.Name = "fromLabel";
            this.fromLabel.Size = new System.Drawing.Size(43, 20);
            this.fromLabel.TabIndex = 16;
            this.fromLabel.Text = "От:";
            this.fromLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // attachsPanel
            // 
            this.attachsPanel.Controls.Add(this.attachListView);
            this.attachsPanel.Controls.Add(this.attachToolboxPanel);
            this.attachsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.attachsPanel.DockPadding.All = 3;
            this.attachsPanel.Location = new System.Drawing.Point(0, 504);
            this.attachsPanel.Name = "attachsPanel";
            this.attachsPanel.Size = new System.Drawing.Size(1048, 120);
            this.attachsPanel.TabIndex = 21;
            // 
            // attachToolboxPanel
            // 
            this.attachToolboxPanel.Controls.Add(this.deleteAttachButton);
            this.attachToolboxPanel.Controls.Add(this.addAttachButton);
            this.attachToolboxPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.attachToolboxPanel.Location = new System.Drawing.Point(3, 3);
            this.attachToolboxPanel.Name = "attachToolboxPanel";
            this.attachToolboxPanel.Size = new System.Drawing.Size(1042, 29);
            this.attachToolboxPanel.TabIndex = 2;
            // 
            // mailBodyPanel
            // 
            this.mailBodyPanel.Controls.Add(this.mailBodyTextBox);
            this.mailBodyPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mailBodyPanel.DockPadding.All = 3;
            this.mailBodyPanel.Location = new System.Drawing.Point(0, 287);
            this.mailBodyPanel.Name = "mailBodyPanel";
            this.mailBodyPanel.Size = new System.Drawing.Size(1048, 217);
            this.mailBodyPanel.TabIndex = 1;
            // 
            // doesntHaveSignsLabel
            // 
            this.doesntHaveSignsLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.doesntHaveSignsLabel.Location = new System.Drawing.Point(0, 264);
            this.doesntHaveSignsLabel.Name = "doesntHaveSignsLabel";
            this.doesntHaveSignsLabel.Size = new System.Drawing.Size(1048, 23);
            this.doesntHaveSignsLabel.TabIndex = 22;
            this.doesntHaveSignsLabel.Text = "Письмо не подписано";
            this.doesntHaveSignsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // signsSplitter
            // 
            this.signsSplitter.BackColor = System.Drawing.SystemColors.Control;
            this.signsSplitter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.signsSplitter.Dock = System.Windows.Forms.DockStyle.Top;
            this.signsSplitter.Location = new System.Drawing.Point(0, 287);
            this.signsSplitter.Name = "signsSplitter";
            this.signsSplitter.Size = new System.Drawing.Size(1048, 5);
            this.signsSplitter.TabIndex = 6;
            this.signsSplitter.TabStop = false;
            // 
            // attachsSplitter
            // 
            this.attachsSplitter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.attachsSplitter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.attachsSplitter.Location = new System.Drawing.Point(0, 499);
            this.attachsSplitter.Name = "attachsSplitter";
            this.attachsSplitter.Size = new System.Drawing.Size(1048, 5);
            this.attachsSplitter.TabIndex = 11;
            this.attachsSplitter.TabStop = false;
            // 
            // MessageEditor
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(1048, 646);
            this.Controls.Add(this.attachsSplitter);
            this.Controls.Add(this.signsSplitter);
            this.Controls.Add(this.mailBodyPanel);
            this.Controls.Add(this.doesntHaveSignsLabel);
            this.Controls.Add(this.signsPanel);
            this.Controls.Add(this.attachsPanel);
            this.Controls.Add(this.headersPanel);
            this.Controls.Add(this.toolbarPanel);
            this.Controls.Add(this.statusPanel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(440, 320);
            this.Name = "MessageEditor";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Отправить сообщение";
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel)).EndInit();
            this.signsPanel.ResumeLayout(false);
            this.toolbarPanel.ResumeLayout(false);
            this.headersPanel.ResumeLayout(false);
            this.subjectPanel.ResumeLayout(false);
            this.toAddressPanel.ResumeLayout(false);
            this.selectButtonPanel.ResumeLayout(false);
            this.fromAddressPanel.ResumeLayout(false);
            this.attachsPanel.ResumeLayout(false);
            this.attachToolboxPanel.ResumeLayout(false);
            this.mailBodyPanel.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// Builds the stamp text from the signatures that validated and carry a certificate. With
        /// several such signatures, each pass overwrites the text, so the stamp holds the last one.
        /// With none, an empty stamp is passed on. A missing subject field comes back as null from
        /// StringDictionary and is formatted as empty text.
        /// </summary>
        private void printAttachButton_Click(object sender, System.EventArgs e)
        {
            string Stamp = string.Empty;
            // The signatures are checked again here, independently of the rows shown in the sign
            // list.
            MailSignValidateDecision[] Decisions = MailCryptoProvider.CheckSigns(_message);
            foreach (MailSignValidateDecision Decision in Decisions)
            {
                if (!Decision.Validated || Decision.Certificate == null)
                    continue;

                StringDictionary subjectFields = CryptoProProvider.SplitX509Fields(Decision.Certificate.Subject);
                // If a field is absent, its place stays empty. For example, a subject with O and
                // CN but no T gives a signer line that ends in a comma followed by nothing.
                Stamp = string.Format("Подписано: {0}\r\nДата подписания: {1}\r\nКем подписано: {2}, {3}\r\nЭЦП {4}", subjectFields["O"],
                    Decision.SignDate, subjectFields["CN"], subjectFields["T"], Decision.Certificate.SerialNumber);
            }

            // Every attachment is walked here, including names starting with "$" that the
            // attachment list hides.
            if (_message != null)
            {
                for (int i = 0; i < _message.Attachments.Count; i++)
                {
                    Attachment AttachFile = (Attachment)_message.Attachments[i];
                    string ext = Path.GetExtension(AttachFile.Name);
                    // The extension is compared case-sensitively, so only lower-case ".rtf" and
                    // ".doc" files are stamped. Each stamped file is opened through its shell
                    // association.
                    if (ext.Equals(".rtf") || ext.Equals(".doc"))
                    {
                        string StampedPath = string.Empty;
                        // Each matching attachment is stamped separately with the same stamp text.
                        StampedPath = StampOnAttachment(Stamp, AttachFile.Content, AttachFile.Name);
                        // An empty path means StampOnAttachment has already shown its error, so
                        // nothing is opened.
                        if (!StampedPath.Equals(string.Empty))
                            System.Diagnostics.Process.Start(StampedPath);
                    }
                }
            }
        }

        /// <summary>
        /// Loads Region.dll from the application folder at run time and calls StampOnAttachment on
        /// Velvotra.RegionDLL.MailDoc, creating the instance through its first public constructor
        /// with no arguments. Returns the path of the stamped document, or an empty string after an
        /// error has been shown. The numbered messages tell apart a missing type, a missing method
        /// and a missing constructor.
        /// </summary>
        private string StampOnAttachment(string Stamp, byte[] Document, string DocumentName)
        {
            // The library is looked for only in the application folder.
            string regionDllPath = Application.StartupPath + "\\Region.dll";
            if (!File.Exists(regionDllPath))
            {
                MessageBox.Show("Не удалось загрузить файл работы с документами!");
                return string.Empty;
            }
            else
            {
                Assembly regionDllAssembly = null;
                try
                {
                    // Only FileNotFoundException is handled here; other load failures propagate to
                    // the caller.
                    regionDllAssembly = Assembly.LoadFile(regionDllPath);
                }
                catch (FileNotFoundException Exc)
                {
                    MessageBox.Show(Exc.Message);
                }

                if (regionDllAssembly != null)
                {
                    // GetType returns null when the assembly has no type with this full name,
                    // which leads to the first numbered error.
                    Type mailDocType = regionDllAssembly.GetType("Velvotra.RegionDLL.MailDoc");
                    if (mailDocType != null)
                    {
                        // The method is looked up by name among public methods. If more than one
                        // has this name, GetMethod throws AmbiguousMatchException, which is not
                        // caught here.
                        MethodInfo methodInfo = mailDocType.GetMethod("StampOnAttachment");
                        if (methodInfo != null)
                        {
                            // GetConstructors returns only public instance constructors.
                            ConstructorInfo[] constructorInfo = mailDocType.GetConstructors();
                            if (constructorInfo.Length <= 0)
                            {
                                MessageBox.Show("Не удалось сфоримровать документ! Ошибка 03");
                                return string.Empty;
                            }
                            // Invoke(null) passes no arguments, so the first public constructor
                            // must take none.
                            object MailDocType = constructorInfo[0].Invoke(null);
                            // The result is cast to string and becomes the path the caller opens.
                            return (string)methodInfo.Invoke(MailDocType, new object[] { Stamp, Document, DocumentName }); ;
                            
                        }
                        else
                        {
                            MessageBox.Show("Не удалось сфоримровать документ! Ошибка 02");
                        }
                    }
                    else
                    {
                        MessageBox.Show("Не удалось сфоримровать документ! Ошибка 01");
                    }
                }
                else
                {
                    MessageBox.Show("Не удалось загрузить файл работы с документами!");
                }
                // Every failing branch that has not already returned ends here with an empty path.
                return string.Empty;
            }
        }
	}
}
