/*
 * Shows the rows of a DataTable as an indented tree inside a details-view ListView and lets cells
 * be edited in place. FillData stores the table, its key column and its row-type column, then
 * builds the top level; ExpandItem and UnExpandItem insert or remove the child rows under a
 * parent, and RefreshRow rewrites a row's text, colour, number and icon from its DataRow. Each
 * column maps to a data field through Column.Binding, and Column.DataType can choose that field by
 * the row's integer "Type". A double-click or BeginEditRow lays a registered editor control over a
 * cell, and WndProc keeps it aligned on each paint. Enter, loss of focus, a checkbox change or a
 * new selection writes the value back through SetValue, which applies the weight and value checks;
 * Escape drops the editor without saving. Columns must be set through CreateColumns or AddColumns
 * before FillData, because rows are built one cell per column.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Velvotra.Common
{
	public class CriteriaTreeListView : ListView
	{
		/// <summary>
		/// Binding marker for combo-edited values. Every place that reads it maps it to the
		/// Attrib_TextValue field, so it never names a data column itself.
		/// </summary>
		public const string Attrib_ComboValue = "Attrib_ComboValue";

		/// <summary>
		/// Position of the last mouse-down in client coordinates. OnDoubleClick hit-tests at this
		/// point because its EventArgs carries no position.
		/// </summary>
		int mouseX, mouseY;

		/// <summary>
		/// Source table set by FillData. Every lookup uses Rows.Find with an item's Key, so the
		/// table must have a primary key defined.
		/// </summary>
		DataTable _table;
		/// <summary>
		/// DataTable.Select expression that _fillTree joins with AND to the parent condition. Only
		/// the top level is filtered, because ExpandItem selects child rows without it.
		/// </summary>
		string _itemsFilter = string.Empty;
		/// <summary>
		/// When false, AddSubControl and both SetValue overloads return at once, so no cell can be
		/// changed.
		/// </summary>
		bool _enableEdit = true;
		/// <summary>
		/// Column whose string value is compared with the CriteriaType names to pick editors and
		/// validation rules.
		/// </summary>
		string _rowTypeField = string.Empty;
		/// <summary>
		/// Integer key column. Its value becomes each item's Key, and the Parent column of child
		/// rows refers to it.
		/// </summary>
		string _primaryKey = string.Empty;

		/// <summary>
		/// Column descriptors kept in creation order, so entry i describes header i and sub-item i
		/// of every item.
		/// </summary>
		ArrayList _columns = new ArrayList();

		/// <summary>
		/// Links an editor control that is on screen to the item and sub-item it covers. WndProc
		/// uses these links to move the control over its cell.
		/// </summary>
		struct SubControl
		{
			public Control Control;
			public TreeListViewItem Item;
			public int iSubItem;
		};

		/// <summary>
		/// Editor registry. An entry offers its control for rows whose type string and binding
		/// field both match. The constructor's entries are marked system and survive
		/// ClearTypedControls.
		/// </summary>
		ArrayList _typedControls = new ArrayList();

		// Combo boxes whose entry at index 0 was inserted for the edited value and is not a list choice.
		ArrayList _combosWithInsertedItem = new ArrayList();

		/// <summary>
		/// One registry entry. The same control instance may appear in several entries, one for
		/// each row type.
		/// </summary>
		struct TypedControl
		{
			public Control Control;
			public string Type;
			public string BindingField;
			public bool IsSystem;
		};

		/// <summary>
		/// Editors currently shown over cells. Each is removed again when its value is committed or
		/// dropped.
		/// </summary>
		ArrayList _subControls = new ArrayList();

		/// <summary>
		/// Binding and DataType are parallel arrays. With DataType set, Binding[i] applies to rows
		/// whose Type equals DataType[i]. Without DataType, Binding[0] applies to every row.
		/// Without Binding, the column shows nothing.
		/// </summary>
		public struct Column
		{
			public ColumnHeader Header;
			public string[] Binding;
			public int[] DataType;
		};

		/// <summary>
		/// WM_PAINT triggers the editor repositioning in WndProc.
		/// </summary>
		const int WM_PAINT = 0xF;
		const int WM_VSCROLL = 277; // Vertical scroll

		#region LV Messages
		/// <summary>
		/// Only LVM_SUBITEMHITTEST is sent, and only from the two mouse handlers.
		/// </summary>
		enum Messages
		{
			LVM_FIRST = 0x1000,
			LVM_GETSUBITEMRECT = LVM_FIRST + 56,
			LVM_SUBITEMHITTEST = LVM_FIRST + 57,
		}
		#endregion

		#region LV Message Structures

		/// <summary>
		/// Buffer for LVM_SUBITEMHITTEST. The caller fills pt, and the list control writes back
		/// iItem and iSubItem; iItem is -1 when no item is under the point.
		/// </summary>
		struct LVHITTESTINFO
		{
			public System.Drawing.Point pt;
			public int flags;
			public int iItem;
			public int iSubItem;    // this is was NOT in win32.h
		};

		struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
		};
		#endregion

		#region LV Message Prototypes

		/// <summary>
		/// Native SendMessage, used by OnDoubleClick for the sub-item hit test.
		/// </summary>
		[DllImport("User32.dll", EntryPoint = "SendMessage")]
		extern static int SendMessage(IntPtr hWnd, Messages uMsg, int wParam, IntPtr lParam);
		#endregion

		enum Flags
		{
			LVIR_BOUNDS = 0,
			LVIR_ICON = 1,
			LVIR_LABEL = 2,
			LVIR_SELECTBOUNDS = 3,
		}

		/// <summary>
		/// Registers one shared CheckBox for the Criteria field and one shared multiline TextBox
		/// for Attrib_TextValue, each under all eight criteria types. The same two instances serve
		/// every row type.
		/// </summary>
		public CriteriaTreeListView()
		{
			CheckBox checkBox = new CheckBox();
			_addTypedControl(checkBox, Criterias.CriteriaType.Object.ToString(), "Criteria", true);
			_addTypedControl(checkBox, Criterias.CriteriaType.MainGroup.ToString(), "Criteria", true);
			_addTypedControl(checkBox, Criterias.CriteriaType.Addition.ToString(), "Criteria", true);
			_addTypedControl(checkBox, Criterias.CriteriaType.Position.ToString(), "Criteria", true);
			_addTypedControl(checkBox, Criterias.CriteriaType.Criteria.ToString(), "Criteria", true);
			_addTypedControl(checkBox, Criterias.CriteriaType.Requirements.ToString(), "Criteria", true);
			_addTypedControl(checkBox, Criterias.CriteriaType.Parent.ToString(), "Criteria", true);
			_addTypedControl(checkBox, Criterias.CriteriaType.ObjectProperty.ToString(), "Criteria", true);

			TextBox textBox = new TextBox();
			textBox.Multiline = true;
			_addTypedControl(textBox, Criterias.CriteriaType.Object.ToString(), "Attrib_TextValue", true);
			_addTypedControl(textBox, Criterias.CriteriaType.MainGroup.ToString(), "Attrib_TextValue", true);
			_addTypedControl(textBox, Criterias.CriteriaType.Addition.ToString(), "Attrib_TextValue", true);
			_addTypedControl(textBox, Criterias.CriteriaType.Position.ToString(), "Attrib_TextValue", true);
			_addTypedControl(textBox, Criterias.CriteriaType.Criteria.ToString(), "Attrib_TextValue", true);
			_addTypedControl(textBox, Criterias.CriteriaType.Requirements.ToString(), "Attrib_TextValue", true);
			_addTypedControl(textBox, Criterias.CriteriaType.Parent.ToString(), "Attrib_TextValue", true);
			_addTypedControl(textBox, Criterias.CriteriaType.ObjectProperty.ToString(), "Attrib_TextValue", true);

			// InitializeComponent creates imageList1, so it has to run before the list is assigned
			// to the image properties.
			InitializeComponent();
			LargeImageList = imageList1;
			SmallImageList = imageList1;
			View = View.Details;
			FullRowSelect = true;
			HideSelection = false;
			GridLines = true;
			MultiSelect = false;
		}
		/// <summary>
		/// Builds the eight-column layout. Column 0 holds the tree text and column 1 the row
		/// number, and neither is bound. The value column picks its field by row Type: Type 2 reads
		/// Attrib_BoolValue, Type 5 reads Attrib_ComboValue (and so Attrib_TextValue), and a Type
		/// outside 1 to 5 leaves the cell empty.
		/// </summary>
		private void CreateCriteriaColumns()
		{
			ColumnHeader ch1 = new ColumnHeader();
			ColumnHeader ch2 = new ColumnHeader();
			ColumnHeader ch3 = new ColumnHeader();
			ColumnHeader ch4 = new ColumnHeader();
			ColumnHeader ch5 = new ColumnHeader();
			ColumnHeader ch6 = new ColumnHeader();
			ColumnHeader ch7 = new ColumnHeader();
			ColumnHeader ch8 = new ColumnHeader();
			ch1.Width = 30; ch1.Text = "";
			ch2.Width = 30; ch2.Text = "";
			ch3.Width = 150; ch3.Text = "Тип критерия";
			ch4.Width = 250; ch4.Text = "Требование";
			ch5.Width = 100; ch5.Text = "Значение";
			ch6.Width = 50; ch6.Text = "Критерий";
			ch7.Width = 50; ch7.Text = "Значимость";
			ch8.Width = 100; ch8.Text = "Ед. измерения";

			ArrayList Columns = new ArrayList();
			Column c;
			c = new Column(); c.Header = ch1; Columns.Add(c);
			c = new Column(); c.Header = ch2; Columns.Add(c);
			c = new Column(); c.Header = ch3; c.Binding = new string[] { "Name" }; Columns.Add(c);
			c = new Column(); c.Header = ch4; c.Binding = new string[] { "CustomName" }; Columns.Add(c);
			c = new Column(); c.Header = ch5; c.Binding = new string[] { "Attrib_TextValue", "Attrib_BoolValue", "Attrib_TextValue",
				"Attrib_TextValue", Attrib_ComboValue };
			c.DataType = new int[] { 1, 2, 3, 4, 5 };
			Columns.Add(c);
			c = new Column(); c.Header = ch6; c.Binding = new string[] { "Criteria" }; Columns.Add(c);
			c = new Column(); c.Header = ch7; c.Binding = new string[] { "Weight" }; Columns.Add(c);
			c = new Column(); c.Header = ch8; c.Binding = new string[] { "Enum" }; Columns.Add(c);
			AddColumns(Columns);
		}
		/// <summary>
		/// Builds the four-column layout: the same two unbound leading columns, a name column, and
		/// the same per-Type value column as the criteria layout.
		/// </summary>
		private void CreateHeadColumns()
		{
			ColumnHeader ch1 = new ColumnHeader();
			ColumnHeader ch2 = new ColumnHeader();
			ColumnHeader ch3 = new ColumnHeader();
			ColumnHeader ch4 = new ColumnHeader();
			ch1.Width = 30; ch1.Text = "";
			ch2.Width = 30; ch2.Text = "";
			ch3.Width = 300; ch3.Text = "Наименование";
			ch4.Width = 200; ch4.Text = "Значение";

			ArrayList Columns = new ArrayList();
			Column c;
			c = new Column(); c.Header = ch1; Columns.Add(c);
			c = new Column(); c.Header = ch2; Columns.Add(c);
			c = new Column(); c.Header = ch3; c.Binding = new string[] { "CustomName" }; Columns.Add(c);
			c = new Column(); c.Header = ch4; c.Binding = new string[] { "Attrib_TextValue", "Attrib_BoolValue", "Attrib_TextValue",
				"Attrib_TextValue", Attrib_ComboValue };
			c.DataType = new int[] { 1, 2, 3, 4, 5 };
			Columns.Add(c);
			AddColumns(Columns);
		}

		#region Designer
		private System.Windows.Forms.ImageList imageList1;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Loads the 16x16 image list from resources. RefreshRow's ImageIndex values are positions
		/// in this list.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CriteriaTreeListView));
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;

		}
		#endregion


		public string PrimaryKey { get { return _primaryKey; } }
		public string RowTypeField { get { return _rowTypeField; } }
		/// <summary>
		/// Removes the entries added through AddTypedControl and keeps the system ones made in the
		/// constructor.
		/// </summary>
		public void ClearTypedControls()
		{
			// пройдемся в обратном порядке, чтобы удалить все элементы управления
			for (int i = _typedControls.Count - 1; i >= 0; i--)
			{
				TypedControl tc = (TypedControl)_typedControls[i];
				if (!tc.IsSystem)
				{
					_typedControls.Remove(tc);
				}
			}
		}
		public bool EnableEdit
		{
			get { return _enableEdit; }
			set { _enableEdit = value; }
		}
		public string ItemsFilter { get { return _itemsFilter; }	set { _itemsFilter = value; } }
		/// <summary>
		/// Computes a cell rectangle by adding header widths in _columns order, starting from the
		/// item's left edge. Example: widths 30, 30 and 150 with SubItem 2 give left = item left +
		/// 60 and width 150. An index past the last column gives width 0.
		/// </summary>
		Rectangle GetSubitemBounds(TreeListViewItem Item, int SubItem)
		{
			Rectangle r = Item.GetBounds(ItemBoundsPortion.Entire);
			int left = r.Left;
			int width = 0;
			for (int i = 0; i < _columns.Count; i++)
			{
				Column c = (Column)_columns[i];
				if (i == SubItem)
				{
					width = c.Header.Width;
					break;
				}
				left += c.Header.Width;
			}
			return new Rectangle(left, r.Top, width, r.Height);
		}

		/// <summary>
		/// Marks the DataRow deleted, recursively deletes every visible item whose Parent is this
		/// key, then removes the list item. If the item is null or its row is not found, nothing is
		/// removed. Children that are not currently listed are not visited.
		/// </summary>
		private void DeleteItem(TreeListViewItem item)
		{
			if (item == null) return;
			DataRow r = _table.Rows.Find(item.Key);
			if (r == null) return;
			r.Delete();
			foreach (TreeListViewItem i in Items)
			{
				if (i.Parent == item.Key)
				{
					DeleteItem(i);
				}
			}
			item.Remove();
		}
		/// <summary>
		/// Reads dr["Type"] as an int, so that column must be a non-null integer. Example: with
		/// DataType {1,2,3,4,5} and Type 3 the result is Binding[2]. A Type with no match returns
		/// an empty string, which callers treat as an unbound cell.
		/// </summary>
		private string GetColumnBindingField(Column col, DataRow dr)
		{
			string colval = string.Empty;
			int comptype = (int)dr["Type"];

			if (col.Binding == null || col.Binding.Length == 0)
				return string.Empty;

			if (col.DataType == null || col.DataType.Length == 0)
				return col.Binding[0];

			for (int i = 0; i < col.DataType.Length; i++)
			{
				if (comptype == col.DataType[i])
				{
					colval = col.Binding[i];
					break;
				}
			}
			return colval;
		}
		/// <summary>
		/// Creates one item text or sub-item for each column. A parentIndex of -1 appends the item
		/// to the end of the list. Any other value inserts it right after that index, which is how
		/// ExpandItem places children below their parent.
		/// </summary>
		private TreeListViewItem AddRow(DataRow dr, int parentIndex)
		{
			TreeListViewItem item = new TreeListViewItem();
			// A null Parent is stored as 0, the same value that marks top-level rows.
			item.Parent = dr.IsNull("Parent") ? 0 : (int)dr["Parent"];
			DataRow drparent = _table.Rows.Find(item.Parent);
			for (int i = 0; i < _columns.Count; i++)
			{
				Column col = (Column)_columns[i];
				string bind = GetColumnBindingField(col, dr);
				string colval = string.Empty;
				if (bind.Equals(Attrib_ComboValue)) bind = "Attrib_TextValue";
				if (bind != string.Empty)
				{
					colval = dr[bind].ToString();
					// Boolean fields are shown as yes/no text instead of True/False.
					if (bind != string.Empty && dr[bind] is bool)
					{
						colval = (bool)dr[bind] ? "Да" : "Нет";
					}
				}
				if (i == 0)
				{
					// Child rows get a "--" prefix in column 0 as the only visible indentation.
					item.Text = string.Format("{0}{1}", parentIndex == -1 ? string.Empty : "--", colval);
				}
				else
				{
					item.SubItems.Add(colval);
				}
			}
			// Key must be set before RefreshRow, because RefreshRow finds the DataRow by Key.
			item.Key = (int)dr[_primaryKey];
			// Marks the item expanded so that _fillTree expands each new top-level item right
			// away.
			item.IsExpanded = true;
			if (parentIndex == -1)
				Items.Add(item);
			else
				Items.Insert(parentIndex + 1, item);
			RefreshRow(item);
			return item;
		}
		/// <summary>
		/// Selects the rows of one parent, filtered and sorted with criteria rows first. Example:
		/// parent 0 and filter "X=1" give "[Parent] = 0 AND X=1", sorted by "Criteria DESC, Sort",
		/// or by the key column when there is no Sort column. Each root is appended and then
		/// expanded, so its direct children are inserted under it before the next root is appended.
		/// </summary>
		private void _fillTree(int parent)
		{
			DataRow[] rows = _table.Select(string.Format("[Parent] = {0}{1}", parent,
				_itemsFilter.Equals(string.Empty) ? _itemsFilter : string.Format(" AND {0}",
				_itemsFilter)), string.Format("Criteria DESC{0}", _table.Columns.Contains("Sort") ? ", Sort" : string.Format(", {0}", _primaryKey)));
			foreach (DataRow dr in rows)
			{
				TreeListViewItem t = AddRow(dr, -1);
				if (t.IsExpanded)
				{
					ExpandItem(t);
				}
			}
		}

		/// <summary>
		/// Rewrites every cell of a listed item from its DataRow. It also sets the red or black
		/// colour for required values, the number in column 1 and the icon, then refreshes the
		/// visible children. Requires bool Criteria and Required columns and an int Type column.
		/// Returns without change if the row is gone.
		/// </summary>
		private void RefreshRow(TreeListViewItem item)
		{
			DataRow dr = _table.Rows.Find(item.Key);
			if (dr == null) return;
			for (int i = 0; i < item.SubItems.Count; i++)
			{
				Column col = (Column)_columns[i];
				string bind = GetColumnBindingField(col, dr);
				string colval = string.Empty;
				if (bind.Equals(Attrib_ComboValue)) bind = "Attrib_TextValue";
				if (bind != string.Empty)
				{
					colval = dr[bind].ToString();

					if (dr[bind] is bool)
						colval = (bool)dr[bind] ? "Да" : "Нет";

					// Weight, unit and type name are blanked on rows whose Criteria flag is off.
					if (bind.Equals("Weight") || bind.Equals("Enum") || bind.Equals("Name"))
					{
						if (!(bool)dr["Criteria"])
						{
							colval = string.Empty;
						}
					}
				}
				if (i == 0)
				{
					item.Text = string.Format("{0}{1}", item.Parent == 0 ? string.Empty : "--", colval);
				}
				else
				{
					item.SubItems[i].Text = colval;
				}


				// Colour changes only on Attrib_TextValue cells of required rows. Type 2 is
				// excluded because its value column binds to Attrib_BoolValue. An empty or
				// whitespace value turns the row red.
				if ((bool)dr["Required"] && (int)dr["Type"] != 2 &&
					bind.Equals("Attrib_TextValue"))
				{
					if (colval.Trim().Equals(string.Empty))
					{
						item.ForeColor = Color.Red;
					}
					else
					{
						item.ForeColor = Color.Black;
					}
				}
			}
			// Column 1 always shows the item's 1-based position in the list.
			item.SubItems[1].Text = (item.Index + 1).ToString();
			DataRow[] rows = _table.Select(string.Format("[Parent] = {0}", dr[_primaryKey]));
			// Icon choice from children, the Criteria flag and expansion. Example: a criteria row
			// with children that is expanded gets 4, collapsed it gets 3; a criteria row without
			// children gets 5; other rows get 1 or 0 with children and 2 without.
			if (rows.Length != 0 && (bool)dr["Criteria"] && item.IsExpanded)
			{
				item.ImageIndex = 4;
			}
			else if (rows.Length != 0 && (bool)dr["Criteria"] && !item.IsExpanded)
			{
				item.ImageIndex = 3;
			}
			else if ((bool)dr["Criteria"])
			{
				item.ImageIndex = 5;
			}
			else if (rows.Length != 0 && item.IsExpanded)
			{
				item.ImageIndex = 1;
			}
			else if (rows.Length != 0 && !item.IsExpanded)
			{
				item.ImageIndex = 0;
			}
			else if (rows.Length == 0)
			{
				item.ImageIndex = 2;
			}
			else if (item.Parent == 0)
			{
				item.ImageIndex = 1;
			}

			// Only rows that are actually listed are refreshed, which happens only while this item
			// is expanded.
			if (item.IsExpanded)
			{
				foreach (TreeListViewItem i in Items)
				{
					if (i.Parent == item.Key)
					{
						RefreshRow(i);
					}
				}
			}
		}
		/// <summary>
		/// Removes the visible descendants depth-first, then clears IsExpanded and refreshes the
		/// item so its icon shows the collapsed state.
		/// </summary>
		private void UnExpandItem(TreeListViewItem item)
		{
			foreach (TreeListViewItem i in Items)
			{
				if (i.Parent == item.Key)
				{
					UnExpandItem(i);
					i.Remove();
				}
			}
			item.IsExpanded = false;
			RefreshRow(item);
		}
		/// <summary>
		/// Inserts the direct children, selected in key order, after the item. It does not check
		/// for children already listed, so SetValue collapses an item before expanding it again.
		/// </summary>
		private void ExpandItem(TreeListViewItem item)
		{
			DataRow[] rows = _table.Select(string.Format("[Parent] = {0}", item.Key), _primaryKey);
			foreach (DataRow dr in rows)
			{
				AddRow(dr, item.Index);
			}
			item.IsExpanded = true;
			RefreshRow(item);
		}
		/// <summary>
		/// Item index from the hit test on the last mouse move, or -1 when the pointer is over no
		/// item.
		/// </summary>
		public int ItemIndexUnderMouse { get; private set; }
		/// <summary>
		/// Linear search of the listed items by Key. Returns null for rows that are not shown, such
		/// as children of a collapsed parent.
		/// </summary>
		private TreeListViewItem FindItem(int ID)
		{
			foreach (TreeListViewItem item in Items)
			{
				if (ID == item.Key)
					return item;
			}
			return null;
		}

		private void _addTypedControl(Control c, string Type, string Field, bool system)
		{
			TypedControl tc;
			tc = new TypedControl();
			tc.BindingField = Field;
			tc.Control = c;
			tc.Type = Type;
			tc.IsSystem = system;
			_typedControls.Add(tc);
		}
		/// <summary>
		/// Public registration. The entry is not a system one, so ClearTypedControls removes it.
		/// Type is compared with the row-type column's string.
		/// </summary>
		public void AddTypedControl(Control c, string Type, string Field)
		{
			_addTypedControl(c, Type, Field, false);
		}
		/// <summary>
		/// Opens the editor for one cell. The column's binding field decides what is allowed: Name
		/// is never editable, and rows whose Criteria flag is off cannot edit CustomName, Weight or
		/// Enum. Type 4 rows open the address dialog instead. Otherwise every registered control
		/// matching the row type and field is shown.
		/// </summary>
		private void AddSubControl(TreeListViewItem item, int SubItem)
		{
			if (!_enableEdit) return;
			DataRow dr = _table.Rows.Find(item.Key);
			if (dr == null) return;

			string BindingField = string.Empty;
			for (int i = 0; i < _columns.Count; i++)
			{
				Column col = (Column)_columns[i];
				if (i == SubItem)
				{
					BindingField = GetColumnBindingField(col, dr);
					break;
				}
			}

			if (!(bool)dr["Criteria"])
			{
				if (BindingField.Equals("CustomName") || BindingField.Equals("Weight") || BindingField.Equals("Enum"))
				{
					return;
				}
			}
			if (BindingField.Equals("Name")) return;

			// The address branch works on the selected item rather than the item argument and
			// ignores the column. It saves both the display text and the SystemData form.
			if (AllowEditUsingKLADR())
			{
				if (SelectedItems.Count == 0) return;
				Velvotra.Messages.OrderDestinationAddress address;
				// Existing SystemData is parsed only when both it and the text value are
				// non-empty; otherwise the dialog starts empty.
				if (dr["Attrib_TextValue"].ToString() != string.Empty && dr["Attrib_TextValue"] != null &&
					dr["SystemData"].ToString() != string.Empty && dr["SystemData"] != null)
				{
					address = new Velvotra.Messages.OrderDestinationAddress(dr["SystemData"].ToString());
				}
				else
				{
					address = new Velvotra.Messages.OrderDestinationAddress();
				}
				using (System.Windows.Forms.Form f = new OrderDestinationAddressForm(address))
				{
					if (f.ShowDialog(this) == DialogResult.OK)
					{
						this.SetSelectedRowValue("Attrib_TextValue", ((OrderDestinationAddressForm)f).Address.GetFullAddress());
						this.SetSelectedRowValue("SystemData", ((OrderDestinationAddressForm)f).Address.GetDBFullAddress());
					}
				}
				return;
			}

			// Object rows never edit their text value; SetValue rejects the same write.
			if (dr[_rowTypeField].ToString().Equals(Criterias.CriteriaType.Object.ToString()) && BindingField.Equals("Attrib_TextValue"))
			{
				return;
			}


			bool added = false;
			for (int i = 0; i < _typedControls.Count; i++)
			{
				TypedControl tc = (TypedControl)_typedControls[i];

				if (tc.BindingField != BindingField) continue;
				if (tc.Type != dr[_rowTypeField].ToString()) continue;

				// The field is read from the row into the control before it is shown. Handlers are
				// attached here and detached by ClearControlEvents.
				Control c = tc.Control; c.Visible = true;
				if (c is TextBox)
				{
					((TextBox)c).BorderStyle = BorderStyle.FixedSingle;
					((TextBox)c).Text = dr[BindingField].ToString();
					((TextBox)c).Multiline = true;
					((TextBox)c).LostFocus += new EventHandler(c_LostFocus);
				}
				else if (c is ComboBox)
				{
					if (BindingField.Equals(Attrib_ComboValue)) BindingField = "Attrib_TextValue";
					string val = string.Empty;
					val = dr[BindingField].ToString();
					// A value that is not in the list is inserted at index 0 so it can be
					// selected. ClearControlEvents removes such an inserted non-empty entry again.
					if (!((ComboBox)c).Items.Contains(val))
					{
						((ComboBox)c).Items.Insert(0, val);
						if (!string.IsNullOrEmpty(val) && !_combosWithInsertedItem.Contains(c))
							_combosWithInsertedItem.Add(c);
					}
					// An inserted value sits at index 0, so this selects either it or the existing
					// list entry.
					int index = ((ComboBox)c).Items.IndexOf(val);
					((ComboBox)c).SelectedIndex = index;
					((ComboBox)c).SelectedIndexChanged += new EventHandler(c_SelectedIndexChanged);
					((ComboBox)c).TextChanged += new EventHandler(comboBox_TextChanged);
					((ComboBox)c).LostFocus += new EventHandler(c_LostFocus);
				}
				else if (c is CheckBox)
				{
					((CheckBox)c).Checked = (bool)dr[BindingField];
					((CheckBox)c).CheckedChanged += new EventHandler(c_CheckedChanged);
					((CheckBox)c).LostFocus += new EventHandler(c_LostFocus);
				}
				// KeyPress gives every editor the Enter-to-save and Escape-to-cancel handling in
				// c_KeyPress.
				c.KeyPress += new KeyPressEventHandler(c_KeyPress);
				SubControl sc = new SubControl(); sc.Control = c; sc.iSubItem = SubItem; sc.Item = item;
				_subControls.Add(sc);
				// Adding the control as a child shows it. Its bounds are not set here; the next
				// WM_PAINT in WndProc places it over the cell.
				Controls.Add(c);
				added = true;
				c.Focus();
			}
			// Enum cells never get a default editor.
			if (BindingField.Equals("Enum")) return;
			// When no registered control matches, this registers a new CheckBox for bool values or
			// a TextBox for others, then calls itself once more. The loop then finds the new
			// entry, which ends the recursion. Column 0, Criteria and unbound cells are excluded.
			if (!added && !BindingField.Equals("Criteria") && !BindingField.Equals(string.Empty) &&
				!BindingField.Equals(Attrib_ComboValue) && SubItem != 0)
			{
				Control c = new Control();
				if (dr[BindingField] is bool)
					c = new CheckBox();
				else
					c = new TextBox();

				AddTypedControl(c, dr[_rowTypeField].ToString(), BindingField);
				AddSubControl(item, SubItem);
			}
		}
		/// <summary>
		/// Opens editors for every column of the selected row. Address rows call AddSubControl
		/// once, because its address branch ignores the column and would otherwise open the dialog
		/// once per column.
		/// </summary>
		private void AddSubControlsForRow()
		{
			if (SelectedItems.Count == 0) return;
			TreeListViewItem item = (TreeListViewItem)SelectedItems[0];
			if (AllowEditUsingKLADR())
			{
				AddSubControl(item, 0);
				return;
			}
			for (int i = 0; i < item.SubItems.Count; i++)
			{
				AddSubControl(item, i);
			}
		}

		/// <summary>
		/// Detaches the handlers attached in AddSubControl; a newly created delegate removes one
		/// because delegates compare by target and method. It also removes a combo entry that was
		/// inserted at index 0.
		/// </summary>
		private void ClearControlEvents(Control c)
		{
			if (c is ComboBox)
			{
				((ComboBox)c).SelectedIndexChanged -= new EventHandler(c_SelectedIndexChanged);
				((ComboBox)c).TextChanged -= new EventHandler(comboBox_TextChanged);
				if (_combosWithInsertedItem.Contains(c))
				{
					_combosWithInsertedItem.Remove(c);
					((ComboBox)c).Items.RemoveAt(0);
				}
			}
			if (c is CheckBox)
			{
				((CheckBox)c).CheckedChanged -= new EventHandler(c_CheckedChanged);
			}
			c.KeyPress -= new KeyPressEventHandler(c_KeyPress);
		}
		/// <summary>
		/// Removes every on-screen editor entry that uses this control, without saving.
		/// </summary>
		private void DeleteControl(Control c)
		{
			for (int i = 0; i < _subControls.Count; i++)
			{
				SubControl sc = (SubControl)_subControls[i];
				if (sc.Control == c)
				{
					DeleteSubControl(sc);
				}
			}
		}
		/// <summary>
		/// Takes the editor out of the list and off the control, then detaches its handlers, which
		/// also removes any inserted combo entry.
		/// </summary>
		private void DeleteSubControl(SubControl sc)
		{
			_subControls.Remove(sc);
			this.Controls.Remove(sc.Control);
			ClearControlEvents(sc.Control);
		}
		/// <summary>
		/// Removes all editors belonging to one item, without saving.
		/// </summary>
		private void DeleteControls(TreeListViewItem item)
		{
			for (int i = _subControls.Count - 1; i >= 0; i--)
			{
				SubControl sc = (SubControl)_subControls[i];
				if (sc.Item == item)
				{
					_subControls.Remove(sc);
					this.Controls.Remove(sc.Control);
					ClearControlEvents(sc.Control);
				}
			}
		}
		/// <summary>
		/// Discards all open editors without writing their values.
		/// </summary>
		private void ClearSubControls()
		{
			// пройдемся в обратном порядке, чтобы удалить все элементы управления
			for (int i = _subControls.Count - 1; i >= 0; i--)
			{
				SubControl sc = (SubControl)_subControls[i];
				_subControls.Remove(sc);
				this.Controls.Remove(sc.Control);
				ClearControlEvents(sc.Control);
			}
		}
		/// <summary>
		/// Commits each open editor's value before removing it, so a selection change keeps edits.
		/// </summary>
		private void SetSubControlsValue()
		{
			// пройдемся в обратном порядке, чтобы удалить все элементы управления
			for (int i = _subControls.Count - 1; i >= 0; i--)
			{
				SubControl sc = (SubControl)_subControls[i];
				SetValue(sc.Control);
				DeleteSubControl(sc);
			}
		}
		/// <summary>
		/// Runs after the base paint. Any editor whose top, left or right edge differs from its
		/// computed cell rectangle is moved, so editors stay over their cells whenever the list
		/// repaints.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);

			// Listen for operating system messages.
			switch (m.Msg)
			{
				case WM_PAINT:
					foreach (SubControl sc in _subControls)
					{
						Rectangle rect;
						rect = GetSubitemBounds(sc.Item, sc.iSubItem);
						if (sc.Control.Bounds.Top != rect.Top || sc.Control.Bounds.Left != rect.Left || sc.Control.Bounds.Right != rect.Right)
						{
							sc.Control.Bounds = rect;
						}
					}
					break;
			}
		}


		/// <summary>
		/// Returns null with no selection. Maps the combo marker to Attrib_TextValue before reading
		/// the field.
		/// </summary>
		public object GetSelectedRowValue(string field)
		{
			if (SelectedItems.Count == 0) return null;
			TreeListViewItem item = (TreeListViewItem)SelectedItems[0];
			DataRow dr = _table.Rows.Find(item.Key);
			if (field.Equals(Attrib_ComboValue)) field = "Attrib_TextValue";
			return dr[field];
		}
		/// <summary>
		/// Writes through SetValue, so the same edit checks and validation apply, then redraws the
		/// row.
		/// </summary>
		public void SetSelectedRowValue(string field, object val)
		{
			if (SelectedItems.Count == 0) return;
			TreeListViewItem item = (TreeListViewItem)SelectedItems[0];
			DataRow dr = _table.Rows.Find(item.Key);
			SetValue(dr, field, val);
			RefreshRow(item);
		}

		/// <summary>
		/// Changing the selection commits any open editors.
		/// </summary>
		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);
			SetSubControlsValue();
		}
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			this.mouseX = e.X;
			this.mouseY = e.Y;
		}

		/// <summary>
		/// Hit-tests through DefWndProc using an unmanaged buffer, copies the result back and frees
		/// the buffer.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			LVHITTESTINFO lvh = new LVHITTESTINFO();
			lvh.pt = new System.Drawing.Point(e.X, e.Y);
			IntPtr Mem = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(LVHITTESTINFO)));
			Marshal.StructureToPtr(lvh, Mem, true);
			Message m = Message.Create(this.Handle, (int)Messages.LVM_SUBITEMHITTEST, new IntPtr(0), Mem);
			DefWndProc(ref m);
			lvh = (LVHITTESTINFO)Marshal.PtrToStructure(Mem, typeof(LVHITTESTINFO));
			Marshal.FreeHGlobal(Mem);

			this.ItemIndexUnderMouse = lvh.iItem;
		}
		/// <summary>
		/// Hit-tests at the stored mouse-down point. Column 0 toggles expansion; a bool field
		/// toggles its value; any other bound sub-item opens an editor.
		/// </summary>
		protected override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick(e);

			LVHITTESTINFO lvh = new LVHITTESTINFO();
			lvh.pt = new System.Drawing.Point(this.mouseX, this.mouseY);
			IntPtr Mem = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(LVHITTESTINFO)));
			Marshal.StructureToPtr(lvh, Mem, true);
			SendMessage(this.Handle, Messages.LVM_SUBITEMHITTEST, 0, Mem);
			lvh = (LVHITTESTINFO)Marshal.PtrToStructure(Mem, typeof(LVHITTESTINFO));
			Marshal.FreeHGlobal(Mem);

			if (lvh.iItem == -1)
				return;
			TreeListViewItem item = (TreeListViewItem)Items[lvh.iItem];

			if (lvh.iSubItem == 0)
			{
				if (item.IsExpanded)
				{
					UnExpandItem(item);
				}
				else
				{
					ExpandItem(item);
				}
			}

			// Columns 0 in both layouts is unbound, so after toggling, the empty binding below
			// ends the method.
			Column col = (Column)_columns[lvh.iSubItem];
			DataRow dr = _table.Rows.Find(item.Key);
			if (dr == null) return;
			string bind = GetColumnBindingField(col, dr);
			if (bind.Equals(Attrib_ComboValue)) bind = "Attrib_TextValue";
			if (bind.Equals(string.Empty)) return;
			if (dr[bind] is bool)
			{
				// A null value becomes false; false becomes true; true becomes false.
				SetValue(dr, bind, !dr.IsNull(bind) && !(bool)dr[bind]);
				RefreshRow(item);
			}
			if (lvh.iSubItem > 0 && !(dr[bind] is bool))
			{
				AddSubControl(item, lvh.iSubItem);
			}
		}
		/// <summary>
		/// Keeps typed text in the list as entry 0 and replaces any earlier inserted entry.
		/// Example: items {A,B}, typing "C" gives {C,A,B}; then "Cx" removes C and gives {Cx,A,B}.
		/// Whitespace-only text is ignored.
		/// </summary>
		private void comboBox_TextChanged(object sender, EventArgs e)
		{
			ComboBox cb = sender as ComboBox;
			if (string.IsNullOrEmpty(cb.Text.Trim())) return;
			if (!cb.Items.Contains(cb.Text))
			{
				if (_combosWithInsertedItem.Contains(cb))
					cb.Items.RemoveAt(0);
				else
					_combosWithInsertedItem.Add(cb);
				cb.Items.Insert(0, cb.Text);
			}
		}
		private void c_SelectedIndexChanged(object sender, EventArgs e)
		{
		}
		/// <summary>
		/// Losing focus commits the value and removes the editor.
		/// </summary>
		private void c_LostFocus(object sender, EventArgs e)
		{
			Control c = sender as Control;
			SetValue(c);
			DeleteControl(c);
		}
		/// <summary>
		/// Enter commits and closes the editor; Escape (27) closes it without saving.
		/// </summary>
		private void c_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
			{
				SetValue(sender as Control);

				DeleteControl(sender as Control);
			}
			if (e.KeyChar == 27)
			{
				DeleteControl(sender as Control);
			}
		}
		/// <summary>
		/// A checkbox commits as soon as it changes.
		/// </summary>
		private void c_CheckedChanged(object sender, EventArgs e)
		{
			CheckBox cb = sender as CheckBox;
			SetValue(cb);
			DeleteControl(cb);
		}
		/// <summary>
		/// Applies one edit to a row. Object rows reject Attrib_TextValue writes. Top-level Weight
		/// writes are accepted only on criteria-type rows, and must pass the single-weight check
		/// and then the table-wide sum check, or the old value is restored and a message is shown.
		/// The Criteria flag can change only on criteria types. Attrib_TextValue on flagged
		/// criteria rows is validated first. Any other write is stored directly.
		/// </summary>
		private void SetValue(DataRow dr, string Field, object val)
		{
			if (!_enableEdit) return;
			if (Field.Equals(Attrib_ComboValue)) Field = "Attrib_TextValue";
			if (dr[_rowTypeField].ToString().Equals(Criterias.CriteriaType.Object.ToString()) && Field.Equals("Attrib_TextValue"))
			{
				return;
			}
			// A null Parent or a Parent of 0 marks a top-level row. Weight writes on top-level
			// rows that are not criteria types are ignored.
			if (Field.Equals("Weight") && (dr.IsNull("Parent") || (int)dr["Parent"] == 0))
			{
                if (Criterias.TypeIsCriteria(dr[_rowTypeField].ToString()))
                {
                    string errorString;
                    if (Criterias.CheckCriteriaWeight(Criterias.TypeByString(dr[_rowTypeField].ToString()), val, 0, out errorString))
                    {
                        object oldval = dr[Field];
                        // Weight is stored as a decimal converted from the value's string form.
                        dr[Field] = Utils.StringToDecimal(val.ToString());
                        if (!Criterias.CheckCriteriaWeightSums(_table, 0, out errorString, _primaryKey))
                        {
                            System.Windows.Forms.MessageBox.Show(errorString);
                            dr[Field] = oldval;
                        }
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show(errorString);
                    }
                }
            }
			else
			{
				if (!Criterias.TypeIsCriteria(dr[_rowTypeField].ToString()) && Field.Equals("Criteria"))
				{
					return;
				}
				if (Criterias.TypeIsCriteria(dr[_rowTypeField].ToString()))
				{
					if ((bool)dr["Criteria"])
					{
						if (Field.Equals("Attrib_TextValue"))
						{
							string er;
							if (Criterias.CheckCriteriaValue(Criterias.TypeByString(dr[_rowTypeField].ToString()), val, out er))
							{
								dr[Field] = val;
							}
							else
								System.Windows.Forms.MessageBox.Show(er);
						}
						else
						{
							dr[Field] = val;
						}
					}
					else
						dr[Field] = val;
				}
				else
					dr[Field] = val;
			}
			// обновим текущий item
			TreeListViewItem i = this.FindItem((int)dr[_primaryKey]);
			// A row that is not listed gets no display update.
			if (i == null)
				return;

			// Setting the Criteria flag collapses and re-expands the item so that its children are
			// rebuilt; clearing it collapses them.
			if (Field.Equals("Criteria") && (bool)dr["Criteria"])
			{
				UnExpandItem(i);
				ExpandItem(i);
			}

			if (Field.Equals("Criteria") && !(bool)dr["Criteria"])
			{
				UnExpandItem(i);
			}
		}
		/// <summary>
		/// Gets the binding field from the first registry entry holding this control, finds the
		/// item from the first on-screen editor entry, reads the value by control kind and writes
		/// it. Shared controls are registered with a single field each, so the first match gives
		/// the right field.
		/// </summary>
		private void SetValue(Control c)
		{
			if (!_enableEdit) return;
			for (int i = 0; i < _typedControls.Count; i++)
			{
				TypedControl tc = (TypedControl)_typedControls[i];
				if (tc.Control == c)
				{
					// значит тып компонента совпадает, найдем его в привязках
					for (int k = 0; k < _subControls.Count; k++)
					{
						SubControl sc = (SubControl)_subControls[k];
						if (sc.Control == c)
						{
							DataRow dr = _table.Rows.Find(sc.Item.Key);
							if (dr == null) return;
							object val = null;
							if (c is ComboBox)
								val = ((ComboBox)c).Text;
							if (c is CheckBox)
								val = ((CheckBox)c).Checked;
							if (c is TextBox)
								val = ((TextBox)c).Text;
							string field = tc.BindingField;
							SetValue(dr, field, val);
							RefreshRow(sc.Item);
							return;
						}
					}
					return;
				}
			}
		}


		/// <summary>
		/// True only for selected rows of Type 1 or 3.
		/// </summary>
		public bool AllowEditAsText()
		{
			if (SelectedItems.Count == 0) return false;
			TreeListViewItem item = (TreeListViewItem)SelectedItems[0];
			DataRow dr = _table.Rows.Find(item.Key);
			if (dr == null) return false;
			if ((int)dr["Type"] == 1 || (int)dr["Type"] == 3) return true;
			return false;
		}
		/// <summary>
		/// True only for selected rows of Type 4, which edit through the address dialog.
		/// </summary>
		public bool AllowEditUsingKLADR()
		{
			// для адреса
			if (SelectedItems.Count == 0) return false;
			TreeListViewItem item = (TreeListViewItem)SelectedItems[0];
			DataRow dr = _table.Rows.Find(item.Key);
			if (dr == null) return false;
			if ((int)dr["Type"] == 4) return true;
			return false;
		}
		/// <summary>
		/// Deletes the item and its listed descendants, then renumbers column 1 for all items.
		/// </summary>
		public void DeleteItem(ListViewItem item)
		{
			DeleteItem((TreeListViewItem)item);
			NumerateItems();
		}
		/// <summary>
		/// False with no selection or a missing row; otherwise whether the row's type string counts
		/// as a criteria type.
		/// </summary>
		public bool SelectedNodeIsCriteria()
		{
			if (SelectedItems.Count == 0) return false;
			TreeListViewItem item = (TreeListViewItem)SelectedItems[0];
			DataRow dr = _table.Rows.Find(item.Key);
			if (dr == null) return false;
			return Criterias.TypeIsCriteria(dr[_rowTypeField].ToString());

		}
		/// <summary>
		/// Replaces both the descriptors and the headers. Column 1 is displayed first, so at least
		/// two columns are required.
		/// </summary>
		public void AddColumns(ArrayList columns)
		{
			_columns.Clear();
			Columns.Clear();
			for (int i = 0; i < columns.Count; i++)
			{
				_columns.Add(columns[i]);
				Columns.Add(((Column)columns[i]).Header);
			}
			this.Columns[1].DisplayIndex = 0;
		}
		/// <summary>
		/// Throws if there is no Criteria column. Returns with the previous data kept when the key
		/// or type field name is empty. Only rows whose Parent equals 0 become roots, because a
		/// null Parent does not match the Select expression.
		/// </summary>
		public void FillData(DataTable dt, string Key, string RowTypeField)
		{
			if (!dt.Columns.Contains("Criteria"))
			{
				throw new System.Exception("Таблица с данными должна содержать поле Criteria типа bit!");
			}
			if (Key.Equals(string.Empty) || RowTypeField.Equals(string.Empty))
			{
				return;
			}
			Items.Clear();
			_primaryKey = Key;
			_rowTypeField = RowTypeField;
			_table = dt;
			_fillTree(0);
		}
		/// <summary>
		/// Opens editors on every column of the selected row.
		/// </summary>
		public void BeginEditRow()
		{
			AddSubControlsForRow();
		}
		/// <summary>
		/// CompType 3 or 6 selects the eight-column layout; any other value selects the four-column
		/// one.
		/// </summary>
		public void CreateColumns(int CompType)
		{
			if (CompType == 3 || CompType == 6)
			{
				CreateCriteriaColumns();
			}
			else
			{
				CreateHeadColumns();
			}
		}
		/// <summary>
		/// Renumbers column 1 by list position after items are removed.
		/// </summary>
		private void NumerateItems()
		{
			for (int i = 0; i < Items.Count; i++)
			{
				Items[i].SubItems[1].Text = (i + 1).ToString();
			}
		}
	}
}
