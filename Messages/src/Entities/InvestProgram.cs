/*
 * A named program with an id-to-name map of customers, stored as a binary record. The record holds
 * the row state, Id and Name, then a customer count, then each customer as a MyItems pair; Read
 * consumes the same sequence.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace Velvotra.Messages.Entities
{
    public class InvestProgram : BaseDataClass, ISerializableListItem, Velvotra.Serialization.ISerializable
    {
        public int Id { get; set; }

        public String Name { get; set; }

        public Dictionary<int, String> Customers { get; set; }

        public InvestProgram()
        {
            Customers = new Dictionary<int, String>();
        }

        public InvestProgram(Stream stream)
        {
            Customers = new Dictionary<int, String>();
            Read(stream);
        }

        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);

            _writer.Write((int) _rowState);
            _writer.Write(Id);
            _writer.Write(Name ?? String.Empty);

            // Each dictionary entry becomes a MyItems(key, value) so both sides share one item
            // format. The query runs twice, once for Count and once for foreach, over the same
            // unchanged dictionary, so the order matches.
            var enumerable = Customers.Select(x => new MyItems(x.Key, x.Value));
            _writer.Write(enumerable.Count());
            foreach (MyItems item in enumerable)
            {
                item.Write(stream);
            }
        }

        public sealed override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            // Row state comes first in the stream but is applied only after all fields have been
            // set.
            DataRowState state = (DataRowState) _reader.ReadInt32();
            
            Id = _reader.ReadInt32();
            Name = _reader.ReadString();
            int customersCount = _reader.ReadInt32();
            for (int i = 0; i < customersCount; i++)
            {
                var myItems = new MyItems(stream);
                
                // Adds to the existing dictionary rather than replacing it, so a key repeated in
                // the stream throws ArgumentException.
                Customers.Add(myItems.Id, myItems.Value);
            }

            RowState = state;
        }

        /// <summary>
        /// Builds a new instance from the stream; this instance is left unchanged.
        /// </summary>
        public ISerializableListItem OutRead(Stream stream)
        {
            return new InvestProgram(stream);
        }
    }
}
