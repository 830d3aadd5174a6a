using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
	/// <summary>
	/// Отчет интеграции с ООС, из которого можно создать документ торгов: имя отчета, заголовок,
	/// расширение выходного файла и тип торгов, для которого он предназначен.
	/// </summary>
	public class OosReports : Velvotra.Serialization.ISerializable
	{
		public string Name { get; set; }

		public string Title { get; set; }

		public string OutPutExtension { get; set; }

		public int competition_type { get; set; }

		public OosReports()
		{
		}

		public OosReports(Stream stream)
		{
			BinaryReader br = new BinaryReader(stream);
			Name = br.ReadNullableString();
			Title = br.ReadNullableString();
			OutPutExtension = br.ReadNullableString();
			competition_type = br.ReadInt32();
		}

		public void Write(Stream stream)
		{
			BinaryWriter bw = new BinaryWriter(stream);
			bw.WriteNullable(Name);
			bw.WriteNullable(Title);
			bw.WriteNullable(OutPutExtension);
			bw.Write(competition_type);
		}
	}
}
