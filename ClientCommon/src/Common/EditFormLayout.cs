// Added helper for the small WinForms editors written from their callers (customer contacts, contract position, KBK, contract card).
using System;
using System.Windows.Forms;

namespace Velvotra.Common
{
	/// <summary>
	/// Раскладывает пары «подпись — поле» и кнопки OK/Отмена; по OK вызывает apply и закрывает форму.
	/// </summary>
	internal static class EditFormLayout
	{
		public static void Build(Form form, Action apply, params object[] labelsAndControls)
		{
			var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true, Padding = new Padding(6) };
			table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
			for (var i = 0; i < labelsAndControls.Length; i += 2)
				AddRow(table, (string)labelsAndControls[i], (Control)labelsAndControls[i + 1]);
			var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
			var cancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel };
			ok.Click += (s, e) => apply();
			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32, FlowDirection = FlowDirection.RightToLeft };
			buttons.Controls.AddRange(new Control[] { cancel, ok });
			form.Controls.Add(table);
			form.Controls.Add(buttons);
			form.AcceptButton = ok;
			form.CancelButton = cancel;
			form.Width = 500;
			form.Height = 120 + 27 * labelsAndControls.Length / 2;
			form.StartPosition = FormStartPosition.CenterParent;
		}

		/// <summary>
		/// Строка «подпись — поле» в таблице из двух колонок
		/// </summary>
		public static void AddRow(TableLayoutPanel table, string caption, Control control)
		{
			control.Dock = DockStyle.Fill;
			table.Controls.Add(new Label { Text = caption, AutoSize = true, Anchor = AnchorStyles.Left });
			table.Controls.Add(control);
		}
	}
}
