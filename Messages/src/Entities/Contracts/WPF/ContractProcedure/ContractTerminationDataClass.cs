/*
 * Holds the termination data of a contract procedure (close id, sums, dates, reason and document
 * fields) together with its list of ContractReperationItemDataClass entries, and carries both
 * through a binary stream. Write emits the scalar fields after the base part, then the item list
 * through SetCollectionToStream. Read consumes them in the same order and then sets each item's
 * Parent back to this object, because Parent is not part of the stream. Status handling mirrors
 * the items: a clone of the scalar fields is taken, SetRowStatus updates every item first and then
 * this object, and CommitChanges copies the clone's scalar values onto this object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;

namespace Velvotra.Messages.Entities.Contracts.WPF.ContractProcedure
{
    /// <summary>
    /// Данные по расторжению контракта
    /// </summary>
    [DataContract]
    public class ContractTerminationDataClass : BaseDataClass
    {
        /// <summary>
        /// Исполнение
        /// </summary>
        [DataMember(Name = "Parent")]
        public ContractProcedureDataClass Parent { get; set; }

        /// <summary>
        /// Клон данных
        /// </summary>
        [DataMember(Name = "_contractTerminationDataClone")]
        private ContractTerminationDataClass _contractTerminationDataClone;

        /// <summary>
        /// Клон данных
        /// </summary>
        [DataMember(Name = "ContractTerminationDataClone")]
        public ContractTerminationDataClass ContractTerminationDataClone
        {
            get { return _contractTerminationDataClone; }
            set { _contractTerminationDataClone = value; }
        }
        /// <summary>
        /// Идентификатор данных о расторжении(ContractsClose.ID)
        /// </summary>
        [DataMember(Name = "ContractsCloseId")]
        public int? ContractsCloseId { get; set; }

        /// <summary>
        /// Сумма расторжения
        /// </summary>
        [DataMember(Name = "Summ")]
        public decimal Summ { get; set; }
        /// <summary>
        /// Дата расторжения
        /// </summary>
        [DataMember(Name = "TerminationDate")]
        public DateTime? TerminationDate { get; set; }
        /// <summary>
        /// Информация об основания
        /// </summary>
        [DataMember(Name = "ReasonInfo")]
        public string ReasonInfo { get; set; }
        /// <summary>
        /// Код основания
        /// </summary>
        [DataMember(Name = "ReasonCode")]
        public string ReasonCode { get; set; }
        /// <summary>
        /// Код документа
        /// </summary>
        [DataMember(Name = "CloseDocumentCode")]
        public string CloseDocumentCode { get; set; }
        /// <summary>
        /// Код основания расторжения
        /// </summary>
        [DataMember(Name = "CloseReasonCode")]
        public string CloseReasonCode { get; set; }
        /// <summary>
        /// Дата документа
        /// </summary>
        [DataMember(Name = "CloseDocumentDate")]
        public DateTime? CloseDocumentDate { get; set; }
        /// <summary>
        /// номер документа
        /// </summary>
        [DataMember(Name = "CloseDocumentNumber")]
        public string CloseDocumentNumber { get; set; }
        /// <summary>
        /// Дата решения
        /// </summary>
        [DataMember(Name = "DecisionDate")]
        public DateTime? DecisionDate { get; set; }
        /// <summary>
        /// Данные о результатах поставки товара
        /// </summary>
        [DataMember(Name = "ContractReperationsData")]
        public IList<ContractReperationItemDataClass> ContractReperationsData { get; set; }

        /// <summary>
        /// Сумма по расторжению в валюте контракта
        /// </summary>
        public decimal LocalTerminationSumm { get; set; }
        /// <summary>
        /// конструктор
        /// </summary>
        public ContractTerminationDataClass()
        {
            // The default constructor starts with an empty list so that SetRowStatus can iterate
            // it. The stream constructor relies on Read to assign the list instead.
            ContractReperationsData = new List<ContractReperationItemDataClass>();
        }
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="stream"></param>
        public ContractTerminationDataClass(Stream stream) : base()
        {
            // Read replaces all fields from the stream, including the item list.
            Read(stream);
        }

        /// <summary>
        /// Чтение
        /// </summary>
        /// <param name="stream"></param>
        public override void Read(Stream stream)
        {
            base.Read(stream);
            // The nullable id uses the same flag-then-value layout as in the item class.
            ContractsCloseId = (_reader.ReadBoolean()) ? (int?)_reader.ReadInt32() : null;
            // Summ has no flag; it is always written as a 16-byte BinaryWriter decimal.
            Summ = _reader.ReadDecimal();
            // Each of the three dates is preceded by a presence flag, so a missing date costs only
            // that flag.
            TerminationDate = (_reader.ReadBoolean()) ? (DateTime?)IOUtils.ReadDateTime(_reader) : null;
            ReasonInfo = _reader.ReadString();
            ReasonCode = _reader.ReadString();
            CloseDocumentCode = _reader.ReadString();
            CloseReasonCode = _reader.ReadString();
            CloseDocumentDate = (_reader.ReadBoolean()) ? (DateTime?)IOUtils.ReadDateTime(_reader) : null;
            CloseDocumentNumber = _reader.ReadString();

            DecisionDate = (_reader.ReadBoolean()) ? (DateTime?)IOUtils.ReadDateTime(_reader) : null;
            // LocalTerminationSumm travels in the binary stream even though it has no DataMember
            // attribute. DataContract serialization therefore leaves it out, while this format
            // keeps it.
            LocalTerminationSumm = _reader.ReadDecimal();
            // The item list is read last, after all scalar fields, matching SetCollectionToStream
            // at the end of Write. GetCollectionFromStream reads from the same stream, so the
            // stream position after LocalTerminationSumm must be exact.
            ContractReperationsData = GetCollectionFromStream<ContractReperationItemDataClass>(stream);
            // Parent is not written to the stream, so the back-reference is restored here for
            // every item read.
            foreach (ContractReperationItemDataClass data in ContractReperationsData)
            {
                data.Parent = this;
            }
        }
        /// <summary>
        /// Запись
        /// </summary>
        /// <param name="stream"></param>
        public override void Write(Stream stream)
        {
            base.Write(stream);
            _writer.Write(ContractsCloseId.HasValue);
            if (ContractsCloseId.HasValue)
            {
                _writer.Write(ContractsCloseId.Value);
            }
            _writer.Write(Summ);
            _writer.Write(TerminationDate.HasValue);

            if (TerminationDate.HasValue)
            {
                IOUtils.Write(_writer, TerminationDate.Value);
            }
            // Null strings become empty, so a null ReasonInfo comes back as an empty string after
            // a round trip.
            _writer.Write(ReasonInfo ?? string.Empty);
            _writer.Write(ReasonCode ?? string.Empty);
            _writer.Write(CloseDocumentCode ?? string.Empty);
            _writer.Write(CloseReasonCode ?? string.Empty);
            _writer.Write(CloseDocumentDate.HasValue);
            if(CloseDocumentDate.HasValue)
            {
                IOUtils.Write(_writer, CloseDocumentDate.Value);
            }
            _writer.Write(CloseDocumentNumber ?? string.Empty);
            _writer.Write(DecisionDate.HasValue);
            if (DecisionDate.HasValue)
            {
                IOUtils.Write(_writer, DecisionDate.Value);
            }
            // This value occupies the slot Read expects: after DecisionDate and before the item
            // list.
            _writer.Write(LocalTerminationSumm);

            // The items are written after every scalar field, and each item's Write handles its
            // own fields.
            SetCollectionToStream(this.ContractReperationsData, stream);

        }

        /// <summary>
        /// Создает клон
        /// </summary>
        public void CreateContractTerminationDataClone()
        {
            // Only scalar fields and RowState are copied. The new instance keeps the empty list
            // from its constructor, and each item keeps its own clone.
            _contractTerminationDataClone = new ContractTerminationDataClass
            {
                ContractsCloseId = ContractsCloseId,
                CloseDocumentCode = CloseDocumentCode,
                CloseDocumentDate = CloseDocumentDate,
                CloseDocumentNumber = CloseDocumentNumber,
                CloseReasonCode = CloseReasonCode,
                DecisionDate = DecisionDate,
                ReasonCode = ReasonCode,
                ReasonInfo = ReasonInfo,
                Summ = Summ,
                LocalTerminationSumm = LocalTerminationSumm,
                TerminationDate = TerminationDate,
                RowState = this.RowState
            };
        }

        /// <summary>
        /// Сохраняет состояние объекта
        /// </summary>
        public void CommitChanges()
        {
            // Sets the status of the items and of this object against their clones before the
            // clone values are copied in. The items' own values are not committed here.
            SetRowStatus();

            ContractsCloseId = _contractTerminationDataClone.ContractsCloseId;
            CloseDocumentCode = _contractTerminationDataClone.CloseDocumentCode;
            CloseDocumentDate = _contractTerminationDataClone.CloseDocumentDate;
            CloseDocumentNumber = _contractTerminationDataClone.CloseDocumentNumber;
            CloseReasonCode = _contractTerminationDataClone.CloseReasonCode;
            DecisionDate = _contractTerminationDataClone.DecisionDate;
            ReasonCode = _contractTerminationDataClone.ReasonCode;
            ReasonInfo = _contractTerminationDataClone.ReasonInfo;
            Summ = _contractTerminationDataClone.Summ;
            LocalTerminationSumm = _contractTerminationDataClone.LocalTerminationSumm;
            TerminationDate = _contractTerminationDataClone.TerminationDate;
        }

        /// <summary>
        /// Updates the items first, even when this object is Deleted, because the Deleted check
        /// comes after the loop. It then applies the same rules as the items: Deleted is kept, a
        /// null or non-positive ContractsCloseId gives Added, and any listed field unlike the clone
        /// gives Modified.
        /// </summary>
        public void SetRowStatus()
        {
            foreach (ContractReperationItemDataClass data in
                ContractReperationsData)
            {
                data.SetRowStatus();
            }
            if (RowState == DataRowState.Deleted)
            {
                return;
            }
            // For example, ContractsCloseId -1 gives Added without the clone being read.
            if (ContractsCloseId == null || ContractsCloseId <= 0)
            {
                RowState = DataRowState.Added;
                return;
            }

            // Compares the listed scalar fields with the clone. A change confined to the item list
            // only changes the items' states, not this object's RowState. For example, Summ 500
            // against the clone's 450 gives Modified; when everything matches, RowState stays as
            // it was.
            if (CloseDocumentCode != _contractTerminationDataClone.CloseDocumentCode ||
                CloseDocumentDate != _contractTerminationDataClone.CloseDocumentDate ||
                CloseDocumentNumber != _contractTerminationDataClone.CloseDocumentNumber ||
                CloseReasonCode != _contractTerminationDataClone.CloseReasonCode ||
                DecisionDate != _contractTerminationDataClone.DecisionDate ||
                ReasonCode != _contractTerminationDataClone.ReasonCode ||
                ReasonInfo != _contractTerminationDataClone.ReasonInfo ||
                Summ != _contractTerminationDataClone.Summ ||
                LocalTerminationSumm != _contractTerminationDataClone.LocalTerminationSumm ||
                TerminationDate != _contractTerminationDataClone.TerminationDate)
            {
                RowState = DataRowState.Modified;
                return;
            }
           
        }
    }
}
