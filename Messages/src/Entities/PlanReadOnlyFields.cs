/*
 * Holds one boolean flag per plan-template field and carries these flags between binary streams,
 * semicolon-separated setting strings and reflection lookups by property name. GetAllowEditFields
 * lists a field as editable only while its flag is false, so a true flag keeps that field out of
 * the editable list. Instances are created blank with Id -1, or read from a 65-byte binary record.
 * They can also be filled from name lists in application parameters through Default, Init and
 * Fill, or set by name through SetValue, Set and Reset. For change tracking, ApplyChanges or
 * CreateOriginalCopy stores a snapshot, and SetRowStatus later compares the current flags with
 * that snapshot, or with a passed standard, to mark the row Added or Modified.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using Velvotra.Common;
using static Velvotra.Common.Constants;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Представляет собой сущность для частной конфигурации полей для шаблона
    /// </summary>
    [DataContract]
    public class PlanReadOnlyFields : BaseDataClass
    {
        /// <summary>
        /// Baseline snapshot that SetRowStatus compares against when no standard is passed. It
        /// stays null until CreateOriginalCopy or ApplyChanges runs. SetRowStatus dereferences it
        /// for any row with a positive Id that is not Deleted, so one of those calls (or an
        /// explicit standard) must come first.
        /// </summary>
        private PlanReadOnlyFields _originalCopy;
        /// <summary>
        /// Snapshot filled by CreateEditingCopy. GetCopy does not carry either snapshot field into
        /// the instance it creates, so every copy starts with both set to null.
        /// </summary>
        private PlanReadOnlyFields _editingCopy;

        //используется опция
        private readonly ElementLevel _okvedCodesLocation = Parameters.Instance.GetValue("UseOKBEDCodesInTemplate").Equals("Row", StringComparison.CurrentCultureIgnoreCase)
                                                            ? ElementLevel.Row
                                                            : Parameters.Instance.GetValue("UseOKBEDCodesInTemplate").Equals("Pos", StringComparison.CurrentCultureIgnoreCase)
                                                                ? ElementLevel.Pos
                                                                : ElementLevel.Pur;

        /// <summary>
        /// Идентификатор элемента
        /// </summary>
        [DataMember(Name = "Id")]
        public int Id { get; set; }

        /// <summary>
        /// Идентификатор шаблона совместной/типовой закупки
        /// </summary>
        [DataMember(Name = "CoopCompTemplateId")]
        public int CoopCompTemplateId { get; set; }

        /// <summary>
        /// Шаблон составлен по совместной закупке
        /// </summary>
        public bool IsCooperativeTemplate { get; private set; }

        /// <summary>
        /// Шаблон составлен на тендерном модуле
        /// </summary>
        public bool IsCreatedFromPerelimNeed { get; set; }


        /// <summary>
        /// Организатор совместных торгов
        /// </summary>
        [DataMember(Name = "Organizer")]
        public bool Organizer { get; set; }

        /// <summary>
        /// Наименование предмета закупки
        /// </summary>
        [DataMember(Name = "Name")]
        public bool Name { get; set; }

        /// <summary>
        /// Группа торгов
        /// </summary>
        [DataMember(Name = "CompetitionGroup")]
        public bool CompetitionGroup { get; set; }

        /// <summary>
        /// Вид и подвид закупки
        /// </summary>
        [DataMember(Name = "CompetitionType")]
        public bool CompetitionType { get; set; }

        /// <summary>
        /// Аванс
        /// </summary>
        [DataMember(Name = "Prepayment")]
        public bool Prepayment { get; set; }

        /// <summary>
        /// Обеспечение заявки
        /// </summary>
        [DataMember(Name = "OfferGuarantee")]
        public bool OfferGuarantee { get; set; }

        /// <summary>
        /// Обеспечение исполнения контракта
        /// </summary>
        [DataMember(Name = "ContractGuarantee")]
        public bool ContractGuarantee { get; set; }

        /// <summary>
        /// Обеспечение гарантийных обязательств
        /// </summary>
        [DataMember(Name = "WarrantyGuarantee")]
        public bool WarrantyGuarantee { get; set; }
        
        /// <summary>
        /// Все варианты обеспечения
        /// </summary>
        [DataMember(Name = "Guarantee")]
        public bool Guarantee { get; set; }

        /// <summary>
        /// Требования к участникам
        /// </summary>
        [DataMember(Name = "CustomerRequirement")]
        public bool CustomerRequirement { get; set; }

        /// <summary>
        /// Срок размещения закупки в ЕИС
        /// </summary>
        [DataMember(Name = "Tradedate")]
        public bool Tradedate { get; set; }

        /// <summary>
        /// Плановая дата подачи заявок
        /// </summary>
        [DataMember(Name = "Orderdate")]
        public bool Orderdate { get; set; }

        /// <summary>
        /// Плановая дата заключения контракта
        /// </summary>
        [DataMember(Name = "StartContractDate")]
        public bool StartContractDate { get; set; }

        /// <summary>
        /// Срок исполнения контракта
        /// </summary>
        [DataMember(Name = "EndContractDate")]
        public bool EndContractDate { get; set; }

        /// <summary>
        /// Плановая дата фактической поставки
        /// </summary>
        [DataMember(Name = "DeliveryDate")]
        public bool DeliveryDate { get; set; }

        /// <summary>
        /// Дополнительные требования плана-графика
        /// </summary>
        [DataMember(Name = "Head")]
        public bool Head { get; set; }

        /// <summary>
        /// Периодичность поставки
        /// </summary>
        [DataMember(Name = "PeriodType")]
        public bool PeriodType { get; set; }

        /// <summary>
        /// Планируемый срок поставки
        /// </summary>
        [DataMember(Name = "PlannedExecution")]
        public bool PlannedExecution { get; set; }

        /// <summary>
        /// Отметка о совместных торгах
        /// </summary>
        [DataMember(Name = "CooperativeCompetition")]
        public bool CooperativeCompetition { get; set; }
        
        /// <summary>
        /// Отметка об общественном обсуждении
        /// </summary>
        [DataMember(Name = "PublicDiscussion")]
        public bool PublicDiscussion { get; set; }

        /// <summary>
        /// Код ОКВЭД*
        /// </summary>
        [DataMember(Name = "Okved")]
        public bool Okved { get; set; }

        /// <summary>
        /// Добавление/удаление позиций
        /// </summary>
        [DataMember(Name = "AddPosition")]
        public bool AddPosition { get; set; }

        /// <summary>
        /// Остальные данные по позиции
        /// </summary>
        [DataMember(Name = "PositionData")]
        public bool PositionData { get; set; }

        /// <summary>
        /// Цена за единицу
        /// </summary>
        [DataMember(Name = "PositionPrice")]
        public bool PositionPrice { get; set; }

        /// <summary>
        /// Количество
        /// </summary>
        public bool PositionQuantity { get; set; }
        
        /// <summary>
        /// Минимально необходимые требования
        /// </summary>
        [DataMember(Name = "PositionMimRequest")]
        public bool PositionMimRequest { get; set; }

        /// <summary>
        /// Отметка о централизованной закупке
        /// </summary>
        [DataMember(Name = "CentralizedPurchase")]
        public bool CentralizedPurchase { get; set; }

        /// <summary>
        /// Обоснование закупки
        /// </summary>
        public bool Justification { get; set; }

        /// <summary>
        /// Обоснование НМЦК
        /// </summary>
        public bool Substantination { get; set; }

        /// <summary>
        /// Fill, Set and Reset reach this flag because it is a public settable bool. Write/Read,
        /// GetCopy and SetRowStatus do not list it, and it has no DataMember attribute, so its
        /// value does not travel through the binary record or the snapshot, and changing it does
        /// not mark the row Modified.
        /// </summary>
        public bool Qualifier { get; set; }

        /// <summary>
        /// Закупка лекарственных средств
        /// </summary>
        public bool DrugPurchase { get; set; }

        /// <summary>
        /// Информация о банковском или казначейском сопровождении контрактов
        /// </summary>
        public bool BankingSupport { get; set; }
        
        /// <summary>
        /// Ссылка на шаблон совместной/типовой закупки
        /// </summary>
        public bool CoopCompTemplate { get; set; }

        /// <summary>
        /// Ссылка на строку плана-графика
        /// </summary>
        public bool PlanPos { get; set; }

        /// <summary>
        /// Возможность оценить объем
        /// </summary>
        public bool HasNumericAmount { get; set; }

        /// <summary>
        /// Part of the binary record, the copy and the change comparison. GetAllowEditFields has no
        /// branch for it, so it never appears in the editable list whatever its value.
        /// </summary>
        public bool DeliveryWorks { get; set; }

        /// <summary>
        /// Ограничения
        /// </summary>
        public bool Requirements { get; set; }

        /// <summary>
        /// Требования
        /// </summary>
        public bool Features { get; set; }

        /// <summary>
        /// Преимущества
        /// </summary>
        public bool Advantages { get; set; }

        /// <summary>
        /// Полная блокировка позиций
        /// </summary>
        public bool Position { get; set; }

        /// <summary>
        /// Запреты на допуск
        /// </summary>
        [DataMember(Name = "Prohibition")]
        public bool Prohibition { get; set; }

        /// <summary>
        /// Национальный/региональный проект
        /// </summary>
        public bool NationalProject { get; set; }

        /// <summary>
        /// Автоматически сформированная классификация по ОКПД или другой каталог
        /// </summary>
        public bool Classifier { get; set; }

        /// <summary>
        /// Вкладка "График поставки"
        /// </summary>
        public bool DeliveryCalendar { get; set; }

        /// <summary>
        /// Вкладка "Информация о сроках исполнения"
        /// </summary>
        public bool PaymentCalendar { get; set; }
        
        /// <summary>
        /// Stored, copied and compared like the other flags, but GetAllowEditFields has no branch
        /// for it, so it does not affect the editable list.
        /// </summary>
        public bool QualifiersNationalProject { get; set; }

        /// <summary>
        /// Торговая площадка
        /// </summary>
        public bool TradePlatform { get; set; }

        /// <summary>
        /// НМЦ включает НДС
        /// </summary>
        public bool SumIncludeNDS { get; set; }

        /// <summary>
        /// Общие сведения
        /// </summary>
        public bool GeneralData { get; set; }

        /// <summary>
        /// Закупка медицинских изделий
        /// </summary>
        public bool MedicalProduct { get; set; }

        /// <summary>
        /// Необходимые документы по лоту
        /// </summary>
        public bool RequiredDocuments { get; set; }

        /// <summary>
        /// Вкладка Особенности процедуры 
        /// </summary>
        public bool IsSpecialPurchase { get; set; }

        /// <summary>
        /// Энергосервисный контракт
        /// </summary>
        public bool EnergyServiceContract { get; set; }
        
        /// <summary>
        /// Кредитной организацией на спец.счета по займам
        /// </summary>
        public bool CreditServices { get; set; }
         
        /// <summary>
        ///  Выполнение работ по строительству
        /// </summary>
        public bool ConstructionWorks { get; set; }

        /// <summary>
        /// Жизненный цикл объекта
        /// </summary>
        public bool LifeCycle { get; set; }

        #region Методы с конфигурацией полей
        /// <summary>
        /// Id -1 marks an instance that has not been stored yet. SetRowStatus treats any Id &lt;= 0
        /// as Added, and Default and Init build on this constructor.
        /// </summary>
        public PlanReadOnlyFields()
        {
            Id = -1;
        }

        /// <summary>
        /// Restores an instance from the binary layout produced by Write. Id comes from the stream
        /// rather than being set to -1. The field initializer that reads the OKVED parameter runs
        /// before the Read call.
        /// </summary>
        public PlanReadOnlyFields(Stream stream)
        {
            // Read is sealed, so this call from the constructor cannot dispatch to an override in
            // a derived class before that class's constructor has run.
            Read(stream);
        }

        /// <summary>
        /// Writes a fixed positional record: Id and CoopCompTemplateId as 4-byte little-endian
        /// Int32 values, then 57 booleans of one byte each, 65 bytes in total. Nothing in the
        /// record names a field, so any added, removed or reordered line here must be mirrored at
        /// the same position in Read. Otherwise records written earlier would be read into the
        /// wrong flags.
        /// </summary>
        public override void Write(Stream stream)
        {
            // The writer is not disposed, because disposing a BinaryWriter also closes the
            // caller's stream. The stream is left positioned just after the 65 bytes.
            var bw = new BinaryWriter(stream);
            bw.Write(Id);
            bw.Write(CoopCompTemplateId);
            
            // The template-kind flags come right after the two ids, at bytes 8 and 9.
            // IsCooperativeTemplate is stored here even though it has no public setter.
            bw.Write(IsCooperativeTemplate);
            bw.Write(IsCreatedFromPerelimNeed);

            // From here on the order follows neither declaration nor alphabetical order; it only
            // has to match Read line for line. Name sits at byte 10.
            bw.Write(Name);
            bw.Write(EndContractDate);
            bw.Write(CompetitionType);
            bw.Write(DeliveryWorks);
            bw.Write(AddPosition);
            bw.Write(CompetitionGroup);
            bw.Write(PeriodType);
            bw.Write(PlannedExecution);
            bw.Write(CooperativeCompetition);
            bw.Write(Prepayment);
            bw.Write(OfferGuarantee);
            bw.Write(ContractGuarantee);
            bw.Write(WarrantyGuarantee);
            bw.Write(Guarantee);
            bw.Write(BankingSupport);
            bw.Write(Head);
            bw.Write(Okved);
            bw.Write(Orderdate);
            bw.Write(Position);

            // The position-related flags follow Position as one contiguous block. Read expects
            // them in exactly this sequence.
            bw.Write(PositionData);
            bw.Write(PositionMimRequest);
            bw.Write(PositionPrice);
            bw.Write(PositionQuantity);
            bw.Write(Features);
            bw.Write(Advantages);
            bw.Write(Requirements);

            bw.Write(Prohibition);
            bw.Write(PublicDiscussion);

            bw.Write(StartContractDate);
            bw.Write(Tradedate);
            bw.Write(DeliveryDate);

            bw.Write(Organizer);

            bw.Write(Justification);
            bw.Write(Substantination);
            bw.Write(CentralizedPurchase);
            bw.Write(DrugPurchase);
            bw.Write(CoopCompTemplate);
            bw.Write(PlanPos);
            bw.Write(HasNumericAmount);
            bw.Write(NationalProject);

            bw.Write(Classifier);
            bw.Write(DeliveryCalendar);
            bw.Write(PaymentCalendar);
            bw.Write(QualifiersNationalProject);

            bw.Write(CustomerRequirement);
            bw.Write(TradePlatform);
            bw.Write(SumIncludeNDS);

            bw.Write(GeneralData);
            bw.Write(MedicalProduct);
            bw.Write(RequiredDocuments);

            bw.Write(IsSpecialPurchase);

            bw.Write(EnergyServiceContract);
            bw.Write(CreditServices);
            bw.Write(ConstructionWorks);

            // LifeCycle is the last byte, at offset 64. Appending new flags after it in both Write
            // and Read keeps the offsets of all earlier flags unchanged.
            bw.Write(LifeCycle);
        }

        /// <summary>
        /// Reads the same 65-byte layout in the same order as Write. BinaryReader.ReadBoolean
        /// returns true for any non-zero byte. If the stream ends early, an EndOfStreamException is
        /// thrown and the flags read up to that point keep their new values, so the instance is
        /// left partly loaded.
        /// </summary>
        public override sealed void Read(Stream stream)
        {
            // Left undisposed for the same reason as the writer, so the caller's stream stays open
            // and positioned after this record.
            var br = new BinaryReader(stream);
            Id = br.ReadInt32();
            CoopCompTemplateId = br.ReadInt32();

            // Assigns the private-setter property directly. Apart from SetType, this is the only
            // way its value changes in the code shown.
            IsCooperativeTemplate = br.ReadBoolean();
            IsCreatedFromPerelimNeed = br.ReadBoolean();

            Name = br.ReadBoolean();
            EndContractDate = br.ReadBoolean();
            CompetitionType = br.ReadBoolean();

            DeliveryWorks = br.ReadBoolean();
            AddPosition = br.ReadBoolean();
            CompetitionGroup = br.ReadBoolean();
            PeriodType = br.ReadBoolean();
            PlannedExecution = br.ReadBoolean();
            CooperativeCompetition = br.ReadBoolean();
            Prepayment = br.ReadBoolean();
            OfferGuarantee = br.ReadBoolean();
            ContractGuarantee = br.ReadBoolean();
            WarrantyGuarantee = br.ReadBoolean();
            Guarantee = br.ReadBoolean();
            BankingSupport = br.ReadBoolean();
            Head = br.ReadBoolean();
            Okved = br.ReadBoolean();
            Orderdate = br.ReadBoolean();
            Position = br.ReadBoolean();

            PositionData = br.ReadBoolean();
            PositionMimRequest = br.ReadBoolean();
            PositionPrice = br.ReadBoolean();
            PositionQuantity = br.ReadBoolean();
            Features = br.ReadBoolean();
            Advantages = br.ReadBoolean();
            Requirements = br.ReadBoolean();

            Prohibition = br.ReadBoolean();
            PublicDiscussion = br.ReadBoolean();

            StartContractDate = br.ReadBoolean();
            Tradedate = br.ReadBoolean();
            DeliveryDate = br.ReadBoolean();

            Organizer = br.ReadBoolean();

            Justification = br.ReadBoolean();
            Substantination = br.ReadBoolean();
            CentralizedPurchase = br.ReadBoolean();
            DrugPurchase = br.ReadBoolean();
            CoopCompTemplate = br.ReadBoolean();
            PlanPos = br.ReadBoolean();
            HasNumericAmount = br.ReadBoolean();

            NationalProject = br.ReadBoolean();

            Classifier = br.ReadBoolean();
            DeliveryCalendar = br.ReadBoolean();
            PaymentCalendar = br.ReadBoolean();
            QualifiersNationalProject = br.ReadBoolean();

            CustomerRequirement = br.ReadBoolean();
            TradePlatform = br.ReadBoolean();
            SumIncludeNDS = br.ReadBoolean();

            GeneralData = br.ReadBoolean();
            MedicalProduct = br.ReadBoolean();
            RequiredDocuments = br.ReadBoolean();

            IsSpecialPurchase = br.ReadBoolean();

            EnergyServiceContract = br.ReadBoolean();
            CreditServices = br.ReadBoolean();
            ConstructionWorks = br.ReadBoolean();

            LifeCycle = br.ReadBoolean();
        }

        /// <summary>
        /// Stores the baseline used by SetRowStatus. It has to run after the flags are loaded and
        /// before the user's edits, otherwise the comparison sees no difference.
        /// </summary>
        public void CreateOriginalCopy()
        {
            _originalCopy = GetCopy();
        }

        /// <summary>
        /// Stores a second snapshot built the same way as the baseline, independent of
        /// _originalCopy.
        /// </summary>
        public void CreateEditingCopy()
        {
            _editingCopy = GetCopy();
        }

        /// <summary>
        /// Builds a field-by-field copy through an object initializer. The new instance's
        /// constructor first sets Id to -1, and the initializer then overwrites it. RowState is
        /// copied as well. Qualifier and the two snapshot fields are not copied. The new instance
        /// also re-reads the OKVED parameter in its own field initializer.
        /// </summary>
        private PlanReadOnlyFields GetCopy()
        {
            return new PlanReadOnlyFields
            {
                Id = Id,
                CoopCompTemplateId = CoopCompTemplateId,
                IsCooperativeTemplate = IsCooperativeTemplate,
                IsCreatedFromPerelimNeed = IsCreatedFromPerelimNeed,
                Name = Name,
                Prohibition = Prohibition,
                PublicDiscussion = PublicDiscussion,
                StartContractDate = StartContractDate,
                Tradedate = Tradedate,
                DeliveryDate = DeliveryDate,
                AddPosition = AddPosition,
                CompetitionGroup = CompetitionGroup,
                CompetitionType = CompetitionType,
                DeliveryWorks = DeliveryWorks,
                PeriodType = PeriodType,
                PlannedExecution = PlannedExecution,
                CooperativeCompetition = CooperativeCompetition,
                EndContractDate = EndContractDate,
                Prepayment = Prepayment,
                OfferGuarantee = OfferGuarantee,
                ContractGuarantee = ContractGuarantee,
                WarrantyGuarantee = WarrantyGuarantee,
                Guarantee = Guarantee,
                Head = Head,
                Okved = Okved,
                Orderdate = Orderdate,
                Position = Position,

                PositionData = PositionData,
                PositionMimRequest = PositionMimRequest,
                PositionPrice = PositionPrice,
                PositionQuantity = PositionQuantity,

                Advantages = Advantages,
                Features = Features,
                Requirements = Requirements,

                Organizer = Organizer,
                Justification = Justification,
                Substantination = Substantination,
                CentralizedPurchase = CentralizedPurchase,
                DrugPurchase = DrugPurchase,
                BankingSupport = BankingSupport,
                CoopCompTemplate = CoopCompTemplate,
                PlanPos = PlanPos,
                HasNumericAmount = HasNumericAmount,
                NationalProject = NationalProject,

                Classifier = Classifier,
                DeliveryCalendar = DeliveryCalendar,
                PaymentCalendar = PaymentCalendar,
                QualifiersNationalProject = QualifiersNationalProject,

                CustomerRequirement = CustomerRequirement,
                TradePlatform = TradePlatform,
                SumIncludeNDS = SumIncludeNDS,

                GeneralData = GeneralData,
                MedicalProduct = MedicalProduct,
                RequiredDocuments = RequiredDocuments,

                IsSpecialPurchase = IsSpecialPurchase,

                EnergyServiceContract = EnergyServiceContract,
                CreditServices = CreditServices,
                ConstructionWorks = ConstructionWorks,

                LifeCycle = LifeCycle,
                RowState = RowState
            };
        }

        /// <summary>
        /// Calls the base first and then takes the snapshot. The snapshot therefore holds the
        /// accepted values and whatever RowState the base call leaves, so a later SetRowStatus
        /// reports only changes made after this point.
        /// </summary>
        public override void ApplyChanges()
        {
            base.ApplyChanges();
            CreateOriginalCopy();
        }

        /// <summary>
        /// Derives RowState by comparing the flags with a baseline. Example: with Id 5, RowState
        /// not Deleted, and Name true while the baseline has false, RowState becomes Modified. With
        /// Id 0 it becomes Added whatever the flags are. The comparison does not include
        /// CoopCompTemplateId, IsCooperativeTemplate, IsCreatedFromPerelimNeed or Qualifier, so a
        /// change to only those fields leaves RowState as it was.
        /// </summary>
        public void SetRowStatus(PlanReadOnlyFields standard = null)
        {
            // An explicit standard takes precedence over the stored snapshot. Passing one lets the
            // caller compare against another instance, such as a template default, without
            // replacing _originalCopy.
            var original = standard ?? _originalCopy;

            // The Id check comes first, so an unsaved row stays Added even when its flags differ
            // from the baseline, and the baseline is never read in that case.
            if (Id <= 0)
            {
                RowState = DataRowState.Added;
            }
            else if (RowState != DataRowState.Deleted &&
                     (Id != original.Id || Name != original.Name || Prohibition != original.Prohibition ||
                      PublicDiscussion != original.PublicDiscussion ||
                      StartContractDate != original.StartContractDate || Tradedate != original.Tradedate ||
                      DeliveryDate != original.DeliveryDate || AddPosition != original.AddPosition ||
                      CompetitionGroup != original.CompetitionGroup || CompetitionType != original.CompetitionType ||
                      DeliveryWorks != original.DeliveryWorks || PlannedExecution != original.PlannedExecution ||
                      PeriodType != original.PeriodType || CooperativeCompetition != original.CooperativeCompetition ||
                      EndContractDate != original.EndContractDate ||
                      Prepayment != original.Prepayment || OfferGuarantee != original.OfferGuarantee ||
                      ContractGuarantee != original.ContractGuarantee ||
                      WarrantyGuarantee != original.WarrantyGuarantee || Guarantee != original.Guarantee ||
                      Head != original.Head || Okved != original.Okved ||
                      Orderdate != original.Orderdate || Position != original.Position ||
                      PositionData != original.PositionData ||
                      PositionMimRequest != original.PositionMimRequest ||
                      PositionPrice != original.PositionPrice || PositionQuantity != original.PositionQuantity ||
                      Organizer != original.Organizer || Features != original.Features ||
                      Advantages != original.Advantages ||
                      Requirements != original.Requirements ||
                      Justification != original.Justification || Substantination != original.Substantination ||
                      CentralizedPurchase != original.CentralizedPurchase ||
                      DrugPurchase != original.DrugPurchase || BankingSupport != original.BankingSupport ||
                      CoopCompTemplate != original.CoopCompTemplate ||
                      PlanPos != original.PlanPos ||
                      HasNumericAmount != original.HasNumericAmount || NationalProject != original.NationalProject ||
                      Classifier != original.Classifier ||
                      DeliveryCalendar != original.DeliveryCalendar ||
                      PaymentCalendar != original.PaymentCalendar ||
                      QualifiersNationalProject != original.QualifiersNationalProject ||
                      TradePlatform != original.TradePlatform || SumIncludeNDS != original.SumIncludeNDS ||
                      GeneralData != original.GeneralData || MedicalProduct != original.MedicalProduct ||
                      RequiredDocuments != original.RequiredDocuments || IsSpecialPurchase != original.IsSpecialPurchase ||
                      EnergyServiceContract != original.EnergyServiceContract ||
                      CreditServices != original.CreditServices ||
                      ConstructionWorks != original.ConstructionWorks || LifeCycle != original.LifeCycle ||
                      CustomerRequirement != original.CustomerRequirement))
            {
                // Only ever raises RowState to Modified; nothing here resets it to Unchanged. A
                // flag changed and then changed back therefore leaves an earlier Modified in
                // place. Deleted rows are skipped by the guard above, and that short-circuit also
                // avoids reading a missing baseline.
                RowState = DataRowState.Modified;
            }
        }

        /// <summary>
        /// Builds an unsaved instance whose flags come from two application parameters. Id stays
        /// -1, so SetRowStatus will treat it as Added.
        /// </summary>
        public static PlanReadOnlyFields Default(int templateId = -1)
        {
            var result = new PlanReadOnlyFields();
            // Uses add mode on a fresh instance whose flags are all false, so the result is the
            // union of both lists. Example: "Name; Okved" and "okved;Prepayment" set Name, Okved
            // and Prepayment, and leave every other flag false.
            result.Fill(true, Parameters.Instance.GetValue("DefaultCoopCompTemplateReadOnlyFields"), Parameters.Instance.GetValue("CoopCompTemplateReadOnlyFields"));
            // Assigned after Fill because Fill only touches boolean properties, so the order does
            // not matter for the id itself; it simply stays as passed.
            result.CoopCompTemplateId = templateId;
            return result;
        }

        /// <summary>
        /// Returns two parallel strings: Item1 holds property names and Item2 holds display labels,
        /// in the same order. A field is listed only when its flag is false and any parameter gate
        /// on it passes. Example: all flags true except Name and Prepayment gives Item1 = "Name;
        /// Prepayment; ", and Item2 has the two matching labels.
        /// </summary>
        public Tuple<string, string> GetAllowEditFields()
        {
            // Every entry appended to either builder ends with "; ", so a non-empty result always
            // carries a trailing separator. When every flag is true, both strings are empty.
            var allowEdit = new StringBuilder();
            var allowEditPrompt = new StringBuilder();

            #region Общая информация

            if (!Name)
            {
                allowEdit.Append("Name; ");
                allowEditPrompt.Append("Предмет закупки, наименование предмета закупки; ");
            }

            // Group editing is listed only when the UseGroupForPlan parameter is on. With that
            // parameter off, the field is left out even when its flag is false.
            if (!CompetitionGroup && Parameters.Instance["UseGroupForPlan"])
            {
                allowEdit.Append("CompetitionGroup; ");
                allowEditPrompt.Append("Группа торгов; ");
            }

            if (!CompetitionType)
            {
                allowEdit.Append("CompetitionType; ");
                allowEditPrompt.Append("Вид размещения, подтип размещения; ");
            }

            if (!Prepayment)
            {
                allowEdit.Append("Prepayment; ");
                allowEditPrompt.Append("Размер аванса; ");
            }

            if (!OfferGuarantee)
            {
                allowEdit.Append("OfferGuarantee; ");
                allowEditPrompt.Append("Обеспечение заявки; ");
            }

            if (!ContractGuarantee)
            {
                allowEdit.Append("ContractGuarantee; ");
                allowEditPrompt.Append("Обеспечение исполнения контракта; ");
            }

            if (!WarrantyGuarantee)
            {
                allowEdit.Append("WarrantyGuarantee; ");
                allowEditPrompt.Append("Обеспечение гарантийных обязательств; ");
            }

            if (!Guarantee)
            {
                allowEdit.Append("Guarantee; ");
                allowEditPrompt.Append("Все варианты обеспечения; ");
            }

            if (!BankingSupport)
            {
                allowEdit.Append("BankingSupport; ");
                allowEditPrompt.Append("Информация о банковском или казначейском сопровождении контракта; ");
            }

            if (!Features)
            {
                allowEdit.Append("Features; ");
                allowEditPrompt.Append("Требования; ");
            }

            if (!Advantages)
            {
                allowEdit.Append("Advantages; ");
                allowEditPrompt.Append("Преимущества; ");
            }

            if (!Requirements)
            {
                allowEdit.Append("Requirements; ");
                allowEditPrompt.Append("Ограничения; ");
            }

            if (!Prohibition)
            {
                allowEdit.Append("Prohibition; ");
                allowEditPrompt.Append("Запреты на допуск; ");
            }

            if (!CustomerRequirement)
            {
                allowEdit.Append("CustomerRequirement; ");
                allowEditPrompt.Append("Требования к участникам; ");
            }

            if (!Tradedate)
            {
                allowEdit.Append("Tradedate; ");
                allowEditPrompt.Append("Срок размещения заказа; ");
            }

            // Each date field is listed only when its lowercase name appears in the
            // UsedPlanDateInCoopCompTemplate parameter. The parameter is split on ';' but the
            // entries are not trimmed, so in "OrderDate; StartContractDate" only orderdate
            // matches, because the second entry keeps its leading space.
            if (!Orderdate && Parameters.Instance.GetValue("UsedPlanDateInCoopCompTemplate").ToLower().Split(';').Contains("orderdate"))
            {
                allowEdit.Append("Orderdate; ");
                allowEditPrompt.Append("Плановая дата подачи заявки; ");
            }

            if (!StartContractDate && Parameters.Instance.GetValue("UsedPlanDateInCoopCompTemplate").ToLower().Split(';').Contains("startcontractdate"))
            {
                allowEdit.Append("StartContractDate; ");
                allowEditPrompt.Append("Дата заключения контракта; ");
            }

            if (!EndContractDate && Parameters.Instance.GetValue("UsedPlanDateInCoopCompTemplate").ToLower().Split(';').Contains("endcontractdate"))
            {
                allowEdit.Append("EndContractDate; ");
                allowEditPrompt.Append("Срок исполнения контракта; ");
            }

            if (!DeliveryDate && Parameters.Instance.GetValue("UsedPlanDateInCoopCompTemplate").ToLower().Split(';').Contains("deliverydate"))
            {
                allowEdit.Append("DeliveryDate; ");
                allowEditPrompt.Append("Срок исполнения поставщиком; ");
            }

            if (!Head)
            {
                allowEdit.Append("Head; ");
                allowEditPrompt.Append("Дополнительные требования плана-графика; ");
            }

            // PlannedExecution and PeriodType share the UseContractFeaturesInCoopCompTemplate
            // gate, so they appear or disappear from the list together.
            if (!PlannedExecution && Parameters.Instance["UseContractFeaturesInCoopCompTemplate"])
            {
                allowEdit.Append("PlannedExecution; ");
                allowEditPrompt.Append("Планируемый срок поставки; ");
            }

            if (!PeriodType && Parameters.Instance["UseContractFeaturesInCoopCompTemplate"])
            {
                allowEdit.Append("PeriodType; ");
                allowEditPrompt.Append("Периодичность поставки; ");
            }

            if (!CooperativeCompetition)
            {
                allowEdit.Append("CooperativeCompetition; ");
                allowEditPrompt.Append("Отметка о совместных торгах; ");
            }

            if (!PublicDiscussion)
            {
                allowEdit.Append("PublicDiscussion; ");
                allowEditPrompt.Append("Отметка об общественном обсуждении; ");
            }

            // The OKVED entry appears only when the UseOKBEDCodesInTemplate parameter read at
            // construction is "Row", compared without regard to case. "Pos" maps to Pos, and any
            // other value maps to Pur; both suppress this entry.
            if (!Okved && _okvedCodesLocation == ElementLevel.Row)
            {
                allowEdit.Append("Okved; ");
                allowEditPrompt.Append("Коды ОКВЭД; ");
            }

            if (!Justification)
            {
                allowEdit.Append("Justification; ");
                allowEditPrompt.Append("Обоснование способа определения поставщика (подрядчика, исполнителя); ");
            }

            if (!Substantination)
            {
                allowEdit.Append("Substantination; ");
                allowEditPrompt.Append("Метод определения и обоснования НМЦК; ");
            }

            if (!CentralizedPurchase)
            {
                allowEdit.Append("CentralizedPurchase; ");
                allowEditPrompt.Append("Отметка о централизованной закупке и УО; ");
            }

            if (!DrugPurchase)
            {
                allowEdit.Append("DrugPurchase; ");
                allowEditPrompt.Append("Отметка о закупке лекарственных препаратов; ");
            }

            // From here several labels start with a space. Joined after the previous "; ", they
            // produce a double space in Item2, while Item1 is unaffected.
            if (!NationalProject)
            {
                allowEdit.Append("NationalProject; ");
                allowEditPrompt.Append(" Национальный/региональный проект; ");
            }

            if (!Classifier)
            {
                allowEdit.Append("Classifier; ");
                allowEditPrompt.Append(" Автоматически сформированная классификация по ОКПД или другому каталогу  ; ");
            }

            if (!DeliveryCalendar)
            {
                allowEdit.Append("DeliveryCalendar; ");
                allowEditPrompt.Append(" Вкладка \"График поставок\" в заявке ; ");
            }

            if (!PaymentCalendar)
            {
                allowEdit.Append("PaymentCalendar; ");
                allowEditPrompt.Append(" Вкладка \"Информация о сроках исполнения\" ; ");
            }
            #endregion

            #region Позиции

            // Position-level flags are listed without any parameter gate. Each depends only on its
            // own flag.
            if (!AddPosition)
            {
                allowEdit.Append("AddPosition; ");
                allowEditPrompt.Append("Добавление/удаление позиций; ");
            }

            if (!PositionPrice)
            {
                allowEdit.Append("PositionPrice; ");
                allowEditPrompt.Append("Цена за единицу; ");
            }

            if (!PositionQuantity)
            {
                allowEdit.Append("PositionQuantity; ");
                allowEditPrompt.Append("Количество; ");
            }

            if (!PositionMimRequest)
            {
                allowEdit.Append("PositionMimRequest; ");
                allowEditPrompt.Append("Минимально необходимые требования; ");
            }

            if (!Position)
            {
                allowEdit.Append("Position; ");
                allowEditPrompt.Append("Полная блокировка позиций; ");
            }

            if (!PositionData)
            {
                allowEdit.Append("PositionData; ");
                allowEditPrompt.Append("Остальные данные по позиции; ");
            }

            #endregion

            #region доступно всегда

            // The fields below are also unconditional: none of them is filtered by an application
            // parameter.
            if (!Organizer)
            {
                allowEdit.Append("Organizer; ");
                allowEditPrompt.Append("Организатор совместных торгов; ");
            }

            if (!CoopCompTemplate)
            {
                allowEdit.Append("CoopCompTemplate; ");
                allowEditPrompt.Append("Ссылка на шаблон совместной/типовой закупки; ");
            }

            if (!PlanPos)
            {
                allowEdit.Append("PlanPos; ");
                allowEditPrompt.Append("Ссылка на строку плана-графика; ");
            }

            if (!HasNumericAmount)
            {
                allowEdit.Append("HasNumericAmount; ");
                allowEditPrompt.Append("Возможность определить объем; ");
            }

            if (!TradePlatform)
            {
                allowEdit.Append("TradePlatform; ");
                allowEditPrompt.Append("Торговая площадка; ");
            }

            if (!SumIncludeNDS)
            {
                allowEdit.Append("SumIncludeNDS; ");
                allowEditPrompt.Append(" НМЦ включает НДС; ");
            }

            if (!MedicalProduct)
            {
                allowEdit.Append("MedicalProduct; ");
                allowEditPrompt.Append(" Закупка медицинских изделий; ");
            }
            #endregion

            // Boxes both builders into a tuple. Callers that split Item1 on ';' will get a final
            // empty entry whenever the list is non-empty.
            return new Tuple<string, string>(allowEdit.ToString(), allowEditPrompt.ToString());
        }

        /// <summary>
        /// Replace mode: after the call, every public settable boolean flag is true exactly when
        /// its name appears in one of the arguments, and false otherwise.
        /// </summary>
        public void Fill(params string[] args)
        {
            Fill(false, args);
        }

        /// <summary>
        /// Merges all argument strings into one case-insensitive set of names and applies it to the
        /// class's own public settable boolean properties. With asAdd true, named flags are
        /// switched on and the rest are left alone. With asAdd false, every such flag is
        /// overwritten with whether its name is present.
        /// </summary>
        public void Fill(bool asAdd, params string[] args)
        {
            var strs = new List<string>();

            // если данные из общих настроек по шаблонам и указанного шаблона
            foreach (var arg in args)
            {
                // Null or empty arguments are skipped, so Fill(false, null) clears every flag,
                // while Fill(true, null) changes nothing.
                if (!string.IsNullOrEmpty(arg))
                {
                    // Lowercases before splitting and trims each piece, so " OKVED " matches
                    // Okved. A trailing ';' produces an empty entry, which matches no property
                    // name.
                    strs.AddRange(arg.ToLower().Split(';').ToArray().Select(t => t.Trim()).ToList());
                }
            }
            // Removes duplicate names; matching below uses Contains, so the result would be the
            // same with duplicates present.
            strs = strs.Distinct().ToList();

            
            // DeclaredOnly keeps base-class properties out. The filter also requires a public
            // setter, because GetSetMethod() without arguments returns null for a private setter,
            // so IsCooperativeTemplate is never touched. Only bool properties pass, which leaves
            // Id and CoopCompTemplateId untouched.
            var properties = GetType().GetProperties(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.SetProperty).Where(x => x.GetSetMethod() != null && x.PropertyType == typeof(bool));
            foreach (var propertyInfo in properties)
            {
                if (asAdd)
                {
                    // Add mode never clears a flag, so flags already true stay true even when they
                    // are not named.
                    if (strs.Contains(propertyInfo.Name.ToLower()))
                        propertyInfo.SetValue(this, true);
                }
                else
                {
                    // Example: Fill(false, "Name; OKVED;") produces the names name, okved and an
                    // empty entry. Name and Okved become true, and every other flag becomes false.
                    propertyInfo.SetValue(this, strs.Contains(propertyInfo.Name.ToLower()));
                }
            }
        }

        /// <summary>
        /// Takes the flags from another instance. A null source does not leave the flags as they
        /// were; it clears them.
        /// </summary>
        public void Fill(PlanReadOnlyFields source)
        {
            if (source != null)
            {
                // Hands the source and this instance to CopyData, with this instance as the second
                // argument.
                this.CopyData(source, this);
            }
            else
            {
                // With no source, every public settable flag is set to false, which makes each
                // field eligible for the editable list.
                Reset();
            }
        }
        #endregion

        /// <summary>
        /// Устанавливает значение признака по имени поля
        /// </summary>
        public void SetValue(string memberName, bool value)
        {
            // Looks the property up by its exact, case-sensitive name. An unknown name is silently
            // ignored. Naming a property that is not bool, such as "Id", makes
            // PropertyInfo.SetValue throw an ArgumentException, because a bool cannot be assigned
            // to it.
            var propertyInfo = GetType().GetProperty(memberName);
            if (propertyInfo != null)
                propertyInfo.SetValue(this, value);
        }

        /// <summary>
        /// Проверяет наличие возможности редактирования
        /// </summary>
        /// <param name="memberName">Имя поля</param>
        /// <returns> Есть права или нет</returns>
        public bool GetValue(string memberName)
        {
            // Case-sensitive lookup. The result is true only when the property exists and holds a
            // boxed true. An unknown name returns false, and so does a non-bool property such as
            // "Id", because the as bool? cast yields null.
            var propertyInfo = GetType().GetProperty(memberName);
            if (propertyInfo != null)
                return propertyInfo.GetValue(this) as bool? == true;
            
            return false;
        }

        /// <summary>
        /// Builds an unsaved instance from one name list. RowState is set to Added explicitly, so
        /// no SetRowStatus call is needed before it is saved.
        /// </summary>
        public static PlanReadOnlyFields Init(string str)
        {
            var result = new PlanReadOnlyFields {Id = -1, RowState = DataRowState.Added};
            // A single string binds to the params overload, so this is replace mode: only the
            // named flags end up true. A null or empty string leaves every flag false.
            result.Fill(str);

            return result;
        }

        /// <summary>
        /// Returns true when at least one of the semicolon-separated names refers to a boolean
        /// property of this type that is currently true. Example: "Name; Okved" with only Okved set
        /// returns true.
        /// </summary>
        public bool Any(string str, bool val)
        {
            // Names are trimmed but not lowercased, so unlike Fill the match is case-sensitive:
            // "okved" does not find Okved.
            var keys = str.Split(';').Select(t => t.Trim()).ToList();
            var fieldsType = typeof(PlanReadOnlyFields);

            // Unknown names, empty entries from a trailing ';' and non-bool properties all count
            // as false, because GetProperty returns null or the as bool? cast yields null.
            return keys.Any(fieldName => (fieldsType.GetProperty(fieldName)?.GetValue(this) as bool?) == true);
        }
        
        /// <summary>
        /// Sets every public settable flag declared on this class to true. Afterwards
        /// GetAllowEditFields returns two empty strings. Ids and IsCooperativeTemplate are not
        /// changed.
        /// </summary>
        public void Set()
        {
            foreach (var propertyInfo in GetType().GetProperties(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.SetProperty).Where(x => x.GetSetMethod() != null))
            {
                if (propertyInfo.PropertyType == typeof(bool))
                    propertyInfo.SetValue(this, true);
            }
        }

        /// <summary>
        /// Sets every public settable flag declared on this class to false. Afterwards
        /// GetAllowEditFields lists every field it knows, subject only to its parameter gates.
        /// </summary>
        public void Reset()
        {
            foreach (var propertyInfo in GetType().GetProperties(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.SetProperty).Where(x => x.GetSetMethod() != null))
            {
                if (propertyInfo.PropertyType == typeof(bool))
                    propertyInfo.SetValue(this, false);
            }
        }

        /// <summary>
        /// The public way to change IsCooperativeTemplate, whose setter is private. Fill, Set and
        /// Reset skip that property because of the private setter.
        /// </summary>
        public void SetType(bool isCooperativeTemplate)
        {
            IsCooperativeTemplate = isCooperativeTemplate;
        }
    }
}
