using System;
using System.Collections.Generic;
using System.IO;

namespace Velvotra.Messages.Entities
{
    public class RequestQuotation : BaseDataClass
    {
        public int Id { get; set; }
        public int CustomerId { get; set; }
        /// <summary>
        /// String properties default to empty because Write passes them to BinaryWriter directly; a
        /// null value would throw.
        /// </summary>
        public string CustomerName { get; set; } = string.Empty;

        public string ResponsiblePlace { get; set; } = string.Empty;//область
        public string ContactLastName { get; set; } = string.Empty;//фамилия
        public string ContactFirstName { get; set; } = string.Empty;//имя
        public string ContactMiddleName { get; set; } = string.Empty;//отчество
        public string ContactEmail { get; set; } = string.Empty;//почта
        public string ContactPhone { get; set; } = string.Empty;//телефон
        public string ContactFax { get; set; } = string.Empty;//факс
        public string ResponsibleAddInfo { get; set; } = string.Empty;//доп инф

        public DateTime? RequestStartDate { get; set; }//начало подачи заявок
        public DateTime? RequestEndDate { get; set; }//завершение подачи заявок
        public DateTime? PurchaseStartDate { get; set; }//дата начала исполнения контракта или договора
        public DateTime? PurchaseEndDate { get; set; }//дата окончания исполнения контракта или договора

        public string ProductObjectInfo { get; set; } = string.Empty;

        public string ProductIdentity { get; set; } = string.Empty;//номер лота

        public List<RequestQuotationProduct> Products { get; set; } = new List<RequestQuotationProduct>();

        public string MainCondition { get; set; } = string.Empty;//условия поставки
        public string Payment { get; set; } = string.Empty;//порядок оплаты
        public string ContractGuarantee { get; set; } = string.Empty;//обеспечение исполнения орлвора
        public string Warranty { get; set; } = string.Empty;//гарантийные обязательства
        public string Delivery { get; set; } = string.Empty;//срок поставки
        public string ConditionAddInfo { get; set; } = string.Empty;//доп инф
        public string Status { get; set; } = string.Empty; //статус
        public string ModificationReason { get; set; } = string.Empty;//причина изменения

        public bool Canceled { get; set; }//отмена
        public DateTime? CancelPublishDate { get; set; }//дата отмены
        public string CancelReason { get; set; } = string.Empty;//причина отмены

        public List<RequestQuotationAttachment> Attachments { get; set; } = new List<RequestQuotationAttachment>();

        public string RegNumber { get; set; } = string.Empty; //рег номер
        public int Version { get; set; }//версия
        public DateTime? PublishDate { get; set; }//дата размещения
        public string RequestObjectInfo { get; set; } = string.Empty;//наименование объекта закупки
        /// <summary>
        /// Built on each call; with empty parts the spaces remain, e.g. "Ivanov  " when both later
        /// names are empty.
        /// </summary>
        public string ContractFio => $"{ContactLastName} {ContactFirstName} {ContactMiddleName}";//контактное лицо


        public RequestQuotation(Stream stream)
        {
            Read(stream);
        }

        public RequestQuotation()
        {
        }

        public override void Write(Stream stream)
        {
            _writer = new(stream);
            Write(_writer);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0022:Use expression body for method", Justification = "<Ожидание>")]
        public sealed override void Read(Stream stream)
        {
            _reader = new(stream);
            Read(_reader);
        }

        /// <summary>
        /// The field order here is the wire format and must match Read one for one; the two lists
        /// sit between the scalar fields.
        /// </summary>
        public override void Write(BinaryWriter writer)
        {
            writer.Write(Id);
            // Unlike the other entities, strings are written without a null fallback, so setting
            // any of them to null makes Write fail.
            writer.Write(Status); //статус
            writer.Write(CustomerId);//учер
            writer.Write(CustomerName);
            writer.Write(ResponsiblePlace);//область 
            writer.Write(ContactLastName);//фамилия
            writer.Write(ContactFirstName);//имя
            writer.Write(ContactMiddleName);//отчество
            writer.Write(ContactEmail);//почта
            writer.Write(ContactPhone);//телефон
            writer.Write(ContactFax);//факс
            writer.Write(ResponsibleAddInfo);//доп инф

            // Nullable dates use the SetNullableToStream pair, and GetNullableFromStream must read
            // them at the same position.
            this.SetNullableToStream(RequestStartDate, writer);//начало подачи заявок
            this.SetNullableToStream(RequestEndDate, writer);//завершение подачи заявок
            this.SetNullableToStream(PurchaseStartDate, writer);//дата начала исполнения контракта или договора
            this.SetNullableToStream(PurchaseEndDate, writer);//дата окончания исполнения контракта или договора

            writer.Write(ProductObjectInfo);//наименование объекта закупки

            writer.Write(ProductIdentity);//номер лота
                       
            // Products are written inline through the same writer, before the delivery conditions.
            this.SetCollectionToStream(Products, writer);

            writer.Write(MainCondition);//условия поставки
            writer.Write(Payment);//условия оплаты
            writer.Write(ContractGuarantee);//обеспечение исполнения орлвора
            writer.Write(Warranty);//гарантийные обязательства

            writer.Write(Delivery);//срок поставки
            writer.Write(ConditionAddInfo);
            writer.Write(ModificationReason);//причина изменения

            writer.Write(Canceled);//отмена
            this.SetNullableToStream(CancelPublishDate, writer);//дата отмены
            writer.Write(CancelReason);//причина отмены

            // Attachments come after the cancellation fields and before RegNumber; moving either
            // list breaks Read.
            this.SetCollectionToStream(Attachments, writer);//приложения
       
            writer.Write(RegNumber);//рег номер
            writer.Write(Version);//версия
            this.SetNullableToStream(PublishDate, writer);//дата размещения
            writer.Write(RequestObjectInfo);//наименование объекта закупки
        }

        public override void Read(BinaryReader reader)
        {
            Id = reader.ReadInt32();
            Status = reader.ReadString();//статус
            CustomerId = reader.ReadInt32();//учер
            CustomerName = reader.ReadString();
            ResponsiblePlace = reader.ReadString();//область
            ContactLastName = reader.ReadString();//фамилия
            ContactFirstName = reader.ReadString();//имя
            ContactMiddleName = reader.ReadString();//отчество
            ContactEmail = reader.ReadString();//почта
            ContactPhone = reader.ReadString();//телефон
            ContactFax = reader.ReadString();//факс
            ResponsibleAddInfo = reader.ReadString();//доп инф

            RequestStartDate = this.GetNullableFromStream<DateTime>(reader);//начало подачи заявок
            RequestEndDate = this.GetNullableFromStream<DateTime>(reader);//завершение подачи заявок
            PurchaseStartDate = this.GetNullableFromStream<DateTime>(reader);//дата начала исполнения контракта или договора
            PurchaseEndDate = this.GetNullableFromStream<DateTime>(reader);//дата окончания исполнения контракта или договора

            ProductObjectInfo = reader.ReadString();//наименование объекта закупки

            ProductIdentity = reader.ReadString();//номер лота

            // Replaces the list entirely rather than adding to the one set by the initializer.
            Products = this.GetCollectionFromStream<RequestQuotationProduct>(reader);

            MainCondition = reader.ReadString();//условия поставки
            Payment = reader.ReadString();//условия оплаты
            ContractGuarantee = reader.ReadString();//обеспечение исполнения орлвора
            Warranty = reader.ReadString();//гарантийные обязательства

            Delivery = reader.ReadString();//срок поставки
            ConditionAddInfo = reader.ReadString();
            ModificationReason = reader.ReadString();//причина изменения

            Canceled = reader.ReadBoolean();//отмена
            CancelPublishDate = this.GetNullableFromStream<DateTime>(reader);//дата отмены
            CancelReason = reader.ReadString();//причина отмены

            Attachments = this.GetCollectionFromStream<RequestQuotationAttachment>(reader);//приложения

            RegNumber = reader.ReadString();//рег номер
            Version = reader.ReadInt32();//версия
            PublishDate = this.GetNullableFromStream<DateTime>(reader);//дата размещения
            RequestObjectInfo = reader.ReadString();//наименование объекта закупки
        }
    }
}
