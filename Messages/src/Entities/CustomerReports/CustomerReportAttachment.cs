/*
 * Carries one customer report attachment and converts it to and from a binary stream. The Stream
 * overloads wrap the stream and delegate to the BinaryWriter and BinaryReader overloads, which
 * must keep the same field order.
 */
using System;
using System.IO;

namespace Velvotra.Messages.Entities.CustomerReports
{
    public class CustomerReportAttachment : BaseDataClass
    {
        public int CustomerReportAttachmentsId { get; set; } = new int();
        /// <summary>
        /// Strings start empty because BinaryWriter.Write throws on a null string; setting any of
        /// them to null would make Write fail.
        /// </summary>
        public string FileName { get; set; } = string.Empty;
        public string DocDescription { get; set; } = string.Empty;
        public DateTime? DocDate { get; set; }
        public string Uri { get; set; } = string.Empty;
        #region ctor

        public CustomerReportAttachment(Stream stream)
        {
            Read(stream);
        }

        public CustomerReportAttachment()
        {

        }
        #endregion
        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            Write(_writer);
        }

        public sealed override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            Read(_reader);
        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write(CustomerReportAttachmentsId);
            writer.Write(FileName);
            writer.Write(DocDescription);
            // DocDate goes through the base nullable helper, the counterpart of
            // GetNullableFromStream in Read.
            SetNullableToStream(DocDate, writer);
            writer.Write(Uri);
        }

        public override void Read(BinaryReader reader)
        {
            CustomerReportAttachmentsId = reader.ReadInt32();
            FileName = reader.ReadString();
            DocDescription = reader.ReadString();
            DocDate = GetNullableFromStream<DateTime>(reader);
            Uri = reader.ReadString();
        }
    }
}
