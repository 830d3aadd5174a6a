/*
 * A dictionary that can fall back to a parent container. The indexer getter and Contains check the
 * local Hashtable first and then walk up the parent chain. Every other member, including writing,
 * adding, removing, clearing, counting, enumeration, Keys and Values, acts only on the local
 * table. So Count and enumeration can miss keys that the indexer still returns.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace Velvotra.Forms
{
    public class ContextContainer : IDictionary
    {
        #region Fields

        ContextContainer _parent;
        Hashtable _container = new Hashtable();

        #endregion

        #region Constructors

        public ContextContainer() { }
        /// <summary>
        /// The parent is fixed here and cannot be changed later.
        /// </summary>
        public ContextContainer(ContextContainer parent) { this._parent = parent; }

        #endregion

        #region IDictionary Members

        public bool IsReadOnly
        {
            get { return _container.IsReadOnly; }
        }

        public IDictionaryEnumerator GetEnumerator()
        {
            return _container.GetEnumerator();
        }

        public object this[object key]
        {
            get
            {
                // Tests ContainsKey rather than the stored value, so a key held locally with a
                // null value hides the parent's value for that key.
                if (_container.ContainsKey(key))
                    return _container[key];
                if (_parent != null)
                    return _parent[key];
                return null;
            }
            // Writes go only to the local table, shadowing a parent's entry without changing it.
            set { _container[key] = value; }
        }

        /// <summary>
        /// Removing a local key can make the parent's value for that key visible again through the
        /// indexer.
        /// </summary>
        public void Remove(object key)
        {
            _container.Remove(key);
        }

        public bool Contains(object key)
        {
            return _container.Contains(key) || (_parent != null && _parent.Contains(key));
        }

        public void Clear()
        {
            _container.Clear();
        }

        public ICollection Values
        {
            get { return _container.Values; }
        }

        /// <summary>
        /// Unlike the indexer setter, this throws if the key already exists locally. It succeeds
        /// when the key exists only in a parent.
        /// </summary>
        public void Add(object key, object value)
        {
            _container.Add(key, value);
        }

        public ICollection Keys
        {
            get { return _container.Keys; }
        }

        public bool IsFixedSize
        {
            get { return _container.IsFixedSize; }
        }

        #endregion

        #region ICollection Members

        public bool IsSynchronized
        {
            get { return _container.IsSynchronized; }
        }

        public int Count
        {
            get { return _container.Count; }
        }

        public void CopyTo(Array array, int index)
        {
            _container.CopyTo(array, index);
        }

        public object SyncRoot
        {
            get { return _container.SyncRoot; }
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return _container.GetEnumerator();
        }

        #endregion
    }
}
