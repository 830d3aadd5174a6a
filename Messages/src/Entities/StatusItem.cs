/*
 * Holds a status entry with an id, text, type and UnitState, usable by data-contract serialization
 * and as a binary list item. Write stores StatusId, StatusText, the type and the state in that
 * order, and Read restores them the same way. OutRead builds a new item from the stream for list
 * readers, and the type constructor marks the item Added.
 */
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class StatusItem : ISerializableListItem
    {
        [DataMember(Name = "StatusId")]
        public string StatusId { get; set; }

        [DataMember(Name = "StatusText")]
        public string StatusText { get; set; }

        [DataMember(Name = "StatusType")]
        public StatusType StatusType { get; set; }

        /// <summary>
        /// The setter is private, so only the methods and constructors of this class change State.
        /// </summary>
        [DataMember(Name = "State")]
        public UnitState State { get; private set; }

        public void Delete()
        {
            State = UnitState.Deleted;
        }

        public void SetUnchanged()
        {
            State = UnitState.Unchanged;
        }

        public void SetChanged()
        {
            State = UnitState.Changed;
        }

        public StatusItem()
        {
        }

        public StatusItem(StatusType type)
        {
            State = UnitState.Added;
            StatusType = type;
        }

        public StatusItem(Stream stream)
        {
            Read(stream);
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            // A null StatusId or StatusText is written as an empty string, so it comes back as ""
            // after a round trip.
            writer.Write(StatusId ?? string.Empty);
            writer.Write(StatusText ?? string.Empty);
            writer.Write((int) StatusType);
            writer.Write((int) State);
        }

        public void Read(Stream stream)
        {
            var reader = new BinaryReader(stream);
            StatusId = reader.ReadString();
            StatusText = reader.ReadString();
            StatusType = (StatusType) reader.ReadInt32();
            State = (UnitState) reader.ReadInt32();
        }

        public ISerializableListItem OutRead(Stream stream)
        {
            return new StatusItem(stream);
        }
    }
}
