/*
 * Holds a payment document's name, optional date and number, and moves them through a binary
 * stream after the base class's part. Write stores the name, a flag saying whether a date follows,
 * the date through IOUtils only when present, then the number. Read takes them back in exactly
 * that order. A null name or number becomes an empty string after a round trip.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;

namespace Velvotra.Messages.Entities.Contracts.WPF.ContractProcedure
{
    /// <summary>
    /// Документ оплаты
    /// </summary>
    [DataContract]
    public class PayDocumentDataClass : BaseDataClass
    {
        /// <summary>
        /// Имя документа
        /// </summary>
        [DataMember(Name = "DocumentName")]
        public string  DocumentName { get; set; }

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
        /// конструктор
        /// </summary>
        /// <param name="stream"></param>
        public PayDocumentDataClass(Stream stream) : base()
        {
            // The whole record is read during construction, starting at the stream's current
            // position.
            Read(stream);
        }

        public PayDocumentDataClass()
        {
        }

        /// <summary>
        /// Чтение
        /// </summary>
        /// <param name="stream"></param>
        public override void Read(Stream stream)
        {

            base.Read(stream);
            DocumentName = _reader.ReadString();
            // For a null date only the false flag is in the stream, so the next string read is the
            // number.
            DocumentDate = (_reader.ReadBoolean()) ? (DateTime?)IOUtils.ReadDateTime(_reader) : null;
            DocumentNumber = _reader.ReadString();
        }

        /// <summary>
        /// Запись
        /// </summary>
        /// <param name="stream"></param>
        public override void Write(Stream stream)
        {
            base.Write(stream);

            
            
            _writer.Write(DocumentName ?? string.Empty);
            _writer.Write(DocumentDate.HasValue);
            if (DocumentDate.HasValue)
            {
                IOUtils.Write(_writer, DocumentDate.Value);
            }
            _writer.Write(DocumentNumber ?? string.Empty);

        }

    }
}
