using System.Data;
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Сумма этапа оплаты по строке КБК (см. DeliveryStagePosition у этапа поставки).
    /// CreatedFrom — Id строки КБК (QualifierYear), из которой создана запись.
    /// В потоке: состояние, Id, Id этапа, CreatedFrom, код с флагом наличия, сумма, Id КОКС с флагом наличия.
    /// </summary>
    public class PaymentStageQualifier : BaseDataClass
    {
        public bool IsDeleted => RowState == DataRowState.Deleted;
        public bool IsNew => RowState == DataRowState.Added || Id < 0;

        public int Id { get; set; }

        public int PaymentStageId { get; set; }

        public int CreatedFrom { get; set; }

        public string QualifierCode { get; set; }

        public decimal Summ { get; set; }

        /// <summary>Id строки КОКС сущности (UniformEntity_CatalogKOKS)</summary>
        public int? CatalogKOKS_Id { get; set; }

        public PaymentStageQualifier() { RowState = DataRowState.Added; }

        public PaymentStageQualifier(Stream stream) { Read(stream); }

        public void FillFromQualifier(QualifierYear qualifier)
        {
            CreatedFrom = qualifier.Id;
            QualifierCode = qualifier.Code;
        }

        public override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            _rowState = (DataRowState)_reader.ReadInt32();
            Id = _reader.ReadInt32();
            PaymentStageId = _reader.ReadInt32();
            CreatedFrom = _reader.ReadInt32();
            QualifierCode = _reader.ReadNullableString();
            Summ = _reader.ReadDecimal();
            CatalogKOKS_Id = _reader.ReadNullableInt32();
        }

        public override void Write(Stream stream)
        {
            base.Write(stream);
            _writer.Write(Id);
            _writer.Write(PaymentStageId);
            _writer.Write(CreatedFrom);
            _writer.WriteNullable(QualifierCode);
            _writer.Write(Summ);
            _writer.WriteNullable(CatalogKOKS_Id);
        }

        public PaymentStageQualifier GetCopy()
        {
            return (PaymentStageQualifier)MemberwiseClone();
        }
    }
}
