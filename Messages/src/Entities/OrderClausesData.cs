/*
 * Wraps one page of appendix records together with a separate total row count, and serializes them
 * as the count, the number of records, then each record through OrderClause's own stream layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velvotra.Serialization;
using Velvotra.Messages.Entities;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Список информации о приложениях к этапам
    /// </summary>
    [DataContract()]
    public class OrderClausesData:ISerializable
    {
        /// <summary>
        /// Реестровый номер
        /// </summary>
        [DataMember(Name = "OrderClauses")]
        public List<OrderClause> OrderClauses { get; set; }

        /// <summary>
        /// Итоговое количество записей
        /// </summary>
        [DataMember(Name = "RowsCount")]
        public int RowsCount { get; set; }


        /// <summary>
        /// RowsCount is taken from count and is not derived from info.Length, so it can be larger
        /// than the number of records held here. AddRange throws if info is null.
        /// </summary>
        public OrderClausesData(OrderClause[] info, int count)
        {
            if (OrderClauses == null)
            {
                OrderClauses = new List<OrderClause>();
            }
            OrderClauses.Clear();
            OrderClauses.AddRange(info);
            RowsCount = count;
        }

        public OrderClausesData(Stream stream)
        {
            BinaryReader breader = new BinaryReader(stream);
            // RowsCount is read before the record count, in the same order Write puts them.
            RowsCount = breader.ReadInt32();

            int count = breader.ReadInt32();
            if (OrderClauses == null)
            {
                OrderClauses = new List<OrderClause>();
            }
            OrderClauses.Clear();
            for (int i = 0; i < count; i++)
            {
                OrderClauses.Add(new OrderClause(stream));
            }
        }


        public void Write(Stream stream)
        {
            BinaryWriter bwriter = new BinaryWriter(stream);
            bwriter.Write(RowsCount);
            // The number of records actually in the list, which tells the reader how many
            // OrderClause bodies follow.
            bwriter.Write(OrderClauses.Count);
            foreach (OrderClause oc in OrderClauses)
            {
                oc.Write(stream);
            }
        }
    }
}
