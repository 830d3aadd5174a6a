/*
 * Carries a set of order remarks together with the remark types and the order form field prompts
 * that go with them. All three are serialized as Int32-count-prefixed lists in that order:
 * remarks, types, prompts. The stream constructor reads exactly this sequence, so it and Write
 * must keep the same list order.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;
using Velvotra.Messages.Entities;
using Velvotra.Serialization;

namespace Velvotra.Messages.Orders
{
    [DataContract]
    public class OrderRemarksData: Velvotra.Serialization.ISerializable
    {
        #region Fields
        /// <summary>
        /// Замечания заказа
        /// </summary>
        [DataMember(Name = "OrderRemarks")]
        public List<OrderRemark> OrderRemarks
        {
            get
            {
                return _orderRemarks;
            }
            // Replaces the whole list; Write then uses the new list.
            set { _orderRemarks = value; }
        }
        [DataMember(Name = "_orderRemarks")]
        private List<OrderRemark> _orderRemarks = new List<OrderRemark>();

        /// <summary>
        /// Типы замечаний
        /// </summary>
        [DataMember(Name = "OrderRemarksTypes")]
        public List<OrderRemarksType> OrderRemarksTypes
        {
            get
            {
                return _types;
            }
            set
            {
                _types = value;
            }
        }
        [DataMember(Name = "_types")]
        private List<OrderRemarksType> _types = new List<OrderRemarksType>();

        /// <summary>
        /// Заполнения полей формы заказа для промта 
        /// </summary>
        [DataMember(Name = "OrderFormFieldsPrompts")]
        public List<OrderFormFieldsPrompt> OrderFormFieldsPrompts { get; set; } = new List<OrderFormFieldsPrompt>();
        #endregion

        #region .ctor
        /// <summary>
        /// Stores the remarks and types lists as given, without copying them. A null prompts list
        /// is replaced with an empty one.
        /// </summary>
        public OrderRemarksData(List<OrderRemark> remarks, List<OrderRemarksType> types, List<OrderFormFieldsPrompt> orderFormFieldsPrompts = null)
        {
            _orderRemarks = remarks;
            _types = types;
            OrderFormFieldsPrompts = orderFormFieldsPrompts ?? new List<OrderFormFieldsPrompt>();
        }
        /// <summary>
        /// The initializers create the three empty lists before this body runs, so the items are
        /// appended to fresh lists. Each item reads itself from the same stream.
        /// </summary>
        public OrderRemarksData(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            var cnt = reader.ReadInt32();
            for (int i = 0; i < cnt; i++)
            {
                _orderRemarks.Add(new OrderRemark(stream));
            }

            cnt = reader.ReadInt32();
            for (int i = 0; i < cnt; i++)
            {
                _types.Add(new OrderRemarksType(stream));
            }

            // For example, two remarks, no types and one prompt read as 2, two remarks, 0, 1, then
            // one prompt.
            cnt = reader.ReadInt32();
            for (var i = 0; i < cnt; i++)
            {
                OrderFormFieldsPrompts.Add(new OrderFormFieldsPrompt(stream));
            }
        }
        #endregion
      

        #region Методы ISerializable Members
        /// <summary>
        /// Writes each count followed by that many items, each of which writes itself to the same
        /// stream.
        /// </summary>
        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);

            writer.Write(_orderRemarks.Count);
            foreach (OrderRemark remark in _orderRemarks)
            {
                remark.Write(stream);
            }

            writer.Write(_types.Count);
            foreach (OrderRemarksType type in _types)
            {
                type.Write(stream);
            }

            writer.Write(OrderFormFieldsPrompts.Count);
            foreach (var prompt in OrderFormFieldsPrompts)
            {
                prompt.Write(stream);
            }
        }
        #endregion Методы ISerializable Members
    }
}
