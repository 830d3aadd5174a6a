using System.Windows.Forms;

namespace Velvotra.Client.Operator
{
    /// <summary>
    /// Причина отклонения конкурсного документа (комментарий к смене статуса на REJECTED).
    /// </summary>
    public class RejectDocumentForm : Form
    {
        private readonly TextBox _tbComment = new TextBox { Multiline = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical };

        public string CommentText
        {
            get { return _tbComment.Text; }
        }

        public RejectDocumentForm()
            : this("Причина отклонения документа")
        {
        }

        // окно комментария к смене статуса с заголовком title
        protected RejectDocumentForm(string title)
        {
            Text = title;
            Width = 450;
            Height = 250;
            var btnOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            var btnCancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttons.Controls.Add(btnOk);
            buttons.Controls.Add(btnCancel);
            Controls.Add(_tbComment);
            Controls.Add(buttons);
            CancelButton = btnCancel;
        }
    }
}
