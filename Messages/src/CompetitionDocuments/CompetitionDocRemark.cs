using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.CompetitionDocuments
{
    /// <summary>
    /// Замечание к документу по торгам.
    /// В потоке: RemarkId, DocId, RemarkText (с флагом наличия), Fixed, IsMine.
    /// OriginalFixed — только у клиента (закрепление до правки), в поток не пишется.
    /// </summary>
    public class CompetitionDocRemark : Velvotra.Serialization.ISerializable
    {
        public int RemarkId { get; set; }

        public int DocId { get; set; }

        public string RemarkText { get; set; }

        public bool Fixed { get; set; }

        public bool IsMine { get; set; }

        public bool OriginalFixed { get; set; }

        public CompetitionDocRemark()
        {
        }

        public CompetitionDocRemark(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            RemarkId = reader.ReadInt32();
            DocId = reader.ReadInt32();
            RemarkText = reader.ReadNullableString();
            Fixed = reader.ReadBoolean();
            IsMine = reader.ReadBoolean();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(RemarkId);
            writer.Write(DocId);
            writer.WriteNullable(RemarkText);
            writer.Write(Fixed);
            writer.Write(IsMine);
        }
    }
}
