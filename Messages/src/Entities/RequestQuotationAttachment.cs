/*
 * Holds one attachment record of a quotation request and serializes it in a fixed binary order:
 * id, file name, description, optional document date, then the URI. The stream overloads wrap the
 * stream in a new writer or reader and defer to the BinaryWriter and BinaryReader overloads, which
 * must stay in matching order.
 */
using System;
using System.IO;

namespace Velvotra.Messages.Entities
{
    public class RequestQuotationAttachment : BaseDataClass
    {
        public int CustomerReportAttachmentsId { get; set; }
        public string FileName { get; set; } = string.Empty; //вложение
        public string DocDescription { get; set; } = string.Empty; //тип приложения
        public DateTime? DocDate { get; set; } //дата документа
        public string Uri { get; set; } = string.Empty;

        public RequestQuotationAttachment(Stream stream)
        {
            Read(stream);
        }

        public RequestQuotationAttachment()
        {
        }

        public override void Write(Stream stream)
        {
            _writer = new(stream);
            Write(_writer);
        }

        /// <summary>
        /// Sealed so the constructor's call cannot reach an override in a derived class.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0022:Use expression body for method", Justification = "<Ожидание>")]
        public sealed override void Read(Stream stream)
        {
            _reader = new(stream);
            Read(_reader);
        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write(CustomerReportAttachmentsId);//ид
            // Strings have no null fallback here and BinaryWriter rejects null, so these
            // properties must stay non-null; they start empty.
            writer.Write(FileName);
            writer.Write(DocDescription);
            this.SetNullableToStream(DocDate, writer);
            writer.Write(Uri);
        }

        public override void Read(BinaryReader reader)
        {
            CustomerReportAttachmentsId = reader.ReadInt32();//ид
            FileName = reader.ReadString();
            DocDescription = reader.ReadString();
            DocDate = this.GetNullableFromStream<DateTime>(reader);
            Uri = reader.ReadString();
        }
    }
}
