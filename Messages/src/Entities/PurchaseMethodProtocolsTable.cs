/*
 * Maps a row of the PurchaseMethodProtocols table, filled from a DbDataReader, a DataRow, a binary
 * stream or another instance. The binary form starts with the base class part, then every field,
 * with each nullable one sent as a null flag plus a placeholder value. OnWrite and OnRead are
 * empty hooks at the end of that form.
 */
using System;
using System.Data.Common;
using System.Data;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities
{
	[DataContract]
	public class PurchaseMethodProtocolsTable : BaseDataClass, IEquatable<PurchaseMethodProtocolsTable>
	{
		#region DbGenerator

		public PurchaseMethodProtocolsTable() { }

		public PurchaseMethodProtocolsTable(Stream stream)
			: this()
		{
			Read(stream);
		}

		public PurchaseMethodProtocolsTable(DbDataReader reader)
			: this()
		{
			Reader(reader);
		}

		public PurchaseMethodProtocolsTable(PurchaseMethodProtocolsTable source)
			: this()
		{
			CopyData(source, this);
		}

		public static string TableName
		{
			get { return "PurchaseMethodProtocols"; }
		}

		public string GetTableName()
		{
			return TableName;
		}

		[DataMember(Name = "Id")]
		public int Id { get; set; }

		[DataMember(Name = "Name")]
		public string Name { get; set; }

		[DataMember(Name = "PurchaseMethodId")]
		public int PurchaseMethodId { get; set; }

		[DataMember(Name = "UseOffers")]
		public bool? UseOffers { get; set; }

		[DataMember(Name = "Active")]
		public bool Active { get; set; }

		[DataMember(Name = "Code")]
		public int Code { get; set; }

		[DataMember(Name = "Competition_DocType_Id")]
		public int? Competition_DocType_Id { get; set; }

		public override void Write(Stream stream)
		{
			var writer = new BinaryWriter(stream);
			Write(writer);
		}

		public override void Write(BinaryWriter writer)
		{
			base.Write(writer);
			writer.Write(Id);
			// Both the flag and a value are always written, with null becoming an empty string,
			// false or 0, so every record has the same fields whatever is null.
			writer.Write(Name == null);
			writer.Write(Name ?? string.Empty);
			writer.Write(PurchaseMethodId);
			writer.Write(UseOffers == null);
			writer.Write(UseOffers ?? false);
			writer.Write(Active);
			writer.Write(Code);
			writer.Write(Competition_DocType_Id == null);
			writer.Write(Competition_DocType_Id ?? 0);
			OnWrite(writer);
		}

		public override void Read(Stream stream)
		{
			var reader = new BinaryReader(stream);
			Read(reader);
		}

		public override void Read(BinaryReader reader)
		{
			base.Read(reader);
			Id = reader.ReadInt32();
			// When the null flag is set, the placeholder is still read to keep later fields
			// aligned, and then discarded in favour of null.
			Name = reader.ReadBoolean()
				? (reader.ReadString() == null ? null : null)
				: reader.ReadString();
			PurchaseMethodId = reader.ReadInt32();
			UseOffers = reader.ReadBoolean()
				? (reader.ReadBoolean() ? (bool?)null : null)
				: reader.ReadBoolean();
			Active = reader.ReadBoolean();
			Code = reader.ReadInt32();
			Competition_DocType_Id = reader.ReadBoolean()
				? (reader.ReadInt32() == 0 ? (int?)null : null)
				: reader.ReadInt32();
			OnRead(reader);
		}

		public void Reader(DbDataReader reader)
		{
			// Database nulls become 0, false, an empty Name, or null for the nullable columns.
			// Name thus ends up "" here, but null when read from a stream with its flag set.
			Id = Convert.IsDBNull(reader["Id"]) ? 0 : Convert.ToInt32(reader["Id"]);
			Name = Convert.IsDBNull(reader["Name"]) ? string.Empty : Convert.ToString(reader["Name"]);
			PurchaseMethodId = Convert.IsDBNull(reader["PurchaseMethodId"]) ? 0 : Convert.ToInt32(reader["PurchaseMethodId"]);
			UseOffers = Convert.IsDBNull(reader["UseOffers"])
				? (bool?)null
				: Convert.ToBoolean(reader["UseOffers"]);
			Active = !Convert.IsDBNull(reader["Active"]) && Convert.ToBoolean(reader["Active"]);
			Code = Convert.IsDBNull(reader["Code"]) ? 0 : Convert.ToInt32(reader["Code"]);
			Competition_DocType_Id = Convert.IsDBNull(reader["Competition_DocType_Id"])
				? (int?)null
				: Convert.ToInt32(reader["Competition_DocType_Id"]);
			ApplyChanges();
		}

		/// <summary>
		/// Two rows are equal when their Ids match, whatever the other fields hold; a null argument
		/// compares unequal.
		/// </summary>
		public bool Equals(PurchaseMethodProtocolsTable other)
		{
			if (other == null)
				return false;
			if (Id == other.Id)
				return true;
			return false;
		}

		public PurchaseMethodProtocolsTable(DataRow reader) : this()
		{
			Reader(reader);
		}

		/// <summary>
		/// Applies the same column mapping as the DbDataReader overload, but to a DataRow.
		/// </summary>
		public void Reader(DataRow reader)
		{
			Id = Convert.IsDBNull(reader["Id"]) ? 0 : Convert.ToInt32(reader["Id"]);
			Name = Convert.IsDBNull(reader["Name"]) ? string.Empty : Convert.ToString(reader["Name"]);
			PurchaseMethodId = Convert.IsDBNull(reader["PurchaseMethodId"]) ? 0 : Convert.ToInt32(reader["PurchaseMethodId"]);
			UseOffers = Convert.IsDBNull(reader["UseOffers"])
				? (bool?)null
				: Convert.ToBoolean(reader["UseOffers"]);
			Active = !Convert.IsDBNull(reader["Active"]) && Convert.ToBoolean(reader["Active"]);
			Code = Convert.IsDBNull(reader["Code"]) ? 0 : Convert.ToInt32(reader["Code"]);
			Competition_DocType_Id = Convert.IsDBNull(reader["Competition_DocType_Id"])
				? (int?)null
				: Convert.ToInt32(reader["Competition_DocType_Id"]);
			ApplyChanges();
		}

		/// <summary>
		/// Empty hook run after the last field in Write; anything written here must be read back in
		/// OnRead at the same point.
		/// </summary>
		public void OnWrite(BinaryWriter writer)
		{
		}

		public void OnRead(BinaryReader reader)
		{
		}

		#endregion DbGenerator
	}
}
