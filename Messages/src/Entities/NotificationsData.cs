/*
 * Holds one list of notification messages together with a separate row count, and moves them
 * through a stream as the row count, the list length and then each message in turn. The stream
 * constructor must read in exactly the order Write writes, and RowsCount is kept as given without
 * being checked against the list length.
 */
using Velvotra.Serialization;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class NotificationsData: ISerializable
    {
        [DataMember(Name = "Notifications")]
        public List<NotificationMessage> Notifications { get; set; }
            
        
        [DataMember(Name = "RowsCount")]
        public int RowsCount { get; set; }

        public NotificationsData(
            NotificationMessage[] info,
            int count
            )
        {
            // The list is always null at this point, so it is created here; AddRange copies the
            // array's elements into it, and a null array throws.
            if (Notifications == null) Notifications = new List<NotificationMessage>();
            Notifications.Clear();
            Notifications.AddRange(info);
            RowsCount = count;
        }
        
        public NotificationsData(Stream stream)
        {
            var reader = new BinaryReader(stream);
            RowsCount = reader.ReadInt32();
            var n = reader.ReadInt32();
            if (Notifications == null) Notifications = new List<NotificationMessage>();
            Notifications.Clear();
            // Each NotificationMessage reads its own bytes from the same stream, continuing from
            // where the two counts ended.
            for (int i = 0; i < n; ++i)
                Notifications.Add(new NotificationMessage(stream));
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(RowsCount);
            writer.Write(Notifications.Count);
            foreach (NotificationMessage info in Notifications)
                info.Write(stream);
        }
}

}
