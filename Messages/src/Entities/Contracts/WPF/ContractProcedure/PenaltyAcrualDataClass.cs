using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;

namespace Velvotra.Messages.Entities.Contracts.WPF.ContractProcedure
{
    /// <summary>
    /// Accrual of a penalty or fine with its payments; serialized as scalar fields followed by the
    /// payment collection.
    /// </summary>
    [DataContract]
    public class PenaltyAcrualDataClass : BaseDataClass
    {
        /// <summary>
        /// Данные по начислению пени, штрафов(сумма пени/штрафов по контракту)
        /// (идентификатор записи ContractPenaltyAccrual.ID)
        /// </summary>
        [DataMember(Name = "PenaltyAccrualId")]
        public int? PenaltyAccrualId { get; set; }

        /// <summary>
        /// Данные о возврате пени(штрафа) по контракту
        /// </summary>
        [DataMember(Name = "PenaltyAccrualReturnId")]
        public int? PenaltyAccrualReturnId { get; set; }

        /// <summary>
        /// Тип начисления(идентификатор типа ContractSides)
        /// </summary>
        [DataMember(Name = "ContractSideId")]
        public int ContractSideId { get; set; }
        /// <summary>
        /// Вид штрафной санкции(идентификатор типа ContractPenaltyTypes)
        /// </summary>
        [DataMember(Name = "PenaltyTypeId")]
        public int PenaltyTypeId { get; set; }

        /// <summary>
        /// Код основания
        /// </summary>
        [DataMember(Name = "PenaltyReasonCode")]
        public string PenaltyReasonCode { get; set; }

        /// <summary>
        /// Наименование документа, на основании которого начислен штраф (пени)
        /// </summary>
        [DataMember(Name = "PenaltyDocumentName")]
        public string PenaltyDocumentName { get; set; }
        /// <summary>
        /// Номер документа, на основании которого начислен штраф (пени)
        /// </summary>
        [DataMember(Name = "PenaltyDocumentNumber")]
        public string PenaltyDocumentNumber { get; set; }

        /// <summary>
        /// Дата документа, на основании которого начислен штраф (пени)
        /// </summary>
        [DataMember(Name = "PenaltyDocumentDate")]
        public DateTime? PenaltyDocumentDate { get; set; }

        /// <summary>
        /// Сумма начислена штрафа в валюте контракта
        /// </summary>
        [DataMember( Name = "Amount")]
        public decimal Amount { get; set; }


        /// <summary>
        /// Оплата пени
        /// </summary>
        [DataMember( Name = "PenaltyPayments")]
        public IList<PenaltyPaymentItemDataClass> PenaltyPayments { get; set; }

        /// <summary>
        /// общая сумма к оплате
        /// </summary>
        [DataMember( Name = "TotalPaymentAmount")]
        public decimal TotalPaymentAmount { get; set; }

        public PenaltyAcrualDataClass(Stream stream) : base()
        {
            // Fields, including the payment collection, are filled from the stream.
            Read(stream);
        }

        public PenaltyAcrualDataClass()
        {
        }
        /// <summary>
        /// Чтение
        /// </summary>
        /// <param name="stream"></param>
        public override void Read(Stream stream)
        {

            base.Read(stream);
            // Both optional ids use a flag boolean, then an Int32 only when the flag is true.
            PenaltyAccrualId = (_reader.ReadBoolean()) ? (int?)_reader.ReadInt32() : null;
            PenaltyAccrualReturnId = (_reader.ReadBoolean()) ? (int?)_reader.ReadInt32() : null;
            // ContractSideId and PenaltyTypeId are plain Int32 values without flags, so they are
            // always present on the wire.
            ContractSideId = _reader.ReadInt32();
            PenaltyTypeId = _reader.ReadInt32();
            PenaltyReasonCode = _reader.ReadString();
            PenaltyDocumentName = _reader.ReadString();
            PenaltyDocumentNumber = _reader.ReadString();
            PenaltyDocumentDate = (_reader.ReadBoolean()) ? (DateTime?)IOUtils.ReadDateTime(_reader) : null;
            Amount = _reader.ReadDecimal();
            TotalPaymentAmount = _reader.ReadDecimal();
            // Payments come last on the wire, after both decimal amounts, matching
            // SetCollectionToStream at the end of Write.
            PenaltyPayments = GetCollectionFromStream<PenaltyPaymentItemDataClass>(stream);
        }

        /// <summary>
        /// Запись
        /// </summary>
        /// <param name="stream"></param>
        public override void Write(Stream stream)
        {
            // The write order defines the layout and must stay identical to Read.
            base.Write(stream);
            _writer.Write(PenaltyAccrualId.HasValue);
            if (PenaltyAccrualId.HasValue)
            {
                _writer.Write(PenaltyAccrualId.Value);
            }
            _writer.Write(PenaltyAccrualReturnId.HasValue);
            if (PenaltyAccrualReturnId.HasValue)
            {
                _writer.Write(PenaltyAccrualReturnId.Value);
            }
            _writer.Write(ContractSideId);
            _writer.Write(PenaltyTypeId);
            _writer.Write(PenaltyReasonCode ?? string.Empty);
            _writer.Write(PenaltyDocumentName ?? string.Empty);
            _writer.Write(PenaltyDocumentNumber ?? string.Empty);
            _writer.Write(PenaltyDocumentDate.HasValue);
            if (PenaltyDocumentDate.HasValue)
            {
                IOUtils.Write(_writer, PenaltyDocumentDate.Value);
            }
            _writer.Write(Amount);
            _writer.Write(TotalPaymentAmount);
            // The payment collection is written after all scalar fields; Read expects it there.
            SetCollectionToStream(this.PenaltyPayments, stream);

        }
    }
}
