using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.CompetitionDocuments
{
    /// <summary>
    /// Шаблон замечания к документам по торгам (ID = 0 — новый шаблон).
    /// В потоке: ID, RemarkHeader, RemarkText (строки с флагом наличия).
    /// </summary>
    public class CompetitionDocRemarkSample : Velvotra.Serialization.ISerializable
    {
        public int ID { get; set; }

        public string RemarkHeader { get; set; }

        public string RemarkText { get; set; }

        public CompetitionDocRemarkSample()
        {
        }

        public CompetitionDocRemarkSample(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            ID = reader.ReadInt32();
            RemarkHeader = reader.ReadNullableString();
            RemarkText = reader.ReadNullableString();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(ID);
            writer.WriteNullable(RemarkHeader);
            writer.WriteNullable(RemarkText);
        }
    }
}
