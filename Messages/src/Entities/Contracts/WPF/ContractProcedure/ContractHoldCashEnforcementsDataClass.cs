/*
 * Carries one cash hold record: supplier text, amount and date, with an optional id. Read and
 * Write use a fixed binary field order, and changes are tracked against a private snapshot.
 * CreateContractHoldCashEnforcementsDataClone records the three editable fields. SetRowStatus
 * later marks the row Added when it has no id or a negative one, or Modified when any of those
 * fields differs from the snapshot.
 */
using System;
using System.IO;
using System.Data;
using Velvotra.Common;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities.Contracts.WPF.ContractProcedure
{
	[DataContract]
	public class ContractHoldCashEnforcementsDataClass : BaseDataClass
	{
		[DataMember(Name = "ContractHoldCashEnforcementsId")]
		public int? ContractHoldCashEnforcementsId { get; set; }

		[DataMember(Name = "ImproperSupplierInfo")]
		public string ImproperSupplierInfo { get; set; }

		[DataMember(Name = "HoldAmount")]
		public decimal HoldAmount { get; set; }

		[DataMember(Name = "HoldDate")]
		public DateTime? HoldDate { get; set; }

		/// <summary>
		/// Private snapshot that is not a data member, so it is never serialized. It stays null
		/// until the create method runs, and while it is null SetRowStatus can only produce Added.
		/// </summary>
		private ContractHoldCashEnforcementsDataClass _contractHoldCashEnforcementsDataClone;

		public ContractHoldCashEnforcementsDataClass()
		{
		}

		public ContractHoldCashEnforcementsDataClass(Stream stream)
		{
			Read(stream);
		}

		/// <summary>
		/// Order mirrors Write: flagged id, supplier text, amount, then flagged date.
		/// </summary>
		public override void Read(Stream stream)
		{
			base.Read(stream);
			ContractHoldCashEnforcementsId = _reader.ReadBoolean() ? _reader.ReadInt32() : (int?) null;
			ImproperSupplierInfo = _reader.ReadString();
			HoldAmount = _reader.ReadDecimal();
			HoldDate = _reader.ReadBoolean() ? _reader.ReadDateTime() : (DateTime?) null;
		}

		public override void Write(Stream stream)
		{
			base.Write(stream);

			_writer.Write(ContractHoldCashEnforcementsId.HasValue);
			if (ContractHoldCashEnforcementsId.HasValue)
			{
				_writer.Write(ContractHoldCashEnforcementsId.Value);
			}

			// ImproperSupplierInfo is written with an empty-text fallback when it is not set.
			_writer.Write(ImproperSupplierInfo ?? string.Empty);
			_writer.Write(HoldAmount);

			// The date payload is written only when present, matching the flag check in Read.
			_writer.Write(HoldDate.HasValue);
			if (HoldDate.HasValue)
			{
				_writer.Write(HoldDate.Value);
			}
		}

		/// <summary>
		/// An id of 0 is not treated as new here and falls through to the comparison. When nothing
		/// differs, or no snapshot exists, RowState is left unchanged. Example: id 7 with a
		/// snapshot amount of 500 and a current amount of 450 gives Modified.
		/// </summary>
		public void SetRowStatus()
		{
			if (ContractHoldCashEnforcementsId == null
				|| ContractHoldCashEnforcementsId < 0)
			{
				RowState = DataRowState.Added;
			}
			else if (_contractHoldCashEnforcementsDataClone != null
				&& (_contractHoldCashEnforcementsDataClone.ImproperSupplierInfo != ImproperSupplierInfo
					|| _contractHoldCashEnforcementsDataClone.HoldAmount != HoldAmount
					|| _contractHoldCashEnforcementsDataClone.HoldDate != HoldDate))
			{
				RowState = DataRowState.Modified;
			}
		}

		/// <summary>
		/// The id is not copied, since SetRowStatus compares only the three fields set here.
		/// </summary>
		public void CreateContractHoldCashEnforcementsDataClone()
		{
			_contractHoldCashEnforcementsDataClone = new ContractHoldCashEnforcementsDataClass
			{
				HoldAmount = HoldAmount,
				HoldDate = HoldDate,
				ImproperSupplierInfo = ImproperSupplierInfo,
			};
		}
	}
}
