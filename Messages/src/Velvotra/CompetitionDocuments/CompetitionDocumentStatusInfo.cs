/*
 * Holds a document status code and its display name, moved through a stream as two nullable
 * strings with Status first; the constructor and Write must keep that order.
 */
using System.IO;
using Velvotra.Common;

namespace Velvotra.CompetitionDocuments
{
	/// <summary>
	/// Статус документа торгов: код (Status, например "PUBLIC") и наименование.
	/// </summary>
	public class CompetitionDocumentStatusInfo : Velvotra.Serialization.ISerializable
	{
		public string Status { get; set; }

		public string Name { get; set; }

		public CompetitionDocumentStatusInfo()
		{
		}

		public CompetitionDocumentStatusInfo(Stream stream)
		{
			BinaryReader br = new BinaryReader(stream);
			Status = br.ReadNullableString();
			Name = br.ReadNullableString();
		}

		public void Write(Stream stream)
		{
			BinaryWriter bw = new BinaryWriter(stream);
			bw.WriteNullable(Status);
			bw.WriteNullable(Name);
		}
	}
}
