using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages
{
    /// <summary>
    /// Преимущество (или ограничение, требование) справочника: Id, наименование и вид.
    /// В потоке: Id, наименование с флагом наличия, вид, AllowComment, NotForIntegration.
    /// </summary>
    public class Preference : Velvotra.Serialization.ISerializable
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public PreferenceType Type { get; set; }

        /// <summary>К преимуществу в строке плана можно написать комментарий</summary>
        public bool AllowComment { get; set; }

        /// <summary>Не передаётся при интеграции (ЕИС)</summary>
        public bool NotForIntegration { get; set; }

        public Preference()
        {
        }

        public Preference(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            Id = reader.ReadInt32();
            Name = reader.ReadNullableString();
            Type = (PreferenceType)reader.ReadInt32();
            AllowComment = reader.ReadBoolean();
            NotForIntegration = reader.ReadBoolean();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Id);
            writer.WriteNullable(Name);
            writer.Write((int)Type);
            writer.Write(AllowComment);
            writer.Write(NotForIntegration);
        }
    }
}
