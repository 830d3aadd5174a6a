/*
 * Holds one document attribute record and keeps three views of it in step: DataContract members, a
 * hand-written binary format and SQL command parameters. The binary format is the base class
 * fields followed by ReadUniform/WriteUniform, which must list the same fields in the same order.
 * CreateFullCopyForEdit and ApplyChangesFromEditingCopy build an edit buffer by writing one
 * instance to a memory stream and reading it into another. Most property setters mark the record
 * changed only when the value really differs, and then raise a "Self" notification followed by the
 * property's own name, so bindings to the whole object refresh as well.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Velvotra.Common;
using Velvotra.Serialization;
using static Velvotra.Common.Constants;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class Attributes : BaseDataClass, Velvotra.Serialization.ISerializable, INotifyPropertyChanged, ISerializableListItem
    {
        #region members
        /// <summary>
        /// Numeric fields start at -1 and strings at empty, so a freshly constructed record is
        /// distinguishable from one read from a stream or database row.
        /// </summary>
        [DataMember(Name = "_attributeId")] private int _attributeId = -1;
        [DataMember(Name = "_fieldName")] private string _fieldName = string.Empty;
        [DataMember(Name = "_fullName")] private string _fullName = string.Empty;
        [DataMember(Name = "_name")] private string _name = string.Empty;
        [DataMember(Name = "_parent")] private int _parent = -1;
        [DataMember(Name = "_rezume")] private string _rezume = string.Empty;
        [DataMember(Name = "_sort")] private int _sort = -1;
        [DataMember(Name = "_sortFromCross")] private int _sortFromCross = -1;
        [DataMember(Name = "_visible")] private bool _visible = true;
        /// <summary>
        /// The four dictionaries stay null on a new instance; ReadUniform replaces a missing one
        /// with an empty dictionary. The tooltip looks up _attribEnums_sys_NoSend by the keys of
        /// _attribEnums.
        /// </summary>
        [DataMember(Name = "_attribEnums")] private Dictionary<string, string> _attribEnums = null;

        [DataMember(Name = "_attribEnums_sys_NoSend")]
        private Dictionary<string, bool> _attribEnums_sys_NoSend = null;

        [DataMember(Name = "_attribEnums_FieldName")]
        private Dictionary<string, string> _attribEnums_FieldName = null;

        [DataMember(Name = "_attribEnums_IsEnabled")]
        private Dictionary<string, bool> _attribEnums_IsEnabled = null;

        [DataMember(Name = "_isChanged")]
        private bool _isChanged = false;

        [DataMember(Name = "_isDeleted")]
        private bool _isDeleted = false;

        [DataMember(Name = "_readOnly")]
        private bool _readOnly = false;
        [DataMember(Name = "_usedByEisIntegration")]
        private bool _usedByEisIntegration = false;
        [DataMember(Name = "_usedByEisIntegrationComment")]
        private string _usedByEisIntegrationComment = null;

        [DataMember(Name = "_type")] 
        private int _type = 0;

        [DataMember(Name="_dependentFake_Preference_Id")]
        private int? _dependentFake_Preference_Id = null;

        /// <summary>
        /// Set only by CreateFullCopyForEdit; ApplyChangesFromEditingCopy reads from it, so that
        /// call must come first or it dereferences null.
        /// </summary>
        private Attributes _internalCopyForEdit = null;
        public Attributes FullCopyForEdit => _internalCopyForEdit;

        /// <summary>
        /// Exists so OnPropertyChanged can announce a change of the object as a whole under the
        /// name "Self".
        /// </summary>
        public Attributes Self => this;
        #endregion members


        public Attributes()
        {
        }


        public Attributes(Stream stream)
        {
            Read(stream);
        }


        /// <summary>
        /// The base part is read from the stream first, then ReadUniform continues with _reader, so
        /// the attribute fields must follow the base fields directly in the stream.
        /// </summary>
        public override void Read(Stream stream)
        {
            base.Read(stream);
            ReadUniform(_reader);
        }


        public override void Read(BinaryReader _reader)
        {
            base.Read(_reader);
            ReadUniform(_reader);
        }


        /// <summary>
        /// Read order must match WriteUniform field for field; inserting a field in one and not the
        /// other shifts every later value. _sortFromCross and ParentName are not in this format, so
        /// they keep whatever value the target instance already had.
        /// </summary>
        private void ReadUniform(BinaryReader _reader)
        {
            _attributeId = _reader.ReadInt32();
            _type = _reader.ReadInt32();
            _name = _reader.ReadString();
            _parent = _reader.ReadInt32();
            _fieldName = _reader.ReadString();
            _visible = _reader.ReadBoolean();
            _dependentFake_Preference_Id = IOUtils.ReadNullableInt32(_reader);
            _rezume = _reader.ReadString();
            _fullName = _reader.ReadString();
            _sort = _reader.ReadInt32();
            _readOnly = _reader.ReadBoolean();
            _usedByEisIntegration = _reader.ReadBoolean();
            _usedByEisIntegrationComment = IOUtils.ReadNullableString(_reader);
            // A null dictionary from the stream becomes an empty one, so after a read AttribEnums
            // and the tooltip never see null dictionaries.
            _attribEnums = GetDictionaryString_StringFromStream(_reader) ?? new Dictionary<string, string>();
            _attribEnums_sys_NoSend = GetDictionaryString_BoolFromStream(_reader) ?? new Dictionary<string, bool>();
            _attribEnums_FieldName = GetDictionaryString_StringFromStream(_reader) ?? new Dictionary<string, string>();
            _attribEnums_IsEnabled = GetDictionaryString_BoolFromStream(_reader) ?? new Dictionary<string, bool>();
            // Change and delete flags travel with the data, so an edit copy keeps the pending
            // state of its source.
            _isChanged = _reader.ReadBoolean();
            _isDeleted = _reader.ReadBoolean();
        }


        /// <summary>
        /// Each call replaces the previous edit copy with a new instance; edits on the copy do not
        /// touch this record until ApplyChangesFromEditingCopy. Because the copy is new, its
        /// SortFromCross is -1 and ParentName is null.
        /// </summary>
        public Attributes CreateFullCopyForEdit()
        {
            _internalCopyForEdit = new Attributes();
            CopyData(this, _internalCopyForEdit);
            return _internalCopyForEdit;
        }


        /// <summary>
        /// Passing null means "every property" to listeners; OnPropertyChanged raises "Self" first
        /// and then this null-named event.
        /// </summary>
        public void ApplyChangesFromEditingCopy()
        {
            CopyData(_internalCopyForEdit, this);
            OnPropertyChanged(null);
        }


        /// <summary>
        /// Round-trips through the binary format, so only the fields written by WriteUniform and
        /// the base class are copied.
        /// </summary>
        private void CopyData(Attributes source, Attributes target)
        {
            using (var stream = new MemoryStream())
            {
                source.Write(stream);
                // Write leaves the position at the end of the data; without rewinding, Read would
                // start at the end of the stream.
                stream.Position = 0;
                target.Read(stream);
            }
        }


        /// <summary>
        /// Not part of the binary format or the SQL parameters; it exists only for the
        /// DataContract.
        /// </summary>
        [DataMember(Name = "ParentName")] public string ParentName { get; set; }


        /// <summary>
        /// Unlike the other setters, this one raises a notification without setting _isChanged.
        /// </summary>
        [DataMember(Name = "SortFromCross")]
        public int SortFromCross
        {
            get { return _sortFromCross; }

            set
            {
                if (_sortFromCross != value)
                {
                    _sortFromCross = value;
                    OnPropertyChanged(nameof(SortFromCross));
                }
            }
        }

        /// <summary>
        /// Pattern shared by the tracked setters: assigning the current value does nothing, so
        /// IsChanged stays false; a different value sets IsChanged and notifies.
        /// </summary>
        [DataMember(Name = "AttributeId")]
        public int AttributeId
        {
            get { return _attributeId; }

            set
            {
                if (_attributeId != value)
                {
                    _isChanged = true;
                    _attributeId = value;
                    OnPropertyChanged(nameof(AttributeId));
                }
            }
        }
        
        
        /// <summary>
        /// Writes go through Type, so the enum form gets the same change tracking and notification.
        /// </summary>
        public Document_Attrib_Types TypeEnum
        {
	        get => (Document_Attrib_Types)Type;
	        set => Type = (int) value;
        }
        
        [DataMember(Name = "Type")]
        public int Type
        {
            get { return _type; }

            set
            {
                if (_type != value)
                {
                    _isChanged = true;
                    _type = value;
                    OnPropertyChanged(nameof(Type));
                }
            }
        }


        [DataMember(Name = "Name")]
        public string Name
        {
            get { return _name; }

            set
            {
                // String != compares contents, so assigning an equal string with a different
                // reference is not a change.
                if (_name != value)
                {
                    _isChanged = true;
                    _name = value;
                    OnPropertyChanged(nameof(Name));
                }
            }
        }


        [DataMember(Name = "Parent")]
        public int Parent
        {
            get { return _parent; }

            set
            {
                if (_parent != value)
                {
                    _isChanged = true;
                    _parent = value;
                    OnPropertyChanged(nameof(Parent));
                }
            }
        }


        [DataMember(Name = "FieldName")]
        public string FieldName
        {
            get { return _fieldName; }

            set
            {
                if (_fieldName != value)
                {
                    _isChanged = true;
                    _fieldName = value;
                    OnPropertyChanged(nameof(FieldName));
                }
            }
        }


        [DataMember(Name = "Visible")]
        public bool Visible
        {
            get { return _visible; }

            set
            {
                if (_visible != value)
                {
                    _isChanged = true;
                    _visible = value;
                    OnPropertyChanged(nameof(Visible));
                }
            }
        }
        
        
        [DataMember(Name = "DependentFake_Preference_Id")]
        public int? DependentFake_Preference_Id
        {
            get { return _dependentFake_Preference_Id; }

            set
            {
                if (_dependentFake_Preference_Id != value)
                {
                    _isChanged = true;
                    _dependentFake_Preference_Id = value;
                    OnPropertyChanged(nameof(DependentFake_Preference_Id));
                }
            }
        }
        /// <summary>
        /// True whenever an id is present, including 0.
        /// </summary>
        public bool IsDependentFake => DependentFake_Preference_Id.HasValue;


        [DataMember(Name = "Rezume")]
        public string Rezume
        {
            get { return _rezume; }

            set
            {
                if (_rezume != value)
                {
                    _isChanged = true;
                    _rezume = value;
                    OnPropertyChanged(nameof(Rezume));
                }
            }
        }


        [DataMember(Name = "FullName")]
        public string FullName
        {
            get { return _fullName; }

            set
            {
                if (_fullName != value)
                {
                    _isChanged = true;
                    _fullName = value;
                    OnPropertyChanged(nameof(FullName));
                }
            }
        }


        [DataMember(Name = "Sort")]
        public int Sort
        {
            get { return _sort; }

            set
            {
                if (_sort != value)
                {
                    _isChanged = true;
                    _sort = value;
                    OnPropertyChanged(nameof(Sort));
                }
            }
        }


        [DataMember(Name = "ReadOnly")]
        public bool ReadOnly
        {
            get { return _readOnly; }

            set
            {
                if (_readOnly != value)
                {
                    _isChanged = true;
                    _readOnly = value;
                    OnPropertyChanged(nameof(ReadOnly));
                }
            }
        }

        /// <summary>
        /// Not a DataMember and neither tracked nor notified, but still written to and read from
        /// the binary format.
        /// </summary>
        public bool UsedByEisIntegration
        {
            get { return _usedByEisIntegration; }

            set
            {
                _usedByEisIntegration = value;
            }
        }
        public string UsedByEisIntegrationComment
        {
            get { return _usedByEisIntegrationComment; }

            set
            {
                _usedByEisIntegrationComment = value;
            }
        }

        /// <summary>
        /// Raising "Self" makes OnPropertyChanged send a single event with a null property name.
        /// </summary>
        [DataMember(Name = "IsChanged")]
        public bool IsChanged
        {
            get { return _isChanged; }

            set
            {
                _isChanged = value;
                OnPropertyChanged("Self");
            }
        }

        /// <summary>
        /// Changes only through Read (and so CopyData) or AcceptChanges; the private setter ignores
        /// the value.
        /// </summary>
        [DataMember(Name = "IsDeleted")]
        public bool IsDeleted
        {
            get { return _isDeleted; }

            private set
            {
            }
        }




        /// <summary>
        /// Keys of the inner dictionary, or an empty array when it is null. The dictionary setters
        /// below compare references, so editing a dictionary in place neither sets IsChanged nor
        /// notifies.
        /// </summary>
        public string[] AttribEnums
        {
            get => AttribEnumValueInner?.Keys.Select(x => x).ToArray() ?? new string[] { };
        }
        [DataMember(Name = "AttribEnumValueInner")]
        public Dictionary<string, string> AttribEnumValueInner  // внутренняя Dict AttribEnums 
        {
            get { return _attribEnums; }

            set
            {
                if (_attribEnums != value)
                {
                    _isChanged = true;
                    _attribEnums = value;
                    OnPropertyChanged(nameof(AttribEnums));
                }
            }
        }


        [DataMember(Name = "AttribEnumValue_sys_NoSend")]
        public Dictionary<string, bool> AttribEnumValue_sys_NoSend  // внутренняя Dict AttribEnumValue_sys_NoSend 
        {
            get { return _attribEnums_sys_NoSend; }

            set
            {
                if (_attribEnums_sys_NoSend != value)
                {
                    _isChanged = true;
                    _attribEnums_sys_NoSend = value;
                    OnPropertyChanged(nameof(AttribEnums));
                }
            }
        }


        [DataMember(Name = "AttribEnumValue_FieldName")]
        public Dictionary<string, string> AttribEnumValue_FieldName  // внутренняя Dict AttribEnumValue_FieldName 
        {
            get { return _attribEnums_FieldName; }

            set
            {
                if (_attribEnums_FieldName != value)
                {
                    _isChanged = true;
                    _attribEnums_FieldName = value;
                    OnPropertyChanged(nameof(AttribEnums));
                }
            }
        }


        [DataMember(Name = "AttribEnumValue_IsEnabled")]
        public Dictionary<string, bool> AttribEnumValue_IsEnabled  // внутренняя Dict AttribEnumValue_IsEnabled 
        {
            get { return _attribEnums_IsEnabled; }

            set
            {
                if (_attribEnums_IsEnabled != value)
                {
                    _isChanged = true;
                    _attribEnums_IsEnabled = value;
                    OnPropertyChanged(nameof(AttribEnums));
                }
            }
        }


        /// <summary>
        /// Replaces every "True"/"False" occurrence in the whole tooltip, keys and values included,
        /// plus the "sys_nosend" marker. A null tooltip short-circuits the whole chain to null.
        /// </summary>
        public string AttribEnumDictionaryToolTipRus => AttribEnumDictionaryToolTip?.Replace(bool.TrueString, true.ToRusString()).Replace(bool.FalseString, false.ToRusString())
	        .Replace("sys_nosend", "<Блокировать>");
        
        /// <summary>
        /// Null when either of the two dictionaries is null or the inner one is empty. Only the
        /// first 25 entries are shown, one per line. Each key (truncated to 75) gets
        /// "=&gt;sys_nosend" when its no-send flag is true, otherwise "=&gt;value" with the value
        /// shortened by TruncateAndRestCenter at 50, or nothing for a blank value. For
        /// {"A":"x","B":""} with no-send {"B":true} this gives "A=&gt;x" and "B=&gt;sys_nosend"
        /// joined by CRLF. The result is capped with Truncate(1000).
        /// </summary>
        public string AttribEnumDictionaryToolTip
        {
	        get {
		        if (AttribEnumValueInner == null || AttribEnumValue_sys_NoSend == null || AttribEnumValueInner.Count == 0)
		        {
			        return null;
		        }
		        const int cutStringInDictionary = 50;
		        const int cutLocatedLoenums = 25;
		        var res = string.Join("\r\n", AttribEnumValueInner?.Take(cutLocatedLoenums)
			        .Select(x => x.Key.Truncate(75) 
			         + (AttribEnumValue_sys_NoSend.ContainsKey(x.Key) && AttribEnumValue_sys_NoSend[x.Key] ? "=>sys_nosend" :
			                 (!string.IsNullOrWhiteSpace(x.Value) ? "=>" + x.Value?.TruncateAndRestCenter(cutStringInDictionary) : "")
				         )
			        )
			        .ToArray()) ?? null;
		        return res?.Truncate(1000);
	        }
        }

        public override string ToString()
        {
            // Name is cut to 10 characters to keep the text short in lists and logs.
            return $"{_name?.Truncate(10)}({_fieldName}), type={Type}";
        }


        #region BaseDataClass

        /// <summary>
        /// Clears both flags directly, without raising any notification.
        /// </summary>
        public void AcceptChanges()
        {
            _isChanged = false;
            _isDeleted = false;
        }


        /// <summary>
        /// Parameter names must match the command text used by the caller; the id is added only
        /// when addId is true. Dictionaries, the dependent preference id, the integration fields
        /// and SortFromCross are not sent.
        /// </summary>
        public void FillSqlCommandParametrs(SqlCommand command, bool addId)
        {
            if (addId)
            {
                command.Parameters.AddWithValue("@DocumentAttrib_Id", AttributeId);
            }

            command.Parameters.AddWithValue("@Type", Type);
            command.Parameters.AddWithValue("@Name", Name);
            command.Parameters.AddWithValue("@Parent", Parent);
            command.Parameters.AddWithValue("@FieldName", FieldName);
            command.Parameters.AddWithValue("@Visible", Visible);
            command.Parameters.AddWithValue("@Rezume", Rezume);
            command.Parameters.AddWithValue("@FullName", FullName);
            command.Parameters.AddWithValue("@Sort", Sort);

            command.Parameters.AddWithValue("@ReadOnly", ReadOnly);
        }


        /// <summary>
        /// Mirrors Read(Stream): base fields first, then WriteUniform through _writer.
        /// </summary>
        public override void Write(Stream stream)
        {
            base.Write(stream);
            WriteUniform(_writer);
        }


        public override void Write(BinaryWriter _writer)
        {
            base.Write(_writer);
            WriteUniform(_writer);
        }


        /// <summary>
        /// Null strings are written as empty, so a null Name or FieldName reads back as "". The
        /// integration comment and the dependent id use nullable writers, which keeps their null.
        /// </summary>
        private void WriteUniform(BinaryWriter _writer)
        {
            _writer.Write(_attributeId);
            _writer.Write(_type);
            _writer.Write(_name ?? string.Empty);
            _writer.Write(_parent);
            _writer.Write(_fieldName ?? string.Empty);
            _writer.Write(_visible);
            _writer.WriteNullable(_dependentFake_Preference_Id);
            _writer.Write(_rezume ?? string.Empty);
            _writer.Write(_fullName ?? string.Empty);
            _writer.Write(_sort);
            _writer.Write(_readOnly);
            _writer.Write(_usedByEisIntegration);
            _writer.WriteNullable(_usedByEisIntegrationComment);
            SetDictionaryString_StringToStream(_attribEnums, _writer);
            SetDictionaryString_BoolToStream(_attribEnums_sys_NoSend, _writer);
            SetDictionaryString_StringToStream(_attribEnums_FieldName, _writer);
            SetDictionaryString_BoolToStream(_attribEnums_IsEnabled, _writer);
            _writer.Write(_isChanged);
            _writer.Write(_isDeleted);
        }

        #endregion BaseDataClass

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// A "Self" request becomes one event with a null name. Any other name, null included,
        /// raises "Self" and then that name; setting Name, for example, raises "Self" and then
        /// "Name".
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName = null)
        {
            if (PropertyChanged != null && propertyName == nameof(Self))
            {
                PropertyChanged(this, new PropertyChangedEventArgs(null));
            }

            if (PropertyChanged != null && propertyName != nameof(Self))
            {
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Self)));
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region ISerializableListItem
        /// <summary>
        /// Builds a new instance from the stream and leaves this one unchanged, so it can act as a
        /// reader for list items.
        /// </summary>
        public ISerializableListItem OutRead(Stream stream)
        {
            return new Attributes(stream);
        }
        #endregion
    }
}
