/*
 * Enumerates only the first size entries of an array that may be larger. MoveNext stops at size,
 * Reset returns to before the first item, and Current is meant to be read only after MoveNext
 * returns true.
 */
using System.Collections;

namespace Velvotra.Config
{
	/// <summary>
	/// Перечислитель первых size элементов массива коллекции
	/// </summary>
	public class CollectionEnumerator : IEnumerator
	{
		object[] _items;
		int _size;
		int _current = -1;

		public CollectionEnumerator(object[] items, int size)
		{
			_items = items;
			_size = size;
		}

		public void Reset()
		{
			_current = -1;
		}

		public object Current
		{
			get { return _items[_current]; }
		}

		public bool MoveNext()
		{
			if (_current + 1 < _size)
			{
				_current++;
				return true;
			}
			return false;
		}
	}
}
