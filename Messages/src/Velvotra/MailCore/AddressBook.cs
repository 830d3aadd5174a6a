/*
 * Keeps an address book of mail groups, address entries, accounts, customers and areas, each in
 * its own list-backed collection, and moves the whole set through a binary stream. Write emits
 * five sections, each a 32-bit count followed by that many records, in the order groups,
 * addresses, accounts, customers, areas. The stream constructor reads them back in that order by
 * passing one shared BinaryReader to each item's reading constructor. Each collection's Add skips
 * an item that already compares equal, and MailUser compares by normalized mailbox and user, so
 * repeated address entries merge their group ids instead of being stored twice.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.MailCore
{
	/// <summary>
	/// The collections' Add methods are internal, so code outside this assembly fills the book only
	/// through the Add methods here.
	/// </summary>
	[DataContract]
	public class MailAddressBook : Velvotra.Serialization.ISerializable
	{
		[DataMember(Name = "_groups")]
		MailGroupCollection _groups;
		[DataMember(Name = "_accounts")]
		MailUserCollection _accounts;
		[DataMember(Name = "_addressBook")]
		MailUserCollection _addressBook;
		[DataMember(Name = "_customers")]
		MailCustomerCollection _customers;
		[DataMember(Name = "_area")]
		MailAreaCollection _area;

		/// <summary>
		/// The stream constructor chains to this one, so both construction paths start with empty,
		/// non-null collections.
		/// </summary>
		public MailAddressBook()
		{
			_groups = new MailGroupCollection();
			_accounts = new MailUserCollection();
			_addressBook = new MailUserCollection();
			_customers = new MailCustomerCollection();
			_area = new MailAreaCollection();
		}

		public MailAddressBook(Stream stream)
			: this()
		{
			// The same reader goes to every item constructor below, so each record starts where
			// the previous one ended.
			BinaryReader reader = new BinaryReader(stream);

			int groupsCount = reader.ReadInt32();
			for (int i = 0; i < groupsCount; i++)
			{
				_groups.Add(new MailGroup(reader));
			}

			// Addresses come before accounts both here and in Write, although the fields are
			// declared in the other order.
			int addressesCount = reader.ReadInt32();
			for (int i = 0; i < addressesCount; i++)
			{
				_addressBook.Add(new MailUser(reader));
			}

			int accountsCount = reader.ReadInt32();
			for (int i = 0; i < accountsCount; i++)
			{
				_accounts.Add(new MailUser(reader));
			}

			int customersCount = reader.ReadInt32();
			for (int i = 0; i < customersCount; i++)
			{
				_customers.Add(new MailCustomer(reader));
			}

			int areaCount = reader.ReadInt32();
			for (int i = 0; i < areaCount; i++)
			{
				_area.Add(new MailArea(reader));
			}
		}

		public void AddGroup(int id, string name, string desc)
		{
			MailGroup group = new MailGroup(id, name, desc);
			_groups.Add(group);
		}

		[DataMember(Name = "Groups")]
		public MailGroupCollection Groups
		{
			get { return _groups; }
			// The empty private setter only gives the data-contract serializer a set accessor; any
			// value assigned to it is discarded.
			private set { }
		}

		public void AddAccount(string mailBox, string userId, string name, int group)
		{
			// Returns without adding when an existing account's Mailbox equals mailBox as passed;
			// only the mailbox is compared, not the user.
			foreach (MailUser user in _accounts)
				if (user.Mailbox == mailBox)
					return;

			MailUser account = new MailUser(mailBox, name, userId, group);
			_accounts.Add(account);
		}

		[DataMember(Name = "Accounts")]
		public MailUserCollection Accounts
		{
			get { return _accounts; }
			private set { }
		}

		public void AddAddress(string mailBox, string userId, string name, int group)
		{
			// The entry is built first so that mailbox and user are trimmed and lowercased before
			// comparing; adding " A@x " for user "Bob" with group 5 when "a@x"/"bob" exists only
			// adds 5 to that entry's groups.
			MailUser address = new MailUser(mailBox, name, userId, group);
			foreach (MailUser item in _addressBook)
			{
				if (item.Mailbox == address.Mailbox && item.User == address.User)
				{
					item.AddGroup(group);
					return;
				}
			}

			_addressBook.Add(address);
		}

		[DataMember(Name = "Addresses")]
		public MailUserCollection Addresses
		{
			get { return _addressBook; }
			private set { }
		}

		public void AddCustomer(int id, string name, string fullName, string address, string bossName, int parent, bool isAuthorizedAgency, int municipalType, int area)
		{			
			// MailCustomer does not override Equals, so the collection skips only the same
			// instance, and two calls with the same id store two customers.
			MailCustomer customer = new MailCustomer(id, name, fullName, address, bossName, parent, isAuthorizedAgency, municipalType, area);
			_customers.Add(customer);
		}

		[DataMember(Name = "Customers")]
		public MailCustomerCollection Customers
		{
			get { return _customers; }
			private set { }
		}

		public void AddArea(int id, string name)
		{
			// As with customers, two areas with the same id and name are both kept.
			MailArea area = new MailArea(id, name);
			_area.Add(area);
		}

		[DataMember(Name = "Area")]
		public MailAreaCollection Area
		{
			get { return _area; }
			private set { }
		}

		#region ISerializable Members
		public void Write(Stream stream)
		{
			BinaryWriter writer = new BinaryWriter(stream);

			// Changing the order of these sections here without changing the stream constructor
			// breaks reading of the sections that follow.
			writer.Write(_groups.Count);

			foreach (MailGroup group in _groups)
			{
				group.WriteToStream(writer);
			}

			writer.Write(_addressBook.Count);
			foreach (MailUser address in _addressBook)
			{
				address.WriteToStream(writer);
			}

			writer.Write(_accounts.Count);
			foreach (MailUser account in _accounts)
			{
				account.WriteToStream(writer);
			}

			writer.Write(_customers.Count);
			foreach (MailCustomer cust in _customers)
			{
				cust.WriteToStream(writer);
			}

			writer.Write(_area.Count);
			foreach (MailArea area in _area)
			{
				area.WriteToStream(writer);
			}
		}

		#endregion
	}
	/// <summary>
	/// Binary form is the id as a 32-bit integer followed by the name as a length-prefixed string;
	/// a null name makes BinaryWriter throw.
	/// </summary>
	[DataContract]
	public class MailArea
	{
		[DataMember(Name = "_areaId")]
		private int _areaId;
		[DataMember(Name = "_areaName")]
		private string _areaName;
		public MailArea(int areaId, string areaName)
		{
			this._areaId = areaId;
			this._areaName = areaName;
		}
		public MailArea(BinaryReader br)
		{
			_areaId = br.ReadInt32();
			_areaName = br.ReadString();
		}
		public void WriteToStream(BinaryWriter bw)
		{
			bw.Write(_areaId);
			bw.Write(_areaName);
		}
		[DataMember(Name = "AreaId")]
		public int AreaId
		{
			get { return _areaId; }
			private set { }
		}
		[DataMember(Name = "AreaName")]
		public string AreaName
		{
			get { return _areaName; }
			private set { }
		}
	}
	/// <summary>
	/// Does not declare IEnumerable, but its public GetEnumerator still lets foreach, as used in
	/// MailAddressBook.Write, walk it.
	/// </summary>
	[DataContract]
	public class MailAreaCollection
	{
		[DataMember(Name = "_list")]
		private ArrayList _list;
		public MailAreaCollection()
		{
			_list = new ArrayList();
		}
		public MailArea this[int index]
		{
			get
			{
				// An index at or past Count throws here; a negative index goes on to ArrayList,
				// which throws the same exception type.
				if (index >= _list.Count)
					throw new ArgumentOutOfRangeException();
				return (MailArea)_list[index];
			}
		}
		[DataMember(Name = "List")]
		public ArrayList List
		{
			get { return _list; }
			private set { }
		}
		internal void Add(MailArea cust)
		{
			// Contains relies on Equals, which MailArea does not override, so only the very same
			// instance is rejected.
			if (!_list.Contains(cust))
				_list.Add(cust);
		}
		public void Clear()
		{
			_list.Clear();
		}
		[DataMember(Name = "IsSynchronized")]
		public bool IsSynchronized
		{
			get { return false; }
			private set { }
		}
		[DataMember(Name = "Count")]
		public int Count
		{
			get { return _list.Count; }
			private set { }
		}
		public void CopyTo(Array array, int index)
		{
			// Item i goes to array slot i starting at index, without shifting: with five items and
			// index 2, slots 2 to 4 receive items 2 to 4.
			for (int i = index; i < _list.Count; i++)
				array.SetValue(_list[i], i);
		}
		[DataMember(Name = "SyncRoot")]
		public object SyncRoot
		{
			// No synchronization object is offered, and IsSynchronized is fixed at false.
			get { return null; }
			private set { }
		}
		public IEnumerator GetEnumerator()
		{
			return new UserMailEnumerator(_list);
		}
		/// <summary>
		/// Holds the collection's own ArrayList rather than a copy, so items added or removed
		/// during iteration are seen by later MoveNext and Current calls.
		/// </summary>
		[DataContract]
		private class UserMailEnumerator : IEnumerator
		{
			[DataMember(Name = "_list")]
			ArrayList _list;
			[DataMember(Name = "_current")]
			int _current = -1;

			public UserMailEnumerator(ArrayList keys)
			{
				_list = keys;
			}

			public void Reset()
			{
				_current = -1;
			}

			[DataMember(Name = "Current")]
			public object Current
			{
				// Before the first MoveNext, or after Reset, the position is -1, which ArrayList
				// rejects with an exception.
				get { return _list[_current]; }
				private set { }
			}

			public bool MoveNext()
			{
				// Advances only while another item remains: with three items the position goes 0,
				// 1, 2, and the fourth call returns false without moving.
				if (_current < _list.Count - 1)
				{
					_current++;
					return true;
				}
				else
				{
					return false;
				}
			}
		}
	}
	/// <summary>
	/// The reading constructor and WriteToStream use the same fixed field order: id, name, full
	/// name, address, boss name, parent, agency flag, municipal type, area.
	/// </summary>
	[DataContract]
	public class MailCustomer
	{
		[DataMember(Name = "_custId")]
		int _custId;
		[DataMember(Name = "_custName")]
		string _custName;
		[DataMember(Name = "_custFullName")]
		string _custFullName;
		[DataMember(Name = "_custAddress")]
		string _custAddress;
		[DataMember(Name = "_custBossName")]
		string _custBossName;
		[DataMember(Name = "_parent")]
		int _parent;
		[DataMember(Name = "_isAuthorizedAgency")]
		bool _isAuthorizedAgency;
		[DataMember(Name = "_municipalType")]
		int _municipalType;
		[DataMember(Name = "_area")]
		int _area;

		public MailCustomer(int id, string name, string fullName, string address, string bossName, int parent, bool isAuthorizedAgency, int municipalType, int area)
		{
			this._custId = id;
			this._custName = name;
			this._custFullName = fullName;
			this._custAddress = address;
			this._custBossName = bossName;
			this._parent = parent;
			this._isAuthorizedAgency = isAuthorizedAgency;
			this._municipalType = municipalType;
			this._area = area;
		}
		public MailCustomer(BinaryReader br)
		{
			_custId = br.ReadInt32();
			_custName = br.ReadString();
			_custFullName = br.ReadString();
			_custAddress = br.ReadString();
			_custBossName = br.ReadString();
			_parent = br.ReadInt32();
			_isAuthorizedAgency = br.ReadBoolean();
			_municipalType = br.ReadInt32();
			_area = br.ReadInt32();
		}
		/// <summary>
		/// Each of the four string fields must be non-null, since BinaryWriter throws on a null
		/// string.
		/// </summary>
		public void WriteToStream(BinaryWriter bw)
		{
			bw.Write(_custId);
			bw.Write(_custName);
			bw.Write(_custFullName);
			bw.Write(_custAddress);
			bw.Write(_custBossName);
			bw.Write(_parent);
			bw.Write(_isAuthorizedAgency);
			bw.Write(_municipalType);
			bw.Write(_area);
		}

		[DataMember(Name = "CustId")]
		public int CustId
		{
			get { return _custId; }
			private set { }
		}

		[DataMember(Name = "CustName")]
		public string CustName
		{
			get { return _custName; }
			private set { }
		}

		[DataMember(Name = "CustFullName")]
		public string CustFullName
		{
			get { return _custFullName; }
			private set { }
		}

		[DataMember(Name = "CustAddress")]
		public string CustAddress
		{
			get { return _custAddress; }
			private set { }
		}

		[DataMember(Name = "CustBossName")]
		public string CustBossName
		{
			get { return _custBossName; }
			private set { }
		}

		[DataMember(Name = "Parent")]
		public int Parent
		{
			get { return _parent; }
			private set { }
		}

		[DataMember(Name = "IsAuthorizedAgency")]
		public bool IsAuthorizedAgency
		{
			get { return _isAuthorizedAgency; }
			private set { }
		}

		[DataMember(Name = "MunicipalType")]
		public int MunicipalType
		{
			get { return _municipalType; }
			private set { }
		}

		[DataMember(Name = "Area")]
		public int Area
		{
			get { return _area; }
			private set { }
		}
	}

	/// <summary>
	/// Same list-backed pattern as MailAreaCollection, but declared IEnumerable.
	/// </summary>
	[DataContract]
	public class  MailCustomerCollection : IEnumerable
	{
		[DataMember(Name = "_list")]
		private ArrayList _list;
		public MailCustomerCollection()
		{
			_list = new ArrayList();
		}
		public MailCustomer this[int index]
		{
			get
			{
				if (index >= _list.Count)
					throw new ArgumentOutOfRangeException();
				return (MailCustomer)_list[index];
			}
		}
		internal void Add(MailCustomer cust)
		{
			// Only the same MailCustomer instance counts as already present.
			if (!_list.Contains(cust))
				_list.Add(cust);
		}
		public void Clear()
		{
			_list.Clear();
		}
		[DataMember(Name = "IsSynchronized")]
		public bool IsSynchronized
		{
			get { return false; }
			private set { }
		}
		[DataMember(Name = "Count")]
		public int Count
		{
			get { return _list.Count; }
			private set { }
		}
		public void CopyTo(Array array, int index)
		{
			for (int i = index; i < _list.Count; i++)
				array.SetValue(_list[i], i);
		}
		[DataMember(Name = "SyncRoot")]
		public object SyncRoot
		{
			get { return null; }
			private set { }
		}
		public IEnumerator GetEnumerator()
		{
			return new UserMailEnumerator(_list);
		}
		[DataContract]
		private class UserMailEnumerator : IEnumerator
		{
			[DataMember(Name = "_list")]
			ArrayList _list;
			[DataMember(Name = "_current")]
			int _current = -1;

			public UserMailEnumerator(ArrayList keys)
			{
				_list = keys;
			}

			public void Reset()
			{
				_current = -1;
			}

			[DataMember(Name = "Current")]
			public object Current
			{
				get { return _list[_current]; }
				private set { }
			}

			public bool MoveNext()
			{
				if (_current < _list.Count - 1)
				{
					_current++;
					return true;
				}
				else
				{
					return false;
				}
			}
		}
	}
	/// <summary>
	/// Holds groups in insertion order; whether two distinct MailGroup objects count as equal in
	/// Add depends on MailGroup's own Equals.
	/// </summary>
	[DataContract]
	public class MailGroupCollection : IEnumerable
	{
		[DataMember(Name = "_list")]
		private ArrayList _list;
		public MailGroupCollection()
		{
			_list = new ArrayList();
		}
		public MailGroup this[int index]
		{
			get
			{
				if (index >= _list.Count)
					throw new ArgumentOutOfRangeException();
				return (MailGroup)_list[index];
			}
		}
		public MailGroup[] ToArray()
		{
			// CopyTo with index 0 puts each item at its own position, so this array is filled
			// exactly.
			MailGroup[] groups = new MailGroup[_list.Count];
			CopyTo(groups, 0);
			return groups;
		}
		internal void Add(MailGroup group)
		{
			if (!_list.Contains(group))
				_list.Add(group);
		}
		public void Clear()
		{
			_list.Clear();
		}
		[DataMember(Name = "IsSynchronized")]
		public bool IsSynchronized
		{
			get { return false; }
			private set { }
		}
		[DataMember(Name = "Count")]
		public int Count
		{
			get { return _list.Count; }
			private set { }
		}
		public void CopyTo(Array array, int index)
		{
			for (int i = index; i < _list.Count; i++)
				array.SetValue(_list[i], i);
		}
		[DataMember(Name = "SyncRoot")]
		public object SyncRoot
		{
			get { return null; }
			private set { }
		}
		public IEnumerator GetEnumerator()
		{
			return new UserGroupEnumerator(_list);
		}
		[DataContract]
		private class UserGroupEnumerator : IEnumerator
		{
			[DataMember(Name = "_list")]
			ArrayList _list;
			[DataMember(Name = "_current")]
			int _current = -1;

			public UserGroupEnumerator(ArrayList keys)
			{
				_list = keys;
			}

			public void Reset()
			{
				_current = -1;
			}

			[DataMember(Name = "Current")]
			public object Current
			{
				get { return _list[_current]; }
				private set { }
			}

			public bool MoveNext()
			{
				if (_current < _list.Count - 1)
				{
					_current++;
					return true;
				}
				else
				{
					return false;
				}
			}
		}
	}
	/// <summary>
	/// The group ids live in a growable array in which only the first _groupsCount slots hold data.
	/// </summary>
	[DataContract]
	public class MailUser
	{
		[DataMember(Name = "_groupsCount")]
		int _groupsCount = 0;
		[DataMember(Name = "_groups")]
		int[] _groups;
		[DataMember(Name = "_mailbox")]
        string _mailbox;
		[DataMember(Name = "_name")]
		string _name;
		[DataMember(Name = "_user")]
		string _user;

		/// <summary>
		/// Mailbox and user are trimmed and lowercased, and the name is only trimmed, so Equals
		/// compares normalized values.
		/// </summary>
		internal MailUser(string mailBox, string name, string user, int defaultGroup)
		{
			if (mailBox == null || name == null || user == null)
				throw new ArgumentNullException("mail user parameters");

			_mailbox = mailBox.Trim().ToLower();
			_name = name.Trim();
			_user = user.Trim().ToLower();

			// With the count at zero this call allocates nothing; AddGroup then asks for room for
			// one id and gets a 16-slot array.
			EnsureCapacity(-1);
			AddGroup(defaultGroup);
		}

		internal MailUser(BinaryReader reader)
		{
			_mailbox = reader.ReadString();
			_name = reader.ReadString();
			_user = reader.ReadString();

			// A stored count of zero leaves the array unallocated until AddGroup runs, while a
			// positive count allocates at least 16 slots before the ids are read.
			int groupsCount = reader.ReadInt32();
			EnsureCapacity(groupsCount);

			_groupsCount = groupsCount;
			for (int j = 0; j < _groupsCount; j++)
			{
				_groups[j] = reader.ReadInt32();
			}
		}

		[DataMember(Name = "Mailbox")]
		public string Mailbox
		{
			get { return _mailbox; }
			private set { }
		}

		[DataMember(Name = "Name")]
		public string Name
		{
			get { return _name; }
			private set { }
		}

		[DataMember(Name = "User")]
		public string User
		{
			get { return _user; }
			private set { }
		}

		public void AddGroup(int groupId)
		{
			// A repeated group id returns early, so each id is held once.
			for (int i = 0; i < _groupsCount; i++)
			{
				if (_groups[i] == groupId)
					return;
			}
			EnsureCapacity(_groupsCount + 1);
			_groups[_groupsCount++] = groupId;
		}

		/// <summary>
		/// Returns true as soon as any id in groups is one of this user's groups; an empty array
		/// gives false.
		/// </summary>
		public bool InGroups(int[] groups)
		{
			for (int i = 0; i < groups.Length; i++)
			{
				for (int j = 0; j < _groupsCount; j++)
				{
					if (groups[i] == _groups[j])
						return true;
				}
			}

			return false;
		}

		public override string ToString()
		{
			return string.Format("{0} <{1}>", _name, _mailbox);
		}

		/// <summary>
		/// Only mailbox and user decide equality, not name or groups, which lets collection
		/// Contains checks and AddAddress treat such entries as one.
		/// </summary>
		public override bool Equals(object obj)
		{
			MailUser user = (MailUser)obj;
			if (this._mailbox == user.Mailbox && this._user == user.User)
				return true;
			return false;
		}

		public override int GetHashCode()
		{
			// A constant hash is consistent with Equals, since equal users always share it.
			return 1;
		}

		protected void EnsureCapacity(int min)
		{
			// Reallocates whenever min exceeds the current count, not the array length, sizing to
			// the larger of twice the count (16 when empty) and min, then copies the used slots:
			// count 0 with min 1 gives 16 slots, count 3 with min 4 gives max(6, 4) = 6.
			if (_groupsCount < min)
			{
				int[] numArray = new int[Math.Max(_groupsCount == 0 ? 16 : _groupsCount * 2, min)];
				if (_groupsCount > 0)
					Array.Copy(_groups, 0, numArray, 0, _groupsCount);
				_groups = numArray;
			}
		}

		/// <summary>
		/// Writes the order that the reading constructor expects: three strings, the group count,
		/// then that many ids.
		/// </summary>
		public void WriteToStream(BinaryWriter writer)
		{
			writer.Write(_mailbox);
			writer.Write(_name);
			writer.Write(_user);

			writer.Write(_groupsCount);
			for (int j = 0; j < _groupsCount; j++)
			{
				writer.Write(_groups[j]);
			}
		}
	}
	[DataContract]
	public class MailUserCollection : IEnumerable
	{
		[DataMember(Name = "_list")]
		private ArrayList _list;
		public MailUserCollection()
		{
			_list = new ArrayList();
		}
		public MailUser this[int index]
		{
			get
			{
				if (index >= _list.Count)
					throw new ArgumentOutOfRangeException();
				return (MailUser)_list[index];
			}
		}
		[DataMember(Name = "First")]
		public MailUser First
		{
			// Returns the first stored user, or null when the collection is empty.
			get
			{
				if (_list.Count > 0)
					return (MailUser)_list[0];
				return null;
			}
			private set { }
		}
		internal void Add(MailUser user)
		{
			// Contains goes through MailUser.Equals, so a user with the same normalized mailbox
			// and user as one already held is not added.
			if (!_list.Contains(user))
				_list.Add(user);
		}
		public void Clear()
		{
			_list.Clear();
		}
		[DataMember(Name = "IsSynchronized")]
		public bool IsSynchronized
		{
			get { return false; }
			private set { }
		}
		[DataMember(Name = "Count")]
		public int Count
		{
			get { return _list.Count; }
			private set { }
		}
		public void CopyTo(Array array, int index)
		{
			for (int i = index; i < _list.Count; i++)
				array.SetValue(_list[i], i);
		}
		[DataMember(Name = "SyncRoot")]
		public object SyncRoot
		{
			get { return null; }
			private set { }
		}
		public IEnumerator GetEnumerator()
		{
			return new UserMailEnumerator(_list);
		}
		[DataContract]
		private class UserMailEnumerator : IEnumerator
		{
			[DataMember(Name = "_list")]
			ArrayList _list;
			[DataMember(Name = "_current")]
			int _current = -1;

			public UserMailEnumerator(ArrayList keys)
			{
				_list = keys;
			}

			public void Reset()
			{
				_current = -1;
			}

			[DataMember(Name = "Current")]
			public object Current
			{
				get { return _list[_current]; }
				private set { }
			}

			public bool MoveNext()
			{
				if (_current < _list.Count - 1)
				{
					_current++;
					return true;
				}
				else
				{
					return false;
				}
			}
		}
	}
	/// <summary>
	/// One message listing entry whose public fields go to and from the stream as index, size,
	/// message id.
	/// </summary>
	[DataContract]
	public class Pop3ListItem : Velvotra.Serialization.ISerializable
	{
		[DataMember(Name = "Index")]
		public int Index;
		[DataMember(Name = "Size")]
		public int Size;
		[DataMember(Name = "MessageId")]
		public string MessageId;

		public Pop3ListItem(int index, int size, string messageId)
		{
			Index = index;
			Size = size;
			MessageId = messageId;
		}
		public Pop3ListItem(Stream stream)
		{
			BinaryReader br = new BinaryReader(stream);
			Index = br.ReadInt32();
			Size = br.ReadInt32();
			MessageId = br.ReadString();
		}
		public void Write(Stream stream)
		{
			BinaryWriter bw = new BinaryWriter(stream);
			bw.Write(Index);
			bw.Write(Size);
			bw.Write(MessageId);
		}
	}
}
