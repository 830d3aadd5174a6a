using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Velvotra.Controls
{
	/// <summary>
	/// Выпадающий список с флажками: в поле — отмеченные пункты через запятую, по кнопке
	/// раскрывается список lv. Внешний флажок CheckBoxForAllCheck отмечает/снимает все пункты,
	/// кнопка BoldStyleUpdateButton выделяется жирным, пока выбор изменён.
	/// </summary>
	public class UC_ComboCheckBox : UserControl
	{
		public ListView lv;

		private readonly TextBox _text;
		private readonly Button _dropButton;
		private readonly ToolStripDropDown _dropDown;
		private CheckBox _checkBoxForAllCheck;
		private bool _settingAll;

		public event EventHandler CheckedChanged;

		public UC_ComboCheckBox()
		{
			lv = new UC_CheckedListBox();
			_text = new TextBox { ReadOnly = true, Dock = DockStyle.Fill, BackColor = SystemColors.Window };
			_dropButton = new Button { Text = "▼", Dock = DockStyle.Right, Width = 20 };
			Controls.Add(_text);
			Controls.Add(_dropButton);
			Height = _text.Height;

			_dropDown = new ToolStripDropDown { Padding = Padding.Empty };
			_dropDown.Items.Add(new ToolStripControlHost(lv) { Padding = Padding.Empty, Margin = Padding.Empty, AutoSize = false });

			_dropButton.Click += (s, e) => ShowDropDown();
			_text.Click += (s, e) => ShowDropDown();
			lv.ItemChecked += ListItemChecked;
			lv.MouseUp += (s, e) =>
			{
				if (EnableInverse && e.Button == MouseButtons.Right)
					Inverse();
			};
		}

		public bool AutoGenerateEventForCheckAllBox { get; set; }

		/// <summary>Кнопка, выделяемая жирным после изменения выбора</summary>
		public Button BoldStyleUpdateButton { get; set; }

		/// <summary>Флажок «все»: отмечает или снимает все пункты</summary>
		public CheckBox CheckBoxForAllCheck
		{
			get { return _checkBoxForAllCheck; }
			set
			{
				if (_checkBoxForAllCheck != null)
					_checkBoxForAllCheck.CheckedChanged -= CheckAllChanged;
				_checkBoxForAllCheck = value;
				if (_checkBoxForAllCheck != null && AutoGenerateEventForCheckAllBox)
					_checkBoxForAllCheck.CheckedChanged += CheckAllChanged;
			}
		}

		public int DropHeigth { get; set; } = 142;

		/// <summary>Высота списка по числу пунктов, но не больше DropHeigthMax</summary>
		public bool DropHeigthAuto { get; set; }

		public int DropHeigthMax { get; set; } = 600;

		/// <summary>Правая кнопка мыши в списке обращает отметки</summary>
		public bool EnableInverse { get; set; }

		public bool FirstColumnWidthAuto { get; set; }

		/// <summary>Добавка к ширине выпадающего списка</summary>
		public int WidthOffset { get; set; }

		private void ShowDropDown()
		{
			int height = DropHeigth;
			if (DropHeigthAuto && lv.Items.Count > 0)
				height = Math.Min(DropHeigthMax, lv.Items.Count * lv.GetItemRect(0).Height + 4);
			var host = (ToolStripControlHost)_dropDown.Items[0];
			host.Size = new Size(Width + WidthOffset, height);
			if (FirstColumnWidthAuto && lv.Columns.Count > 0)
				lv.Columns[0].Width = lv.ClientSize.Width;
			_dropDown.Show(this, new Point(0, Height));
		}

		private void ListItemChecked(object sender, ItemCheckedEventArgs e)
		{
			_text.Text = string.Join(", ", lv.CheckedItems.Cast<ListViewItem>().Select(x => x.Text));
			if (_settingAll)
				return;
			if (BoldStyleUpdateButton != null)
				BoldStyleUpdateButton.Font = new Font(BoldStyleUpdateButton.Font, FontStyle.Bold);
			CheckedChanged?.Invoke(this, EventArgs.Empty);
		}

		private void CheckAllChanged(object sender, EventArgs e)
		{
			SetAll(_ => _checkBoxForAllCheck.Checked);
		}

		private void Inverse()
		{
			SetAll(item => !item.Checked);
		}

		private void SetAll(Func<ListViewItem, bool> check)
		{
			_settingAll = true;
			try
			{
				foreach (ListViewItem item in lv.Items)
					item.Checked = check(item);
			}
			finally
			{
				_settingAll = false;
			}
			if (BoldStyleUpdateButton != null)
				BoldStyleUpdateButton.Font = new Font(BoldStyleUpdateButton.Font, FontStyle.Bold);
			CheckedChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}
