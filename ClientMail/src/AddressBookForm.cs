/*
 * A modal dialog for choosing one recipient from a MailAddressBook. The constructor loads the
 * book's groups into a checkable list, or hides the group panel when there are none. Each filter
 * change rebuilds the contact list through RefreshListView: search text being applied, the
 * group-filter checkbox toggling, or a group being checked. A contact is kept if the search text
 * is found in its name or mailbox and, while group filtering is on, InGroups accepts the checked
 * group ids. OK refuses to close without a selection, and double-clicking a contact closes with
 * OK.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Velvotra.Controls;
using Velvotra.MailCore;

namespace Velvotra.ClientMail
{
	public class AddressBookForm : Form
	{
		private MailAddressBook _book;
		/// <summary>
		/// Holds the Id of each checked group, kept free of duplicates by the ItemCheck handler;
		/// RefreshListView converts it with ToArray(typeof(int)), so only int values may be stored
		/// here.
		/// </summary>
		private ArrayList selectedGroups = new ArrayList();
		private System.Windows.Forms.CheckBox groupFilterCheckBox;
		private System.Windows.Forms.Splitter groupFilterSplitter;

		private System.Windows.Forms.Panel groupFilterPanel;
		private System.Windows.Forms.ListView groupsListView;
		private System.Windows.Forms.ColumnHeader groupColumnHeader;
		private System.Windows.Forms.Panel bottomPanel;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;

		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Mirrors the last value assigned to GroupsListVisible; RefreshListView applies the group
		/// filter only while this is true.
		/// </summary>
		private bool enableGroups;
		private SearchStringControl searchStringControl;
		private ListViewDirectoryControl mailsDirectory;

		/// <summary>
		/// Builds only the designer controls and leaves _book unset; the public constructor chains
		/// here and then supplies the book.
		/// </summary>
		protected AddressBookForm()
		{
			InitializeComponent();
		}

		public AddressBookForm(MailAddressBook book)
			: this()
		{
			if (book == null)
				throw new ArgumentNullException("addressbook");
			_book = book;


			mailsDirectory.Columns.Add("Наименование", 300, HorizontalAlignment.Left);
			mailsDirectory.Columns.Add("E-mail", 150, HorizontalAlignment.Left);

			mailsDirectory.SourceListView.KeyPress += new KeyPressEventHandler(listView_KeyPress);
			mailsDirectory.SourceListView.DoubleClick +=new EventHandler(SourceListView_DoubleClick);

			mailsDirectory.SourceListView.AlternatingColors = false;

			// With no groups the whole filter panel is hidden, so the checkbox that turns on group
			// filtering cannot be reached.
			if (_book.Groups.Count > 0)
			{
				ListViewItem item;
				foreach (MailGroup group in _book.Groups)
				{
					item = new ListViewItem(group.Description);
					item.Tag = group;
					groupsListView.Items.Add(item);
				}
			}
			else
			{
				groupFilterPanel.Visible = false;
			}

		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		public MailUser SelectedUser
		{
			get
			{
				// The Tag is the MailUser stored by AddUserToList.
				if (mailsDirectory.SelectedItem == null)
					return null;
				else
					return (MailUser)mailsDirectory.SelectedItem.Tag;
			}
		}

		private bool GroupsListVisible
		{
			set
			{
				groupFilterPanel.SuspendLayout();

				// The panel is resized by the list's height only when visibility actually changes,
				// so assigning the same value twice does not shrink or grow it again.
				if (groupsListView.Visible && !value)
				{
					groupFilterPanel.Size = new Size(groupFilterPanel.Size.Width, 
						groupFilterPanel.Size.Height - groupsListView.Size.Height);
					groupsListView.Visible = false;
					groupFilterSplitter.Visible = false;
				}
				else if (!groupsListView.Visible)
				{
					if (value)
					{
						groupFilterPanel.Size = new Size(groupFilterPanel.Size.Width, 
							groupFilterPanel.Size.Height + groupsListView.Size.Height);
						groupsListView.Visible = true;
						groupFilterSplitter.Visible = true;
					}
				}


				groupFilterPanel.ResumeLayout(true);

				enableGroups = value;
			}
		}

		public void RefreshListView()
		{
			
			mailsDirectory.SuspendLayout();

			// The current selection is captured before Items.Clear so it can be restored if that
			// user passes the new filter; otherwise the first remaining item is selected.
			MailUser selectedUser1 = null;
			if (mailsDirectory.SelectedItem!=null)
			{
				selectedUser1 = (MailUser)mailsDirectory.SelectedItem.Tag;
			}
			GLItem focusedItem = null;
			// Matching is a case-insensitive substring test, e.g. "iva" matches the name "Ivanov".
			string searchString = searchStringControl.Text.ToLower();
			int[] groups = (int[])selectedGroups.ToArray(typeof(int));

			mailsDirectory.Items.Clear();
			foreach (MailUser user in _book.Addresses)
			{
				bool show = true;
				show &= !enableGroups || (enableGroups && user.InGroups(groups));
				show &= searchStringControl.IsEmpty || user.Name.ToLower().IndexOf(searchString) >= 0 || 
					user.Mailbox.ToLower().IndexOf(searchString) >= 0;

				if (show)
				{
					GLItem item = AddUserToList(user);
					if ((selectedUser1!=null) && (user.Equals(selectedUser1)))
					{
						focusedItem = item;
					}
				}
			}
			if ((focusedItem==null)&&(mailsDirectory.Items.Count>0))
			{
				focusedItem = mailsDirectory.Items[0];
			}
			if (focusedItem!=null)
			{
				mailsDirectory.SelectedItem = focusedItem;		
			}
			mailsDirectory.ResumeLayout(false);
			mailsDirectory.Refresh();
			

		}

		private GLItem AddUserToList(MailUser user)
		{
			GLItem item = new GLItem();

			// Sub-item 0 and 1 line up with the name and e-mail columns added in the constructor.
			item.SubItems[0].Text = user.Name;
			item.SubItems[1].Text = user.Mailbox;
			item.Tag = user;

			mailsDirectory.Items.Add(item);

			return item;
		}

		private void listView_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Typing a letter, digit or symbol in the contact list moves focus to the search box
			// with that character, so filtering starts without a click.
			if (char.IsLetterOrDigit(e.KeyChar) || char.IsSymbol(e.KeyChar))
			{
				searchStringControl.SetFocus(e.KeyChar);
			}
		}

		private void searchStringControl_Apply(object sender, EventArgs e)
		{
			RefreshListView();		
		}

		private void okButton_Click(object sender, System.EventArgs e)
		{
			if (SelectedUser == null)
			{
				// Resetting DialogResult to None cancels the close that okButton's DialogResult.OK
				// would otherwise cause, so the dialog stays open after the warning.
				DialogResult = DialogResult.None;
				MessageBox.Show(this, "Не выбран получатель письма.", "Ошибка", 
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

		}

		private void SourceListView_DoubleClick(object sender, EventArgs e)
		{
			if (SelectedUser != null)
				DialogResult = DialogResult.OK;
		}

		private void allGroupsCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			GroupsListVisible = groupFilterCheckBox.Checked;
			RefreshListView();
		}

		private void AddressBookForm_Load(object sender, System.EventArgs e)
		{
			// Load starts with the group list collapsed and group filtering off, then fills the
			// contact list once.
			GroupsListVisible = false;
			RefreshListView();
		}

		private void groupsListView_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			MailGroup group = (MailGroup)groupsListView.Items[e.Index].Tag;
			// ItemCheck is raised before the item's state changes, so e.NewValue is read rather
			// than the item's Checked property.
			if (e.NewValue == CheckState.Checked)
			{
				if (!selectedGroups.Contains(group.Id))
					selectedGroups.Add(group.Id);
			}
			else
			{
				selectedGroups.Remove(group.Id);
			}
			RefreshListView();
		}

		#region Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddressBookForm));
			this.mailsDirectory = new Velvotra.Controls.ListViewDirectoryControl();
			this.searchStringControl = new Velvotra.Controls.SearchStringControl();
			this.bottomPanel = new System.Windows.Forms.Panel();
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.groupFilterPanel = new System.Windows.Forms.Panel();
			this.groupsListView = new System.Windows.Forms.ListView();
			this.groupColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.groupFilterCheckBox = new System.Windows.Forms.CheckBox();
			this.groupFilterSplitter = new System.Windows.Forms.Splitter();
			this.bottomPanel.SuspendLayout();
			this.groupFilterPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// mailsDirectory
			// 
			this.mailsDirectory.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mailsDirectory.Location = new System.Drawing.Point(0, 25);
			this.mailsDirectory.MultiSelect = true;
			this.mailsDirectory.Name = "mailsDirectory";
			this.mailsDirectory.ReadOnly = true;
			this.mailsDirectory.SelectedItem = null;
			this.mailsDirectory.ShowToolbox = false;
			this.mailsDirectory.Size = new System.Drawing.Size(512, 229);
			this.mailsDirectory.TabIndex = 0;
			// 
			// searchStringControl
			// 
			this.searchStringControl.AutoApplyInterval = 500;
			this.searchStringControl.Dock = System.Windows.Forms.DockStyle.Top;
			this.searchStringControl.Friend = this.mailsDirectory;
			this.searchStringControl.Location = new System.Drawing.Point(0, 0);
			this.searchStringControl.Name = "searchStringControl";
			this.searchStringControl.Size = new System.Drawing.Size(512, 25);
			this.searchStringControl.TabIndex = 1;
			this.searchStringControl.Apply += new System.EventHandler(this.searchStringControl_Apply);
			// 
			// bottomPanel
			// 
			this.bottomPanel.Controls.Add(this.cancelButton);
			this.bottomPanel.Controls.Add(this.okButton);
			this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.bottomPanel.Location = new System.Drawing.Point(0, 366);
			this.bottomPanel.Name = "bottomPanel";
			this.bottomPanel.Size = new System.Drawing.Size(512, 40);
			this.bottomPanel.TabIndex = 2;
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(432, 8);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "Отмена";
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(352, 8);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 0;
			this.okButton.Text = "OK";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// groupFilterPanel
			// 
			this.groupFilterPanel.Controls.Add(this.groupsListView);
			this.groupFilterPanel.Controls.Add(this.groupFilterCheckBox);
			this.groupFilterPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.groupFilterPanel.Location = new System.Drawing.Point(0, 254);
			this.groupFilterPanel.Name = "groupFilterPanel";
			this.groupFilterPanel.Padding = new System.Windows.Forms.Padding(3);
			this.groupFilterPanel.Size = new System.Drawing.Size(512, 112);
			this.groupFilterPanel.TabIndex = 3;
			// 
			// groupsListView
			// 
			this.groupsListView.CheckBoxes = true;
			this.groupsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							 this.groupColumnHeader});
			this.groupsListView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupsListView.Location = new System.Drawing.Point(3, 3);
			this.groupsListView.Name = "groupsListView";
			this.groupsListView.Size = new System.Drawing.Size(506, 82);
			this.groupsListView.TabIndex = 1;
			this.groupsListView.UseCompatibleStateImageBehavior = false;
			this.groupsListView.View = System.Windows.Forms.View.Details;
			this.groupsListView.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.groupsListView_ItemCheck);
			// 
			// groupColumnHeader
			// 
			this.groupColumnHeader.Text = "Группа";
			this.groupColumnHeader.Width = 250;
			// 
			// groupFilterCheckBox
			// 
			this.groupFilterCheckBox.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.groupFilterCheckBox.Location = new System.Drawing.Point(3, 85);
			this.groupFilterCheckBox.Name = "groupFilterCheckBox";
			this.groupFilterCheckBox.Size = new System.Drawing.Size(506, 24);
			this.groupFilterCheckBox.TabIndex = 0;
			this.groupFilterCheckBox.Text = "Фильтр по группам";
			this.groupFilterCheckBox.CheckedChanged += new System.EventHandler(this.allGroupsCheckBox_CheckedChanged);
			// 
			// groupFilterSplitter
			// 
			this.groupFilterSplitter.BackColor = System.Drawing.SystemColors.ControlDark;
			this.groupFilterSplitter.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.groupFilterSplitter.Location = new System.Drawing.Point(0, 250);
			this.groupFilterSplitter.Name = "groupFilterSplitter";
			this.groupFilterSplitter.Size = new System.Drawing.Size(512, 4);
			this.groupFilterSplitter.TabIndex = 4;
			this.groupFilterSplitter.TabStop = false;
			// 
			// AddressBookForm
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(512, 406);
			this.Controls.Add(this.groupFilterSplitter);
			this.Controls.Add(this.mailsDirectory);
			this.Controls.Add(this.groupFilterPanel);
			this.Controls.Add(this.bottomPanel);
			this.Controls.Add(this.searchStringControl);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "AddressBookForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Адресная книга";
			this.Load += new System.EventHandler(this.AddressBookForm_Load);
			this.bottomPanel.ResumeLayout(false);
			this.groupFilterPanel.ResumeLayout(false);
			this.ResumeLayout(false);



		}
		#endregion

	}
}
