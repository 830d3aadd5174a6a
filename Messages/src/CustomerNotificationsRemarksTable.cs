/*
 * Holds one user remark on a customer notification, sent either as a data contract or as a fixed
 * binary record. Write puts the fields out in declaration order, with State first as an int. The
 * stream constructor reads them back in the same order, so the two must change together.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;

namespace Velvotra.Messages
{
    /// <summary>
    /// Строка таблицы CustomerNotificationsRemarks: замечание пользователя к уведомлению заказчика.
    /// State говорит серверу, что делать со строкой при сохранении.
    /// </summary>
    [DataContract]
    public class CustomerNotificationsRemarksTable : ISerializable
    {
        [DataMember(Name = "State")]
        public UnitState State { get; set; }

        [DataMember(Name = "CustomerNotificationsRemarks_Id")]
        public int CustomerNotificationsRemarks_Id { get; set; }

        [DataMember(Name = "CustomerNotifications_Id")]
        public int CustomerNotifications_Id { get; set; }

        [DataMember(Name = "User_Id")]
        public string User_Id { get; set; }

        [DataMember(Name = "Comment")]
        public string Comment { get; set; }

        [DataMember(Name = "Fixed")]
        public bool Fixed { get; set; }

        [DataMember(Name = "TS")]
        public DateTime TS { get; set; }

        public CustomerNotificationsRemarksTable()
        {
        }

        public CustomerNotificationsRemarksTable(Stream stream)
        {
            var reader = new BinaryReader(stream);
            // The int is cast to UnitState without a check, so a number that matches no declared
            // member still loads, keeping its raw value.
            State = (UnitState)reader.ReadInt32();
            CustomerNotificationsRemarks_Id = reader.ReadInt32();
            CustomerNotifications_Id = reader.ReadInt32();
            // User_Id and Comment may be null. Fixed and TS are value types, so they are always
            // present in the record.
            User_Id = reader.ReadNullableString();
            Comment = reader.ReadNullableString();
            Fixed = reader.ReadBoolean();
            TS = reader.ReadDateTime();
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write((int)State);
            writer.Write(CustomerNotificationsRemarks_Id);
            writer.Write(CustomerNotifications_Id);
            writer.WriteNullable(User_Id);
            writer.WriteNullable(Comment);
            writer.Write(Fixed);
            writer.Write(TS);
        }
    }
}
