// Written from its caller: the operator's open auction console (OpenAuctionPresenter through IOpenAuctionForm).
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velvotra.Messages.OpenAuction;
using Velvotra.Messages.Tools;

namespace Velvotra.Common.OpenAuction.View
{
    /// <summary>
    /// Пульт ведущего открытого аукциона: список лотов, участники, кнопки шага и сальдо.
    /// Кнопки только поднимают события; данные задаёт презентер.
    /// </summary>
    public class SimpleOpenAuctionForm : Form, IOpenAuctionForm
    {
        public event EventHandler LoadData;
        public event EventHandler CloseForm;
        public event EventHandler SavedData;
        public event EventHandler LotStepDown;
        public event EventHandler LotStepUp;
        public event OpenAuctionEventHandler SaldoStepDown;
        public event EventHandler SaldoStepUp;
        public event LotChangeEventHandler LotChange;
        public event EventHandler ExecuteItogs;
        public event EventHandler EnableViewForm;
        public event EventHandler ChangedTradeStatus;
        public event OpenAuctionEventHandler ChangeAbsenteeCandidateStatus;
        public event EventHandler ChangeTabIndex;
        public event EventHandler DisplayCompetitionInfo;
        public event EventHandler NextAcceptedLot;
        public event EventHandler ViewFinalOpenAuctionReport;
        public event EventHandler RefreshDataOnForm;
        public event EventHandler RefreshLotListOnForm;

        private readonly ListBox lbLots = new ListBox { Dock = DockStyle.Left, Width = 250 };
        private readonly ListBox lbCandidates = new ListBox { Dock = DockStyle.Right, Width = 250 };
        private readonly TextBox tbLotInfo = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
        private readonly Label lblServerTime = new Label { Dock = DockStyle.Top, Height = 20 };
        private readonly FlowLayoutPanel pnlButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 70 };
        private readonly Button btnStepUp, btnStepDown, btnSaldoDown, btnSaldoUp, btnNextLot, btnTrade, btnItogs, btnAbsentee, btnSave;

        /// <summary>
        /// _lots and _candidates hold the objects in the same order as the strings in the list
        /// boxes, so a list box index is also an index into these lists.
        /// </summary>
        private readonly List<Lot> _lots = new List<Lot>();
        private readonly List<Candidate> _candidates = new List<Candidate>();
        private IFormatProvider _formatProvider;
        /// <summary>
        /// Set while UpdateLotList rebuilds the lot list, so the SelectedIndexChanged handler
        /// raises no LotChange for the items cleared and re-selected there.
        /// </summary>
        private bool _fillingLots;

        public SimpleOpenAuctionForm()
        {
            Width = 1000;
            Height = 600;
            StartPosition = FormStartPosition.CenterScreen;
            btnStepUp = AddButton("Шаг вверх", () => LotStepUp?.Invoke(this, EventArgs.Empty));
            btnStepDown = AddButton("Шаг вниз", () => LotStepDown?.Invoke(this, EventArgs.Empty));
            // SaldoStepDown and ChangeAbsenteeCandidateStatus carry SelectedCandidate, which is
            // null when no candidate row is selected; the handlers receive that null as it is.
            btnSaldoDown = AddButton("Снизить сальдо", () => SaldoStepDown?.Invoke(this, new OpenAuctionEventArgs { Candidate = SelectedCandidate }));
            btnSaldoUp = AddButton("Откат предложения", () => SaldoStepUp?.Invoke(this, EventArgs.Empty));
            btnAbsentee = AddButton("Неявка участника", () => ChangeAbsenteeCandidateStatus?.Invoke(this, new OpenAuctionEventArgs { Candidate = SelectedCandidate }));
            btnNextLot = AddButton("Следующий лот", () => NextAcceptedLot?.Invoke(this, EventArgs.Empty));
            btnTrade = AddButton("Начать торги", () => ChangedTradeStatus?.Invoke(this, EventArgs.Empty));
            btnItogs = AddButton("Переподвести итоги", () => ExecuteItogs?.Invoke(this, EventArgs.Empty));
            btnSave = AddButton("Сохранить", () => SavedData?.Invoke(this, EventArgs.Empty));
            AddButton("Окно участников", () => EnableViewForm?.Invoke(this, EventArgs.Empty));
            AddButton("Итоговый отчет", () => ViewFinalOpenAuctionReport?.Invoke(this, EventArgs.Empty));
            AddButton("Обновить", () => RefreshDataOnForm?.Invoke(this, EventArgs.Empty));
            Controls.Add(tbLotInfo);
            Controls.Add(lbLots);
            Controls.Add(lbCandidates);
            Controls.Add(lblServerTime);
            Controls.Add(pnlButtons);
            // A lot selected by the user or by SetCurrentLot raises LotChange with that lot's Id.
            // No event is raised during UpdateLotList or when the selection becomes -1.
            lbLots.SelectedIndexChanged += (s, e) =>
            {
                if (!_fillingLots && lbLots.SelectedIndex >= 0)
                    LotChange?.Invoke(this, new LotChangeEventArgs(_lots[lbLots.SelectedIndex].Id, true));
            };
            // LoadData fires on the form's Load event, when it is first shown through
            // ShowOpenAuctionForm. CloseForm fires after the form has closed.
            Load += (s, e) => LoadData?.Invoke(this, EventArgs.Empty);
            FormClosed += (s, e) => CloseForm?.Invoke(this, EventArgs.Empty);
        }

        private Button AddButton(string text, Action click)
        {
            var button = new Button { Text = text, AutoSize = true };
            button.Click += (s, e) => click();
            pnlButtons.Controls.Add(button);
            return button;
        }

        private Candidate SelectedCandidate => lbCandidates.SelectedIndex >= 0 ? _candidates[lbCandidates.SelectedIndex] : null;

        /// <summary>
        /// This field is set only through IsEnlistLot and read only in ControlsManager, so a change
        /// takes effect at the next ControlsManager call.
        /// </summary>
        private bool _isEnlistLot;

        public bool IsEnlistLot
        {
            set { _isEnlistLot = value; }
        }

        /// <summary>
        /// Время подачи предложений в этой форме не вводится: проверять нечего
        /// </summary>
        public bool CheckCandidateOfferTimes()
        {
            return true;
        }

        public void ControlsManager(bool state, bool onTrade, bool lotPublic)
        {
            btnTrade.Text = onTrade ? "Завершить торги" : "Начать торги";
            btnTrade.Enabled = btnItogs.Enabled = btnSave.Enabled = state;
            // Step and rollback buttons need state, a running trade and a lot that is not public.
            // With state true, onTrade true and lotPublic false they are enabled; with lotPublic
            // true they stay disabled even during trading.
            btnStepUp.Enabled = btnStepDown.Enabled = btnSaldoUp.Enabled = btnAbsentee.Enabled = state && onTrade && !lotPublic;
            // Saldo decrease also requires _isEnlistLot, so it is never enabled while the step
            // buttons are off.
            btnSaldoDown.Enabled = btnStepUp.Enabled && _isEnlistLot;
            // Next lot needs only state and a running trade, so it stays available for a public
            // lot.
            btnNextLot.Enabled = state && onTrade;
        }

        public void FillForm(OpenAuctionDisplay data)
        {
            var lot = data.Lot;
            // An empty lot clears the text. Otherwise prices are formatted as currency with the
            // provider from SetCurrencyFormatProvider; until that call the provider is null and
            // string.Format uses the current culture.
            tbLotInfo.Text = lot.IsEmpty ? string.Empty :
                string.Format(_formatProvider, "Лот №{0}: {1}\r\nТекущая цена: {2:C}\r\nШаг: {3:C}", lot.Number, lot.Name, lot.CurrentPrice, lot.Min_Step);
        }

        public void Init(string name)
        {
            Text = "Открытый аукцион: " + name;
        }

        public void SetAcceptedCandidates(object[] accepted)
        {
            _candidates.Clear();
            lbCandidates.Items.Clear();
            // accepted must hold Candidate objects, because the foreach casts each element.
            foreach (Candidate candidate in accepted)
            {
                _candidates.Add(candidate);
                lbCandidates.Items.Add(string.Format("{0} {1}", candidate.CardNumber, candidate.Name));
            }
        }

        public void SetCurrencyFormatProvider(IFormatProvider formatProvider)
        {
            _formatProvider = formatProvider;
        }

        public void SetCurrentLot(Lot lot)
        {
            int index = _lots.FindIndex(x => x.Id == lot.Id);
            // If the lot is listed but not yet selected, selecting it raises LotChange through the
            // SelectedIndexChanged handler. If it is already selected or not listed, LotChange is
            // raised here directly. Either way each call raises the event once.
            if (index >= 0 && lbLots.SelectedIndex != index)
                lbLots.SelectedIndex = index;
            else
                LotChange?.Invoke(this, new LotChangeEventArgs(lot.Id, true));
        }

        public void ShowError(string caption, string message)
        {
            MessageBox.Show(this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public void ShowWarning(string caption, string message)
        {
            MessageBox.Show(this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public bool ShowQuestion(string caption, string message)
        {
            return MessageBox.Show(this, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        public void ShowOpenAuctionForm(IWin32Window owner)
        {
            // The form is shown modally, so this returns only after the form has closed and
            // CloseForm has been raised.
            ShowDialog(owner);
        }

        /// <summary>
        /// Лоты, по которым у участника есть предложения: согласие пользователя отметить неявку
        /// </summary>
        public bool ShowAbsenteeLotsList(Candidate candidate, PrimaryKeyCollection<Offer> offers)
        {
            // The user gets a yes/no question that names the candidate and the number of offers;
            // the offers themselves are not listed.
            return ShowQuestion("Неявка участника", string.Format("Отметить неявку участника {0} ({1} предложений)?", candidate.Name, offers.Count));
        }

        public void SetServerTime(DateTime time)
        {
            // The "G" format follows the current culture's short date and long time patterns.
            lblServerTime.Text = "Время сервера: " + time.ToString("G");
        }

        public void UpdateLotList(PrimaryKeyCollection<Lot> lots)
        {
            _fillingLots = true;
            // The Id of the selected lot is saved before clearing, so the selection can be
            // restored by Id; 0 is used when nothing is selected.
            int selectedId = lbLots.SelectedIndex >= 0 ? _lots[lbLots.SelectedIndex].Id : 0;
            _lots.Clear();
            lbLots.Items.Clear();
            foreach (Lot lot in lots)
            {
                _lots.Add(lot);
                lbLots.Items.Add(string.Format("№{0} {1}", lot.Number, lot.Name));
            }
            // FindIndex returns -1 when the saved lot is gone, or when nothing was selected and no
            // lot has Id 0, which leaves no lot selected. _fillingLots is still set here, so
            // restoring the selection raises no LotChange.
            lbLots.SelectedIndex = _lots.FindIndex(x => x.Id == selectedId);
            _fillingLots = false;
        }
    }
}
