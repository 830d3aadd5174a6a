/*
 * Serialises a mandatory rationing requirement with its positions: Id, then the name, then a
 * position count, then each position, which writes itself into the same stream. The reading
 * constructor takes them in the same order.
 */
using System.Collections.Generic;
using System.IO;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Обязательное требование нормирования с его позициями (RationingMandatoryPosition.RequirementId).
    /// В потоке: Id, наименование, число позиций, позиции.
    /// </summary>
    public class RationingMandatoryRequirement : ISerializable
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public List<RationingMandatoryPosition> Positions { get; set; } = new List<RationingMandatoryPosition>();

        public RationingMandatoryRequirement()
        {
        }

        public RationingMandatoryRequirement(Stream stream)
        {
            var reader = new BinaryReader(stream);
            Id = reader.ReadInt32();
            // Write stores a null Name as an empty string, so a requirement that had no name comes
            // back with an empty Name, not null.
            Name = reader.ReadString();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
                Positions.Add(new RationingMandatoryPosition(stream));
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(Id);
            writer.Write(Name ?? string.Empty);
            writer.Write(Positions.Count);
            foreach (var position in Positions)
                position.Write(stream);
        }
    }
}
