/*
 * Holds the journal history of one root document and moves it through a binary stream or
 * DataContract serialization. The stream form is RootId, the entry count, then each HistoryUnit in
 * list order, and the stream constructor reads that same layout. HistoryUnit reads and writes its
 * own fields through the shared reader or writer. Enumerating the object walks History directly,
 * so the object can be bound as a list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// История документа из журнала веб-документов: записи по корневому объекту RootId в порядке журнала.
    /// Перечисляется как список записей (окно истории привязывает таблицу прямо к объекту).
    /// </summary>
    [DataContract]
    public class WebJournalHistory : ISerializable, IEnumerable<WebJournalHistory.HistoryUnit>
    {
        [DataMember(Name = "RootId")]
        public int RootId { get; set; }

        [DataMember(Name = "History")]
        public List<HistoryUnit> History { get; set; } = new List<HistoryUnit>();

        public WebJournalHistory()
        {
        }

        public WebJournalHistory(Stream stream)
        {
            // The reader is not disposed, so the caller's stream stays open. A count of zero
            // leaves History empty.
            var reader = new BinaryReader(stream);
            RootId = reader.ReadInt32();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
                History.Add(new HistoryUnit(reader));
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(RootId);
            // The count goes before the entries so the reader knows how many HistoryUnit records
            // follow; for example, 3 is followed by three records.
            writer.Write(History.Count);
            foreach (HistoryUnit unit in History)
                unit.Write(writer);
        }

        public IEnumerator<HistoryUnit> GetEnumerator()
        {
            return History.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator forwards to the generic one, so both walk the same
            // History list.
            return GetEnumerator();
        }

        /// <summary>
        /// Запись журнала: кто, когда, какое действие (Method - имя операции сервера, ActionName - его название).
        /// ID есть у записей с подписанным комментарием.
        /// </summary>
        [DataContract]
        public class HistoryUnit
        {
            [DataMember(Name = "ID")]
            public int? ID { get; set; }

            [DataMember(Name = "ActionDateTime")]
            public DateTime ActionDateTime { get; set; }

            [DataMember(Name = "UserName")]
            public string UserName { get; set; }

            [DataMember(Name = "Method")]
            public string Method { get; set; }

            [DataMember(Name = "ActionName")]
            public string ActionName { get; set; }

            [DataMember(Name = "Description")]
            public string Description { get; set; }

            public HistoryUnit()
            {
            }

            /// <summary>
            /// Field order here must match Write below: ID, ActionDateTime, UserName, Method,
            /// ActionName, Description.
            /// </summary>
            public HistoryUnit(BinaryReader reader)
            {
                ID = reader.ReadNullableInt();
                ActionDateTime = reader.ReadDateTime();
                UserName = reader.ReadNullableString();
                Method = reader.ReadNullableString();
                ActionName = reader.ReadNullableString();
                Description = reader.ReadNullableString();
            }

            public void Write(BinaryWriter writer)
            {
                writer.WriteNullable(ID);
                writer.Write(ActionDateTime);
                writer.WriteNullable(UserName);
                writer.WriteNullable(Method);
                writer.WriteNullable(ActionName);
                writer.WriteNullable(Description);
            }
        }
    }
}
