using System;
using System.Windows.Forms;
using Velvotra.Messages.Tools;
using Velvotra.Messages.OpenAuction;

namespace Velvotra.Client.Operator
{
    /// <summary>
    /// Интерфейс формы открытого аукциона
    /// </summary>
    public interface IOpenAuctionForm
    {
        /// <summary>
        /// Данные формы
        /// </summary>
        /// <param name="data"></param>
        void FillForm(OpenAuctionDisplay data);
        /// <summary>
        /// Установка текущего лота
        /// </summary>
        /// <param name="lot"></param>
        void SetCurrentLot(Lot lot);
        /// <summary>
        /// Shows the time reported by the server rather than the local clock of the operator's
        /// machine.
        /// </summary>
        void SetServerTime(DateTime time);

        /// <summary>
        /// Supplies the format used to display money values; the form keeps whatever provider is
        /// set last until it is set again.
        /// </summary>
        void SetCurrencyFormatProvider(IFormatProvider formatProvider);
        /// <summary>
        /// Replaces the lot list shown on the form with the given collection, keyed by primary key.
        /// </summary>
        void UpdateLotList(PrimaryKeyCollection<Lot> lots);
        /// <summary>
        /// Событие запроса данных формы
        /// </summary>
        event EventHandler LoadData;
        /// <summary>
        /// Событие закрытия формы
        /// </summary>
        event EventHandler CloseForm;
        /// <summary>
        /// Состояние открыта или закрыта регистрация участников аукциона
        /// </summary>
        bool IsEnlistLot { set; }
        /// <summary>
        /// Событие сохранения данных формы
        /// </summary>
        event EventHandler SavedData;
        /// <summary>
        /// Событие перехода к предыдущему лоту ло обрабатываемых
        /// </summary>
        event EventHandler LotStepDown;
        /// <summary>
        /// Событие перехода к следующему лоту по обрабатываемых
        /// </summary>
        event EventHandler LotStepUp;
        /// <summary>
        /// Событие перехода к предыдущей ставке покупателя в ходе тиражирования
        /// </summary>
        event OpenAuctionEventHandler SaldoStepDown;
        /// <summary>
        /// событие перехода к следующей ставке покупателя в ходе тиражирования
        /// </summary>
        event EventHandler SaldoStepUp;
        /// <summary>
        /// Событие при изменении позиции лота
        /// </summary>
        event LotChangeEventHandler LotChange;
        /// <summary>
        /// Событие рассчета результатов аукциона
        /// </summary>
        event EventHandler ExecuteItogs;
        /// <summary>
        /// Событие открытия формы просмотра
        /// </summary>
        event EventHandler EnableViewForm;
        /// <summary>
        /// Событие - Смены статуса торов
        /// </summary>
        event EventHandler ChangedTradeStatus;
        /// <summary>
        /// Событие смены статуса участника аукциона на уявявшего
        /// </summary>
        event OpenAuctionEventHandler ChangeAbsenteeCandidateStatus;
        /// <summary>
        /// Проверка в пределах одного лота на повторные ставки участников предложившие одинаковую цену
        /// </summary>
        bool CheckCandidateOfferTimes();
        /// <summary>
        /// Событие смены закладки
        /// </summary>
        event EventHandler ChangeTabIndex;
        /// <summary>
        /// Событие - перейти к состоянию подсчета голосов
        /// </summary>
        event EventHandler DisplayCompetitionInfo;
        /// <summary>
        /// Управление свойствами объектов формы
        /// </summary>
        /// <param name="state"></param>
        /// <param name="onTrade"></param>
        /// <param name="lotPublic"></param>
        void ControlsManager(bool state, bool onTrade, bool lotPublic);
        /// <summary>
        /// Raised to move to the next lot that has accepted participants, skipping the others.
        /// </summary>
        event EventHandler NextAcceptedLot;

        /// <summary>
        /// Выборка списка лотов по которым покупатель указал причины неучастия в торгах
        /// </summary>
        /// <param name="candidate"></param>
        /// <returns></returns>
        bool ShowAbsenteeLotsList(Candidate candidate, PrimaryKeyCollection<Offer> offers);

        /// <summary>
        /// Raised to open the final report of the open auction.
        /// </summary>
        event EventHandler ViewFinalOpenAuctionReport;

        /// <summary>
        /// Raised to reload the auction data shown on the form.
        /// </summary>
        event EventHandler RefreshDataOnForm;
        /// <summary>
        /// Raised to reload only the lot list, leaving the rest of the form data as it is.
        /// </summary>
        event EventHandler RefreshLotListOnForm;

        /// <summary>
        /// Показать форму
        /// </summary>
        /// <param name="owner"></param>
        void ShowOpenAuctionForm(IWin32Window owner);

        /// <summary>
        /// Отображение ошибки
        /// </summary>
        /// <param name="caption"></param>
        /// <param name="message"></param>
        void ShowError(string caption, string message);
        /// <summary>
        /// Отображение предупреждения
        /// </summary>
        /// <param name="caption"></param>
        /// <param name="message"></param>
        void ShowWarning(string caption, string message);
        /// <summary>
        /// Отображение запроса
        /// </summary>
        /// <param name="caption"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        bool ShowQuestion(string caption, string message);
        /// <summary>
        /// Инициализация контрола
        /// </summary>
        /// <param name="name"></param>
        void Init(string name);
        /// <summary>
        /// вывод списка принявших участия в акционе
        /// </summary>
        /// <param name="accepted"></param>
        void SetAcceptedCandidates(object[] accepted);
    }

    /// <summary>
    /// View-only form for an open auction; it only displays data and reports back when it is
    /// closed.
    /// </summary>
    internal interface IOpenAuctionViewForm
    {
        /// <summary>
        /// Raised after the view form closes, so the owner can drop its reference or enable
        /// controls again.
        /// </summary>
        event EventHandler ClosedForm;
        void Init();

        /// <summary>
        /// Displays the same data type as the main form, so one loaded result can feed both forms.
        /// </summary>
        void FillForm(OpenAuctionDisplay data);

        void ShowForm();

        void CloseForm();
    }

    /// <summary>
    /// Handler for lot position changes; the arguments carry the lot change details.
    /// </summary>
    public delegate void LotChangeEventHandler(object sender, LotChangeEventArgs e);

    /// <summary>
    /// Handler shared by bid stepping and participant status changes.
    /// </summary>
    public delegate void OpenAuctionEventHandler(object sender, OpenAuctionEventArgs e);

    /// <summary>
    /// State of the exchange with the server: waiting, loading data, or sending updates.
    /// </summary>
    enum ServerAction
    {
        Wait, Load, Update
    }
}
