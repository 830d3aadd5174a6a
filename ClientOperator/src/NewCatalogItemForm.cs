using System.Windows.Forms;

namespace Velvotra.Client.Operator
{
    /// <summary>
    /// Диалог кода и названия элемента каталога (новый элемент в разделе или правка выбранного)
    /// </summary>
    public class NewCatalogItemForm : Form
    {
        private TextBox tbCode;
        private TextBox tbName;

        /// <param name="parentText">Текст узла, в котором создаётся (или который правится) элемент</param>
        public NewCatalogItemForm(string parentText)
        {
            // The dialog is a fixed, non-resizable modal box. Layout uses absolute positions
            // inside a 400×130 client area. For example, the text boxes start at x=90 and are 302
            // wide, so they end at 392, leaving the same 8 px margin as labels placed at x=8.
            Text = "Элемент каталога";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(400, 130);
            tbCode = new TextBox { Location = new System.Drawing.Point(90, 36), Width = 302 };
            tbName = new TextBox { Location = new System.Drawing.Point(90, 66), Width = 302 };
            // Each button carries a DialogResult, so under ShowDialog a click closes the form with
            // OK or Cancel without a handler. AcceptButton and CancelButton tie Enter and Esc to
            // them.
            Button btnOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new System.Drawing.Point(236, 98) };
            Button btnCancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel, Location = new System.Drawing.Point(317, 98) };
            Controls.AddRange(new Control[] {
                new Label { Text = parentText, Location = new System.Drawing.Point(8, 10), Width = 384 },
                new Label { Text = "Код", Location = new System.Drawing.Point(8, 39), Width = 80 }, tbCode,
                new Label { Text = "Название", Location = new System.Drawing.Point(8, 69), Width = 80 }, tbName,
                btnOk, btnCancel });
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }

        /// <summary>
        /// Returns the raw box text, which is not trimmed or validated and may be empty. Set it
        /// before showing the dialog to prefill an item being edited.
        /// </summary>
        public string CatalogCode
        {
            get { return tbCode.Text; }
            set { tbCode.Text = value; }
        }

        public string CatalogName
        {
            get { return tbName.Text; }
            set { tbName.Text = value; }
        }
    }
}
