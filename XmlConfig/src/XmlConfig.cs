/*
 * Provides a small XML settings framework. Each XConfig subclass owns one root element whose child
 * elements and attributes are mirrored in name-keyed lists, plus named nested configs kept in an
 * XConfigDictionary. Loading parses a file or node into those lists, then calls the subclass
 * AfterRead to pull typed values out and optionally load nested configs from matching child
 * elements. Writing calls Rebuild, which clears the lists, lets BeforeWrite refill them, and
 * serializes attributes, elements with optional preceding XML comments, and each nested config's
 * rebuilt node into a fresh XmlDocument. Typed reads go through XParser, whose regexes are built
 * by the first XConfig constructed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Reflection;
using System.ComponentModel.DataAnnotations;

namespace Velvotra.XmlConfig
{
	#region description & display

	/// <summary>
	/// Attribute carrying a display text and an optional help text, neither of which may be null.
	/// Help stays empty unless the two-argument constructor is used, and then HasHelp reports
	/// false.
	/// </summary>
	public class Description : Attribute
	{
		string _description;
		readonly string _help = string.Empty;

		public Description(string description)
		{
			if (description == null)
				throw new ArgumentNullException("description");

			_description = description;
		}

		public Description(string description, string help)
			: this(description)
		{
			if (help == null)
				throw new ArgumentNullException("help");

			_help = help;
		}

		public string Value
		{
			get { return _description; }
		}

		public string Help
		{
			get { return _help; }
		}

		public bool HasHelp
		{
			get { return _help != string.Empty; }
		}
	}

	public class Setting : Attribute
	{
		string _displayName = string.Empty;
		public Setting(string displayName)
		{
			_displayName = displayName;
		}

		public string Name
		{
			get { return _displayName; }
		}
	}

	public class UserConfig : Attribute
	{
		string _displayName = string.Empty;
		string _guid = string.Empty;

		public UserConfig(string displayName, string guid)
		{
			_displayName = displayName;
			_guid = guid;
		}

		public string Name
		{
			get { return _displayName; }
		}

		public string Guid
		{
			get { return _guid; }
		}
	}

	public class UserConfigWpfAttribute : Attribute
	{
		string _displayName = string.Empty;

		public UserConfigWpfAttribute(string displayName)
		{
			_displayName = displayName;
		}

		public string Name
		{
			get { return _displayName; }
		}
	}
	#endregion

	public static class DocumenationExtensions
	{
		/// <summary>
		/// Returns the Description of the first DisplayAttribute on the property, inherited ones
		/// included. It returns null when there is none or when reading the attributes throws.
		/// WriteElemets uses the result as XML comment text.
		/// </summary>
		public static string TryGetDisplayDescription(PropertyInfo propertyInfo)
		{
			string result = null;
			try
			{
				object[] attribs = propertyInfo.GetCustomAttributes(typeof(DisplayAttribute), true);
				if (attribs.Any())
				{
					result = (attribs[0] as DisplayAttribute).Description;
				}
			}
			catch (Exception)
			{
			}

			return result;
		}
	}

	/// <summary>
	/// A name/value pair for one XML attribute. Equality and the hash code use only the name, which
	/// lets XAttributeCollection.Add reject a second attribute with the same name even when the
	/// values differ.
	/// </summary>
	public class XAttribute
	{
		string _name;
		string _value;

		public XAttribute(XmlAttribute attribute)
		{
			_name = attribute.Name;
			_value = attribute.Value;
		}

		/// <summary>
		/// The value stays null here, and the typed getters then throw from XParser's Trim.
		/// </summary>
		public XAttribute(string name)
		{
			_name = name;
		}

		public XAttribute(string name, string value)
		{
			_name = name;
			_value = value;
		}

		public string Name
		{
			get { return _name; }
		}

		public string Value
		{
			get { return _value; }
			set { _value = value; }
		}

		public string GetString()
		{
			return _value;
		}

		/// <summary>
		/// The typed getters delegate to XParser, so text that fails its patterns yields 0 or false
		/// instead of throwing.
		/// </summary>
		public int GetInt32()
		{
			return XParser.Int32Parse(_value);
		}

		public decimal GetDecimal()
		{
			return XParser.DecimalParse(_value);
		}

		public bool GetBool()
		{
			return XParser.BoolParse(_value);
		}

		/// <summary>
		/// Appends to the document's root element, so the root must already exist. Rebuild creates
		/// it before calling this.
		/// </summary>
		public void AppendToDocument(XmlDocument document)
		{
			document.DocumentElement.Attributes.Append(ToXmlAttribute(document));
		}

		public XmlAttribute ToXmlAttribute(XmlDocument document)
		{
			XmlAttribute xmlAttribute = document.CreateAttribute(_name);
			xmlAttribute.Value = _value;
			return xmlAttribute;
		}

		public override bool Equals(object obj)
		{
			return obj is XAttribute && (obj as XAttribute).Name == Name;
		}

		public override string ToString()
		{
			return _value ?? string.Empty;
		}

		public override int GetHashCode()
		{
			return _name == null ? 0 : _name.GetHashCode();
		}
	}

	/// <summary>
	/// A growable array list of attributes in which only the first _size slots are live. Every
	/// lookup by name is a linear scan, and Add keeps names unique.
	/// </summary>
	public class XAttributeCollection : XCollection, IEnumerable, ICollection
	{
		XAttribute[] _items;

		public XAttributeCollection()
		{
			_items = new XAttribute[_defaultCapacity];
		}

		public XAttributeCollection(int capacity)
		{
			if (capacity < 0)
				throw new ArgumentOutOfRangeException("capacity");

			_items = new XAttribute[capacity];
		}

		public XAttribute this[int index]
		{
			get { return _items[index]; }
			set { _items[index] = value; }
		}

		/// <summary>
		/// The getter returns the first attribute with that name, or null. The setter only replaces
		/// an existing entry and throws ArgumentNullException when the name is absent, so SetValue
		/// is the way to add one.
		/// </summary>
		public XAttribute this[string name]
		{
			get
			{
				for (int i = 0; i < _size; ++i)
					if (_items[i].Name == name)
						return _items[i];

				return null;
			}
			set
			{
				for (int i = 0; i < _size; ++i)
					if (_items[i].Name == name)
					{
						_items[i] = value;
						return;
					}

				throw new ArgumentNullException("element name");
			}
		}

		public void RemoveAt(int index)
		{
			if (index < 0 || index >= _size)
				throw new ArgumentOutOfRangeException("index");

			// Shifts the later items left by one and clears the vacated last slot. Example: with
			// size 3, removing index 0 copies items 1..2 to slots 0..1 and nulls slot 2.
			_size--;
			if (index < _size)
			{
				Array.Copy(_items, index + 1, _items, index, _size - index);
			}
			_items[_size] = null;
		}

		/// <summary>
		/// The index may equal _size, which appends. Items from the index on shift right by one,
		/// after the array grows if it is full. Unlike Add, this does not check for an existing
		/// name.
		/// </summary>
		public void Insert(int index, XAttribute value)
		{
			if (index < 0 || index > _size)
				throw new ArgumentOutOfRangeException("index");

			if (_size == _items.Length) EnsureCapacity(_size + 1);
			if (index < _size)
			{
				Array.Copy(_items, index, _items, index + 1, _size - index);
			}
			_items[index] = value;
			_size++;
		}

		public void Remove(XAttribute value)
		{
			int index = IndexOf(value);
			if (index >= 0)
				RemoveAt(index);
		}

		/// <summary>
		/// A null argument searches the live range for an empty slot. Otherwise the match is by
		/// name through XAttribute.Equals.
		/// </summary>
		public bool Contains(XAttribute value)
		{
			if (value == null)
			{
				for (int i = 0; i < _size; i++)
					if (_items[i] == null)
						return true;

				return false;
			}
			else
			{
				for (int i = 0; i < _size; i++)
					if (value.Equals(_items[i]))
						return true;

				return false;
			}
		}

		public bool Contains(string name)
		{
			if (name == null)
				throw new ArgumentNullException("xml attribute name");

			for (int i = 0; i < _size; ++i)
				if (_items[i].Name == name)
					return true;

			return false;
		}

		public void Clear()
		{
			Array.Clear(_items, 0, _size);
			_size = 0;
		}

		public int IndexOf(XAttribute value)
		{
			return Array.IndexOf(_items, value, 0, _size);
		}

		/// <summary>
		/// Returns the slot the item was stored in. The same-name check runs before any growth, so
		/// a rejected duplicate leaves the collection unchanged.
		/// </summary>
		public int Add(XAttribute value)
		{
			if (Contains(value))
				throw new ArgumentException("An entry with the same name already exists");

			if (_size == _items.Length)
				EnsureCapacity(_size + 1);

			_items[_size] = value;
			return _size++;
		}

		/// <summary>
		/// Doubles the array, or uses the default of 16 when it is empty, but never grows to fewer
		/// than min slots. Example: with all 16 slots full, adding a 17th item sets Capacity to 32.
		/// </summary>
		void EnsureCapacity(int min)
		{
			if (_items.Length < min)
			{
				int newCapacity = (_items.Length == 0 ? _defaultCapacity : _items.Length * 2);
				if (newCapacity < min) newCapacity = min;
				Capacity = newCapacity;
			}
		}

		/// <summary>
		/// Setting a capacity below the live count throws. Setting 0 on an empty collection
		/// allocates the default 16 slots instead of an empty array.
		/// </summary>
		public virtual int Capacity
		{
			get { return _items.Length; }
			set
			{
				if (value != _items.Length)
				{
					if (value < _size)
						throw new ArgumentOutOfRangeException("value");

					if (value > 0)
					{
						XAttribute[] newItems = new XAttribute[value];
						if (_size > 0)
						{
							Array.Copy(_items, 0, newItems, 0, _size);
						}
						_items = newItems;
					}
					else
					{
						_items = new XAttribute[_defaultCapacity];
					}
				}
			}
		}

		public int Count
		{
			get { return _size; }
		}

		public void CopyTo(Array array, int index)
		{
			if ((array != null) && (array.Rank != 1))
				throw new ArgumentException();

			Array.Copy(_items, 0, array, index, _size);
		}

		public bool IsSynchronized
		{
			get { return false; }
		}

		public object SyncRoot
		{
			get { return null; }
		}

		/// <summary>
		/// The enumerator captures the array and count at this moment, so items added afterwards
		/// are not visited.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return new XAttributesListEnumerator(_items, _size);
		}

		/// <summary>
		/// A missing name gives the XCollection defaults: an empty string, 0, 0m, and false for
		/// GetBool.
		/// </summary>
		public string GetString(string name)
		{
			if (Contains(name))
				return this[name].GetString();

			return _defaultString;
		}

		public decimal GetDecimal(string name)
		{
			if (Contains(name))
				return this[name].GetDecimal();

			return _defaultDecimal;
		}

		public int GetInt32(string name)
		{
			if (Contains(name))
				return this[name].GetInt32();

			return _defaultInt32;
		}

		public bool GetBool(string name)
		{
			return Contains(name) && this[name].GetBool();
		}

		public void SetValue(string name, string value)
		{
			if (Contains(name))
			{
				this[name].Value = value;
			}
			else
			{
				this.Add(new XAttribute(name, value));
			}
		}

		/// <summary>
		/// Stores value.ToString(), so an enum is written by its member name; for example,
		/// CryptoSystem.RSA becomes "RSA", which CryptoSystemParser reads back. A null value
		/// throws.
		/// </summary>
		public void SetValue(string name, object value)
		{
			if (Contains(name))
			{
				this[name].Value = value.ToString();
			}
			else
			{
				this.Add(new XAttribute(name, value.ToString()));
			}
		}
	}

	/// <summary>
	/// Walks slots 0 to size-1 of the captured array. Current is only meaningful after MoveNext has
	/// returned true.
	/// </summary>
	public class XAttributesListEnumerator : IEnumerator
	{
		XAttribute[] _items;
		int _size;
		int _current = -1;

		public XAttributesListEnumerator(XAttribute[] items, int size)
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
			else
				return false;
		}
	}

	/// <summary>
	/// Holds the live count and the fallback values that the typed getters return when a name is
	/// missing.
	/// </summary>
	public abstract class XCollection
	{
		protected const bool _defaultBool = false;
		protected const int _defaultInt32 = 0;
		protected static readonly decimal _defaultDecimal = decimal.Zero;
		protected readonly string _defaultString = string.Empty;

		protected const int _defaultCapacity = 16;
		protected int _size;

		protected XCollection()
		{

		}
	}

	/// <summary>
	/// Base class for one settings node. A subclass implements AfterRead to copy values out of
	/// Elements and Attributes after loading, and BeforeWrite to put them back before serializing.
	/// </summary>
	public abstract class XConfig
	{
		protected string _rootNodeName;
		protected XmlNode _rootNode;
		protected XmlDocument _document;
		XElementCollection _elementsList;
		XAttributeCollection _attribsList;
		protected XConfigDictionary _subConfigs;

		protected abstract void BeforeWrite();
		protected abstract void AfterRead();

		/// <summary>
		/// The prefix goes in front of the root name. For example, prefix "Main" and root "Crypto"
		/// give the node name "MainCrypto", which is also the key under which a parent finds this
		/// config.
		/// </summary>
		protected XConfig(string rootName, string prefix)
			: this(string.Format("{0}{1}", prefix, rootName))
		{
		}

		protected XConfig(string rootName)
		{
			// Builds the XParser regexes on first construction, because every typed getter depends
			// on them.
			if (!XParser.IsInit)
				XParser.Init();

			_rootNodeName = rootName;
			_document = new XmlDocument();
			_subConfigs = new XConfigDictionary();

			_elementsList = new XElementCollection();
			_attribsList = new XAttributeCollection();
		}

		public XElementCollection Elements
		{
			get { return _elementsList; }
		}

		public XAttributeCollection Attributes
		{
			get { return _attribsList; }
		}

		public string Name
		{
			get { return _rootNodeName; }
		}

		/// <summary>
		/// Clearing _rootNode makes Read fall back to the file's root element. AfterRead runs only
		/// after both lists are filled.
		/// </summary>
		public virtual void Load(string fileName)
		{
			_document.Load(fileName);
			_rootNode = null;

			Read();
			AfterRead();
		}

		/// <summary>
		/// Adopts the node's owning document, so that LoadSubConfigs can build child nodes in that
		/// tree. A later Write or ToNode replaces it with a fresh document.
		/// </summary>
		public virtual void LoadNode(XmlNode node)
		{
			_document = node.OwnerDocument;
			_rootNode = node;
			Read();
			AfterRead();
		}

		/// <summary>
		/// Refills both lists from the root node. Only element children are kept, text and comment
		/// nodes are skipped, and every attribute is copied.
		/// </summary>
		void Read()
		{
			Elements.Clear();
			Attributes.Clear();
			if (_rootNode == null)
			{
				_rootNode = _document.DocumentElement;
			}

			int count = _rootNode.ChildNodes.Count;
			for (int i = 0; i < count; i++)
			{
				if (_rootNode.ChildNodes[i].NodeType == XmlNodeType.Element)
				{
					_elementsList.Add(new XElement((XmlElement)_rootNode.ChildNodes[i]));
				}
			}

			count = _rootNode.Attributes.Count;
			for (int i = 0; i < count; i++)
			{
				_attribsList.Add(new XAttribute(_rootNode.Attributes[i]));
			}
		}

		/// <summary>
		/// For each registered nested config whose Name appears as a child element, rebuilds that
		/// element as a node of the current document and loads the config from it. If several
		/// children share the name, the first one is used. A nested config with no matching element
		/// keeps its current values.
		/// </summary>
		protected void LoadSubConfigs()
		{
			foreach (XConfig subconfig in _subConfigs)
			{
				if (this.Elements.Contains(subconfig.Name))
				{
					// get config element
					XElement element = this.Elements[subconfig.Name];
					// load config from node
					subconfig.LoadNode(element.ToNode(_document));
				}
			}
		}

		/// <summary>
		/// Rebuild must run first because it creates the document that is written. Its content
		/// comes from the object's current properties through BeforeWrite, not from what was
		/// loaded.
		/// </summary>
		public virtual void Write(string fileName)
		{
			this.Rebuild();
			WriteToFile(fileName);
		}

		/// <summary>
		/// Returns the root of a freshly rebuilt document. A parent's Append imports a deep copy of
		/// it.
		/// </summary>
		public virtual XmlNode ToNode()
		{
			Rebuild();
			return _document.DocumentElement;
		}

		public void Append(XmlNode node)
		{
			_document.DocumentElement.AppendChild(_document.ImportNode(node, true));
		}

		/// <summary>
		/// The order matters here. The lists are cleared before BeforeWrite so that only the values
		/// it sets are emitted. Then attributes go onto the root, then elements, then each nested
		/// config's node after them.
		/// </summary>
		protected void Rebuild()
		{
			_document = new XmlDocument();
			_document.AppendChild(_document.CreateElement(_rootNodeName));

			this.Attributes.Clear();
			this.Elements.Clear();

			BeforeWrite();

			foreach (XAttribute attribute in Attributes)
			{
				attribute.AppendToDocument(_document);
			}

			foreach (XElement element in this.Elements)
			{
				element.AppendToDocument(_document);
				// The comment goes before the first child with this name, which is the element
				// just appended unless an earlier sibling has the same name.
				if (!string.IsNullOrEmpty(element.Comment))
				{
					XmlComment comment = _document.CreateComment(element.Comment);
					XmlElement elementXml = _document.DocumentElement[element.Name];
					_document.DocumentElement.InsertBefore(comment, elementXml);
				}
			}

			// Each nested config rebuilds its own document through ToNode, and Append imports the
			// result into this one.
			foreach (XConfig subconfig in _subConfigs)
			{
				this.Append(subconfig.ToNode());
			}

		}

		/// <summary>
		/// Reflects over the public properties except Name. Each one whose current value is a
		/// string is written as a child element named after the property, with its DisplayAttribute
		/// description as the comment. A null value is skipped because null is not a string
		/// instance.
		/// </summary>
		protected void WriteElemets()
		{
			foreach (PropertyInfo property in this.GetType().GetProperties())
			{
				if (property.Name != "Name")
				{
					string displayName = DocumenationExtensions.TryGetDisplayDescription(property);

					object val = property.GetValue(this, null);
					if (val is string)
					{
						this.Elements.SetValue(property.Name, val, displayName);
					}
				}
			}
		}

		/// <summary>
		/// Sets every public string property except Name from the element of the same name, and a
		/// missing element gives an empty string. Each such property needs a public setter for
		/// SetValue to succeed.
		/// </summary>
		protected void ReadElements()
		{
			foreach (PropertyInfo property in this.GetType().GetProperties())
			{
				if (property.Name != "Name" && property.PropertyType == typeof(string))
				{
					property.SetValue(this, Elements.GetString(property.Name), null);
				}
			}
		}

		/// <summary>
		/// Writes UTF-8 with indentation, creating or overwriting the file.
		/// </summary>
		void WriteToFile(string fileName)
		{
			XmlTextWriter xmlFile = new XmlTextWriter(fileName, Encoding.UTF8);
			xmlFile.Formatting = Formatting.Indented;
			_document.WriteTo(xmlFile);
			xmlFile.Close();
		}
	}

	/// <summary>
	/// Keeps parallel key and value arrays keyed by each config's Name, in insertion order.
	/// Enumeration yields the configs, not the keys.
	/// </summary>
	public class XConfigDictionary
	{
		const int _defaultCapacity = 16;

		int _size;
		string[] _keys;
		XConfig[] _values;

		public XConfigDictionary()
		{
			_keys = new string[_defaultCapacity];
			_values = new XConfig[_defaultCapacity];
		}

		/// <summary>
		/// The getter returns null for a missing key. The setter only replaces an existing key and
		/// throws otherwise.
		/// </summary>
		public XConfig this[string key]
		{
			get
			{
				int i = Array.IndexOf(_keys, key, 0, _size);
				if (i >= 0)
				{
					return _values[i];
				}
				return null;
			}
			set
			{
				int i = Array.IndexOf(_keys, key);
				if (i >= 0)
				{
					_values[i] = value;
				}
				else
				{
					throw new ArgumentOutOfRangeException("dictionary key");
				}
			}
		}

		public bool Contains(string key)
		{
			return (Array.IndexOf(_keys, key, 0, _size) >= 0);
		}

		public int IndexOf(string key)
		{
			return Array.IndexOf(_keys, key, 0, _size);
		}

		public void Clear()
		{
			Array.Clear(_keys, 0, _keys.Length);
			Array.Clear(_values, 0, _values.Length);
			_size = 0;
		}

		/// <summary>
		/// A null config throws. A duplicate Name also throws, except for "ReportServer", which can
		/// be added more than once; lookups by that key then find the first entry.
		/// </summary>
		public int Add(XConfig value)
		{
			if (value == null)
				throw new NullReferenceException("config");

			if (Contains(value.Name) && value.Name != "ReportServer")
				throw new ArgumentException("An entry with the same name already exists");

			if (_size == _keys.Length)
				EnsureCapacity(_size + 1);

			_keys[_size] = value.Name;
			_values[_size] = value;
			return _size++;
		}

		/// <summary>
		/// Returns true when an entry with the same Name was overwritten, and false when the config
		/// was added or was null. CryptoConfig relies on this to register its nested config on
		/// first use and swap it afterwards.
		/// </summary>
		public bool Replace(XConfig value)
		{
			if (value == null)
				return false;

			if (Contains(value.Name))
			{
				this[value.Name] = value;
				return true;
			}
			else
			{
				Add(value);
				return false;
			}
		}

		/// <summary>
		/// Keys and values are shifted together so that each key stays aligned with its config.
		/// </summary>
		public void RemoveAt(int index)
		{
			if (index < 0 || index >= _size)
			{
				throw new ArgumentOutOfRangeException("index");
			}
			_size--;
			if (index < _size)
			{
				Array.Copy(_keys, index + 1, _keys, index, _size - index);
				Array.Copy(_values, index + 1, _values, index, _size - index);
			}
			_keys[_size] = null;
			_values[_size] = null;
		}

		public void Remove(string key)
		{
			int index = IndexOf(key);
			if (index >= 0)
			{
				RemoveAt(index);
			}
		}

		public IEnumerator GetEnumerator()
		{
			return new XConfigDictionaryEnumerator(this._values, this._size);
		}

		#region Capacity
		public virtual int Capacity
		{
			get { return _keys.Length; }
			set
			{
				if (value != _keys.Length)
				{
					if (value < _size)
						throw new ArgumentOutOfRangeException("value");
					if (value > 0)
					{
						string[] newKeys = new string[value];
						XConfig[] newValues = new XConfig[value];
						if (_size > 0)
						{
							Array.Copy(_keys, 0, newKeys, 0, _size);
							Array.Copy(_values, 0, newValues, 0, _size);
						}
						_keys = newKeys;
						_values = newValues;
					}
					else
					{
						_keys = new string[_defaultCapacity];
						_values = new XConfig[_defaultCapacity];
					}
				}
			}
		}

		private void EnsureCapacity(int min)
		{
			if (_keys.Length < min)
			{
				int newCapacity = (_keys.Length == 0 ? _defaultCapacity : _keys.Length * 2);
				if (newCapacity < min) newCapacity = min;
				Capacity = newCapacity;
			}
		}
		#endregion

		public int Count
		{
			get { return _size; }
		}
	}

	public class XConfigDictionaryEnumerator : IEnumerator
	{
		XConfig[] _items;
		int _size;
		int _current = -1;

		public XConfigDictionaryEnumerator(XConfig[] items, int size)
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
			else
				return false;
		}
	}

	/// <summary>
	/// A detached copy of one XML element: its name, its text value, its attributes and its child
	/// elements, read recursively. Equality uses only the name. Comment is emitted by
	/// XConfig.Rebuild, not by ToNode.
	/// </summary>
	public class XElement
	{
		string _name;
		string _value;
		XElementCollection _elements;
		XAttributeCollection _attributes;

		private XElement()
		{
			_elements = new XElementCollection();
			_attributes = new XAttributeCollection();
		}

		public XElement(XmlElement element)
			: this()
		{
			Read(element);
		}

		public XElement(string name)
			: this()
		{
			_name = name;
		}

		public XElement(string name, string value, string comment = null)
			: this()
		{
			_name = name;
			_value = value;
			Comment = comment;
		}

		public string Name
		{
			get { return _name; }
		}

		public string Value
		{
			get { return _value; }
			set { _value = value; }
		}

		public string Comment { get; set; }
		
		public XElementCollection Elements
		{
			get { return _elements; }
		}

		public XAttributeCollection Attributes
		{
			get { return _attributes; }
		}

		public string GetString()
		{
			return _value;
		}

		public int GetInt32()
		{
			return XParser.Int32Parse(_value);
		}

		public decimal GetDecimal()
		{
			return XParser.DecimalParse(_value);
		}

		public bool GetBool()
		{
			return XParser.BoolParse(_value);
		}

		public override bool Equals(object obj)
		{
			return obj is XElement && (obj as XElement).Name == Name;
		}

		public override string ToString()
		{
			return _value ?? string.Empty;
		}

		public override int GetHashCode()
		{
			return _name == null ? 0 : _name.GetHashCode();
		}

		public void AppendToDocument(XmlDocument document)
		{
			document.DocumentElement.AppendChild(ToNode(document));
		}
		
		/// <summary>
		/// Builds a new node in the given document and recurses into the child elements. A null or
		/// empty value adds no text node, so it is written as an empty element.
		/// </summary>
		public XmlNode ToNode(XmlDocument document)
		{
			XmlNode element = document.CreateElement(_name, document.BaseURI);
			if (_value != null && _value != string.Empty)
				element.AppendChild(document.CreateTextNode(_value));

			foreach (XAttribute attribute in Attributes)
				element.Attributes.Append(attribute.ToXmlAttribute(document));

			foreach (XElement element1 in Elements)
				element.AppendChild(element1.ToNode(document));

			return element;
		}
		
		/// <summary>
		/// Only a text first child becomes the value. For example, &lt;a&gt;5&lt;/a&gt; gives "5",
		/// while &lt;a&gt;&lt;b/&gt;5&lt;/a&gt; gives an empty string.
		/// </summary>
		void Read(XmlElement value)
		{
			_name = value.Name;
			if (value.FirstChild != null && value.FirstChild.NodeType == XmlNodeType.Text)
			{
				_value = value.FirstChild.Value;
			}
			else
			{
				_value = string.Empty;
			}

			foreach (XmlAttribute attribute in value.Attributes)
			{
				Attributes.Add(new XAttribute(attribute));
			}

			foreach (XmlNode element in value.ChildNodes)
			{
				if (element is XmlElement)
				{
					Elements.Add(new XElement((XmlElement)element));
				}
			}
		}
	}

	/// <summary>
	/// The same array list as XAttributeCollection, except that duplicate names are allowed and
	/// name lookups return the first match.
	/// </summary>
	public class XElementCollection : XCollection, IEnumerable, ICollection
	{
		XElement[] _items;
		string _nameFilter;
		/// <summary>
		/// The view shares the source array and copies its count, so it sees in-place changes to
		/// existing slots but not later additions. Only enumeration applies the name filter; the
		/// indexers and Contains do not.
		/// </summary>
		private XElementCollection(XElementCollection collection, string name)
		{
			_nameFilter = name;
			_items = collection._items;
			_size = collection._size;
		}

		public XElementCollection()
		{
			_items = new XElement[_defaultCapacity];
		}

		public XElementCollection(int capacity)
		{
			if (capacity < 0)
				throw new ArgumentOutOfRangeException("capacity");

			_items = new XElement[capacity];
		}

		public XElement this[int index]
		{
			get { return _items[index]; }
			set { _items[index] = value; }
		}

		public XElement this[string name]
		{
			get
			{
				for (int i = 0; i < _size; ++i)
					if (_items[i].Name == name)
						return _items[i];

				return null;
			}
			set
			{
				for (int i = 0; i < _size; ++i)
					if (_items[i].Name == name)
					{
						_items[i] = value;
						return;
					}

				throw new ArgumentNullException("element name");
			}
		}

		public void RemoveAt(int index)
		{
			if (index < 0 || index >= _size)
				throw new ArgumentOutOfRangeException("index");

			_size--;
			if (index < _size)
			{
				Array.Copy(_items, index + 1, _items, index, _size - index);
			}
			_items[_size] = null;
		}

		public void Insert(int index, XElement value)
		{
			if (index < 0 || index > _size)
				throw new ArgumentOutOfRangeException("index");

			if (_size == _items.Length) EnsureCapacity(_size + 1);
			if (index < _size)
			{
				Array.Copy(_items, index, _items, index + 1, _size - index);
			}
			_items[index] = value;
			_size++;
		}

		public void Remove(XElement value)
		{
			int index = IndexOf(value);
			if (index >= 0)
				RemoveAt(index);
		}

		public bool Contains(XElement value)
		{
			if (value == null)
			{
				for (int i = 0; i < _size; i++)
					if (_items[i] == null)
						return true;

				return false;
			}
			else
			{
				for (int i = 0; i < _size; i++)
					if (value.Equals(_items[i]))
						return true;

				return false;
			}
		}

		public bool Contains(string name)
		{
			if (name == null)
				throw new ArgumentNullException("xml element name");

			for (int i = 0; i < _size; ++i)
				if (_items[i].Name == name)
					return true;

			return false;
		}

		public void Clear()
		{
			Array.Clear(_items, 0, _size);
			_size = 0;
		}

		public int IndexOf(XElement value)
		{
			return Array.IndexOf(_items, value, 0, _size);
		}

		/// <summary>
		/// There is no duplicate check, so repeated child elements with the same name are all kept.
		/// </summary>
		public int Add(XElement value)
		{
			if (_size == _items.Length)
				EnsureCapacity(_size + 1);

			_items[_size] = value;
			return _size++;
		}

		void EnsureCapacity(int min)
		{
			if (_items.Length < min)
			{
				int newCapacity = (_items.Length == 0 ? _defaultCapacity : _items.Length * 2);
				if (newCapacity < min) newCapacity = min;
				Capacity = newCapacity;
			}
		}

		public virtual int Capacity
		{
			get { return _items.Length; }
			set
			{
				if (value != _items.Length)
				{
					if (value < _size)
						throw new ArgumentOutOfRangeException("value");

					if (value > 0)
					{
						XElement[] newItems = new XElement[value];
						if (_size > 0)
						{
							Array.Copy(_items, 0, newItems, 0, _size);
						}
						_items = newItems;
					}
					else
					{
						_items = new XElement[_defaultCapacity];
					}
				}
			}
		}

		public int Count
		{
			get { return _size; }
		}

		public void CopyTo(Array array, int index)
		{
			if ((array != null) && (array.Rank != 1))
				throw new ArgumentException();

			Array.Copy(_items, 0, array, index, _size);
		}

		public bool IsSynchronized
		{
			get { return false; }
		}

		public object SyncRoot
		{
			get { return null; }
		}

		public IEnumerator GetEnumerator()
		{
			return new XElementsListEnumerator(_items, _size, _nameFilter);
		}

		public string GetString(string name)
		{
			if (Contains(name))
				return this[name].GetString();

			return _defaultString;
		}

		public int GetInt32(string name)
		{
			if (Contains(name))
				return this[name].GetInt32();

			return _defaultInt32;
		}

		public decimal GetDecimal(string name)
		{
			if (Contains(name))
				return this[name].GetDecimal();

			return _defaultDecimal;
		}

		public bool GetBool(string name)
		{
			if (Contains(name))
				return this[name].GetBool();

			return _defaultBool;
		}

		/// <summary>
		/// An existing element keeps its original comment, because the comment argument is used
		/// only when a new element is added.
		/// </summary>
		public void SetValue(string name, string value, string comment = null)
		{
			if (Contains(name))
			{
				this[name].Value = value;
			}
			else
			{
				this.Add(new XElement(name, value, comment));
			}
		}
		
		public void SetValue(string name, object value, string comment = null)
		{
			this.SetValue(name, value.ToString(), comment);
		}

		/// <summary>
		/// For example, for children &lt;Item/&gt;&lt;Other/&gt;&lt;Item/&gt;, a foreach over
		/// GetChildren("Item") yields the first and third.
		/// </summary>
		public XElementCollection GetChildren(string name)
		{
			return new XElementCollection(this, name);
		}
	}

	public class XElementsListEnumerator : IEnumerator
	{
		XElement[] _items;
		int _size;
		int _current = -1;
		string _name;

		public XElementsListEnumerator(XElement[] items, int size, string name)
		{
			_items = items;
			_size = size;
			_name = name;
		}

		public void Reset()
		{
			_current = -1;
		}

		public object Current
		{
			get { return _items[_current]; }
		}

		/// <summary>
		/// Advances one step and, when filtering, skips ahead to the next item with the wanted
		/// name. It returns false once past the live range. Example: with names A, B, A and filter
		/// A, the first call stops at 0, the second skips 1 and stops at 2, and the third moves to
		/// 3 and returns false.
		/// </summary>
		public bool MoveNext()
		{
			_current++;
			if (_current < _size)
			{
				if (_name != null)
				{
					while (_current < _size
						&& _items[_current].Name != _name)
						_current++;

					return _current < _size;
				}

				return true;
			}

			return false;
		}
	}
		
	/// <summary>
	/// Static parsers shared by attributes and elements. Init must run before any parse because the
	/// regex fields start out null.
	/// </summary>
	public class XParser
	{
		static bool _inited = false;
		public static bool IsInit
		{
			get { return _inited; }
		}
		
		static readonly decimal _defaultDecimalValue = decimal.Zero;
		const int _defaultInt32Value = 0;

		static Regex intParseRegex = null;
		static Regex decimalParseRegex = null;

		public static void Init()
		{
			//regex intParse
			// 12345
			// -10
			// +10
			intParseRegex = new Regex(@"^[-+]?[0-9]{1,10}$", RegexOptions.Compiled | RegexOptions.Singleline);

			//regex decimalParse
			// 12345.23
			// -10.1
			// +10.1
			decimalParseRegex = new Regex(@"^[-+]?[0-9]{1,16}([.,][0-9]{1,5})?$", RegexOptions.Compiled | RegexOptions.Singleline);

			_inited = true;
		}

		public static decimal DecimalParse(string value)
		{
			// A null value throws here. Otherwise an optional point or comma with 1 to 5 fractional
			// digits is accepted. For example "-10.1" gives -10.1, "10" gives 10 and "10,5" gives
			// 10.5, but "1.123456" gives 0.
			value = value.Trim();

			if (decimalParseRegex.IsMatch(value))
			{
				return decimal.Parse(value.Replace(',', '.'), CultureInfo.InvariantCulture);
			}

			return _defaultDecimalValue;
		}

		/// <summary>
		/// Trims the text, then accepts an optional sign and 1 to 10 digits. Anything else, such as
		/// "12a" or "1.5", gives 0. A ten-digit value beyond the Int32 range matches the pattern,
		/// so int.Parse then throws OverflowException.
		/// </summary>
		public static int Int32Parse(string value)
		{
			value = value.Trim();

			var m = intParseRegex.Match(value, 0, value.Length);

			if (m.Success)
			{
				return int.Parse(value);
			}

			return _defaultInt32Value;
		}

		/// <summary>
		/// Uses the same pattern as Int32Parse, so it does not check the numeric range.
		/// </summary>
		public static bool IsInt32(string value)
		{
			value = value.Trim();
			var m = intParseRegex.Match(value, 0, value.Length);
			return m.Success;
		}

		/// <summary>
		/// Only "true" in any letter case, after trimming, is true. "1", "yes" or an empty string
		/// give false, and null throws.
		/// </summary>
		public static bool BoolParse(string value)
		{
			value = value.Trim();

			return value.ToLower() == bool.TrueString.ToLower();
		}
	}

	
}
