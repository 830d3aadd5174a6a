/*
 * Holds a purchase template's settings and moves them through a binary stream. Most setters pass
 * the new and old value to SetState before storing, so edits feed the base class's row-state
 * tracking, while a few identifying, classifier and display properties are plain auto-properties
 * and are not tracked. Write emits the row state, the id and then each field in a fixed order,
 * with a boolean presence flag before every optional value, and Read consumes exactly that order
 * and applies the row state last. IsNew and IsChanged also treat a negative Id as unsaved, the
 * same negative-id convention PurchaseTemplateData uses for new positions.
 */
using System;
using System.Data;
using System.IO;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Шаблон закупки
    /// </summary>
    public class PurchaseTemplate : BaseDataClass, ISerializableListItem
    {
        /// <summary>
        /// Negative values mark a record that has not been saved; IsNew and IsChanged both test for
        /// them.
        /// </summary>
        public int Id { get; set; }
        
        /// <summary>
        /// Идентификатор клиента
        /// </summary>
        private int? _custId;

        public int? CustId {
            get { return _custId; }
            // SetState gets the new and the old value before the field is overwritten, so it can
            // still see the previous value; every tracked setter below repeats this order.
            set { SetState(value, _custId); _custId = value; }
        }

        /// <summary>
        /// Not tracked, and serialized only inside the CustId block, so when CustId is null it is
        /// neither written nor read and comes back null.
        /// </summary>
        public string CustomerName { get; set; }

        private string _name;

        public string Name {
            get { return _name; }
            set { SetState(value, _name); _name = value; }
        }

        /// <summary>
        /// Тип электронной закупки
        /// </summary>
        private int? _competitionType;

        public int? CompetitionType {
            get { return _competitionType; }
            set { SetState(value, _competitionType); _competitionType = value; }
        }

        /// <summary>
        /// Тип способа поставки
        /// </summary>
        private int? _deliveryWorks;

        public int? DeliveryWorks {
            get { return _deliveryWorks; }
            set { SetState(value, _deliveryWorks); _deliveryWorks = value; }
        }

        /// <summary>
        /// Торговая площадка
        /// </summary>
        private int? _tradePlatformId;

        public int? TradePlatformId {
            get { return _tradePlatformId; }
            set { SetState(value, _tradePlatformId); _tradePlatformId = value; }
        }

        /// <summary>
        /// Дата электронного аукциона
        /// </summary>
        private DateTime? _tradeDate;

        public DateTime? TradeDate {
            get { return _tradeDate; }
            set { SetState(value, _tradeDate); _tradeDate = value; }
        }

        private DateTime? _endContractDate;

        public DateTime? EndContractDate {
            get { return _endContractDate; }
            set { SetState(value, _endContractDate); _endContractDate = value; }
        }

        private decimal? _prepayment;
        public decimal? Prepayment {
            get { return _prepayment; }
            set { SetState(value, _prepayment); _prepayment = value; }
        }

        private decimal? _offerPercentage;
        public decimal? OfferPercentage {
            get { return _offerPercentage; }
            set { SetState(value, _offerPercentage); _offerPercentage = value; }
        }

        private decimal? _contractPercentage;
        public decimal? ContractPercentage {
            get { return _contractPercentage; }
            set { SetState(value, _contractPercentage); _contractPercentage = value; }
        }

        /// <summary>
        /// Сумма закупки с учетом НДС
        /// </summary>
        private bool _sumIncludeNds;

        public bool SumIncludeNds {
            get { return _sumIncludeNds; }
            set { SetState(value, _sumIncludeNds); _sumIncludeNds = value; }
        }

        /// <summary>
        /// Внутриведомственная закупка
        /// </summary>
        private bool _interdepartmental;

        public bool Interdepartmental {
            get { return _interdepartmental; }
            set { SetState(value, _interdepartmental); _interdepartmental = value; }
        }

        /// <summary>
        /// валюта Валюта контракта
        /// </summary>
        private string _currency;

        public string Currency {
            get { return _currency; }
            set { SetState(value, _currency); _currency = value; }
        }

        /// <summary>
        /// Валютный контракт курс валюты ЦБ
        /// </summary>
        private decimal? _exchangeRate;

        public decimal? ExchangeRate {
            get { return _exchangeRate; }
            set { SetState(value, _exchangeRate); _exchangeRate = value; }
        }

        /// <summary>
        /// Валютный контракт курс валюты ЦБ на дату
        /// </summary>
        private DateTime? _exchangeRateDate;

        public DateTime? ExchangeRateDate {
            get { return _exchangeRateDate; }
            set { SetState(value, _exchangeRateDate); _exchangeRateDate = value; }
        }

        /// <summary>
        /// Валютный контракт цена контракта по курсу ЦБ
        /// </summary>
        private decimal? _contractPriceRub;

        public decimal? ContractPriceRub {
            get { return _contractPriceRub; }
            set { SetState(value, _contractPriceRub); _contractPriceRub = value; }
        }

        private string _orderPricing;

        public string OrderPricing {
            get { return _orderPricing; }
            set { SetState(value, _orderPricing); _orderPricing = value; }
        }

        /// <summary>
        /// ОКАТО
        /// </summary>
        public string OkatoCode { get; set; }

        /// <summary>
        /// Код ОКПД2
        /// </summary>
        public string OkpdsGroup { get; set; }

        /// <summary>
        /// Код ОКВЭД
        /// </summary>
        public string OkvedsGroup { get; set; }

        /// <summary>
        /// Статус
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// Текст статуса
        /// </summary>
        public string StatusText { get; set; }

        public int SignCount { get; set; }

        /// <summary>
        /// Признак создания шаблона поиском
        /// </summary>
        public int CreatedFrom { get; set; }

        /// <summary>
        /// Признак «Закупка инновационной продукции»
        /// </summary>
        private bool _isInnovation;

        public bool IsInnovation {
            get { return _isInnovation; }
            set { SetState(value, _isInnovation); _isInnovation = value; }
        }

        /// <summary>
        /// Инновационный эквивалент
        /// </summary>
        private bool _innovationEquivalent;

        public bool InnovationEquivalent {
            get { return _innovationEquivalent; }
            set { SetState(value, _innovationEquivalent); _innovationEquivalent = value; }
        }

        /// <summary>
        /// Признак выполнения закупки в установленном порядке предприятиями СМП и СОНО или учреждениями, уставной капитал которых разделен на доли (вклады) инвалидов;
        /// </summary>
        private bool _isSmp;

        public bool IsSmp {
            get { return _isSmp; }
            set { SetState(value, _isSmp); _isSmp = value; }
        }

        /// <summary>
        /// Планируется ли долгосрочный контракт
        /// </summary>
        private bool _isLongTerm;

        public bool IsLongTerm {
            get { return _isLongTerm; }
            set { SetState(value, _isLongTerm); _isLongTerm = value; }
        }

        /// <summary>
        /// Закупка пользователем исключена из отчетного периода
        /// </summary>
        private bool _isPurchaseIgnored;

        public bool IsPurchaseIgnored {
            get { return _isPurchaseIgnored; }
            set { SetState(value, _isPurchaseIgnored); _isPurchaseIgnored = value; }
        }

        /// <summary>
        /// Идентификтатор категории закупки
        /// </summary>
        private long? _purchaseCategoryId;

        public long? PurchaseCategoryId {
            get { return _purchaseCategoryId; }
            set { SetState(value, _purchaseCategoryId); _purchaseCategoryId = value; }
        }

        private bool _useFullContractEnd;

        public bool UseFullContractEnd {
            get { return _useFullContractEnd; }
            set { SetState(value, _useFullContractEnd); _useFullContractEnd = value; }
        }

        /// <summary>
        /// Общие сведения о закупке
        /// «Срок заключения и исполнения контракта» без дат
        /// </summary>
        private bool _useFullPurchasePlannedDate;

        public bool UseFullPurchasePlannedDate {
            get { return _useFullPurchasePlannedDate; }
            set { SetState(value, _useFullPurchasePlannedDate); _useFullPurchasePlannedDate = value; }
        }

        /// <summary>
        /// Территория поставок с общим фрагментом адреса
        /// </summary>
        private bool _isGeneralAddress;

        public bool IsGeneralAddress {
            get { return _isGeneralAddress; }
            set { SetState(value, _isGeneralAddress); _isGeneralAddress = value; }
        }

        /// <summary>
        /// Идентификтатор адреса поставок с общим фрагментом
        /// </summary>
        private int? _okatoId;

        /// <summary>
        /// The id goes through the tracked OkatoId setter, while code and region land in untracked
        /// properties; a null id clears both to empty strings rather than null and ignores the code
        /// and name passed in.
        /// </summary>
        public void SetOkato(int? id, string code, string name)
        {
            OkatoId = id;

            if (id.HasValue)
            {
                OkatoCode = code;
                OkatoRegion = name;
            }
            else
            {
                OkatoCode = string.Empty;
                OkatoRegion = string.Empty;
            }
        }

        /// <summary>
        /// Written and read only when OkatoId has a value; otherwise a template read from a stream
        /// leaves it null.
        /// </summary>
        public string OkatoRegion { get; set; }

        public int? OkatoId {
            get { return _okatoId; }
            set { SetState(value, _okatoId); _okatoId = value; }
        }

        /// <summary>
        /// Код заголовка
        /// </summary>
        public int? HeadAttribTemplateId { get; set; }

        /// <summary>
        /// Это новый объект
        /// </summary>
        public bool IsNew {
            // True when the row state is Added or the Id is negative, so Id -1 with state
            // Unchanged still counts as new.
            get { return RowState == DataRowState.Added || Id < 0; }
        }

        /// <summary>
        /// Есть изменения
        /// </summary>
        public override bool IsChanged {
            get {
                // Any state other than Unchanged counts as a change, and a negative Id forces true
                // even when the state is Unchanged, so a template that was never saved is always
                // reported as changed.
                return RowState != DataRowState.Unchanged || Id < 0;
            }
        }

        #region Конструкторы

        public PurchaseTemplate() : base() { }

        /// <summary>
        /// Конструктор для чтения объекта из потока
        /// </summary>
        /// <param name="stream"></param>
        public PurchaseTemplate(Stream stream)
        {
            Read(stream);
        }
        #endregion

        #region Override

        /// <summary>
        /// Sealing keeps the constructor's call to Read bound to this body, even in a subclass.
        /// </summary>
        public sealed override void Read(Stream stream)
        {
            // The reader wraps the caller's stream and is not disposed here, so the stream stays
            // open; PurchaseTemplateData goes on reading its collections from the same stream
            // after this returns.
            _reader = new BinaryReader(stream);

            // The row state comes first in the stream but is held in a local, because the setters
            // below call SetState and the stored state is applied only at the end.
            var rowState = (DataRowState)_reader.ReadInt32();

            Id = _reader.ReadInt32();

            // One flag guards both CustId and CustomerName, as in Write; when it is false both
            // stay null.
            if (_reader.ReadBoolean())
            {
                CustId = _reader.ReadInt32();
                CustomerName = _reader.ReadString();
            }

            // Each optional value is a one-byte boolean flag followed by the value only when the
            // flag is true, e.g. a null CompetitionType costs a single false byte and is left null
            // here.
            if (_reader.ReadBoolean())
                CompetitionType = _reader.ReadInt32();

            if (_reader.ReadBoolean())
                DeliveryWorks = _reader.ReadInt32();

            if (_reader.ReadBoolean())
                TradePlatformId = _reader.ReadInt32();

            if (_reader.ReadBoolean())
                TradeDate = Velvotra.Common.IOUtils.ReadDateTime(_reader);
                
            if (_reader.ReadBoolean())
                EndContractDate = Velvotra.Common.IOUtils.ReadDateTime(_reader);

            // Strings are read unconditionally; Write turns null into an empty string, so a null
            // Name, Status or StatusText comes back as empty, never null.
            Name = _reader.ReadString();
            Status = _reader.ReadString();
            StatusText = _reader.ReadString();
            SignCount = _reader.ReadInt32();

            if (_reader.ReadBoolean())
                HeadAttribTemplateId = _reader.ReadInt32();

            // Booleans carry no presence flag and sit at fixed positions, so their order here must
            // match Write exactly.
            SumIncludeNds = _reader.ReadBoolean();

            Interdepartmental = _reader.ReadBoolean();
            CreatedFrom = _reader.ReadInt32();

            Currency = _reader.ReadString();

            if (_reader.ReadBoolean())
                ExchangeRate = _reader.ReadDecimal();

            if (_reader.ReadBoolean())
                ExchangeRateDate = Velvotra.Common.IOUtils.ReadDateTime(_reader);

            if (_reader.ReadBoolean())
                ContractPriceRub = _reader.ReadDecimal();

            OrderPricing = _reader.ReadString();

            if (_reader.ReadBoolean())
                Prepayment = _reader.ReadDecimal();

            if (_reader.ReadBoolean())
                OfferPercentage = _reader.ReadDecimal();

            if (_reader.ReadBoolean())
                ContractPercentage = _reader.ReadDecimal();

            IsInnovation = _reader.ReadBoolean();
            InnovationEquivalent = _reader.ReadBoolean();
            IsSmp = _reader.ReadBoolean();
            IsLongTerm = _reader.ReadBoolean();
            IsPurchaseIgnored = _reader.ReadBoolean();
            // PurchaseCategoryId is read as a 64-bit value, matching the long written by Write.
            if (_reader.ReadBoolean())
                PurchaseCategoryId = _reader.ReadInt64();
            UseFullContractEnd = _reader.ReadBoolean();
            UseFullPurchasePlannedDate = _reader.ReadBoolean();

            // IsGeneralAddress is read before the OKATO block, and the flag that follows guards
            // id, code and region together; when it is false, OkatoCode and OkatoRegion stay null.
            IsGeneralAddress = _reader.ReadBoolean();
            if (_reader.ReadBoolean())
            {
                OkatoId = _reader.ReadInt32();
                OkatoCode = _reader.ReadString();
                OkatoRegion = _reader.ReadString();
            }

            // The two classifier groups close the record, so whatever follows in the stream
            // belongs to the caller.
            OkpdsGroup = _reader.ReadString();
            OkvedsGroup = _reader.ReadString();

            // Assigned last, so the final state is the one written to the stream and not one
            // produced by the SetState calls in the assignments above.
            RowState = rowState;
        }

        public ISerializableListItem OutRead(Stream stream)
        {
            // The instance it is called on is not used; each call builds a separate template from
            // the stream's current position.
            return new PurchaseTemplate(stream);
        }

        public override void Write(Stream stream)
        {
            // Neither side writes field names or a record length, so adding a field to Write
            // without adding it at the same position in Read shifts every later value.
            _writer = new BinaryWriter(stream);

            // _rowState is written as its int value; Read casts it back to DataRowState.
            _writer.Write((int)_rowState);
            _writer.Write(Id);

            // The presence flag comes first, then the value only when it is present; CustomerName
            // is written inside this block, as an empty string when it is null.
            _writer.Write(CustId != null);
            if (CustId != null)
            {
                _writer.Write(CustId.Value);
                _writer.Write(CustomerName ?? string.Empty);
            }

            _writer.Write(CompetitionType != null);
            if (CompetitionType != null) _writer.Write(CompetitionType.Value);

            _writer.Write(DeliveryWorks != null);
            if (DeliveryWorks != null) _writer.Write(DeliveryWorks.Value);

            _writer.Write(TradePlatformId != null);
            if (TradePlatformId != null) _writer.Write(TradePlatformId.Value);

            _writer.Write(TradeDate != null);
            if (TradeDate != null) Velvotra.Common.IOUtils.Write(_writer, TradeDate.Value);

            _writer.Write(EndContractDate != null);
            if (EndContractDate != null) Velvotra.Common.IOUtils.Write(_writer, EndContractDate.Value);

            // Null strings are written as empty because BinaryWriter.Write(string) throws on null.
            _writer.Write((Name ?? string.Empty));
            _writer.Write((Status ?? string.Empty));
            _writer.Write((StatusText ?? string.Empty));
            _writer.Write(SignCount);

            _writer.Write(HeadAttribTemplateId != null);
            if (HeadAttribTemplateId != null) _writer.Write(HeadAttribTemplateId.Value);

            _writer.Write(SumIncludeNds);

            _writer.Write(Interdepartmental);
            _writer.Write(CreatedFrom);

            _writer.Write(Currency ?? string.Empty);
            _writer.Write(ExchangeRate != null);
            if (ExchangeRate != null) _writer.Write(ExchangeRate.Value);

            _writer.Write(ExchangeRateDate != null);
            if (ExchangeRateDate != null) Velvotra.Common.IOUtils.Write(_writer, ExchangeRateDate.Value);

            _writer.Write(ContractPriceRub != null);
            if (ContractPriceRub != null) _writer.Write(ContractPriceRub.Value);

            _writer.Write(OrderPricing ?? string.Empty);

            _writer.Write(Prepayment != null);
            if (Prepayment != null) _writer.Write(Prepayment.Value);

            _writer.Write(OfferPercentage != null);
            if (OfferPercentage != null) _writer.Write(OfferPercentage.Value);

            _writer.Write(ContractPercentage != null);
            if (ContractPercentage != null) _writer.Write(ContractPercentage.Value);

            _writer.Write(IsInnovation);
            _writer.Write(InnovationEquivalent);
            _writer.Write(IsSmp);
            _writer.Write(IsLongTerm);
            _writer.Write(IsPurchaseIgnored);

            _writer.Write(PurchaseCategoryId != null);
            if (PurchaseCategoryId != null) _writer.Write(PurchaseCategoryId.Value);
            _writer.Write(UseFullContractEnd);
            _writer.Write(UseFullPurchasePlannedDate);

            _writer.Write(IsGeneralAddress);
            // One flag covers id, code and region, so when OkatoId is null the code and region are
            // not written even if they are set.
            _writer.Write(OkatoId != null);
            if (OkatoId != null)
            {
                _writer.Write(OkatoId.Value);
                _writer.Write(OkatoCode ?? string.Empty);
                _writer.Write(OkatoRegion ?? string.Empty);
            }

            _writer.Write(OkpdsGroup ?? string.Empty);
            _writer.Write(OkvedsGroup ?? string.Empty);
        }

        #endregion
    }
}
