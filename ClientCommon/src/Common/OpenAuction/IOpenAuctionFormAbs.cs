/*
 * Declares the contract between an open-auction WinForms form and the code that drives it. The
 * form raises events for user actions such as loading, saving, stepping the lot or balance,
 * changing the lot, running results and closing. The driver sends data back through FillForm,
 * SetCurrentLot, UpdateLotList, SetServerTime and the Show methods. Two delegates at the end set
 * the signatures for events that carry lot-change or auction arguments.
 */
using System;
using System.Security.Principal;
using System.Windows.Forms;
using System.Resources;
using Velvotra.Messages;
using Velvotra.Messages.Tools;
using Velvotra.Messages.OpenAuction;
using Velvotra.Common;

namespace Velvotra.Common.OpenAuction
{
    public interface IOpenAuctionForm
	{
        event EventHandler LoadData;
        event EventHandler CloseForm;
        event EventHandler SavedData;

        event EventHandler LotStepDown;
        event EventHandler LotStepUp;

        /// <summary>
        /// SaldoStepDown passes OpenAuctionEventArgs while SaldoStepUp passes plain EventArgs, so
        /// their handlers need different signatures.
        /// </summary>
        event OpenAuctionEventHandler SaldoStepDown;
        event EventHandler SaldoStepUp;

        event LotChangeEventHandler LotChange;

        event EventHandler ExecuteItogs;
        event EventHandler EnableViewForm;

        event EventHandler ChangedTradeStatus;
        event OpenAuctionEventHandler ChangeAbsenteeCandidateStatus;

        /// <summary>
        /// This property is write-only, so callers can set it but cannot read it back through this
        /// interface.
        /// </summary>
        bool IsEnlistLot { set; }

        event EventHandler ChangeTabIndex;

        event EventHandler DisplayCompetitionInfo;

        event EventHandler NextAcceptedLot;

        event EventHandler ViewFinalOpenAuctionReport;

        event EventHandler RefreshDataOnForm;

        event EventHandler RefreshLotListOnForm;

        bool CheckCandidateOfferTimes();

        void ControlsManager(bool state, bool onTrade, bool lotPublic);
        void FillForm(OpenAuctionDisplay data);

        void Init(string name);
        void SetAcceptedCandidates(object[] accepted);
        void SetCurrencyFormatProvider(System.IFormatProvider formatProvider);
        void SetCurrentLot(Lot lot);
        void ShowError(string caption, string message);
        void ShowWarning(string caption, string message);
        /// <summary>
        /// It returns the user's answer as a bool, while ShowError and ShowWarning return nothing.
        /// </summary>
        bool ShowQuestion(string caption, string message);
        void ShowOpenAuctionForm(IWin32Window owner);

		bool ShowAbsenteeLotsList(Velvotra.Messages.OpenAuction.Candidate candidate, PrimaryKeyCollection<Offer> offers);

        void SetServerTime(DateTime time);

        void UpdateLotList(PrimaryKeyCollection<Lot> lots);
	}

    // Обработчик события изменения лота
    public delegate void LotChangeEventHandler(object sender, LotChangeEventArgs e);

    // Обработчик событий отображения/скрытия формы
    public delegate void OpenAuctionEventHandler(object sender, OpenAuctionEventArgs e);
}
