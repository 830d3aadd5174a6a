/*
 * Holds a protocol's competition document id, name, template file name and status. It reads or
 * writes them as one int followed by three strings in that order, which is the order the stream
 * constructor depends on.
 */
using Velvotra.Common;
using Velvotra.Messages.Votings;
using Velvotra.Serialization;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities
{
    public class VoitingProtocolInfo : ISerializable
    {
        /// <summary>
        /// Ид документа конкурса
        /// </summary>
        [DataMember(Name = "CompetitionDocumentId")]
        public int CompetitionDocumentId { get; set; }

        /// <summary>
        /// Наименование протокола
        /// </summary>
        [DataMember(Name = "ProtocolName")]
        public string ProtocolName { get; set; }

        /// <summary>
        /// Имя шаблона
        /// </summary>
        [DataMember(Name = "FileName")]
        public string FileName { get; set; }

        /// <summary>
        /// Статус
        /// </summary>
        [DataMember(Name = "Status")]
        public string Status { get; set; }

        public VoitingProtocolInfo()
        {
        }

    public VoitingProtocolInfo(Stream stream)
    {
      var reader = new BinaryReader(stream);
      CompetitionDocumentId = reader.ReadInt32();
      ProtocolName = reader.ReadString();
      FileName = reader.ReadString();
      Status = reader.ReadString();
    }

    public void Write(Stream stream)
    {
      var writer = new BinaryWriter(stream);
      writer.Write(CompetitionDocumentId);
      // Null strings are written as empty ones, so after a round trip a missing name, file name or
      // status comes back as an empty string.
      writer.Write(ProtocolName ?? string.Empty);
      writer.Write(FileName ?? string.Empty);
      writer.Write(Status ?? string.Empty);
    }
  }
}
