/*
 * Describes a purchase method as a data contract and as a list item with its own binary form.
 * Write and Read must list fields in the same order, and each nullable value goes as a presence
 * flag, followed by the value only when present. OutRead builds a fresh instance from the stream
 * for list readers.
 */
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
	[DataContract]
	public class PurchaseMethod : ISerializableListItem, Velvotra.Serialization.ISerializable
	{
		[DataMember(Name = "Code")]
		public long Code
		{
			get; set;
		}

		[DataMember(Name = "Id")]
		public int Id
		{
			get; set;
		}

		[DataMember(Name = "OrderClauseId")]
		public int OrderClauseId
		{
			get; set;
		}

		[DataMember(Name = "PurchaseMethodId")]
		public int PurchaseMethodId
		{
			get; set;
		}

		[DataMember(Name = "PurchaseMethodCode")]
		public string PurchaseMethodCode
		{
			get; set;
		}

		[DataMember(Name = "PurchaseMethodName")]
		public string PurchaseMethodName
		{
			get; set;
		}

		[DataMember(Name = "DigitalPurchase")]
		public string DigitalPurchase
		{
			get; set;
		}

		[DataMember(Name = "PhasesNumber")]
		public int PhasesNumber
		{
			get; set;
		}

		[DataMember(Name = "ConditionsOfUse")]
		public string ConditionsOfUse
		{
			get; set;
		}

		[DataMember(Name = "CompetitionType")]
		public int? CompetitionType
		{
			get; set;
		}

		[DataMember(Name = "Active")]
		public bool Active
		{
			get; set;
		}

		[DataMember(Name = "Competitive")]
		public bool Competitive
		{
			get; set;
		}

		[DataMember(Name = "SubmissionApplicationWorkDays")]
		public bool SubmissionApplicationWorkDays
		{
			get; set;
		}

		[DataMember(Name = "SubmissionApplicationTerm")]
		public int SubmissionApplicationTerm
		{
			get; set;
		}

		/// <summary>
		/// Код и название способа закупки через пробел
		/// </summary>
		public string PurchaseMethodNameWithCode
		{
			get
			{
				// Null parts concatenate as empty, so code "A1" and name "Goods" give "[A1]
				// Goods", and a null code gives "[] Goods".
				return "[" + PurchaseMethodCode + "] " + PurchaseMethodName;
			}
		}

		[DataMember(Name = "IsElectronic")]
		public bool? IsElectronic
		{
			get; set;
		}

		[DataMember(Name = "IsCompetitive")]
		public bool? IsCompetitive
		{
			get; set;
		}

		/// <summary>
		/// True only when CompetitionType is one of the four listed values. The expression is a
		/// plain bool, so the nullable result is never null.
		/// </summary>
		public bool? IsMsp
		{
			get
			{
				return CompetitionType == 120 || CompetitionType == 121 || CompetitionType == 122 || CompetitionType == 123;
			}
		}

		public PurchaseMethod()
		{

		}

		public void Write(Stream stream)
		{
			var binaryWriter = new BinaryWriter(stream);

			binaryWriter.Write(Id);
			binaryWriter.Write(Code);
			binaryWriter.Write(OrderClauseId);
			binaryWriter.Write(PurchaseMethodId);
			// Null strings are written as empty, so they read back as "".
			binaryWriter.Write(PurchaseMethodCode ?? string.Empty);
			binaryWriter.Write(PurchaseMethodName ?? string.Empty);
			binaryWriter.Write(DigitalPurchase ?? string.Empty);
			binaryWriter.Write(PhasesNumber);
			binaryWriter.Write(ConditionsOfUse ?? string.Empty);

			// The presence flag comes first, and the reader uses it to decide whether an int
			// follows.
			binaryWriter.Write(CompetitionType != null);
			if (CompetitionType != null)
				binaryWriter.Write((int)CompetitionType);

			binaryWriter.Write(IsElectronic != null);
			if (IsElectronic != null)
				binaryWriter.Write((bool)IsElectronic);

			binaryWriter.Write(Active);
			binaryWriter.Write(Competitive);
			binaryWriter.Write(SubmissionApplicationWorkDays);
			binaryWriter.Write(SubmissionApplicationTerm);

			binaryWriter.Write(IsCompetitive != null);
			if (IsCompetitive != null)
			{
				binaryWriter.Write((bool)IsCompetitive);
			}
		}

		public PurchaseMethod(Stream stream)
		{
			Read(stream);
		}

		/// <summary>
		/// Code is set from id. Competitive, SubmissionApplicationWorkDays and
		/// SubmissionApplicationTerm are not parameters here, so they keep false and 0.
		/// </summary>
		public PurchaseMethod(int id, int orderClauseId, int purchaseMethodId, string purchaseMethodCode, string purchaseMethodName, string digitalPurchase, int phasesNumber, string conditionsOfUse, int? competitionType, bool active, bool? isElectronic = null, bool? isCompetitive = null)
		{
			Id = id;
			Code = id;
			OrderClauseId = orderClauseId;
			PurchaseMethodId = purchaseMethodId;
			PurchaseMethodCode = purchaseMethodCode;
			PurchaseMethodName = purchaseMethodName;
			DigitalPurchase = digitalPurchase;
			PhasesNumber = phasesNumber;
			ConditionsOfUse = conditionsOfUse;
			CompetitionType = competitionType;
			IsElectronic = isElectronic;
			IsCompetitive = isCompetitive;
			Active = active;
		}

		public void Read(Stream stream)
		{
			var binaryReader = new BinaryReader(stream);

			Id = binaryReader.ReadInt32();
			Code = binaryReader.ReadInt64();
			OrderClauseId = binaryReader.ReadInt32();
			PurchaseMethodId = binaryReader.ReadInt32();
			PurchaseMethodCode = binaryReader.ReadString();
			PurchaseMethodName = binaryReader.ReadString();
			DigitalPurchase = binaryReader.ReadString();
			PhasesNumber = binaryReader.ReadInt32();
			ConditionsOfUse = binaryReader.ReadString();

			// A false flag leaves CompetitionType untouched, which on an instance made by the
			// stream constructor means null.
			if (binaryReader.ReadBoolean())
				CompetitionType = binaryReader.ReadInt32();

			if (binaryReader.ReadBoolean())
				IsElectronic = binaryReader.ReadBoolean();

			Active = binaryReader.ReadBoolean();
			Competitive = binaryReader.ReadBoolean();
			SubmissionApplicationWorkDays = binaryReader.ReadBoolean();
			SubmissionApplicationTerm = binaryReader.ReadInt32();

			if (binaryReader.ReadBoolean())
			{
				IsCompetitive = binaryReader.ReadBoolean();
			}
		}

		/// <summary>
		/// Returns a new object read from the stream and leaves this one unchanged, so any instance
		/// can serve as the reader for a list.
		/// </summary>
		public ISerializableListItem OutRead(Stream stream)
		{
			return new PurchaseMethod(stream);
		}

	}
}
