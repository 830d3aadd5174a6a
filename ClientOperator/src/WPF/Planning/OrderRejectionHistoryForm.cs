/*
 * Lists the rejection records of an OrderRejectionHistory as rows of date, user and reason. The
 * constructor only builds the controls, and the list is filled on Load, so set the public flags
 * fromPlan and showdata after construction and before the form is shown. The title follows
 * fromPlan, and rows appear only when showdata is true and a history was given.
 */
using System.Windows.Forms;
using Velvotra.Messages;

namespace Velvotra.Common
{
    /// <summary>
    /// История отклонений заявки, строки плана-графика или позиции плана закупок: дата, пользователь, причина
    /// </summary>
    public class OrderRejectionHistoryForm : Form
    {
        private readonly OrderRejectionHistory _history;
        private readonly ListView _list;

        /// <summary>Заполнить список записями истории при открытии</summary>
        public bool showdata;

        /// <summary>История строки плана (заголовок окна), а не заявки</summary>
        public bool fromPlan;

        public OrderRejectionHistoryForm(OrderRejectionHistory history)
        {
            _history = history;
            _list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, GridLines = true };
            _list.Columns.Add("Дата", 120);
            _list.Columns.Add("Пользователь", 180);
            _list.Columns.Add("Причина отклонения", 400);
            // DialogResult.Cancel plus the CancelButton assignment below let both the button and
            // the Esc key close the window.
            var closeButton = new Button { Text = "Закрыть", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
            // The Fill list is added before the Bottom button, so the button docks first and the
            // list takes the remaining space.
            Controls.Add(_list);
            Controls.Add(closeButton);
            CancelButton = closeButton;
            Width = 740;
            Height = 400;
            StartPosition = FormStartPosition.CenterParent;
            Load += (s, e) => FillList();
        }

        private void FillList()
        {
            // The title is set even when no rows will be shown.
            Text = fromPlan ? "История отклонений строки плана" : "История отклонений заявки";
            _list.Items.Clear();
            // With showdata false or no history the window still opens, with an empty list.
            if (!showdata || _history == null)
                return;
            foreach (var rejection in _history.Rejections)
                _list.Items.Add(new ListViewItem(new[] { rejection.Date.ToString("dd.MM.yyyy HH:mm"), rejection.UserName, rejection.Reason }));
        }
    }
}
