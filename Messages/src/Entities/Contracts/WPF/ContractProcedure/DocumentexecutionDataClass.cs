/*
 * Holds general document details (code, name, an optional date and a number) and writes them to or
 * reads them from a binary stream after the base class's data. Read must take the fields in the
 * order Write emits them: code, name, a date-presence flag with the date only when the flag is
 * true, then number. Null strings are written as empty, so they come back as empty strings.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;

namespace Velvotra.Messages.Entities.Contracts.WPF.ContractProcedure
{
    /// <summary>
    /// Общая информация по документу
    /// </summary>
    [DataContract]
    public class DocumentexecutionDataClass : BaseDataClass
    {
        /// <summary>
        /// Код документа
        /// </summary>
        [DataMember(Name = "Code")]
        public string Code { get; set; }

        /// <summary>
        /// Имя документа
        /// </summary>
        [DataMember(Name = "Name")]
        public string Name { get; set; }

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

        public DocumentexecutionDataClass() { }

        public DocumentexecutionDataClass(Stream stream) : base()
        {
            // Reads the full record immediately, so the stream must be at the start of a record
            // written by Write.
            Read(stream);
        }

        /// <summary>
        /// чтение объекта
        /// </summary>
        public override void Read(Stream stream)
        {
            base.Read(stream);
            Code = _reader.ReadString();
            Name = _reader.ReadString();
            // A false flag means no date bytes follow, DocumentDate stays null, and the next read
            // is the number.
            DocumentDate = (_reader.ReadBoolean()) ? (DateTime?)IOUtils.ReadDateTime(_reader) : null;
            DocumentNumber = _reader.ReadString();
        }

        /// <summary>
        /// Запись объекта
        /// </summary>
        public override void Write(Stream stream)
        {
            base.Write(stream);

            _writer.Write(Code ?? string.Empty);
            _writer.Write(Name ?? string.Empty);
            _writer.Write(DocumentDate.HasValue);
            if(DocumentDate.HasValue)
            {
                IOUtils.Write(_writer, DocumentDate.Value);
            }
            _writer.Write(DocumentNumber ?? string.Empty);

        }
    }
}
