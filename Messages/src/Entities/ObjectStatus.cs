using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Статус объекта: код (Status) и его текст. В потоке: код, затем текст с флагом наличия.
    /// </summary>
    public class ObjectStatus : ISerializableListItem
    {
        public string Status { get; set; }

        public string Text { get; set; }

        /// <summary>Переход в статус требует комментария (причины); в потоке не передаётся</summary>
        public bool CommentToChangeStatus { get; set; }

        public ObjectStatus()
        {
        }

        public ObjectStatus(string status, string text)
        {
            Status = status;
            Text = text;
        }

        public ObjectStatus(Stream stream)
        {
            Read(stream);
        }

        public void Read(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            Status = reader.ReadString();
            Text = reader.ReadNullableString();
        }

        public ISerializableListItem OutRead(Stream stream)
        {
            return new ObjectStatus(stream);
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Status);
            writer.WriteNullable(Text);
        }
    }
}
