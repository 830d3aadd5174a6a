// Written from its callers (SubstantiationSourceForm, CatalogSubstantiationForm): the directory of source kinds that GetAllSubstantiationsTypes returns.
using System.IO;
using Velvotra.Serialization;

namespace Velvotra.Messages
{
    /// <summary>
    /// Вид источника обоснования: Type - "Файл" или "Ссылка". Пишется как Id, Type, Name.
    /// </summary>
    public class SubstantiationSourceType : ISerializable
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public SubstantiationSourceType()
        {
        }

        public SubstantiationSourceType(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            Id = reader.ReadInt32();
            Type = reader.ReadString();
            Name = reader.ReadString();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Id);
            writer.Write(Type ?? string.Empty);
            writer.Write(Name ?? string.Empty);
        }
    }
}
