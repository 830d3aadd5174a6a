using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Velvotra.Messages;
using Velvotra.Messages.Entities;

namespace Velvotra.Client.Operator
{
    /// <summary>
    /// Документы строки реестра запросов котировок: добавление файлов и удаление.
    /// Изменения отдаются вызывающему (GetDocuments) только по OK; файлы загружаются на сервер при сохранении реестра.
    /// </summary>
    public class QuotationQueryDocumentsList : Form
    {
        private readonly ListBox _lbDocuments = new ListBox { Dock = DockStyle.Fill, DisplayMember = "FileName" };
        private readonly List<QuotationQueryDocument> _documents = new List<QuotationQueryDocument>();
        private readonly List<QuotationQueryDocument> _deleted = new List<QuotationQueryDocument>();

        public int RegisterId { get; set; }

        public int DocumentId { get; set; }

        public QuotationQueryDocumentsList()
        {
            Text = "Документы котировочной заявки";
            Width = 500;
            Height = 350;
            StartPosition = FormStartPosition.CenterParent;

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            var bCancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel };
            var bOk = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var bDelete = new Button { Text = "Удалить" };
            var bAdd = new Button { Text = "Добавить" };
            bAdd.Click += bAdd_Click;
            bDelete.Click += bDelete_Click;
            buttons.Controls.AddRange(new Control[] { bCancel, bOk, bDelete, bAdd });

            Controls.Add(_lbDocuments);
            Controls.Add(buttons);
            AcceptButton = bOk;
            CancelButton = bCancel;
        }

        public void SetDocuments(List<QuotationQueryDocument> documents)
        {
            _documents.Clear();
            _documents.AddRange(documents.Where(d => d.State != UnitState.Deleted));
            _deleted.Clear();
            _deleted.AddRange(documents.Where(d => d.State == UnitState.Deleted));
            RefreshList();
        }

        /// <summary>
        /// Документы строки: оставшиеся и помеченные на удаление (добавленные и тут же удаленные не возвращаются)
        /// </summary>
        public IEnumerable<QuotationQueryDocument> GetDocuments()
        {
            foreach (var document in _deleted)
                document.State = UnitState.Deleted;
            return _documents.Concat(_deleted).ToList();
        }

        private void RefreshList()
        {
            _lbDocuments.DataSource = null;
            _lbDocuments.DataSource = _documents.ToList();
            _lbDocuments.DisplayMember = "FileName";
        }

        private void bAdd_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { Multiselect = true })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                foreach (var fileName in dialog.FileNames.Where(File.Exists))
                    _documents.Add(new QuotationQueryDocument { RegisterId = RegisterId, FileName = fileName, State = UnitState.Added });
                RefreshList();
            }
        }

        private void bDelete_Click(object sender, EventArgs e)
        {
            var document = _lbDocuments.SelectedItem as QuotationQueryDocument;
            if (document == null)
                return;
            _documents.Remove(document);
            // Еще не загруженный документ просто убирается; сохраненный помечается на удаление.
            if (document.State != UnitState.Added)
                _deleted.Add(document);
            RefreshList();
        }
    }
}
