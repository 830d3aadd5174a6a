using System.Windows.Forms;
using Velvotra.Messages.Entities;

namespace Velvotra.Client.Operator
{
    /// <summary>
    /// История документа по журналу сервера: дата, пользователь, действие и (ShowData) описание.
    /// </summary>
    public class HistoryForm : Form
    {
        private readonly WebJournalHistory _history;
        private readonly ListView _list;

        /// <summary>Показывать описание действия</summary>
        public bool ShowData { get; set; }

        public HistoryForm(WebJournalHistory history)
        {
            _history = history;
            _list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, GridLines = true };
            _list.Columns.Add("Дата", 120);
            _list.Columns.Add("Пользователь", 180);
            _list.Columns.Add("Действие", 220);
            var closeButton = new Button { Text = "Закрыть", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
            Controls.Add(_list);
            Controls.Add(closeButton);
            CancelButton = closeButton;
            Text = "История";
            Width = 800;
            Height = 400;
            StartPosition = FormStartPosition.CenterParent;
            Load += (s, e) => FillList();
        }

        private void FillList()
        {
            if (ShowData)
                _list.Columns.Add("Описание", 260);
            _list.Items.Clear();
            if (_history == null)
                return;
            foreach (WebJournalHistory.HistoryUnit unit in _history)
            {
                var item = new ListViewItem(new[] { unit.ActionDateTime.ToString("dd.MM.yyyy HH:mm"), unit.UserName, unit.ActionName ?? unit.Method });
                if (ShowData)
                    item.SubItems.Add(unit.Description);
                _list.Items.Add(item);
            }
        }
    }
}
