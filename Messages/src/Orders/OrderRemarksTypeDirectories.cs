/*
 * Carries the order form field prompts for the remark type list as a count followed by each
 * prompt, which reads and writes itself on the same stream.
 */
using System.Collections.Generic;
using System.IO;
using Velvotra.Messages.Entities;

namespace Velvotra.Messages.Orders
{
    /// <summary>
    /// Справочники списка типов замечаний: подсказки полей формы заказа, к которым привязывается тип.
    /// </summary>
    public class OrderRemarksTypeDirectories : Velvotra.Serialization.ISerializable
    {
        public List<OrderFormFieldsPrompt> OrderFormFieldsPrompts { get; set; } = new List<OrderFormFieldsPrompt>();

        public OrderRemarksTypeDirectories()
        {
        }

        public OrderRemarksTypeDirectories(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            // A count of zero or less leaves the list empty; the field initializer keeps the list
            // from ever being null.
            for (int count = reader.ReadInt32(); count > 0; count--)
                OrderFormFieldsPrompts.Add(new OrderFormFieldsPrompt(stream));
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            // The count comes first so the reader knows how many prompts follow.
            writer.Write(OrderFormFieldsPrompts.Count);
            foreach (OrderFormFieldsPrompt prompt in OrderFormFieldsPrompts)
                prompt.Write(stream);
        }
    }
}
