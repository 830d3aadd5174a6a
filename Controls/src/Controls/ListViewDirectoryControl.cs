/*
 * Wraps a GlacialList in a reference-list control with a toolbar of add, edit, delete and refresh
 * buttons and a hidden panel for extra controls. Button clicks and the Insert and Delete keys call
 * the private Add, Edit and Delete methods. These raise events to the host, and the host decides
 * through the event arguments whether the list changes. The host fills Items and Columns,
 * subscribes to the events and calls Refresh so each button matches its handler and the ReadOnly
 * flag.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Velvotra.Controls
{
	/// <summary>
	/// Элемент управления - справочник, основанный на списке.
	/// </summary>
	/// 
	public class ListViewDirectoryControl : System.Windows.Forms.UserControl
	{
		#region fields
		/// <summary>
		/// Backing fields: MultiSelect is pushed to the inner list at once and ShowToolbox to the
		/// toolbar panel, but ReadOnly only takes effect in Refresh and in key handling.
		/// </summary>
		private bool _multiSelect=true;
		private bool _readOnly=false;
		private bool _showToolbox=true;
		#endregion fields

		#region Events
		/// <summary>
		/// Добавление записи
		/// </summary>
		public event GLItemEventHandler AddItem;

		/// <summary>
		/// Изменение записи
		/// </summary>
		public event GLItemEventHandler EditItem;

		/// <summary>
		/// Удаление записей
		/// </summary>
		public event GLItemListEventHandler DeleteItems;
		
		/// <summary>
		/// Обновление
		/// </summary>
		public event EventHandler RefreshItems;
		#endregion Events

		#region windows controls
		private System.Windows.Forms.Panel controlsPanel;
		private System.Windows.Forms.Panel toolBarPanel;
		private System.Windows.Forms.Button addButton;
		private System.Windows.Forms.Button editButton;
		private System.Windows.Forms.Button deleteButton;
		private System.Windows.Forms.Button refreshButton;
		private GlacialList listView;
		#endregion windows controls

		#region ListViewDirectoryControl constructor
		public ListViewDirectoryControl()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Passes both arrays straight to the inner list's AddRange, columns first and then items.
		/// </summary>
		public ListViewDirectoryControl(GLItem[] items, GLColumn[] columns)
			: this()
		{
			listView.Columns.AddRange(columns);
			listView.Items.AddRange(items);
		}
		#endregion

		#region public properties
		/// <summary>
		/// Выделенная строка
		/// </summary>
		[Browsable(false)]
		public GLItem SelectedRow
		{
			get
			{
				// With several rows selected, only the first entry of the inner selection is
				// returned; with none, null.
				if (listView.SelectedItems.Count>0)
				{
					return listView.SelectedItems[0];
				}
				return null;
			}
		}

		/// <summary>
		/// Элемент в указанной строке
		/// </summary>
		[Browsable(false)]
		public GLItem SelectedItem
		{
			get
			{
				return SelectedRow;
			}
			set
			{
				// Null clears the focus and deselects every row.
				if (value == null)
				{
					listView.FocusedItem = null;
					foreach (GLItem item in listView.Items)
					{
						item.Selected = false;
					}
				}
				else
				{
					// A non-null item must already be in Items, or NotSupportedException is
					// thrown; rows selected before stay selected.
					if (listView.Items.FindItemIndex(value) < 0)
					{
						throw new NotSupportedException("item don't exists in items collection");
					}

					listView.FocusedItem = value;
					value.Selected = true;
				}
			}
		}

		/// <summary>
		/// Элементы списка.
		/// </summary>
		[Browsable(false)]
		public GLItemCollection Items
		{
			get { return listView.Items; }
		}

		/// <summary>
		/// Колонки
		/// </summary>
		[Browsable(false)]
		public GLColumnCollection Columns
		{
			get { return listView.Columns; }
		}

		/// <summary>
		/// Исходный контрол - просмотрщик
		/// </summary>
		[Browsable(false)]
		public GlacialList SourceListView
		{
			get { return listView; }
		}

		/// <summary>
		/// Множественный выбор записей
		/// </summary>
		[
		Category("ListView"),
		DefaultValue(true),
		Browsable(true)
		]
		public bool MultiSelect
		{
			get { return _multiSelect; }
			set { _multiSelect = value; listView.AllowMultiselect = _multiSelect; }
		}

		/// <summary>
		/// Только для просмотра
		/// </summary>
		[
		Category("ListView"),
		DefaultValue(false),
		Browsable(true)
		]
		public bool ReadOnly
		{
			get { return _readOnly; }
			set { _readOnly = value; }
		}

		/// <summary>
		/// Отображать консоль управления
		/// </summary>
		[
		Category("ListView"),
		DefaultValue(true),
		Browsable(true)
		]
		public bool ShowToolbox
		{
			get { return _showToolbox; }
			set 
			{ 
				_showToolbox = value;
				toolBarPanel.Visible = _showToolbox;
			}
		}

		#endregion public properties
		
		#region private methods

		/// <summary>
		/// Добавление записи
		/// </summary>
		private void Add()
		{
			/// вызвать событие добавления записи
			if (AddItem != null)
			{
				// The arguments start with no item and Success false, so a row is appended and
				// selected only if the handler sets both; otherwise the list is just redrawn.
				GLItemEventArgs g = new GLItemEventArgs();
				AddItem(this, g);
				if (g.Success && g.Item != null)
				{
					listView.Items.Add(g.Item);
					g.Item.Selected = true;
				}
				listView.Refresh();
				// ActivateBeforeEdit defaults to true, so focus returns to the list unless the
				// handler clears it.
				if (g.ActivateBeforeEdit)
				{
					listView.Focus();
				}
			}
		}

		/// <summary>
		/// Редактирование записи
		/// </summary>
		private void Edit()
		{
			var selected = SelectedRow;
			// Runs only with a handler and a selected row; Success is never read, so the handler
			// changes the row object itself and the list is just redrawn.
			if (EditItem != null && selected != null)
			{
				var ea = new GLItemEventArgs(selected);
				EditItem(this, ea);
				listView.Refresh();
				/// если записи не будут завершены, 
				/// справочник будет активирован, пользователь сможет 
				/// пользоваться им для выбора
				if (ea.ActivateBeforeEdit)
				{
					listView.Focus();
				}
			}
		}

		/// <summary>
		/// Удаление записи (или нескольких записей).
		/// </summary>
		private void Delete()
		{
			if (DeleteItems != null && listView.SelectedItems.Count > 0)
			{
				// The first selected index is taken before removal so the selection can move to
				// the row that slides into its place.
				int index = listView.SelectedIndicies[0];
				GLItem[] selectedItems = new GLItem[listView.SelectedItems.Count];
				int count = 0;
				foreach (GLItem item in listView.SelectedItems)
				{
					selectedItems[count++] = item;
				}

				GLItemListEventArgs ea = new GLItemListEventArgs(selectedItems);
				DeleteItems(this, ea);
				if (ea.Success)
				{
					// Removes the rows left in ea.Items, which the handler may have changed from
					// the array it was given.
					foreach (GLItem item in ea.Items)
					{
						listView.Items.Remove(item);
					}
					
					// Example: five rows, rows 3 and 4 deleted; three remain, index 3 is past the
					// end, so row 2, now the last, is selected.
					if (listView.Items.Count > index)
					{
						listView.Items[index].Selected = true;
					}
					else if (listView.Items.Count > 0)
					{
						listView.Items[listView.Items.Count - 1].Selected = true;
					}
				}

				listView.Refresh();

				if (ea.ActivateBeforeEdit)
				{
					listView.Focus();
				}
			}
		}
		#endregion private methods

		#region public methods
		/// <summary>
		/// Добавляет элемент управления в панель инструментов.
		/// </summary>
		/// <param name="control">Элемент управления.</param>
		public void AddControl(Control control)
		{
			// A control already in the panel is not added twice; adding shows the panel, and
			// removing never hides it again.
			if (!controlsPanel.Controls.Contains(control))
			{
				controlsPanel.Controls.Add(control);
				controlsPanel.Visible = true;
			}
		}

		/// <summary>
		/// Удаляет элемент управления из панели инструментов.
		/// </summary>
		/// <param name="control">Элемент управления.</param>
		public void RemoveControl(Control control)
		{
			if (controlsPanel.Controls.Contains(control))
			{
				controlsPanel.Controls.Remove(control);
			}
		}

		/// <summary>
		/// Обновляет отображение всего контрола, в том числе автоматически блокирует кнопки
		/// добавления, редатирования и удаления в зависимости от наличия обработчиков 
		/// соответствующих событий.
		/// </summary>
		public override void Refresh()
		{
			// Button states come from the handlers subscribed at the time of the call, so Refresh
			// must run again after subscribing or changing ReadOnly.
			addButton.Enabled = (AddItem != null) && !_readOnly;
			editButton.Enabled = (EditItem != null) && !_readOnly;
			deleteButton.Enabled = (DeleteItems != null) && !_readOnly;
			refreshButton.Visible = (RefreshItems != null);
			toolBarPanel.Visible = _showToolbox;
			base.Refresh();
		}
		#endregion public methods

		#region windows control events

		private void addButton_Click(object sender, System.EventArgs e)
		{
			Add();
		}

		private void editButton_Click(object sender, System.EventArgs e)
		{
			Edit();
		}

		private void deleteButton_Click(object sender, System.EventArgs e)
		{
			Delete();
		}

		private void refreshButton_Click(object sender, System.EventArgs e)
		{
			listView.Focus();
			if (RefreshItems != null)
				RefreshItems(this, EventArgs.Empty);
		}

		private void listView_DoubleClick(object sender, System.EventArgs e)
		{
			Edit();
		}

		private void listView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Space sets the first sub-item's check box on all selected rows together: if all are
			// checked, all become unchecked; otherwise all become checked, so one checked and one
			// unchecked row end up both checked.
			if ((e.KeyData == Keys.Space) && (listView.SelectedItems.Count > 0))
			{
				listView.SuspendLayout();
				bool check = true;
				foreach (GLItem item in listView.SelectedItems)
				{
					check &= item.SubItems[0].Checked;
				}
				foreach (GLItem item in listView.SelectedItems)
				{
					item.SubItems[0].Checked = !check;
				}
				listView.ResumeLayout(false);
				return;
			}
			// Insert and Delete check ReadOnly here directly instead of relying on button states.
			if (e.KeyData == Keys.Insert && !_readOnly)
			{
				Add();
				return;
			}
			if (e.KeyData == (Keys.Delete) && !_readOnly)
			{
				Delete();
			}
		}
		#endregion listview events
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Velvotra.Controls.ListViewDirectoryControl));
      this.controlsPanel = new System.Windows.Forms.Panel();
      this.toolBarPanel = new System.Windows.Forms.Panel();
      this.refreshButton = new System.Windows.Forms.Button();
      this.deleteButton = new System.Windows.Forms.Button();
      this.editButton = new System.Windows.Forms.Button();
      this.addButton = new System.Windows.Forms.Button();
      this.listView = new Velvotra.Controls.GlacialList();
      this.toolBarPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // controlsPanel
      // 
      this.controlsPanel.Dock = System.Windows.Forms.DockStyle.Top;
      this.controlsPanel.Location = new System.Drawing.Point(0, 24);
      this.controlsPanel.Name = "controlsPanel";
      this.controlsPanel.Padding = new System.Windows.Forms.Padding(3);
      this.controlsPanel.Size = new System.Drawing.Size(464, 28);
      this.controlsPanel.TabIndex = 2;
      this.controlsPanel.Visible = false;
      // 
      // toolBarPanel
      // 
      this.toolBarPanel.Controls.Add(this.refreshButton);
      this.toolBarPanel.Controls.Add(this.deleteButton);
      this.toolBarPanel.Controls.Add(this.editButton);
      this.toolBarPanel.Controls.Add(this.addButton);
      this.toolBarPanel.Dock = System.Windows.Forms.DockStyle.Top;
      this.toolBarPanel.Location = new System.Drawing.Point(0, 0);
      this.toolBarPanel.Name = "toolBarPanel";
      this.toolBarPanel.Size = new System.Drawing.Size(464, 24);
      this.toolBarPanel.TabIndex = 1;
      // 
      // refreshButton
      // 
      this.refreshButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.refreshButton.Image = ((System.Drawing.Image)(resources.GetObject("refreshButton.Image")));
      this.refreshButton.Location = new System.Drawing.Point(381, 0);
      this.refreshButton.Name = "refreshButton";
      this.refreshButton.Size = new System.Drawing.Size(80, 25);
      this.refreshButton.TabIndex = 6;
      this.refreshButton.Text = "Обновить";
      this.refreshButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.refreshButton.Click += new System.EventHandler(this.refreshButton_Click);
      // 
      // deleteButton
      // 
      this.deleteButton.Image = ((System.Drawing.Image)(resources.GetObject("deleteButton.Image")));
      this.deleteButton.Location = new System.Drawing.Point(213, 0);
      this.deleteButton.Name = "deleteButton";
      this.deleteButton.Size = new System.Drawing.Size(80, 25);
      this.deleteButton.TabIndex = 5;
      this.deleteButton.Text = "Удалить";
      this.deleteButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
      // 
      // editButton
      // 
      this.editButton.Image = ((System.Drawing.Image)(resources.GetObject("editButton.Image")));
      this.editButton.Location = new System.Drawing.Point(95, 0);
      this.editButton.Name = "editButton";
      this.editButton.Size = new System.Drawing.Size(112, 25);
      this.editButton.TabIndex = 4;
      this.editButton.Text = "Редактировать";
      this.editButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.editButton.Click += new System.EventHandler(this.editButton_Click);
      // 
      // addButton
      // 
      this.addButton.Image = ((System.Drawing.Image)(resources.GetObject("addButton.Image")));
      this.addButton.Location = new System.Drawing.Point(0, 0);
      this.addButton.Name = "addButton";
      this.addButton.Size = new System.Drawing.Size(89, 25);
      this.addButton.TabIndex = 3;
      this.addButton.Text = "Добавить";
      this.addButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.addButton.Click += new System.EventHandler(this.addButton_Click);
      // 
      // listView
      // 
      this.listView.AllowMultiselect = true;
      this.listView.AlternateBackground = System.Drawing.SystemColors.ControlDark;
      this.listView.BackColor = System.Drawing.SystemColors.ControlLightLight;
      this.listView.Dock = System.Windows.Forms.DockStyle.Fill;
      this.listView.GridColor = System.Drawing.Color.LightGray;
      this.listView.GridLines = Velvotra.Controls.GLGridLines.gridBoth;
      this.listView.GridLineStyle = Velvotra.Controls.GLGridLineStyles.gridSolid;
      this.listView.GridTypes = Velvotra.Controls.GLGridTypes.gridOnExists;
      this.listView.HeaderHeight = 22;
      this.listView.HotTrackingColor = System.Drawing.Color.LightGray;
      this.listView.HoverTime = 1;
      this.listView.ImageList = null;
      this.listView.ItemHeight = 18;
      this.listView.Location = new System.Drawing.Point(0, 52);
      this.listView.Name = "listView";
      this.listView.SelectedTextColor = System.Drawing.Color.White;
      this.listView.SelectionColor = System.Drawing.Color.DarkBlue;
      this.listView.Size = new System.Drawing.Size(464, 348);
      this.listView.SortType = Velvotra.Controls.SortTypes.MergeSort;
      this.listView.SuperFlatHeaderColor = System.Drawing.Color.White;
      this.listView.TabIndex = 0;
      this.listView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView_KeyDown);
      // 
      // ListViewDirectoryControl
      // 
      this.Controls.Add(this.listView);
      this.Controls.Add(this.controlsPanel);
      this.Controls.Add(this.toolBarPanel);
      this.Name = "ListViewDirectoryControl";
      this.Size = new System.Drawing.Size(464, 400);
      this.toolBarPanel.ResumeLayout(false);
      this.ResumeLayout(false);

		}
		#endregion
	}
}
