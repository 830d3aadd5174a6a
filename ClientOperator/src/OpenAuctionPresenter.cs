/*
 * Runs an open auction from the operator's side: it takes events from the main form, changes the
 * selected lot or the competition, and keeps both the main form and an optional viewer form up to
 * date. Every editing handler changes the lot in memory and then calls SaveData. SaveData does not
 * contact the server. It disables the controls and starts a two-second timer, and the tick sends
 * the accumulated changes, merges the server's reply and enables the controls again. All handlers
 * share _data, the selected _lot and the _summarize flag. ServerProcessing reads the action field,
 * so that field must be set just before each call.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Globalization;
using System.Threading;

using Velvotra.Messages;
using Velvotra.Messages.OpenAuction;
using Velvotra.Messages.Tools;

namespace Velvotra.Client.Operator
{
	/// <summary>
	/// Реализация класса "Ведение открытого аукциона" (Presenter)
	/// </summary>
	public class OpenAuctionPresenter
	{
		private IOpenAuctionForm _view = null;									// Интерфейс формы
		/// <summary>
		/// Null whenever the viewer form is not open; every use checks it first.
		/// </summary>
		private IOpenAuctionViewForm _display = null;							// Интерфейс формы вывода данных по открытому аукциону

		/// <summary>
		/// Either Lot.Empty or an object taken from _data.Lots; after an exchange that returns lots
		/// it is fetched again by Id, so edits go to the merged objects.
		/// </summary>
		private Lot _lot = Lot.Empty;											// Выбранный лот (для работы с формой)

		private OpenAuctionDisplay _dataForView = new OpenAuctionDisplay();		// Отображаемые данные

		private int _competitionId = -1;										// Код аукциона
		/// <summary>
		/// Set by the operator or by NeedSummarize and sent with the next update; only a successful
		/// exchange clears it, so a failed update sends it again.
		/// </summary>
		private bool _summarize = false;										// Переподведение итогов
		private bool _ignoreZeroOfferPriceBarrier = false;						// Игнорировать нулевую начальную цену контракта
		private bool _useNegativePattern = false;								// Использовать для выделения сальдо знак '-' вместо скобок '(...)'

		private readonly string _nonSummarizeMessage =							// Сообщение о том, что отказ от переподведения итогов может привести к неверному ходу процедуры
			"\r\n\r\nВНИМАНИЕ! Отказ от переподведения итогов может " +
			"привести к неверному ходу процедуры аукциона.";

		private string _zeroOfferPriceMessage = // По умолчанию
			"Проводится аукцион на продажу права заключить государственный контракт";		// Сообщение о заключении лицензионного соглашения вместо государственного контракта

		private System.Globalization.NumberFormatInfo _currencyFormatProvider;	// Формат валюты

		//Данные
		private Velvotra.Messages.OpenAuction.OpenAuctionData _data;				// Данные аукциона
		/// <summary>
		/// Tells ServerProcessing whether to load everything or to send changes.
		/// </summary>
		private ServerAction action;											// Действие серверного процесса
		private System.Windows.Forms.Timer _saveDataTimer;						// Таймер задержки сохранения данных на сервере

		#region Конструкторы

		/// <summary>
		/// Creates a placeholder competition and the form, reads the options and builds the
		/// currency format, then subscribes to the form events; no data is loaded here, that
		/// happens when the form raises LoadData.
		/// </summary>
		public OpenAuctionPresenter(int competitionId, string competitionName)
		{

			_data = new OpenAuctionData();
			_competitionId = competitionId;
			_data.Competition = new Competition(competitionId, "UNKNOWN");
			_data.Competition.Name = competitionName;

			_view = new SimpleOpenAuctionForm();
			_view.Init(_data.Competition.Name);

			_ignoreZeroOfferPriceBarrier = Velvotra.Common.Parameters.Instance["OA-IgnoreZeroOfferPriceBarrier"];
			_useNegativePattern = Velvotra.Common.Parameters.Instance["OA-UseNegativeSign"];
			// The default message is kept unless the parameter exists.
			if (Velvotra.Common.Parameters.Instance.Contains("OA-ZeroOfferPriceMessage"))
				_zeroOfferPriceMessage = Velvotra.Common.Parameters.Instance.GetValue("OA-ZeroOfferPriceMessage");

			_currencyFormatProvider = new System.Globalization.NumberFormatInfo();
			// With a blank sign and negative pattern 15, -1234,5 prints as "(1 234,50 S)", where S
			// is the currency symbol; with pattern 5 it prints as "-1 234,50S". The symbol and
			// decimals are set later from the competition.
			_currencyFormatProvider.NegativeSign = _useNegativePattern ? "-" : string.Empty;
			_currencyFormatProvider.CurrencyPositivePattern = 3;
			_currencyFormatProvider.CurrencyNegativePattern = _useNegativePattern ? 5 : 15;
			_currencyFormatProvider.NumberNegativePattern = 1;
			_currencyFormatProvider.CurrencyGroupSeparator = " ";
			_currencyFormatProvider.CurrencyDecimalSeparator = ",";
			_currencyFormatProvider.NumberGroupSeparator = " ";
			_currencyFormatProvider.NumberDecimalSeparator = ",";

			_view.LoadData += new System.EventHandler(_view_LoadInitialData);
			_view.LotChange += new LotChangeEventHandler(_view_LotChanged);
			_view.LotStepUp += new System.EventHandler(_view_LotStepUp);
			_view.LotStepDown += new System.EventHandler(_view_LotStepDown);
			_view.SaldoStepDown += new OpenAuctionEventHandler(_view_LotSaldoDown);
			_view.SaldoStepUp += new System.EventHandler(_view_LotSaldoUp);
			_view.ExecuteItogs += new System.EventHandler(_view_ExecuteItogs);
			_view.NextAcceptedLot += new System.EventHandler(_view_NextAcceptedLot);
			_view.ChangedTradeStatus += new System.EventHandler(_view_ChangeTradeStatus);
			_view.ChangeAbsenteeCandidateStatus += new OpenAuctionEventHandler(_view_ChangeAbsenteeCandidateStatus);
			_view.EnableViewForm += new System.EventHandler(_view_EnableViewForm);
			_view.CloseForm += new System.EventHandler(_view_Closing);
			_view.SavedData += new System.EventHandler(_view_SaveData);
			_view.DisplayCompetitionInfo += new System.EventHandler(_view_DisplayCompetitionInfo);
			_view.ViewFinalOpenAuctionReport += new System.EventHandler(_view_ViewFinalOpenAuctionReport);
			_view.RefreshDataOnForm += new System.EventHandler(_view_RefreshDataInForm);
			_view.RefreshLotListOnForm += new System.EventHandler(_view_RefreshLotListOnForm);

			_saveDataTimer = new System.Windows.Forms.Timer();
			// The update runs two seconds after the first SaveData; later calls in that window
			// don't restart the timer, so their changes go into the same update.
			_saveDataTimer.Interval = 2000;
			_saveDataTimer.Tick += new EventHandler(SaveDataTimerTick);
		}

		#endregion Конструкторы

		#region Обработчики событий компонента

		/// <summary>
		/// A pending save is sent at once, so that changes queued in the last two seconds reach the
		/// server before the form closes.
		/// </summary>
		private void _view_Closing(object sender, System.EventArgs e)
		{
			if (_display != null)
				_display.CloseForm();

			if (_saveDataTimer.Enabled)
				SaveDataTimerTick(_saveDataTimer, System.EventArgs.Empty);
		}

		private void _view_LotChanged(object sender, Velvotra.Messages.OpenAuction.LotChangeEventArgs e)
		{
			ChangeCurrentLot(e.Id, e.Selected);
			FillForm();
		}

		/// <summary>
		/// Only marks the next update as re-summarizing and schedules it; SaveData is bypassed, so
		/// NeedSummarize is not asked again.
		/// </summary>
		private void _view_ExecuteItogs(object sender, System.EventArgs e)
		{
			if (!_view.ShowQuestion("Переподведение итогов", "Подтверждаете переподведение итогов по аукциону?"))
				return;
				
			_summarize = true;
			_view.ControlsManager(false, _data.Competition.OnTrade, _lot.IsPublic);

			if (!_saveDataTimer.Enabled)
				_saveDataTimer.Start();
		}

		/// <summary>
		/// Above the minimum step, lowering the step also opens the lot. At the minimum, the only
		/// way on is to close the lot after confirmation, and this is not offered for a lot that is
		/// already public.
		/// </summary>
		private void _view_LotStepDown(object sender, System.EventArgs e)
		{
			if (!_lot.StepIsMinimal)
			{
				LotOpen();
				LotStepDown();
				FillForm();
				SaveData();
			}
			else
			{
				if (!_lot.IsPublic)
					if (_view.ShowQuestion("Минимальный шаг лота", string.Format("Завершить аукцион по лоту №{0}?", _lot.Number)))
					{
						LotClose();
						FillForm();
						SaveData();
					}
			}
		}

		private void _view_LotStepUp(object sender, System.EventArgs e)
		{
			if (_lot.IsPublic)
			{
				_view.ShowError("Изменение шага лота", "Изменение шага лота не возможно, т.к. процедура аукциона по лоту завершена.");
				return;
			}

			if (!_lot.StepIsMaximum)
			{
				LotStepUp();
				FillForm();
				SaveData();
			}
			else
				_view.ShowError("Изменение шага лота", "Изменение шага лота не возможно, т.к. шаг лота не может быть больше 5%!");
		}

		/// <summary>
		/// The lot is opened and saved only if SetOffers accepted the named candidate.
		/// </summary>
		private void _view_LotSaldoDown(object sender, OpenAuctionEventArgs e)
		{
			if (_lot.IsPublic)
			{
				_view.ShowError("Изменение сальдо", "Подача предложений не возможна, т.к. процедура аукциона по лоту завершена");
				return;
			}

			if (SetOffers(e.Candidate))
			{
				LotOpen();
				FillForm();
				SaveData();
			}
		}

		private void _view_LotSaldoUp(object sender, System.EventArgs e)
		{
			if (_lot.IsPublic)
			{
				_view.ShowError("Изменение сальдо", "Лот закрыт, изменение сальдо не возможно!");
				return;
			}

			// UndoLastOffer returns false when there is no offer to take back.
			if (_lot.UndoLastOffer())
			{
				FillForm();
				SaveData();
			}
			else
				_view.ShowError("Изменение сальдо", "Откат предложения не возможен, т.к. предложения не подавались!");
		}

		private void _view_ChangeTradeStatus(object sender, System.EventArgs e)
		{
			if (!_data.Competition.OnTrade)
			{
				if (_view.ShowQuestion("Открытие торгов", "Подтвержаете начало процедуры открытого аукциона?"))
					CompetitionToTrade();
			}
			else
			{
				if (_view.ShowQuestion("Завершение торгов", "Подтвержаете завершение процедуры открытого аукциона?"))
					CompetitionToClose();
			}
		}
		
		/// <summary>
		/// Toggles the viewer. FillForm runs between Init and ShowForm so the viewer opens already
		/// filled, and ClosedForm clears _display when the viewer is closed on its own.
		/// </summary>
		private void _view_EnableViewForm(object sender, System.EventArgs e)
		{
			if (_display != null)
			{
				_display.CloseForm();
				_display = null;
			}
			else
			{
				_display = new SimpleOpenAuctionViewForm();
				_display.ClosedForm += new System.EventHandler(_display_ClosedForm);
				_display.Init();
				FillForm();
				_display.ShowForm();
			}
		}
		
		private void _view_ChangeAbsenteeCandidateStatus(object sender, OpenAuctionEventArgs e)
		{
			Candidate candidate = _data.Candidates[e.Candidate.Id];
			// Lists the candidate's offers whose RG3 is 0 or 5, ordered by lot number.
			PrimaryKeyCollection<Offer> offers = candidate.Offers.Filter(
				delegate (Offer x) { return (x.RG3 == 0) || (x.RG3 == 5);})
				.Sort(delegate (Offer x, Offer y) {return x.Lot.Number - y.Lot.Number;});
			_view.ShowAbsenteeLotsList(candidate, offers);
		}

		/// <summary>
		/// The controls stay disabled during the synchronous load. The step check runs last, so its
		/// warnings refer to the loaded lots.
		/// </summary>
		private void _view_LoadInitialData(object sender, System.EventArgs e)
		{
			_view.ControlsManager(false, _data.Competition.OnTrade, _lot.IsPublic);
			
			action = ServerAction.Load;
			ServerProcessing();
			
			_view.ControlsManager(true, _data.Competition.OnTrade, _lot.IsPublic);
			FillForm();
			CompareCurrentLotStepWithStart();
		}

		private void _view_SaveData(object sender, System.EventArgs e)
		{
			SaveData();
			FillForm();
		}

		private void _view_DisplayCompetitionInfo(object sender, System.EventArgs e)
		{
			// Each press flips the trade-terms panel on or off.
			_dataForView.DisplayTradeInfo = !_dataForView.DisplayTradeInfo;
			FillForm();
		}
		
		private void _view_NextAcceptedLot(object sender, System.EventArgs e)
		{
			SetNextActiveLot();
		}
		
		private void _display_ClosedForm(object sender, System.EventArgs e)
		{
			_display = null;
		}
		
		private void _view_ViewFinalOpenAuctionReport(object sender, System.EventArgs e)
		{
			ViewFinalReport();
		}
		
		private void _view_RefreshDataInForm(object sender, System.EventArgs e)
		{
			FillForm();
		}
		
		private void _view_RefreshLotListOnForm(object sender, System.EventArgs e)
		{
			_view.UpdateLotList(_data.Lots);
		}

		#endregion Обработчики событий компонента

		#region Функции

		/// <summary>
		/// Завершить аукцион по выбранному лоту
		/// </summary>
		public void LotClose()
		{
			// On Lot.Empty both LotClose and LotOpen do nothing.
			if (!_lot.IsEmpty)
				_lot.Status = LotStatus.CLOSED;
		}

		/// <summary>
		/// Начать аукцион по выбранному лоту
		/// </summary>
		public void LotOpen()
		{
			if (!_lot.IsEmpty && !_lot.InTrade)
				_lot.Status = LotStatus.IN_TRADE;
		}

		/// <summary>
		/// Уменьшить шаг выбранного лота
		/// </summary>
		private void LotStepDown()
		{
			// No bound check, because the only caller tests StepIsMinimal first.
			_lot.NextStep();
		}

		/// <summary>
		/// Увеличить шаг выбранного лота
		/// </summary>
		public void LotStepUp()
		{
			// Checked again here because this method is public.
			if (!_lot.StepIsMaximum)
				_lot.PreviousStep();
		}

		public void ShowForm(IWin32Window owner)
		{
			_view.ShowOpenAuctionForm(owner);
		}
		#endregion Функции

		#region Функции-действия формы

		/// <summary>
		/// Выбор лота для рассмотрения
		/// </summary>
		/// <param name="lotId">Код лота</param>
		/// <param name="selected">Состояние выделения лота на определенном уровне группировки</param>
		private void ChangeCurrentLot(int lotId, bool selected)
		{
			// On deselection the lot becomes Lot.Empty and the accepted-candidate list is still
			// refreshed. An unknown Id also leaves Lot.Empty, but it returns without any refresh.
			if (selected)
			{
				_lot = _data.Lots[lotId];
				if (_lot == null)
				{
					_lot = Lot.Empty;
					return;
				}
			}
			else
				_lot = Lot.Empty;

			_lot.CalculateBestOffers();
			_view.IsEnlistLot = true;
			SetAccessToLot();
		}
		
		/// <summary>
		/// Установить список участников с допуском по лоту
		/// </summary>
		private void SetAccessToLot()
		{
			// Only offers that are both Accepted and Appeared count, one candidate per offer,
			// sorted by card number.
			PrimaryKeyCollection<Offer> accCandidateOffers = _lot.Offers.Filter(
				delegate (Offer x) { return x.Accepted && x.Appeared; });
			PrimaryKeyCollection<Candidate> accCandidates = new PrimaryKeyCollection<Candidate>();
			foreach (Offer offer in accCandidateOffers)
				accCandidates.Add(offer.Candidate);
			accCandidates = accCandidates.Sort(cardNumberComparison);
			_view.SetAcceptedCandidates(accCandidates.CopyToArray());
		}
		
		/// <summary>
		/// Candidates without a card number sort first. For example, cards 7, none and 3 are
		/// ordered none, 3, 7.
		/// </summary>
		private int cardNumberComparison(Candidate x, Candidate y)
		{
			if ((x.CardNumber != null) && (y.CardNumber != null))
				return x.CardNumber.Value - y.CardNumber.Value;
			
			if ((x.CardNumber != null) && (y.CardNumber == null))
				return 1;
			
			if ((x.CardNumber == null) && (y.CardNumber != null))
				return -1;
			
			return 0;
		}
		
		/// <summary>
		/// Walks the lots by number and skips the current one, public ones and lots that are not
		/// realized. It takes the first lot with a higher number; otherwise it wraps to the lowest
		/// eligible one. For example, at lot 3 with 1 and 5 eligible it picks 5, and at lot 5 with
		/// 1 and 3 eligible it picks 1. When none are left, it offers to close the auction and
		/// build the report.
		/// </summary>
		private void SetNextActiveLot()
		{
			int currentLotNumber = _lot.Number;
			Lot firstLot = null;
			Lot nextLot = null;
			foreach (Lot lot in _data.Lots.Sort(delegate (Lot x, Lot y) {return x.Number - y.Number; }))
				if ((lot.Number != currentLotNumber) && (!lot.IsPublic) && (lot.IsRealized))
				{
					if (lot.Number > currentLotNumber)
					{
						nextLot = lot;
						break;
					}
					if (firstLot == null)
						firstLot = lot;
				}
			
			if (nextLot != null)
			{
				_view.SetCurrentLot(nextLot);
				return;
			}

			if (firstLot != null)
			{
				_view.SetCurrentLot(firstLot);
				return;
			}

			if (_view.ShowQuestion("Следующий лот", "Процедуры по всем состоявшимся лотам завершены. Завершить аукцион?"))
			{
				CompetitionToClose();
				ViewFinalReport();
			}
		}

		#endregion Функции-действия формы

		#region Функции-действия формы с сервером

		/// <summary>
		/// Обновление данных на основной и вспомогательной (вывода данных для участников торгов) формах 
		/// </summary>
		private void FillForm()
		{
			// Rebuilds the shared display object from _data on each call; a customer on several
			// lots is added once, matched by Id.
			_dataForView.Competition = _data.Competition;
			_dataForView.Lot = _lot;
			
			_dataForView.LotsList = _data.Lots;
			_dataForView.CandidatesList = _data.Candidates;
			_dataForView.OffersList = _data.Offers; 
			_dataForView.RG3Offers = _data.OffersRG3;

			PrimaryKeyCollection<Customer> customersList = new PrimaryKeyCollection<Customer>();
			foreach (Lot lot in _data.Lots)
				foreach (Customer customer in lot.Customers)
					if (!customersList.Contains(customer.Id))
						customersList.Add(customer);
			
			_dataForView.CustomersList = customersList;
			_dataForView.FormatProvider = _currencyFormatProvider;

			_view.FillForm(_dataForView);
			if (_display != null)
				_display.FillForm(_dataForView);
		}
		
		/// <summary>
		/// Warns about realized lots whose current step differs from the start step, showing the
		/// step as money and as a percent.
		/// </summary>
		private void CompareCurrentLotStepWithStart()
		{
			StringBuilder message = new StringBuilder();
			foreach (Lot lot in _data.Lots)
				if ((lot.IsRealized) && (lot.CurrentStep != lot.StartStep))
					message.AppendFormat(
						"Текущий шаг лота №{0} не равен стартовому шагу и лота и составляет {1} ({2})\r\n", 
						lot.Number, 
						lot.CurrentStep.ToString("C", _currencyFormatProvider),
						Velvotra.Common.Utils.DecimalToProcentString(lot.CurrentStepPercent));
			if (message.Length > 0)
				_view.ShowWarning("Внимание!", message.ToString());
		}

		/// <summary>
		/// Изменить сальдо
		/// </summary>
		/// <returns>true - Произошло изменение сальдо / false - Победитель по текущей цене не определен т.к. не существует другого участника с рассматриваемым предложением, удовлетворяющим условиям торгов</returns>
		private bool SetOffers(Candidate candidate)
		{
			// Проверка времени ввода предложения
			if (!_view.CheckCandidateOfferTimes())
				return false;

			// A null candidate means the operator did not pick the winner at the current price; no
			// offer is recorded.
			if (candidate == null)
			{
				_view.ShowError("Снижение сальдо", "Внимание! Не указан победитель по текущей цене!");
				return false;
			}

			// The best offers are calculated again so the form shows the new leader.
			_lot.SetNewOfferPrice(candidate.Id);

			_lot.CalculateBestOffers();
			return true;
		}

		#endregion

		#region Функции-обработчики оффлайн форм

		private void CompetitionToTrade()
		{
			// A null or empty error means the status change succeeded; only then is the operator
			// asked about summarizing and an update scheduled.
			var error = Velvotra.Common.ServerProxyCommon.Instance.ChangeCompetitionStatus("TRADE", _competitionId, null, null);
			if ((error != null) && (error != string.Empty))
			{
				_view.ShowError("Открытие торгов", error);
				return;
			}

			_summarize = _view.ShowQuestion("Открытие торгов", string.Format("Подвести итоги перед началом аукциона?{0}", _nonSummarizeMessage));
			SaveData();
		}
		
		private void CompetitionToClose()
		{
			// The status change and the save are both skipped when the server reports an error.
			var error = Velvotra.Common.ServerProxyCommon.Instance.ChangeCompetitionStatus("CLOSED", _competitionId, null, null);
			if ((error != null) && (error != string.Empty))
			{
				_view.ShowError("Закрытие торгов", error);
				return;
			}
			SaveData();
		}
		
		private void ViewFinalReport()
		{
			// Does nothing when the report parameter is not configured.
			if (Velvotra.Common.Parameters.Instance.Contains("OA-CompetitionFinalReport"))
			{
				string reportName = Velvotra.Common.Parameters.Instance.GetValue("OA-CompetitionFinalReport");
				Velvotra.Common.Report report = Velvotra.Common.ClientReport.List[reportName];
				if (report == null)
				{
					_view.ShowError("Ошибка", "Отчет по открытому аукциону не найден.");
					return;
				}
				if (_view.ShowQuestion("Отчет по аукциону", "Сформировать отчет по аукциону?"))
				{
					report.Parameters["Comp_Id"].Value = _competitionId;
					Velvotra.Common.ClientReport clntReport = new Velvotra.Common.ClientReport(report);
					// Parameters that are still unset are passed as DBNull.
					foreach (Velvotra.Common.ReportParameter p in clntReport.Parameters)
						if (p.Value == null)
							p.Value = DBNull.Value;
					// Nothing is shown when rendering returns null.
					var result = clntReport.Render("EXCEL");
					if (result != null)
						Velvotra.Common.ClientUtils.ViewReport(result, ".xls");
				}
			}
		}
		#endregion Функции-обработчики оффлайн форм

		#region Функции-обработчики обмена с сервером

		/// <summary>
		/// Проведение обмена изменений с сервером 
		/// </summary>
		private void SaveData()
		{
			// If nothing has asked for summarizing yet, the operator is asked now, before the
			// controls are disabled.
			if (!_summarize)
				_summarize = NeedSummarize();

			_view.ControlsManager(false, _data.Competition.OnTrade, _lot.IsPublic);

			if (!_saveDataTimer.Enabled)
				_saveDataTimer.Start();
		}

		void SaveDataTimerTick(object sender, System.EventArgs e)
		{
			// The timer is stopped first, so each batch is sent once.
			_saveDataTimer.Stop();
			action = ServerAction.Update;
			
			ServerProcessing();
			
			_view.ControlsManager(true, _data.Competition.OnTrade, _lot.IsPublic);

			FillForm();
		}

		private void ServerProcessing()
		{
			// The flags default to true, so after a Load every follow-up step runs; after an
			// Update they reflect what the reply contains. A failed update still applies the
			// format and the lists from the old data.
			bool competitionExist = true;
			bool lotsExist = true;
			bool acceptedExist = true;
			bool updateFailed = false;

			switch (action)
			{
				case ServerAction.Load:
					OpenAuctionData protocol = Velvotra.Common.ServerProxyCommon.Instance.OpenAuctionGetData(_competitionId);
					if (protocol != null)
					{
						// A Load replaces all data, while an Update merges the reply into the
						// existing data.
						_data.Clear();
						_data.Merge(protocol);
						_data.LinkCollections();
						_data.SaveState();

						// Восстановить выбранный лот
						if (_lot != null)
							_view.SetCurrentLot(_lot);
					}
					else
						return;
					break;
				case ServerAction.Update:
					OpenAuctionData resultData = Velvotra.Common.ServerProxyCommon.Instance.OpenAuctionUpdateData(_competitionId, _data.GetChanges(), _summarize);
					if (resultData != null)
					{
						_data.Merge(resultData);
						_data.LinkCollections();
						_data.SaveState();

						competitionExist = (resultData.Competition != null);
						lotsExist = (resultData.Lots.Count > 0);
						acceptedExist = (resultData.Candidates.Count > 0);
					}
					else
						updateFailed = true;
					break;
			}

			// Обработка разнотипных ответов
			if (competitionExist) // Информация о аукционе
			{
				// Symbol and decimals come from the competition's measure unit. For example, with
				// 0 decimals 1500 prints without a fractional part.
				_currencyFormatProvider.CurrencySymbol = _data.Competition.MeasureUnit;
				_currencyFormatProvider.CurrencyDecimalDigits = _data.Competition.MeasureUnitDecimals;
				_currencyFormatProvider.NumberDecimalDigits = _data.Competition.MeasureUnitDecimals;

				_view.SetCurrencyFormatProvider(_currencyFormatProvider);

				// Static setting shared by every Lot instance.
				Lot.Decimals = _data.Competition.MeasureUnitDecimals;
			}

			// Обновление информации после изменений (сервер обновляет информацию)
			if (lotsExist)
			{
				// восстановить ссылки
				if (!_lot.IsEmpty)
					_lot = _data.Lots[_lot.Id];

				_view.UpdateLotList(_data.Lots);
			}
			
			// Обновляем сведения о допуске
			if (acceptedExist)
				SetAccessToLot();

			// Отображение серверного времени
			_view.SetServerTime(ServerTime.Time.ToLocalTime());

			// Обновление информации выполнено
			if (!updateFailed)
				_summarize = false;
		}

		/// <summary>
		/// Asks only when some candidate's card number or some offer's RG3 has changed, and the
		/// question says which of the two changed. It returns false when nothing changed or the
		/// operator declines.
		/// </summary>
		private bool NeedSummarize()
		{
			bool numbersChanged = false;
			foreach (Candidate candidate in _data.Candidates)
				if (candidate.CardNumberChanged)
				{
					numbersChanged = true;
					break;
				}
			
			bool rg3Changed = false;
			foreach (Offer offer in _data.Offers)
				if (offer.RG3Changed)
				{
					rg3Changed = true;
					break;
				}

			bool summarize = false;

			if (numbersChanged || rg3Changed)
			{
				StringBuilder message = new StringBuilder();
				if (numbersChanged && rg3Changed)
					message.Append("Изменены данные отклонения участников по квалификации и лотам. Переподвести итоги по аукциону?");
				else
					if (numbersChanged)
						message.Append("Изменены данные отклонения участников по квалификации. Переподвести итоги по аукциону?");
					else
						message.Append("Изменены данные отклонения участников по лотам. Переподвести итоги по аукциону?");
				message.Append(_nonSummarizeMessage);

				summarize = _view.ShowQuestion("Переподведение итогов", message.ToString());
			}

			return summarize;
		}

		#endregion
	}
}
