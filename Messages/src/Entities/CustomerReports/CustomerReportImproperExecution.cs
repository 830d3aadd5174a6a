/*
 * Describes one case of improper contract execution as seven text fields. They are written to and
 * read from a binary stream in one fixed order, through Stream overloads that wrap the stream and
 * delegate to the writer and reader overloads.
 */
using System.IO;

namespace Velvotra.Messages.Entities.CustomerReports
{
    public class CustomerReportImproperExecution : BaseDataClass
    {
        /// <summary>
        /// All fields default to empty strings because BinaryWriter.Write throws on null; a field
        /// set to null makes Write fail.
        /// </summary>
        public string Indicator { get; set; } = string.Empty;
        public string IndicatorName { get; set; } = string.Empty;
        public string NameObligations { get; set; } = string.Empty;
        public string EssanceViolation { get; set; } = string.Empty;
        public string PenaltyInfo { get; set; } = string.Empty;
        public string PenaltyDoc { get; set; } = string.Empty;
        public string Note { get; set; } = string.Empty;
        #region ctor

        /// <summary>
        /// Uses the parameterless base constructor, then fills every field through Read.
        /// </summary>
        public CustomerReportImproperExecution(Stream stream)
        {
            Read(stream);
        }

        public CustomerReportImproperExecution()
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
        /// Field order here must match Read exactly, because this class's part of the stream has no
        /// field markers.
        /// </summary>
        public override void Write(BinaryWriter writer)
        {
            writer.Write(Indicator);
            writer.Write(IndicatorName);
            writer.Write(NameObligations);
            writer.Write(EssanceViolation);
            writer.Write(PenaltyInfo);
            writer.Write(PenaltyDoc);
            writer.Write(Note);
        }

        public override void Read(BinaryReader reader)
        {
            Indicator = reader.ReadString();
            IndicatorName = reader.ReadString();
            NameObligations = reader.ReadString();
            EssanceViolation = reader.ReadString();
            PenaltyInfo = reader.ReadString();
            PenaltyDoc = reader.ReadString();
            Note = reader.ReadString();
        }
    }
}
