/*
 * Carries a customer notification with its header fields, its list of CustomerNotificationPos
 * lines and a UnitState change marker, and reads and writes it as one flat binary record. Each
 * nullable field is written as a boolean presence flag, followed by the value only when the flag
 * is true. Null strings are written as empty strings, so they come back as "" rather than null.
 * State follows the header as an int, then the position count, then each position serialized onto
 * the same stream. The stream constructor must read fields in exactly the order Write writes them,
 * or every later field is misread.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.IO;
using Velvotra.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    public class CustomerNotification: Velvotra.Serialization.ISerializable
    {
        [DataMember(Name = "CustomerNotificationsId")]
        public int CustomerNotificationsId { get; set; }
        [DataMember(Name = "CustomerId")]
        public int? CustomerId { get; set; }
        [DataMember(Name = "CustomerName")]
        public string CustomerName { get; set; }
        [DataMember(Name = "NotificationsDate")]
        public DateTime? NotificationsDate { get; set; }
        [DataMember(Name = "CompetitionType")]
        public int? CompetitionType { get; set; }
        [DataMember(Name = "Status")]
        public string Status { get; set; }
        [DataMember(Name = "StatusText")]
        public string StatusText { get; set; }
        [DataMember(Name = "Positions")]
        public List<CustomerNotificationPos> Positions { get; set; }
        [DataMember(Name = "State")]
        public UnitState State { get; private set; }

        /// <summary>
        /// These two have no DataMember attribute, but they are still part of the binary record.
        /// </summary>
        public string CompetitionTypeText { get; set; }
        public string OkpdName { get; set; }

        /// <summary>
        /// State has a private setter, so outside the constructors these three methods are the only
        /// way to change it.
        /// </summary>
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

        /// <summary>
        /// Positions is created here because Write reads Positions.Count and would fail on a null
        /// list.
        /// </summary>
        public CustomerNotification()
        {
            Positions = new List<CustomerNotificationPos>();
        }

        /// <summary>
        /// Creates a new notification stamped with the local current time and marked Added.
        /// </summary>
        public CustomerNotification(string status, string statusText)
        {
            Status = status;
            StatusText = statusText;
            NotificationsDate = DateTime.Now;
            Positions = new List<CustomerNotificationPos>();
            State = UnitState.Added;
        }

        public CustomerNotification(Stream stream)
        {
            var reader = new BinaryReader(stream);
            CustomerNotificationsId = reader.ReadInt32();
            // When the presence flag is false, no value follows and CustomerId stays null.
            if (reader.ReadBoolean())
            {
                CustomerId = reader.ReadInt32();
            }
            CustomerName = reader.ReadString();
            if (reader.ReadBoolean())
            {
                NotificationsDate = IOUtils.ReadDateTime(reader);
            }
            if (reader.ReadBoolean())
            {
                CompetitionType = reader.ReadInt32();
            }
            Status = reader.ReadString();
            StatusText = reader.ReadString();
            CompetitionTypeText = reader.ReadString();
            OkpdName = reader.ReadString();
            // The cast keeps any integer as it is, including one that matches no named UnitState
            // member.
            State = (UnitState)reader.ReadInt32();
            
            Positions = new List<CustomerNotificationPos>();
            // The positions come last: a count, then that many records, each read by
            // CustomerNotificationPos from the same stream.
            var count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                Positions.Add(new CustomerNotificationPos(stream));
            }
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(CustomerNotificationsId);
            writer.Write(CustomerId.HasValue);
            if (CustomerId.HasValue)
            {
                writer.Write(CustomerId.Value);
            }
            // Writing an empty string in place of null keeps the record readable by ReadString.
            writer.Write(CustomerName ?? string.Empty);
            writer.Write(NotificationsDate.HasValue);
            if (NotificationsDate.HasValue)
            {
                IOUtils.Write(writer, NotificationsDate.Value);
            }
            writer.Write(CompetitionType.HasValue);
            if (CompetitionType.HasValue)
            {
                writer.Write(CompetitionType.Value);
            }
            writer.Write(Status ?? string.Empty);
            writer.Write(StatusText ?? string.Empty);
            writer.Write(CompetitionTypeText ?? string.Empty);
            writer.Write(OkpdName ?? string.Empty);
            writer.Write((int)State);

            // The count must match the number of records written next, because the reader loops
            // exactly that many times.
            writer.Write(Positions.Count);
            foreach (var pos in Positions)
            {
                pos.Write(stream);
            }
        }
    }
}
