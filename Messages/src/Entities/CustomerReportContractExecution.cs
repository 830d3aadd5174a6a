/*
 * Carries the contract-execution section of a customer report and serializes it in one fixed
 * order. The order is id and customer, products and suppliers, the provide, executed, price,
 * quantity and advance groups, the improper-execution and modify-contract lists, the termination
 * details, and finally the contract-info list. Write(BinaryWriter) and Read(BinaryReader) mirror
 * each other: plain values go straight through the BinaryWriter and BinaryReader, while nullable
 * values and lists go through the base-class helpers. The BinaryReader constructor lets a parent
 * continue in its own reader. The file also declares SerializeExAttribute, a marker carrying one
 * boolean flag.
 */
using Velvotra.Messages.Entities.CustomerReports;
using System;
using System.Collections.Generic;
using System.IO;

namespace Velvotra.Messages.Entities
{
	/// <summary>
	/// Attribute with one settable flag, IsNotForSerialize, that defaults to false; CustomerId
	/// below is the only member in these files that sets it.
	/// </summary>
	public class SerializeExAttribute : Attribute
	{
		public bool IsNotForSerialize { get; set; } = false;
	}

	public class CustomerReportContractExecution : BaseDataClass
	{
		public int Id { get; set; }

		[SerializeEx(IsNotForSerialize = true)]
		public int? CustomerId { get; set; }

		public string CustomerName { get; set; } = String.Empty;

		public string ContractRegNumber { get; set; } = String.Empty;

		/// <summary>
		/// Each list starts empty, so a section built by hand can be written with no items.
		/// </summary>
		public List<CustomerReportContractProduct> Products { get; set; } = new List<CustomerReportContractProduct>();

		public string PurchaseCode { get; set; } = String.Empty;

		public List<CustomerReportContractExecutionSupplier> Suppliers { get; set; } = new List<CustomerReportContractExecutionSupplier>();

		public DateTime? ProvideContractDate { get; set; }

		public DateTime? ProvideExecutionDate { get; set; }

		public string ProvideRejectionReason { get; set; } = String.Empty;

		public string ProvideNote { get; set; } = String.Empty;

		public DateTime? ExecutedContractDate { get; set; }

		public DateTime? ExecutedExecutionDate { get; set; }

		public string ExecutedRejectionReason { get; set; } = String.Empty;

		public string ExecutedNote { get; set; } = String.Empty;

		public decimal? PriceByContract { get; set; }

		public decimal? PriceExecution { get; set; }

		public string PriceDocument { get; set; } = String.Empty;

		public string PriceRejectionReason { get; set; } = String.Empty;

		public string PriceNote { get; set; } = String.Empty;

		public List<CustomerReportQuantityItem> QuntitiesItems { get; set; } = new List<CustomerReportQuantityItem>();

		public string QuantityDocument { get; set; } = String.Empty;

		public string QuantityRejectionReason { get; set; } = String.Empty;

		public string QuantityNote { get; set; } = String.Empty;

		public bool AdvanceMarker { get; set; }

		public List<CustomerReportAdvancedItem> AdvancedItems { get; set; } = new List<CustomerReportAdvancedItem>();

		public string AdvanceDocument { get; set; } = String.Empty;

		public string AdvanceRejectionReason { get; set; } = String.Empty;

		public string AdvanceNote { get; set; } = String.Empty;

		public bool ConfirmContractMaker { get; set; }

		public List<CustomerReportImproperExecution> ImproperExecutions { get; set; } = new List<CustomerReportImproperExecution>();

		public List<CustomerReportModifyContract> ModifyContracts { get; set; } = new List<CustomerReportModifyContract>();

		public DateTime? TerminateEventDate { get; set; }

		public string TerminateDocInfo { get; set; } = String.Empty;

		public string TerminateReasonCode { get; set; } = String.Empty;

		public string TerminateReasonName { get; set; } = String.Empty;

        public List<CustomerReportContractInfo> ContractInfo { get; set; } = new List<CustomerReportContractInfo>();

		public CustomerReportContractExecution(Stream stream)
		{
			this.Read(stream);
		}

		/// <summary>
		/// Used by CustomerReport.Read when its contract-execution marker is true, so this section
		/// is read from the parent's reader at its current position.
		/// </summary>
		public CustomerReportContractExecution(BinaryReader reader)
		{
			this.Read(reader);
		}

		public CustomerReportContractExecution()
		{
		}

		public override void Write(Stream stream)
		{
			this._writer = new BinaryWriter(stream);
			this.Write(this._writer);
		}

		/// <summary>
		/// Fields are written in declaration order, with CustomerId going out as a nullable int
		/// right after Id; string properties must be non-null because BinaryWriter.Write(string)
		/// throws on null.
		/// </summary>
		public override void Write(BinaryWriter writer)
		{
			writer.Write(this.Id);
			this.SetNullableToStream(this.CustomerId, writer);
			// Strings go out length-prefixed and UTF-8 encoded by the default BinaryWriter, which
			// ReadString in Read decodes the same way.
			writer.Write(this.CustomerName);
			writer.Write(this.ContractRegNumber);
			this.SetCollectionToStream(this.Products, writer);
			writer.Write(this.PurchaseCode);
			this.SetCollectionToStream(this.Suppliers, writer);
			this.SetNullableToStream(this.ProvideContractDate, writer);
			this.SetNullableToStream(this.ProvideExecutionDate, writer);
			writer.Write(this.ProvideRejectionReason);
			writer.Write(this.ProvideNote);
			this.SetNullableToStream(this.ExecutedContractDate, writer);
			this.SetNullableToStream(this.ExecutedExecutionDate, writer);
			writer.Write(this.ExecutedRejectionReason);
			writer.Write(this.ExecutedNote);
			this.SetNullableToStream(this.PriceByContract, writer);
			this.SetNullableToStream(this.PriceExecution, writer);
			writer.Write(this.PriceDocument);
			writer.Write(this.PriceRejectionReason);
			writer.Write(this.PriceNote);
			this.SetCollectionToStream(this.QuntitiesItems, writer);
			writer.Write(this.QuantityDocument);
			writer.Write(this.QuantityRejectionReason);
			writer.Write(this.QuantityNote);
			// AdvanceMarker precedes the AdvancedItems list and is written whatever the list
			// holds, so Read always consumes the boolean before the list.
			writer.Write(this.AdvanceMarker);
			this.SetCollectionToStream(this.AdvancedItems, writer);
			writer.Write(this.AdvanceDocument);
			writer.Write(this.AdvanceRejectionReason);
			writer.Write(this.AdvanceNote);
			// ConfirmContractMaker is likewise a plain boolean written before the two lists that
			// follow it.
			writer.Write(this.ConfirmContractMaker);
			this.SetCollectionToStream(this.ImproperExecutions, writer);
			this.SetCollectionToStream(this.ModifyContracts, writer);
			this.SetNullableToStream(this.TerminateEventDate, writer);
			writer.Write(this.TerminateDocInfo);
			writer.Write(this.TerminateReasonCode);
			writer.Write(this.TerminateReasonName);

            // ContractInfo is the last item in the layout; anything added later belongs after it
            // here and after its read in Read, so existing positions keep their meaning.
            this.SetCollectionToStream(this.ContractInfo, writer);
        }

		public sealed override void Read(Stream stream)
		{
			this._reader = new BinaryReader(stream);
			this.Read(this._reader);
		}

		/// <summary>
		/// Consumes exactly what Write produced, in the same order, assigning each list from
		/// GetCollectionFromStream; this replaces the default empty list instances rather than
		/// filling them.
		/// </summary>
		public sealed override void Read(BinaryReader reader)
		{
			this.Id = reader.ReadInt32();
			this.CustomerId = this.GetNullableFromStream<int>(reader);
			this.CustomerName = reader.ReadString();
			this.ContractRegNumber = reader.ReadString();
			this.Products = this.GetCollectionFromStream<CustomerReportContractProduct>(reader);
			this.PurchaseCode = reader.ReadString();
			this.Suppliers = this.GetCollectionFromStream<CustomerReportContractExecutionSupplier>(reader);
			// Nullable reads use the same type arguments as the written properties: DateTime for
			// dates, decimal for prices, int for CustomerId.
			this.ProvideContractDate = this.GetNullableFromStream<DateTime>(reader);
			this.ProvideExecutionDate = this.GetNullableFromStream<DateTime>(reader);
			this.ProvideRejectionReason = reader.ReadString();
			this.ProvideNote = reader.ReadString();
			this.ExecutedContractDate = this.GetNullableFromStream<DateTime>(reader);
			this.ExecutedExecutionDate = this.GetNullableFromStream<DateTime>(reader);
			this.ExecutedRejectionReason = reader.ReadString();
			this.ExecutedNote = reader.ReadString();
			this.PriceByContract = this.GetNullableFromStream<decimal>(reader);
			this.PriceExecution = this.GetNullableFromStream<decimal>(reader);
			this.PriceDocument = reader.ReadString();
			this.PriceRejectionReason = reader.ReadString();
			this.PriceNote = reader.ReadString();
			this.QuntitiesItems = this.GetCollectionFromStream<CustomerReportQuantityItem>(reader);
			this.QuantityDocument = reader.ReadString();
			this.QuantityRejectionReason = reader.ReadString();
			this.QuantityNote = reader.ReadString();
			// Booleans are single bytes read with ReadBoolean, matching the writer's bool
			// overload.
			this.AdvanceMarker = reader.ReadBoolean();
			this.AdvancedItems = this.GetCollectionFromStream<CustomerReportAdvancedItem>(reader);
			this.AdvanceDocument = reader.ReadString();
			this.AdvanceRejectionReason = reader.ReadString();
			this.AdvanceNote = reader.ReadString();
			this.ConfirmContractMaker = reader.ReadBoolean();
			this.ImproperExecutions = this.GetCollectionFromStream<CustomerReportImproperExecution>(reader);
			this.ModifyContracts = this.GetCollectionFromStream<CustomerReportModifyContract>(reader);
			// TerminateEventDate is the only nullable in the termination group; the three strings
			// after it follow as plain length-prefixed strings.
			this.TerminateEventDate = this.GetNullableFromStream<DateTime>(reader);
			this.TerminateDocInfo = reader.ReadString();
			this.TerminateReasonCode = reader.ReadString();
			this.TerminateReasonName = reader.ReadString();

            this.ContractInfo = this.GetCollectionFromStream<CustomerReportContractInfo>(reader);
        }
	}
}
