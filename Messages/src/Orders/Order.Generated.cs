/*
 * Order is a data-contract message that carries one order's own fields together with reference
 * lists, its lots and customer accounts, and records whether it has been edited through a
 * UnitState value. It moves through three channels: a compact binary format written by Write and
 * read back by the Stream constructor, a database row read by the DbDataReader constructor, and
 * OleDb command parameters built by AddParameters and then filled by FillParameters. The binary
 * format starts with two flag bytes that mark which optional fields follow, so Write and the
 * Stream constructor must keep exactly the same field order. Property setters for edited fields
 * call ChangeState, and HasChanges combines that state with the state of the lots.
 */
namespace Velvotra.Messages.Orders
{
	using System;
	using System.Data.OleDb;
	using System.IO;
	using System.Linq;
	using System.Runtime.Serialization;
	using System.Collections.Generic;

    using Velvotra.Serialization;
    using Velvotra.Common;
    using Velvotra.Messages.Catalog;

	
	/// <summary>
	/// Both the private fields and the public properties carry DataMember attributes under
	/// different names, so a data-contract serializer emits each value twice. The collection and
	/// State properties have empty setters, so on the way back in only the field members restore
	/// those values.
	/// </summary>
	[DataContract]
	public class Order : Velvotra.Serialization.ISerializable
	{
		/// <summary>
		/// Edit-tracking state, moved forward only by ChangeState and the constructors, and written
		/// last in the binary format.
		/// </summary>
		[DataMember(Name = "_state")]
        private UnitState _state;

		[DataMember(Name = "_iD")]
        private int _iD;

		[DataMember(Name = "_name")]
        private string _name;

		[DataMember(Name = "_outputNumber")]
        private string _outputNumber;

		[DataMember(Name = "_outputDate")]
        private DateTime? _outputDate;

		[DataMember(Name = "_inputNumber")]
        private string _inputNumber;

		[DataMember(Name = "_inputDate")]
        private DateTime? _inputDate;

		[DataMember(Name = "_placingType")]
        private int _placingType;

		[DataMember(Name = "_performer")]
        private Performer _performer;

		/// <summary>
		/// Optional group key. GroupName beside it is display text that is read and written in
		/// binary but never sent as a command parameter.
		/// </summary>
		[DataMember(Name = "_groupId")]
        private int? _groupId;
        [DataMember(Name = "_groupName")]
        private string _groupName;

		[DataMember(Name = "_customerId")]
        private int _customerId;
        [DataMember(Name = "_customerName")]
        private string _customerName;

		[DataMember(Name = "_status")]
        private string _status;

		/// <summary>
		/// Non-nullable, so the binary format always carries its ticks and FillParameters always
		/// sends it. A row with a NULL create date leaves it at DateTime.MinValue.
		/// </summary>
		[DataMember(Name = "_createDate")]
        private DateTime _createDate;

		[DataMember(Name = "_contactPerson")]
        private int? _contactPerson;

		[DataMember(Name = "_owner")]
        private string _owner;

        /// <summary>
        /// Public and serialized with the message. It holds 13 positional "?" placeholders in the
        /// same order that AddParameters adds its parameters, ID first and Owner last. OleDb binds
        /// "?" by position, not by name, so reordering either list silently shifts the values.
        /// </summary>
        [DataMember(Name = "ParametersDeclaration")]
        public string ParametersDeclaration = @"DECLARE @ID int; SET @ID = ?; 
    DECLARE @Name varchar(max); SET @Name = ?; DECLARE @OutputNumber varchar(max); SET @OutputNumber = ?; 
    DECLARE @OutputDate datetime; SET @OutputDate = ?; DECLARE @InputNumber varchar(max); SET @InputNumber = ?; 
    DECLARE @InputDate datetime; SET @InputDate = ?; DECLARE @PlacingType int; SET @PlacingType = ?; 
    DECLARE @GroupId int; SET @GroupId = ?;
    DECLARE @CustomerId int; SET @CustomerId = ?;
    DECLARE @Status varchar(max); SET @Status = ?; DECLARE @CreateDate datetime; SET @CreateDate = ?; 
    DECLARE @ContactPerson int; SET @ContactPerson = ?; DECLARE @Owner varchar(max); SET @Owner = ?; ";

        /// <summary>
        /// Exposed through the DefaultCatalogItem property. Its presence is marked by bit 16 of the
        /// second flag byte.
        /// </summary>
        [DataMember(Name = "_defaultCatalogGroup")]
        private CatalogItem _defaultCatalogGroup;

        [DataMember(Name = "_placingTypes")]
        private List<TradeType> _placingTypes = new List<TradeType>();

        [DataMember(Name = "_measureUnits")]
        private List<Messages.MeasureUnits.MeasureUnit> _measureUnits = new List<Messages.MeasureUnits.MeasureUnit>();

        [DataMember(Name = "_performers")]
        private List<Performer> _performers = new List<Performer>();

        [DataMember(Name = "_unusedPlan")]
        private List<PlanPosition> _unusedPlan = new List<PlanPosition>();

        [DataMember(Name = "_orderPlan")]
        private List<PlacingPlan> _orderPlan = new List<PlacingPlan>();

        [DataMember(Name = "_settings")]
        private List<SettingsInfo> _settings = new List<SettingsInfo>();

        [DataMember(Name = "_qualifiers")]
        private List<Qualifier> _qualifiers = new List<Qualifier>();

        [DataMember(Name = "_lots")]
        private List<OrderLot> _lots = new List<OrderLot>();

        [DataMember(Name = "_attributes")]
        private List<PlacingAttribute> _attributes = new List<PlacingAttribute>();

        [DataMember(Name = "_contactPersons")]
        private List<CustomerContactPerson> _contactPersons = new List<CustomerContactPerson>();

        [DataMember(Name = "_contractAccounts")]
        private List<CustomerAccount> _contractAccounts = new List<CustomerAccount>();

        [DataMember(Name = "_offerAccounts")]
        private List<CustomerAccount> _offerAccounts = new List<CustomerAccount>();

        /// <summary>
        /// Key/value pairs restored with Dictionary.Add, so a duplicate key in the binary input
        /// throws instead of overwriting.
        /// </summary>
        [DataMember(Name = "_orderStatuses")]
        private Dictionary<string, string> _orderStatuses = new Dictionary<string, string>();

        [DataMember(Name = "_templates")]
        private Dictionary<int, string> _templates = new Dictionary<int, string>();

        /// <summary>
        /// A newly built order starts as Added. ChangeState leaves that state alone, so HasChanges
        /// stays true until something outside this class changes the state.
        /// </summary>
        public Order()
        {
            _state = UnitState.Added;
        }

		/// <summary>
		/// Read-only in practice: the private setter discards its value, so only the _state field
		/// member or the binary and row constructors set the state.
		/// </summary>
		[DataMember(Name = "State")]
        public UnitState State
        {
            get { return _state; }
            private set { }
        }

        /// <summary>
        /// Only the NotChanged to Changed step happens here. For example, an order read from binary
        /// with state NotChanged becomes Changed on its first tracked edit, while an Added order
        /// stays Added.
        /// </summary>
        private void ChangeState()
        {
            if (_state == UnitState.NotChanged)
                _state = UnitState.Changed;
        }

        /// <summary>
        /// Delegates entirely to the lot. The lot stays in _lots and this order's own state is not
        /// changed, so any effect on HasChanges comes through the lot's own HasChanges.
        /// </summary>
        public void DeleteLotWithPositions(OrderLot lot)
        {
            lot.Delete();
        }
				
		/// <summary>
		/// Returns the live list. Adding or removing accounts does not call ChangeState.
		/// </summary>
		[DataMember(Name = "ContractAccounts")]
        public List<CustomerAccount> ContractAccounts
        {
            get { return _contractAccounts; }
            private set { }
        }
				
		[DataMember(Name = "OfferAccounts")]
        public List<CustomerAccount> OfferAccounts
        {
            get { return _offerAccounts; }
            private set { }
        }
		
		/// <summary>
		/// True when the order itself is not NotChanged, or when any lot reports changes. The other
		/// lists and the accounts are not checked, so editing only them leaves this false on an
		/// unchanged order.
		/// </summary>
		[DataMember(Name = "HasChanges")]
        public bool HasChanges
        {
            get
            {
                if (_state != UnitState.NotChanged)
                    return true;
                if (_lots.Any(lot => lot.HasChanges))
                    return true;
                return false;
            }
            private set { }
        }
		
        /// <summary>
        /// Reads two count-prefixed blocks, contract accounts first and then offer accounts,
        /// matching WriteAccounts. Each loop counts down from the stored count, so a count of zero
        /// or less reads no items.
        /// </summary>
        private void ReadAccounts(Stream stream, BinaryReader br)
        {
            for (int i = br.ReadInt32(); i > 0; i--)
            {
                _contractAccounts.Add(new CustomerAccount(stream));
            }
            for (int i = br.ReadInt32(); i > 0; i--)
            {
                _offerAccounts.Add(new CustomerAccount(stream));
            }
        }
        
        /// <summary>
        /// Writes each count followed by the items, which serialize themselves on the same stream
        /// between the writer's own writes.
        /// </summary>
        private void WriteAccounts(Stream stream, BinaryWriter bw)
        {
            bw.Write(_contractAccounts.Count);
            for (int i = 0; i < _contractAccounts.Count; i++)
            {
                _contractAccounts[i].Write(stream);
            }
            bw.Write(_offerAccounts.Count);
            for (int i = 0; i < _offerAccounts.Count; i++)
            {
                _offerAccounts[i].Write(stream);
            }
        }

		/// <summary>
		/// The setter does not call ChangeState, so assigning an ID does not mark the order as
		/// changed.
		/// </summary>
		[DataMember(Name = "ID")]
        public int ID
		{
			get { return _iD; }
			set { _iD = value; }
        }
		[DataMember(Name = "Name")]
        public string Name
		{
			get { return _name; }
            // Every assignment marks a NotChanged order as Changed, even when the new value equals
            // the old one.
            set 
			{ 
				_name = value; 
				ChangeState();
            }
        }
		[DataMember(Name = "OutputNumber")]
        public string OutputNumber
		{
			get { return _outputNumber; }
            set 
			{ 
				_outputNumber = value; 
				ChangeState();
            }
        }
		[DataMember(Name = "OutputDate")]
        public DateTime? OutputDate
		{
			get { return _outputDate; }
            set 
			{ 
				_outputDate = value; 
				ChangeState();
            }
        }
		[DataMember(Name = "InputNumber")]
        public string InputNumber
		{
			get { return _inputNumber; }
            set 
			{ 
				_inputNumber = value; 
				ChangeState();
            }
        }
		[DataMember(Name = "InputDate")]
        public DateTime? InputDate
		{
			get { return _inputDate; }
            set 
			{ 
				_inputDate = value; 
				ChangeState();
            }
        }
		[DataMember(Name = "PlacingType")]
        public int PlacingType
		{
			get { return _placingType; }
            set 
			{ 
				_placingType = value; 
				ChangeState();
            }
        }
		[DataMember(Name = "Performer")]
        public Performer Performer
		{
			get { return _performer; }
            set 
			{ 
				_performer = value; 
				ChangeState();
            }
        }
		[DataMember(Name = "GroupId")]
        public int? GroupId
		{
			get { return _groupId; }
            set 
			{ 
				_groupId = value; 
				ChangeState();
            }
        }
        /// <summary>
        /// Unlike most setters, this one does not call ChangeState.
        /// </summary>
        [DataMember(Name = "GroupName")]
        public string GroupName
		{
			get { return _groupName; }
            set 
			{ 
				_groupName = value; 
            }
        }
		[DataMember(Name = "CustomerId")]
        public int CustomerId
		{
			get { return _customerId; }
            set 
			{ 
				_customerId = value; 
				ChangeState();
            }
        }
        /// <summary>
        /// Also untracked: setting the customer's display name does not change the order's state.
        /// </summary>
        [DataMember(Name = "CustomerName")]
        public string CustomerName
		{
			get { return _customerName; }
            set 
			{ 
				_customerName = value; 
            }
        }
		[DataMember(Name = "Status")]
        public string Status
		{
			get { return _status; }
            set 
			{ 
				_status = value; 
				ChangeState();
            }
        }
		[DataMember(Name = "CreateDate")]
        public DateTime CreateDate
		{
			get { return _createDate; }
            set 
			{ 
				_createDate = value; 
				ChangeState();
            }
        }
		[DataMember(Name = "ContactPerson")]
        public int? ContactPerson
		{
			get { return _contactPerson; }
            set 
			{ 
				_contactPerson = value; 
				ChangeState();
            }
        }
		[DataMember(Name = "Owner")]
        public string Owner
		{
			get { return _owner; }
            set 
			{ 
				_owner = value; 
				ChangeState();
            }
        }

        /// <summary>
        /// Backed by _defaultCatalogGroup. The setter does not call ChangeState.
        /// </summary>
        [DataMember(Name = "DefaultCatalogItem")]
        public CatalogItem DefaultCatalogItem
        {
            get { return _defaultCatalogGroup; }
            set { _defaultCatalogGroup = value; }
        }

        /// <summary>
        /// Like the other list properties, this returns the live list for in-place edits, and its
        /// empty setter discards assignments.
        /// </summary>
        [DataMember(Name = "PlacingTypes")]
        public List<TradeType> PlacingTypes
        {
            get { return _placingTypes; }
            private set { }
        }

        [DataMember(Name = "MeasureUnits")]
        public List<Messages.MeasureUnits.MeasureUnit> MeasureUnits
        {
            get { return _measureUnits; }
            private set { }
        }

        [DataMember(Name = "Performers")]
        public List<Performer> Performers
        {
            get { return _performers; }
            private set { }
        }

        [DataMember(Name = "UnusedPlan")]
        public List<PlanPosition> UnusedPlan
        {
            get { return _unusedPlan; }
            private set { }
        }

        [DataMember(Name = "OrderPlan")]
        public List<PlacingPlan> OrderPlan
        {
            get { return _orderPlan; }
            private set { }
        }

        [DataMember(Name = "Settings")]
        public List<SettingsInfo> Settings
        {
            get { return _settings; }
            private set { }
        }

        [DataMember(Name = "Qualifiers")]
        public List<Qualifier> Qualifiers
        {
            get { return _qualifiers; }
            private set { }
        }

        /// <summary>
        /// The only list that HasChanges inspects, through each lot's HasChanges.
        /// </summary>
        [DataMember(Name = "Lots")]
        public List<OrderLot> Lots
        {
            get { return _lots; }
            private set { }
        }

        [DataMember(Name = "Attributes")]
        public List<PlacingAttribute> Attributes
        {
            get { return _attributes; }
            private set { }
        }

        [DataMember(Name = "ContactPersons")]
        public List<CustomerContactPerson> ContactPersons
        {
            get { return _contactPersons; }
            private set { }
        }

        [DataMember(Name = "OrderStatuses")]
        public Dictionary<string, string> OrderStatuses
        {
            get { return _orderStatuses; }
            private set { }
        }

        [DataMember(Name = "Templates")]
        public Dictionary<int, string> Templates
        {
            get { return _templates; }
            private set { }
        }

		/// <summary>
		/// Rebuilds an order from the layout that Write produces. Two flag bytes, then ID, the
		/// optional fields guarded by flag bits, the fixed fields in between, the count-prefixed
		/// lists, the two dictionaries, the accounts, and finally the state. A mismatch anywhere
		/// shifts every later read.
		/// </summary>
		public Order(Stream stream)
		{
			Byte[] flags = new Byte[2];
			
			// The reader is not disposed, because disposing it would close the stream that the
			// nested constructors below keep reading from.
			BinaryReader br = new BinaryReader(stream);
            // First byte: bits 1 to 128 mark name, output number, output date, input number, input
            // date, performer, group ID and group name. Second byte: bits 1 to 16 mark customer
            // name, status, contact person, owner and default catalog item.
            flags[0] = br.ReadByte(); flags[1] = br.ReadByte();
			
			// ID is always present, whatever the flags say.
			_iD = br.ReadInt32();
			if ((flags[0] & 1) != 0)
			{
				_name = br.ReadString();
            }
			if ((flags[0] & 2) != 0)
			{
				_outputNumber = br.ReadString();
            }
			if ((flags[0] & 4) != 0)
			{
				// Dates travel as ticks. The rebuilt DateTime has Kind Unspecified, whatever Kind
				// the written value had.
				_outputDate = new DateTime(br.ReadInt64());
            }
			if ((flags[0] & 8) != 0)
			{
				_inputNumber = br.ReadString();
            }
			if ((flags[0] & 16) != 0)
			{
				_inputDate = new DateTime(br.ReadInt64());
            }
			// Always present between the first-byte fields, so it has no flag bit.
			_placingType = br.ReadInt32();
			if ((flags[0] & 32) != 0)
			{
				// The nested Performer reads its own data from the stream at the current position.
				_performer = new Performer(stream);
            }
			if ((flags[0] & 64) != 0)
			{
				_groupId = br.ReadInt32();
            }
			if ((flags[0] & 128) != 0)
			{
				_groupName = br.ReadString();
            }
			_customerId = br.ReadInt32();
			if ((flags[1] & 1) != 0)
			{
				_customerName = br.ReadString();
            }
			if ((flags[1] & 2) != 0)
			{
				_status = br.ReadString();
            }
			// Always present, read as ticks between the second-byte fields.
			_createDate = new DateTime(br.ReadInt64());
			if ((flags[1] & 4) != 0)
			{
				_contactPerson = br.ReadInt32();
            }
			if ((flags[1] & 8) != 0)
			{
				_owner = br.ReadString();
            }
            if ((flags[1] & 16) != 0)
            {
                _defaultCatalogGroup = new CatalogItem(stream);
            }
            
            // Each list is a 32-bit count followed by that many items, read in the same order in
            // which Write emits the lists.
            for (int i = br.ReadInt32(); i > 0; i--)
			{
				_placingTypes.Add(new TradeType(stream));
			}
            
            for (int i = br.ReadInt32(); i > 0; i--)
			{
				_measureUnits.Add(new Messages.MeasureUnits.MeasureUnit(stream));
			}
            
            for (int i = br.ReadInt32(); i > 0; i--)
			{
				_performers.Add(new Performer(stream));
			}
            
            for (int i = br.ReadInt32(); i > 0; i--)
			{
				_unusedPlan.Add(new PlanPosition(stream));
			}
            
            for (int i = br.ReadInt32(); i > 0; i--)
			{
				_orderPlan.Add(new PlacingPlan(stream));
			}
            
            for (int i = br.ReadInt32(); i > 0; i--)
			{
				_settings.Add(new SettingsInfo(stream));
			}
            
            for (int i = br.ReadInt32(); i > 0; i--)
			{
				_qualifiers.Add(new Qualifier(stream));
			}
            
            for (int i = br.ReadInt32(); i > 0; i--)
			{
				_lots.Add(new OrderLot(stream));
			}
            
            for (int i = br.ReadInt32(); i > 0; i--)
			{
				_attributes.Add(new PlacingAttribute(stream));
			}
            
            for (int i = br.ReadInt32(); i > 0; i--)
			{
				_contactPersons.Add(new CustomerContactPerson(stream));
			}
            
            // Each entry is a key string followed by a value string. Duplicate keys in the input
            // throw.
            for (int i = br.ReadInt32(); i > 0; i--)
            {
                string _orderStatuses_key = br.ReadString();
                string _orderStatuses_value = br.ReadString();
                _orderStatuses.Add(_orderStatuses_key, _orderStatuses_value);
            }

            for (int i = br.ReadInt32(); i > 0; i--)
            {
                int _templates_key = br.ReadInt32();
                string _templates_value = br.ReadString();
                _templates.Add(_templates_key, _templates_value);
            }

            // Accounts follow the dictionaries, then the state as a 32-bit integer closes the
            // record.
            ReadAccounts(stream, br);
			// The stored state is restored as is, so an order written as NotChanged reads back
			// unchanged.
			_state = (UnitState)br.ReadInt32();
		}

      /// <summary>
      /// Maps a row by fixed column position: 0 ID, 1 Name, 2 OutputNumber, 3 OutputDate, 4
      /// InputNumber, 5 InputDate, 6 PlacingType, 7 GroupId, 8 GroupName, 9 CustomerId, 10
      /// CustomerName, 11 Status, 12 CreateDate, 13 ContactPerson, 14 Owner. The query must return
      /// the columns in that order. Performer, the default catalog item and all lists stay unset or
      /// empty, and _state keeps its default enum value because the parameterless constructor is
      /// not chained.
      /// </summary>
      public Order(System.Data.Common.DbDataReader reader)
      {
          // NULL columns are skipped, leaving the field at its default: null for strings and
          // nullable values, 0 for ints and DateTime.MinValue for the create date.
          if (!reader.IsDBNull(0))
          {
              _iD = reader.GetInt32(0);
          }
          if (!reader.IsDBNull(1))
          {
              _name = reader.GetString(1);
          }
          if (!reader.IsDBNull(2))
          {
              _outputNumber = reader.GetString(2);
          }
          if (!reader.IsDBNull(3))
          {
              _outputDate = reader.GetDateTime(3);
          }
          if (!reader.IsDBNull(4))
          {
              _inputNumber = reader.GetString(4);
          }
          if (!reader.IsDBNull(5))
          {
              _inputDate = reader.GetDateTime(5);
          }
          if (!reader.IsDBNull(6))
          {
              _placingType = reader.GetInt32(6);
          }
          if (!reader.IsDBNull(7))
          {
              _groupId = reader.GetInt32(7);
          }
          if (!reader.IsDBNull(8))
          {
              _groupName = reader.GetString(8);
          }
          if (!reader.IsDBNull(9))
          {
              _customerId = reader.GetInt32(9);
          }
          if (!reader.IsDBNull(10))
          {
              _customerName = reader.GetString(10);
          }
          if (!reader.IsDBNull(11))
          {
              _status = reader.GetString(11);
          }
          if (!reader.IsDBNull(12))
          {
              _createDate = reader.GetDateTime(12);
          }
          if (!reader.IsDBNull(13))
          {
              _contactPerson = reader.GetInt32(13);
          }
          if (!reader.IsDBNull(14))
          {
              _owner = reader.GetString(14);
          }
        }

        /// <summary>
        /// Emits the binary layout that the Stream constructor reads. The flags are computed first
        /// because they must precede the data they describe.
        /// </summary>
        public void Write(Stream stream)
        {
            // For example, an order with only Name and Status set gets first byte 1 and second
            // byte 2. An empty string is not null, so it is flagged and written.
            Byte[] flags = new Byte[2];

            if (_name != null)
                flags[0] |= 1;
            if (_outputNumber != null)
                flags[0] |= 2;
            if (_outputDate != null)
                flags[0] |= 4;
            if (_inputNumber != null)
                flags[0] |= 8;
            if (_inputDate != null)
                flags[0] |= 16;
            if (_performer != null)
                flags[0] |= 32;
            if (_groupId != null)
                flags[0] |= 64;
            if (_groupName != null)
                flags[0] |= 128;
            if (_customerName != null)
                flags[1] |= 1;
            if (_status != null)
                flags[1] |= 2;
            if (_contactPerson != null)
                flags[1] |= 4;
            if (_owner != null)
                flags[1] |= 8;
            if (_defaultCatalogGroup != null)
                flags[1] |= 16;

            // Strings are written length-prefixed by BinaryWriter, which is how ReadString knows
            // where each one ends.
            BinaryWriter bw = new BinaryWriter(stream);
            bw.Write(flags[0]); bw.Write(flags[1]);

            bw.Write(_iD);
            if (_name != null)
            {
                bw.Write(_name);
            }
            if (_outputNumber != null)
            {
                bw.Write(_outputNumber);
            }
            if (_outputDate != null)
            {
                // Only the ticks are written, so the DateTime Kind is not kept.
                bw.Write(_outputDate.Value.Ticks);
            }
            if (_inputNumber != null)
            {
                bw.Write(_inputNumber);
            }
            if (_inputDate != null)
            {
                bw.Write(_inputDate.Value.Ticks);
            }
            bw.Write(_placingType);
            if (_performer != null)
            {
                // Nested objects write straight to the stream, between this writer's own writes.
                _performer.Write(stream);
            }
            if (_groupId != null)
            {
                bw.Write(_groupId.Value);
            }
            if (_groupName != null)
            {
                bw.Write(_groupName);
            }
            bw.Write(_customerId);
            if (_customerName != null)
            {
                bw.Write(_customerName);
            }
            if (_status != null)
            {
                bw.Write(_status);
            }
            bw.Write(_createDate.Ticks);
            if (_contactPerson != null)
            {
                bw.Write(_contactPerson.Value);
            }
            if (_owner != null)
            {
                bw.Write(_owner);
            }

            // Guarded by bit 16 of the second flag byte.
            if (_defaultCatalogGroup != null)
                _defaultCatalogGroup.Write(stream);
            
            // The counts are written from Count before the items, so the lists must not change
            // while Write runs.
            bw.Write(_placingTypes.Count);
            for (int i = 0; i < _placingTypes.Count; i++)
            {
                _placingTypes[i].Write(stream);
            }
            
            bw.Write(_measureUnits.Count);
            for (int i = 0; i < _measureUnits.Count; i++)
            {
                _measureUnits[i].Write(stream);
            }
            
            bw.Write(_performers.Count);
            for (int i = 0; i < _performers.Count; i++)
            {
                _performers[i].Write(stream);
            }
            
            bw.Write(_unusedPlan.Count);
            for (int i = 0; i < _unusedPlan.Count; i++)
            {
                _unusedPlan[i].Write(stream);
            }
            
            bw.Write(_orderPlan.Count);
            for (int i = 0; i < _orderPlan.Count; i++)
            {
                _orderPlan[i].Write(stream);
            }
            
            bw.Write(_settings.Count);
            for (int i = 0; i < _settings.Count; i++)
            {
                _settings[i].Write(stream);
            }
            
            bw.Write(_qualifiers.Count);
            for (int i = 0; i < _qualifiers.Count; i++)
            {
                _qualifiers[i].Write(stream);
            }
            
            bw.Write(_lots.Count);
            for (int i = 0; i < _lots.Count; i++)
            {
                _lots[i].Write(stream);
            }
            
            bw.Write(_attributes.Count);
            for (int i = 0; i < _attributes.Count; i++)
            {
                _attributes[i].Write(stream);
            }
            
            bw.Write(_contactPersons.Count);
            for (int i = 0; i < _contactPersons.Count; i++)
            {
                _contactPersons[i].Write(stream);
            }
            // The dictionary is written in its enumeration order. The reader re-adds each pair, so
            // that order does not matter.
            bw.Write(_orderStatuses.Count);
            foreach (var _orderStatuses_pair in _orderStatuses)
            {
                bw.Write(_orderStatuses_pair.Key);
                bw.Write(_orderStatuses_pair.Value);
            }

            bw.Write(_templates.Count);
            foreach (var _templates_pair in _templates)
            {
                bw.Write(_templates_pair.Key);
                bw.Write(_templates_pair.Value);
            }

            // Accounts and state close the record in the order ReadAccounts and the constructor
            // expect.
            WriteAccounts(stream, bw);
            // The state is written as its underlying 32-bit value.
            bw.Write((Int32)_state);
        }

        /// <summary>
        /// Declares 13 typed parameters in the order of the placeholders in ParametersDeclaration.
        /// Call this once per command before FillParameters, which looks the parameters up by these
        /// names.
        /// </summary>
        public void AddParameters(OleDbCommand command)
        {
            command.Parameters.Add(new OleDbParameter("@ID", OleDbType.Integer));
            command.Parameters.Add(new OleDbParameter("@Name", OleDbType.VarChar));
            command.Parameters.Add(new OleDbParameter("@OutputNumber", OleDbType.VarChar));
            command.Parameters.Add(new OleDbParameter("@OutputDate", OleDbType.DBTimeStamp));
            command.Parameters.Add(new OleDbParameter("@InputNumber", OleDbType.VarChar));
            command.Parameters.Add(new OleDbParameter("@InputDate", OleDbType.DBTimeStamp));
            command.Parameters.Add(new OleDbParameter("@PlacingType", OleDbType.Integer));
            command.Parameters.Add(new OleDbParameter("@GroupId", OleDbType.Integer));
            command.Parameters.Add(new OleDbParameter("@CustomerId", OleDbType.Integer));
            command.Parameters.Add(new OleDbParameter("@Status", OleDbType.VarChar));
            command.Parameters.Add(new OleDbParameter("@CreateDate", OleDbType.DBTimeStamp));
            command.Parameters.Add(new OleDbParameter("@ContactPerson", OleDbType.Integer));
            command.Parameters.Add(new OleDbParameter("@Owner", OleDbType.VarChar));
        }

        /// <summary>
        /// Copies the current field values into parameters already created by AddParameters; a
        /// missing parameter makes the name lookup throw. GroupName, CustomerName and Performer
        /// have no parameter and are not sent.
        /// </summary>
        public void FillParameters(OleDbCommand command)
        {
            // ID, PlacingType, CustomerId and CreateDate are non-nullable and are always sent as
            // values.
            command.Parameters["@ID"].Value = _iD;
            // A null field is sent as DBNull.Value, so the database receives NULL.
            if (_name == null)
            {
                command.Parameters["@Name"].Value = DBNull.Value;
            }
            else
            {
                command.Parameters["@Name"].Value = _name;
            }
            if (_outputNumber == null)
            {
                command.Parameters["@OutputNumber"].Value = DBNull.Value;
            }
            else
            {
                command.Parameters["@OutputNumber"].Value = _outputNumber;
            }
            if (_outputDate == null)
            {
                command.Parameters["@OutputDate"].Value = DBNull.Value;
            }
            else
            {
                command.Parameters["@OutputDate"].Value = _outputDate.Value;
            }
            if (_inputNumber == null)
            {
                command.Parameters["@InputNumber"].Value = DBNull.Value;
            }
            else
            {
                command.Parameters["@InputNumber"].Value = _inputNumber;
            }
            if (_inputDate == null)
            {
                command.Parameters["@InputDate"].Value = DBNull.Value;
            }
            else
            {
                command.Parameters["@InputDate"].Value = _inputDate.Value;
            }
            command.Parameters["@PlacingType"].Value = _placingType;
            if (_groupId == null)
            {
                command.Parameters["@GroupId"].Value = DBNull.Value;
            }
            else
            {
                command.Parameters["@GroupId"].Value = _groupId.Value;
            }
            command.Parameters["@CustomerId"].Value = _customerId;
            if (_status == null)
            {
                command.Parameters["@Status"].Value = DBNull.Value;
            }
            else
            {
                command.Parameters["@Status"].Value = _status;
            }
            // A create date never set from data is sent as DateTime.MinValue.
            command.Parameters["@CreateDate"].Value = _createDate;
            if (_contactPerson == null)
            {
                command.Parameters["@ContactPerson"].Value = DBNull.Value;
            }
            else
            {
                command.Parameters["@ContactPerson"].Value = _contactPerson.Value;
            }
            if (_owner == null)
            {
                command.Parameters["@Owner"].Value = DBNull.Value;
            }
            else
            {
                command.Parameters["@Owner"].Value = _owner;
            }
        }
    }
}
