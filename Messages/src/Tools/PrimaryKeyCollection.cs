/*
 * Keeps objects in insertion order while indexing them by their int Id. A list holds the order and
 * a dictionary handles lookup, and every mutating method updates both together. Filter and Sort
 * never change this collection; they return new collections that hold the same object references.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Velvotra.Messages.Tools
{
    /// <summary>
    /// Коллекция объектов с ключом Id (свойство Id типа int у элемента): порядок добавления,
    /// поиск по ключу. Повторный ключ не допускается; индексатор по отсутствующему ключу даёт null.
    /// </summary>
    public class PrimaryKeyCollection<T> : IEnumerable<T> where T : class
    {
        /// <summary>
        /// Looked up once per closed type T. If T has no public int Id property, this is null and
        /// the first KeyOf call throws.
        /// </summary>
        private static readonly PropertyInfo _idProperty = typeof(T).GetProperty("Id", typeof(int));

        private readonly List<T> _items = new List<T>();
        private readonly Dictionary<int, T> _byKey = new Dictionary<int, T>();

        private static int KeyOf(T value)
        {
            return (int)_idProperty.GetValue(value, null);
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public T this[int key]
        {
            get
            {
                T value;
                // A missing key gives null instead of throwing, which the class constraint on T
                // makes possible.
                return _byKey.TryGetValue(key, out value) ? value : null;
            }
        }

        public void Add(T value)
        {
            // The duplicate check runs before either container is touched, so a rejected value
            // leaves both unchanged.
            int key = KeyOf(value);
            if (_byKey.ContainsKey(key))
                throw new ArgumentException("An entry with the same key already exists");
            _byKey.Add(key, value);
            _items.Add(value);
        }

        public bool Contains(int key)
        {
            return _byKey.ContainsKey(key);
        }

        public bool Contains(T value)
        {
            return Contains(KeyOf(value));
        }

        public void Clear()
        {
            _items.Clear();
            _byKey.Clear();
        }

        /// <summary>
        /// Новая коллекция с теми же объектами, для которых условие истинно.
        /// </summary>
        public PrimaryKeyCollection<T> Filter(Predicate<T> match)
        {
            PrimaryKeyCollection<T> result = new PrimaryKeyCollection<T>();
            foreach (T item in _items)
                if (match(item))
                    result.Add(item);
            return result;
        }

        /// <summary>
        /// Новая коллекция с теми же объектами в порядке сравнения (устойчивая сортировка).
        /// </summary>
        public PrimaryKeyCollection<T> Sort(Comparison<T> comparison)
        {
            // List.Sort is not stable, so each item is paired with its original index and ties
            // fall back to that index. For example, with A at index 0 and B at index 1 comparing
            // equal, A still comes first.
            List<KeyValuePair<int, T>> ordered = new List<KeyValuePair<int, T>>();
            for (int i = 0; i < _items.Count; i++)
                ordered.Add(new KeyValuePair<int, T>(i, _items[i]));
            ordered.Sort((x, y) =>
            {
                int result = comparison(x.Value, y.Value);
                return result != 0 ? result : x.Key.CompareTo(y.Key);
            });
            PrimaryKeyCollection<T> sorted = new PrimaryKeyCollection<T>();
            foreach (KeyValuePair<int, T> pair in ordered)
                sorted.Add(pair.Value);
            return sorted;
        }

        public T[] CopyToArray()
        {
            return _items.ToArray();
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Enumerates the list, so items come in insertion or sorted order. Adding during a
            // foreach makes the list enumerator throw.
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
