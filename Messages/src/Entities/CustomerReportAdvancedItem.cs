/*
 * Holds one advance entry, an agreed amount and date against an executed amount and date, and
 * serializes it as four nullable values written and read in the same order through the base-class
 * helpers.
 */
using System;
using System.IO;

namespace Velvotra.Messages.Entities
{
	public class CustomerReportAdvancedItem : BaseDataClass
	{
		public decimal? AdvanceByContract { get; set; }

		public DateTime? AdvanceDate { get; set; }

		public decimal? AdvanceExecution { get; set; }

		public DateTime? ExecutionDate { get; set; }

		public CustomerReportAdvancedItem(Stream stream)
		{
			this.Read(stream);
		}

		public CustomerReportAdvancedItem()
		{
		}

		public override void Write(Stream stream)
		{
			this._writer = new BinaryWriter(stream);
			this.Write(this._writer);
		}

		public override void Write(BinaryWriter writer)
		{
			this.SetNullableToStream(this.AdvanceByContract, writer);
			this.SetNullableToStream(this.AdvanceDate, writer);
			this.SetNullableToStream(this.AdvanceExecution, writer);
			this.SetNullableToStream(this.ExecutionDate, writer);
		}

		public sealed override void Read(Stream stream)
		{
			this._reader = new BinaryReader(stream);
			this.Read(this._reader);
		}

		/// <summary>
		/// Reads decimal, DateTime, decimal, DateTime, matching Write; a different type argument
		/// here would misread the bytes of every later field.
		/// </summary>
		public override void Read(BinaryReader reader)
		{
			this.AdvanceByContract = this.GetNullableFromStream<decimal>(reader);
			this.AdvanceDate = this.GetNullableFromStream<DateTime>(reader);
			this.AdvanceExecution = this.GetNullableFromStream<decimal>(reader);
			this.ExecutionDate = this.GetNullableFromStream<DateTime>(reader);
		}
	}
}
