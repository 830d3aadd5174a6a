/*
 * Serializes a customer report to and from a binary stream, field by field in one fixed order.
 * Write(BinaryWriter) emits plain values and strings, sends nullable values through the base-class
 * helpers, and writes each of three nested sections as a presence flag followed by its own Write.
 * It ends with the two attachment collections, and Read(BinaryReader) consumes exactly the same
 * sequence. The Stream overloads wrap the stream in a new BinaryWriter or BinaryReader, keep it in
 * _writer or _reader, and delegate. A field added, removed or reordered on one side must change on
 * the other too, or every later value is read from the wrong bytes.
 */
using Velvotra.Messages.Entities.CustomerReports;
using System;
using System.Collections.Generic;
using System.IO;

namespace Velvotra.Messages.Entities
{
    public class CustomerReport : BaseDataClass
    {
        public int Id { get; set; }

        public string EisId { get; set; } = String.Empty;

        public string ReportType { get; set; } = String.Empty;

        public DateTime? DocDate { get; set; }

        public DateTime? DocPublishDate { get; set; }

        public int? Version { get; set; }

        public int? PublishCustomerId { get; set; }

        public string PublishCustomerName { get; set; } = String.Empty;

        public string Href { get; set; } = String.Empty;

        public string ModificationReason { get; set; } = String.Empty;

        public string SignerFirstName { get; set; } = String.Empty;

        public string SignerMiddleName { get; set; } = String.Empty;

        public string SignerLastName { get; set; } = String.Empty;

        /// <summary>
        /// Derived and never serialized: last, first and middle name are joined by single spaces.
        /// With LastName "A", FirstName "B" and an empty SignerMiddleName, the result is "A B "
        /// with a trailing space.
        /// </summary>
        public string Fio { get => this.SignerLastName + " " + SignerFirstName + " " + SignerMiddleName; }

        public string SignerPosition { get; set; } = String.Empty;

        public int? BigProjectMonitoringId { get; set; }

        public int? ContractExecutionId { get; set; }

        public int? SingleContractorId { get; set; }

        public int? SmallScaleBusinessId { get; set; }

        /// <summary>
        /// Starts as an empty list so Write can serialize a report that never had attachments; Read
        /// replaces the instance rather than filling it.
        /// </summary>
        public List<CustomerReportAttachment> Attachments { get; set; } = new List<CustomerReportAttachment>();

        public bool IsInvalid { get; set; } = false;

        public DateTime? InvalidPublishDate { get; set; }

        public string InvalidReason { get; set; } = String.Empty;

        public List<CustomerReportAttachment> InvalidAttachments { get; set; } = new List<CustomerReportAttachment>();

        public CustomerReportSmallScaleBusiness SmallScaleBusiness { get; set; }

        public CustomerReportSingleContractor SingleContractors { get; set; }

        public CustomerReportContractExecution ContractExecution { get; set; }

        /// <summary>
        /// Builds the object by reading from the stream's current position, so the stream must hold
        /// data laid out as Write produces it.
        /// </summary>
        public CustomerReport(Stream stream)
        {
            this.Read(stream);
        }

        public CustomerReport()
        {
        }

        public override void Write(Stream stream)
        {
            this._writer = new BinaryWriter(stream);
            this.Write(this._writer);
        }

        /// <summary>
        /// String properties must not be null here, because BinaryWriter.Write(string) throws on
        /// null; the String.Empty defaults cover fresh objects.
        /// </summary>
        public override void Write(BinaryWriter writer)
        {
            writer.Write(Id);
            writer.Write(EisId);
            writer.Write(ReportType);
            this.SetNullableToStream(DocDate, writer);
            this.SetNullableToStream(DocPublishDate, writer);
            this.SetNullableToStream(Version, writer);
            this.SetNullableToStream(PublishCustomerId, writer);
            writer.Write(PublishCustomerName);
            writer.Write(Href);
            writer.Write(ModificationReason);
            writer.Write(SignerFirstName);
            writer.Write(SignerMiddleName);
            writer.Write(SignerLastName);
            writer.Write(SignerPosition);
            this.SetNullableToStream(BigProjectMonitoringId, writer);
            this.SetNullableToStream(ContractExecutionId, writer);
            this.SetNullableToStream(SingleContractorId, writer);
            this.SetNullableToStream(SmallScaleBusinessId, writer);
            writer.Write(IsInvalid);
            this.SetNullableToStream(InvalidPublishDate, writer);
            writer.Write(InvalidReason);
            // Each optional section is a boolean marker followed, only when true, by the section's
            // body. The null-conditional call writes nothing when the section is absent, so the
            // marker alone tells Read whether to expect a body.
            writer.Write(SmallScaleBusiness != null);
            SmallScaleBusiness?.Write(writer);
            writer.Write(SingleContractors != null);
            SingleContractors?.Write(writer);
            writer.Write(ContractExecution != null);
            ContractExecution?.Write(writer);
            this.SetCollectionToStream(Attachments, writer);
            this.SetCollectionToStream(InvalidAttachments, writer);
        }

        public sealed override void Read(Stream stream)
        {
            this._reader = new BinaryReader(stream);
            this.Read(this._reader);
        }

        public override void Read(BinaryReader reader)
        {
            Id = reader.ReadInt32();
            EisId = reader.ReadString();
            ReportType = reader.ReadString();
            DocDate = this.GetNullableFromStream<DateTime>(reader);
            DocPublishDate = this.GetNullableFromStream<DateTime>(reader);
            Version = this.GetNullableFromStream<int>(reader);
            PublishCustomerId = this.GetNullableFromStream<int>(reader);
            PublishCustomerName = reader.ReadString();
            Href = reader.ReadString();
            ModificationReason = reader.ReadString();
            SignerFirstName = reader.ReadString();
            SignerMiddleName = reader.ReadString();
            SignerLastName = reader.ReadString();
            SignerPosition = reader.ReadString();
            BigProjectMonitoringId = this.GetNullableFromStream<int>(reader);
            ContractExecutionId = this.GetNullableFromStream<int>(reader);
            SingleContractorId = this.GetNullableFromStream<int>(reader);
            SmallScaleBusinessId = this.GetNullableFromStream<int>(reader);
            IsInvalid = reader.ReadBoolean();
            InvalidPublishDate = this.GetNullableFromStream<DateTime>(reader);
            InvalidReason = reader.ReadString();

            // The markers are read in the order they were written: small-scale business, single
            // contractor, contract execution. When a marker is false the property is not assigned,
            // so on a new instance it stays null.
            if (reader.ReadBoolean())
            {
                // The BinaryReader constructors keep reading from this same reader at its current
                // position instead of opening a new one.
                this.SmallScaleBusiness = new CustomerReportSmallScaleBusiness(reader);
            }

            if (reader.ReadBoolean())
            {
                this.SingleContractors = new CustomerReportSingleContractor(reader);
            }

            if (reader.ReadBoolean())
            {
                this.ContractExecution = new CustomerReportContractExecution(reader);
            }

            this.Attachments = this.GetCollectionFromStream<CustomerReportAttachment>(reader);
            this.InvalidAttachments = this.GetCollectionFromStream<CustomerReportAttachment>(reader);
        }
    }
}
