/*
 * Steps through the matches of a predicate over a possibly nested sequence, one match per Search
 * call. The first call builds a lazy match iterator and later calls advance it. When it runs out,
 * the next call rebuilds it from the start. Each call raises Completed with the current match as
 * sender, and Clear drops the cursor so the next search restarts.
 */
using System;
using System.Collections.Generic;

namespace Velvotra.Common.WPF.Tools.Searcher
{
	public class SearcherEnumerableIsNullException
		: NullReferenceException
	{
		public SearcherEnumerableIsNullException()
			: base() { }
	}

	public class SearcherEnumerable<T>
	{
		#region Constructors

		public SearcherEnumerable()
			: base() { }

		public SearcherEnumerable(IEnumerable<T> enumerable)
			: this()
		{
			if (enumerable == null)
			{
				throw new SearcherEnumerableIsNullException();
			}

			_source = enumerable;
		}

		#endregion

		#region Interface

		public event EventHandler Completed;

		protected void OnCompleted(T result)
		{
			// The match itself is the sender, so listeners cast the sender back to T.
			Completed?.Invoke(result, new EventArgs());
		}

		#endregion

		#region Propertys

		readonly IEnumerable<T> _source;
		IEnumerator<T> _matches;
		public IEnumerable<T> Matches { get; private set; }

		/// <summary>
		/// If the cursor has another item, the result is true without running the predicate again;
		/// otherwise the search is rebuilt. With matches a and b, calls return a, then b, then
		/// rebuild and return a. Passing isClear forces a restart.
		/// </summary>
		public bool Search(Func<T, bool> predicate, bool isClear = false)
		{
			bool result = false;

			if (isClear)
			{
				Clear();
			}

			if (_matches == null || !_matches.MoveNext())
			{
				result = VerifyMatch(predicate);
			}
			else
			{
				result = true;
			}

			OnCompleted(_matches.Current);
			return result;
		}

		public void Clear()
		{
			_matches = null;
		}

		#endregion

		#region Methods

		bool VerifyMatch(Func<T, bool> predicate)
		{
			// Matches is lazy, so enumerating it again runs the predicate again.
			Matches = FindMatches(predicate, _source);
			_matches = Matches?.GetEnumerator();
			return _matches?.MoveNext() ?? false;
		}

		/// <summary>
		/// An item that is itself an IEnumerable&lt;T&gt; is searched recursively instead of being
		/// tested. The sequence itself is tested first when it is also a T, and a null predicate
		/// yields nothing.
		/// </summary>
		IEnumerable<T> FindMatches(Func<T, bool> predicate, IEnumerable<T> source)
		{
			if (predicate != null && source is T && predicate((T)source))
			{
				yield return (T)source;
			}

			foreach (T item in source)
			{
				if (item is IEnumerable<T>)
				{
					foreach (var submatch in FindMatches(predicate, item as IEnumerable<T>))
					{
						yield return submatch;
					}
					continue;
				}

				if (predicate != null && predicate(item))
				{
					yield return item;
				}
			}
		}

		#endregion
	}
}
