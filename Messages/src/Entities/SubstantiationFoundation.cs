/*
 * Describes a substantiation basis as a plain value object with no row-state tracking. The
 * DataContract attributes expose its four properties to data-contract serialization, while Write
 * and Read use their own binary layout: Id, MethodType as an integer, a flagged optional
 * MethodSudTypeId, then Name.
 */
using System;

using System.IO;
using Velvotra.Common;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
	[DataContract]
	public class SubstantiationFoundation : ISerializableListItem
	{
		[DataMemberAttribute(Name = "Id")]
		public Int32 Id{ get; set; }
		/// <summary>
		/// Тип обоснования.
		/// </summary>
		[DataMemberAttribute(Name = "MethodType")]
		public SubstantiationMethodType MethodType { get; set; }
		/// <summary>
		/// Способ закупки. AUC = 9 или COL = 7.
		/// </summary>
		[DataMemberAttribute(Name = "MethodSudTypeId")]
		public Int32? MethodSudTypeId { get; set; }
		/// <summary>
		/// Основание.
		/// </summary>
		[DataMemberAttribute(Name = "Name")]
		public String Name { get; set; }

		public SubstantiationFoundation()
		{
		}

		#region BinarySerialization
		public SubstantiationFoundation(Stream stream)
		{
			Read(stream);
		}

		/// <summary>
		/// A null Name is written as an empty string, so it reads back as "".
		/// </summary>
		public void Write(Stream stream)
		{
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write(Id);
			writer.Write((Int32)MethodType);
			writer.Write(MethodSudTypeId.HasValue);
			if (MethodSudTypeId.HasValue)
				writer.Write(MethodSudTypeId.Value);
			writer.Write(Name ?? String.Empty);
		}

		public void Read(Stream stream)
		{
			BinaryReader reader = new BinaryReader(stream);
			Id = reader.ReadInt32();
			MethodType = (SubstantiationMethodType)reader.ReadInt32();
			if (reader.ReadBoolean())
				MethodSudTypeId = reader.ReadInt32();
			Name = reader.ReadString();
		}

		public ISerializableListItem OutRead(Stream stream)
		{
			return new SubstantiationFoundation(stream);
		}
		#endregion

		/// <summary>
		/// Returns null if Name was never set.
		/// </summary>
		public override string ToString()
		{
			return Name;
		}
	}
}
