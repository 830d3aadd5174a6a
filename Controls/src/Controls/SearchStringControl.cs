using System;
using System.Drawing;
using System.Windows.Forms;

namespace Velvotra.Controls
{
	/// <summary>
	/// Строка поиска: по Enter или через AutoApplyInterval мс после ввода вызывает Apply;
	/// стрелка вниз передаёт фокус связанному элементу (Friend).
	/// Пока строка пуста и не в фокусе, в ней серым показан InitialText.
	/// </summary>
	public class SearchStringControl : UserControl
	{
		private readonly TextBox _textBox;
		private readonly Timer _timer;
		private string _initialText = "";
		private bool _showsInitial;

		public event EventHandler Apply;

		public SearchStringControl()
		{
			_textBox = new TextBox { Dock = DockStyle.Fill };
			_timer = new Timer { Interval = 1000 };
			_timer.Tick += (s, e) => DoApply();
			_textBox.TextChanged += (s, e) =>
			{
				if (_showsInitial) return;
				_timer.Stop();
				if (AutoApplyInterval > 0) _timer.Start();
			};
			_textBox.KeyDown += TextBoxKeyDown;
			_textBox.Enter += (s, e) => HideInitialText();
			_textBox.Leave += (s, e) => ShowInitialText();
			Controls.Add(_textBox);
			Padding = new Padding(2);
		}

		/// <summary>Задержка автоприменения после ввода, мс (0 — только по Enter).</summary>
		public int AutoApplyInterval
		{
			get { return _autoApplyInterval; }
			set
			{
				_autoApplyInterval = value;
				_timer.Stop();
				if (value > 0) _timer.Interval = value;
			}
		}
		private int _autoApplyInterval = 1000;

		/// <summary>Элемент, получающий фокус по стрелке вниз.</summary>
		public Control Friend { get; set; }

		/// <summary>Подсказка, показываемая в пустой строке.</summary>
		public string InitialText
		{
			get { return _initialText; }
			set
			{
				_initialText = value ?? "";
				ShowInitialText();
			}
		}

		public override string Text
		{
			get { return _showsInitial ? "" : _textBox.Text; }
			set
			{
				HideInitialText();
				_textBox.Text = value;
				_timer.Stop();
				if (!_textBox.Focused) ShowInitialText();
			}
		}

		public bool IsEmpty
		{
			get { return Text.Length == 0; }
		}

		/// <summary>Переводит фокус в строку и дописывает в неё введённый символ.</summary>
		public void SetFocus(char c)
		{
			_textBox.Focus();
			HideInitialText();
			_textBox.Text += c;
			_textBox.SelectionStart = _textBox.Text.Length;
		}

		private void TextBoxKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				DoApply();
				e.Handled = e.SuppressKeyPress = true;
			}
			else if (e.KeyCode == Keys.Down && Friend != null)
			{
				Friend.Focus();
				e.Handled = true;
			}
		}

		private void DoApply()
		{
			_timer.Stop();
			if (Apply != null) Apply(this, EventArgs.Empty);
		}

		private void ShowInitialText()
		{
			if (_showsInitial || _textBox.Text.Length > 0 || _initialText.Length == 0) return;
			_showsInitial = true;
			_textBox.ForeColor = SystemColors.GrayText;
			_textBox.Text = _initialText;
		}

		private void HideInitialText()
		{
			if (!_showsInitial) return;
			_textBox.Text = "";
			_textBox.ForeColor = SystemColors.WindowText;
			_showsInitial = false;
		}
	}
}
