/*
 * Holds one document attached to a contract termination (ids, document type, code, name, date,
 * number and sum) and serializes it to and from a binary stream in a fixed field order.
 * ContractTerminationDataClass reads its list of these items, sets Parent on each one, and calls
 * SetRowStatus on every item when setting its own status. Edits follow the clone cycle.
 * CreateContractReperationItemDataClone snapshots the fields, and SetRowStatus compares the object
 * with that snapshot to choose Added, Modified or no change. CommitChanges then applies the
 * snapshot's values to this object, after the comparison.
 */
using System;
using System.Data;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;

namespace Velvotra.Messages.Entities.Contracts.WPF.ContractProcedure
{
    /// <summary>
    /// Данные об акте возврата / сметы затрат по требованию
    /// </summary>
    [DataContract]
    public class ContractReperationItemDataClass : BaseDataClass
    {
        /// <summary>
        /// Данные о расторжении контракта
        /// </summary>
        [DataMember(Name = "Parent")]
        public ContractTerminationDataClass Parent { get; set; }

        /// <summary>
        /// Клон данных
        /// </summary>
        [DataMember(Name = "_contractReperationItemDataClone")]
        private ContractReperationItemDataClass _contractReperationItemDataClone;

        /// <summary>
        /// Клон данных
        /// </summary>
        [DataMember(Name = "ContractReperationItemDataClone")]
        public ContractReperationItemDataClass ContractReperationItemDataClone
        {
            get { return _contractReperationItemDataClone; }
            set { _contractReperationItemDataClone = value; }
        }
        /// <summary>
        /// Идентификатор документа об упаковке результатов поставки товара
        /// </summary>
        [DataMember(Name = "CloseReparationId")]
        public int? CloseReparationId { get; set; }

        /// <summary>
        /// Тип документа
        /// </summary>
        [DataMember(Name = "CloseReparationDocumentTypeId")]
        public int? CloseReparationDocumentTypeId { get; set; }
        /// <summary>
        /// Код документа
        /// </summary>
        [DataMember(Name = "ReparationDocumentCode")]
        public string ReparationDocumentCode { get; set; }
        /// <summary>
        /// Наименование документа(поле фактически не используется)
        /// </summary>
        [DataMember(Name = "DocumentName")]
        public string DocumentName { get; set; }
        /// <summary>
        /// Дата документа
        /// </summary>
        [DataMember(Name = "DocumentDate")]
        public DateTime? DocumentDate { get; set; }
        /// <summary>
        /// Номер документа
        /// </summary>
        [DataMember(Name = "DocumentNumber")]
        public string DocumentNumber { get; set; }
        /// <summary>
        /// Сумма
        /// </summary>
        [DataMember(Name = "Summ")]
        public decimal Summ { get; set; }
        /// <summary>
        /// конструктор
        /// </summary>
        /// <param name="stream"></param>
        public ContractReperationItemDataClass(Stream stream) : base()
        {
            // The whole record is read during construction, so the stream must be positioned at
            // the start of a record written by Write.
            Read(stream);
        }
        /// <summary>
        /// Констуктор
        /// </summary>
        public ContractReperationItemDataClass()
        {
        }
        /// <summary>
        /// Чтение
        /// </summary>
        /// <param name="stream"></param>
        public override void Read(Stream stream)
        {
            base.Read(stream);
            // Two nullable ids follow in a row, each as a flag plus an optional Int32. For
            // example, ids 7 and null arrive as true, 7, false.
            CloseReparationId = (_reader.ReadBoolean()) ? (int?)_reader.ReadInt32() : null;
            CloseReparationDocumentTypeId = (_reader.ReadBoolean()) ? (int?)_reader.ReadInt32() : null;
            
            ReparationDocumentCode = _reader.ReadString();
            DocumentName = _reader.ReadString();
            // The date uses the same flag scheme. The DateTime itself is decoded by
            // IOUtils.ReadDateTime, which must match the IOUtils.Write call used in Write.
            DocumentDate = (_reader.ReadBoolean()) ? (DateTime?)IOUtils.ReadDateTime(_reader) : null;
            DocumentNumber = _reader.ReadString();
            // Summ is not nullable, so it is read as a BinaryReader decimal with no presence flag.
            Summ = _reader.ReadDecimal();

        }

        /// <summary>
        /// Запись
        /// </summary>
        /// <param name="stream"></param>
        public override void Write(Stream stream)
        {
            // Base data goes first, mirroring the order in Read.
            base.Write(stream);
            _writer.Write(CloseReparationId.HasValue);
            if (CloseReparationId.HasValue)
            {
                _writer.Write(CloseReparationId.Value);
            }
            _writer.Write(CloseReparationDocumentTypeId.HasValue);
            if (CloseReparationDocumentTypeId.HasValue)
            {
                _writer.Write(CloseReparationDocumentTypeId.Value);
            }

            // Null strings are written as empty, so they read back as empty strings. SetRowStatus
            // compares with !=, so it treats null and an empty string as different values.
            _writer.Write(ReparationDocumentCode ?? string.Empty);
            _writer.Write(DocumentName ?? string.Empty);
            _writer.Write(DocumentDate.HasValue);
            if(DocumentDate.HasValue)
            {
                IOUtils.Write(_writer, DocumentDate.Value);

            }
            _writer.Write(DocumentNumber ?? string.Empty);
            _writer.Write(Summ);
        }

        /// <summary>
        /// Создает клон
        /// </summary>
        public void CreateContractReperationItemDataClone()
        {
            // Snapshots every field that SetRowStatus compares, plus RowState. Parent is not
            // copied.
            _contractReperationItemDataClone = new ContractReperationItemDataClass
            {
                CloseReparationId = CloseReparationId,
                CloseReparationDocumentTypeId = CloseReparationDocumentTypeId,
                DocumentNumber = DocumentNumber,
                DocumentDate = DocumentDate,
                DocumentName = DocumentName,
                ReparationDocumentCode = ReparationDocumentCode,
                Summ = Summ,
                RowState = this.RowState
            };
        }
        /// <summary>
        /// Сохраняет состояние объекта
        /// </summary>
        public void CommitChanges()
        {
            // Status is computed against the clone before the clone's values overwrite these
            // fields; in the reverse order the values would always compare equal. The clone must
            // already exist, because its fields are read unconditionally below.
            SetRowStatus();

            CloseReparationId = _contractReperationItemDataClone.CloseReparationId;
            CloseReparationDocumentTypeId = _contractReperationItemDataClone.CloseReparationDocumentTypeId;
            DocumentNumber = _contractReperationItemDataClone.DocumentNumber;
            DocumentDate = _contractReperationItemDataClone.DocumentDate;
            DocumentName = _contractReperationItemDataClone.DocumentName;
            ReparationDocumentCode = _contractReperationItemDataClone.ReparationDocumentCode;
            Summ = _contractReperationItemDataClone.Summ;
        }


        /// <summary>
        /// Decides RowState. Deleted is kept, a null or non-positive CloseReparationId means Added,
        /// and any field that differs from the clone means Modified. Otherwise the state is left
        /// unchanged. ContractTerminationDataClass.SetRowStatus calls this for each item, even when
        /// the termination itself is Deleted.
        /// </summary>
        public void SetRowStatus()
        {
            if(RowState == DataRowState.Deleted)
            {
                return;
            }

            // This check runs before the clone is touched, so a new item needs no clone at this
            // point. For example, a null CloseReparationId gives Added.
            if (CloseReparationId == null || CloseReparationId <= 0)
            {
                RowState = DataRowState.Added;
                return;
            }

            // DocumentDate is compared as a nullable DateTime, so a date against null counts as a
            // difference. Summ 100.00 against 100.5 gives Modified, while decimal 100.0 and 100.00
            // compare equal.
            if (CloseReparationId != _contractReperationItemDataClone.CloseReparationId ||
                CloseReparationDocumentTypeId != _contractReperationItemDataClone.CloseReparationDocumentTypeId ||
                DocumentNumber != _contractReperationItemDataClone.DocumentNumber ||
                DocumentDate != _contractReperationItemDataClone.DocumentDate ||
                DocumentName != _contractReperationItemDataClone.DocumentName ||
                ReparationDocumentCode != _contractReperationItemDataClone.ReparationDocumentCode  ||
                Summ != _contractReperationItemDataClone.Summ)
            {
                RowState = DataRowState.Modified;
                return;
            }

            
        }

    }
}
