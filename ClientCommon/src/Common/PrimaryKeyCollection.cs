// Written from its one subclass (CompetitionBreakCollection): the keyed base collection it fills.
using System;
using System.Collections;
using System.Collections.Generic;
using Velvotra.Common;

namespace Velvotra
{
    /// <summary>
    /// Элементы с ключом int в массивах _keys/_items (первые _size), упорядоченные по ключу после binarySearchSort.
    /// </summary>
    public abstract class PrimaryKeyCollection : IEnumerable
    {
        protected int[] _keys;
        protected object[] _items;
        protected int _size;

        public bool Contains(int key)
        {
            return IndexOf(key) >= 0;
        }

        /// <summary>
        /// Двоичный поиск: ключи должны быть упорядочены (binarySearchSort).
        /// </summary>
        public int IndexOf(int key)
        {
            int index = Array.BinarySearch(_keys, 0, _size, key);
            return index >= 0 ? index : -1;
        }

        public void RemoveAt(int index)
        {
            if (index < 0 || index >= _size)
                throw new ArgumentOutOfRangeException("index");

            _size--;
            Array.Copy(_keys, index + 1, _keys, index, _size - index);
            Array.Copy(_items, index + 1, _items, index, _size - index);
            _items[_size] = null;
        }

        protected void EnsureCapacity(int min)
        {
            if (_items.Length < min)
            {
                int newCapacity = _items.Length == 0 ? 16 : _items.Length * 2;
                if (newCapacity < min) newCapacity = min;

                int[] keys = new int[newCapacity];
                object[] items = new object[newCapacity];
                Array.Copy(_keys, keys, _size);
                Array.Copy(_items, items, _size);
                _keys = keys;
                _items = items;
            }
        }

        /// <summary>
        /// Упорядочивает элементы по ключу для двоичного поиска.
        /// </summary>
        protected void binarySearchSort()
        {
            Array.Sort(_keys, _items, 0, _size);
        }

        /// <summary>
        /// Индексы первых size элементов, прошедших фильтр, по порядку.
        /// </summary>
        protected static int[] indexesFilter(int size, object[] items, IFilter filter)
        {
            List<int> indexes = new List<int>();
            for (int i = 0; i < size; i++)
                if (filter.Check(items[i]))
                    indexes.Add(i);
            return indexes.ToArray();
        }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < _size; i++)
                yield return _items[i];
        }
    }
}
