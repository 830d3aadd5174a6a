using System.IO;
using Velvotra.Common;

namespace Velvotra.CompetitionDocuments
{
	/// <summary>
	/// Вид шаблонов документов (группа в меню "Из шаблона"): ID и наименование.
	/// </summary>
	public class DocumentPatternTypeInfo : Velvotra.Serialization.ISerializable
	{
		public int ID { get; set; } = -1;

		public string Name { get; set; }

		public DocumentPatternTypeInfo()
		{
		}

		public DocumentPatternTypeInfo(Stream stream)
		{
			BinaryReader br = new BinaryReader(stream);
			ID = br.ReadInt32();
			Name = br.ReadNullableString();
		}

		public void Write(Stream stream)
		{
			BinaryWriter bw = new BinaryWriter(stream);
			bw.Write(ID);
			bw.WriteNullable(Name);
		}
	}
}
