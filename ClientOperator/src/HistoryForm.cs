// Written from its callers: the WinForms handle of the tender documents screens
// on the history window Wnd_History.
using Velvotra.Common;
using Velvotra.Common.WPF.Customer;
using Velvotra.Messages.Entities;

namespace Velvotra.Client.Operator
{
    /// <summary>
    /// История документа по журналу сервера: окно Wnd_History.
    /// </summary>
    public class HistoryForm : WindowDialogAdapter
    {
        public HistoryForm(WebJournalHistory history)
            : base(new Wnd_History(history))
        {
        }

        /// <summary>Показывать описание действия</summary>
        public bool ShowData
        {
            get { return ((Wnd_History)Window).ShowData; }
            set { ((Wnd_History)Window).ShowData = value; }
        }

        public string Text
        {
            get { return Window.Title; }
            set { Window.Title = value; }
        }
    }
}
