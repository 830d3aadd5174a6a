using System.Collections.Generic;
using System.IO;

namespace Velvotra.Common
{
    /// <summary>
    /// Узел дерева настроек: поле, значение и дочерние узлы.
    /// В потоке: поле и значение с флагами наличия, число дочерних узлов, затем сами узлы.
    /// </summary>
    public class SettingsInfo : Velvotra.Serialization.ISerializable
    {
        public string Field { get; set; }

        public string Value { get; set; }

        public List<SettingsInfo> Childs { get; set; } = new List<SettingsInfo>();

        public SettingsInfo()
        {
        }

        public SettingsInfo(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            Field = reader.ReadNullableString();
            Value = reader.ReadNullableString();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
                Childs.Add(new SettingsInfo(stream));
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.WriteNullable(Field);
            writer.WriteNullable(Value);
            writer.Write(Childs.Count);
            foreach (SettingsInfo child in Childs)
                child.Write(stream);
        }
    }
}
