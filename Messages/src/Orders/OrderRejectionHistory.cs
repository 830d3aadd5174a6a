/*
 * A rejection log of an order, plan position or plan, carried as a count followed by the records.
 * Each record is its date as a ToBinary Int64, then the user name and the reason, each with a
 * presence flag. The Stream constructor appends records in the order they were written, so the
 * journal order is kept.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages
{
    /// <summary>
    /// История отклонений (возвратов на доработку) заявки, позиции плана или плана закупок:
    /// записи в порядке журнала — когда, кто, причина. Показывает окно OrderRejectionHistoryForm.
    /// </summary>
    public class OrderRejectionHistory : Velvotra.Serialization.ISerializable
    {
        public List<Rejection> Rejections { get; set; } = new List<Rejection>();

        public OrderRejectionHistory()
        {
        }

        public OrderRejectionHistory(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            // A count of zero or a negative count reads no records and leaves the list empty.
            for (int count = reader.ReadInt32(); count > 0; count--)
                Rejections.Add(new Rejection
                {
                    Date = reader.ReadDateTime(),
                    UserName = reader.ReadNullableString(),
                    Reason = reader.ReadNullableString()
                });
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Rejections.Count);
            foreach (Rejection rejection in Rejections)
            {
                // The date goes through IOUtils.Write(DateTime), so its Kind is kept when it is
                // read back.
                writer.Write(rejection.Date);
                writer.WriteNullable(rejection.UserName);
                writer.WriteNullable(rejection.Reason);
            }
        }

        /// <summary>Запись истории отклонений</summary>
        public class Rejection
        {
            public DateTime Date { get; set; }
            public string UserName { get; set; }
            public string Reason { get; set; }
        }
    }
}
