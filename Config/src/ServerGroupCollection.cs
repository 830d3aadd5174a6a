/*
 * Growable list of ServerGroup items backed by an array, where _items holds the storage and _size
 * the number of slots in use. Add and Insert grow the array through EnsureCapacity, which doubles
 * it. RemoveAt shifts later items left and clears the freed slot. Items can be read by position or
 * by Name, and the name lookup scans in order and returns the first match.
 */
using System;
using System.Collections;


namespace Velvotra.Config {

	/// <summary>
	/// Список групп серверов в конфигурации
	/// </summary>
	public class ServerGroupCollection : ICollection {
		#region fields
		private ServerGroup[] _items;

		protected const int _defaultCapacity = 16; // minimal default capacity of collection
		/// <summary>
		/// Slots from _size up to _items.Length are unused, and RemoveAt and Clear set them back to
		/// null.
		/// </summary>
		protected int _size; // Number of elements contained in the Collection.

		#endregion // fields

		#region public
		#region constructor
		public ServerGroupCollection() {
			_items = new ServerGroup[_defaultCapacity];
		}

		#endregion // constructor
		#region indexator
		public ServerGroup this[int index] {
			get { 
				// Indexes at or beyond Count are rejected even when the array has room there.
				if(index >= _size)
					throw new ArgumentOutOfRangeException("index");
				return(_items[index]);
			}
			set { 
				if(index >= _size)
					throw new ArgumentOutOfRangeException("index");
				_items[index] = value;
			}
		}

		public ServerGroup this[string name] {
			get {
				// The getter returns null for an unknown name, while the setter below throws
				// instead.
				int index = IndexOf(name);
				if(index >= 0)
					return(_items[index]);
				else return(null);
			}
			set {
				int index = IndexOf(name);
				if(index < 0)
					throw new ArgumentOutOfRangeException("name", "server group not found");
				_items[index] = value;
			}
		}

		#endregion // indexator
		#region property

		#region ICollection
		/// <summary>
		/// The number of elements contained in the Collection
		/// </summary>
		public int Count { get { return(_size); } }
		public bool IsSynchronized { get { return(false); } }
		public void CopyTo(Array array, int index) {
			if(array != null && array.Rank != 1)
				throw new ArgumentException();

			// Array.Copy will check for NULL.
			Array.Copy(_items, 0, array, index, _size);
		}
		public object SyncRoot { get { return(null); } }
		#endregion // ICollection

		public virtual int Capacity {
			get { return(_items.Length); }
			set {
				// Shrinking below Count throws. A value of 0 or less, which can only pass that
				// check on an empty collection, resets storage to the default 16 slots.
				if (value != _items.Length) {
					if (value < _size)
						throw new ArgumentOutOfRangeException("value");
					if (value > 0) {
						ServerGroup[] newItems = new ServerGroup[value];
						if (_size > 0)
							Array.Copy(_items, 0, newItems, 0, _size);
						_items = newItems;
					}
					else
						_items = new ServerGroup[_defaultCapacity];
				}
			}
		}

		#endregion // property
		#region method

		#region ICollection
		public IEnumerator GetEnumerator() {
			var values = _items;
			return new CollectionEnumerator(values, _size);
		}
		#endregion // ICollection

		public void RemoveAt(int index) {
			if (index < 0 || index >= _size)
				throw new ArgumentOutOfRangeException("index");

			// For example, with 5 items and index 1, items 2..4 move to slots 1..3 and slot 4 is
			// set to null.
			_size--;
			if (index < _size)
				Array.Copy(_items, index + 1, _items, index, _size - index);
			_items[_size] = null;
		}

		public void Insert(int index, ServerGroup value) {
			if (index < 0 || index > _size)
				throw new ArgumentOutOfRangeException("index");
			if (_size == _items.Length)
				EnsureCapacity(_size + 1);
			// Items from index onward move one slot right to open the gap. For example, inserting
			// at 0 in a list of 3 shifts slots 0..2 to 1..3.
			if (index < _size)
				Array.Copy(_items, index, _items, index + 1, _size - index);
			_items[index] = value;
			_size++;
		}

		/// <summary>
		/// Removes the first occurrence of a specific object from the Collection.
		/// </summary>
		/// <param name="value">The Object to remove from the Collection.</param>
		public void Remove(ServerGroup value) {
			int index = IndexOf(value);

			if (index >= 0)
				RemoveAt(index);
		}

		public bool Contains(ServerGroup value) {
			if (value == null) {
				// A null argument matches a null slot, so Contains(null) is true when a null group
				// was added.
				for (int i = 0; i < _size; i++)
					if (_items[i] == null)
						return true;
				return false;
			}
			else {
				for (int i = 0; i < _size; i++)
					if (value.Equals(_items[i]))
						return true;
				return false;
			}
		}
		public void Clear() {
			// Keeps the current capacity and clears only the used slots.
			Array.Clear(_items, 0, _size); 
			_size = 0;
		}
		public int IndexOf(ServerGroup value) {
			return Array.IndexOf(_items, value, 0, _size);
		}
		public int IndexOf(string name) {
			if(name == null)
				return -1;

			for (var i = 0; i < _size; i++) {
				// Names are compared with ==, so the match is ordinal and case-sensitive.
				if (_items[i].Name == name)
					return i;
			}
			return -1;
		}

		public int Add(ServerGroup value) {
			if (_size == _items.Length)
				EnsureCapacity(_size + 1);
			_items[_size] = value;
			// Returns the index the item was placed at, which is the count before the add.
			return _size++;
		}

		private void EnsureCapacity(int min) {
			if (_items.Length < min) {
				// For example, when the list is full at 16 items, adding a 17th asks for 17.
				// Doubling gives 32, which is used because it is at least 17.
				var newCapacity = _items.Length == 0 ? _defaultCapacity : _items.Length * 2;
				if (newCapacity < min)
					newCapacity = min;
				Capacity = newCapacity;
			}
		}
		#endregion // method
		#endregion // public
	}
}
