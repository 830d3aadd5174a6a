/*
 * Base for message entities that save themselves to a stream as binary data and raise
 * property-change notifications. Derived types share one lazily created BinaryReader or
 * BinaryWriter, and the collection helpers store each list as an Int32 count followed by its
 * items, so reads must follow the order of the matching writes. Write, or the stream constructor,
 * has to run before the helpers, which use these fields directly.
 */
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Velvotra.Messages.Entities
{
    public class BaseDirectories : Serialization.ISerializable, INotifyPropertyChanged
    {
        internal BinaryReader _reader;
        internal BinaryWriter _writer;
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        public virtual void Write(Stream stream)
        {
            // The ?? keeps an existing writer, so a later call with another stream still writes
            // through the first one.
            _writer = _writer ?? new BinaryWriter(stream);
        }


        public BaseDirectories() { }
        public BaseDirectories(Stream stream)
        {
            _reader = _reader ?? new BinaryReader(stream);
        }

        internal void SetCollectionToStream<T>(IList<T> collection, Stream stream) where T : ISerializableListItem
        {
            // A null list is written as count zero with no items.
            collection = collection ?? new List<T>();
            _writer.Write(collection.Count);
            foreach (var item in collection)
            {
                item.Write(stream);
            }
        }

        internal List<T> GetCollectionFromStream<T>(Stream stream) where T : ISerializableListItem, new()
        {
            List<T> collection = new List<T>();
            // The count read here sets how many items are built; with a count of 2, two new T
            // objects each fill themselves through Read.
            int count = _reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                T item = new T();
                item.Read(stream);
                collection.Add(item);
            }
            return collection;
        }

        internal ObservableCollection<T> GetObservableCollectionFromStream<T>(Stream stream) where T : ISerializableListItem, new()
        {
            ObservableCollection<T> collection = new ObservableCollection<T>();
            int count = _reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                T item = new T();
                item.Read(stream);
                collection.Add(item);
            }
            return collection;
        }

        internal List<int> GetCollectionFromStream(Stream stream)
        {
            List<int> collection = new List<int>();
            int count = _reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                collection.Add(_reader.ReadInt32());
            }
            return collection;
        }

        public void SetCollectionToStream(List<int> collection, Stream stream)
        {
            // A null list also writes zero, so reading it back gives an empty list rather than
            // null.
            _writer.Write(collection?.Count ?? 0);
            if (collection?.Count > 0)
                foreach (var item in collection)
                {
                    _writer.Write(item);
                }

        }
    }
}
