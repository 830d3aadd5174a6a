/*
 * Holds one approved document of an order together with a map of report strings. The stream
 * constructor and Write convert it to and from a compact binary form, so both must keep the same
 * field order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
	[DataContract]
	public class ApprovedOrderDoc : Velvotra.Serialization.ISerializable
	{
		[DataMember(Name = "TypeId")]
		public int TypeId { get; set; }
		[DataMember(Name = "TypeName")]
		public string TypeName { get; set; }
		[DataMember(Name = "DocId")]
		public int? DocId { get; set; }
		[DataMember(Name = "DocName")]
		public string DocName { get; set; }
		[DataMember(Name = "FileName")]
		public string FileName { get; set; }
		[DataMember(Name = "Approved")]
		public bool Approved { get; set; }
		[DataMember(Name = "Reports")]
		public Dictionary<string, string> Reports { get; set; }

		public ApprovedOrderDoc()
		{
			Reports = new Dictionary<string, string>();
		}

		/// <summary>
		/// Reads fields in the order Write emits them. A false presence flag leaves DocId null, and
		/// a repeated report key in the stream makes Dictionary.Add throw.
		/// </summary>
		public ApprovedOrderDoc(Stream stream)
		{
			var _reader = new BinaryReader(stream);
			Reports = new Dictionary<string, string>();
			TypeId = _reader.ReadInt32();
			TypeName = _reader.ReadString();
			if (_reader.ReadBoolean())
			{
				DocId = _reader.ReadInt32();
			}
			DocName = _reader.ReadString();
			FileName = _reader.ReadString();
			Approved = _reader.ReadBoolean();
			var cnt = _reader.ReadInt32();
			for (var i = 0; i < cnt; i++)
			{
				Reports.Add(_reader.ReadString(), _reader.ReadString());
			}
		}

		public void Write(Stream stream)
		{
			var _writer = new BinaryWriter(stream);
			_writer.Write(TypeId);
			// Null strings are stored as empty, so after a round trip TypeName, DocName and
			// FileName come back as "" rather than null.
			_writer.Write(TypeName ?? string.Empty);
			_writer.Write(DocId != null);
			if (DocId != null)
			{
				_writer.Write((int)DocId);
			}
			_writer.Write(DocName ?? string.Empty);
			_writer.Write(FileName ?? string.Empty);
			_writer.Write(Approved);
			// The count prefix tells the reader how many key/value pairs follow.
			_writer.Write(Reports.Count);
			foreach (var pair in Reports)
			{
				_writer.Write(pair.Key);
				_writer.Write(pair.Value);
			}
		}
	}
}
