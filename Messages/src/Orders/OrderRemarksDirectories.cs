/*
 * Lookup data for the order remark window: remark types, order form field prompts and the check
 * number. The Stream constructor reads the two counted lists, then the flagged number, in the
 * order Write puts them. Each list item reads and writes itself directly on the shared stream
 * between the counts.
 */
using System.Collections.Generic;
using System.IO;
using Velvotra.Common;
using Velvotra.Messages.Entities;

namespace Velvotra.Messages.Orders
{
    /// <summary>
    /// Справочники окна замечания к заказу: типы замечаний, подсказки полей формы заказа и номер
    /// проверки для нового замечания. В потоке — в порядке объявления, списки с числом элементов.
    /// </summary>
    public class OrderRemarksDirectories : Velvotra.Serialization.ISerializable
    {
        public List<OrderRemarksType> OrderRemarksTypes { get; set; } = new List<OrderRemarksType>();

        public List<OrderFormFieldsPrompt> OrderFormFieldsPrompts { get; set; } = new List<OrderFormFieldsPrompt>();

        public string CheckNumber { get; set; }

        public OrderRemarksDirectories()
        {
        }

        public OrderRemarksDirectories(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            // The reader is not disposed, because disposing it would close the stream that the
            // list items still read from.
            for (int count = reader.ReadInt32(); count > 0; count--)
                OrderRemarksTypes.Add(new OrderRemarksType(stream));
            for (int count = reader.ReadInt32(); count > 0; count--)
                OrderFormFieldsPrompts.Add(new OrderFormFieldsPrompt(stream));
            CheckNumber = reader.ReadNullableString();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(OrderRemarksTypes.Count);
            foreach (OrderRemarksType type in OrderRemarksTypes)
                type.Write(stream);
            writer.Write(OrderFormFieldsPrompts.Count);
            foreach (OrderFormFieldsPrompt prompt in OrderFormFieldsPrompts)
                prompt.Write(stream);
            // CheckNumber goes last with a presence flag, so a null value is carried as it is.
            writer.WriteNullable(CheckNumber);
        }
    }
}
