/*
 * Holds one procurement notice appendix record and moves it through a hand-written binary layout.
 * The stream constructor and Write must handle fields in exactly the same order: scalars first,
 * then four nested lists and an optional payment period. Strings are written with a null replaced
 * by an empty string. Each nullable date or int is written as a boolean presence flag, followed by
 * the value only when the flag is true. Nested items share the same stream and are read and
 * written by their own stream constructors and Write methods, so a change to any layout breaks
 * data already written. ChangeOrderClauseId re-points only the purchase method children at a new
 * parent id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Velvotra.Common;
using Velvotra.Serialization;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities
{   
    /// <summary>
    /// Основные данные по документу "Приложение к извещению об осуществлении закупки"
    /// </summary>
    [DataContract()]
    public class OrderClause : ISerializable
    {
        /// <summary>
        /// Leaves all scalars at their defaults, the nullable dates and ids null, and the four
        /// lists empty through their initializers.
        /// </summary>
        public OrderClause() { }
        /// <summary>
        /// Sets only the identity fields; the other scalars stay at defaults and the lists stay
        /// empty.
        /// </summary>
        public OrderClause(int id, string regNumber, string name)
        {
            Id = id;
            RegNumber = regNumber;
            Name = name;
        }

        /// <summary>
        /// Конструктор для работы со стримом.
        /// </summary>
        public OrderClause(Stream stream)
        {
            // The reader is left undisposed on purpose, because disposing a BinaryReader also
            // closes the stream it wraps, and the caller and the nested item constructors below
            // still need that stream.
            BinaryReader breader = new BinaryReader(stream);
            // Reads must follow Write step for step, since the format has no field names or
            // markers; reading one field out of turn shifts every later value.
            Id = breader.ReadInt32();
            RegNumber = breader.ReadString();
            Name = breader.ReadString();
            Version = breader.ReadInt32();

            // Dates are decoded by IOUtils.ReadDateTime, which must match the encoding
            // IOUtils.Write used on the writing side.
            CreateDateTime = IOUtils.ReadDateTime(breader);
            // Presence flag: Write stored false for a null PublicationDate and then skipped the
            // value, so the property stays null here and the next bytes belong to CustomerId.
            if (breader.ReadBoolean())
            {
                PublicationDate = IOUtils.ReadDateTime(breader);
            }

            // Strings come back as empty rather than null, because Write replaced null with an
            // empty string; a round trip therefore turns null into "".
            CustomerId = breader.ReadInt32();
            FullName = breader.ReadString();
            Cust_Name = breader.ReadString();
            PlacerId = breader.ReadInt32();
            UrlOos = breader.ReadString();

            UrlVsrz = breader.ReadString();
            Modification = breader.ReadString();
            INN = breader.ReadString();
            AddressActual = breader.ReadString();
            EGRN = breader.ReadString();

            // ApproveDate and EffectiveDate each carry their own flag, so either one can be
            // missing without the other.
            if (breader.ReadBoolean())
            {
                ApproveDate = IOUtils.ReadDateTime(breader);
            }

            if (breader.ReadBoolean())
            {
                EffectiveDate = IOUtils.ReadDateTime(breader);
            }

            ApproverName = breader.ReadString();
            ContractSignProcedure = breader.ReadString();
            AdditionalInfo = breader.ReadString();
            PurchaseOrder = breader.ReadString();
            // An int and three booleans in fixed order; swapping any two of them would silently
            // mix up values of the same type.
            PlanChangeTerm = breader.ReadInt32();
            CompetitiveIsElectronic = breader.ReadBoolean();
            ApplicationSupplyNeeded = breader.ReadBoolean();
            PublicationEP = breader.ReadBoolean();

            Status = breader.ReadString();
            StatusText = breader.ReadString();
            PlacerName = breader.ReadString();
            // HeadAgencyLinked and the presence flag for HeadAgencyOrderClauseId are separate
            // values, so a record can say it is linked and still have no head id, or the other way
            // round.
            HeadAgencyLinked = breader.ReadBoolean();
            if (breader.ReadBoolean())
            {
                HeadAgencyOrderClauseId = breader.ReadInt32();
            }

            HeadAgencyLinkReason = breader.ReadString();
            // The typal link works the same way: the boolean and the id flag are stored
            // independently.
            TypalLinked = breader.ReadBoolean();
            if (breader.ReadBoolean())
            {
                TypalOrderClauseId = breader.ReadInt32();
            }
            TypalRegNumber = breader.ReadString();
            TypalName = breader.ReadString();
            TypalUrlOos = breader.ReadString();
            if (breader.ReadBoolean())
            {
                TypalApproveDate = IOUtils.ReadDateTime(breader);
            }
            
            if (breader.ReadBoolean())
            {
                CustomerUseDate = IOUtils.ReadDateTime(breader);
            }

            ContractSignPeriod = breader.ReadString();
            TypalPurchaseOrder = breader.ReadString();
            SmbParticipationSpecifics = breader.ReadString();
            TypalCompetitiveIsElectronic = breader.ReadBoolean();

            // Each list is a 32-bit count followed by that many items, each read from the same
            // stream by its own constructor. A count of 0 adds nothing and goes straight on to the
            // next block.
            int purchaseMethodsCount = breader.ReadInt32();
            for (int i = 0; i < purchaseMethodsCount; i++)
            {
                _purchaseMethods.Add(new PurchaseMethod(stream));
            }

            int purchaseMethodProtocolsCount = breader.ReadInt32();
            for (int i = 0; i < purchaseMethodProtocolsCount; i++)
            {
                // Adds to the list created by the property initializer, which exists before the
                // constructor body runs.
                PurchaseMethodProtocols.Add(new PurchaseMethodProtocolsTable(stream));
            }

            int competitionTypesCount = breader.ReadInt32();
            for (int i = 0; i < competitionTypesCount; i++)
            {
                // Competition types are read as MyItems from the same stream and go into the
                // backing field of CompetitionTypes.
                _competitionTypes.Add(new MyItems(stream));
            }

            // Unlike the lists, the payment period is a single optional int behind a presence
            // flag; when the flag is false, _paymentPeriod stays null.
            if (breader.ReadBoolean())
            {
                _paymentPeriod = breader.ReadInt32();
            }

            // The payment period odds are the last block, so the stream is left positioned just
            // after this record for the caller.
            int paymentPeriodOddsCount = breader.ReadInt32();
            for (int i = 0; i < paymentPeriodOddsCount; i++)
            {
                _paymentPeriodOdds.Add(new PaymentPeriodOdd(stream));
            }
        }

        /// <summary>
        /// Because publicationDate is a non-nullable DateTime, PublicationDate always has a value
        /// after this constructor. ApproveDate, EffectiveDate and the other optional fields stay
        /// null, and the lists stay empty.
        /// </summary>
        public OrderClause(int id, string regNumber, string name, int version, DateTime createDateTime, DateTime publicationDate,
            int customerId, string fullName, string cust_Name, int placerId, string urlOos, string urlVsrz, string modification,
            string iNN, string addressActual, string eGRN)
        {
            Id = id;
            RegNumber = regNumber;
            Name = name;
            Version = version;
            CreateDateTime = createDateTime;
            PublicationDate = publicationDate;
            CustomerId = customerId;
            FullName = fullName;
            Cust_Name = cust_Name;
            PlacerId = placerId;
            UrlOos = urlOos;
            UrlVsrz = urlVsrz;
            Modification = modification;
            INN = iNN;
            AddressActual = addressActual;
            EGRN = eGRN;
        }


        /// <summary>
        /// Номер приложения к извещению
        /// </summary>
        [DataMember(Name = "Id")]
        public int Id{ get; set; }


        /// <summary>
        /// Реестровый номер
        /// </summary>
        [DataMember(Name = "RegNumber")]
        public string RegNumber { get; set; }

        /// <summary>
        /// Наименование
        /// </summary>
        [DataMember(Name = "Name")]
        public string Name { get; set; }

        /// <summary>
        /// Версия
        /// </summary>
        [DataMember(Name = "Version")]
        public int Version { get; set; }

        /// <summary>
        /// Дата создания
        /// </summary>
        [DataMember(Name = "CreateDateTime")]
        public DateTime CreateDateTime { get; set; }

        /// <summary>
        /// Дата размещения
        /// </summary>
        [DataMember(Name = "PublicationDate")]
        public DateTime? PublicationDate { get; set; }

        /// <summary>
        /// Идентификационный номер заказчика
        /// </summary>
        [DataMember(Name = "CustomerId")]
        public int CustomerId { get; set; }

        /// <summary>
        /// ФИО заказчика
        /// </summary>
        [DataMember(Name = "FullName")]
        public string FullName { get; set; }

        /// <summary>
        /// Организация в лице
        /// </summary>
        [DataMember(Name = "Cust_Name")]
        public string Cust_Name { get; set; }

        /// <summary>
        /// Уникальный код организации
        /// </summary>
        [DataMember(Name = "PlacerId")]
        public int PlacerId { get; set; }

        /// <summary>
        /// Ссылка на URL
        /// </summary>
        [DataMember(Name = "UrlOos")]
        public string UrlOos { get; set; }

        /// <summary>
        /// Ссылка на URL для ВСРЗ
        /// </summary>
        [DataMember(Name = "UrlVsrz")]
        public string UrlVsrz { get; set; }

        /// <summary>
        /// Признак модификации документа или отмены документа
        /// </summary>
        [DataMember(Name = "Modification")]
        public string Modification { get; set; }

        /// <summary>
        /// ИНН заказчика
        /// </summary>
        [DataMember(Name = "INN")]
        public string INN { get; set; }

        /// <summary>
        /// Фактический адрес
        /// </summary>
        [DataMember(Name = "AddressActual")]
        public string AddressActual { get; set; }

        /// <summary>
        /// ОГРН Заказчика
        /// </summary>
        [DataMember(Name = "EGRN")]
        public string EGRN { get; set; }

        /// <summary>
        /// Информация об утверждении
        /// </summary>
        [DataMember(Name = "ApproveDate")]
        public DateTime? ApproveDate { get; set; }

        /// <summary>
        /// Информация об утверждении
        /// </summary>
        [DataMember(Name = "EffectiveDate")]
        public DateTime? EffectiveDate { get; set; }

        /// <summary>
        /// ФИО утвердившего
        /// </summary>
        [DataMember(Name = "ApproverName")]
        public string ApproverName { get; set; }

        /// <summary>
        /// Способ подписания состоявшегося договора
        /// </summary>
        [DataMember(Name = "ContractSignProcedure")]
        public string ContractSignProcedure { get; set; }

        /// <summary>
        /// Дополнительная информация о закупке(Примечание)
        /// </summary>
        [DataMember(Name = "AdditionalInfo")]
        public string AdditionalInfo { get; set; }

        /// <summary>
        /// Номер заказа для Провинции
        /// </summary>
        [DataMember(Name = "PurchaseOrder")]
        public string PurchaseOrder { get; set; }

        /// <summary>
        /// Срок внесения изменений в план-график
        /// </summary>
        [DataMember(Name = "PlanChangeTerm")]
        public int PlanChangeTerm { get; set; }

        /// <summary>
        /// Конкурсное задание для СПЭК
        /// </summary>
        [DataMember(Name = "CompetitiveIsElectronic")]
        public bool CompetitiveIsElectronic { get; set; }

        /// <summary>
        /// Потребность заявок
        /// </summary>
        [DataMember(Name = "ApplicationSupplyNeeded")]
        public bool ApplicationSupplyNeeded { get; set; }

        /// <summary>
        /// Публикация в ЕП
        /// </summary>
        [DataMember(Name = "PublicationEP")]
        public bool PublicationEP { get; set; }

        /// <summary>
        /// Статус документа
        /// </summary>
        [DataMember(Name = "Status")]
        public string Status { get; set; }

        /// <summary>
        /// Статус документа полинг
        /// </summary>
        [DataMember(Name = "StatusText")]
        public string StatusText { get; set; }

        /// <summary>
        /// Организация, осуществляющая размещение
        /// </summary>
        [DataMember(Name = "PlacerName")]
        public string PlacerName { get; set; }

        /// <summary>
        /// Привязка к головному заказчику
        /// </summary>
        [DataMember(Name = "HeadAgencyLinked")]
        public bool HeadAgencyLinked { get; set; }

        /// <summary>
        /// Головной заказчик
        /// </summary>
        [DataMember(Name = "HeadAgencyOrderClauseId")]
        public int? HeadAgencyOrderClauseId { get; set; }

        /// <summary>
        /// Причина привязки к головному заказчику
        /// </summary>
        [DataMember(Name = "HeadAgencyLinkReason")]
        public string HeadAgencyLinkReason { get; set; }

        /// <summary>
        /// Привязка к заказчику по типовой схеме взаимодейтсвия
        /// </summary>
        [DataMember(Name = "TypalLinked")]
        public bool TypalLinked { get; set; }

        /// <summary>
        /// Информация о приложении к извещению по типовой схеме
        /// </summary>
        [DataMember(Name = "TypalOrderClauseId")]
        public int? TypalOrderClauseId { get; set; }

        /// <summary>
        /// Информация о приложении к извещению по типовой схеме
        /// </summary>
        [DataMember(Name = "TypalRegNumber")]
        public string TypalRegNumber { get; set; }

        /// <summary>
        /// Информация о приложении к извещению по типовой схеме
        /// </summary>
        [DataMember(Name = "TypalName")]
        public string TypalName { get; set; }

        /// <summary>
        /// Информация о приложении к извещению по типовой схеме
        /// </summary>
        [DataMember(Name = "TypalUrlOos")]
        public string TypalUrlOos { get; set; }

        /// <summary>
        /// Информация о приложении к извещению по типовой схеме
        /// </summary>
        [DataMember(Name = "TypalApproveDate")]
        public DateTime? TypalApproveDate { get; set; }

        /// <summary>
        /// Дата использования предложения Заказчиком
        /// </summary>
        [DataMember(Name = "CustomerUseDate")]
        public DateTime? CustomerUseDate { get; set; }

        /// <summary>
        /// Срок подписания договора
        /// </summary>
        [DataMember(Name = "ContractSignPeriod")]
        public string ContractSignPeriod { get; set; }

        /// <summary>
        /// Номер заказа для Провинции
        /// </summary>
        [DataMember(Name = "TypalPurchaseOrder")]
        public string TypalPurchaseOrder { get; set; }

        /// <summary>
        /// Конкретно (для СМБ)
        /// </summary>
        [DataMember(Name = "SmbParticipationSpecifics")]
        public string SmbParticipationSpecifics { get; set; }

        /// <summary>
        /// Конкурсное задание по типовой схеме (для СПЭК)
        /// </summary>
        [DataMember(Name = "TypalCompetitiveIsElectronic")]
        public bool TypalCompetitiveIsElectronic { get; set; }

        /// <summary>
        /// Список видов закупок.
        /// </summary>
        [DataMember(Name = "_purchaseMethods")]
        private List<PurchaseMethod> _purchaseMethods = new List<PurchaseMethod>();

        /// <summary>
        /// Список видов закупок.
        /// </summary>
        [DataMember(Name = "PurchaseMethods")]
        public List<PurchaseMethod> PurchaseMethods
        {
            // Returns the field itself, so items added through PurchaseMethods are the ones Write
            // emits and ChangeOrderClauseId updates; the setter swaps in a different list object.
            get { return _purchaseMethods; }
            set { _purchaseMethods = value; }
        }

        /// <summary>
        /// Список протоколов
        /// </summary>
        [DataMember(Name = "PurchaseMethodProtocols")]
        public List<PurchaseMethodProtocolsTable> PurchaseMethodProtocols { get; set; } = new List<PurchaseMethodProtocolsTable>();

        /// <summary>
        /// Список видов закупок.
        /// </summary>
        [DataMember(Name = "_competitionTypes")]
        List<MyItems> _competitionTypes = new List<MyItems>();

        /// <summary>
        /// Список видов закупок.
        /// </summary>
        [DataMember(Name = "CompetitionTypes")]
        public List<MyItems> CompetitionTypes
        {
            // Same pattern: the property and the _competitionTypes data member both point at one
            // list.
            get { return _competitionTypes; }
            set { _competitionTypes = value; }
        }

        /// <summary>
        /// The nullable payment period is marked as a data member both as the field and through the
        /// PaymentPeriod property that wraps it.
        /// </summary>
        [DataMember(Name = "_paymentPeriod")]
        int? _paymentPeriod;

        [DataMember(Name = "PaymentPeriod")]
        public int? PaymentPeriod
        {
            get { return _paymentPeriod; }
            set { _paymentPeriod = value; }
        }

        /// <summary>
        /// Cроки платежа (части цены контракта, этапа исполнения контракта)
        /// </summary>
        [DataMember(Name = "_paymentPeriodOdds")]
        List<PaymentPeriodOdd> _paymentPeriodOdds = new List<PaymentPeriodOdd>();

        /// <summary>
        /// Cроки платежа (части цены контракта, этапа исполнения контракта)
        /// </summary>
        [DataMember(Name = "PaymentPeriodOdds")]
        public List<PaymentPeriodOdd> PaymentPeriodOdds
        {
            get { return _paymentPeriodOdds; }
            set { _paymentPeriodOdds = value; }
        }

        /// <summary>
        /// Writes the record in the exact order the stream constructor reads it, then passes the
        /// same stream to each nested item's Write.
        /// </summary>
        public void Write(Stream stream)
        {
            // Not disposed, for the same reason as the reader: disposing it would close the shared
            // stream.
            BinaryWriter bwriter = new BinaryWriter(stream);
            bwriter.Write(Id);
            // Null strings are written as empty strings, so the reader always finds a
            // length-prefixed string at this position.
            bwriter.Write(RegNumber ?? string.Empty);
            bwriter.Write(Name ?? string.Empty);
            bwriter.Write(Version);
            IOUtils.Write(bwriter, CreateDateTime);
            // Writes the flag, then the value only when present. A null date takes one byte, and
            // the cast to DateTime is safe only inside this check.
            bwriter.Write(PublicationDate != null);
            if (PublicationDate != null)
            {
                IOUtils.Write(bwriter, (DateTime)PublicationDate);
            }

            bwriter.Write(CustomerId);
            bwriter.Write(FullName ?? string.Empty);
            bwriter.Write(Cust_Name ?? string.Empty);
            bwriter.Write(PlacerId);
            bwriter.Write(UrlOos ?? string.Empty);

            bwriter.Write(UrlVsrz ?? string.Empty);
            bwriter.Write(Modification ?? string.Empty);
            bwriter.Write(INN ?? string.Empty);
            bwriter.Write(AddressActual ?? string.Empty);
            bwriter.Write(EGRN ?? string.Empty);

            // ApproveDate and EffectiveDate each get their own flag and value pair, matching the
            // two separate checks in the reader.
            bwriter.Write(ApproveDate != null);
            if (ApproveDate != null)
            {
                IOUtils.Write(bwriter, (DateTime)ApproveDate);
            }

            bwriter.Write(EffectiveDate != null);
            if (EffectiveDate != null)
            {
                IOUtils.Write(bwriter, (DateTime)EffectiveDate);
            }

            bwriter.Write(ApproverName ?? string.Empty);
            bwriter.Write(ContractSignProcedure ?? string.Empty);
            bwriter.Write(AdditionalInfo ?? string.Empty);
            bwriter.Write(PurchaseOrder ?? string.Empty);
            // PlanChangeTerm and the three booleans follow in the order the reader expects.
            bwriter.Write(PlanChangeTerm);
            bwriter.Write(CompetitiveIsElectronic);
            bwriter.Write(ApplicationSupplyNeeded);
            bwriter.Write(PublicationEP);

            bwriter.Write(Status ?? string.Empty);
            bwriter.Write(StatusText ?? string.Empty);
            bwriter.Write(PlacerName ?? string.Empty);
            bwriter.Write(HeadAgencyLinked);
           
            // HeadAgencyOrderClauseId 42 is written as true followed by the int 42; null is
            // written as false alone. The reader uses the flag to decide whether to read an int.
            bwriter.Write(HeadAgencyOrderClauseId != null);
            if (HeadAgencyOrderClauseId != null)
                bwriter.Write((int)HeadAgencyOrderClauseId);

            bwriter.Write(HeadAgencyLinkReason ?? string.Empty);
            bwriter.Write(TypalLinked);

            // The typal order clause id uses the same flag-then-value pattern.
            bwriter.Write(TypalOrderClauseId != null);
            if (TypalOrderClauseId != null)
                bwriter.Write((int) TypalOrderClauseId);

            bwriter.Write(TypalRegNumber ?? string.Empty);
            bwriter.Write(TypalName ?? string.Empty);
            bwriter.Write(TypalUrlOos ?? string.Empty);
            
            // Flag-then-value for the two optional typal and customer-use dates; the closing
            // strings and boolean then follow in reader order.
            bwriter.Write(TypalApproveDate != null);
            if (TypalApproveDate != null)
                IOUtils.Write(bwriter, (DateTime)TypalApproveDate);

            bwriter.Write(CustomerUseDate != null);
            if (CustomerUseDate != null)
                IOUtils.Write(bwriter, (DateTime)CustomerUseDate);

            bwriter.Write(ContractSignPeriod ?? string.Empty);
            bwriter.Write(TypalPurchaseOrder ?? string.Empty);
            bwriter.Write(SmbParticipationSpecifics ?? string.Empty);
            bwriter.Write(TypalCompetitiveIsElectronic);

            // The count goes first so the reader knows how many items to rebuild. The list itself
            // is written, not a copy, so its size must not change while Write is running.
            bwriter.Write(_purchaseMethods.Count);

            foreach (PurchaseMethod pm in _purchaseMethods)
            {
                pm.Write(stream);
            }

            // Protocols follow purchase methods, matching the order of the reader's loops.
            bwriter.Write(PurchaseMethodProtocols.Count);

            foreach (PurchaseMethodProtocolsTable pm in PurchaseMethodProtocols)
            {
                pm.Write(stream);
            }

            // Competition types are written from the backing field, which is the same list
            // CompetitionTypes returns.
            bwriter.Write(_competitionTypes.Count);

            foreach (MyItems pm in _competitionTypes)
            {
                pm.Write(stream);
            }

            // Optional payment period: false alone when null, otherwise true and the int.
            bwriter.Write(_paymentPeriod != null);
            if (_paymentPeriod != null)
                bwriter.Write((int) _paymentPeriod);

            // Payment period odds close the record, as the reader expects.
            bwriter.Write(_paymentPeriodOdds.Count);

            foreach (PaymentPeriodOdd ppo in _paymentPeriodOdds)
            {
                ppo.Write(stream);
            }
        }

        /// <summary>
        /// Only the OrderClauseId of each purchase method is updated; protocols, competition types
        /// and payment period odds are left as they are. An empty list makes this a no-op.
        /// </summary>
        public void ChangeOrderClauseId(int newId)
        {
            _purchaseMethods.ForEach(p => p.OrderClauseId = newId);
        }
    }
}
