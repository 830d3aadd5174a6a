/*
 * Holds one row of named values in a string-keyed dictionary and lets callers reach them as
 * dynamic members or through SetValue and GetValue. Both paths end in TryGetMember and
 * TrySetMember, and each set raises PropertyChanged with the key as the property name. KeyValue
 * and ParentValue read the entries whose names sit in KeyFieldName and ParentFieldName. The binary
 * form holds only the dictionary: a count, all keys, then each value behind a flag saying whether
 * it is a CriteriaMarkValues or a plain string.
 */
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;
using System.Linq;
using System.Collections.Generic;
using System.Dynamic;
using System.Collections.ObjectModel;
using Velvotra.Serialization;
using Velvotra.Messages.Utils;

namespace Velvotra.Messages.Entities.MEF
{
    [DataContractAttribute]
    public class CriteriasCollection : DynamicObject, INotifyPropertyChanged, ISerializable
    {
        /// <summary>
        /// Carries only a member name so SetValue can call TrySetMember directly; its fallback just
        /// hands back the error suggestion it was given.
        /// </summary>
        [DataContractAttribute]
        class SetMemberValueBinder : SetMemberBinder
        {
            public SetMemberValueBinder(string propertyName)
                : base(propertyName, false) { }
            public override DynamicMetaObject FallbackSetMember(DynamicMetaObject target, DynamicMetaObject value, DynamicMetaObject errorSuggestion)
            {
                return errorSuggestion;
            }
        }    

        /// <summary>
        /// Counterpart of SetMemberValueBinder for reads, used by GetValue to pass a name into
        /// TryGetMember.
        /// </summary>
        [DataContractAttribute]
        class GetMemberValueBinder : GetMemberBinder
        {
            public GetMemberValueBinder(string propertyName)
                : base(propertyName, false) { }
            public override DynamicMetaObject FallbackGetMember(DynamicMetaObject target, DynamicMetaObject errorSuggestion)
            {
                return errorSuggestion;
            }
        }    

        public event PropertyChangedEventHandler PropertyChanged;        
                        
        [DataMember(Name = "KeyFieldName")]
        public string KeyFieldName { get; set; }
        [DataMember(Name = "ParentFieldName")]
        public string ParentFieldName { get; set; }
        /// <summary>
        /// The empty setter discards any assigned value, so this always reflects the dictionary
        /// entry named by KeyFieldName, or null if there is none.
        /// </summary>
        [DataMember(Name = "KeyValue")]
        public object KeyValue { get { return GetValue(KeyFieldName); } private set {} }
        [DataMember(Name = "ParentValue")]
        public object ParentValue { get { return GetValue(ParentFieldName); } private set { } }
        [DataMember(Name = "LotCriteriaMarkVotings")]
        public ObservableCollection<LotCriteriaMarkVoting> LotCriteriaMarkVotings { get; set; }           
        [DataMember(Name = "Columns")]
        public string[] Columns { get { return dictionary.Keys.ToArray(); } private set {} }        
        [DataMember(Name = "Count")]
        public int Count { get { return dictionary.Count; } private set { } }
        [DataMember(Name = "dictionary")]
        private Dictionary<string, object> dictionary = new Dictionary<string, object>();

        public CriteriasCollection() { }

        public void SetValue(string propertyName, object value)
        {
            TrySetMember(new SetMemberValueBinder(propertyName), value);
        }

        public object GetValue(string propertyName)
        {
            // If the name is absent, TryGetMember leaves result null, so GetValue returns null for
            // unknown names.
            object result = null;
            TryGetMember(new GetMemberValueBinder(propertyName), out result);
            return result;
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            string name = binder.Name;
            return dictionary.TryGetValue(name, out result);
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            // The indexer replaces an existing entry instead of throwing, and the event fires even
            // if the value is unchanged.
            dictionary[binder.Name] = value;
            NotifyPropertyChanged(binder.Name);
            return true;
        }
        
        void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(info));
        }

        public CriteriasCollection(Stream stream) : this(new BinaryReader(stream)) { }

        public CriteriasCollection(BinaryReader br)
        {
            // Reads exactly what Write produces: all keys first, then one flag and value per key
            // in the same order.
            int count = br.ReadInt32();            
            List<string> keys = new List<string>();
            for (int i = 0; i < count; i++)
            {
                keys.Add(br.ReadString());
            }
            for (int i = 0; i < count; i++)
            {                
                bool isCritMarkValues = br.ReadBoolean();
                // Dictionary.Add throws if the stream holds the same key twice.
                if (isCritMarkValues)
                    dictionary.Add(keys[i], new CriteriaMarkValues(br));
                else
                    dictionary.Add(keys[i], br.ReadString());
            }
        }

        public void Write(Stream stream) { Write(new BinaryWriter(stream)); }

        public void Write(BinaryWriter bw)
        {
            bw.Write(Count);
            foreach (string key in Columns)
            {
                bw.Write(key);
            }
            // Dictionary.Values enumerates in the same order as Keys, so the value written at
            // position i belongs to key i.
            foreach (object colVal in dictionary.Values)
            {
                bool isCritMarkValues = (colVal is CriteriaMarkValues);
                bw.Write(isCritMarkValues);
                if (isCritMarkValues)
                    (colVal as CriteriaMarkValues).Write(bw);
                else
                    bw.Write((colVal ?? string.Empty).ToString());
            }            
        }
    }
}
