/*
 * A LinkLabel placed inside a TextBox as its child, mirroring the box's text and size. Empty or
 * null-like text is replaced by a fixed placeholder, and the label is then hidden unless
 * showTextIfNull is set; the text is first copied only when the box's text changes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Velvotra.Controls
{
	public class DataGridLinkLabel : LinkLabel
	{
		private TextBox tb;
		private bool showTextIfNull;

		public DataGridLinkLabel(TextBox tb, bool showTextIfNull) 
		{
			this.tb = tb;
			this.showTextIfNull = showTextIfNull;
			this.Cursor = Cursors.Default;
			this.Location = new Point(0,0);
			this.Size = tb.Size;
			tb.TextChanged += new EventHandler(tb_TextChanged);
			tb.SizeChanged += new EventHandler(tb_SizeChanged);
			tb.Controls.Add(this);
		}

		private void tb_TextChanged(object sender, EventArgs e)
		{
			string txt = (sender as TextBox).Text;
			// Null, "", "-" and "(null)" count as no value and get the placeholder text.
			if (txt == null || txt == "-" || txt == "(null)" || txt == "") {
				txt = "<Выбрать>";
				this.Visible = showTextIfNull;
			} else this.Visible = true;
			this.Text = txt;
		}

		private void tb_SizeChanged(object sender, EventArgs e)
		{
			this.Size = (sender as TextBox).Size;
		}
	}
}
