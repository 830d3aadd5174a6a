/*
 * Describes a report definition with display fields, a database edit state, a list of permission
 * ints and an ordered collection of parameters, and stores it with BinaryWriter and BinaryReader.
 * Write emits the report's own fields, then a permission count and the values. It then hands the
 * same stream to the parameter collection, which writes one record per parameter and ends with a
 * "=" string. The stream constructors read back in that same order. The copy constructor builds
 * fresh parameter objects. The collection keeps a list for order and a ListDictionary keyed by
 * name for lookup, and each method that changes it updates both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Velvotra.Serialization;
using System.IO;

namespace Velvotra.Admin
{
    [DataContract]
    public class VirtualReport : Velvotra.Serialization.ISerializable
    {
        [DataMember(Name="Id")]
        public int Id { get; set; }
        [DataMember(Name="Name")]
        public string Name { get; set; }
        [DataMember(Name="Title")]
        public string Title { get; set; }
        [DataMember(Name="Description")]
        public string Description { get; set; }
        [DataMember(Name="Path")]
        public string Path { get; set; }
        [DataMember(Name="Hidden")]
        public bool Hidden { get; set; }
        [DataMember(Name="Tough")]
        public bool Tough { get; set; }
        [DataMember(Name="FormatName")]
        public string FormatName { get; set; }
        /// <summary>
        /// The private constructor starts this at "", and Write passes it to BinaryWriter without a
        /// null guard.
        /// </summary>
        [DataMember(Name="VerifyQuery")]
        public string VerifyQuery{ get; set; }

        [DataMember(Name="State")]
        public DbState State { get; set; }
        /// <summary>
        /// Written as a count followed by each int. A null array is written as count 0.
        /// </summary>
        [DataMember(Name="Permissions")]
        public int[] Permissions { get; set; }
        /// <summary>
        /// The data member is named "Parameters" but holds ReportFullName. ReportFullName is not
        /// part of the binary layout, and the Parameters collection is not a data member.
        /// </summary>
        [DataMember(Name="Parameters")]
        public string ReportFullName { get; set; }

        /// <summary>
        /// Every constructor assigns this property, so it is not null after construction.
        /// </summary>
        public VirtualReportParameterCollection Parameters { get; private set; }

        /// <summary>
        /// Write stores the state as a single byte, matching ReadByte in the stream constructor.
        /// </summary>
        public enum DbState : Byte 
        {
            None    = 0, 	// Измененных элементов нет
            Added   = 1,   	// Добавлен новый элемент
            Removed = 2,   	// Удален существующий элемент
            Modified= 3		// изменен существующий элемент      
        }

        #region ISerializable Members

        /// <summary>
        /// An explicit interface implementation, so it is reached only through a cast to
        /// Velvotra.Serialization.ISerializable. Title, Description, Path and FormatName are
        /// written as "" when null, so a round trip turns null into an empty string. A null Name or
        /// VerifyQuery makes BinaryWriter throw.
        /// </summary>
        void Velvotra.Serialization.ISerializable.Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);

            writer.Write(Id);
            writer.Write(Name);
            writer.Write(Title ?? "");
            writer.Write(Description ?? "");
            writer.Write(Path ?? "");
            writer.Write((Byte)State);
            writer.Write(Hidden);
            writer.Write(Tough);
            writer.Write(FormatName ?? String.Empty);
            writer.Write(VerifyQuery);
            // Because null is written as count 0, it reads back as an empty array, not null.
            if(Permissions == null) {
            	writer.Write(0);
            } else {
            	writer.Write(Permissions.Length);
	            for(int i = 0; i < Permissions.Length; i++)
	            	writer.Write(Permissions[i]);
            }
            ((Velvotra.Serialization.ISerializable)Parameters).Write(stream);
        }

        #endregion


        /// <summary>
        /// Gives each instance an empty VerifyQuery and an empty parameter collection. Both
        /// constructors that take values chain here.
        /// </summary>
        private VirtualReport()
        {
            VerifyQuery = "";
            Parameters = new VirtualReportParameterCollection();
        }

        /// <summary>
        /// State starts as None and Permissions as null; Write stores the null array as count 0.
        /// </summary>
        public VirtualReport(Int32 id, String name, String title)
            : this()
        {
            Id = id;
            Name = name;
            Title = title;
        }

        /// <summary>
        /// Permissions is shared rather than cloned, so both reports refer to the same int array.
        /// Each parameter is rebuilt as a new object, and the new objects keep the default Index of
        /// -1.
        /// </summary>
        public VirtualReport(VirtualReport source)
            : this()
        {
            Id = source.Id;
            Description = source.Description;
            Name = source.Name;
            Path = source.Path;
            State = source.State;
            Title = source.Title;
            Hidden = source.Hidden;
            Tough = source.Tough;
            FormatName = source.FormatName;
            Permissions = source.Permissions;
            VerifyQuery = source.VerifyQuery;

            // This replaces the empty collection made by the private constructor. Enumeration
            // follows list order, so the copies keep the source order.
            Parameters = new VirtualReportParameterCollection();
            foreach (VirtualReportParameter param in source.Parameters)
            {
                VirtualReportParameter prm = new VirtualReportParameter(param.Name, param.Description, param.Type);
                prm.Depends = param.Depends;
                prm.Query = param.Query ?? String.Empty;
                prm.Searchable = param.Searchable;
                prm.Required = param.Required;
                prm.IsComboBox = param.IsComboBox;
                Parameters.Add(prm);
            }
        }

		/// <summary>
		/// Reads fields in exactly the order Write wrote them. This constructor sets VerifyQuery
		/// and Parameters itself because it does not chain to the private constructor.
		/// </summary>
		public VirtualReport(Stream stream)
		{
			BinaryReader reader = new BinaryReader(stream);
				
			Id = reader.ReadInt32();
			Name = reader.ReadString();
			Title = reader.ReadString();
			Description = reader.ReadString();
			Path = reader.ReadString();
			State = (DbState)reader.ReadByte();
			Hidden = reader.ReadBoolean();
			Tough = reader.ReadBoolean();
			FormatName = reader.ReadString();
			VerifyQuery = reader.ReadString();
			// A count of zero gives an empty array. A negative count is rejected before any
			// entries are read.
			int pl = reader.ReadInt32();
			if (pl < 0)
				throw new InvalidDataException("Negative permission count in stream");
			List<int> permissions = new List<int>();
			for(int i = 0; i < pl; i++) {
				permissions.Add(reader.ReadInt32());
			}
			Permissions = permissions.ToArray();
			// The collection continues reading from the same stream, right after the permission
			// ints.
			Parameters = new VirtualReportParameterCollection(stream);
		}
	}

	/// <summary>
	/// All three constructor arguments must be non-null. Afterwards, the Description, Type, Depends
	/// and Query setters turn null into "", while the Name setter stores null as given.
	/// </summary>
	public sealed class VirtualReportParameter
    {
        public VirtualReportParameter(String name, String description, String type)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            if (description == null)
            {
                throw new ArgumentNullException("description");
            }
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            _name = name;
            _descr = description;
            _type = type;
        }

        [DataMember(Name="_searchable")]    // Будем ли мы разрешать пользователю изменение значения параметра
        private Boolean _searchable = false;
        [DataMember(Name="_name")]
        private String _name = String.Empty;
        [DataMember(Name="_descr")]
        private String _descr = String.Empty;
        [DataMember(Name="_type")]
        private String _type = String.Empty;
        [DataMember(Name="_depends")]       // Содержит параметры, которые необходимо ввести прежде, чем сюда вводить значение параметра
        private String _depends = String.Empty;
        [DataMember(Name="_required")]
        private Boolean _required = true;   // Является ли данный параметр обязательным
        [DataMember(Name="_query")]         // Содержит SQL-запрос для выборки значений параметра
        private String _query = String.Empty;
        /// <summary>
        /// Stays -1 unless a caller sets it. Neither the binary Write nor the stream constructor
        /// carries it.
        /// </summary>
        [DataMember(Name="_index")]
        private Int32 _index = -1;

        /// <summary>
        /// Имя параметра должно совпадать с именем, используемым в SQL-запросе (напр., @date)
        /// </summary>
        [DataMember(Name="Name")]
        public String Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Описание параметра должно быть предельно понятным, т.к. оно будет отображаться
        /// пользователю, напр., "Дата рождения"
        /// </summary>
        [DataMember(Name="Description")]
        public String Description
        {
            get { return _descr; }
            set { _descr = value ?? String.Empty; }
        }

        /// <summary>
        /// Тип параметра должен будет использоваться на стороне клиента при формировании
        /// необходимого контрола, напр. "DateTime" или "String".
        /// Тип может принадлежать одному из классов FastDBMeta.Types.OdbcType, SqlDbType.
        /// </summary>
        [DataMember(Name="Type")]
        public String Type
        {
            get { return _type; }
            set { _type = value ?? String.Empty; }
        }

        /// <summary>
        /// Какие параметры необходимо ввести прежде этого, разделяются запятой, напр., "@param1, @param2"
        /// </summary>
        [DataMember(Name="Depends")]
        public String Depends
        {
            get { return _depends; }
            set { _depends = value ?? String.Empty; }
        }

        /// <summary>
        /// SQL-запрос для формирования множества значений параметра, напр.,
        /// "SELECT ord AS ident, name AS choice FROM tblCars ORDER BY ord DESC" или пустая строка,
        /// если множество параметров формировать не нужно.
        /// </summary>
        [DataMember(Name="Query")]
        public String Query
        {
            get { return _query; }
            set { _query = value ?? String.Empty; }
        }

        /// <summary>
        /// Является ли данный параметр доступным для изменения пользователем
        /// </summary>
        [DataMember(Name="Searchable")]
        public Boolean Searchable
        {
            get { return _searchable; }
            set { _searchable = value; }
        }

        /// <summary>
        /// Является ли данный параметр обязательным при формировании и отображении отчета
        /// </summary>
        [DataMember(Name="Required")]
        public Boolean Required
        {
            get { return _required; }
            set { _required = value; }
        }

        [DataMember(Name="Index")]
        public Int32 Index
        {
            get { return _index; }
            set { _index = value; }
        }

        /// <summary>
        /// An auto-property that defaults to false. It is the last value of each record in the
        /// binary layout.
        /// </summary>
        [DataMember(Name="IsComboBox")]
 		public Boolean IsComboBox { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// Keeps the same parameter objects both in a List, for order and index access, and in a
    /// ListDictionary keyed by Name, for lookup. The two must hold the same items for name lookups
    /// and enumeration to agree.
    /// </summary>
    public sealed class VirtualReportParameterCollection :  System.Collections.IEnumerable, 
															Velvotra.Serialization.ISerializable,
															System.Collections.IList, System.Collections.ICollection
    {
        public int Add(VirtualReportParameter parameter)
        {
            // The dictionary is filled first, so a duplicate or null name throws before the list
            // changes. The method returns the new item's list index.
            _dict.Add(parameter.Name, parameter);
            _list.Add(parameter);
            return _list.Count - 1;
        }

        public VirtualReportParameter this[String name]
        {
            // ListDictionary returns null for an unknown key, so an unknown name gives null rather
            // than an exception.
            get { return (VirtualReportParameter)_dict[name]; }
        }

        public Boolean Contains(String name)
        {
            // Looks the name up in the dictionary, and a null name makes ListDictionary throw.
            return _dict.Contains(name);
        }

        [DataMember(Name="Count")]
        public Int32 Count
        {
            get { return _list.Count; }
            private set { }
        }

        [DataMember(Name="_dict")]
        private System.Collections.Specialized.ListDictionary _dict = new System.Collections.Specialized.ListDictionary();
        private System.Collections.Generic.List<VirtualReportParameter> _list = new List<VirtualReportParameter>();

        #region IEnumerable implementation
        /// <summary>
        /// Enumerates the list, so the order is the order of Add and Insert calls. Write and the
        /// copy constructor follow this order.
        /// </summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            return _list.GetEnumerator();
        }
        #endregion


        public VirtualReportParameterCollection()
        {
        }

        #region IList Members

        int System.Collections.IList.Add(object value)
        {
            // The `is` test is false for null, so null is rejected with ArgumentException like any
            // other type.
            if (value is VirtualReportParameter)
            {
                return Add((VirtualReportParameter)value);
            }
            throw new ArgumentException("Value must be VirtualReportParameter", "value");
        }

        void System.Collections.IList.Clear()
        {
            _dict.Clear();
            _list.Clear();
        }

        bool System.Collections.IList.Contains(object value)
        {
            if (value is VirtualReportParameter)
            {
                // List.Contains compares parameter objects, not names; Contains(string) tests a
                // name.
                return _list.Contains((VirtualReportParameter)value);
            }
            throw new ArgumentException("Value must be VirtualReportParameter", "value");
        }

        public int IndexOf(object value)
        {
            if (value is VirtualReportParameter)
            {
                return _list.IndexOf((VirtualReportParameter)value);
            }
            throw new ArgumentException("Value must be VirtualReportParameter", "value");
        }

        /// <summary>
        /// The dictionary has no order, so only the list reflects the position given by index.
        /// </summary>
        public void Insert(int index, object value)
        {
            if (value is VirtualReportParameter)
            {
                VirtualReportParameter parameter = (VirtualReportParameter)value;
                _list.Insert(index, parameter);
                _dict.Add(parameter.Name, parameter);
            }
            else
            {
                throw new ArgumentException("Value must be VirtualReportParameter", "value");
            }
        }

        bool System.Collections.IList.IsFixedSize
        {
            get { return false; }
        }

        bool System.Collections.IList.IsReadOnly
        {
            get { return false; }
        }

        void System.Collections.IList.Remove(object value)
        {
            if (value is VirtualReportParameter)
            {
                VirtualReportParameter parameter = (VirtualReportParameter)value;
                // The item is removed from the list by object and from the dictionary by its Name.
                _list.Remove(parameter);
                _dict.Remove(parameter.Name);
            }
            else
            {
                throw new ArgumentException("Value must be VirtualReportParameter", "value");
            }
        }

        public void RemoveAt(int index)
        {
            // The item is read first so its name can be removed from the dictionary. An index out
            // of range throws before anything changes.
            VirtualReportParameter parameter = _list[index];
            _dict.Remove(parameter.Name);
            _list.RemoveAt(index);
        }

        public VirtualReportParameter this[int index]
        {
            get
            {
                return _list[index];
            }
            set
            {
                // Swaps the dictionary key from the old item's name to the new one's, so a lookup
                // by the old name returns null afterwards.
                VirtualReportParameter parameter = (VirtualReportParameter)_list[index];
                _list[index] = value;
                _dict.Remove(parameter.Name);
                _dict.Add(value.Name, value);
            }
        }

        object System.Collections.IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                // The cast throws InvalidCastException when the value is not a
                // VirtualReportParameter.
                this[index] = (VirtualReportParameter)value;
            }
        }

        #endregion

        public void Clear()
        {
            _list.Clear();
            _dict.Clear();
        }

        #region ICollection Members

        bool System.Collections.ICollection.IsSynchronized
        {
            get { return _dict.IsSynchronized; }
        }

        void System.Collections.ICollection.CopyTo(Array array, int index)
        {
            // Copies only into a VirtualReportParameter array; for any other array type, the call
            // returns without copying.
            if (array is VirtualReportParameter[])
            {
                _list.CopyTo(array as VirtualReportParameter[], index);
            }
        }

        object System.Collections.ICollection.SyncRoot
        {
            get { return null; }
        }

        #endregion

        #region ISerializable Members

        void Velvotra.Serialization.ISerializable.Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            // Each record is name, type, description, depends, query and three flags. Type comes
            // before description here, and the reader uses the same order.
            foreach (VirtualReportParameter parameter in _list)
            {
                writer.Write(parameter.Name);
                writer.Write(parameter.Type);
                writer.Write(parameter.Description);
                writer.Write(parameter.Depends);
                writer.Write(parameter.Query);
                writer.Write(parameter.Searchable);
                writer.Write(parameter.Required);
 				writer.Write(parameter.IsComboBox);
            }
            // The "=" string marks the end of the list, so no count is written.
            writer.Write("=");
        }

        #endregion

        public VirtualReportParameterCollection(Stream stream)
		{
			BinaryReader reader = new BinaryReader(stream);
			// Reads records until a name equal to "=" appears. A stream that ends without that
			// marker makes ReadString throw EndOfStreamException.
			while(true) {
				String name = reader.ReadString();
				if(name == "=") break;
				String type = reader.ReadString();
				String descr = reader.ReadString();
				// The stream holds type before description, but the constructor takes name,
				// description, type, which is why both are read into locals first.
				VirtualReportParameter param = new VirtualReportParameter(
					name, descr, type);
				param.Depends = reader.ReadString();
				param.Query = reader.ReadString();
				param.Searchable = reader.ReadBoolean();
				param.Required = reader.ReadBoolean();
 				param.IsComboBox = reader.ReadBoolean();
				// Add throws on a repeated name, so a stream with duplicate names fails partway
				// through reading.
				Add(param);
			}
		}
    }
}
