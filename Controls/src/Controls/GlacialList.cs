// Stands in for the outside GlacialList list control (GlacialComponents), carried here in Velvotra.Controls: only the members the code uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Velvotra.Controls
{
	/// <summary>
	/// OnPaint reads only gridBoth, which draws horizontal and vertical lines, and Vertical, which
	/// draws vertical lines only; any other value draws no grid.
	/// </summary>
	public enum GLGridLines { gridBoth, gridNone, glNone, Vertical }

	public enum GLGridLineStyles { gridSolid, glGrid, Solid }

	public enum GLGridTypes { gridOnExists, glGrid, Columns }

	public enum SortTypes { MergeSort, SortByColumn }

	/// <summary>
	/// Chooses the cell editor ActivateEmbedded opens: ComboBox gives an editable combo,
	/// DropDownList a list-only combo, MultilineTextbox a multi-line box at least four rows tall,
	/// TextBox a single-line box; None disables editing for the column.
	/// </summary>
	public enum GLActivatedEmbeddedTypes { None, TextBox, ComboBox, MultilineTextbox, DropDownList }

	/// <summary>
	/// Колонка списка
	/// </summary>
	public class GLColumn
	{
		/// <summary>
		/// Width used when a constructor gets no width argument.
		/// </summary>
		private int _width = 100;

		/// <summary>
		/// Set by GLColumnCollection.Add; until then it is null, and changing Width repaints
		/// nothing.
		/// </summary>
		internal GlacialList Parent;

		public GLColumn()
		{
		}

		public GLColumn(string name, string text)
		{
			Name = name;
			Text = text;
		}

		public GLColumn(string name, string text, int width, ContentAlignment textAlignment)
			: this(name, text)
		{
			_width = width;
			TextAlignment = textAlignment;
		}

		public string Name { get; set; } = string.Empty;

		public string Text { get; set; } = string.Empty;

		public int Width
		{
			get { return _width; }
			// Resizing a column repaints the attached list, because header, cell and grid
			// positions are all cumulative sums of widths.
			set
			{
				_width = value;
				Parent?.Invalidate();
			}
		}

		public ContentAlignment TextAlignment { get; set; } = ContentAlignment.MiddleLeft;

		/// <summary>
		/// Ячейки колонки показывают флажок (GLSubItem.Checked)
		/// </summary>
		public bool CheckBoxes { get; set; }

		public ContentAlignment CheckBoxAlignment { get; set; } = ContentAlignment.MiddleLeft;

		public GLActivatedEmbeddedTypes ActivatedEmbeddedType { get; set; }

		/// <summary>
		/// Флажки колонки не переключаются
		/// </summary>
		public bool ReadOnly { get; set; }

		public object Tag { get; set; }
		public int ImageIndex { get; set; } = -1;
		public bool NumericSort { get; set; }
	}

	/// <summary>
	/// Колонки списка
	/// </summary>
	public class GLColumnCollection : IEnumerable
	{
		private readonly List<GLColumn> _columns = new List<GLColumn>();
		private readonly GlacialList _parent;

		internal GLColumnCollection(GlacialList parent)
		{
			_parent = parent;
		}

		public int Count => _columns.Count;

		public GLColumn this[int index] => _columns[index];

		public GLColumn this[string name] => _columns.Find(c => c.Name == name);

		/// <summary>
		/// Attaching the parent first lets later Width changes on this column repaint the list.
		/// </summary>
		public void Add(GLColumn column)
		{
			column.Parent = _parent;
			_columns.Add(column);
			_parent.Invalidate();
		}

		public void Add(string text, int width)
		{
			// Generated names count from 1; with two columns already present, the new column is
			// named Column3.
			Add(new GLColumn("Column" + (_columns.Count + 1), text, width, ContentAlignment.MiddleLeft));
		}

		public void Add(string text, int width, HorizontalAlignment alignment)
		{
			// HorizontalAlignment is mapped to the middle row of ContentAlignment, because the
			// text is always centred vertically.
			Add(new GLColumn("Column" + (_columns.Count + 1), text, width,
				alignment == HorizontalAlignment.Center ? ContentAlignment.MiddleCenter
				: alignment == HorizontalAlignment.Right ? ContentAlignment.MiddleRight : ContentAlignment.MiddleLeft));
		}

		public void AddRange(GLColumn[] columns)
		{
			foreach (GLColumn column in columns)
				Add(column);
		}

		public void Clear()
		{
			_columns.Clear();
			_parent.Invalidate();
		}

		public int GetColumnIndex(string name)
		{
			// Returns -1 when no column has that name; the string indexer above returns null
			// instead.
			return _columns.FindIndex(c => c.Name == name);
		}

		/// <summary>
		/// Растягивает последнюю колонку до правого края списка
		/// </summary>
		public void GrowLastColumn()
		{
			// With no columns there is nothing to stretch.
			if (_columns.Count == 0)
				return;
			int others = 0;
			for (int i = 0; i < _columns.Count - 1; i++)
				others += _columns[i].Width;
			// Example: RowsWidth 400 and other columns of 100 and 150 give the last column 150; if
			// the other columns already fill the width, the last column keeps its current width.
			int width = _parent.RowsWidth - others;
			if (width > 0)
				_columns[_columns.Count - 1].Width = width;
		}

		public IEnumerator GetEnumerator()
		{
			return _columns.GetEnumerator();
		}
	}

	/// <summary>
	/// Ячейка строки
	/// </summary>
	[TypeConverter(typeof(GLSubItemConverter))]
	public class GLSubItem
	{
		private string _text = string.Empty;
		private bool _checked;

		/// <summary>
		/// Back-reference set by the collection so that changes to Text, Checked or Control repaint
		/// the owning list.
		/// </summary>
		internal GLItem Item;
		public Color BackColor { get; set; }
		public Color ForeColor { get; set; }
		public bool ForceText { get; set; }
		public HorizontalAlignment ImageAlignment { get; set; }
		public int ImageIndex { get; set; } = -1;


		public string Text
		{
			get { return _text; }
			set
			{
				_text = value;
				Item?.Invalidate();
			}
		}

		public bool Checked
		{
			get { return _checked; }
			set
			{
				_checked = value;
				Item?.Invalidate();
			}
		}

		/// <summary>
		/// Элемент управления, показываемый в ячейке вместо текста
		/// </summary>
		public Control Control
		{
			get { return _control; }
			set
			{
				_control = value;
				Item?.Invalidate();
			}
		}
		private Control _control;
	}

	/// <summary>
	/// Ячейки строки; обращение по номеру за пределами списка добавляет пустые ячейки
	/// </summary>
	public class GLSubItemCollection : IEnumerable
	{
		private readonly List<GLSubItem> _subItems = new List<GLSubItem>();
		private readonly GLItem _item;

		internal GLSubItemCollection(GLItem item)
		{
			_item = item;
		}

		public int Count => _subItems.Count;

		public GLSubItem this[int index]
		{
			get
			{
				// Reading past the end creates empty cells; reading index 3 of an empty row
				// creates four cells, each bound to this row.
				while (_subItems.Count <= index)
					_subItems.Add(new GLSubItem { Item = _item });
				return _subItems[index];
			}
		}

		/// <summary>
		/// Ячейка колонки с указанным именем
		/// </summary>
		public GLSubItem this[string columnName] => this[_item.Parent.Columns.GetColumnIndex(columnName)];

		/// <summary>
		/// Cells added here get the row back-reference, so their later changes repaint the list
		/// like indexer-created cells do.
		/// </summary>
		public void AddRange(GLSubItem[] subItems) { foreach (GLSubItem subItem in subItems) { subItem.Item = _item; _subItems.Add(subItem); } }

		public void Add(string text)
		{
			// Appends after the cells already present, so its position is Count, not necessarily a
			// column index.
			_subItems.Add(new GLSubItem { Item = _item, Text = text });
		}

		public IEnumerator GetEnumerator()
		{
			return _subItems.GetEnumerator();
		}
	}

	/// <summary>
	/// Строка списка
	/// </summary>
	[TypeConverter(typeof(GLItemConverter))]
	public class GLItem
	{
		private bool _selected;

		/// <summary>
		/// Set by GLItemCollection.Add; a row not yet added has no list to repaint.
		/// </summary>
		internal GlacialList Parent;

		public GLItem()
		{
			SubItems = new GLSubItemCollection(this);
		}

		public GLItem(GlacialList parent)
			: this()
		{
			Parent = parent;
		}

		public GLSubItemCollection SubItems { get; }

		/// <summary>
		/// Text is the first cell, so reading it creates that cell if it is missing.
		/// </summary>
		public string Text { get => SubItems[0].Text; set => SubItems[0].Text = value; }

		public Color BackColor { get; set; }
		public Color ForeColor { get; set; }
		public Color RowBorderColor { get; set; }
		public int RowBorderSize { get; set; }

		public object Tag { get; set; }

		public bool Selected
		{
			get { return _selected; }
			set
			{
				_selected = value;
				Invalidate();
			}
		}

		internal void Invalidate()
		{
			Parent?.Invalidate();
		}
	}

	/// <summary>
	/// Строки списка
	/// </summary>
	public class GLItemCollection : IEnumerable
	{
		private readonly List<GLItem> _items = new List<GLItem>();
		private readonly GlacialList _parent;

		internal GLItemCollection(GlacialList parent)
		{
			_parent = parent;
		}

		public int Count => _items.Count;

		public GLItem this[int index] => _items[index];

		public void Add(GLItem item)
		{
			// Setting Parent lets the row and its cells repaint the list; ItemsChanged then
			// recomputes the scroll range for the new count.
			item.Parent = _parent;
			_items.Add(item);
			_parent.ItemsChanged();
		}

		public void AddRange(GLItem[] items)
		{
			foreach (GLItem item in items)
				Add(item);
		}

		public void Remove(GLItem item)
		{
			if (_items.Remove(item))
			{
				// The focused row is cleared when it is removed, so Shift-click and arrow keys
				// never start from a row that is no longer in the list.
				if (_parent.FocusedItem == item)
					_parent.FocusedItem = null;
				_parent.ItemsChanged();
			}
		}

		public void Clear()
		{
			_items.Clear();
			// Clearing the rows also drops the focused row, for the same reason as in Remove.
			_parent.FocusedItem = null;
			_parent.ItemsChanged();
		}

		public int FindItemIndex(GLItem item)
		{
			return _items.IndexOf(item);
		}

		public IEnumerator GetEnumerator()
		{
			return _items.GetEnumerator();
		}
	}

	/// <summary>
	/// Список с колонками, флажками в ячейках и выделением строк
	/// </summary>
	public class GlacialList : Control
	{
		/// <summary>
		/// The scroll bar's Value is the index of the top visible row; it stays hidden while every
		/// row fits.
		/// </summary>
		private readonly VScrollBar _scrollBar = new VScrollBar();
		/// <summary>
		/// Anchor for Shift-click range selection and the starting point for Up and Down keys.
		/// </summary>
		private GLItem _focusedItem;
		private int _headerHeight = 22;
		private int _itemHeight = 18;

		public GlacialList()
		{
			// Double buffering avoids flicker, because OnPaint clears and redraws everything;
			// ResizeRedraw repaints on resize; Selectable lets the list take focus for keyboard
			// input.
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
			Columns = new GLColumnCollection(this);
			Items = new GLItemCollection(this);
			_scrollBar.Dock = DockStyle.Right;
			_scrollBar.Visible = false;
			// Scrolling changes FirstVisible, so the whole list must repaint.
			_scrollBar.ValueChanged += (s, e) => Invalidate();
			Controls.Add(_scrollBar);
		}

		#region properties
		[Browsable(false)]
		public GLColumnCollection Columns { get; }

		[Browsable(false)]
		public GLItemCollection Items { get; }

		[Browsable(false)]
		public List<GLItem> SelectedItems
		{
			get
			{
				// A new list is built on each call by scanning every row, so changes to the result
				// do not affect selection.
				var result = new List<GLItem>();
				foreach (GLItem item in Items)
					if (item.Selected)
						result.Add(item);
				return result;
			}
		}

		[Browsable(false)]
		public List<int> SelectedIndicies
		{
			get
			{
				var result = new List<int>();
				for (int i = 0; i < Items.Count; i++)
					if (Items[i].Selected)
						result.Add(i);
				return result;
			}
		}

		[Browsable(false)]
		public GLItem FocusedItem
		{
			get { return _focusedItem; }
			set
			{
				// Repaints because the focus rectangle is drawn around the focused row.
				_focusedItem = value;
				Invalidate();
			}
		}

		public bool AllowMultiselect { get; set; }

		public bool LockControlIfReadOnly { get; set; }

		public bool AllowColumnResize { get; set; }

		public bool AutoHeight { get; set; }

		public bool FullRowSelect { get; set; } = true;

		public bool Selectable { get; set; } = true;

		/// <summary>
		/// Флажки в ячейках не переключаются
		/// </summary>
		public bool ReadOnly { get; set; }

		public Color AlternateBackground { get; set; } = Color.DarkGreen;

		/// <summary>
		/// Чётные строки закрашиваются цветом AlternateBackground
		/// </summary>
		public bool AlternatingColors { get; set; }

		public Color GridColor { get; set; } = Color.LightGray;

		public GLGridLines GridLines { get; set; }

		public GLGridLineStyles GridLineStyle { get; set; }

		public GLGridTypes GridTypes { get; set; }

		public Color HotTrackingColor { get; set; }

		public int HoverTime { get; set; }

		public ImageList ImageList { get; set; }

		public Color SelectedTextColor { get; set; } = Color.White;

		public Color SelectionColor { get; set; } = Color.DarkBlue;

		public SortTypes SortType { get; set; }

		public Color SuperFlatHeaderColor { get; set; }

		public int HeaderHeight
		{
			get { return _headerHeight; }
			set
			{
				_headerHeight = value;
				// Header height changes how many rows fit, so the scroll range is recomputed.
				ItemsChanged();
			}
		}

		public int ItemHeight
		{
			get { return _itemHeight; }
			set
			{
				_itemHeight = value;
				// Row height changes how many rows fit and where each row is, so the scroll range
				// is recomputed.
				ItemsChanged();
			}
		}

		/// <summary>
		/// Ширина рамки вокруг списка
		/// </summary>
		[Browsable(false)]
		public int BorderPadding => 2;

		/// <summary>
		/// Row area width: the client width less the border on both sides and, when shown, the
		/// scroll bar.
		/// </summary>
		internal int RowsWidth => ClientSize.Width - 2 * BorderPadding - (_scrollBar.Visible ? _scrollBar.Width : 0);
		#endregion properties

		internal void ItemsChanged()
		{
			// Example: client height 206, header 22, rows 18 gives (206 - 4 - 22) / 18 = 10
			// visible rows; at least 1 is assumed even when the list is too short to show any.
			int visibleRows = Math.Max(1, (ClientSize.Height - 2 * BorderPadding - HeaderHeight) / ItemHeight);
			_scrollBar.Visible = Items.Count > visibleRows;
			// With Maximum at Count - 1 and LargeChange at the visible row count, the largest
			// reachable Value is Count - visible, so the last page shows the last rows; 50 rows
			// with 10 visible stop at 40.
			_scrollBar.Maximum = Math.Max(0, Items.Count - 1);
			_scrollBar.LargeChange = visibleRows;
			// Once every row fits, scrolling resets to the top so no rows stay hidden above.
			if (!_scrollBar.Visible)
				_scrollBar.Value = 0;
			Invalidate();
		}

		protected override void OnResize(EventArgs e)
		{
			// The visible row count depends on the height, so the scroll bar is updated before the
			// base resize handling.
			ItemsChanged();
			base.OnResize(e);
		}

		/// <summary>
		/// Index of the top drawn row; 0 while the scroll bar is hidden, whatever its last Value
		/// was.
		/// </summary>
		private int FirstVisible => _scrollBar.Visible ? _scrollBar.Value : 0;

		/// <summary>
		/// Example: with the border 2 and header 22, rows start at y = 24; y = 60 gives
		/// FirstVisible + (60 - 24) / 18 = FirstVisible + 2. Clicks on the header or below the last
		/// row give -1.
		/// </summary>
		private int RowAt(int y)
		{
			int top = BorderPadding + HeaderHeight;
			if (y < top)
				return -1;
			int index = FirstVisible + (y - top) / ItemHeight;
			return index < Items.Count ? index : -1;
		}

		/// <summary>
		/// Walks the cumulative column widths from the left border and returns the first column
		/// whose right edge is past x; -1 means right of the last column.
		/// </summary>
		private int ColumnAt(int x)
		{
			int left = BorderPadding;
			for (int i = 0; i < Columns.Count; i++)
			{
				left += Columns[i].Width;
				if (x < left)
					return i;
			}
			return -1;
		}

		#region painting
		/// <summary>
		/// Painting runs in this order: headers, visible rows, placing cell controls, grid lines
		/// over the rows, then the outer sunken border.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.Clear(BackColor);
			int rowsRight = BorderPadding + RowsWidth;
			int x = BorderPadding;
			int top = BorderPadding + HeaderHeight;

			// Заголовки колонок
			foreach (GLColumn column in Columns)
			{
				var rect = new Rectangle(x, BorderPadding, column.Width, HeaderHeight);
				g.FillRectangle(SystemBrushes.Control, rect);
				ControlPaint.DrawBorder3D(g, rect, Border3DStyle.RaisedInner);
				DrawText(g, column.Text, rect, column.TextAlignment, SystemColors.ControlText);
				x += column.Width;
			}

			// Строки
			var shownControls = new Dictionary<Control, Rectangle>();
			int rowsBottom = top;
			// Rows are drawn from FirstVisible until the list ends or the next row would start
			// below the client area.
			for (int i = FirstVisible; i < Items.Count && rowsBottom < ClientSize.Height; i++)
			{
				GLItem item = Items[i];
				var rowRect = new Rectangle(BorderPadding, rowsBottom, RowsWidth, ItemHeight);
				// Selection colour takes precedence over the alternate colour; alternate rows are
				// those at odd indices, the second, fourth and so on.
				if (item.Selected || (AlternatingColors && i % 2 == 1))
					using (var brush = new SolidBrush(item.Selected ? SelectionColor : AlternateBackground))
						g.FillRectangle(brush, rowRect);
				Color textColor = item.Selected ? SelectedTextColor : ForeColor;
				x = BorderPadding;
				for (int c = 0; c < Columns.Count; c++)
				{
					GLColumn column = Columns[c];
					var cell = new Rectangle(x, rowsBottom, column.Width, ItemHeight);
					// The indexer pads the row's cells, so every column gets a cell even if fewer
					// were added.
					GLSubItem subItem = item.SubItems[c];
					// A cell with its own control draws nothing here; the control and its
					// rectangle are collected and placed after the rows.
					if (subItem.Control != null)
						shownControls.Add(subItem.Control, cell);
					else if (column.CheckBoxes)
					{
						var box = Align(new Size(13, 13), cell, column.CheckBoxAlignment);
						ControlPaint.DrawCheckBox(g, box, subItem.Checked ? ButtonState.Checked : ButtonState.Normal);
					}
					else
						DrawText(g, subItem.Text, cell, column.TextAlignment, textColor);
					x += column.Width;
				}
				// The focus rectangle appears only while the list itself has focus, which is why
				// focus changes trigger a repaint.
				if (item == _focusedItem && Focused)
					ControlPaint.DrawFocusRectangle(g, rowRect);
				rowsBottom += ItemHeight;
			}

			// Controls of rows no longer drawn (scrolled out or removed) are hidden here, because
			// they are missing from this pass's set.
			PlaceCellControls(shownControls);

			// Сетка: только по существующим строкам
			if (GridLines == GLGridLines.gridBoth || GridLines == GLGridLines.Vertical)
				using (var pen = new Pen(GridColor))
				{
					// Horizontal lines are drawn only for gridBoth, on the last pixel row of each
					// drawn row (y - 1), and stop at the last drawn row instead of filling the
					// empty area.
					for (int y = top + ItemHeight; y <= rowsBottom && GridLines == GLGridLines.gridBoth; y += ItemHeight)
						g.DrawLine(pen, BorderPadding, y - 1, rowsRight, y - 1);
					x = BorderPadding;
					foreach (GLColumn column in Columns)
					{
						x += column.Width;
						// Vertical lines sit on the last pixel column of each column and run only
						// as far down as the drawn rows.
						g.DrawLine(pen, x - 1, top, x - 1, rowsBottom);
					}
				}

			ControlPaint.DrawBorder3D(g, ClientRectangle, Border3DStyle.Sunken);
			base.OnPaint(e);
		}

		private void DrawText(Graphics g, string text, Rectangle rect, ContentAlignment alignment, Color color)
		{
			TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;
			// ContentAlignment values are single bits, so masking with the three centre or three
			// right values tests the horizontal part whatever the vertical part is.
			if ((alignment & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0)
				flags |= TextFormatFlags.HorizontalCenter;
			else if ((alignment & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0)
				flags |= TextFormatFlags.Right;
			// Text is inset 2 pixels on each side so it does not touch the cell edges or grid
			// lines.
			rect.Inflate(-2, 0);
			TextRenderer.DrawText(g, text, Font, rect, color, flags);
		}

		/// <summary>
		/// Example: a 13x13 box in a cell 100 wide and 18 high at (0, 24), centred, lands at x =
		/// 43, y = 24 + 2 = 26; left alignment uses a 2-pixel inset from the left, right alignment
		/// one from the right.
		/// </summary>
		private static Rectangle Align(Size size, Rectangle cell, ContentAlignment alignment)
		{
			int x = cell.X + 2;
			if ((alignment & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0)
				x = cell.X + (cell.Width - size.Width) / 2;
			else if ((alignment & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0)
				x = cell.Right - size.Width - 2;
			return new Rectangle(new Point(x, cell.Y + (cell.Height - size.Height) / 2), size);
		}
		#endregion painting

		/// <summary>
		/// Показывает элементы ячеек (GLSubItem.Control) видимых строк поверх их ячеек, прочие прячет
		/// </summary>
		private void PlaceCellControls(Dictionary<Control, Rectangle> shown)
		{
			// Iterates over a copy because controls are removed from the set inside the loop.
			foreach (Control control in new List<Control>(_cellControls))
				if (!shown.ContainsKey(control))
				{
					control.Visible = false;
					_cellControls.Remove(control);
				}
			foreach (KeyValuePair<Control, Rectangle> pair in shown)
			{
				// A cell control is made a child of the list the first time it is shown, so it is
				// drawn and positioned inside the list.
				if (pair.Key.Parent != this)
					Controls.Add(pair.Key);
				_cellControls.Add(pair.Key);
				Rectangle cell = pair.Value;
				cell.Inflate(-1, -1);
				// Bounds are assigned only when they differ, so repeated paints do not keep moving
				// a control that is already in place.
				if (pair.Key.Bounds != cell)
					pair.Key.Bounds = cell;
				pair.Key.Visible = true;
			}
		}
		/// <summary>
		/// Cell controls placed by the last paint; used to hide those that are no longer shown.
		/// </summary>
		private readonly HashSet<Control> _cellControls = new HashSet<Control>();

		#region embedded editors
		/// <summary>
		/// Редактор ячейки создан и показан; обработчик может заполнить его (например, список ComboBox)
		/// </summary>
		public event EmbeddedControlEventHandler EmbeddedControlActivating;

		/// <summary>
		/// Редактор ячейки закрывается; при Success текст редактора уже записан в ячейку
		/// </summary>
		public event EmbeddedControlEventHandler EmbeddedControlDeactivating;

		/// <summary>
		/// State of the one open cell editor; _embedded is null when none is open.
		/// </summary>
		private Control _embedded;
		private GLItem _embeddedItem;
		private int _embeddedColumn;

		/// <summary>
		/// Builds the editor named by the column's ActivatedEmbeddedType, sizes it to the cell,
		/// records which row and column it edits, and gives it focus; it stays open until
		/// DestroyActivatedEmbedded runs.
		/// </summary>
		private void ActivateEmbedded(GLItem item, int column, Rectangle cell)
		{
			GLActivatedEmbeddedTypes type = Columns[column].ActivatedEmbeddedType;
			Control editor;
			if (type == GLActivatedEmbeddedTypes.ComboBox || type == GLActivatedEmbeddedTypes.DropDownList)
				editor = new ComboBox { DropDownStyle = type == GLActivatedEmbeddedTypes.DropDownList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown };
			else
				editor = new TextBox { Multiline = type == GLActivatedEmbeddedTypes.MultilineTextbox, BorderStyle = BorderStyle.FixedSingle };
			editor.Text = item.SubItems[column].Text;
			if (type == GLActivatedEmbeddedTypes.MultilineTextbox)
				cell.Height = Math.Max(cell.Height, ItemHeight * 4);
			editor.Bounds = cell;
			_embedded = editor;
			_embeddedItem = item;
			_embeddedColumn = column;
			Controls.Add(editor);
			// The event is raised after the editor has been added and filled with the cell text,
			// so a handler can fill a ComboBox list before the preselection below.
			EmbeddedControlActivating?.Invoke(this, new EmbeddedControlEventArgs(editor, item, column, false));
			if (editor is ComboBox && ((ComboBox)editor).SelectedIndex < 0)
				((ComboBox)editor).SelectedIndex = ((ComboBox)editor).FindStringExact(item.SubItems[column].Text);
			editor.KeyDown += EmbeddedKeyDown;
			// Losing focus commits the edit; the check against _embedded stops a second close of
			// an editor that is already closing.
			editor.LostFocus += (s, e) => { if (_embedded == s) DestroyActivatedEmbedded(true); };
			editor.Focus();
		}

		private void EmbeddedKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
				DestroyActivatedEmbedded(false);
			else if (e.KeyCode == Keys.Enter && !(sender is TextBox && ((TextBox)sender).Multiline && !e.Control))
				DestroyActivatedEmbedded(true);
			else
				return;
			// Marking the key handled and suppressing KeyPress stops the closing key from also
			// reaching the editor, for example as a new line.
			e.Handled = e.SuppressKeyPress = true;
		}

		/// <summary>
		/// Закрывает открытый редактор ячейки; при success его текст записывается в ячейку
		/// </summary>
		public void DestroyActivatedEmbedded(bool success)
		{
			Control editor = _embedded;
			if (editor == null)
				return;
			// _embedded is cleared before anything else, so the LostFocus raised while the editor
			// is removed or focus moves finds it closed and does not save a second time.
			_embedded = null;
			if (success)
				_embeddedItem.SubItems[_embeddedColumn].Text = editor.Text;
			EmbeddedControlDeactivating?.Invoke(this, new EmbeddedControlEventArgs(editor, _embeddedItem, _embeddedColumn, success));
			Controls.Remove(editor);
			editor.Dispose();
			// Focus returns to the list so keyboard navigation continues after editing.
			Focus();
		}
		#endregion embedded editors

		#region mouse and keyboard
		protected override void OnMouseDown(MouseEventArgs e)
		{
			Focus();
			// Any open editor is saved before the click is processed, including a click on another
			// cell.
			DestroyActivatedEmbedded(true);
			int index = RowAt(e.Y);
			if (index >= 0)
			{
				GLItem item = Items[index];
				int column = ColumnAt(e.X);
				// An editor opens only on a left click in an editable column on a row already
				// selected, so the first click selects the row and the second opens the editor.
				if (column >= 0 && Columns[column].ActivatedEmbeddedType != GLActivatedEmbeddedTypes.None && !ReadOnly && !Columns[column].ReadOnly
					&& item.Selected && e.Button == MouseButtons.Left)
				{
					int left = BorderPadding;
					for (int c = 0; c < column; c++)
						left += Columns[c].Width;
					int top = BorderPadding + HeaderHeight + (index - FirstVisible) * ItemHeight;
					ActivateEmbedded(item, column, new Rectangle(left, top, Columns[column].Width, ItemHeight));
					// After opening an editor the method returns early, so checkboxes, selection
					// and focus stay unchanged.
					base.OnMouseDown(e);
					return;
				}
				// A click on a checkbox column toggles the cell and then goes on to the normal
				// selection below.
				if (column >= 0 && Columns[column].CheckBoxes && !ReadOnly && !Columns[column].ReadOnly)
					item.SubItems[column].Checked = !item.SubItems[column].Checked;

				// Ctrl toggles one row; Shift selects the range from the focused row to the
				// clicked one and deselects the rest; a plain click selects only the clicked row.
				// Each case makes the clicked row the focused one.
				if (AllowMultiselect && (ModifierKeys & Keys.Control) != 0)
					item.Selected = !item.Selected;
				else if (AllowMultiselect && (ModifierKeys & Keys.Shift) != 0 && _focusedItem != null && _focusedItem.Parent == this)
					SelectRange(Items.FindItemIndex(_focusedItem), index);
				else
					SelectOnly(item);
				FocusedItem = item;
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			if (_scrollBar.Visible)
				_scrollBar.Value = Math.Max(0, Math.Min(_scrollBar.Maximum - _scrollBar.LargeChange + 1, _scrollBar.Value - Math.Sign(e.Delta) * 3));
			base.OnMouseWheel(e);
		}

		protected override bool IsInputKey(Keys keyData)
		{
			// Arrow keys would otherwise be taken as focus-navigation keys by the form; claiming
			// Up and Down delivers them to OnKeyDown.
			return keyData == Keys.Up || keyData == Keys.Down || base.IsInputKey(keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.Handled || Items.Count == 0 || (e.KeyCode != Keys.Up && e.KeyCode != Keys.Down))
				return;
			// With no focused row the index starts at -1, so Down selects the first row; Up gives
			// -2, which is clamped to 0.
			int index = _focusedItem == null ? -1 : Items.FindItemIndex(_focusedItem);
			index = Math.Max(0, Math.Min(Items.Count - 1, index + (e.KeyCode == Keys.Down ? 1 : -1)));
			SelectOnly(Items[index]);
			FocusedItem = Items[index];
			// When the new row is outside the visible window, the list scrolls so that row is at
			// the top, limited to the last full page; moving Down from row 9 with 10 visible rows
			// at Value 0 sets Value to 10.
			if (_scrollBar.Visible && (index < _scrollBar.Value || index >= _scrollBar.Value + _scrollBar.LargeChange))
				_scrollBar.Value = Math.Max(0, Math.Min(index, _scrollBar.Maximum - _scrollBar.LargeChange + 1));
		}

		protected override void OnGotFocus(EventArgs e)
		{
			// Repaints so the focus rectangle appears; OnLostFocus below repaints so it
			// disappears.
			Invalidate();
			base.OnGotFocus(e);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			Invalidate();
			base.OnLostFocus(e);
		}

		private void SelectOnly(GLItem selected)
		{
			foreach (GLItem item in Items)
				item.Selected = item == selected;
		}

		private void SelectRange(int from, int to)
		{
			for (int i = 0; i < Items.Count; i++)
				Items[i].Selected = i >= Math.Min(from, to) && i <= Math.Max(from, to);
		}
		#endregion mouse and keyboard
	}
}
