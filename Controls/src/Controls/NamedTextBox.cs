/*
 * Shows a grey hint in an empty, unfocused box by writing the hint into the base text and tracking
 * that state in one flag. Entering the box removes the hint, leaving it restores it, and the
 * overridden Text never exposes it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Velvotra.Controls
{
	/// <summary>
	/// Поле ввода, в котором, пока оно пусто и не в фокусе, серым показана подсказка InitialText.
	/// Text подсказку не возвращает.
	/// </summary>
	public class NamedTextBox : TextBox
	{
		private string _initialText = "";
		private bool _showsInitial;

		public string InitialText
		{
			get { return _initialText; }
			set
			{
				_initialText = value ?? "";
				if (_showsInitial) base.Text = _initialText;
				else ShowInitialText();
			}
		}

		public override string Text
		{
			// While the hint is displayed, base.Text holds the hint, so callers get an empty
			// string instead.
			get { return _showsInitial ? "" : base.Text; }
			set
			{
				// The hint is removed first so that assigning the new value replaces it; the hint
				// comes back only if the new value is empty and the box is unfocused.
				HideInitialText();
				base.Text = value;
				if (!Focused) ShowInitialText();
			}
		}

		protected override void OnEnter(EventArgs e)
		{
			HideInitialText();
			base.OnEnter(e);
		}

		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			ShowInitialText();
		}

		private void ShowInitialText()
		{
			// No hint is shown when one is already showing, when the box has real text, or when
			// the hint is empty.
			if (_showsInitial || base.Text.Length > 0 || _initialText.Length == 0) return;
			_showsInitial = true;
			ForeColor = SystemColors.GrayText;
			base.Text = _initialText;
		}

		private void HideInitialText()
		{
			if (!_showsInitial) return;
			_showsInitial = false;
			base.Text = "";
			ForeColor = SystemColors.WindowText;
		}
	}
}
