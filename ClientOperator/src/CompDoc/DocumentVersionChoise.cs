/*
 * Two-button modal chooser: each button raises its own event with the document passed to the
 * constructor and then closes the dialog with OK, so the caller can tell which version was chosen
 * only by which event fired.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Velvotra.CompetitionDocuments;

namespace Velvotra.Client.Operator.CompDoc
{
    /// <summary>
    /// Выбор версии опубликованного документа для просмотра: публичная (PublicDoc) или рабочая (WorkDoc).
    /// </summary>
    public class DocumentVersionChoise : Form
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used, and the event arguments then
        /// carry a null Document.
        /// </summary>
        private readonly CompetitionDocumentInfo _document;

        public event EventHandler<DocumentVersionSelectedEventArgs> PublicDoc;
        public event EventHandler<DocumentVersionSelectedEventArgs> WorkDoc;

        public DocumentVersionChoise()
        {
            Text = "Выбор версии документа";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new Size(330, 50);
            Button btnPublic = new Button { Text = "Публичная версия", Location = new Point(10, 12), Width = 150, DialogResult = DialogResult.OK };
            Button btnWork = new Button { Text = "Рабочая версия", Location = new Point(170, 12), Width = 150, DialogResult = DialogResult.OK };
            // The lambda reads _document at click time, so it sees the value that the second
            // constructor assigns after this() returns.
            btnPublic.Click += (s, e) => PublicDoc?.Invoke(this, new DocumentVersionSelectedEventArgs(_document));
            btnWork.Click += (s, e) => WorkDoc?.Invoke(this, new DocumentVersionSelectedEventArgs(_document));
            Controls.Add(btnPublic);
            Controls.Add(btnWork);
        }

        public DocumentVersionChoise(CompetitionDocumentInfo document) : this()
        {
            _document = document;
        }
    }
}
