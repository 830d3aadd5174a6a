/*
 * Holds one approval stamp and writes it in a fixed binary order: three ints, the document name,
 * an optional document date, three strings, and an optional approval date. The stream constructor
 * reads the fields back in that same order. Each optional date is led by a boolean flag and
 * written only when it is present. Null strings are written as empty strings, so they come back as
 * "" rather than null.
 */
using System;
using System.IO;
using Velvotra.Common;
using Velvotra.Serialization;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Штамп согласования
    /// </summary>
    [DataContract()]
    public class OrderClausesStamp:ISerializable
    {
        /// <summary>
        /// Leaves both dates null and all strings null until they are set.
        /// </summary>
        public OrderClausesStamp()
        { }

        /// <summary>
        /// Конструктор для работы со стримом.
        /// </summary>
        public OrderClausesStamp(Stream stream)
        {
            // The reader is not disposed, because doing so would close the caller's stream; the
            // field order below must mirror Write.
            BinaryReader breader = new BinaryReader(stream);
            OrderClausesStampId = breader.ReadInt32();
            OrderClausesSignId = breader.ReadInt32();
            OrderClausesStampType = breader.ReadInt32();
            DocumentName = breader.ReadString();
            // DocumentDate is read only when the flag is true; otherwise it stays null and the
            // next bytes are DocumentNumber.
            if (breader.ReadBoolean())
            {
                DocumentDate = IOUtils.ReadDateTime(breader);
            }

            DocumentNumber = breader.ReadString();
            BossPost = breader.ReadString();
            BossName = breader.ReadString();
            if (breader.ReadBoolean())
            {
                ApprovalDate = IOUtils.ReadDateTime(breader);
            }
        }
        /// <summary>
        /// Порядковый номер штампа
        /// </summary>
        [DataMember(Name = "OrderClausesStampId")]
        public int OrderClausesStampId { get; set; }

        /// <summary>
        /// Порядковый номер подписи
        /// </summary>
        [DataMember(Name = "OrderClausesSignId")]
        public int OrderClausesSignId { get; set; }

        /// <summary>
        /// Тип штампа согласования
        /// </summary>
        [DataMember(Name = "OrderClausesStampType")]
        public int OrderClausesStampType { get; set; }

        /// <summary>
        /// Наименование документа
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
        /// Должность руководителя
        /// </summary>
        [DataMember(Name = "BossPost")]
        public string BossPost { get; set; }

        /// <summary>
        /// Должность руководителя
        /// </summary>
        [DataMember(Name = "BossName")]
        public string BossName { get; set; }

        /// <summary>
        /// Дата согласования
        /// </summary>
        [DataMember(Name = "ApprovalDate")]
        public DateTime? ApprovalDate { get; set; }

        /// <summary>
        /// Writes in reader order with no field names, so adding or moving a field here needs the
        /// same change in the stream constructor.
        /// </summary>
        public void Write(Stream stream)
        {
            BinaryWriter bwriter = new BinaryWriter(stream);
            bwriter.Write(OrderClausesStampId);
            bwriter.Write(OrderClausesSignId);
            bwriter.Write(OrderClausesStampType);
            // Null becomes an empty string so the reader always finds a string here; both dates
            // use a flag and then the value.
            bwriter.Write(DocumentName ?? string.Empty);
            bwriter.Write(DocumentDate !=null);
            if (DocumentDate != null)
            {
                IOUtils.Write(bwriter, (DateTime)DocumentDate);
            }

            bwriter.Write(DocumentNumber ?? string.Empty);
            bwriter.Write(BossPost ?? string.Empty);
            bwriter.Write(BossName ?? string.Empty);
            bwriter.Write(ApprovalDate != null);
            if (ApprovalDate != null)
            {
                IOUtils.Write(bwriter, (DateTime)ApprovalDate);
            }
        }
    }
}
