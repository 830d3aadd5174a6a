/*
 * Holds one purchase plan position with its child rows, moves it to and from a binary stream, and
 * tracks what the user has changed since the last accepted state. Change tracking works from a
 * snapshot. CreateOriginalCopy, which ApplyChanges also runs, stores a copy in _originalCopy.
 * SetRowStatus, CheckChanges and CompareSumByYear then compare the live values against that copy.
 * The identification code stays fixed once the position is public or its purchase number is fixed.
 * Otherwise GenerateIdentificationCode rebuilds it from the year, the customer code, the number,
 * an OKPD prefix and a cost type, and the Okpd2 and Kvr properties pick whichever source applies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using System.Data;
using Velvotra.Common;

namespace Velvotra.Messages.Entities.PurchasePlan
{
    /// <summary>
    /// The _writer, _reader, RowState and IsChanged members used below are not declared here and
    /// come from BaseDataClass.
    /// </summary>
    public class PurchasePositionData : BaseDataClass
    {
        #region Свойства

        /// <summary>
        /// Данные изначально загруженные с сервера
        /// </summary>
        private PurchasePositionData _originalCopy = null;

        /// <summary>
        /// Read from the shared parameter set on every access, not cached. When true, KvrByCodeList
        /// yields "000" for any position with Order768Enable set.
        /// </summary>
        private static bool _customerTypeAffectsKvr { get { return Parameters.Instance["CustomerTypeAffectsKVR"]; } }

        public int Id { get; set; }

        public int RootId { get; set; }

        public int ParentId { get; set; }

        /// <summary>
        /// Id позиции лимитов из которой создана данная позиция
        /// </summary>
        public int? LimitId { get; set; }

        /// <summary>
        /// Id шаблона плана закупок, из которого была создана данная позиция
        /// </summary>
        public int? TemplateId { get; set; }

        /// <summary>
        /// Наименование шаблона плана закупок, из которого была создана данная позиция
        /// </summary>
        public string TemplateName { get; set; }

        /// <summary>
        /// Номер реестра шаблона плана закупок, из которого была создана данная позиция
        /// </summary>
        public string TemplateReestrNumber { get; set; }

        /// <summary>
        /// Полное имя шаблона
        /// </summary>
        public string TemplateDisplayName
        {
            get
            {
                // Yields an empty string without a template. Otherwise a registry number "R-12"
                // and name "Office" give "[R-12] Office". A null name or number renders as empty
                // text inside the interpolation.
                if(!TemplateId.HasValue)
                {
                    return string.Empty;
                }

                return $"[{TemplateReestrNumber}] {TemplateName}";
            }
        }

        /// <summary>
        /// Была создана из шаблона
        /// </summary>
        public bool CreatedByTemplate
        {
            get { return TemplateId != null; }
        }

        /// <summary>
        /// Id исходной позиции
        /// </summary>
        public int? PreliminaryOrderId { get; set; }

        /// <summary>
        /// Была создана как копия другой позиции плана закупок
        /// </summary>
        public bool CreatedByPreliminaryOrder
        {
            get { return PreliminaryOrderId != null; }
        }

        public string Name { get; set; }

        public int? CustomerId { get; set; }

        public string CodeGrbs { get; set; }

        public string CustomerName { get; set; }

        public string Status { get; set; }

        public string StatusText { get; set; }

        public string ReestrNumber { get; set; }

        /// <summary>
        /// Backing field used directly by Read, Write, GetCopy and GenerateIdentificationCode, so
        /// those paths are not affected by the IsPublic check in the setter.
        /// </summary>
        private string _identificationCode;

        public string IdentificationCode
        {
            get
            {
                return _identificationCode;
            }
            set
            {
                // Once the position is public, assignments through the property are dropped
                // without error and the stored code stays as it was.
                if (!IsPublic)
                {
                    _identificationCode = value;
                }
            }
        }

        public string CustomerIKU { get; set; }

        public bool Order768Enable { get; set; }

        public string Okpd2
        {
            get
            {
                // With a fixed code, the four OKPD characters are cut from offsets 29–32 of the
                // stored code instead of being recomputed from the catalog rows. A stored code
                // shorter than 33 characters yields "0000".
                if(FixateIkz)
                {
                    if (_identificationCode.Length < 33)
                    {
                        return "0000";
                    }
                    return _identificationCode.Substring(29, 4);
                }
                return GetOkpd2();
            }
        }

        public string Kvr
        {
            get
            {
                // Same scheme for the cost type: offsets 33–35 of the fixed code, or "000" if it
                // is shorter than 36. Without a fixed code the value comes from the qualifiers
                // through KvrByCodeList.
                if(FixateIkz)
                {
                    if(_identificationCode.Length < 36)
                    {
                        return "000";
                    }
                    return _identificationCode.Substring(33, 3);
                }
                return KvrByCodeList();
            }
        }

        public int? Number { get; set; }

        public int? CompYear { get; set; }

        public int StartYear { get; set; }

        public int EndYear { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public int? DeliveryPeriodId { get; set; }

        public string DeliveryPeriodText { get; set; }

        public string ProgramName { get; set; }

        public string ExpectedResult { get; set; }

        public int? PurchaseObjectId { get; set; }

        public bool CooperativeCompetiton { get; set; }

        /// <summary>
        /// Публичное обсуждение
        /// </summary>
        public bool PublicDiscussion { get; set; }

        public bool HasNumericAmount { get; set; }

        public bool QualificationCandidate { get; set; }

        public List<CatalogCrossLink> CatalogOkved { get; set; }

        public List<CatalogCrossLink> CatalogOkpd { get; set; }

        public string AdditionalInfo { get; set; }

        public List<PurchasePositionQualifier> Qualifiers { get; set; }

        public List<DeliveryDateCrossLink> DeliveryDates { get; set; }

        public List<DateTimeItem> TradeDates { get; set; }

        public bool ShowEditRezume { get; set; }

        public int? EditRezumeId { get; set; }

        public int CountChange { get; set; }

        public int Level { get; set; }

        public int SignCount { get; set; }

        public decimal Sum { get; set; }

        public List<Object> InvestProgramIds { get; set; }

        public List<PurchasePlanDocumentTable> Documents { get; set; }

        public List<string> StatusByCustomerRoles { get; set; }

        public string EventName { get; set; }

        public string InvestProgramJustification { get; set; }

        /// <summary>
        /// Имеет метку "В план-график"
        /// </summary>
        public bool HasPlan { get; set; }

        /// <summary>
        /// Имеет метку "В исполнение"
        /// </summary>
        public bool HasOrder { get; set; }

        /// <summary>
        /// Имеет метку "Измененный заказ на исполнение"
        /// </summary>
        public bool HasEditableOrder { get; set; }

        public bool IsNew
        {
            // Negative ids mark positions that have not been stored yet. SetRowStatus additionally
            // treats an Id of 0 as added.
            get { return Id < 0; }
        }

        /// <summary>
        /// Initialised by a field initializer, which runs before any constructor body, so the
        /// instance already exists when the stream constructor's Read calls ReadOnlyFields.Read.
        /// </summary>
        public PlanReadOnlyFields ReadOnlyFields { get; set; } = new PlanReadOnlyFields();

        /// <summary>
        /// Данная позиция была опубликована
        /// </summary>
        public bool IsPublic { get; set; }

        public bool ScientificResearch { get; set; }

        public string ComplexityInfo { get; set; }

        public bool? Complexity { get; set; }

        /// <summary>
        /// Не указывать правовой акт
        /// </summary>
        public bool NoLegalAct { get; set; }

        public bool Canceled { get; set; }

        public List<PurchaseLegalAct> LegalActs { get; set; }

        public PurchasePositionQualifier MainQualifier { get; set; }

        /// <summary>
        /// True when EisCode holds any non-empty text. GetOkpd2 then returns "0000" regardless of
        /// the catalog rows.
        /// </summary>
        public bool SpecialPurchase { get { return !string.IsNullOrEmpty(EisCode); } }

        public bool FixatePurchaseNumber { get; set; }

        public string EisCode { get; set; }

        public bool QualifierCodeDetailed { get; set; }


        public bool CanSendFullQualifierCode { get; set; }

        public string ChangeDescription { get; set; }

        public bool EnergyService { get; set; }


        public List<PurchaseSubsecYearAct> PurchaseSubsecYearActs { get; set; }


        public int? WorkTypeId { get; set; }

        public DateTime? AgreementDate { get; set; }

        public DataRowState RowDataState { get; set; } = DataRowState.Unchanged;

        /// <summary>
        /// Okpd2, Kvr and GenerateIdentificationCode all branch on this flag.
        /// </summary>
        public bool FixateIkz { get { return IsPublic || FixatePurchaseNumber; } }

        public bool MultipleOkpd { get; set; }

        public CatalogCrossLink MainClasificator
        {
            get
            {
                // First OKPD row that is not deleted and carries the BasicUnit flag, or null.
                // SetMainClasificator clears every flag before setting one.
                return CatalogOkpd.FirstOrDefault(p => !p.IsDeleted && p.BasicUnit);
            }
        }

        public string MainClasificatorDisplayName
        {
            get
            {
                // Same lookup as MainClasificator, returning null when no main row exists.
                return CatalogOkpd.FirstOrDefault(p => !p.IsDeleted && p.BasicUnit)?.FullDisplayName;
            }
        }

        #endregion

        #region Конструкторы

        /// <summary>
        /// Lists are not pre-created here because Read assigns every collection, including
        /// Documents.
        /// </summary>
        public PurchasePositionData(Stream stream)
        {
            Read(stream);
        }

        public PurchasePositionData()
        {
            // Every collection starts empty so that the add, delete, count and ChangeId helpers
            // below can run on a new position without null checks.
            Qualifiers = new List<PurchasePositionQualifier>();
            CatalogOkved = new List<CatalogCrossLink>();
            CatalogOkpd = new List<CatalogCrossLink>();
            DeliveryDates = new List<DeliveryDateCrossLink>();
            TradeDates = new List<DateTimeItem>();
            StatusByCustomerRoles = new List<string>();
            InvestProgramIds = new List<object>();
            LegalActs = new List<PurchaseLegalAct>();
            PurchaseSubsecYearActs = new List<PurchaseSubsecYearAct>();
            Documents = new List<PurchasePlanDocumentTable>();
        }

        #endregion

        #region Методы

        #region Интерфейс данных

        /// <summary>
        /// Field order here is the wire format and must match Read exactly. Each nullable value is
        /// written as a presence flag followed by the value only when present. Null strings are
        /// written as empty strings, so they come back as empty rather than null.
        /// </summary>
        public override void Write(System.IO.Stream stream)
        {
            base.Write(stream);

            // The state goes out as its int value and Read casts it back to DataRowState.
            _writer.Write((int)RowDataState);
            _writer.Write(Id);
            _writer.Write(RootId);
            _writer.Write(ParentId);
            _writer.Write(LimitId.HasValue);
            if(LimitId.HasValue)
            {
                _writer.Write(LimitId.Value);
            }

            // Template name and registry number are written only together with TemplateId,
            // matching TemplateDisplayName, which ignores them when there is no id.
            _writer.Write(TemplateId.HasValue);
            if (TemplateId.HasValue)
            {
                _writer.Write(TemplateId.Value);
                _writer.Write(TemplateName ?? string.Empty);
                _writer.Write(TemplateReestrNumber ?? string.Empty);
            }

            _writer.Write(PreliminaryOrderId.HasValue);
            if(PreliminaryOrderId.HasValue)
            {
                _writer.Write(PreliminaryOrderId.Value);
            }
            _writer.Write(Level);
            _writer.Write(Name ?? string.Empty);
            _writer.Write(CustomerId.HasValue);
            if(CustomerId.HasValue)
            {
                _writer.Write(CustomerId.Value);
            }
            _writer.Write(CustomerName ?? string.Empty);
            _writer.Write(CodeGrbs ?? string.Empty);
            _writer.Write(CustomerIKU ?? string.Empty);
            _writer.Write(Order768Enable);
            _writer.Write(Status ?? string.Empty);
            _writer.Write(StatusText ?? string.Empty);
            _writer.Write(ReestrNumber ?? string.Empty);
            // The raw field is written, so the code is transmitted whatever the IsPublic setting
            // is.
            _writer.Write(_identificationCode ?? string.Empty);
            _writer.Write(Number.HasValue);
            if(Number.HasValue)
            {
                _writer.Write(Number.Value);
            }
            _writer.Write(CompYear.HasValue);
            if(CompYear.HasValue)
            {
                _writer.Write(CompYear.Value);
            }
            _writer.Write(StartYear);
            _writer.Write(EndYear);
            _writer.Write(StartDate.HasValue);
            if (StartDate.HasValue)
            {
                IOUtils.Write(_writer, StartDate.Value);
            }

            _writer.Write(EndDate.HasValue);
            if (EndDate.HasValue)
            {
                IOUtils.Write(_writer, EndDate.Value);
            }
            _writer.Write(DeliveryPeriodId.HasValue);
            if(DeliveryPeriodId.HasValue)
            {
                _writer.Write(DeliveryPeriodId.Value);
            }
            _writer.Write(DeliveryPeriodText ?? string.Empty);
            _writer.Write(ProgramName ?? string.Empty);
            _writer.Write(ExpectedResult ?? string.Empty);
            _writer.Write(PurchaseObjectId.HasValue);
            if(PurchaseObjectId.HasValue)
            {
                _writer.Write(PurchaseObjectId.Value);
            }
            _writer.Write(CooperativeCompetiton);
            _writer.Write(PublicDiscussion);
            _writer.Write(HasNumericAmount);
            _writer.Write(QualificationCandidate);
            _writer.Write(ScientificResearch);
            _writer.Write(AdditionalInfo ?? string.Empty);
            _writer.Write(ComplexityInfo ?? string.Empty);
            _writer.Write(Complexity.HasValue);
            if(Complexity.HasValue)
            {
                _writer.Write(Complexity.Value);
            }
            _writer.Write(ShowEditRezume);
            _writer.Write(CountChange);
            _writer.Write(EditRezumeId.HasValue);
            if(EditRezumeId.HasValue)
            {
                _writer.Write(EditRezumeId.Value);
            }
            _writer.Write(SignCount);
            _writer.Write(Sum);
            _writer.Write(EventName ?? string.Empty);
            _writer.Write(InvestProgramJustification ?? string.Empty);
            _writer.Write(NoLegalAct);
            _writer.Write(Canceled);
            _writer.Write(EnergyService);
            _writer.Write(HasPlan);
            _writer.Write(HasOrder);
            _writer.Write(HasEditableOrder);
            _writer.Write(IsPublic);
            _writer.Write(EisCode ?? string.Empty);
            _writer.Write(FixatePurchaseNumber);
            _writer.Write(QualifierCodeDetailed);
            _writer.Write(CanSendFullQualifierCode);
            _writer.Write(ChangeDescription ?? string.Empty);
            _writer.Write(WorkTypeId.HasValue);
            if(WorkTypeId.HasValue)
            {
                _writer.Write(WorkTypeId.Value);
            }
            _writer.Write(AgreementDate.HasValue);
            if(AgreementDate.HasValue)
            {
                IOUtils.Write(_writer, AgreementDate.Value);
            }
            _writer.Write(MultipleOkpd);

            // Collections follow the scalar fields in a fixed order. InvestProgramIds gets the
            // element type int passed explicitly because the list itself holds plain objects.
            SetCollectionToStream(InvestProgramIds, stream, typeof(int));
            SetCollectionToStream(Qualifiers, stream);
            SetCollectionToStream(CatalogOkved, stream);
            SetCollectionToStream(CatalogOkpd, stream);
            SetCollectionToStream(DeliveryDates, stream);
            SetCollectionToStream(TradeDates, stream);
            SetCollectionToStream(LegalActs, stream);
            SetCollectionToStream(PurchaseSubsecYearActs, stream);

            // Documents are framed by hand: a count (0 for a null list), then each document writes
            // itself. Read matches this by constructing that many PurchasePlanDocumentTable
            // instances from the stream.
            _writer.Write(Documents?.Count ?? 0);
            if (Documents != null)
            {
                foreach(var doc in Documents)
                {
                    doc.Write(stream);
                }
            }

            ReadOnlyFields.Write(stream);
            // Roles travel as one space-separated string. Read lowercases it and splits on spaces,
            // so ["Admin","Buyer"] comes back as ["admin","buyer"], and an empty list comes back
            // as a list holding one empty string.
            _writer.Write(string.Join(" ", StatusByCustomerRoles));
        }

        /// <summary>
        /// Sealed, so the call from the stream constructor cannot reach an override in a derived
        /// class. Optional values are assigned only when their flag is true; otherwise the property
        /// keeps its current value, which is null on a freshly built object.
        /// </summary>
        public sealed override void Read(System.IO.Stream stream)
        {
            base.Read(stream);

            RowDataState = (DataRowState)_reader.ReadInt32();
            Id = _reader.ReadInt32();
            RootId = _reader.ReadInt32();
            ParentId = _reader.ReadInt32();
            if (_reader.ReadBoolean())
            {
                LimitId = _reader.ReadInt32();
            }

            if (_reader.ReadBoolean())
            {
                TemplateId = _reader.ReadInt32();
                TemplateName = _reader.ReadString();
                TemplateReestrNumber = _reader.ReadString();
            }

            if (_reader.ReadBoolean())
            {
                PreliminaryOrderId = _reader.ReadInt32();
            }
            Level = _reader.ReadInt32();
            Name = _reader.ReadString();
            if (_reader.ReadBoolean())
            {
                CustomerId = _reader.ReadInt32();
            }

            CustomerName = _reader.ReadString();
            CodeGrbs = _reader.ReadString();
            CustomerIKU = _reader.ReadString();
            Order768Enable = _reader.ReadBoolean();
            Status = _reader.ReadString();
            StatusText = _reader.ReadString();
            ReestrNumber = _reader.ReadString();
            // Assigned to the field rather than the property, so the code is restored even though
            // IsPublic is read only later in the stream.
            _identificationCode = _reader.ReadString();
            if (_reader.ReadBoolean())
            {
                Number = _reader.ReadInt32();
            }

            if (_reader.ReadBoolean())
            {
                CompYear = _reader.ReadInt32();
            }

            StartYear = _reader.ReadInt32();
            EndYear = _reader.ReadInt32();
            if (_reader.ReadBoolean())
            {
                StartDate = IOUtils.ReadDateTime(_reader);
            }

            if (_reader.ReadBoolean())
            {
                EndDate = IOUtils.ReadDateTime(_reader);
            }

            if(_reader.ReadBoolean())
            {
                DeliveryPeriodId = _reader.ReadInt32();
            }

            DeliveryPeriodText = _reader.ReadString();
            ProgramName = _reader.ReadString();
            ExpectedResult = _reader.ReadString();

            if(_reader.ReadBoolean())
            {
                PurchaseObjectId = _reader.ReadInt32();
            }
            
            CooperativeCompetiton = _reader.ReadBoolean();
            PublicDiscussion = _reader.ReadBoolean();
            HasNumericAmount = _reader.ReadBoolean();
            QualificationCandidate = _reader.ReadBoolean();
            ScientificResearch = _reader.ReadBoolean();
            AdditionalInfo = _reader.ReadString();
            ComplexityInfo = _reader.ReadString();
            if(_reader.ReadBoolean())
            {
                Complexity = _reader.ReadBoolean();
            }
            ShowEditRezume = _reader.ReadBoolean();
            CountChange = _reader.ReadInt32();
            if (_reader.ReadBoolean())
            {
                EditRezumeId = _reader.ReadInt32();
            }
            SignCount = _reader.ReadInt32();
            Sum = _reader.ReadDecimal();
            EventName = _reader.ReadString();
            InvestProgramJustification = _reader.ReadString();
            NoLegalAct = _reader.ReadBoolean();
            Canceled = _reader.ReadBoolean();
            EnergyService = _reader.ReadBoolean();
            HasPlan = _reader.ReadBoolean();
            HasOrder = _reader.ReadBoolean();
            HasEditableOrder = _reader.ReadBoolean();
            IsPublic = _reader.ReadBoolean();
            EisCode = _reader.ReadString();
            FixatePurchaseNumber = _reader.ReadBoolean();
            QualifierCodeDetailed = _reader.ReadBoolean();
            CanSendFullQualifierCode = _reader.ReadBoolean();
            ChangeDescription = _reader.ReadString();
            if(_reader.ReadBoolean())
            {
                WorkTypeId = _reader.ReadInt32();
            }

            if(_reader.ReadBoolean())
            {
                AgreementDate = IOUtils.ReadDateTime(_reader);
            }
            MultipleOkpd = _reader.ReadBoolean();

            // Each collection is replaced by a new list built from the stream, not merged into the
            // existing one.
            InvestProgramIds = GetCollectionFromStream(stream, typeof(int));
            Qualifiers = GetCollectionFromStream<PurchasePositionQualifier>(stream);
            CatalogOkved = GetCollectionFromStream<CatalogCrossLink>(stream);
            CatalogOkpd = GetCollectionFromStream<CatalogCrossLink>(stream);
            DeliveryDates = GetCollectionFromStream<DeliveryDateCrossLink>(stream);
            TradeDates = GetCollectionFromStream<DateTimeItem>(stream);
            LegalActs = GetCollectionFromStream<PurchaseLegalAct>(stream);
            PurchaseSubsecYearActs = GetCollectionFromStream<PurchaseSubsecYearAct>(stream);
            Documents = new List<PurchasePlanDocumentTable>();
            var count = _reader.ReadInt32();
            for (var i = 0; i < count; i++)
            {
                Documents.Add(new PurchasePlanDocumentTable(stream));
            }

            // Reads into the existing instance created by the field initializer.
            ReadOnlyFields.Read(stream);
            // Lowercased on the way in, so any later comparison against these roles sees lowercase
            // text only.
            StatusByCustomerRoles = _reader.ReadString().ToLower().Split(' ').ToList();
        }

        #endregion

        /// <summary>
        /// Создать оригинальную копию, для дальнейших сравнений
        /// </summary>
        public void CreateOriginalCopy()
        {
            // GetCopy leaves the snapshot's Qualifiers empty, so they are filled here with item
            // copies. Each live qualifier then takes its own snapshot so that SetRowStatus can
            // later ask it for changes.
            _originalCopy = GetCopy();
            _originalCopy.Qualifiers = new List<PurchasePositionQualifier>(Qualifiers.Select(p => p.GetCopy()));
            foreach (var qualifier in Qualifiers)
            {
                qualifier.CreateOriginalCopy();
            }
        }

        /// <summary>
        /// Получить копию из текущей позиции Плана закупок
        /// </summary>
        /// <returns>Копия</returns>
        private PurchasePositionData GetCopy()
        {
            // Copies the scalar fields and builds item-by-item copies of the catalog, date and
            // legal act lists through their GetCopy, so later edits to live rows do not reach the
            // snapshot. InvestProgramIds becomes a new list of the same elements. Qualifiers,
            // PurchaseSubsecYearActs and Documents keep the empty lists from the default
            // constructor.
            return new PurchasePositionData()
            {
                Id = Id,
                RootId = RootId,
                ParentId = ParentId,
                LimitId = LimitId,
                TemplateId = TemplateId,
                PreliminaryOrderId = PreliminaryOrderId,
                Level = Level,
                Name = Name,
                CustomerId = CustomerId,
                CustomerName = CustomerName,
                CodeGrbs = CodeGrbs,
                CustomerIKU = CustomerIKU,
                Order768Enable = Order768Enable,
                Status = Status,
                StatusText = StatusText,
                ReestrNumber = ReestrNumber,
                _identificationCode = _identificationCode,
                Number = Number,
                CompYear = CompYear,
                StartYear = StartYear,
                EndYear = EndYear,
                StartDate = StartDate,
                EndDate = EndDate,
                DeliveryPeriodId = DeliveryPeriodId,
                DeliveryPeriodText = DeliveryPeriodText,
                ProgramName = ProgramName,
                ExpectedResult = ExpectedResult,
                PurchaseObjectId = PurchaseObjectId,
                CooperativeCompetiton = CooperativeCompetiton,
                HasNumericAmount = HasNumericAmount,
                PublicDiscussion = PublicDiscussion,
                QualificationCandidate = QualificationCandidate,
                ScientificResearch = ScientificResearch,
                AdditionalInfo = AdditionalInfo,
                ComplexityInfo = ComplexityInfo,
                Complexity = Complexity,
                ShowEditRezume = ShowEditRezume,
                CountChange = CountChange,
                EditRezumeId = EditRezumeId,
                SignCount = SignCount,
                Sum = Sum,
                TemplateName = TemplateName,
                TemplateReestrNumber = TemplateReestrNumber,
                RowState = RowState,
                RowDataState = RowDataState,
                EventName = EventName,
                InvestProgramJustification = InvestProgramJustification,
                NoLegalAct = NoLegalAct,
                Canceled = Canceled,
                EnergyService = EnergyService,
                HasPlan = HasPlan,
                HasOrder = HasOrder,
                HasEditableOrder = HasEditableOrder,
                IsPublic = IsPublic,
                EisCode = EisCode,
                FixatePurchaseNumber = FixatePurchaseNumber,
                QualifierCodeDetailed = QualifierCodeDetailed,
                CanSendFullQualifierCode = CanSendFullQualifierCode,
                ChangeDescription = ChangeDescription,
                WorkTypeId = WorkTypeId,
                AgreementDate = AgreementDate,
                MultipleOkpd = MultipleOkpd,

                InvestProgramIds = new List<object>(InvestProgramIds),
                CatalogOkved = new List<CatalogCrossLink>(CatalogOkved.Select(p => p.GetCopy())),
                CatalogOkpd = new List<CatalogCrossLink>(CatalogOkpd.Select(p => p.GetCopy())),
                DeliveryDates = new List<DeliveryDateCrossLink>(DeliveryDates.Select(p => p.GetCopy())),
                TradeDates = new List<DateTimeItem>(TradeDates.Select(p => p.GetCopy())),
                LegalActs = new List<PurchaseLegalAct>(LegalActs.Select(p => p.GetCopy()))
            };
        }

        /// <summary>
        /// Применить внесенное
        /// </summary>
        public override void ApplyChanges()
        {
            // Accepts the current state as the new baseline. It resets this position's own data
            // state and has every row in the qualifier, catalog, date, legal act and per-year act
            // lists accept its changes.
            base.ApplyChanges();

            RowDataState = DataRowState.Unchanged;
            foreach (var q in Qualifiers)
            {
                q.ApplyChanges();
            }

            foreach (var p in CatalogOkved)
            {
                p.ApplyChanges();
            }

            foreach (var o in CatalogOkpd)
            {
                o.ApplyChanges();
            }

            foreach (var m in DeliveryDates)
            {
                m.ApplyChanges();
            }

            foreach (var k in TradeDates)
            {
                k.ApplyChanges();
            }

            foreach (var i in LegalActs)
            {
                i.ApplyChanges();
            }

            foreach (var h in PurchaseSubsecYearActs)
            {
                h.ApplyChanges();
            }
            // The snapshot is taken last, after the children were reset, so later SetRowStatus
            // calls compare against the accepted values.
            CreateOriginalCopy();
        }

        /// <summary>
        /// Сравнить с оригинальной позицией
        /// </summary>
        /// <param name="standard">Позиция для сравнения (по умолчанию оргигинальная копия</param>
        private bool CmpMainData(PurchasePositionData standard = null)
        {
            // Returns true when any listed field differs and false when all match. Strings compare
            // by value, and nullable values use lifted equality, so null equals null. Fields not
            // listed, such as Status, Sum, StartYear or EndYear, never count as a change here.
            standard = standard ?? _originalCopy;

            return !(String.Equals(Name, standard.Name) &&
                        CustomerId == standard.CustomerId &&
                        ParentId == standard.ParentId &&
                        String.Equals(ReestrNumber, standard.ReestrNumber) &&
                        String.Equals(_identificationCode, standard._identificationCode) &&
                        CompYear == standard.CompYear &&
                        DeliveryPeriodId == standard.DeliveryPeriodId &&
                        String.Equals(ProgramName, standard.ProgramName) &&
                        String.Equals(ExpectedResult, standard.ExpectedResult) &&
                        PurchaseObjectId == standard.PurchaseObjectId &&
                        CooperativeCompetiton == standard.CooperativeCompetiton &&
                        PublicDiscussion == standard.PublicDiscussion &&
                        HasNumericAmount == standard.HasNumericAmount &&
                        QualificationCandidate == standard.QualificationCandidate &&
                        ScientificResearch == standard.ScientificResearch &&
                        NoLegalAct == standard.NoLegalAct &&
                        Canceled == standard.Canceled &&
                        EnergyService == standard.EnergyService &&
                        String.Equals(EventName, standard.EventName) &&
                        String.Equals(InvestProgramJustification, standard.InvestProgramJustification) &&
                        String.Equals(AdditionalInfo, standard.AdditionalInfo) &&
                        String.Equals(ComplexityInfo, standard.ComplexityInfo) &&
                        Complexity == standard.Complexity &&
                        EditRezumeId == standard.EditRezumeId &&
                        Number == standard.Number &&
                        EndDate == standard.EndDate &&
                        StartDate == standard.StartDate &&
                        TemplateId == standard.TemplateId &&
                        QualifierCodeDetailed == standard.QualifierCodeDetailed &&
                        PreliminaryOrderId == standard.PreliminaryOrderId &&
                        String.Equals(DeliveryPeriodText, standard.DeliveryPeriodText) &&
                        String.Equals(ChangeDescription, standard.ChangeDescription) &&
                        WorkTypeId == standard.WorkTypeId &&
                        AgreementDate == standard.AgreementDate &&
                        MultipleOkpd == standard.MultipleOkpd);
        }


        /// <summary>
        /// Установить статус строки
        /// </summary>
        /// <param name="standard">Позиция для сравнения (по умолчанию оргигинальная копия</param>
        public void SetRowStatus(PurchasePositionData standard = null)
        {
            // Falls back to the snapshot from CreateOriginalCopy when no other position is given.
            standard = standard ?? _originalCopy;

            // Qualifiers update their own status first so that the IsChanged values read below are
            // current.
            if (Qualifiers != null)
            {
                foreach (var qualifier in Qualifiers)
                {
                    qualifier.SetRowStatus();
                }
            }

            // An id of zero or below means the position was never stored, so both states become
            // Added whatever the field values are.
            if (Id <= 0)
            {
                RowState = DataRowState.Added;
                RowDataState = DataRowState.Added;
            }
            else
            {
                // A row already marked deleted keeps that state and nothing is compared.
                if (RowState != DataRowState.Deleted)
                {

                    // RowDataState reflects only the position's own fields (an id change or a
                    // CmpMainData difference), while RowState below also covers the child rows.
                    if (Id != standard.Id || CmpMainData(standard) == true)
                    {
                        RowDataState = DataRowState.Modified;
                    }

                    // RowState becomes Modified when the id or main data differ, any qualifier,
                    // catalog, date or legal act row reports IsChanged, the investment program ids
                    // differ, or any per-year act or one of its collections changed. The "!= true"
                    // form makes a null list count as unchanged. Neither state is set back to
                    // Unchanged here; ApplyChanges does that.
                    if (!(Id == standard.Id
                            && CmpMainData(standard) == false
                            && (Qualifiers?.Any(p => p.IsChanged) != true) // NOTE: Any - если нет ни одной строки, вернет false
                            && (CatalogOkved?.Any(p => p.IsChanged) != true) // NOTE: Any - если нет ни одной строки, вернет false
                            && (CatalogOkpd?.Any(p => p.IsChanged) != true) // NOTE: Any - если нет ни одной строки, вернет false
                            && (DeliveryDates?.Any(p => p.IsChanged) != true) // NOTE: Any - если нет ни одной строки, вернет false
                            && (TradeDates?.Any(p => p.IsChanged) != true) // NOTE: Any - если нет ни одной строки, вернет false
                            && (LegalActs?.Any(p => p.IsChanged) != true) // NOTE: Any - если нет ни одной строки, вернет false
                            && EqualsCollection(InvestProgramIds, standard.InvestProgramIds)
                            && PurchaseSubsecYearActs.Any(p => p.IsChanged || p.AnyCollectionChanged) != true
                    ))
                    {
                        RowState = DataRowState.Modified;
                    }
                }
            }
        }

        /// <summary>
        /// Проверка изменений
        /// </summary>
        public bool CheckChanges()
        {
            // Always compares against the snapshot. The result is the base IsChanged after the
            // states were updated.
            SetRowStatus(null);
            return IsChanged;
        }

        /// <summary>
        /// Добавить ОКВЭД
        /// </summary>
        /// <param name="nodeId">Идентификатор узла справочника</param>
        /// <param name="code">Код</param>
        /// <param name="name">Наименование</param>
        public void AddOkved(int nodeId, string code, string name, string catalogName)
        {
            // Adding a node that is already present, for example one marked deleted earlier,
            // reuses that row instead of appending a duplicate; see AddCode.
            AddCode(CatalogOkved, CatalogMetaType.OKVED, nodeId, code, name, catalogName);
        }


        /// <summary>
        /// Добавить ОКПД
        /// </summary>
        /// <param name="nodeId">Идентификатор узла справочника</param>
        /// <param name="code">Код</param>
        /// <param name="name">Наименование</param>
        public void AddOkpd(int nodeId, string code, string name, string catalogName)
        {
            AddCode(CatalogOkpd, CatalogMetaType.OKPD, nodeId, code, name, catalogName);
        }

        public CatalogCrossLink AddOkpd(CatalogCrossLink code)
        {
            // Matching uses CatalogCrossLink.CodeEquals, not node ids. A new row is attached to
            // this position and marked Added. A match marked Deleted is restored to Unchanged, and
            // a match in any other state is returned untouched. The returned row may therefore be
            // a different instance than the argument.
            var oldCode = CatalogOkpd.FirstOrDefault(p => CatalogCrossLink.CodeEquals(p, code));
            if (oldCode == null)
            {
                code.ParentId = Id;
                code.RowState = DataRowState.Added;
                CatalogOkpd.Add(code);
                oldCode = code;
            }
            else if (oldCode.RowState == DataRowState.Deleted)
            {
                oldCode.RowState = DataRowState.Unchanged;
            }
            return oldCode;
        }

        /// <summary>
        /// Удалить строку ОКВЭД
        /// </summary>
        /// <param name="nodeId">Идентификатор узла справочника</param>
        public void DeleteOkved(int? nodeId = null)
        {
            // Both branches pass the same value on. With no node id, DeleteCode removes or marks
            // deleted every OKVED row.
            if (nodeId.HasValue)
            {
                DeleteCode(CatalogOkved, nodeId);
            }
            else
            {
                DeleteCode(CatalogOkved, null);
            }
        }

        /// <summary>
        /// Удалить строку ОКПД
        /// </summary>
        /// <param name="nodeId">Идентификатор узла справочника</param>
        /// <param name="expNodeId">Идентификатор узла справочника исключения</param>
        public void DeleteOkpd(int? nodeId = null, int? expNodeId = null)
        {
            //Если идентификатор справочника неопределен, удаляем все
            DeleteCode(CatalogOkpd, nodeId, expNodeId);
        }

        public void DeleteOkpd(CatalogCrossLink node)
        {
            if (node == null)
                return;
            // Rows still in Added state that match the code are removed from the list outright.
            // The first remaining match, if any, is kept and marked with Delete(), so its removal
            // shows up as a state change.
            CatalogOkpd.RemoveAll(p => p.RowState == DataRowState.Added && CatalogCrossLink.CodeEquals(p, node));
            CatalogOkpd.FirstOrDefault(p => CatalogCrossLink.CodeEquals(p, node))?.Delete();
        }

        /// <summary>
        /// Удаление кода
        /// </summary>
        /// <param name="nodeId">Идентификатор узла справочника</param>
        /// <param name="catalog">Наименование справочника</param>
        private void DeleteCode(List<CatalogCrossLink> catalog, int? nodeId, int? expNodeId = null)
        {
            // An exception node id takes precedence over a node id, and with neither the whole
            // list is cleared. For a specific id, matching Added rows are dropped only if their
            // ParentId equals this position's Id. The first remaining match is then marked with
            // Delete().
            if (expNodeId != null)
            {
                catalog.RemoveAll(p => (p.RowState == DataRowState.Added && p.ExpNodeId == expNodeId && p.ParentId == Id));
                catalog.FirstOrDefault(p => p.ExpNodeId == expNodeId)?.Delete();
            }
            else if (nodeId != null)
            {
                catalog.RemoveAll(p => (p.RowState == DataRowState.Added && p.NodeId == nodeId && p.ParentId == Id));
                catalog.FirstOrDefault(p => p.NodeId == nodeId)?.Delete();
            }
            else
            {
                // Clearing drops every Added row regardless of ParentId and marks all remaining
                // rows deleted.
                catalog.RemoveAll(p => p.RowState == DataRowState.Added);
                foreach (var row in catalog)
                    row.Delete();
            }
        }

        /// <summary>
        /// Добавление кода
        /// </summary>
        /// <param name="type">Тип</param>
        /// <param name="nodeId">Идентификатор узла справочника</param>
        private void AddCode(List<CatalogCrossLink> catalog, CatalogMetaType type, int nodeId, string code, string name, string catalogName)
        {
            // Rows are looked up by meta type and node id. When absent, a new link is appended
            // with this position's Id as ParentId and whatever initial state CatalogCrossLink
            // gives it. When present, its state is set to Unchanged, which restores a row
            // previously marked deleted.
            var oCode = catalog.FirstOrDefault(p => p.MetaType == type && p.NodeId == nodeId);
            if (oCode == null)
            {
                catalog.Add(new CatalogCrossLink()
                {
                    MetaType = type,
                    NodeId = nodeId,
                    ParentId = Id,
                    Name = name,
                    Code = code,
                    CatalogName = catalogName
                });
            }
            else
            {
                oCode.RowState = DataRowState.Unchanged;
            }
        }


        /// <summary>
        /// Скопировать даты поставки
        /// </summary>
        /// <param name="dateTypeItems">Список типов дат</param>
        public void CopyDeliveryDateList(IList<object> dateTypeItems)
        {
            // A null list leaves the dates untouched. Otherwise the rows are made to match the
            // given types: Added rows are dropped, every remaining row is marked deleted, then
            // each type restores its row or gets a new one. Example: stored types 1 and 2, input 2
            // and 3 leaves row 1 deleted, sets row 2 to Unchanged and adds a row for 3.
            if (dateTypeItems != null)
            {
                DeliveryDates.RemoveAll(p => p.RowState == DataRowState.Added);
                foreach (DeliveryDateCrossLink row in DeliveryDates)
                {
                    row.Delete();
                }

                // Every element must be a MyItems instance; the cast in foreach throws
                // InvalidCastException otherwise.
                foreach (MyItems item in dateTypeItems)
                {
                    var t = DeliveryDates.FirstOrDefault(p => p.TypeId == item.Id);
                    if (t != null)
                    {
                        t.RowState = DataRowState.Unchanged;
                    }
                    else
                    {
                        DeliveryDates.Add(new DeliveryDateCrossLink()
                        {
                            ParentId = Id,
                            TypeId = item.Id
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Изменить идентификатор позиции и ссылки на нее всех подчиненных
        /// </summary>
        /// <param name="newId"></param>
        public void ChangeId(int newId)
        {
            // Rewrites ParentId on the qualifiers, both catalog lists, delivery and trade dates
            // and legal acts so they keep pointing at this position under its new id.
            // PurchaseSubsecYearActs and Documents are not changed here.
            Id = newId;
            foreach (var qualifier in Qualifiers)
            {
                qualifier.ParentId = Id;
            }
            foreach (var catalogRow in CatalogOkved)
            {
                catalogRow.ParentId = Id;
            }
            foreach (var catalogRow in CatalogOkpd)
            {
                catalogRow.ParentId = Id;
            }
            foreach (var dateItem in DeliveryDates)
            {
                dateItem.ParentId = Id;
            }
            foreach (var dateItem in TradeDates)
            {
                dateItem.ParentId = Id;
            }
            foreach (var actItem in LegalActs)
            {
                actItem.ParentId = Id;
            }
        }

        /// <summary>
        /// Получить свободный идентификатор для обоснования позиции
        /// </summary>
        /// <returns></returns>
        public int GetQualifierId()
        {
            // Temporary ids count down from -1. With no negative id yet the result is -1;
            // otherwise it is one below the smallest id, so ids 12, -1 and -3 give -4. Positive
            // ids never affect the result because the minimum is then negative.
            if (Qualifiers.Count(p => p.Id < 0) > 0)
            {
                return Qualifiers.Min(p => p.Id) - 1;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Получить свободный идентификатор для даты торгов
        /// </summary>
        /// <returns></returns>
        public int GetTradeDateId()
        {
            // Same countdown as GetQualifierId, over the trade dates.
            if (TradeDates.Count(p => p.Id < 0) > 0)
            {
                return TradeDates.Min(p => p.Id) - 1;
            }
            else
            {
                return -1;
            }
        }


        /// <summary>
        /// Получить свободный идентификатор для правового акта
        /// </summary>
        /// <returns></returns>
        public int GetLegalActId()
        {
            // Same countdown as GetQualifierId, over the legal acts.
            if (LegalActs.Count(p => p.Id < 0) > 0)
            {
                return LegalActs.Min(p => p.Id) - 1;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Получить свободный идентификатор для услуг по году
        /// </summary>
        /// <returns></returns>
        public int GetPurchaseSubsecYearActId()
        {
            // Same countdown as GetQualifierId, over the per-year acts.
            if (PurchaseSubsecYearActs.Count(p => p.Id < 0) > 0)
            {
                return PurchaseSubsecYearActs.Min(p => p.Id) - 1;
            }
            else
            {
                return -1;
            }
        }

        public string GetOkpd2()
        {
            // Yields "0000" unless MultipleOkpd is off, EisCode is empty, at least one row is not
            // deleted, and no row at all, deleted ones included, has a code shorter than five
            // characters.
            if (!MultipleOkpd && !SpecialPurchase && CatalogOkpd.Count(p => !p.IsDeleted) != 0 && !(CatalogOkpd.Any(p => p.Code.Length < 5)))
            {
                var okpd = CatalogOkpd.FirstOrDefault(p => !p.IsDeleted && p.BasicUnit)?.Code.Substring(0, 5);
                // Every non-deleted code must share the prefix, otherwise "0000". Removing the dot
                // turns "26.20" into "2620".
                if (okpd != null && !CatalogOkpd.Any(p => !p.IsDeleted && !p.Code.StartsWith(okpd)))
                {
                    return okpd.Replace(".", String.Empty);
                }
                return "0000";
            }
            return "0000";
        }

        public string GetOkpdByCodeList()
        {
            // Same rule as GetOkpd2, except the prefix comes from the first non-deleted row
            // whether or not it is the main one, and MultipleOkpd and EisCode are not checked.
            if (CatalogOkpd.Count(p => !p.IsDeleted) != 0 && !(CatalogOkpd.Any(p => p.Code.Length < 5)))
            {
                var okpd = CatalogOkpd.FirstOrDefault(p => !p.IsDeleted)?.Code.Substring(0, 5);
                if (okpd != null && !CatalogOkpd.Any(p => !p.IsDeleted && !p.Code.StartsWith(okpd)))
                {
                    return okpd.Replace(".", String.Empty);
                }
                return "0000";
            }
            return "0000";
        }

        private string KvrByCodeList()
        {
            // Needs at least one non-deleted qualifier and no qualifier, deleted ones included,
            // with an empty cost type; otherwise the result is "000".
            if (Qualifiers.Count(p => p.RowState != DataRowState.Deleted) != 0 && !Qualifiers.Any(p => string.IsNullOrEmpty(p.CostsType)) )
            {
                string kvr = Qualifiers.FirstOrDefault(p => p.RowState != DataRowState.Deleted)?.CostsType;
                if (kvr != null)
                {
                    // When the CustomerTypeAffectsKVR parameter is on and the position has
                    // Order768Enable set, this branch is skipped and the result is always "000".
                    if (!_customerTypeAffectsKvr || !Order768Enable)
                    {
                        // The first non-deleted qualifier's cost type is returned only if it has
                        // at least three characters and every non-deleted qualifier has exactly
                        // the same one. Cost types "244" and "244" give "244", while "244" and
                        // "247" give "000".
                        if (kvr.Length >= 3 && !Qualifiers.Any(p => p.RowState != DataRowState.Deleted && !String.Equals(p.CostsType, kvr)))
                        {
                            return kvr;
                        }
                    }
                }
                    return "000";
            }
            return "000";
        }


        /// <summary>
        /// Сгенерировать идентификационный код
        /// </summary>
        public bool GenerateIdentificationCode()
        {
            // Returns whether the stored code changed. A public position or one with a fixed
            // purchase number is never regenerated, and the result is then false.
            bool identificationCodeChanged = false;
            if (!IsPublic && !FixatePurchaseNumber)
            {
                // The code is built from the last two digits of CompYear, then CustomerIKU, Number
                // as four digits (or "0000"), "000", and then the computed Okpd2 and Kvr. CompYear
                // 2024 and Number 7 give "24" and "0007". With a 20-character CustomerIKU, the
                // OKPD part starts at offset 29 (2+20+4+3) and the cost type at 33, which are the
                // offsets read once the code is fixed. Without CompYear or CustomerIKU the current
                // code is kept.
                string id =
                    CompYear.HasValue && !String.IsNullOrEmpty(CustomerIKU)
                        ? CompYear.ToString().Substring(2, 2) + CustomerIKU + (Number.HasValue ? Number.Value.ToString("D4") : "0000") +
                          "000" + Okpd2 + Kvr
                        : _identificationCode;
                // The field is written directly, and only when the text differs.
                identificationCodeChanged = !string.Equals(_identificationCode, id);
                if (identificationCodeChanged)
                {
                    _identificationCode = id;
                }
            }
            return identificationCodeChanged;
        }

        /// <summary>
        /// Увеличение года на величину смещения
        /// </summary>
        /// <param name="addYear"></param>
        public void IncreaseYear(int addYear)
        {
            // Only qualifiers that have a year are shifted. StartYear, EndYear and CompYear are
            // not changed by this method.
            foreach (var qualifier in Qualifiers.Where(p => p.Year != null))
            {
                qualifier.Year = qualifier.Year + addYear;
            }

            foreach (var dateItem in TradeDates)
            {
                // DateTime.AddYears maps 29 February to 28 February when the target year is not a
                // leap year.
                dateItem.Date = dateItem.Date.AddYears(addYear);
            }

            StartDate = StartDate?.AddYears(addYear);
            EndDate = EndDate?.AddYears(addYear);
        }

        public List<string> CompareSumByYear()
        {
            List<string> errorList = new List<string>();
            // Without a snapshot nothing is compared and the list is returned empty.
            if (_originalCopy != null)
            {
                // The non-deleted qualifiers of the snapshot and of the live position are each
                // summed per cost type and year pair.
                var originalGroupedSums =
                    _originalCopy.Qualifiers.Where(p => p.RowState != DataRowState.Deleted)
                        .GroupBy(q => new { q.CostsType, q.Year })
                        .Select(gr => new { gr.Key.CostsType, gr.Key.Year, Sum = gr.Sum(i => i.Sum) }).ToList();

                var currentGroupedSums =
                    Qualifiers.Where(p => p.RowState != DataRowState.Deleted)
                        .GroupBy(q => new { q.CostsType, q.Year })
                        .Select(gr => new { gr.Key.CostsType, gr.Key.Year, Sum = gr.Sum(i => i.Sum) }).ToList();

                // Anonymous types compare by value, so Except in both directions keeps every pair
                // whose total differs or that exists on one side only. Snapshot (244, 2024, 100)
                // against current (244, 2024, 150) keeps both entries.
                var difference =
                    currentGroupedSums.Except(originalGroupedSums).Union(originalGroupedSums.Except(currentGroupedSums));
                // Grouping again by cost type and year collapses such entries into one message per
                // changed pair.
                errorList.AddRange(difference.GroupBy(q => new { q.CostsType, q.Year }).Select(item => $"Сумма исполнения по КВР {item.Key.CostsType} за {item.Key.Year} год изменена и не совпадает с исходной"));
            }
            return errorList;
        }

        public void SetMainClasificator(CatalogCrossLink code = null)
        {
            // The main flag is cleared on every OKPD row first, so calling with null just leaves
            // no main row.
            foreach (var okpd in CatalogOkpd.Where(p => p.BasicUnit))
            {
                okpd.BasicUnit = false;
            }
            if (code != null)
            {
                // AddOkpd may return an existing row that is equal by code, so the flag is set on
                // the instance actually held in the list.
                code = AddOkpd(code);
                code.BasicUnit = true;
            }
        }

        public bool CodeUnderIkz(string code)
        {
            return Okpd2.Equals("0000") || code.Replace(".", String.Empty).StartsWith(Okpd2);
        }        



        #endregion
    }
}
