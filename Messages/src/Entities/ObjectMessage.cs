/*
 * Carries a text and an optional object id in a binary layout: a string, then a presence flag,
 * then the int only when present. Read refills the current instance. OutRead builds a fresh
 * instance from the stream, which lets a list of these items be rebuilt from an existing one.
 */
using System.Data.Common;
using System.IO;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    public class ObjectMessage : ISerializableListItem
	{
        #region Constructor
        public ObjectMessage()
        {
        }

        public ObjectMessage(Stream stream)
        {
            Read(stream);
        }

        #endregion

        #region Methods
        public string Text { get; set; }
        public int? ObjectId { get; set; }
        public void Write(Stream stream)
        {
            // Emits the bytes with the same layout the stream constructor reads.
            var bw = new BinaryWriter(stream);
            // Null text is written as "", so it reads back as an empty string.
            bw.Write(Text ?? string.Empty);
            bw.Write(ObjectId.HasValue);
            if(ObjectId.HasValue)
                bw.Write(ObjectId.Value);
        }

        public void Read(Stream stream)
        {
            var reader = new BinaryReader(stream);
            Text = reader.ReadString();
            // A false flag yields null and consumes no int bytes.
            ObjectId = reader.ReadBoolean() ? reader.ReadInt32() : (int?)null;
        }

        public ISerializableListItem OutRead(Stream stream)
        {
            return new ObjectMessage(stream);
        }
        #endregion
    }
}
