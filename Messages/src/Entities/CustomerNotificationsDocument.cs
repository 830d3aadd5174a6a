/*
 * Describes a file attached to a customer notification, linked through CustomerNotificationsId and
 * carrying a UnitState marker. It reads and writes itself as a binary record: two ints, then
 * DocName, FileName and ServerFileName as strings (nulls written as empty), then State as an int.
 * The stream constructor reads these fields in the same order Write writes them.
 */
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    public class CustomerNotificationsDocument: Velvotra.Serialization.ISerializable
    {
        [DataMember(Name = "DocumentId")]
        public int DocumentId { get; set; }
        [DataMember(Name = "CustomerNotificationsId")]
        public int CustomerNotificationsId { get; set; }
        [DataMember(Name = "DocName")]
        public string DocName { get; set; }
        [DataMember(Name = "FileName")]
        public string FileName { get; set; }
        [DataMember(Name = "ServerFileName")]
        public string ServerFileName { get; set; }       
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

        public CustomerNotificationsDocument()
        {
            
        }

        /// <summary>
        /// Marks a new attachment as Added. DocumentId remains 0 and ServerFileName remains null
        /// until they are assigned.
        /// </summary>
        public CustomerNotificationsDocument(int notificationsId, string docName, string fileName)
        {
            CustomerNotificationsId = notificationsId;
            DocName = docName;
            FileName = fileName;      
            State = UnitState.Added;
        }

        public CustomerNotificationsDocument(Stream stream)
        {
            var reader = new BinaryReader(stream);            
            DocumentId = reader.ReadInt32();           
            CustomerNotificationsId = reader.ReadInt32();
            DocName = reader.ReadString();
            FileName = reader.ReadString();
            ServerFileName = reader.ReadString();
            // The cast keeps the stored integer even when it matches no named UnitState member.
            State = (UnitState)reader.ReadInt32();
            
        }

        /// <summary>
        /// The field order here must stay the same as in the stream constructor, because neither
        /// side writes field names.
        /// </summary>
        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(DocumentId);
            writer.Write(CustomerNotificationsId);
            writer.Write(DocName ?? string.Empty);
            writer.Write(FileName ?? string.Empty);
            writer.Write(ServerFileName ?? string.Empty);

            writer.Write((int)State);
        }
    }
}
