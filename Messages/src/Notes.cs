/*
 * Holds a note with an id, a prohibition id, a name and text, and moves it to and from a binary
 * stream in the fixed order NoteId, ProhibitionId, NoteName, NoteText. The stream constructor and
 * OutRead both fill a new instance through Read.
 */
using System.Runtime.Serialization;
using System.IO;
using System.Data.Common;
using Velvotra.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages
{
    [DataContract]
    public class Notes : ISerializableListItem, Velvotra.Serialization.ISerializable
    {
        public int NoteId { get; set; }
        public int ProhibitionId { get; set; }
        public string NoteName { get; set; }
        public string NoteText { get; set; }

        public Notes()
        {
            NoteId = 0;
            NoteName = string.Empty;
        }

        public Notes(int id, string name)
        {
            NoteId = id;
            NoteName = name;
        }

        public Notes(Stream stream)
        {
            Read(stream);
        }


        /// <summary>
        /// A null name or text is written as empty, so a null NoteText comes back as an empty
        /// string after a round trip. The writer is not disposed, so the stream stays open for the
        /// caller.
        /// </summary>
        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);

            writer.Write(NoteId);
            writer.Write(ProhibitionId);
            writer.Write(NoteName ?? string.Empty);
            writer.Write(NoteText ?? string.Empty);
        }

        public void Read(Stream stream)
        {
            var reader = new BinaryReader(stream);
            NoteId = reader.ReadInt32();
            ProhibitionId = reader.ReadInt32();
            NoteName = reader.ReadString();
            NoteText = reader.ReadString();
        }

        /// <summary>
        /// Returns a new instance read from the stream and leaves this one unchanged.
        /// </summary>
        public ISerializableListItem OutRead(Stream stream)
        {
            return new Notes(stream);
        }
    }
}
