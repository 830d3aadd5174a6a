/*
 * Tracks a row-style change state for entity objects and serializes them to a compact binary form.
 * Each entity writes its DataRowState as a leading int, and subclasses then add their own fields
 * with the collection, dictionary and nullable helpers here, which prefix payloads with counts or
 * presence flags. The Stream overloads work through the shared _reader and _writer fields, so
 * Read(Stream) or Write(Stream) must run on this object first to create them, while the
 * BinaryReader and BinaryWriter overloads use the object passed in. Change detection compares a
 * text snapshot taken by HasChanges_Prepare with a fresh one built in HasChanges, and a static
 * per-type counter hands out negative temporary Ids for new rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using Velvotra.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class BaseDataClass : IBaseDataClass, Velvotra.Serialization.ISerializable
    {
        /// <summary>
        /// Holds the state from before the last RowState assignment so SetUndeleteState can restore
        /// it; only the RowState setter updates it, so direct writes to _rowState leave it as it
        /// was.
        /// </summary>
        [DataMember(Name = "_previousRowState")] internal DataRowState _previousRowState;
        [DataMember(Name = "_rowState")] internal DataRowState _rowState;

        #region serialize

        /// <summary>
        /// Created by Read(Stream) and Write(Stream); the Stream-based collection and dictionary
        /// helpers read and write through these fields, not through their stream argument, so one
        /// of those calls must have run on this instance first, on the same stream.
        /// </summary>
        [IgnoreDataMember] internal BinaryReader _reader;
        [IgnoreDataMember] internal BinaryWriter _writer;

        #endregion

        /// <summary>
        /// Snapshot text stored by HasChanges_Prepare; while it is null, HasChanges never compares
        /// text and reports only from RowState.
        /// </summary>
        private string _xmlform;

        /// <summary>
        /// last state of class
        /// </summary>
        [DataMember(Name = "RowState")]
        public DataRowState RowState
        {
            get { return _rowState; }
            // Every assignment shifts the current state into _previousRowState, even when the
            // value is the same, so assigning Deleted twice would lose the earlier state; Delete
            // guards against exactly that.
            set
            {
                _previousRowState = _rowState;
                _rowState = value;
            }
        }

        /// <summary>
        /// The value is always derived from RowState; the empty private setter only lets the data
        /// contract carry the member and discards anything assigned.
        /// </summary>
        [DataMember(Name = "IsChanged")]
        public virtual bool IsChanged
        {
            get { return RowState != DataRowState.Unchanged; }
            private set { }
        }

        // used for client special objects
        public virtual void Write(Stream stream)
        {
            // Keeps the writer so a subclass override can call the base method first and then
            // append its own fields through _writer or the Stream helpers. The state goes out as a
            // 4-byte int, so the matching Read must take that int before anything else.
            _writer = new BinaryWriter(stream);
            _writer.Write((int)_rowState);
        }

        // Used for message data class
        public virtual void Write(BinaryWriter writer)
        {
            // Same 4-byte layout as the Stream overload, so data written by either one can be read
            // by either Read overload.
            writer.Write((int)_rowState);
        }

        protected BaseDataClass()
        {
            // A new object counts as a new row until ApplyChanges, SetUnchangedState or a read
            // from a stream replaces the state.
            _rowState = DataRowState.Added;
        }

        protected BaseDataClass(Stream stream)
        {
            // Read is virtual, so a subclass override runs here before the subclass's own
            // constructor body has executed.
            Read(stream);
        }

        // used for client special objects
        public virtual void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            // Assigns the field directly, so _previousRowState keeps whatever it held before the
            // read.
            _rowState = (DataRowState)_reader.ReadInt32();
        }

        // Used for message data class
        public virtual void Read(BinaryReader reader)
        {
            _rowState = (DataRowState)reader.ReadInt32();
        }

        public virtual void ApplyChanges()
        {
            // Goes through the setter, so _previousRowState records the state the object had
            // before its changes were accepted.
            RowState = DataRowState.Unchanged;
        }

        #region RowState safe setters

        public void SetUndeleteState()
        {
            // Restores only from Deleted. Example: Modified, then Delete, gives Deleted with
            // previous Modified, and undelete returns to Modified. The direct assignment leaves
            // _previousRowState untouched.
            if (_rowState == DataRowState.Deleted)
                _rowState = _previousRowState;
        }

        public virtual void Delete()
        {
            // Without this early return a second Delete would store Deleted as the previous state,
            // and SetUndeleteState would then restore Deleted.
            if (RowState == DataRowState.Deleted) return;
            RowState = DataRowState.Deleted;
        }

        public void SetDeletedOrDetachedState()
        {
            // An Added row becomes Detached; every other state, Detached included, becomes
            // Deleted.
            if (RowState == DataRowState.Added)
                RowState = DataRowState.Detached;
            else
                RowState = DataRowState.Deleted;
        }

        public void SetAddedState()
        {
            // The check keeps _previousRowState unchanged when the row is already Added.
            if (RowState != DataRowState.Added)
                RowState = DataRowState.Added;
        }

        public void SetAddedStateAndGenerateId()
        {
           // Looks up a public property named Id by reflection; it must be writable and take an
           // int, otherwise SetValue throws.
           PropertyInfo propertyInfo = GetType().GetProperty("Id");
           if (propertyInfo == null) throw new Exception("DataModel class must contain as PK int \"Id\" property");
           // The argument is evaluated first, which switches the row to Added before the Id is
           // assigned, so an Id setter that goes through Set or SetState sees Added and does not
           // move the row to Modified.
           propertyInfo.SetValue(this, GenerateInsertIdentityIdAndSetAddedState(), null);
        }

        public void SetModifiedState()
        {
            // Unconditional, unlike SetModify: Added, Deleted and Detached rows also become
            // Modified here.
            RowState = DataRowState.Modified;
        }

        public virtual void SetUnchangedState()
        {
            RowState = DataRowState.Unchanged;
        }

        public bool IsUnchangedState()
        {
            return RowState == DataRowState.Unchanged;
        }

        public bool IsModifiedState()
        {
            return RowState == DataRowState.Modified;
        }

        public bool IsDetachedState()
        {
            return RowState == DataRowState.Detached;
        }

        public bool IsAddedState()
        {
            return RowState == DataRowState.Added;
        }

        public bool IsDeletedState()
        {
            return RowState == DataRowState.Deleted;
        }

        public bool IsDeletedOrDetachedState()
        {
            // True for both results SetDeletedOrDetachedState can produce.
            return (RowState == DataRowState.Deleted) || (RowState == DataRowState.Detached);
        }

        #endregion

        
        //Set RowState by callers
        public void SetModify()
        {
            // Only Unchanged moves to Modified, so an Added row stays Added and a Deleted row
            // stays Deleted; compare SetModifiedState, which always switches.
            if (RowState == DataRowState.Unchanged)
                RowState = DataRowState.Modified;
        }


        #region Generic Objects methods

        //not used becouse type T cant be used as type reference in out functions
        public void SetCollectionToStream<T>(IList<T> collection, Stream stream) where T : BaseDataClass
        {
            // Layout is an int count followed by each item's own serialized form written through
            // its Write(Stream); GetCollectionFromStream<T>(Stream) reads this layout back.
            _writer.Write(collection.Count);
            foreach (T item in collection)
                item.Write(stream);
        }

        //not used becouse type T cant be used as type reference in out functions
        internal void SetImmutableCollectionToStream<T>(IList<T> collection, Stream stream) where T : ISerializableListItem
        {
            // Same count-then-items layout for ISerializableListItem objects, read back by
            // GetImmutableCollectionFromStream.
            _writer.Write(collection.Count);
            foreach (T item in collection)
                item.Write(stream);
        }

        public void SetCollectionToStream(IList<object> collection, Stream stream, Type type)
        {
            // A null list is written as count 0, so it reads back as an empty list, not null. Each
            // element is unboxed as int, so the list must hold only boxed ints, matching the
            // int-only branch of GetCollectionFromStream(Stream, Type).
            _writer.Write(collection != null ? collection.Count : 0);
            if ((collection == null) || (collection.Count <= 0)) return;
            foreach (int item in collection)
            {
                _writer.Write(item);
            }
        }

        public void SetCollectionToStream<T>(IList<T> collection, BinaryWriter writer) where T : BaseDataClass
        {
            // Same count-then-items layout as the Stream overload, but both the count and every
            // item go through the writer passed in.
            writer.Write(collection.Count);
            foreach (T item in collection)
                item.Write(writer);
        }

        public void SetDictionaryString_StringToStream(Dictionary<string, string> dictionary, BinaryWriter writer)
        {
            // The leading flag is true when the dictionary is null, the reverse of the HasValue
            // flag in SetNullableToStream. A non-null dictionary follows with its count and then
            // its pairs in enumeration order: keys as plain strings, values through WriteNullable
            // so null values survive.
            writer.Write(dictionary == null);
            if (dictionary == null) return;
                writer.Write(dictionary.Count);
                foreach (KeyValuePair<string, string> keyValue in dictionary)
                {
                    writer.Write(keyValue.Key);
                    writer.WriteNullable(keyValue.Value);
                }
        }

        public void SetDictionaryString_StringToStream(Dictionary<string, string> dictionary, Stream stream)
        {
            // Same layout as the BinaryWriter overload, written through _writer.
            _writer.Write(dictionary == null);
            if (dictionary == null) return;
            _writer.Write(dictionary.Count);
            foreach (KeyValuePair<string, string> keyValue in dictionary)
            {
                _writer.Write(keyValue.Key);
                _writer.WriteNullable(keyValue.Value);
            }
        }

        public void SetDictionaryString_BoolToStream(Dictionary<string, bool> dictionary, BinaryWriter writer)
        {
            // Same null flag and count as the string dictionary, with each value stored as a
            // one-byte bool.
            writer.Write(dictionary == null);
            if (dictionary == null) return;
            writer.Write(dictionary.Count);
            foreach (KeyValuePair<string, bool> keyValue in dictionary)
            {
                writer.Write(keyValue.Key);
                writer.Write(keyValue.Value);
            }
        }

        public void SetDictionaryString_BoolToStream(Dictionary<string, bool> dictionary, Stream stream)
        {
            // Same layout as the BinaryWriter overload, written through _writer.
            _writer.Write(dictionary == null);
            if (dictionary == null) return;
            _writer.Write(dictionary.Count);
            foreach (KeyValuePair<string, bool> keyValue in dictionary)
            {
                _writer.Write(keyValue.Key);
                _writer.Write(keyValue.Value);
            }
        }

        public List<T> GetCollectionFromStream<T>(Stream stream) where T : BaseDataClass, new()
        {
            List<T> collection = new List<T>();
            // The count comes through _reader while each item reads itself through its own
            // Read(Stream), so both must sit on the same stream. new T() starts each item as
            // Added, and its Read then replaces that with the stored state.
            int count = _reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                T item = new T();
                item.Read(stream);
                collection.Add(item);
            }
            return collection;
        }


       public List<T> GetCollectionFromStream<T>(BinaryReader reader) where T : BaseDataClass, new()
        {
            List<T> collection = new List<T>();
            // Reads the layout written by the BinaryWriter overload of SetCollectionToStream;
            // every item reads through the same reader passed in.
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                T item = new T();
                item.Read(reader);
                collection.Add(item);
            }
            return collection;
        }

        //not used becouse type T cant be used as type reference in out functions
        public ObservableCollection<T> GetObservableCollectionFromStream<T>(Stream stream) where T : BaseDataClass, new()
        {
            var collection = new ObservableCollection<T>();
            // Same count-then-items read as GetCollectionFromStream<T>(Stream), collected into an
            // ObservableCollection instead of a List.
            var count = _reader.ReadInt32();
            for (var i = 0; i < count; i++)
            {
                var item = new T();
                item.Read(stream);
                collection.Add(item);
            }
            return collection;
        }

        public List<object> GetCollectionFromStream(Stream stream, Type type)
        {
            var collection = new List<object>();
           
            // The count is consumed before the type check, so an unsupported type throws with the
            // stream already past the count. Example: count 3 then three ints gives a list of
            // three boxed ints.
            var count = _reader.ReadInt32();
            if (type == typeof(int))
            {
                for (var i = 0; i < count; i++)
                    collection.Add(_reader.ReadInt32());
            }
            else
                throw new NotImplementedException();

            return collection;
        }

        public Dictionary<string, string> GetDictionaryString_StringFromStream(BinaryReader reader)
        {
            // A true flag means the writer saw a null dictionary. Dictionary.Add throws if the
            // data holds the same key twice.
            if (reader.ReadBoolean()) return null;
                var dictionary = new Dictionary<string, string>();
            int count = reader.ReadInt32();
            for (var i = 0; i < count; i++)
            {
                    dictionary.Add(reader.ReadString(), reader.ReadNullableString());
            }
            return dictionary;

        }

        public Dictionary<string, string> GetDictionaryString_StringFromStream(Stream stream)
        {
            // Mirrors the BinaryWriter-based overload, reading through _reader.
            if (_reader.ReadBoolean()) return null;
            var dictionary = new Dictionary<string, string>();
            int count = _reader.ReadInt32();
            for (var i = 0; i < count; i++)
            {
                dictionary.Add(_reader.ReadString(), _reader.ReadNullableString());
            }
            return dictionary;

        }

        public Dictionary<string, bool> GetDictionaryString_BoolFromStream(BinaryReader reader)
        {
            // Reads the null flag, count and string/bool pairs in the order
            // SetDictionaryString_BoolToStream wrote them.
            if (reader.ReadBoolean()) return null;
            var dictionary = new Dictionary<string, bool>();
            int count = reader.ReadInt32();
            for (var i = 0; i < count; i++)
            {
                dictionary.Add(reader.ReadString(), reader.ReadBoolean());
            }
            return dictionary;

        }

        public Dictionary<string, bool> GetDictionaryString_BoolFromStream(Stream stream)
        {
            // Mirrors the BinaryReader-based overload, reading through _reader.
            if (_reader.ReadBoolean()) return null;
            var dictionary = new Dictionary<string, bool>();
            int count = _reader.ReadInt32();
            for (var i = 0; i < count; i++)
            {
                dictionary.Add(_reader.ReadString(), _reader.ReadBoolean());
            }
            return dictionary;

        }

        #endregion


        #region Immutable Serializable Objects methods

        //not used becouse type T cant be used as type reference in out functions
        internal List<T> GetImmutableCollectionFromStream<T>(Stream stream) where T : ISerializableListItem, new()
        {
            //This collection must be deserialized from storage in same order as serialize to storage!
            var collection = new List<T>();
            // The count comes through _reader while each item reads itself from the stream, as in
            // GetCollectionFromStream<T>(Stream).
            int count = _reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                T item = new T();
                item.Read(stream);
                collection.Add(item);
            }
            return collection;
        }

        #endregion

        #region Copy

        internal void CopyData<T>(T source, T target) where T : BaseDataClass
        {
            // Copies by a serialization round trip, so the target receives exactly what
            // Write(Stream) and Read(Stream) cover, RowState included, and its _reader and _writer
            // end up wrapping this temporary stream.
            using (var stream = new MemoryStream())
            {
                source.Write(stream);
                // Rewinding is needed because writing leaves the position at the end, where the
                // read would find no data.
                stream.Position = 0;
                target.Read(stream);
            }
        }

        // copying by rule -> (immutables objects are REFERENCES !!! note this)
        public T CreateCopy<T>() where T : BaseDataClass, new()
        {
            // create for target type
            var target = new T();
            // copy
            CopyData(this, target);
            return target;
        }

        #endregion

        public string GetXmlform(bool includeDifficultproperties)
        {
            // true becomes depth 1, so direct nested values with a GetXmlform(int) method get
            // expanded one level; false gives depth 0, where those values are written with
            // ToString.
            return GetXmlform(includeDifficultproperties ? 1 : 0);
        }

        /// <summary>
        /// Writes one element per public property, in the order reflection returns them, with the
        /// value's text between tags. Because RowState and IsChanged are public properties, the
        /// current state is part of the text. Example: properties Id = 5 and Name = null give
        /// &lt;Id&gt;5&lt;/Id&gt;&lt;Name&gt;null&lt;/Name&gt; between the type-name tags. The text
        /// is only compared by HasChanges, not parsed.
        /// </summary>
        public string GetXmlform(int step)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<" + GetType().Name + ">");
            foreach (var property in GetType().GetProperties())
            {
                sb.Append("<" + property.Name + ">");
                object val = property.GetValue(this, null);
                // Any value whose type has a public GetXmlform(int) qualifies, not only
                // BaseDataClass objects; step counts down so nesting stops.
                if (step > 0 && val != null && val.GetType().GetMethod("GetXmlform", new []{typeof(int)}) != null)
                {
                    sb.AppendLine(val.GetType().GetMethod("GetXmlform", new []{typeof(int)}).Invoke(val, new object[] { step - 1 })?.ToString() ?? "null");
                }
                else
                {
                    Type t = val?.GetType();
                    // Only List<T> is matched, by full type name; its items are expanded with step
                    // - 1 even when step is already 0, so list items are always expanded, while
                    // arrays and other collections fall through to ToString.
                    if (val != null && t.FullName.StartsWith("System.Collections.Generic.List`1"))
                    {
                        int count = (int) t.GetProperty("Count").GetValue(val, null);
                        for (int i = 0; i < count; i++)
                        {
                            // get_Item is the List<T> indexer getter, called by reflection because
                            // the element type is unknown here.
                            object itp = t.GetMethod("get_Item").Invoke(val, new object[] {i});
                            if (itp != null && itp.GetType().GetMethod("GetXmlform", new[] {typeof (int)}) != null)
                            {
                                sb.AppendLine(itp.GetType().GetMethod("GetXmlform", new[] { typeof(int) }).Invoke(itp, new object[] { step - 1 })?.ToString() ?? "null");
                            }
                            else
                                sb.AppendLine(WebUtility.HtmlDecode(itp?.ToString() ?? "null"));
                        }
                        
                    }
                    else
                        sb.Append(WebUtility.HtmlDecode(val?.ToString() ?? "null"));
                }
                sb.Append("</" + property.Name + ">");
            }
            sb.AppendLine("</" + GetType().Name + ">");
            return sb.ToString();
        }


        public void HasChanges_Prepare(bool includeDifficultproperties)
        {
            // With the flag set, List items that have HasChanges_Prepare take their own snapshots
            // first; then this object stores its snapshot at depth 1.
            if (includeDifficultproperties)
                HasChanges_callInside(0, true);
            _xmlform = GetXmlform(includeDifficultproperties);
            
        }

        public DataRowState HasChanges(bool includeDifficultproperties)
        {
            // Added, Deleted and Detached rows are reported as they are, without any text
            // comparison.
            if (RowState == DataRowState.Added) return DataRowState.Added;
            if (RowState == DataRowState.Deleted) return DataRowState.Deleted;
            if (RowState == DataRowState.Detached) return DataRowState.Detached;

            if (includeDifficultproperties)
                HasChanges_callInside(0, false);

            // Without the flag, text is compared only while Unchanged, so a Modified row simply
            // stays Modified; with the flag it is compared in any remaining state. Example:
            // Prepare(false) while Unchanged, then a property changed without Set gives different
            // text and Modified.
            if (((RowState == DataRowState.Unchanged) || includeDifficultproperties) && (_xmlform != null))
            {
                string eq_text = GetXmlform(includeDifficultproperties);
                if (_xmlform != eq_text)
                {
                    // The stored snapshot is not refreshed, so later calls keep returning
                    // Modified, through the state check below if not through the text.
                    RowState = DataRowState.Modified;
                    return DataRowState.Modified;
                }
            }

            if (RowState == DataRowState.Modified) return DataRowState.Modified;
            
            return DataRowState.Unchanged;
        }

        /// <summary>
        /// Called only with step 0, so the nested-object branch never runs and only List properties
        /// are walked; each item that has a public method of the chosen name gets it invoked with
        /// false, and that name must not be overloaded on the item's type, or GetMethod throws.
        /// </summary>
        private void HasChanges_callInside(int step, bool isPrepareCall)
        {
            string fname = isPrepareCall ? "HasChanges_Prepare" : "HasChanges";
            foreach (var property in GetType().GetProperties())
            {
                object val = property.GetValue(this, null);
                if (step > 0 && val != null &&
                    val.GetType().GetMethod(fname) != null)
                {
                    val.GetType().GetMethod(fname)
                        .Invoke(val, new object[] {false})?.ToString();
                }
                else
                {
                    Type t = val?.GetType();
                    if (val != null && t.FullName.StartsWith("System.Collections.Generic.List`1"))
                    {
                        int count = (int) t.GetProperty("Count").GetValue(val, null);
                        for (int i = 0; i < count; i++)
                        {
                            object itp = t.GetMethod("get_Item").Invoke(val, new object[] { i });
                            if (itp != null && 
                                itp.GetType().GetMethod(fname) != null)
                            {
                                itp.GetType().GetMethod(fname)
                                    .Invoke(itp, new object[] {false})?.ToString();
                            }
                        }
                    }
                }
            }
        }
        
        #region Equals

        /// <summary>
        /// Both null counts as equal and one null as unequal; otherwise every source element must
        /// appear in target and the counts must match. Except works on distinct values, so source
        /// [1, 1, 2] and target [1, 2, 2] leave nothing and both counts are 3, giving true.
        /// </summary>
        internal bool EqualsCollection<T>(IList<T> source, IList<T> target)
        {
            if (target == null || source == null)
                return ((target == null) && (source == null));
            if ((source as IEnumerable<T>).Except(target).Any())
                return false;
            return source.Count == target.Count;
        }

        /// <summary>
        /// Set row state , depending of old and new value
        /// </summary>
        internal void SetState<T>(T oldValue, T newValue)
        {
            // Values are compared with object.Equals; Added and Deleted rows keep their state,
            // while Unchanged, Modified and Detached rows become Modified when the values differ.
            if ((!Equals(oldValue, newValue)) &&
                (RowState != DataRowState.Deleted) &&
                (RowState != DataRowState.Added))
                RowState = DataRowState.Modified;
        }

        #endregion

        #region SetValueEx

        public void SetValuesEx(List<string> names, IDataReader reader)
        {
            // Column i of the reader goes to names[i], so names must follow the reader's column
            // order and hold no more entries than it has fields.
            for (int i = 0; i < names.Count; i++)
            {

                string name = names[i];
                object value = reader.GetValue(i);
                SetValueEx(name, value);
            }
        }

        public void SetValueEx(string name, object value)
        {
            // Missing or read-only properties are skipped silently, so extra columns are ignored;
            // the name lookup is case-sensitive.
            PropertyInfo prop = GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            if ((prop == null) || !prop.CanWrite)
                return;

            if ((Nullable.GetUnderlyingType(prop.PropertyType) != null) || (prop.PropertyType == typeof(DateTime?)))
            {
                // Nullable properties receive null for DBNull and the raw value otherwise, with no
                // conversion.
                prop.SetValue(this, value == DBNull.Value ? null : value, null);
                return;
            }

            if (value == DBNull.Value)
            {
                // DBNull into a non-nullable property: a string gets an empty string, a bool gets
                // false, and any other type throws below.
                if (prop.PropertyType == typeof(String))
                {
                    prop.SetValue(this, string.Empty, null);
                    return;
                }

                if (prop.PropertyType == typeof(bool))
                {
                    prop.SetValue(this, false, null);
                    return;
                }

                throw new Exception("Check types, receiver is not nullable and value can't convert");
            }
            
            // No conversion is done, so the value must already be the property's type; a boxed
            // long for an int property makes SetValue throw.
            prop.SetValue(this, value, null);
        }

        #endregion

        #region Nullable IO

        internal T? GetNullableFromStream<T>(BinaryReader reader) where T : struct, IConvertible, IComparable
        {
            // A false flag means no value, the reverse of the dictionary null flag; the rest is
            // read by the type code of T, in the same encodings SetNullableToStream writes.
            if (!reader.ReadBoolean()) return null;

                switch (Type.GetTypeCode(typeof (T)))
                {
                    case TypeCode.Boolean:
                        // Convert.ChangeType returns a boxed T, which the cast unboxes into T?.
                        return (T?) Convert.ChangeType(reader.ReadBoolean(), typeof (T));
                    case TypeCode.Char:
                        return (T?)Convert.ChangeType(reader.ReadChar(), typeof(T));
                    case TypeCode.SByte:
                        return (T?)Convert.ChangeType(reader.ReadSByte(), typeof(T));
                    case TypeCode.Byte:
                        return (T?)Convert.ChangeType(reader.ReadByte(), typeof(T));
                    case TypeCode.Int16:
                        return (T?)Convert.ChangeType(reader.ReadInt16(), typeof(T));
                    case TypeCode.UInt16:
                        return (T?)Convert.ChangeType(reader.ReadUInt16(), typeof(T));
                    case TypeCode.Int32:
                        return (T?)Convert.ChangeType(reader.ReadInt32(), typeof(T));
                    case TypeCode.UInt32:
                        return (T?)Convert.ChangeType(reader.ReadUInt32(), typeof(T));
                    case TypeCode.Int64:
                        return (T?)Convert.ChangeType(reader.ReadInt64(), typeof(T));
                    case TypeCode.UInt64:
                        return (T?)Convert.ChangeType(reader.ReadUInt64(), typeof(T));
                    case TypeCode.Single:
                        return (T?)Convert.ChangeType(reader.ReadSingle(), typeof(T));
                    case TypeCode.Double:
                        return (T?)Convert.ChangeType(reader.ReadDouble(), typeof(T));
                    case TypeCode.Decimal:
                        return (T?)Convert.ChangeType(reader.ReadDecimal(), typeof(T));
                    case TypeCode.DateTime:
                        // Rebuilt from ticks alone, so the result has an unspecified DateTimeKind
                        // whatever kind was written.
                        return (T?)Convert.ChangeType(new DateTime(reader.ReadInt64()), typeof(T));
                    case TypeCode.String:
                        return (T?)Convert.ChangeType(reader.ReadString(), typeof(T));
                    case TypeCode.Empty:
                    // The writer puts no bytes after the flag for these codes, so the stream stays
                    // aligned, but the value reads back as null even though the flag said present;
                    // a Guid, for example, does not survive a round trip.
                    case TypeCode.Object:
                    case TypeCode.DBNull:
                        return null;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
        }

        internal void SetNullableToStream<T>(T? obj, BinaryWriter writer) where T : struct, IConvertible, IComparable
        {
            //Write HasValue flag (bool)
            writer.Write(obj.HasValue);
            // A null value is only the false flag, with no payload following.
            if (!obj.HasValue) return;
            // For an enum the type code is that of its underlying type, so it is written as that
            // integer.
            switch (obj.Value.GetTypeCode())
            {
                case TypeCode.Empty:
                    break;
                case TypeCode.Object:
                    break;
                case TypeCode.DBNull:
                    break;
                case TypeCode.Boolean:
                    writer.Write(Convert.ToBoolean(obj.Value));
                    break;
                case TypeCode.Byte:
                    writer.Write(Convert.ToByte(obj.Value));
                    break;
                case TypeCode.Char:
                    writer.Write(Convert.ToChar(obj.Value));
                    break;
                case TypeCode.DateTime:
                    // Only the ticks are stored, matching the reader, which rebuilds the DateTime
                    // from them.
                    writer.Write(Convert.ToDateTime(obj.Value).Ticks);
                    break;
                case TypeCode.Decimal:
                    writer.Write(Convert.ToDecimal(obj.Value));
                    break;
                case TypeCode.Double:
                    writer.Write(Convert.ToDouble(obj.Value));
                    break;
                case TypeCode.Int16:
                    writer.Write(Convert.ToInt16(obj.Value));
                    break;
                case TypeCode.Int32:
                    writer.Write(Convert.ToInt32(obj.Value));
                    break;
                case TypeCode.Int64:
                    writer.Write(Convert.ToInt64(obj.Value));
                    break;
                case TypeCode.UInt16:
                    writer.Write(Convert.ToUInt16(obj.Value));
                    break;
                case TypeCode.UInt32:
                    writer.Write(Convert.ToUInt32(obj.Value));
                    break;
                case TypeCode.UInt64:
                    writer.Write(Convert.ToUInt64(obj.Value));
                    break;
                case TypeCode.SByte:
                    writer.Write(Convert.ToSByte(obj.Value));
                    break;
                case TypeCode.Single:
                    writer.Write(Convert.ToSingle(obj.Value));
                    break;
                case TypeCode.String:
                    writer.Write(Convert.ToString(obj.Value, CultureInfo.InvariantCulture));
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        #endregion

     
        #region Identity

        /// <summary>
        /// Static, so every instance in the process shares it; keying by type name gives each
        /// entity type its own sequence.
        /// </summary>
        private static  Dictionary<string, int> _identityCounter = new Dictionary<string, int>();
        private int GenerateInsertIdentityIdAndSetAddedState()
        {
            string type = GetType().ToString();
            if (!_identityCounter.ContainsKey(type))
                _identityCounter.Add(type, _identityCounterStart);
            RowState = DataRowState.Added;
            // Pre-decrement: the first call for a type stores -2 and returns -3, the next returns
            // -4, and so on, so -2 itself is never handed out.
            return --_identityCounter[type];
        }
       
        //від -2 ідентифікатори незалежні від  -1 (EmptyId)
        private const int _identityCounterStart = -2;

        #endregion

        /// <summary>
        /// Returns false and leaves both field and state untouched when the values are equal.
        /// Example: an Unchanged object whose field holds a and gets b becomes Modified and returns
        /// true; setting b again returns false. An Added object stays Added.
        /// </summary>
        protected virtual bool Set<T>(ref T field, T value)
        {
            if (Equals(field, value))
                return false;
            // SetState only tests whether the two values differ, so the order they are passed in
            // does not change the resulting state.
            SetState(value, field);
            field = value;
            return true;
        }
    }
}
