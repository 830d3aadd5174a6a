/*
 * Serializes a list of items together with a message and a separate RowsCount to a binary stream.
 * Write emits Message, RowsCount, the item count and then each item, and Read takes them back in
 * that order. Read builds each item through OutRead on a throwaway T, so T needs only a
 * parameterless constructor and a working OutRead.
 */
using System.Collections.Generic;
using System.IO;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    public class BaseCounterCollection<T> : ISerializable
        where T : ISerializableListItem, new()
    {
        internal BinaryReader _reader;
        internal BinaryWriter _writer;

        public List<T> Collection { get; set; }

        public int RowsCount { get; set; }
        public string Message { get; set; }

        public virtual void Write(Stream stream)
        {
            // The writer is made for the stream passed in, so each call writes to that stream.
            _writer = new BinaryWriter(stream);
            _writer.Write(Message ?? string.Empty);
            _writer.Write(RowsCount);
            // A null Collection is written as a count of zero with no items.
            _writer.Write(Collection?.Count ?? 0);
            if (Collection != null) foreach (var item in Collection) item.Write(stream);
        }

        public void Read(Stream stream)
        {
            // The reader is kept between calls and is replaced only when a different stream is
            // passed.
            if (_reader == null || _reader.BaseStream != stream) _reader = new BinaryReader(stream);
            Message = _reader.ReadString();
            RowsCount = _reader.ReadInt32();
            var count = _reader.ReadInt32();
            Collection = Collection ?? new List<T>();
            Collection.Clear();
            var test = new T();
            for (var i = 0; i < count; i++)
            {
                Collection.Add((T) test.OutRead(stream));
            }
        }

        public BaseCounterCollection()
        {
        }

        public BaseCounterCollection(Stream stream)
        {
            Read(stream);
        }
    }
}
