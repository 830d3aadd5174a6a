/*
 * Shows a mail client screen with three parts: a folder tree, the message list of the chosen
 * folder, and the body and attachments of the chosen message. Choosing a tree node sets the
 * manager's SelectedFolder and rebuilds the message list. Rebuilding the list reloads the body and
 * attachment panes, and that reload also clears the unread flag. Every command hands the real work
 * to the MailManager given to the constructor and then rebuilds the view it changed: writing,
 * replying, editing, deleting, getting mail, folder create and delete, opening, saving and copying
 * attachments, and dragging messages onto folders. Tree nodes hold an IMailFolder in Tag and
 * message rows hold a ShortMessage in Tag, and the handlers cast to these types without checks.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

using Velvotra.MailCore;
using Velvotra.Controls;
using Velvotra.Common;


namespace Velvotra.ClientMail
{
	/// <summary>
	/// Summary description for MailRootPanel.
	/// </summary>
	public class MailViewerControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Every folder and message operation goes through this manager. Its SelectedFolder is kept
		/// equal to the tree selection by catalogsTreeView_AfterSelect, and EditMessage and
		/// ReplyMessage read it.
		/// </summary>
		private MailManager _manager = null;

		// Шрифты для чтения писем
		private Font _messageNewFont = null;
		/// <summary>
		/// The bold font marks unread rows and the regular font marks read ones. Both must exist
		/// before any message list is built.
		/// </summary>
		private Font _messageFont = null;

		/// <summary>
		/// Shared by the attachment list and every MessageEditor opened here. AddExtensionIcon
		/// returns an index into the image lists assigned to attachsListView in the constructor.
		/// </summary>
		private IconListManager _iconManager;

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.ColumnHeader columnFrom;
		private System.Windows.Forms.ColumnHeader columnSubject;
		private System.Windows.Forms.ColumnHeader columnReceived;
		/// <summary>
		/// Each row's Tag is the ShortMessage it shows. Deleting, replying, dragging and the
		/// attachment handlers all use the first or every selected row.
		/// </summary>
		private System.Windows.Forms.ListView listMessages;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.Panel panel5;
		private System.Windows.Forms.Panel panel6;
		private System.Windows.Forms.Splitter splitter2;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.Panel panel8;
		/// <summary>
		/// Each node's Tag is the IMailFolder it shows. LoadFoldersTree sets this, and the
		/// selection, delete and drop handlers cast it back.
		/// </summary>
		private System.Windows.Forms.TreeView catalogsTreeView;
		private System.Windows.Forms.TextBox bodyTextBox;
		private System.Windows.Forms.Button newMailButton;
		private System.Windows.Forms.ContextMenu folderTreeContextMenu;
		private System.Windows.Forms.MenuItem createFolderMenuItem;
		private System.Windows.Forms.MenuItem deleteFolderMenuItem;
		private System.Windows.Forms.ContextMenu messagesContextMenu;
		private System.Windows.Forms.MenuItem deleteMessagesMenuItem;
		private System.Windows.Forms.Button getMailButton;
		private System.Windows.Forms.Button replyButton;
		private System.Windows.Forms.Panel attachsPanel;
		/// <summary>
		/// Each item's Text is the attachment file name. That name is passed back to the manager to
		/// open, save or copy the attachment.
		/// </summary>
		private System.Windows.Forms.ListView attachsListView;
		private System.Windows.Forms.Splitter attachsSplitter;
		private System.Windows.Forms.Splitter bodySplitter;
		private System.Windows.Forms.ColumnHeader columnSize;
		private System.Windows.Forms.ColumnHeader columnTo;
		private System.Windows.Forms.ContextMenu attachContextMenu;
		private System.Windows.Forms.MenuItem saveAttachMenuItem;
		private System.Windows.Forms.MenuItem copyAttachsToCBMenuItem;
		private System.Windows.Forms.Button deleteMessage;

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="manager">Менеджер писем</param>
		public MailViewerControl(MailManager manager)
		{
			// Must run first, because the lines after it use attachsListView and the toolbar
			// buttons, which it creates.
			InitializeComponent();
			
			// Менеджер
			_manager = manager;
			
			// Создание шрифтов
			_messageNewFont = new Font(this.Font, FontStyle.Bold);
			_messageFont = new Font(this.Font, FontStyle.Regular);

			// Менеджер иконок
			_iconManager = new IconListManager();

			// Установка списков иконок для таблицы вложений
			attachsListView.SmallImageList = _iconManager.SmallImageList;
			// Attachment items added later in LoadSelectedMessageInfo use image indexes that point
			// into these lists.
			attachsListView.LargeImageList = _iconManager.LargeImageList;

			// Нет указанных адресов
			if(_manager.AddressBook.Addresses.Count == 0)
			{
				// With an empty address book, writing and replying are turned off. CreateMessage
				// makes the same check, so the Insert key is blocked as well.
				this.newMailButton.Enabled = false;
				this.replyButton.Enabled = false;
			}

			// Нет указанных ни одинх учетных записей
			if(_manager.AddressBook.Accounts.Count == 0)
			{
				// Without any account, the whole control is disabled and the folder tree is never
				// loaded.
				this.Enabled = false;
				return;
			}

			RefreshFoldersTree();
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// disposing is true only on an explicit Dispose call. components holds the tooltip
			// that InitializeComponent created.
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Обновление дерева папок
		/// </summary>
		private void RefreshFoldersTree()
		{
			// The selection is remembered by folder Id, because LoadFoldersTree throws away every
			// node and makes new ones. The search that restores it covers only the top-level
			// nodes.
			string selectedFolderId = null;
			// Если было что-то выделено, получаем идентификатор папки
			if(catalogsTreeView.SelectedNode != null)
				selectedFolderId = ((IMailFolder)catalogsTreeView.SelectedNode.Tag).Id;
			// Загрузка папок в дерево
			LoadFoldersTree(null, _manager.RootFolder);


			// Если было что-то активировано, то отмечаем предыдущую активную папку
			if(selectedFolderId != null)
			{
				IMailFolder folder;
				foreach(TreeNode node in catalogsTreeView.Nodes)
				{
					folder = (IMailFolder)node.Tag;
					if(folder.Id == selectedFolderId)
					{
						catalogsTreeView.SelectedNode = node;
						break;
					}
				}
			}

			catalogsTreeView.Refresh();
		}

		/// <summary>
		/// Загрузка дочерних папок выбранного узла (или папки)
		/// </summary>
		/// <param name="parentNode">Родительский узел</param>
		/// <param name="folder">Родительская папка</param>
		private void LoadFoldersTree(TreeNode parentNode, IMailFolder folder)
		{
			// Builds the tree recursively. It clears the given node's children (or the whole tree
			// when parentNode is null), then adds one node for each child folder and recurses into
			// it. For example, root → Inbox → Work gives a top-level Inbox node with a Work node
			// under it.
			IMailFolder[] childrenFolders = folder.Children;

			if(parentNode != null)
				parentNode.Nodes.Clear();
			else
				catalogsTreeView.Nodes.Clear();

			TreeNode node;
			foreach(IMailFolder child in childrenFolders)
			{
				node = new TreeNode(child.Name);
				node.Tag = child;
				
				// Both branches recurse in the same way and differ only in which node collection
				// gets the new node.
				if(parentNode == null)
				{
					catalogsTreeView.Nodes.Add(node);
					LoadFoldersTree(node, child);
				}
				else
				{
					parentNode.Nodes.Add(node);
					LoadFoldersTree(node, child);
				}
			}
		}

		/// <summary>
		/// Создание папки
		/// </summary>
		private void CreateFolder()
		{
			// The new folder becomes a child of the selected folder. If the dialog is cancelled,
			// the method returns before AddChild. After creation, only the selected node's subtree
			// is rebuilt.
			if(catalogsTreeView.SelectedNode != null)
			{
				string folderName = null;
				string folderId = null;

				TreeNode node = catalogsTreeView.SelectedNode;
				IMailFolder folder = (IMailFolder)catalogsTreeView.SelectedNode.Tag;
				
				// Показать окно для ввода имени новой папки
				using(NewFolderDialogForm dlg = new NewFolderDialogForm())
				{
					dlg.ShowDialog(this);
					if(dlg.DialogResult == DialogResult.OK)
					{
						// A new GUID string is used as the folder Id, so the Id never depends on
						// the name the user typed.
						folderId = Guid.NewGuid().ToString();
						folderName = dlg.FolderName;
					}
					else
						return;
				}

				// Создать папку
				folder.AddChild(folderId, folderName);
				LoadFoldersTree(node, folder);
			}
		}

		/// <summary>
		/// Удаление выделенной папки
		/// </summary>
		private void DeleteFolder()
		{
			// The method moves up to the parent node and parent folder before asking for
			// confirmation, because the deletion is asked of the parent by Id. A false result
			// means the folder was refused. For a top-level node the parent node is null, so
			// LoadFoldersTree rebuilds the whole tree from the parent folder.
			if(catalogsTreeView.SelectedNode != null)
			{
				TreeNode node = catalogsTreeView.SelectedNode;
				IMailFolder folder = (IMailFolder)node.Tag;
				string folderId = folder.Id;
				string folderName = folder.Name;

				node = node.Parent;
				folder = folder.Parent;

				if(MessageBox.Show(this, String.Format("Подтвердить удаление папки '{0}'?", folderName),
					"Удаление папки", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					if(!folder.DeleteFolder(folderId))
					{
						MessageBox.Show(this, String.Format("Невозможно удалить папку '{0}', т.к. это служебная папка.", folderName),
							"Удаление папки", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
					else
					{
						LoadFoldersTree(node, folder);
					}
				}
			}
		}

		/// <summary>
		/// Перезагрузка списка сообщений
		/// </summary>
		/// <param name="folder">Папка</param>
		private void ReloadMessagesList(IMailFolder folder)
		{
			// A value of -1 means nothing was selected. Otherwise this holds the Id of the first
			// selected message, so the same message can be selected again after the rows are
			// rebuilt.
			int selItemId = -1;
			ListViewItem selItem = null;

			if(listMessages.SelectedItems.Count > 0)
				selItemId = ((ShortMessage)listMessages.SelectedItems[0].Tag).Id;

			listMessages.SuspendLayout();
			listMessages.Items.Clear();

			ListViewItem item = null;

			foreach(ShortMessage shortMessage in folder)
			{
				// The order of the cells must match the column order set up in
				// InitializeComponent: From, Subject, Date, Size, To. The size is turned into
				// readable text by Utils.ToHumanReadableSize.
				item = new ListViewItem(new string[] { shortMessage.From, shortMessage.Subject,
                    shortMessage.Date.ToString(), Velvotra.Common.Utils.ToHumanReadableSize(shortMessage.Length), shortMessage.To } );
				item.Font = shortMessage.IsNotRead ? _messageNewFont : _messageFont;
				item.Tag = shortMessage;
				listMessages.Items.Add(item);

				if(shortMessage.Id == selItemId)
					selItem = item;
			}	

			// If the earlier message is found again, selecting it raises SelectedIndexChanged. The
			// final LoadSelectedMessageInfo call also covers the case where nothing is selected,
			// and then it clears the body and attachment panes.
			listMessages.ResumeLayout(true);

			// Активируем ранее активный элемент
			if(selItem != null)
				selItem.Selected = true;

			// Обновляем информацию о выделенном письме
			LoadSelectedMessageInfo();
		}

		/// <summary>
		/// Создание сообщения
		/// </summary>
		private void CreateMessage()
		{
			// Passing null as the message opens the editor on an empty new letter.
			if(_manager.AddressBook.Addresses.Count == 0)
				return;

			using(MessageEditor editor = new MessageEditor(null, _manager, _iconManager, "Новое письмо"))
			{
				editor.ShowDialog(this);
			}
		}

		private void EditMessage()
		{
			// Only the first selected row is opened. The full message comes from SelectedFolder,
			// and a null result ends the method with a warning.
			if(listMessages.SelectedItems.Count > 0)
			{
                ShortMessage shortMessage = (ShortMessage)listMessages.SelectedItems[0].Tag;
                Velvotra.MailCore.MailMessage message = _manager.SelectedFolder.GetFullMessage(shortMessage);
				if(message == null)
				{
					MessageBox.Show(this, "Извините, исходное письмо не найдено.",
						"Открытие вложения", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}

				using(MessageEditor editor = new MessageEditor(message, _manager, _iconManager,
					_manager.SelectedFolder.Name))
					{
						// The editor is read-only unless the current folder is the Drafts system
						// folder, so only drafts can be changed here.
						editor.ReadOnly = (_manager.SelectedFolder.Id !=
							MailSystemFolders.Drafts);

						editor.ShowDialog(this);
					}
			}
		}

		/// <summary>
		/// Удаление писем
		/// </summary>
		private void DeleteMessages()
		{
			// Each selected message is sent to trash through RootFolder, not through the selected
			// folder. The list is then rebuilt to remove the moved rows.
			if(_manager.SelectedFolder != null && listMessages.SelectedItems.Count > 0)
			{
				ShortMessage shortMessage;
				foreach(ListViewItem item in listMessages.SelectedItems)
				{
					shortMessage = (ShortMessage)item.Tag;
					_manager.RootFolder.MessageToTrash(shortMessage);
				}

				if(_manager.SelectedFolder != null)
					ReloadMessagesList(_manager.SelectedFolder);
			}
		}

		/// <summary>
		/// Создание ответного сообщения
		/// </summary>
		private void ReplyMessage()
		{
			// The full original is loaded from the selected folder, and CreateReply builds the
			// message that the editor opens.
			if(_manager.HasSelectedFolder && listMessages.SelectedItems.Count > 0)
			{
                ShortMessage shortMessage = (ShortMessage)listMessages.SelectedItems[0].Tag;
                Velvotra.MailCore.MailMessage message = _manager.SelectedFolder.GetFullMessage(shortMessage);
                if (message == null)
                {
                    MessageBox.Show(this, "Извините, исходное письмо не найдено.",
                        "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

				// Создание копии исходного письма (но без вложений)
                message = _manager.CreateReply(message);

				using(MessageEditor editor = new MessageEditor(message, _manager, _iconManager,
					"Новое письмо"))
				{
					editor.ShowDialog(this);
				}
			}
		}

		/// <summary>
		/// Обновление информации о выделенном сообщении
		/// </summary>
		private void LoadSelectedMessageInfo()
		{
			// Only the first selected row is shown. The body and the attachment names come from
			// the ShortMessage without loading the full message.
			if(listMessages.SelectedItems.Count > 0)
			{
				ListViewItem selectedListItem = listMessages.SelectedItems[0];
                ShortMessage shortMessage = (ShortMessage)selectedListItem.Tag;

				// Загрузка тела сообщения
				bodyTextBox.Text = shortMessage.Body;

				attachsListView.Items.Clear();
				
				// Загрузка вложений
				ListViewItem item;
				foreach(string fileName in shortMessage.Attachments)
				{
					item = new ListViewItem();
					item.Text = fileName;
					// Path.GetExtension gives an empty string for a name without an extension. The
					// returned value is the icon index in the shared image lists.
					item.ImageIndex = _iconManager.AddExtensionIcon(
						Path.GetExtension(fileName));
					attachsListView.Items.Add(item);
				}

				// Устанавливаем флаг прочтения письма
				if(shortMessage.IsNotRead)
				{
					// A message counts as read once it is shown. The flag is cleared through
					// RootFolder and the row switches to the regular font right away, so the list
					// does not have to be rebuilt.
					_manager.RootFolder.SetNotReadFlag(shortMessage, false);
					selectedListItem.Font = _messageFont;
				}
			}
			else
			{
				// With no row selected, both panes are emptied.
				bodyTextBox.Text = string.Empty;
				attachsListView.Items.Clear();
			}
		}

		/// <summary>
		/// Открытие вложения из выбранного сообщения
		/// </summary>
		/// <param name="shortMessage">Выбранное сообщение</param>
		/// <param name="attachName">Имя вложения</param>
        private void OpenAttach(ShortMessage shortMessage, string attachName)
        {
            // The full message is loaded through RootFolder. IO, access and Win32 errors from
            // opening the attachment are shown to the user; any other exception propagates.
            Velvotra.MailCore.MailMessage message = _manager.RootFolder.GetFullMessage(shortMessage);
            if (message == null)
            {
                MessageBox.Show(this, "Извините, исходное письмо не найдено.", "Открытие вложения",
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            try
            {
                _manager.OpenAttach(message, attachName);
            }
            catch (IOException exc)
            {
                System.Windows.Forms.MessageBox.Show(this,
                    String.Format("Ошибка обращения к папке временных файлов: {0}",
                    exc.Message), "Открытие вложения", System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error);
            }
            catch (UnauthorizedAccessException exc)
            {
                System.Windows.Forms.MessageBox.Show(this,
                    String.Format("Ошибка доступа к папке временных файлов: {0}",
                    exc.Message), "Открытие вложения", System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error);
            }
            catch (System.ComponentModel.Win32Exception exc)
            {
                System.Windows.Forms.MessageBox.Show(this,
                    String.Format("Ошибка открытия вложения: {0}",
                    exc.Message), "Открытие вложения", System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Before anything is written, one save path is asked for each attachment, in order, with a
        /// single reused dialog. Cancelling any one dialog ends the method and nothing is saved.
        /// savePaths[i] is paired with attachNames[i].
        /// </summary>
        private void SaveAttachs(ShortMessage shortMessage, string[] attachNames)
        {
            Velvotra.MailCore.MailMessage message = _manager.RootFolder.GetFullMessage(shortMessage);
            if (message == null)
            {
                MessageBox.Show(this, "Извините, исходное письмо не найдено.", "Сохранение вложения",
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            string[] savePaths = new string[attachNames.Length];
            // Окно выбора файла сохранения
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                dlg.AddExtension = true;
                dlg.CheckPathExists = true;
                dlg.Filter = "All Files (*.*)|*.*";
                for (int i = 0; i < attachNames.Length; i++)
                {
                    dlg.FileName = attachNames[i];
                    dlg.DefaultExt = Path.GetExtension(attachNames[i]);
                    dlg.Title = string.Format("Сохранить вложение {0} как...", attachNames[i]);
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        savePaths[i] = dlg.FileName;
                    }
                    else
                        return;
                }
            }

            try
            {
                // All attachments are saved in one call. The same three exception types are caught
                // as in OpenAttach.
                _manager.SaveAttachs(message, attachNames, savePaths);
            }
            catch (IOException exc)
            {
                System.Windows.Forms.MessageBox.Show(this,
                    String.Format("Ошибка обращения к файлу: {0}",
                    exc.Message), "Сохранение вложения", System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error);
            }
            catch (UnauthorizedAccessException exc)
            {
                System.Windows.Forms.MessageBox.Show(this,
                    String.Format("Ошибка доступа к папке временных файлов: {0}",
                    exc.Message), "Сохранение вложения", System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error);
            }
            catch (System.ComponentModel.Win32Exception exc)
            {
                System.Windows.Forms.MessageBox.Show(this,
                    String.Format("Ошибка открытия вложения: {0}",
                    exc.Message), "Сохранение вложения", System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

		#region Events

		/// <summary>
		/// Изменение выделенной папки в дереве папок
		/// </summary>
		private void catalogsTreeView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// This is the only place that sets SelectedFolder from the tree. The commands that
			// read SelectedFolder depend on it.
			if(e.Node != null)
			{
				_manager.SelectedFolder = (IMailFolder)e.Node.Tag;
				ReloadMessagesList(_manager.SelectedFolder);
			}
			else
			{
				_manager.SelectedFolder = null;
				// ListView.Clear removes the column headers as well as the rows, unlike the
				// Items.Clear call in ReloadMessagesList.
				listMessages.Clear();
			}
		}

		/// <summary>
		/// Обработка изменения выбранного элемента в списке сообщений
		/// </summary>
		private void listMessages_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			LoadSelectedMessageInfo();
		}

		/// <summary>
		/// Создание нового письма
		/// </summary>
		private void newMailButton_Click(object sender, System.EventArgs e)
		{
			CreateMessage();	
		}

		private void getMailButton_Click(object sender, System.EventArgs e)
		{
			// After mail is fetched, the list is rebuilt only if a folder is selected. New
			// messages in other folders show up when that folder is chosen.
			_manager.GetMessagesFromServer();
			
			if(_manager.HasSelectedFolder)
				ReloadMessagesList(_manager.SelectedFolder);
		}

		private void deleteMessage_Click(object sender, System.EventArgs e)
		{
			DeleteMessages();
		}
		
		private void listMessages_DoubleClick(object sender, System.EventArgs e)
		{
			EditMessage();
		}

		/// <summary>
		/// Comparing KeyData means Delete, Insert and Return act only with no modifier key held.
		/// Ctrl+A or the keypad Multiply key selects every row, with layout suspended while the
		/// rows change.
		/// </summary>
		private void listMessages_KeyDown(object sender, KeyEventArgs e)
		{
			// Удаление
			if(e.KeyData == Keys.Delete)
			{
				DeleteMessages();
			}
			else if(e.KeyData == Keys.Insert)
			{
				CreateMessage();
			}
			else if(e.KeyData == Keys.Return)
			{
				EditMessage();
			}
			else if((e.Modifiers == Keys.Control && e.KeyCode ==
				Keys.A) || (e.KeyCode == Keys.Multiply))
			{
				listMessages.SuspendLayout();
				foreach(ListViewItem item in listMessages.Items)
					item.Selected = true;
				listMessages.ResumeLayout(true);
			}
		}

		private void createFolderMenuItem_Click(object sender, System.EventArgs e)
		{
			CreateFolder();
		}

		private void deleteFolderMenuItem_Click(object sender, System.EventArgs e)
		{
			DeleteFolder();
		}

		private void catalogsTreeView_KeyDown(object sender, KeyEventArgs e)
		{
			// Delete on the tree removes the selected folder after the confirmation in
			// DeleteFolder.
			if(e.KeyData == Keys.Delete)
			{
				DeleteFolder();
			}
		}

		private void replyButton_Click(object sender, System.EventArgs e)
		{
			ReplyMessage();
		}

		
		private void saveAttachMenuItem_Click(object sender, System.EventArgs e)
		{
            // The attachments belong to the first selected message. A folder must be selected, or
            // nothing happens. The names are taken from the selected attachment items.
            ShortMessage shortMessage = null;

			if(attachsListView.SelectedItems.Count == 0)
				return;

			// Панель вложений для входящих писем
			if(_manager.HasSelectedFolder && listMessages.SelectedItems.Count > 0)
			{
                shortMessage = (ShortMessage)listMessages.SelectedItems[0].Tag;
			}
			else
				return;

			if(attachsListView.SelectedItems.Count > 0)
			{
				string[] attachNames = new string[attachsListView.SelectedItems.Count];
				int i = 0;
				foreach(ListViewItem item in attachsListView.SelectedItems)
				{
					attachNames[i++] = item.Text;
				}
                SaveAttachs(shortMessage, attachNames);
			}
		}

		private void copyAttachsToCBMenuItem_Click(object sender, System.EventArgs e)
		{
            // A missing full message ends the method silently. Any exception from the clipboard
            // copy is shown along with its full text.
            ShortMessage shortMessage = null;

			if(attachsListView.SelectedItems.Count == 0)
				return;

			// Панель вложений для входящих писем
			if(_manager.HasSelectedFolder && listMessages.SelectedItems.Count > 0)
			{
                shortMessage = (ShortMessage)listMessages.SelectedItems[0].Tag;
			}
			else
				return;

            Velvotra.MailCore.MailMessage message = _manager.RootFolder.GetFullMessage(shortMessage);
            if (message == null)
            {
                return;
            }

			if(attachsListView.SelectedItems.Count > 0)
			{
				string[] attachNames = new string[attachsListView.SelectedItems.Count];
				int i = 0;
				foreach(ListViewItem item in attachsListView.SelectedItems)
				{
					attachNames[i++] = item.Text;
				}

                try
                {
                    _manager.CopyAttachsToClipboard(message, attachNames);
                }
                catch (Exception exc)
                {
                    ErrorMessageBox.Show(this, "При копирование вложения в буфер обмена возникла ошибка. Проверьте наличие свободного места на системном диске.",
                        "Ошибка работы с вложениями", exc.ToString());
                }
			}
		}

		private void attachsListView_DoubleClick(object sender, System.EventArgs e)
		{
            // A double-click opens only the first selected attachment.
            ShortMessage shortMessage = null;

			if(attachsListView.SelectedItems.Count == 0)
				return;

			// Панель вложений для входящих писем
			if(_manager.HasSelectedFolder && listMessages.SelectedItems.Count > 0)
			{
                shortMessage = (ShortMessage)listMessages.SelectedItems[0].Tag;
			}
			else
				return;

			if(attachsListView.SelectedItems.Count > 0)
			{
                OpenAttach(shortMessage, attachsListView.SelectedItems[0].Text);
			}
		}

		private void listMessages_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
		{
			// All selected ShortMessages are packed into one array as the drag data.
			// catalogsTreeView_DragOver accepts only this type.
			if(e.Item != null && e.Item is ListViewItem &&
				listMessages.SelectedItems.Count > 0)
			{
				int count = listMessages.SelectedItems.Count;

				ShortMessage[] shortMessages = new ShortMessage[count];

				int i = 0;
				foreach(ListViewItem item in listMessages.SelectedItems)
				{
					shortMessages[i++] = (ShortMessage)item.Tag;
				}

				this.DoDragDrop(shortMessages, DragDropEffects.Move);
			}
		}
		/// <summary>
		/// Holds the tree node now highlighted as the drop target. It is reset to the tree's
		/// background when the target changes, when the cursor leaves every node, or when the drop
		/// ends.
		/// </summary>
		private TreeNode lastNode = null;

		private void catalogsTreeView_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Any data other than a ShortMessage array is refused. DragEventArgs gives screen
			// coordinates, so they are turned into tree client coordinates before the node hit
			// test.
			if( ! e.Data.GetDataPresent(typeof(ShortMessage[])))
			{
				e.Effect = DragDropEffects.None;
			}
			else
			{
				TreeNode targetNode = catalogsTreeView.GetNodeAt(
					catalogsTreeView.PointToClient(new Point(e.X, e.Y)));
				if(targetNode != null && targetNode.Tag != null)
				{
					e.Effect = DragDropEffects.Move;
					// Если выбранный узел не тот, что был выбран до этого, то
					// снимем фильтр с предыдущего узла и поставим на новый
					if(lastNode != targetNode)
					{
						if(lastNode != null)
							lastNode.BackColor = this.catalogsTreeView.BackColor;
						// The target node is highlighted by giving it the control's own background
						// color instead of the tree's.
						targetNode.BackColor = this.BackColor;
						lastNode = targetNode;
					}
				}
				else
				{
					e.Effect = DragDropEffects.None;

					if(lastNode != null)
					{
						lastNode.BackColor = this.catalogsTreeView.BackColor;
						lastNode = null;
					}
				}
			}
		}

		private void catalogsTreeView_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Each dragged message is moved through RootFolder to the folder under the cursor. A
			// drop on an empty area moves nothing, but the highlight is still cleared and the list
			// is still rebuilt.
			TreeNode targetNode = catalogsTreeView.GetNodeAt(
				catalogsTreeView.PointToClient(new Point(e.X, e.Y)));
			if(targetNode != null)
			{
				ShortMessage[] shortMessages = (ShortMessage[])e.Data.GetData(typeof(ShortMessage[]));
				IMailFolder dstFolder = (IMailFolder)targetNode.Tag;

				foreach(ShortMessage shortMessage in shortMessages)
				{
					_manager.RootFolder.MoveMessage(shortMessage, dstFolder);
				}
			}

			if(lastNode != null)
			{
				lastNode.BackColor = this.catalogsTreeView.BackColor;
				lastNode = null;
			}

			// Обновляем сообщения
			if(_manager.HasSelectedFolder)
				ReloadMessagesList(_manager.SelectedFolder);
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MailViewerControl));
			this.deleteMessage = new System.Windows.Forms.Button();
			this.getMailButton = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.replyButton = new System.Windows.Forms.Button();
			this.newMailButton = new System.Windows.Forms.Button();
			this.panel2 = new System.Windows.Forms.Panel();
			this.splitter2 = new System.Windows.Forms.Splitter();
			this.panel4 = new System.Windows.Forms.Panel();
			this.panel6 = new System.Windows.Forms.Panel();
			this.attachsSplitter = new System.Windows.Forms.Splitter();
			this.panel8 = new System.Windows.Forms.Panel();
			this.bodyTextBox = new System.Windows.Forms.TextBox();
			this.attachsPanel = new System.Windows.Forms.Panel();
			this.attachsListView = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.attachContextMenu = new System.Windows.Forms.ContextMenu();
			this.saveAttachMenuItem = new System.Windows.Forms.MenuItem();
			this.bodySplitter = new System.Windows.Forms.Splitter();
			this.panel5 = new System.Windows.Forms.Panel();
			this.listMessages = new System.Windows.Forms.ListView();
			this.columnFrom = new System.Windows.Forms.ColumnHeader();
			this.columnSubject = new System.Windows.Forms.ColumnHeader();
			this.columnReceived = new System.Windows.Forms.ColumnHeader();
			this.columnSize = new System.Windows.Forms.ColumnHeader();
			this.columnTo = new System.Windows.Forms.ColumnHeader();
			this.messagesContextMenu = new System.Windows.Forms.ContextMenu();
			this.deleteMessagesMenuItem = new System.Windows.Forms.MenuItem();
			this.panel3 = new System.Windows.Forms.Panel();
			this.catalogsTreeView = new System.Windows.Forms.TreeView();
			this.folderTreeContextMenu = new System.Windows.Forms.ContextMenu();
			this.createFolderMenuItem = new System.Windows.Forms.MenuItem();
			this.deleteFolderMenuItem = new System.Windows.Forms.MenuItem();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.copyAttachsToCBMenuItem = new System.Windows.Forms.MenuItem();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel4.SuspendLayout();
			this.panel6.SuspendLayout();
			this.panel8.SuspendLayout();
			this.attachsPanel.SuspendLayout();
			this.panel5.SuspendLayout();
			this.panel3.SuspendLayout();
			this.SuspendLayout();
			// 
			// deleteMessage
			// 
			this.deleteMessage.Dock = System.Windows.Forms.DockStyle.Left;
			this.deleteMessage.Image = ((System.Drawing.Image)(resources.GetObject("deleteMessage.Image")));
			this.deleteMessage.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.deleteMessage.Location = new System.Drawing.Point(232, 0);
			this.deleteMessage.Name = "deleteMessage";
			this.deleteMessage.Size = new System.Drawing.Size(75, 28);
			this.deleteMessage.TabIndex = 5;
			this.deleteMessage.Text = "Удалить";
			this.deleteMessage.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.toolTip.SetToolTip(this.deleteMessage, "Перемещение письма в папку \"Удаленные\"");
			this.deleteMessage.Click += new System.EventHandler(this.deleteMessage_Click);
			// 
			// getMailButton
			// 
			this.getMailButton.Dock = System.Windows.Forms.DockStyle.Left;
			this.getMailButton.Image = ((System.Drawing.Image)(resources.GetObject("getMailButton.Image")));
			this.getMailButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.getMailButton.Location = new System.Drawing.Point(75, 0);
			this.getMailButton.Name = "getMailButton";
			this.getMailButton.Size = new System.Drawing.Size(77, 28);
			this.getMailButton.TabIndex = 8;
			this.getMailButton.Text = "Принять";
			this.getMailButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.toolTip.SetToolTip(this.getMailButton, "Получить письма с сервера");
			this.getMailButton.Click += new System.EventHandler(this.getMailButton_Click);
			// 
			// panel1
			// 
			this.panel1.AllowDrop = true;
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel1.Controls.Add(this.deleteMessage);
			this.panel1.Controls.Add(this.replyButton);
			this.panel1.Controls.Add(this.getMailButton);
			this.panel1.Controls.Add(this.newMailButton);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(624, 32);
			this.panel1.TabIndex = 17;
			// 
			// replyButton
			// 
			this.replyButton.Dock = System.Windows.Forms.DockStyle.Left;
			this.replyButton.Image = ((System.Drawing.Image)(resources.GetObject("replyButton.Image")));
			this.replyButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.replyButton.Location = new System.Drawing.Point(152, 0);
			this.replyButton.Name = "replyButton";
			this.replyButton.Size = new System.Drawing.Size(80, 28);
			this.replyButton.TabIndex = 18;
			this.replyButton.Text = "Ответить";
			this.replyButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.toolTip.SetToolTip(this.replyButton, "Создать ответ на письмо");
			this.replyButton.Click += new System.EventHandler(this.replyButton_Click);
			// 
			// newMailButton
			// 
			this.newMailButton.Dock = System.Windows.Forms.DockStyle.Left;
			this.newMailButton.Image = ((System.Drawing.Image)(resources.GetObject("newMailButton.Image")));
			this.newMailButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.newMailButton.Location = new System.Drawing.Point(0, 0);
			this.newMailButton.Name = "newMailButton";
			this.newMailButton.Size = new System.Drawing.Size(75, 28);
			this.newMailButton.TabIndex = 0;
			this.newMailButton.Text = "Создать";
			this.newMailButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.toolTip.SetToolTip(this.newMailButton, "Создание нового сообщения");
			this.newMailButton.Click += new System.EventHandler(this.newMailButton_Click);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.splitter2);
			this.panel2.Controls.Add(this.panel4);
			this.panel2.Controls.Add(this.panel3);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(0, 32);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(624, 344);
			this.panel2.TabIndex = 18;
			// 
			// splitter2
			// 
			this.splitter2.Location = new System.Drawing.Point(128, 0);
			this.splitter2.Name = "splitter2";
			this.splitter2.Size = new System.Drawing.Size(3, 344);
			this.splitter2.TabIndex = 24;
			this.splitter2.TabStop = false;
			// 
			// panel4
			// 
			this.panel4.Controls.Add(this.panel6);
			this.panel4.Controls.Add(this.bodySplitter);
			this.panel4.Controls.Add(this.panel5);
			this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel4.Location = new System.Drawing.Point(128, 0);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(496, 344);
			this.panel4.TabIndex = 23;
			// 
			// panel6
			// 
			this.panel6.Controls.Add(this.attachsSplitter);
			this.panel6.Controls.Add(this.panel8);
			this.panel6.Controls.Add(this.attachsPanel);
			this.panel6.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel6.Location = new System.Drawing.Point(0, 115);
			this.panel6.Name = "panel6";
			this.panel6.Size = new System.Drawing.Size(496, 229);
			this.panel6.TabIndex = 2;
			// 
			// attachsSplitter
			// 
			this.attachsSplitter.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.attachsSplitter.Location = new System.Drawing.Point(0, 106);
			this.attachsSplitter.Name = "attachsSplitter";
			this.attachsSplitter.Size = new System.Drawing.Size(496, 3);
			this.attachsSplitter.TabIndex = 8;
			this.attachsSplitter.TabStop = false;
			// 
			// panel8
			// 
			this.panel8.Controls.Add(this.bodyTextBox);
			this.panel8.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel8.Location = new System.Drawing.Point(0, 0);
			this.panel8.Name = "panel8";
			this.panel8.Size = new System.Drawing.Size(496, 109);
			this.panel8.TabIndex = 7;
			// 
			// bodyTextBox
			// 
			this.bodyTextBox.AllowDrop = true;
			this.bodyTextBox.BackColor = System.Drawing.SystemColors.Window;
			this.bodyTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.bodyTextBox.Location = new System.Drawing.Point(0, 0);
			this.bodyTextBox.MaxLength = 8000;
			this.bodyTextBox.Multiline = true;
			this.bodyTextBox.Name = "bodyTextBox";
			this.bodyTextBox.ReadOnly = true;
			this.bodyTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.bodyTextBox.Size = new System.Drawing.Size(496, 109);
			this.bodyTextBox.TabIndex = 4;
			this.bodyTextBox.TabStop = false;
			this.bodyTextBox.Text = "";
			this.toolTip.SetToolTip(this.bodyTextBox, "Текст сообщения");
			// 
			// attachsPanel
			// 
			this.attachsPanel.Controls.Add(this.attachsListView);
			this.attachsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.attachsPanel.Location = new System.Drawing.Point(0, 109);
			this.attachsPanel.Name = "attachsPanel";
			this.attachsPanel.Size = new System.Drawing.Size(496, 120);
			this.attachsPanel.TabIndex = 6;
			// 
			// attachsListView
			// 
			this.attachsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							   this.columnHeader1});
			this.attachsListView.ContextMenu = this.attachContextMenu;
			this.attachsListView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.attachsListView.Location = new System.Drawing.Point(0, 0);
			this.attachsListView.Name = "attachsListView";
			this.attachsListView.Size = new System.Drawing.Size(496, 120);
			this.attachsListView.TabIndex = 5;
			this.toolTip.SetToolTip(this.attachsListView, "Текст сообщения");
			this.attachsListView.DoubleClick += new System.EventHandler(this.attachsListView_DoubleClick);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Прикрепленные файлы";
			this.columnHeader1.Width = 465;
			// 
			// attachContextMenu
			// 
			this.attachContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							   this.saveAttachMenuItem,
																							   this.copyAttachsToCBMenuItem});
			// 
			// saveAttachMenuItem
			// 
			this.saveAttachMenuItem.Index = 0;
			this.saveAttachMenuItem.Text = "Сохранить как...";
			this.saveAttachMenuItem.Click += new System.EventHandler(this.saveAttachMenuItem_Click);
			// 
			// bodySplitter
			// 
			this.bodySplitter.Dock = System.Windows.Forms.DockStyle.Top;
			this.bodySplitter.Location = new System.Drawing.Point(0, 112);
			this.bodySplitter.Name = "bodySplitter";
			this.bodySplitter.Size = new System.Drawing.Size(496, 3);
			this.bodySplitter.TabIndex = 1;
			this.bodySplitter.TabStop = false;
			// 
			// panel5
			// 
			this.panel5.Controls.Add(this.listMessages);
			this.panel5.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel5.Location = new System.Drawing.Point(0, 0);
			this.panel5.Name = "panel5";
			this.panel5.Size = new System.Drawing.Size(496, 112);
			this.panel5.TabIndex = 0;
			// 
			// listMessages
			// 
			this.listMessages.AllowDrop = true;
			this.listMessages.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							this.columnFrom,
																							this.columnSubject,
																							this.columnReceived,
																							this.columnSize,
																							this.columnTo});
			this.listMessages.ContextMenu = this.messagesContextMenu;
			this.listMessages.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listMessages.ForeColor = System.Drawing.SystemColors.WindowText;
			this.listMessages.FullRowSelect = true;
			this.listMessages.HideSelection = false;
			this.listMessages.Location = new System.Drawing.Point(0, 0);
			this.listMessages.Name = "listMessages";
			this.listMessages.Size = new System.Drawing.Size(496, 112);
			this.listMessages.TabIndex = 3;
			this.listMessages.Text = "listView1";
			this.toolTip.SetToolTip(this.listMessages, "Список писем");
			this.listMessages.View = System.Windows.Forms.View.Details;
			this.listMessages.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listMessages_KeyDown);
			this.listMessages.SelectedIndexChanged += new System.EventHandler(this.listMessages_SelectedIndexChanged);
			this.listMessages.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.listMessages_ItemDrag);
			this.listMessages.DoubleClick += new System.EventHandler(this.listMessages_DoubleClick);
			// 
			// columnFrom
			// 
			this.columnFrom.Text = "От";
			this.columnFrom.Width = 180;
			// 
			// columnSubject
			// 
			this.columnSubject.Text = "Тема";
			this.columnSubject.Width = 180;
			// 
			// columnReceived
			// 
			this.columnReceived.Text = "Дата";
			this.columnReceived.Width = 120;
			// 
			// columnSize
			// 
			this.columnSize.Text = "Размер";
			this.columnSize.Width = 90;
			// 
			// columnTo
			// 
			this.columnTo.Text = "Кому";
			this.columnTo.Width = 180;
			// 
			// messagesContextMenu
			// 
			this.messagesContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								 this.deleteMessagesMenuItem});
			// 
			// deleteMessagesMenuItem
			// 
			this.deleteMessagesMenuItem.Index = 0;
			this.deleteMessagesMenuItem.Text = "Удалить";
			this.deleteMessagesMenuItem.Click += new System.EventHandler(this.deleteMessage_Click);
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.catalogsTreeView);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel3.Location = new System.Drawing.Point(0, 0);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(128, 344);
			this.panel3.TabIndex = 22;
			// 
			// catalogsTreeView
			// 
			this.catalogsTreeView.AllowDrop = true;
			this.catalogsTreeView.ContextMenu = this.folderTreeContextMenu;
			this.catalogsTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.catalogsTreeView.HideSelection = false;
			this.catalogsTreeView.ImageIndex = -1;
			this.catalogsTreeView.Location = new System.Drawing.Point(0, 0);
			this.catalogsTreeView.Name = "catalogsTreeView";
			this.catalogsTreeView.Scrollable = false;
			this.catalogsTreeView.SelectedImageIndex = -1;
			this.catalogsTreeView.Size = new System.Drawing.Size(128, 344);
			this.catalogsTreeView.TabIndex = 21;
			this.toolTip.SetToolTip(this.catalogsTreeView, "Папки почтового ящика");
			this.catalogsTreeView.DragOver += new System.Windows.Forms.DragEventHandler(this.catalogsTreeView_DragOver);
			this.catalogsTreeView.DragDrop += new System.Windows.Forms.DragEventHandler(this.catalogsTreeView_DragDrop);
			this.catalogsTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.catalogsTreeView_AfterSelect);
			// 
			// folderTreeContextMenu
			// 
			this.folderTreeContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								   this.createFolderMenuItem,
																								   this.deleteFolderMenuItem});
			// 
			// createFolderMenuItem
			// 
			this.createFolderMenuItem.Index = 0;
			this.createFolderMenuItem.Text = "Создать новую папку";
			this.createFolderMenuItem.Click += new System.EventHandler(this.createFolderMenuItem_Click);
			// 
			// deleteFolderMenuItem
			// 
			this.deleteFolderMenuItem.Index = 1;
			this.deleteFolderMenuItem.Text = "Удалить папку";
			this.deleteFolderMenuItem.Click += new System.EventHandler(this.deleteFolderMenuItem_Click);
			// 
			// copyAttachsToCBMenuItem
			// 
			this.copyAttachsToCBMenuItem.Index = 1;
			this.copyAttachsToCBMenuItem.Text = "Копировать";
			this.copyAttachsToCBMenuItem.Click += new System.EventHandler(this.copyAttachsToCBMenuItem_Click);
			// 
			// MailViewerControl
			// 
			this.AllowDrop = true;
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.Name = "MailViewerControl";
			this.Size = new System.Drawing.Size(624, 376);
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel4.ResumeLayout(false);
			this.panel6.ResumeLayout(false);
			this.panel8.ResumeLayout(false);
			this.attachsPanel.ResumeLayout(false);
			this.panel5.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
