/*
 * Models one auction lot: its start price, a bidding step kept as fractions of that price, the
 * candidates' offers and their history, and the price the next bid must reach. Setting CurrentStep
 * or Sum recomputes the step index and calls CalculateLotOffer, which derives CurrentPrice from
 * the best offer or, without one, from the start price. CalculateBestOffers picks the best and
 * runner-up offers and then recalculates that price the same way. The ForOA_ methods reshape the
 * step parameters for a trade type and read CurrentStepPercent, which stays zero until the start
 * price is set. State persists both as data-contract members and as a hand-written binary layout
 * whose Write and stream constructor must keep one field order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Velvotra.Common;
using Velvotra.Messages.Tools;
using Velvotra.Serialization;

namespace Velvotra.Messages.OpenAuction
{
    /// <summary>
    /// Underscore step fields (_startStep, _maxStep, _minStep, _stepDelta) are fractions of the
    /// start price, while StartStep, MinStep and CurrentStep are money amounts; a start price of
    /// 1000 with _startStep 0.05 gives StartStep 50. _stepCount is the length of the step ladder
    /// used by GetSteps and the index clamp, unlike _stepsCount, which counts how many unique
    /// offers share one step in SetNewStep and SetLastStep.
    /// </summary>
    [DataContract]
    public class Lot : Velvotra.Serialization.ISerializable
    {
        #region static fields

        /// <summary>
        /// Decimal places used by every MathUtils.Round call in the class; it is static, so a
        /// change alters rounding for every lot from then on.
        /// </summary>
        [DataMember(Name = "Decimals")]
        public static int Decimals = 6;

        #endregion
        #region private fields

        /// <summary>
        /// Identity of the lot: Equals and GetHashCode use only this value, and only the
        /// constructors set it, since the Id setter discards its input.
        /// </summary>
        [DataMember(Name = "_id")]
        private int _id;
        [DataMember(Name = "_name")]
        private string _name;
        /// <summary>
        /// Printed by ToString; it plays no part in equality.
        /// </summary>
        [DataMember(Name = "_number")]
        private int _number;
        /// <summary>
        /// сумма лота
        /// </summary>
        [DataMember(Name = "_sum")]
        private decimal _sum;
        /// <summary>
        /// Trade state read by IsPublic (value 2) and InTrade (value 1), and snapshotted by
        /// SaveState for StatusChanged.
        /// </summary>
        [DataMember(Name = "_status")]
        private int _status;
        /// <summary>
        /// отметка о том, продан, закреплен, реализован ли лот
        /// </summary>
        [DataMember(Name = "_rg3")]
        private int _rg3;

        /// <summary>
        /// величина шага - сколько раз будет предложен данный шаг
        /// </summary>        
        [DataMember(Name = "_stepsCount")]
        private int _stepsCount;
        /// <summary>
        /// стартовая цена предложения
        /// </summary>
        [DataMember(Name = "_startPrice")]
        private decimal _startPrice;
        /// <summary>
        /// величина периода действия ставки
        /// </summary>
        [DataMember(Name = "_lotPeriod")]
        private int _lotPeriod;
        /// <summary>
        /// доля снижения цены начала торгов
        /// </summary>
        [DataMember(Name = "_priceCut")]
        private decimal _priceCut;

        /// <summary>
        /// True only for instances from the private constructor, which Lot.Empty returns; every
        /// public constructor leaves it false.
        /// </summary>
        [DataMember(Name = "_isEmpty")]
        private bool _isEmpty;
        /// <summary>
        /// Начальный размер шага (изначально, от цены)
        /// </summary>
        [DataMember(Name = "_startStep")]
        private decimal _startStep = 0.05M;
        /// <summary>
        /// изначальный размер шага, но как максимум
        /// </summary>
        [DataMember(Name = "_maxStep")]
        private decimal _maxStep = 0.1M;
        /// <summary>
        /// Наименьший размер шага
        /// </summary>
        [DataMember(Name = "_minStep")]
        private decimal _minStep = 0.005M;
        /// <summary>
        /// Изменение на каждом шагу
        /// </summary>
        [DataMember(Name = "_stepDelta")]
        private decimal _stepDelta = 0.005M;
        /// <summary>
        /// Количество шагов
        /// </summary>
        [DataMember(Name = "_stepCount")]
        private int _stepCount = 10;
        /// <summary>
        /// Текущий размер шага
        /// </summary>
        [DataMember(Name = "_currentStep")]
        private decimal _currentStep;
        /// <summary>
        /// индекс текущего шага
        /// </summary>
        [DataMember(Name = "_stepIndex")]
        private int _stepIndex;
        /// <summary>
        /// текущая предлагаемая цена
        /// </summary>
        [DataMember(Name = "_currentPrice")]
        private decimal _currentPrice;

        /// <summary>
        /// лучшее предложение
        /// </summary>
        [DataMember(Name = "_best")]
        private Offer _best = Offer.Empty;
        /// <summary>
        /// предыдущее, второе предложение
        /// </summary>
        [DataMember(Name = "_last")]
        private Offer _last = Offer.Empty;

        /// <summary>
        /// Participants of the lot, exposed through Customers and the internal CustomersCollection;
        /// neither Merge nor the binary layout carries them.
        /// </summary>
        [DataMember(Name = "_customers")]
        private PrimaryKeyCollection<Customer> _customers = new PrimaryKeyCollection<Customer>();
        /// <summary>
        /// CalculateBestOffers scans these for _best and _last, SetNewOfferPrice writes the next
        /// price into a candidate's offer, and AddOfferHistory links history entries to them by
        /// OfferId. Neither Merge nor the binary layout carries them.
        /// </summary>
        [DataMember(Name = "_offers")]
        private PrimaryKeyCollection<Offer> _offers = new PrimaryKeyCollection<Offer>();
        /// <summary>
        /// история изменения предложений
        /// </summary>
        [DataMember(Name = "_history")]
        private PrimaryKeyCollection<OfferHistory> _history = new PrimaryKeyCollection<OfferHistory>();

        /// <summary>
        /// начальный размер шага
        /// </summary>
        [DataMember(Name = "_lotStepOriginal")]
        private decimal _lotStepOriginal;

        /// <summary>
        /// первоначальный статус лота
        /// </summary>
        [DataMember(Name = "_lotStatusOriginal")]
        private int _lotStatusOriginal;

        #endregion // private fields

        #region ctor


        /// <summary>
        /// Backs Lot.Empty; _id stays 0 here.
        /// </summary>
        private Lot()
        {
            _isEmpty = true;
        }

        /// <summary>
        /// Тестовый конструктор
        /// </summary>
        /// <param name="id"></param>
        public Lot(int id)
        {
            // The step fields keep their initializers: fractions 0.05 start, 0.1 max, 0.005 min
            // and delta, and a ladder of 10 steps.
            _id = id;
        }

        public Lot(int id, decimal startStep, decimal minStep, decimal delta)
            : this(id)
        {
            _startStep = startStep;
            _minStep = minStep;
            _stepDelta = delta;
            // Ladder length counts both ends of the descent from start to min: 0.05, 0.005 and
            // 0.005 give 0.045 / 0.005 + 1 = 10. Convert.ToInt32 rounds a non-whole ratio to the
            // nearest integer, and a zero delta throws DivideByZeroException. _maxStep keeps 0.1.
            _stepCount = System.Convert.ToInt32((_startStep - _minStep) / _stepDelta) + 1;
        }

        public Lot(Stream stream)
        {
            // Reads fields in exactly the order Write emits them, so a change to one side must be
            // mirrored in the other. The reader is not disposed, which leaves the stream open for
            // the OfferHistory records read from it below.
            var reader = new BinaryReader(stream);
            _id = reader.ReadInt32();
            _name = reader.ReadString();
            _number = reader.ReadInt32();
            _sum = reader.ReadDecimal();
            _status = reader.ReadInt32();
            _rg3 = reader.ReadInt32();

            _stepsCount = reader.ReadInt32();
            _startPrice = reader.ReadDecimal();
            _lotPeriod = reader.ReadInt32();
            _priceCut = reader.ReadDecimal();
            // Max_Step and Min_Step are the money-valued auto-properties, not the _maxStep and
            // _minStep fractions; _maxStep and _stepCount are not in the layout and keep their
            // initializer values after reading.
            Max_Step = reader.ReadDecimal();
            Min_Step = reader.ReadDecimal();

            _startStep = reader.ReadDecimal();
            _minStep = reader.ReadDecimal();
            _stepDelta = reader.ReadDecimal();

            // The setter rounds the value and, when the start price read above is positive,
            // recomputes _stepIndex and _currentPrice; _stepCount is still 10 and _best still the
            // empty offer here, so the price comes from the start price alone.
            CurrentStep = _currentStep = reader.ReadDecimal();

            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                // Each OfferHistory reads its own record from the shared stream, so the count must
                // precede the entries and each entry must consume exactly its own bytes.
                _history.Add(new OfferHistory(stream));
            }
            // Write emits _currentStep again after the history, so it is read a second time,
            // straight into the field without the setter's recalculation.
            _currentStep = reader.ReadDecimal();

            // _lotStepOriginal is not in the layout, so after loading it is 0 and StepChanged
            // reports true whenever the current step is nonzero.
            _lotStatusOriginal = reader.ReadInt32();
        }

        #endregion // ctor

        #region lot properties

        /// <summary>
        /// если вызывается данный метод, то дальнейшая логика и начальные данные должны отвечать виду торгов
        /// </summary>
        public void ForOA_bowels()
        {
            LotIsUp = true;
            // Collapses the ladder to the current step's fraction: with start price 1000 and
            // current step 30 all three fractions become 0.03, the count below becomes 0 / delta +
            // 1 = 1, and re-assigning CurrentStep gives index 0 and price 1000 + 30 = 1030 while
            // no best offer exists.
            _startStep = _minStep = _maxStep = CurrentStepPercent;
            _stepDelta = 0.0000001M;
            _stepCount = System.Convert.ToInt32((_maxStep - _minStep) / _stepDelta) + 1;

            StartPriceIsNMC = false;
            // Re-assigning through the setter refreshes _stepIndex and _currentPrice for the
            // changed fields; without it both would still reflect the old ladder.
            this.CurrentStep = _currentStep;
        }
        public void ForOA_rent()
        {
            LotIsUp = true;
            // Fixed ladder from 0.05 down to 0.005 in 0.005 decrements, so _stepCount = 0.045 /
            // 0.005 + 1 = 10; the current step amount is kept and only its index and the price are
            // recomputed.
            _startStep = 0.05M;
            _maxStep = 0.05M;
            _minStep = 0.005M;
            _stepDelta = 0.005M;
            _stepCount = System.Convert.ToInt32((_maxStep - _minStep) / _stepDelta) + 1;

            StartPriceIsNMC = false;
            this.CurrentStep = _currentStep;
        }
        public void ForOA_saleOrSection()
        {
            LotIsUp = true;

            _startStep = _minStep = _maxStep = CurrentStepPercent;

            _stepDelta = 0.0000001M;
            _stepCount = System.Convert.ToInt32((_maxStep - _minStep) / _stepDelta) + 1;

            // Unlike ForOA_bowels, CalculateLotOffer then sets the price to the start price itself
            // while no priced best offer exists, instead of start plus step.
            StartPriceIsNMC = true;
            this.CurrentStep = _currentStep;
        }
        public void ForOA_publicOffer()
        {
            LotIsUp = true;
            StartPriceIsNMC = true;
            // A one-step ladder makes the CurrentStep setter clamp _stepIndex to 0. The step comes
            // from the money-valued Max_Step, and with StartPriceIsNMC set, CalculateLotOffer
            // keeps _currentPrice unchanged while IsPublicOffer is true and no best offer exists.
            _stepCount = 1;
            _stepDelta = 0.0000001M;
            CurrentStep = _currentStep = Max_Step;
        }

        #endregion // lot properties

        #region properties

        /// <summary>
        /// идентификатор лота
        /// </summary>
        [DataMember(Name = "Id")]
        public int Id
        {
            get
            {
                return _id;
            }
            // Discards any value, so the data contract can list Id while _id stays owned by the
            // constructors; the other empty private setters below work the same way.
            private set { }
        }
        /// <summary>
        /// наименование лота
        /// </summary>
        [DataMember(Name = "Name")]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Null becomes an empty string and other values are trimmed; Write likewise
                // substitutes an empty string for a null name.
                _name = value != null ? value.Trim() : string.Empty;
            }
        }
        /// <summary>
        /// номер лота
        /// </summary>
        [DataMember(Name = "Number")]
        public int Number
        {
            get
            {
                return _number;
            }
            set
            {
                _number = value;
            }
        }
        /// <summary>
        /// получает или устанавливает начальную цену предложения
        /// </summary>
        [DataMember(Name = "Sum")]
        public decimal Sum
        {
            get
            {
                return _startPrice;
            }
            set
            {
                // Sum and StartPrice share _startPrice, but only this setter rounds and
                // re-indexes; the separate _sum field is carried only by Merge and the binary
                // layout.
                _startPrice = MathUtils.Round(value, Decimals);
                if (_currentStep > 0.0M) // сумма устанавливается вторым оператором. Пересчитываем индекс, если установка была не первая 
                {
                    // Index is how many step decrements the current step lies from the start
                    // step, rounded by Convert.ToInt32 (banker's rounding on .5).
                    _stepIndex = System.Convert.ToInt32(Math.Abs(this.StartStep - _currentStep) / (_startPrice * _stepDelta));
                    // Caps the index at the start fraction over the min fraction minus one: 0.05
                    // and 0.005 give 10 - 1 = 9. Example: start price 1000, StartStep 50, current
                    // step 45 and delta 0.005 give |50 - 45| / 5 = 1.
                    _stepIndex = Math.Min(_stepIndex, System.Convert.ToInt32(_startStep / _minStep) - 1);
                    CalculateLotOffer();
                }
            }
        }
        /// <summary>
        /// получает или устанавливает состояние лота
        /// </summary>
        [DataMember(Name = "Status")]
        public int Status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
            }
        }
        /// <summary>
        /// получает или устанавливает состояние реализации лота
        /// </summary>
        [DataMember(Name = "RG3")]
        public int RG3
        {
            get
            {
                return _rg3;
            }
            set { _rg3 = value; }
        }
        /// <summary>
        /// получает значение, определяющее выставлен ли лот на торги
        /// </summary>
        /// <remarks>
        /// 0 - лот не выставлен на торги;
        /// 1 - лот выставлен на торги закрытым способом;
        /// 2 - лот выставлен на торги открытым способом.
        /// </remarks>
        [DataMember(Name = "IsPublic")]
        public bool IsPublic
        {
            get
            {
                return _status == 2;
            }
            private set { }
        }
        /// <summary>
        /// получает значение, определяющее идут ли торги по лоту
        /// </summary>
        [DataMember(Name = "InTrade")]
        public bool InTrade
        {
            get
            {
                return _status == 1;
            }
            private set { }
        }
        /// <summary>
        /// получает значение, которое определяет, реализован лот или нет
        /// </summary>
        [DataMember(Name = "IsRealized")]
        public bool IsRealized
        {
            get
            {
                // True while _rg3 is 0, which is also its value after construction.
                return _rg3 == 0;
            }
            private set { }
        }
        /// <summary>
        /// шаг минимальный?
        /// </summary>
        [DataMember(Name = "StepIsMinimal")]
        public bool StepIsMinimal
        {
            get
            {
                // The last ladder position is _stepCount - 1, and the CurrentStep setter clamps to
                // it, so stepping past the end still reports minimal.
                return _stepIndex == (_stepCount - 1);
            }
            private set { }
        }
        /// <summary>
        /// шаг максимальный?
        /// </summary>
        [DataMember(Name = "StepIsMaximum")]
        public bool StepIsMaximum
        {
            get
            {
                // Index 0 means the current step lies within about half a decrement of StartStep,
                // given how the setter rounds the distance.
                return _stepIndex == 0;
            }
            private set { }
        }
        /// <summary>
        /// величина шага, указывается от 1 до 5 - это количество раз по которым предлагается данный шаг
        /// </summary>
        [DataMember(Name = "StepsCount")]
        public int StepsCount
        {
            get
            {
                return _stepsCount;
            }
            set
            {
                _stepsCount = value;
            }
        }
        /// <summary>
        /// стартовая цена предложения
        /// </summary>
        [DataMember(Name = "StartPrice")]
        public decimal StartPrice
        {
            get
            {
                return _startPrice;
            }
            set
            {
                // Unlike Sum, assigns without rounding and without recomputing the index or
                // current price, so CurrentPrice keeps its old value until the step or best offer
                // is set again.
                _startPrice = value;
            }
        }
        /// <summary>
        /// период действия ставки
        /// </summary>
        [DataMember(Name = "LotPeriod")]
        public int LotPeriod
        {
            get
            {
                return _lotPeriod;
            }
            set
            {
                _lotPeriod = value;
            }
        }
        /// <summary>
        /// доля снижения цены начала торгов
        /// </summary>
        [DataMember(Name = "PriceCut")]
        public decimal PriceCut
        {
            get
            {
                return _priceCut;
            }
            set
            {
                _priceCut = value;
            }
        }
        /// <summary>
        /// минимальный размер шага предложения
        /// </summary>
        [DataMember(Name = "Min_Step")]
        public decimal Min_Step { get; set; }
        /// <summary>
        /// максимальный размер шага предложения
        /// </summary>
        [DataMember(Name = "Max_Step")]
        public decimal Max_Step { get; set; }
        /// <summary>
        /// условия торгов - от 0 (или меньше) в меньшую сторону, и больше 0 - в большую сторону
        /// </summary>
        [DataMember(Name = "LotIsUp")]
        public bool LotIsUp { get; set; }
        /// <summary>
        /// является ли предложение (лот) публичным
        /// </summary>
        [DataMember(Name = "IsPublicOffer")]
        public bool IsPublicOffer { get; set; }
        /// <summary>
        /// текущий размер шага
        /// </summary>
        [DataMember(Name = "CurrentStep")]
        public decimal CurrentStep
        {
            get
            {
                return _currentStep;
            }
            set
            {
                // Example: start price 1000, StartStep 50 and delta 0.005 make one ladder position
                // worth 5; assigning 40 gives |50 - 40| / 5 = 2. The distance is absolute, so a
                // step above StartStep also maps to a positive index.
                _currentStep = MathUtils.Round(value, Lot.Decimals);
                if (_startPrice > 0.0M) // проверка _startPrice > 0.0M, иначе при копировании лотов поменятся стартовые цены
                {
                    // The step decrement is zero when the start price is zero, so this division only
                    // runs behind the guard above. The index stays within the steps list.
                    _stepIndex = Math.Min(System.Convert.ToInt32(Math.Abs(StartStep - _currentStep) / (_startPrice * _stepDelta)), _stepCount - 1);
                    CalculateLotOffer();
                }
            }
        }
        /// <summary>
        /// текущий размер шага, в процентах
        /// </summary>
        [DataMember(Name = "CurrentStepPercent")]
        public decimal CurrentStepPercent
        {
            get
            {
                if (_startPrice > 0.0M)
                {
                    // Fraction of the start price, e.g. 30 / 1000 = 0.03; the ForOA_ methods read
                    // it before overwriting the step fractions.
                    return _currentStep / _startPrice;
                }
                return 0.0M;
            }
            private set { }
        }
        /// <summary>
        /// стартовый размер шага в предложении
        /// </summary>
        [DataMember(Name = "StartStep")]
        public decimal StartStep
        {
            get
            {
                // Recomputed on each read, so it follows later changes to _startPrice or
                // _startStep.
                return MathUtils.Round(_startPrice * _startStep, Lot.Decimals);
            }
            private set
            {
            }
        }
        /// <summary>
        /// минимальный размер шага в предложении
        /// </summary>
        [DataMember(Name = "MinStep")]
        public decimal MinStep
        {
            get
            {
                return MathUtils.Round(_startPrice * _minStep, Lot.Decimals);
            }
            private set
            {
            }
        }
        /// <summary>
        /// индекс текущего предлагаемого шага (отсчет с 0)
        /// </summary>
        [DataMember(Name = "StepIndex")]
        public int StepIndex
        {
            get
            {
                return _stepIndex;
            }
            private set { }
        }
        /// <summary>
        /// возвращает сальдо на текущий момент
        /// </summary>
        [DataMember(Name = "Saldo")]
        public decimal Saldo
        {
            get
            {
                if (!_best.IsEmpty)
                {
                    if (_best.Price.HasValue)
                    {
                        // Economy less the current step: upward, start 1000, best 1100 and step 50
                        // give 1100 - 1000 - 50 = 50; downward, start 1000, best 900 and step 50
                        // also give 50. Without a priced best offer it is 0.
                        return MathUtils.Round(LotIsUp ? _best.Price.Value - _startPrice - _currentStep : _startPrice - _best.Price.Value - _currentStep, Lot.Decimals);
                    }
                }
                return 0.0M;
            }
            private set { }
        }
        /// <summary>
        /// возвращает сальдо в процентах на текущий момент
        /// </summary>
        [DataMember(Name = "SaldoPercent")]
        public decimal SaldoPercent
        {
            get
            {
                if (_startPrice > 0.0M)
                {
                    // Divides only when the start price is positive; 50 / 1000 gives 0.05.
                    return Saldo / _startPrice;
                }
                return 0.0M;
            }
            private set { }
        }
        /// <summary>
        /// возвращает экономию на текущий момент
        /// </summary>
        [DataMember(Name = "Economy")]
        public decimal Economy
        {
            get
            {
                if (!_best.IsEmpty)
                {
                    if (_best.Price.HasValue)
                    {
                        // The same difference without the step, 100 in both examples of Saldo,
                        // positive when the best offer beats the start price in the lot's
                        // direction.
                        return MathUtils.Round(LotIsUp ? _best.Price.Value - _startPrice : _startPrice - _best.Price.Value, Lot.Decimals);
                    }
                }
                return 0.0M;
            }
            private set { }
        }
        /// <summary>
        /// возвращает экономию в процентах на текущий момент
        /// </summary>
        [DataMember(Name = "EconomyPercent")]
        public decimal EconomyPercent
        {
            get
            {
                if (_startPrice > 0.0M)
                {
                    return Economy / _startPrice;
                }
                return 0.0M;
            }
            private set { }
        }

        [DataMember(Name = "Offers")]
        public PrimaryKeyCollection<Offer> Offers
        {
            get
            {
                // Returns the live collection, so additions through it are seen by
                // CalculateBestOffers and SetNewOfferPrice.
                return _offers;
            }
            private set { }
        }

        /// <summary>
        /// текущая предлагаемая цена
        /// </summary>
        [DataMember(Name = "CurrentPrice")]
        public decimal CurrentPrice
        {
            get
            {
                return _currentPrice;
            }
            private set { }
        }
        /// <summary>
        /// лучшее предложение
        /// </summary>
        [DataMember(Name = "BestOffer")]
        public Offer BestOffer
        {
            get
            {
                return _best;
            }
            set
            {
                _best = value;
                // Recomputes CurrentPrice but leaves _last as it was; CalculateBestOffers sets
                // both.
                CalculateLotOffer();
            }
        }

        /// <summary>
        /// соотношение, с чем работаем: 0.05 -startPrice или startPrice
        /// </summary>
        [DataMember(Name = "StartPriceIsNMC")]
        public bool StartPriceIsNMC { get; set; }

        /// <summary>
        /// предыдущее, второе предложение, которая сейчас должна быть лучшим
        /// </summary>        
        [DataMember(Name = "LastOffer")]
        public Offer LastOffer
        {
            get
            {
                return _last;
            }
            set
            {
                // Plain assignment with no recalculation, since CurrentPrice depends only on the
                // best offer.
                _last = value;
            }
        }

        #endregion // properties

        #region history methods
        public void AddOfferHistory(OfferHistory oh)
        {
            // Entries are keyed by Id: a new Id is added and a known one is merged into the stored
            // entry, so repeated updates never duplicate history.
            if (!_history.Contains(oh.Id))
            {
                _history.Add(oh);
            }
            else
            {
                _history[oh.Id].Merge(oh);
            }
            // The link is set on the passed entry; UndoLastOffer reads it through
            // x.Offer.Candidate when filtering history.
            oh.Offer = _offers[oh.OfferId];
        }

        public IEnumerable<OfferHistory> GetOfferHistory(Predicate<OfferHistory> pred, Comparison<OfferHistory> comp)
        {
            PrimaryKeyCollection<OfferHistory> result;
            // Both arguments are optional; with neither, the internal _history collection itself
            // is returned.
            if (pred != null)
            {
                result = _history.Filter(pred);
            }
            else
            {
                result = _history;
            }
            if (comp != null)
            {
                result = result.Sort(comp);
            }
            return result;
        }

        /// <summary>
        /// отмена последнего предложения
        /// </summary>
        /// <returns>true - операция выполнена, false - невозможно выполнить операцию</returns>
        public bool UndoLastOffer()
        {
            if (_history.Count > 0 && BestOffer.IsEmpty == false)
            {
                OfferHistory hx = null;

                // Considers only the best bidder's own history entries dated before the best offer
                // and priced below it, whatever the lot's direction.
                foreach (OfferHistory h in
                    _history.Filter(x => x.Date < BestOffer.Date
                        && x.Offer.Candidate.Id == BestOffer.Candidate.Id
                        && (x.Price < BestOffer.Price))
                )
                {
                    // An entry replaces the current pick when it is dated later or priced higher
                    // than that pick.
                    if ((hx == null || h.Date > hx.Date) || h.Price > hx.Price)
                    {
                        hx = h;
                    }
                }
                if (hx != null)
                {
                    // Restores the earlier bid into the same offer object and flags it with
                    // ReRoll; with no earlier bid the price is cleared, so CalculateLotOffer,
                    // Saldo and Economy treat the lot as having no priced best offer.
                    BestOffer.Date = hx.Date;
                    BestOffer.Price = hx.Price;
                    BestOffer.ReRoll = true;
                }
                else
                {
                    BestOffer.Price = null;
                }
                // Both values must be nonzero for SetLastStep, which divides by _stepsCount and
                // sizes its table by LotPeriod.
                if (this.LotPeriod != 0 && _stepsCount != 0)
                    this.SetLastStep(); // рекалькуляция
                // Reports success whenever a best offer existed, whether a bid was restored or the
                // price cleared.
                return true;
            }
            return false;
        }
        /// <summary>
        /// возвращает общее количество сделанных предложений
        /// </summary>
        public int GetUniqueOffersCount()
        {
            int result = 0;
            if (_history.Count > 0 && BestOffer.IsEmpty == false)
            {
                // Counts distinct prices at or below the best price, whatever the direction:
                // history prices 100, 100, 105 and 110 with best 105 give {100, 105}, so 2. With a
                // null best price every comparison is false and the count is 0.
                result = _history.Where(h => h.Price <= BestOffer.Price).Select(h => h.Price).Distinct().Count(); // по количеству разных предложений
            }
            return result;
        }
        #endregion // history methods

        #region customers methods

        [DataMember(Name = "CustomersCollection")]
        internal PrimaryKeyCollection<Customer> CustomersCollection
        {
            get
            {
                return _customers;
            }
            private set { }
        }
        /// <summary>
        /// участники торгов по данному лоту
        /// </summary>
        [DataMember(Name = "Customers")]
        public IEnumerable<Customer> Customers
        {
            get
            {
                return _customers;
            }
            private set { }
        }
        /// <summary>
        /// возвращает значение, показывающее, были ли добавлены участники торгов к данному лоту
        /// </summary>
        [DataMember(Name = "HasCustomers")]
        public bool HasCustomers
        {
            get
            {
                return _customers.Count > 0;
            }
            private set { }
        }

        public string GetCustomersString()
        {
            if (_customers.Count == 0)
            {
                // Returns null rather than an empty string when there are no participants;
                // otherwise descriptions joined by ", " in collection order.
                return null;
            }
            StringBuilder builder = new StringBuilder();
            foreach (Customer customer in _customers)
            {
                if (builder.Length > 0)
                {
                    builder.Append(", ");
                }
                builder.Append(customer.GetDescription());
            }
            return builder.ToString();
        }

        #endregion // customers methods

        #region bid methods

        private void CalculateLotOffer()
        {
            decimal? best_price = _best.Price;
            // Without a priced best offer the target is built from the start price, otherwise from
            // the best price, each time moving by CurrentStep in the lot's direction.
            if (_best.IsEmpty || best_price == null)
            {
                // With StartPriceIsNMC the first target is the start price itself, or, in
                // public-offer mode, the existing _currentPrice, which is what keeps a
                // StartPriceDown result. Otherwise start 1000 and step 50 give 1050 upward or 950
                // downward.
                _currentPrice = StartPriceIsNMC ? IsPublicOffer ? _currentPrice : MathUtils.Round(_startPrice, Lot.Decimals) :
                    MathUtils.Round(LotIsUp ? (_startPrice + CurrentStep) : (_startPrice - CurrentStep), Lot.Decimals);
            }
            else
            {
                _currentPrice = MathUtils.Round(LotIsUp ? (best_price.Value + CurrentStep) : (best_price.Value - CurrentStep), Lot.Decimals);
                // A downward step can pass zero: best 30 and step 50 give -20, clamped to 0. A
                // best price of zero or less is left unclamped.
                if (_currentPrice < 0.0M && (best_price != null) && (best_price > 0.0M))
                {
                    _currentPrice = 0.0M;
                }
            }
        }

        /// <summary>
        /// определяет предложения, сделанные по лоту, и выбирает из общего количества лучшее, и предыдущей (второе) к этому
        /// </summary>
        public void CalculateBestOffers()
        {
            _best = Offer.Empty;
            // Seeds both picks with the start price, so an offer must beat it in the lot's
            // direction, or equal it with an earlier date, to be chosen. In normal mode the seed
            // date is DateTime.MaxValue, so an equal-priced offer dated MaxValue, as
            // SetNewOfferPrice leaves it, does not replace the seed.
            _best.Price = _startPrice;
            // In public-offer mode the seed date is MinValue and the selection below ignores
            // price, keeping the latest-dated priced offer.
            _best.Date = IsPublicOffer ? DateTime.MinValue : DateTime.MaxValue;
            _last = Offer.Empty;
            _last.Price = _startPrice;
            _last.Date = IsPublicOffer ? DateTime.MinValue : DateTime.MaxValue;
            foreach (Offer of in _offers)
            {
                if (!IsPublicOffer)
                {
                    if (of.Price != null)
                    {
                        // Better price wins; at an equal price the earlier date wins, so the first
                        // bidder at a price keeps priority.
                        if (((LotIsUp && of.Price > _best.Price) || (!LotIsUp && of.Price < _best.Price)) ||
                            (of.Price == _best.Price && (of.Date < _best.Date))) // лучшая цена и ранняя дата
                        {
                            _best = of;
                        }
                    }
                }
                else
                {
                    if ((of.Price != null) && (of.Date > _best.Date))
                    {
                        _best = of;
                    }
                }
            }
            // With no pick the method returns early, leaving IsPublicOffer set and CurrentPrice
            // unchanged.
            if (_best.IsEmpty)
            {
                return;
            }

            foreach (Offer of in _offers)
            {
                if (!IsPublicOffer)
                {
                    // The runner-up must come from a different candidate and is chosen by the same
                    // price and date rules against its own start-price seed.
                    if (of.Candidate.Id != _best.Candidate.Id)
                    {
                        if (of.Price != null)
                        {
                            if (((LotIsUp && of.Price > _last.Price) || (!LotIsUp && of.Price < _last.Price)) || (of.Price == _last.Price && of.Date < _last.Date))
                            {
                                _last = of;
                            }
                        }
                    }
                }
                else
                {
                    if (of.Candidate.Id != _best.Candidate.Id)
                    {
                        // In public-offer mode the runner-up is the last offer, in collection
                        // order, from another candidate dated before the best one.
                        if ((of.Price != null) && (of.Date < _best.Date))
                        {
                            _last = of;
                        }
                    }
                }
            }
            // Public-offer mode ends once a best offer exists, so later calls select by price and
            // CalculateLotOffer adds the step to the best price.
            IsPublicOffer = false;
            CalculateLotOffer();
        }

        public void SetNewOfferPrice(Int32 candidateId)
        {
            // Refreshes CurrentPrice first so the candidate's offer receives the current target.
            CalculateLotOffer();
            Offer of = null;
            foreach (Offer o in _offers)
            {
                // If a candidate has several offers, the last in collection order is updated.
                if (o.Candidate.Id == candidateId)
                {
                    of = o;
                }
            }
            if (of == null)
            {
                throw new ApplicationException("ценового предложения от данного участника не существует");
            }
            of.Price = CurrentPrice;
            // DateTime.MaxValue ranks this offer behind any dated offer at the same price in
            // CalculateBestOffers.
            of.Date = DateTime.MaxValue;
        }

        public void SetNewStep()
        {
            // Fires every _stepsCount unique offers for up to _lotPeriod rounds: with _stepsCount
            // 2 and _lotPeriod 3, counts 2, 4 and 6 trigger. A nonzero count implies a non-null
            // best price, which the line below reads.
            if (_stepsCount != 0 && (GetUniqueOffersCount() % _stepsCount == 0) && GetUniqueOffersCount() != 0 && GetUniqueOffersCount() <= _stepsCount * _lotPeriod)
            {
                // The new step is the _maxStep fraction of the best price, e.g. 0.05 × 1100 = 55,
                // then rounded and re-indexed by the setter.
                CurrentStep = _currentStep = (BestOffer.Price.Value * _maxStep);
            }
        }

        public void SetLastStep()
        {
            // Rebuilds the step from the start price and the number of completed rounds, without
            // reading the best price; _stepsCount must be nonzero for the division below.
            decimal current = _startPrice; ; decimal delta = _maxStep;
            int count = (GetUniqueOffersCount() / _stepsCount);
            // Capping at _lotPeriod keeps values[count] inside the array of _lotPeriod + 1
            // entries.
            count = (count > _lotPeriod) ? _lotPeriod : count;
            decimal[] values = new decimal[_lotPeriod + 1];
            values[0] = _maxStep;
            for (int i = 0; i < count; i++)
            {
                // Each round advances the price by _stepsCount steps and turns the new step into a
                // fraction of the start price. Example: start 1000, _maxStep 0.05, _stepsCount 2,
                // one round: current = 1000 + 2 × 50 = 1100, delta = 1100 × 0.05 / 1000 = 0.055,
                // step = 1000 × 0.055 = 55.
                current += _stepsCount * (current * delta);
                delta = (current * delta) / _startPrice;
                values[i + 1] = delta;
            }
            // With zero rounds the step is simply _startPrice × _maxStep.
            CurrentStep = _currentStep = (_startPrice * values[count]);
        }

        public decimal[] GetSteps()
        {
            decimal[] steps = new decimal[_stepCount];
            // Money ladder of _stepCount entries from StartStep in MinStep moves: start 1000 with
            // fractions 0.05 and 0.005 gives 50, 45, 40 and so on for an upward lot.
            steps[0] = StartStep;
            for (int i = 1; i < _stepCount; i++)
            {
                steps[i] = LotIsUp ? steps[i - 1] - MinStep : steps[i - 1] + MinStep;
            }
            return steps;
        }

        public decimal[] GetStepsPercents()
        {
            decimal[] steps = new decimal[_stepCount];
            // Fraction ladder from _startStep in _stepDelta moves; an upward lot adds the delta
            // per entry and a downward lot subtracts it.
            steps[0] = _startStep;
            for (int i = 1; i < _stepCount; i++)
            {
                steps[i] = LotIsUp ? steps[i - 1] + _stepDelta : steps[i - 1] - _stepDelta;
            }
            return steps;
        }

        public void NextStep()
        {
            // Moves by one MinStep through the CurrentStep setter, refreshing rounding, index and
            // price; the amount itself is unbounded, only the index is clamped.
            if (LotIsUp == false)
            {
                CurrentStep = CurrentStep + MinStep;
            }
            else
            {
                CurrentStep = CurrentStep - MinStep;
            }
        }

        public void PreviousStep()
        {
            // The inverse of NextStep in each direction.
            if (LotIsUp == false)
            {
                CurrentStep = CurrentStep - MinStep;
            }
            else
            {
                CurrentStep = CurrentStep + MinStep;
            }
        }

        public void StartPriceDown()
        {
            // Lowers the target by the money-valued Min_Step without recalculation; the next
            // CalculateLotOffer call keeps it only in public-offer mode with StartPriceIsNMC and
            // no priced best offer.
            _currentPrice -= Min_Step;
        }

        #endregion // bid methods

        [DataMember(Name = "Empty")]
        public static Lot Empty
        {
            get
            {
                // Builds a new instance on every read; Equals still treats two of them as equal
                // because both have Id 0.
                return new Lot();
            }
            private set { }
        }
        [DataMember(Name = "IsEmpty")]
        public bool IsEmpty
        {
            get
            {
                return _isEmpty;
            }
            private set { }
        }

        public override bool Equals(object obj)
        {
            // Compares by _id alone; the argument must be a Lot, as the cast requires.
            Lot l = (Lot)obj;
            return _id == l.Id;
        }

        public override int GetHashCode()
        {
            // Matches Equals, which also uses only _id.
            return _id;
        }

        public override string ToString()
        {
            return _number.ToString();
        }

        public void SaveState()
        {
            // Takes the baseline that HasChanges, StepChanged and StatusChanged compare against.
            _lotStepOriginal = _currentStep;
            _lotStatusOriginal = _status;
        }

        [DataMember(Name = "HasChanges")]
        public bool HasChanges
        {
            get
            {
                return _lotStepOriginal != _currentStep ||
                    _lotStatusOriginal != _status;
            }
            private set { }
        }

        [DataMember(Name = "StepChanged")]
        public bool StepChanged
        {
            get
            {
                return _lotStepOriginal != _currentStep;
            }
            private set { }
        }

        [DataMember(Name = "StatusChanged")]
        public bool StatusChanged
        {
            get
            {
                return _lotStatusOriginal != _status;
            }
            private set { }
        }

        #region internal routines


        internal void Merge(Lot update)
        {
            // Copies scalar state only: the step fractions, _stepsCount, offers, customers and
            // best and runner-up offers of this lot stay as they were, while _stepCount is taken
            // from the update.
            _name = update._name;
            _number = update._number;
            _sum = update._sum;
            _status = update._status;
            _rg3 = update._rg3;
            _startPrice = update._startPrice;
            _stepCount = update._stepCount;
            _lotPeriod = update._lotPeriod;
            _priceCut = update._priceCut;
            // Assigned directly, bypassing the CurrentStep setter, so _stepIndex and CurrentPrice
            // are not recomputed here.
            _currentStep = update._currentStep;

            // историю только изменять, но не удалять
            // в соответствии с бизнес-логикой, история
            // не может быть удалена, она только растёт
            foreach (OfferHistory h in update._history)
            {
                AddOfferHistory(h);
            }
        }
        #endregion // internal routines

        #region save/load

        public void Write(Stream stream)
        {
            // The writer is not disposed, leaving the stream open for the OfferHistory records
            // written into it.
            var writer = new BinaryWriter(stream);
            writer.Write(_id);
            // A null name is written as empty, so a round trip turns null into an empty string.
            writer.Write(_name ?? string.Empty);
            writer.Write(_number);
            writer.Write(_sum);
            writer.Write(_status);
            writer.Write(_rg3);

            writer.Write(_stepsCount);
            writer.Write(_startPrice);
            writer.Write(_lotPeriod);
            writer.Write(_priceCut);
            writer.Write(Max_Step);
            writer.Write(Min_Step);

            writer.Write(_startStep);
            writer.Write(_minStep);
            writer.Write(_stepDelta);
            // _currentStep appears here and again after the history, matching the two reads in the
            // stream constructor.
            writer.Write(_currentStep);

            writer.Write(_history.Count);
            foreach (OfferHistory h in _history)
            {
                // Each entry writes itself straight to the stream, between this writer's own
                // values.
                h.Write(stream);
            }
            writer.Write(_currentStep);
            writer.Write(_lotStatusOriginal);
        }

        #endregion // save/load
    }
}
