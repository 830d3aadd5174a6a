/*
 * Data needed to create an order remark, sent as one binary message: order Id, status, lot sum,
 * the status-name table and the remark types. Read and Write follow the same field order. The
 * remark types are read and written by OrderRemarksType itself on the same stream, right after
 * their count.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Orders
{
    /// <summary>
    /// Данные для создания замечания к заказу: заказ, его состояние и сумма лотов, названия
    /// состояний (OrderStatuses: код → название) и типы замечаний.
    /// </summary>
    public class OrderRemarkCreationData : Velvotra.Serialization.ISerializable
    {
        public int OrderId { get; set; }

        public string OrderStatus { get; set; }

        public decimal OrderLotSum { get; set; }

        public Hashtable OrderStatuses { get; set; } = new Hashtable();

        public List<OrderRemarksType> OrderRemarksTypes { get; set; } = new List<OrderRemarksType>();

        public OrderRemarkCreationData()
        {
        }

        public OrderRemarkCreationData(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            OrderId = reader.ReadInt32();
            OrderStatus = reader.ReadNullableString();
            OrderLotSum = reader.ReadDecimal();
            for (int count = reader.ReadInt32(); count > 0; count--)
                OrderStatuses[reader.ReadString()] = reader.ReadString();
            for (int count = reader.ReadInt32(); count > 0; count--)
                OrderRemarksTypes.Add(new OrderRemarksType(stream));
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(OrderId);
            writer.WriteNullable(OrderStatus);
            writer.Write(OrderLotSum);
            writer.Write(OrderStatuses.Count);
            foreach (DictionaryEntry status in OrderStatuses)
            {
                // Keys and values are written as text whatever their type, and a null value
                // becomes an empty string, so they always come back as strings.
                writer.Write(status.Key.ToString());
                writer.Write(status.Value?.ToString() ?? string.Empty);
            }
            writer.Write(OrderRemarksTypes.Count);
            foreach (OrderRemarksType type in OrderRemarksTypes)
                type.Write(stream);
        }
    }
}
