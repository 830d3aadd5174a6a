/*
 * Represents one execution stage of a contract procedure: stage end date, old stage month and
 * year, ordinal and final-stage flag, plus two child lists of execution items and product-country
 * entries. Write emits the scalar fields, with presence flags for nullable values, and then both
 * lists through the collection stream helpers. Read consumes them in the same order and points
 * each loaded child's Parent back at this stage, since the stream does not carry that link.
 * IsChanged and ApplyChanges both reach into the two child lists, so a change in any child counts
 * as a change to the stage.
 */
using System;
using System.IO;
using System.Data;
using System.Linq;
using Velvotra.Common;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities.Contracts.WPF.ContractProcedure
{
	[DataContract]
	public class ContractProcedureExecutionsDataClass : BaseDataClass
	{
		/// <summary>
		/// Link to the owning procedure. It is not part of this class's Read or Write.
		/// </summary>
		[DataMember(Name = "Parent")]
		public ContractProcedureDataClass Parent { get; set; }

		[DataMember(Name = "StageEndDate")]
		public DateTime? StageEndDate { get; set; }

		[DataMember(Name = "OldStageMonth")]
		public int? OldStageMonth { get; set; }

		[DataMember(Name = "OldStageYear")]
		public int? OldStageYear { get; set; }

		[DataMember(Name = "OrdinalNumber")]
		public int OrdinalNumber { get; set; }

		[DataMember(Name = "FinalStageExecution")]
		public bool FinalStageExecution { get; set; }

		[DataMember(Name = "ExecutionItemsData")]
		public IList<ContractExecutionItemDataClass> ExecutionItemsData { get; set; }

		[DataMember(Name = "ProductsCountriesData")]
		public IList<ContractProductsCountryDataClass> ProductsCountriesData { get; set; }

		/// <summary>
		/// False only when this row is Unchanged and no execution item or product-country entry
		/// reports a change. The item check also covers each item's nested documents and quantity
		/// subjects.
		/// </summary>
		public bool IsChanged
		{
			get
			{
				if (RowState == DataRowState.Unchanged
					&& !ExecutionItemsData.Any(executionItemData => executionItemData.IsChanged)
					&& !ProductsCountriesData.Any(productsCountryData => productsCountryData.IsChanged))
				{
					return false;
				}

				return true;
			}
		}

		/// <summary>
		/// The lists start empty so IsChanged and ApplyChanges have collections to walk. The stream
		/// constructor skips this and gets its lists from Read instead.
		/// </summary>
		public ContractProcedureExecutionsDataClass()
		{
			ExecutionItemsData = new List<ContractExecutionItemDataClass>();
			ProductsCountriesData = new List<ContractProductsCountryDataClass>();
		}

		public ContractProcedureExecutionsDataClass(Stream stream)
		{
			Read(stream);
		}

		/// <summary>
		/// Scalar fields come first, in Write's order, followed by the execution items and then the
		/// product-country entries. The order of the two collections must match Write.
		/// </summary>
		public override void Read(Stream stream)
		{
			base.Read(stream);
			StageEndDate = _reader.ReadBoolean() ? _reader.ReadDateTime() : (DateTime?)null;
			OldStageMonth = _reader.ReadBoolean() ? _reader.ReadInt32() : (int?)null;
			OldStageYear = _reader.ReadBoolean() ? _reader.ReadInt32() : (int?)null;
			OrdinalNumber = _reader.ReadInt32();
			FinalStageExecution = _reader.ReadBoolean();

			ExecutionItemsData = this.GetCollectionFromStream<ContractExecutionItemDataClass>(stream);
			// Parent is set after loading because the stream does not carry it. Without this loop
			// every loaded item would have a null Parent.
			foreach (var executionItemData in ExecutionItemsData)
			{
				executionItemData.Parent = this;
			}

			ProductsCountriesData = this.GetCollectionFromStream<ContractProductsCountryDataClass>(stream);
			foreach (var productsCountryData in ProductsCountriesData)
			{
				productsCountryData.Parent = this;
			}

		}

		public override void Write(Stream stream)
		{
			base.Write(stream);

			_writer.Write(StageEndDate.HasValue);
			if (StageEndDate.HasValue)
			{
				_writer.Write(StageEndDate.Value);
			}

			_writer.Write(OldStageMonth.HasValue);
			if (OldStageMonth.HasValue)
			{
				_writer.Write(OldStageMonth.Value);
			}

			_writer.Write(OldStageYear.HasValue);
			if (OldStageYear.HasValue)
			{
				_writer.Write(OldStageYear.Value);
			}

			_writer.Write(OrdinalNumber);
			_writer.Write(FinalStageExecution);

			this.SetCollectionToStream(ExecutionItemsData, stream);

			this.SetCollectionToStream(ProductsCountriesData, stream);

		}

		/// <summary>
		/// Applies this row's own changes first, then each child in both lists. Lists that are null
		/// are skipped.
		/// </summary>
		public override void ApplyChanges()
		{
			base.ApplyChanges();

			if (ExecutionItemsData != null)
			{
				foreach (var executionItemData in ExecutionItemsData)
				{
					executionItemData.ApplyChanges();
				}
			}

			if (ProductsCountriesData != null)
			{
				foreach (var productsCountryData in ProductsCountriesData)
				{
					productsCountryData.ApplyChanges();
				}
			}
		}
	}
}
