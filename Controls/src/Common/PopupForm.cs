/*
 * A fixed-size modal dialog centred on its parent. The caption constructor docks the given control
 * to fill the form above a strip with OK and Cancel buttons, which also serve as the Enter and
 * Escape buttons.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Velvotra.Common
{
	/// <summary>
	/// Диалог, показывающий переданный элемент управления с кнопками OK и «Отмена».
	/// Без элемента — пустое окно, которое вызывающий заполняет сам.
	/// </summary>
	public class PopupForm : Form
	{
		private readonly Button _ok;

		public PopupForm()
		{
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = false;
			ShowInTaskbar = false;
			FormBorderStyle = FormBorderStyle.FixedDialog;
		}

		public PopupForm(string caption, Control content)
			: this()
		{
			Text = caption;
			// With right-to-left flow, Cancel (added first) sits at the right edge and OK to its
			// left.
			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 35, Padding = new Padding(3) };
			var cancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel };
			_ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
			buttons.Controls.Add(cancel);
			buttons.Controls.Add(_ok);
			AcceptButton = _ok;
			CancelButton = cancel;

			// The size is taken from the content before docking: a 300×200 control gives a client
			// area of 300×235.
			ClientSize = new Size(content.Width, content.Height + buttons.Height);
			content.Dock = DockStyle.Fill;
			Controls.Add(content);
			Controls.Add(buttons);
		}

		/// <summary>Текст кнопки OK</summary>
		public string bOkText
		{
			get { return _ok.Text; }
			set { _ok.Text = value; }
		}
	}
}
