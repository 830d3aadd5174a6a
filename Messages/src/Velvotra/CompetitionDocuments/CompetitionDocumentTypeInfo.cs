using System.IO;
using Velvotra.Common;

namespace Velvotra.CompetitionDocuments
{
	/// <summary>
	/// Тип документа торгов: ID, наименование и тип торгов (Type), к которому он относится.
	/// </summary>
	public class CompetitionDocumentTypeInfo : Velvotra.Serialization.ISerializable
	{
		public int ID { get; set; } = -1;

		public string Name { get; set; }

		public int Type { get; set; }

		public CompetitionDocumentTypeInfo()
		{
		}

		public CompetitionDocumentTypeInfo(Stream stream)
		{
			BinaryReader br = new BinaryReader(stream);
			ID = br.ReadInt32();
			Name = br.ReadNullableString();
			Type = br.ReadInt32();
		}

		public void Write(Stream stream)
		{
			BinaryWriter bw = new BinaryWriter(stream);
			bw.Write(ID);
			bw.WriteNullable(Name);
			bw.Write(Type);
		}
	}
}
