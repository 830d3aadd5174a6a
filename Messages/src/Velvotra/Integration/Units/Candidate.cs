using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Linq;

namespace Velvotra.Integration.Units
{
	/// <summary>
	/// Участник, подавший ценовое предложение: id на ЭП (buid) и полное наименование (bufullname).
	/// </summary>
	[DataContract]
	public class Candidate : Velvotra.Serialization.ISerializable
	{
		public Candidate()
		{
		}

		public Candidate(Stream stream)
		{
			var reader = new BinaryReader(stream);

			if (reader.ReadBoolean())
				BuId = reader.ReadInt32();
			Name = reader.ReadString();
		}

		[DataMember(Name = "BuId")]
		public int? BuId { get; set; }

		[DataMember(Name = "Name")]
		public string Name { get; set; }

		/// <summary>
		/// Берет buid и bufullname из элемента предложения; пустой buid оставляет BuId пустым.
		/// </summary>
		public static Candidate Parse(XElement element)
		{
			var candidate = new Candidate();
			XElement buId = element.Element("buid");
			if (buId != null && buId.Value != string.Empty)
				candidate.BuId = XmlConvert.ToInt32(buId.Value);
			XElement name = element.Element("bufullname");
			candidate.Name = name != null ? name.Value : string.Empty;
			return candidate;
		}

		public void Write(Stream stream)
		{
			var writer = new BinaryWriter(stream);

			writer.Write(BuId.HasValue);
			if (BuId.HasValue)
				writer.Write(BuId.Value);
			writer.Write(Name ?? string.Empty);
		}
	}
}
