/*
 * Keeps one FilterData per column name together with a set of sort field and order pairs, and
 * raises DataChanged when filter entries are added, replaced or removed. GetWhereSqlString asks a
 * caller-supplied function for each entry's SQL fragment and joins the fragments with AND, while
 * SortingString renders the sort pairs as a comma list. The whole collection round-trips through a
 * binary layout written by Write and read by the stream constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Velvotra.Serialization;


namespace Velvotra.Messages
{
    [DataContract]
    public class FilterDictionary : Velvotra.Serialization.ISerializable, INotifyPropertyChanged
    {
        [DataMember] private Dictionary<string, FilterData> InternalData;
        [DataMember] private Dictionary<string, string> SortingData;

        [DataMember]
        public string SortingString
        {
            get
            {
                // Renders each pair as " field order," and trims the final comma. For example,
                // Name→ASC then Date→DESC gives " Name ASC, Date DESC". No pairs give an empty
                // string.
                return SortingData.Aggregate(string.Empty,
                        (current, sortingPair) => current + (" " + sortingPair.Key + " " + sortingPair.Value + "," ))
                    .TrimEnd(',');
            }
            private set { }
        }

        [DataMember]
        public Dictionary<string, FilterData>.KeyCollection Keys
        {
            get { return InternalData.Keys; }
            private set { }
        }

        /// <summary>
        /// A missing key reads as null instead of throwing.
        /// </summary>
        public FilterData this[string keyValue]
        {
            get
            {
                if (!InternalData.ContainsKey(keyValue ?? string.Empty))
                    return null;

                return InternalData[keyValue];
            }
            set
            {
                // Replacing an existing key reports Updated, while adding a new key reports
                // Changed.
                DataChangedTypes dataChangedType = DataChangedTypes.Updated;

                if (InternalData.ContainsKey(keyValue))
                    InternalData[keyValue] = value;
                else
                {
                    InternalData.Add(keyValue, value);
                    dataChangedType = DataChangedTypes.Changed;
                }
                RiseDataChanged(this, dataChangedType);
            }
        }

        /// <summary>
        /// Задаётся в разметке реестра (UC_ContractsDirectory): сбрасывать ли вместе с фильтром и закреплённые фильтры.
        /// </summary>
        public bool IsDisposingFrozenFilters { get; set; }

        public FilterDictionary()
        {
            InternalData = new Dictionary<string, FilterData>();
            SortingData = new Dictionary<string, string>();
        }

        public void Clear()
        {
            InternalData.Clear();
            SortingData.Clear();
            RiseDataChanged(this, DataChangedTypes.Changed);
        }

        public bool Remove(object keyValue)
        {
            return Remove(keyValue.ToString());
        }

        /// <summary>
        /// DataChanged is raised only when an entry was actually removed.
        /// </summary>
        public bool Remove(string keyValue)
        {
            if (InternalData.ContainsKey(keyValue))
            {
                InternalData.Remove(keyValue);
                RiseDataChanged(this, DataChangedTypes.Changed);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sorting edits raise no DataChanged event, unlike filter edits.
        /// </summary>
        public void ClearSorting()
        {
            SortingData.Clear();
        }

        public void AddSorting(string field, string order)
        {
            SortingData[field] = order;
        }

        /// <summary>
        /// Compares against the single-pair form of SortingString. With " Name ASC" current,
        /// ("Name", "ASC") returns false and changes nothing. Any other pair replaces all sorting
        /// and returns true.
        /// </summary>
        public bool SetSortingString(string fieldName, string sortingOrder)
        {
            if (SortingString != " " + fieldName + " " + sortingOrder)
            {
                SortingData.Clear();
                SortingData.Add(fieldName, sortingOrder);
                return true;
            }
            return false;
        }

        public string GetWhereSqlString(global::System.Func<FilterDictionary, string, string> externalFunc)
        {
            if (this == null)
                return null;

            // Each key is passed with this collection to the caller's function, which builds that
            // filter's SQL fragment.
            string[] filterWhereConditions = Keys.Select(key=> { return externalFunc(this, key); })
                .ToArray();
            
            if (filterWhereConditions.Length > 0)
                return string.Join(" AND ", filterWhereConditions.Where(x => !string.IsNullOrWhiteSpace(x)).Select(x => "(" + x + ")"));

            return string.Empty;
        }

        public FilterDictionary Clone()
        {
            return Serializer.Clone(this);
        }
        #region Implementation of INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        public void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        
        #region IChangingObject

        public event EventHandler DataChanged;

        public virtual void RiseDataChanged(object sender, DataChangedTypes dataChangedType)
        {
            DataChanged?.Invoke(sender, new DataEventArgs(dataChangedType));
        }

        #endregion 

        #region Implementation of ISerializable

        /// <summary>
        /// Layout: an Int32 count, that many FilterData records, then an Int32 count and that many
        /// key/value string pairs. Filters are keyed by their FieldName as read, so a duplicate
        /// FieldName makes Add throw.
        /// </summary>
        public FilterDictionary(Stream stream) : this()
        {
            InternalData.Clear();
            SortingData.Clear();

            var reader = new BinaryReader(stream);
            var dictionaryCount = reader.ReadInt32();

            for (var i = 0; i < dictionaryCount; i++)
            {
                var data = new FilterData(stream);
                InternalData.Add(data.FieldName, data);
            }

            dictionaryCount = reader.ReadInt32();
            for (var i = 0; i < dictionaryCount; i++)
            {
                var key = reader.ReadString();
                var value = reader.ReadString();
                SortingData.Add(key, value);
            }
        }

        /// <summary>
        /// Must emit the exact layout the stream constructor reads. Each FilterData writes its own
        /// fixed field sequence in between the counts.
        /// </summary>
        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);

            writer.Write(InternalData.Count);
            foreach (var key in InternalData.Keys)
                InternalData[key].Write(stream);

            writer.Write(SortingData.Count);
            foreach (var key in SortingData.Keys)
            {
                writer.Write(key);
                writer.Write(SortingData[key]);
            }
        }
        #endregion
    }
}
