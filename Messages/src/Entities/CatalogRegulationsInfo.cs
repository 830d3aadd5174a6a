/*
 * Carries one regulation record without row state and writes it field by field with a BinaryWriter
 * over the caller's stream; the stream constructor reads the same five fields back in the same
 * order. Consecutive records can share one stream, as CatalogRegulationsInfoData does, because
 * each call reads or writes only its own fields.
 */
using System;
using System.IO;
using Velvotra.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Нормативный акт каталога информации, размещаемой в ЕИС: Id, номер, текст, дата, признак номера регистрации.
    /// В потоке: Id, номер, текст, дата с флагами наличия, признак.
    /// </summary>
    public class CatalogRegulationsInfo : ISerializable
    {
        public int RegulationsInfoId { get; set; }

        public string RegulationsInfoNumber { get; set; }

        public string RegulationsInfoText { get; set; }

        public DateTime? RegulationsInfoDate { get; set; }

        public bool HasRegNumber { get; set; }

        public CatalogRegulationsInfo()
        {
        }

        public CatalogRegulationsInfo(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            RegulationsInfoId = reader.ReadInt32();
            RegulationsInfoNumber = reader.ReadNullableString();
            RegulationsInfoText = reader.ReadNullableString();
            // A null RegulationsInfoDate goes through the nullable helpers on both sides rather
            // than being written as a plain DateTime, so the read and the write must stay paired.
            RegulationsInfoDate = reader.ReadNullableDateTime();
            HasRegNumber = reader.ReadBoolean();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(RegulationsInfoId);
            writer.WriteNullable(RegulationsInfoNumber);
            writer.WriteNullable(RegulationsInfoText);
            writer.WriteNullable(RegulationsInfoDate);
            writer.Write(HasRegNumber);
        }
    }
}
