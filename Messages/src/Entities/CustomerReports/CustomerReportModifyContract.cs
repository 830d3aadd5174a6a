/*
 * Records one contract modification event, made of a nullable date and three strings. It moves
 * through a binary stream by Stream overloads that wrap the stream and delegate to the writer and
 * reader overloads.
 */
using System;
using System.IO;

namespace Velvotra.Messages.Entities.CustomerReports
{
    public class CustomerReportModifyContract : BaseDataClass
    {
        public DateTime? EventDate { get; set; }
        public string DocInfo { get; set; } = string.Empty;
        public string ReasonCode { get; set; } = string.Empty;
        public string ReasonName { get; set; } = string.Empty;
        #region ctor

        public CustomerReportModifyContract(Stream stream)
        {
            Read(stream);
        }

        public CustomerReportModifyContract()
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

        /// <summary>
        /// EventDate is written by the base nullable helper and read back by GetNullableFromStream.
        /// The strings follow in the same order in Read and must not be null, since
        /// BinaryWriter.Write rejects null strings.
        /// </summary>
        public override void Write(BinaryWriter writer)
        {
            SetNullableToStream(EventDate, writer);
            writer.Write(DocInfo);
            writer.Write(ReasonCode);
            writer.Write(ReasonName);
        }

        public override void Read(BinaryReader reader)
        {
            EventDate = GetNullableFromStream<DateTime>(reader);
            DocInfo = reader.ReadString();
            ReasonCode = reader.ReadString();
            ReasonName = reader.ReadString();
        }
    }
}
