using System.Text;

namespace Velvotra.Common.OpenAuction
{
    /// <summary>
    /// Presenter for the live auction console: it owns the operator form, the optional participant
    /// display and the save timer, and routes every form event to lot changes plus a deferred sync
    /// with the server.
    /// </summary>
    public class OpenAuctionPresenter
    {
        #region Fields
        private readonly string _nonSummarizeMessage = "\r\n\r\nВНИМАНИЕ! Отказ от переподведения итогов может привести к неверному ходу процедуры аукциона.";

        private string _zeroOfferPriceMessage = "Проводится аукцион на продажу права заключить государственный контракт";
        private IOpenAuctionForm _view;
        private IOpenAuctionViewForm _display;

        private int _competitionId;
        private bool _summarize;
        private bool _ignoreZeroOfferPriceBarrier;
        private bool _useNegativePattern;

        private System.Globalization.NumberFormatInfo _currencyFormatProvider;

        private ServerAction action;

        private Velvotra.Messages.OpenAuction.Lot _lot = Velvotra.Messages.OpenAuction.Lot.Empty;
        private Velvotra.Messages.OpenAuction.OpenAuctionData _data;
        private OpenAuctionDisplay _dataForView = new OpenAuctionDisplay();

        private System.Windows.Forms.Timer _saveDataTimer;
        #endregion

        #region Constructor
        public OpenAuctionPresenter(int competitionId, string competitionName)
        {
            // открываем аукцион
            _data = new Velvotra.Messages.OpenAuction.OpenAuctionData();

            _competitionId = competitionId;
            _data.Competition = new Velvotra.Messages.OpenAuction.Competition(competitionId, "UNKNOWN");
            _data.Competition.Name = competitionName;

            _view = new Velvotra.Common.OpenAuction.View.SimpleOpenAuctionForm();
            _view.Init(_data.Competition.Name);

            // если в конфигурации присутствуют необходимые параметры, то применяем их 
            _ignoreZeroOfferPriceBarrier = Parameters.Instance["OA-IgnoreZeroOfferPriceBarrier"];
            _useNegativePattern = Parameters.Instance["OA-UseNegativeSign"];
            if (Parameters.Instance.Contains("OA-ZeroOfferPriceMessage"))
            {
                _zeroOfferPriceMessage = Parameters.Instance.GetValue("OA-ZeroOfferPriceMessage");
            }

            // формат для сумм
            _currencyFormatProvider = new System.Globalization.NumberFormatInfo();
            _currencyFormatProvider.NegativeSign = _useNegativePattern ? "-" : string.Empty;
            // Pattern 3 puts the symbol after the amount with a space, and 5 puts the negative
            // sign before the amount with the symbol after it. Without OA-UseNegativeSign the sign
            // is empty and pattern 15 puts negative amounts in parentheses: -1500.5 with the
            // symbol "руб." and two decimals shows as "(1 500,50 руб.)".
            _currencyFormatProvider.CurrencyPositivePattern = 3;
            _currencyFormatProvider.CurrencyNegativePattern = _useNegativePattern ? 5 : 15;
            _currencyFormatProvider.NumberNegativePattern = 1;
            _currencyFormatProvider.CurrencyGroupSeparator = " ";
            _currencyFormatProvider.CurrencyDecimalSeparator = ",";
            _currencyFormatProvider.NumberGroupSeparator = " ";
            _currencyFormatProvider.NumberDecimalSeparator = ",";

            // подписка на события
            _view.LoadData += _view_LoadInitialData;
            _view.LotChange += _view_LotChanged;
            _view.LotStepUp += _view_LotStepUp;
            _view.LotStepDown += _view_LotStepDown;
            _view.SaldoStepDown += _view_LotSaldoDown;
            _view.SaldoStepUp += _view_LotSaldoUp;
            _view.ExecuteItogs += _view_ExecuteItogs;
            _view.NextAcceptedLot += _view_NextAcceptedLot;
            _view.ChangedTradeStatus += _view_ChangeTradeStatus;
            _view.ChangeAbsenteeCandidateStatus += _view_ChangeAbsenteeCandidateStatus;
            _view.EnableViewForm += _view_EnableViewForm;
            _view.CloseForm += _view_Closing;
            _view.SavedData += _view_SaveData;
            _view.DisplayCompetitionInfo += _view_DisplayCompetitionInfo;
            _view.ViewFinalOpenAuctionReport += _view_ViewFinalOpenAuctionReport;
            _view.RefreshDataOnForm += _view_RefreshDataInForm;
            _view.RefreshLotListOnForm += _view_RefreshLotListOnForm;

            // A one-shot debounce timer for saves. SaveData starts it and its tick stops it, so at
            // most one save is pending at a time.
            _saveDataTimer = new System.Windows.Forms.Timer();
            _saveDataTimer.Interval = 2000;
            _saveDataTimer.Tick += SaveDataTimerTick;
        }
        #endregion

        /// <summary>
        /// The participant display and any pending save go away with the main form. A pending save
        /// is sent before the form closes.
        /// </summary>
        private void _view_Closing(object sender, System.EventArgs e)
        {
            if (_display != null)
            {
                _display.CloseForm();
            }

            if (_saveDataTimer.Enabled)
            {
                _saveDataTimer.Stop();
                action = ServerAction.Update;
                ServerProcessing();
            }
        }

        private void _view_LotChanged(object sender, Velvotra.Messages.OpenAuction.LotChangeEventArgs e)
        {
            // смена основного лота
            ChangeCurrentLot(e.Id, e.Selected);
            
            // обновляем данные на форме
            FillForm();
        }

        /// <summary>
        /// Confirming sets the recount flag for the next update and starts the save timer. The data
        /// itself is sent when the timer fires.
        /// </summary>
        private void _view_ExecuteItogs(object sender, System.EventArgs e)
        {
            if (_view.ShowQuestion("Переподведение итогов", "Подтверждаете переподведение итогов по аукциону?"))
            {
                // подводим итоги
                _summarize = true;

                // включаем все разрешенные элементы управления, отключаем разрешения
                _view.ControlsManager(false, _data.Competition.OnTrade, _lot.IsPublic);

                // запускаем асинхронное сохранение данных
                if (!_saveDataTimer.Enabled)
                {
                    _saveDataTimer.Start();
                }
            }
        }

        private void _view_LotStepDown(object sender, System.EventArgs e)
        {
            // понижаем ШАГ лота, либо завершаем аукцион
            if (_data.Competition.PlacingWay == 200)
            {
                // Открытый аукцион ПИиЭСМР
                if (!_lot.IsPublic && _view.ShowQuestion("Нет предложений", string.Format("Завершить аукцион по лоту №{0}?", _lot.Number)))
                {
                    // Way 200 closes only when a best price exists. Without one, a confirmed "no
                    // offers" changes nothing.
                    if (_lot.BestOffer.Price.HasValue)
                    {
                        // завершить аукцион
                        LotClose();

                        // обновляем данные на форме
                        FillForm();

                        // синхронизация с сервером
                        SaveData();
                    }
                }
            }
            else if (_data.Competition.PlacingWay == 201)
            {
                // Аукцион на право пользования недрами
                if (_lot.CurrentStep == _lot.MinStep)
                {
                    if (!_lot.IsPublic && _view.ShowQuestion("Минимальный шаг лота", string.Format("Завершить аукцион по лоту №{0}?", _lot.Number)))
                    {
                        // завершить аукцион
                        LotClose();

                        // обновляем данные на форме
                        FillForm();

                        // синхронизация с сервером
                        SaveData();
                    }
                }
                else
                {
                    // открываем торги по лоту
                    LotOpen();

                    // понижаем шаг, изменяем цену
                    LotStepDown();

                    // обновляем данные на форме
                    FillForm();

                    // синхронизация с сервером
                    SaveData();
                }
            }
            else if (_data.Competition.PlacingWay == 202 || _data.Competition.PlacingWay == 204)
            {
                // Преимущественное право пользователя недрами. 
                // Если нет предложений, то не завершаются торги.
                // если есть победитель, то завершаем
                if (!_lot.IsPublic && _view.ShowQuestion("Нет предложений", string.Format("Завершить аукцион по лоту №{0}?", _lot.Number)))
                {
                    if (_lot.BestOffer.Price.HasValue)
                    {
                        // завершить аукцион
                        LotClose();

                        // обновляем данные на форме
                        FillForm();

                        // синхронизация с сервером
                        SaveData();
                    }
                }
            }
            else if (_data.Competition.PlacingWay == 203)
            {
                // Публичное оферта
                // открытый аукцион с понижением цены
                // если цена равна или лучше в сравнении с границей
                if (_lot.CurrentPrice - _lot.Min_Step < _lot.PriceCut && _lot.BestOffer.Candidate == null)
                {
                    // предлагаем закрыть аукцион по лоту
                    if (_view.ShowQuestion("Достигнута минимальная цена", string.Format("Аукцион по лоту №{0} завершен", _lot.Number)))
                    {
                        // завершить аукцион
                        LotClose();

                        // обновляем данные на форме
                        FillForm();

                        // синхронизация с сервером
                        SaveData();
                    }
                }
                else if (_lot.BestOffer.Price.HasValue && _lot.BestOffer.Candidate != null)
                {
                    // предлагаем закрыть аукцион, после указания минимальной цены (и подачи лучших условий)
                    if (_view.ShowQuestion("Поступило лучшее предложение участника.", string.Format("Аукцион по лоту №{0} завершен", _lot.Number)))
                    {
                        // завершить аукцион
                        LotClose();

                        // обновляем данные на форме
                        FillForm();

                        // синхронизация с сервером
                        SaveData();
                    }
                }
                else
                {
                    // открыть аукцион
                    LotOpen();
                    // уменьшить шаг
                    LotStepDown();

                    // обновляем данные на форме
                    FillForm();

                    // синхронизация с сервером
                    SaveData();
                }
            }
        }

        private void _view_LotStepUp(object sender, System.EventArgs e)
        {
            // при завершенном аукционе по лоту ничего не меняем
            if (_lot.IsPublic)
            {
                _view.ShowError("Изменение шага лота", "Изменение шага лота не возможно, т.к. процедура аукциона по лоту завершена.");
                return;
            }

            // шаг не может быть больше максимального (5%)
            if (!_lot.StepIsMaximum)
            {
                // текущий ШАГ на один уровень вверх
                LotStepUp();

                // обновляем данные на форме
                FillForm();

                // синхронизация с сервером
                SaveData();
            }
            else
            {
                _view.ShowError("Изменение шага лота", "Изменение шага лота не возможно, т.к. шаг лота не может быть больше 5%!");
            }
        }

        private void _view_LotSaldoDown(object sender, OpenAuctionEventArgs e)
        {
            // нижать сальдо лота можно только при открытом аукционе по лоту
            if (_lot.IsPublic)
            {
                _view.ShowError("Изменение сальдо", "Подача предложений не возможна, т.к. процедура аукциона по лоту завершена");
                return;
            }

            // пользователь указал победителя аукциона
            // нужно записать его предложение, выполнить еще ряд действий, если все ОК, то уменьшить сальдо (цену) по лоту
            if (SetOffers(e.Candidate))
            {
                // открыть аукцион по данному лоту
                LotOpen();

                // обновляем все данные на форме
                FillForm();

                // синхронизация с сервером
                SaveData();
            }
        }

        /// <summary>
        /// Undoes the last recorded offer. This is refused on a closed lot or when no offer has
        /// been made.
        /// </summary>
        private void _view_LotSaldoUp(object sender, System.EventArgs e)
        {
            if (_lot.IsPublic)
            {
                _view.ShowError("Изменение сальдо", "Лот закрыт, изменение сальдо не возможно!");
                return;
            }

            // повышение сальдо, откат записанного ранее предложения
            if (_lot.UndoLastOffer())
            {
                // обновляем все данные на форме
                FillForm();

                // синхронизация с сервером
                SaveData();
            }
            else
            {
                _view.ShowError("Изменение сальдо", "Откат предложения не возможен, т.к. предложения не подавались!");
            }
        }

        private void _view_ChangeTradeStatus(object sender, System.EventArgs e)
        {
            // изменение статуса торгов: на торги, исполнение, архив
            // закрытие - показ промежуточных итогов
            if (_data.Competition.OnTrade)
            {
                if (_view.ShowQuestion("Завершение торгов", "Подтвержаете завершение процедуры открытого аукциона?"))
                {
                    CompetitionToClose();
                }
            }
            else
            {
                if (_view.ShowQuestion("Открытие торгов", "Подтвержаете начало процедуры открытого аукциона?"))
                {
                    CompetitionToTrade();
                }
            }
        }

        /// <summary>
        /// Works as a toggle. A second call closes the participant window and clears the reference
        /// instead of opening a new one.
        /// </summary>
        private void _view_EnableViewForm(object sender, System.EventArgs e)
        {
            // отображение формы для участников
            if (_display != null)
            {
                _display.CloseForm();
                _display = null;
                return;
            }

            _display = new Velvotra.Common.OpenAuction.View.SimpleOpenAuctionViewForm();
            // Subscribing first means that if the user closes the display window, the reference is
            // cleared and the next toggle opens a new one.
            _display.ClosedForm += _display_ClosedForm;
            _display.Init();

            // обновляем данные на форме
            FillForm();

            // теперь форма показывается
            _display.ShowForm();
        }

        /// <summary>
        /// Lists the candidate's offers on lots where RG3 is 0 or 5, ordered by lot number. The
        /// candidate must exist in the collection, since the indexer result is used without a
        /// check.
        /// </summary>
        private void _view_ChangeAbsenteeCandidateStatus(object sender, OpenAuctionEventArgs e)
        {
            // работа со связанностью участников - разрешение/запрет торгов
            // получилось, пришла информация о начислении баллов - уменьшение связанников или отправили на исправление до аукциона
            Velvotra.Messages.OpenAuction.Candidate candidate = _data.Candidates[e.Candidate.Id];
            Velvotra.Messages.Tools.PrimaryKeyCollection<Velvotra.Messages.OpenAuction.Offer> offers = candidate.Offers.Filter(
                delegate(Velvotra.Messages.OpenAuction.Offer x) { return x.RG3 == 0 || x.RG3 == 5; }).Sort(
                delegate(Velvotra.Messages.OpenAuction.Offer x, Velvotra.Messages.OpenAuction.Offer y) { return x.Lot.Number - y.Lot.Number; });
            _view.ShowAbsenteeLotsList(candidate, offers);
        }

        /// <summary>
        /// Order matters. Controls are locked, the data is loaded, lots are changed to suit the
        /// placing way, then controls are unlocked and the form is filled. Placing ways not listed
        /// leave the lots as loaded.
        /// </summary>
        private void _view_LoadInitialData(object sender, System.EventArgs e)
        {
            // включаем все разрешенные элементы управления, отключаем разрешения
            _view.ControlsManager(false, _data.Competition.OnTrade, _lot.IsPublic);

            // загружаем начальные данные
            action = ServerAction.Load;
            ServerProcessing();

            switch (_data.Competition.PlacingWay)
            {
                case 200:
                    IsOA_bowels();
                    break;
                case 201:
                    IsOA_rent();
                    break;
                case 202:
                case 204:
                    IsOA_saleOrSection();
                    break;
                case 203:
                    IsOA_publicOffer();
                    break;

            }

            // включаем все разрешенные элементы управления, отключаем разрешения
            _view.ControlsManager(true, _data.Competition.OnTrade, _lot.IsPublic);

            // отображение данных на клиенте
            FillForm();

            // сравнивает текущий шаг по лоту с первоначальным и выводит сообщение, если есть различия
            CompareCurrentLotStepWithStart();
        }

        #region Трансформация лотов по типу проведения аукциона
        private void IsOA_bowels()
        {
            foreach (Velvotra.Messages.OpenAuction.Lot item in _data.Lots)
            {
                item.ForOA_bowels();
            }
        }
        private void IsOA_rent()
        {
            foreach (Velvotra.Messages.OpenAuction.Lot item in _data.Lots)
            {
                item.ForOA_rent();
            }
        }
        private void IsOA_saleOrSection()
        {
            foreach (Velvotra.Messages.OpenAuction.Lot item in _data.Lots)
            {
                item.ForOA_saleOrSection();
            }
        }

        public void IsOA_publicOffer()
        {
            foreach (Velvotra.Messages.OpenAuction.Lot item in _data.Lots)
            {
                item.ForOA_publicOffer();
            }
        }
        #endregion
        private void _view_SaveData(object sender, System.EventArgs e)
        {
            // форма аукциона, запрос на сохранение данных вручную
            // синхронизация с сервером
            SaveData();

            // обновляем данные на форме
            FillForm();
        }

        private void _view_DisplayCompetitionInfo(object sender, System.EventArgs e)
        {
            // отображение/скрытие, информации о закупке
            _dataForView.DisplayTradeInfo = !_dataForView.DisplayTradeInfo;

            // обновляем данные на форме
            FillForm();
        }

        private void _view_NextAcceptedLot(object sender, System.EventArgs e)
        {
            // перейти на следующий лот для проведения процедуры открытого аукциона
            SetNextActiveLot();
        }

        private void _display_ClosedForm(object sender, System.EventArgs e)
        {
            _display = null;
        }

        private void _view_ViewFinalOpenAuctionReport(object sender, System.EventArgs e)
        {
            // отображение итогового отчета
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

        /// <summary>
        /// Status 2 marks the lot closed. The empty lot is never changed.
        /// </summary>
        public void LotClose()
        {
            // закрыть аукцион по лоту
            if (!_lot.IsEmpty)
            {
                _lot.Status = 2;
            }
        }

        /// <summary>
        /// Status 1 opens the lot, and only if it is not already in trade.
        /// </summary>
        public void LotOpen()
        {
            // открыть аукцион по лоту
            if (!_lot.IsEmpty && !_lot.InTrade)
            {
                _lot.Status = 1;
            }
        }

        /// <summary>
        /// Way 203 lowers the price by Min_Step after confirmation. All other ways move to the next
        /// step.
        /// </summary>
        private void LotStepDown()
        {
            if (_data.Competition.PlacingWay == 200)
            {
                // понизить шаг
                _lot.NextStep();
            }
            else if (_data.Competition.PlacingWay == 203)
            {
                // понизить цену
                if (_view.ShowQuestion("Будет снижена цена лота", string.Format("Цена будет снижена на {0}", _lot.Min_Step.ToString("C"))))
                {
                    _lot.StartPriceDown();
                }
            }
            else
            {
                // понизить шаг
                _lot.NextStep();
            }
        }

        /// <summary>
        /// The caller checks StepIsMaximum too. This check also keeps direct callers within the
        /// limit.
        /// </summary>
        public void LotStepUp()
        {
            // шаг не может быть больше максимального
            if (!_lot.StepIsMaximum)
            {
                _lot.PreviousStep();
            }
        }

        public void ShowForm(System.Windows.Forms.IWin32Window owner)
        {
            _view.ShowOpenAuctionForm(owner);
        }

        #region Helper methods (text preparing, process logic)
        /// <summary>
        /// When a lot is deselected, the empty lot is kept instead of the old one. The selected
        /// state is rebuilt from the lot collection.
        /// </summary>
        private void ChangeCurrentLot(int lotId, bool selected)
        {
            bool isPublicOffer = false;
            if (selected)
            {
                // получаем лот из коллекции
                _lot = _data.Lots[lotId];
                // If the Id is unknown, the method falls back to the empty lot and returns before
                // best offers and access are recalculated, so the candidate list on the form is
                // left as it was.
                if (_lot == null)
                {
                    _lot = Velvotra.Messages.OpenAuction.Lot.Empty;
                    return;
                }
                else
                {
                    // For placing way 203 the best offers are calculated with IsPublicOffer forced
                    // to true. The lot's own value is put back afterwards, so the flag changes
                    // only for the calculation.
                    if (_data.Competition.PlacingWay == 203)
                    {
                        isPublicOffer = _lot.IsPublicOffer;
                        _lot.IsPublicOffer = true;
                    }
                }
            }
            else
            {
                // не нужно удерживать выделенный лот - при закрытии формы будет плохо (как результат - ошибка при сохранении сальдо лота)
                _lot = Velvotra.Messages.OpenAuction.Lot.Empty;
            }
            _lot.CalculateBestOffers();

            _view.IsEnlistLot = true;
            SetAccessToLot();
            if (_data.Competition.PlacingWay == 203)
            {
                _lot.IsPublicOffer = isPublicOffer;
            }
        }

        private void SetAccessToLot()
        {
            // отображаем список участников, допущенных к торгам по "главному" лоту
            Velvotra.Messages.Tools.PrimaryKeyCollection<Velvotra.Messages.OpenAuction.Offer> offers = _lot.Offers.Filter(
                delegate(Velvotra.Messages.OpenAuction.Offer x) { return x.Accepted && x.Appeared; });

            Velvotra.Messages.Tools.PrimaryKeyCollection<Velvotra.Messages.OpenAuction.Candidate> candidates = new Velvotra.Messages.Tools.PrimaryKeyCollection<Velvotra.Messages.OpenAuction.Candidate>();
            foreach (Velvotra.Messages.OpenAuction.Offer offer in offers)
            {
                candidates.Add(offer.Candidate);
            }
            // сортируем кандидатов по их номерам билетов
            candidates = candidates.Sort(cardNumberComparison);

            _view.SetAcceptedCandidates(candidates.CopyToArray());
        }

        /// <summary>
        /// Sorts by card number. Candidates without a number come before numbered ones, and two
        /// unnumbered candidates count as equal. The subtraction is fine for card numbers that stay
        /// well inside the int range.
        /// </summary>
        private int cardNumberComparison(Velvotra.Messages.OpenAuction.Candidate x, Velvotra.Messages.OpenAuction.Candidate y)
        {
            if (x.CardNumber.HasValue && y.CardNumber.HasValue)
            {
                return x.CardNumber.Value - y.CardNumber.Value;
            }
            if (x.CardNumber.HasValue && (!y.CardNumber.HasValue))
            {
                return +1;
            }
            if ((!x.CardNumber.HasValue) && y.CardNumber.HasValue)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Finds the next lot by number that is neither public nor unrealized. It wraps to the
        /// lowest such lot below the current one and asks to close the auction only when no lot is
        /// left.
        /// </summary>
        private void SetNextActiveLot()
        {
            int curLotNumber = _lot.Number;
            Velvotra.Messages.OpenAuction.Lot prevLot = null;
            Velvotra.Messages.OpenAuction.Lot nextLot = null;
            foreach (Velvotra.Messages.OpenAuction.Lot lot in _data.Lots.Sort(delegate(Velvotra.Messages.OpenAuction.Lot x, Velvotra.Messages.OpenAuction.Lot y) { return x.Number - y.Number; }))
            {
                if (lot.Number == curLotNumber) continue;
                if (lot.IsPublic) continue;
                if (!lot.IsRealized) continue;
                if (lot.Number > curLotNumber)
                {
                    nextLot = lot;
                    break;
                }
                // The list is sorted ascending, so only the first lot below the current one is
                // kept, which is the lowest number to wrap to.
                if (prevLot == null)
                {
                    prevLot = lot;
                }
            }
            if ((nextLot != null))
            {
                _view.SetCurrentLot(nextLot);
                return;
            }
            if ((prevLot != null))
            {
                _view.SetCurrentLot(prevLot);
                return;
            }
            if (_view.ShowQuestion("Следующий лот", "Процедуры по всем состоявшимся лотам завершены. Завершить аукцион?"))
            {
                // Процедура аукциона завершена. Закрыть аукцион и Сформировать итоговый протокол
                CompetitionToClose();
                ViewFinalReport();
            }
        }

        /// <summary>
        /// The operator form and the participant display get the same snapshot. Customers are
        /// gathered across lots without duplicates by Id.
        /// </summary>
        private void FillForm()
        {
            _dataForView.Competition = _data.Competition;
            _dataForView.Lot = _lot;
            _dataForView.LotsList = _data.Lots;
            _dataForView.CandidatesList = _data.Candidates;
            _dataForView.OffersList = _data.Offers;
            _dataForView.RG3Offers = _data.OffersRG3;

            Velvotra.Messages.Tools.PrimaryKeyCollection<Velvotra.Messages.OpenAuction.Customer> customers = new Velvotra.Messages.Tools.PrimaryKeyCollection<Velvotra.Messages.OpenAuction.Customer>();
            foreach (Velvotra.Messages.OpenAuction.Lot lot in _data.Lots)
            {
                foreach (Velvotra.Messages.OpenAuction.Customer customer in lot.Customers)
                {
                    if (!customers.Contains(customer.Id))
                    {
                        customers.Add(customer);
                    }
                }
            }

            _dataForView.CustomersList = customers;
            _dataForView.FormatProvider = _currencyFormatProvider;

            _view.FillForm(_dataForView);

            if (_display != null) 
            {
                _display.FillForm(_dataForView);
            }
        }

        /// <summary>
        /// The builder is never filled, so the warning is not shown.
        /// </summary>
        private void CompareCurrentLotStepWithStart()
        {
            StringBuilder warning = new StringBuilder();

            if (warning.Length > 0)
            {
                _view.ShowWarning("Внимание!", warning.ToString());
            }
        }

        /// <summary>
        /// Returns true only if the offer was recorded, and the caller opens the lot only then. The
        /// checks on offer times and on the chosen winner must pass before anything changes.
        /// </summary>
        private bool SetOffers(Velvotra.Messages.OpenAuction.Candidate candidate)
        {
            // вносятся данные о предложениях (из первой колонки аукциона в основную)
            // только в том случае если предложения сходятся
            // т.е. типы предложений должны совпадать
            // проверка на неверно внесенное первое предложение (1.4.3.1А)
            if (!_view.CheckCandidateOfferTimes())
            {
                return false;
            }

            // проверка является ли выбранный участник победителем по текущей цене (1.4.4.2)                            
            if (candidate == null)
            {
                _view.ShowError("Снижение сальдо", "Внимание! Не указан победитель по текущей цене!");
                return false;
            }

            // доделка для УИС (пишем, что публичная оферта по лоту, хотя процедура аукциона ведется алгоритмом с понижением шага)
            if (_data.Competition.PlacingWay == 203)
            {
                _lot.IsPublicOffer = true;
            }

            // устанавливаем лучшее предложение
            _lot.SetNewOfferPrice(candidate.Id);
            // пересчитываем суммы предложений после добавления нового в выбранный лот
            _lot.CalculateBestOffers();

            // увеличить шаг
            if (_data.Competition.PlacingWay == 200)
            {
                _lot.SetNewStep();
            }

            return true;
        }

        private void CompetitionToTrade()
        {
            // переводим аукцион в состояние торги
            // меняем состояние на серверной стороне
            string message = ServerProxyCommon.Instance.ChangeCompetitionStatus("TRADE", new int[] { _competitionId }, null, null);

            // A non-empty message from the server means the status change was refused, so nothing
            // is saved.
            if (message != null && message != string.Empty)
            {
                _view.ShowError("Открытие торгов", message);
                return;
            }

            // Entering trade asks whether to recount the results now. Declining keeps the flag
            // false, and the warning in the question explains the risk.
            _summarize = _view.ShowQuestion("Открытие торгов", string.Format("Подвести итоги перед началом аукциона?{0}", _nonSummarizeMessage));

            // синхронизация с сервером
            SaveData();
        }

        private void CompetitionToClose()
        {
            // закрываем процедуру открытого аукциона
            // меняем состояние на серверной стороне
            string message = ServerProxyCommon.Instance.ChangeCompetitionStatus("CLOSED", new int[] { _competitionId }, null, null);

            if (message != null && message != string.Empty)
            {
                _view.ShowError("Закрытие торгов", message);
                return;
            }

            // синхронизация с сервером
            SaveData();
        }

        /// <summary>
        /// Works only if OA-CompetitionFinalReport names a known report. Parameters with no value
        /// are sent as DBNull, and the report opens only if rendering reported no error.
        /// </summary>
        private void ViewFinalReport()
        {
            if (Parameters.Instance.Contains("OA-CompetitionFinalReport"))
            {
                string keyValue = Parameters.Instance.GetValue("OA-CompetitionFinalReport");
                Report report = ClientReport.List[keyValue];

                if (report == null)
                {
                    _view.ShowError("Ошибка", "Отчет по открытому аукциону не найден.");
                    return;
                }

                if (_view.ShowQuestion("Отчет по аукциону", "Сформировать отчет по аукциону?"))
                {
                    report.Parameters["Comp_Id"].Value = _competitionId;

                    ClientReport rep = new ClientReport(report);
                    foreach (ReportParameter param in rep.Parameters)
                    {
                        if (param.Value == null)
                        {
                            param.Value = System.DBNull.Value;
                        }
                    }
                    var renderResult = rep.Render("EXCEL");
                    if (renderResult.Error == Velvotra.Messages.Entities.ReportRenderResult.RenderError.None)
                    {
                        ClientUtils.ViewReport(renderResult.ReportBody, ".xls");
                    }
                }
            }
        }

        /// <summary>
        /// Saving is deferred. Controls are locked at once and the 2 s timer sends the data when it
        /// fires, so several clicks within that window go to the server in a single update.
        /// </summary>
        private void SaveData()
        {
            // синхронизация с сервером - отправляем измененные данные
            if (!_summarize)
            {
                // проверяем есть ли измененные данные, которые требуют переподведения итогов
                _summarize = NeedSummarize();
            }

            // включаем все разрешенные элементы управления, отключаем разрешения
            _view.ControlsManager(false, _data.Competition.OnTrade, _lot.IsPublic);
            if (!_saveDataTimer.Enabled)
            {
                _saveDataTimer.Start();
            }
        }

        private void SaveDataTimerTick(object sender, System.EventArgs e)
        {
            // The timer is stopped first so that each scheduled save runs once, even if the server
            // call takes longer than the interval.
            _saveDataTimer.Stop();
            action = ServerAction.Update;
            ServerProcessing();

            // включаем все разрешенные элементы управления, отключаем разрешения
            _view.ControlsManager(true, _data.Competition.OnTrade, _lot.IsPublic);

            FillForm();
        }

        private void ServerProcessing()
        {
            bool _competitionUpdated = true;
            bool _lotsUpdated = true;
            bool _candidatesUpdated = true;
            bool _updateFailed = false;

            switch (action)
            {
                case ServerAction.Load:
                    Velvotra.Messages.OpenAuction.OpenAuctionData _initialData = ServerProxyCommon.Instance.OpenAuctionGetData(_competitionId);
                    if (_initialData != null)
                    {
                        _data.Clear();
                        _data.Merge(_initialData);
                        _data.LinkCollections();
                        _data.SaveState();

                        // вывести данные на форму, для первоначальной загрузки
                        if (_lot != null)
                        {
                            _view.SetCurrentLot(_lot);
                        }
                    }
                    else
                    {
                        // If the load returns nothing, the method leaves before the format
                        // provider, lot list and server time are set, so the form keeps its
                        // earlier state.
                        return;
                    }
                    break;
                case ServerAction.Update:
                    // Only the changes since the last SaveState are sent. The summarize flag tells
                    // the server whether to recount the results in the same call.
                    Velvotra.Messages.OpenAuction.OpenAuctionData _updatedData = ServerProxyCommon.Instance.OpenAuctionUpdateData(_competitionId, _data.GetChanges(), _summarize);
                    if (_updatedData != null)
                    {
                        _data.Merge(_updatedData);
                        _data.LinkCollections();
                        _data.SaveState();

                        // обновляем только нужные данные на форме (проверка на соединение)
                        _competitionUpdated = _updatedData.Competition != null;
                        _lotsUpdated = _updatedData.Lots.Count > 0;
                        _candidatesUpdated = _updatedData.Candidates.Count > 0;
                    }
                    else
                    {
                        _updateFailed = true;
                    }
                    break;
            }

            if (_competitionUpdated)
            {
                // The currency symbol and decimal places come from the competition's unit of
                // measure. The static Lot.Decimals is shared by every lot, so it is set here too
                // and stays in step with the format.
                _currencyFormatProvider.CurrencySymbol = _data.Competition.MeasureUnit;
                _currencyFormatProvider.CurrencyDecimalDigits = _data.Competition.MeasureUnitDecimals;
                _currencyFormatProvider.NumberDecimalDigits = _data.Competition.MeasureUnitDecimals;
                _view.SetCurrencyFormatProvider(_currencyFormatProvider);
                Velvotra.Messages.OpenAuction.Lot.Decimals = _data.Competition.MeasureUnitDecimals;
            }

            if (_lotsUpdated)
            {
                if (!_lot.IsEmpty)
                {
                    // After a merge the current lot is fetched again by Id, because the form must
                    // show the merged object and not the old one.
                    _lot = _data.Lots[_lot.Id];
                }
                _view.UpdateLotList(_data.Lots);
            }

            if (_candidatesUpdated)
            {
                // открываем список претендентов на торги по новому основному лоту
                SetAccessToLot();
            }

            // The server clock is shown in local time. The cast works only while the proxy
            // instance is a ServerProxyTransport; any other proxy type throws here.
            _view.SetServerTime(((Velvotra.Transport.Client.ServerProxyTransport)ServerProxyCommon.Instance).ServerUtcTime.ToLocalTime());
            // The summarize request is cleared after every successful server round, so it applies to one
            // update only. The next change must set it again by confirmation or through
            // NeedSummarize.
            if (!_updateFailed)
            {
                _summarize = false;
            }
        }

        /// <summary>
        /// Asks for a recount only if some candidate card number or offer RG3 changed since the
        /// last save state. Declining returns false.
        /// </summary>
        private bool NeedSummarize()
        {
            bool candidateCardChanged = false;
            foreach (Velvotra.Messages.OpenAuction.Candidate candidate in _data.Candidates)
            {
                if (candidate.CardNumberChanged)
                {
                    candidateCardChanged = true;
                    break;
                }
            }
            bool offerRG3Changed = false;
            foreach (Velvotra.Messages.OpenAuction.Offer offer in _data.Offers)
            {
                if (offer.RG3Changed)
                {
                    offerRG3Changed = true;
                    break;
                }
            }
            bool result = false;
            if (candidateCardChanged || offerRG3Changed)
            {
                StringBuilder message = new StringBuilder();
                if (candidateCardChanged && offerRG3Changed)
                {
                    message.Append("Изменены данные отклонения участников по квалификации и лотам. Переподвести итоги по аукциону?");
                }
                else if (candidateCardChanged)
                {
                    message.Append("Изменены данные отклонения участников по квалификации. Переподвести итоги по аукциону?");
                }
                else
                {
                    message.Append("Изменены данные отклонения участников по лотам. Переподвести итоги по аукциону?");
                }
                message.Append(_nonSummarizeMessage);
                result = _view.ShowQuestion("Переподведение итогов", message.ToString());
            }

            return result;
        }
        #endregion
    }
}
