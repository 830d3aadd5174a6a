/*
 * Defines two entities that each travel in two forms: data contract members for serializers that
 * read the attributes, and hand-written BinaryReader/BinaryWriter layouts over a caller's stream.
 * PlanPeriod stores its nullable dates as tick counts with 0 standing for no date, and its stream
 * constructor together with OutRead lets list code build items from a stream. PlanPosCatalog keeps
 * an edit state that Delete, New, SetUnchanged and GetCopy set, and writes its optional
 * CatalogTypeId behind a presence flag. In both types the write and read orders must match field
 * for field.
 */
using Velvotra.Serialization;
using System;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class PlanPeriod : ISerializableListItem, Velvotra.Serialization.ISerializable
    {
        [DataMember(Name = "PlanPeriodsId")]
        public int PlanPeriodsId { get; set; }

        [DataMember(Name = "Name")]
        public string Name { get; set; }

        [DataMember(Name = "StartDate")]
        public DateTime? StartDate { get; set; }

        [DataMember(Name = "EndDate")]
        public DateTime? EndDate { get; set; }

        [DataMember(Name = "CloseDate")]
        public DateTime? CloseDate { get; set; }

        [DataMember(Name = "DateEditRezume")]
        public DateTime? DateEditRezume { get; set; }

        [DataMember(Name = "Summ")]
        public decimal Summ { get; set; }

        [DataMember(Name = "IsEnable")]
        public bool IsEnable { get; set; }

        [DataMember(Name = "Year")]
        public int Year { get; set; }

        public PlanPeriod()
        {
            // -1 marks a period without a stored identifier; Name starts empty because
            // BinaryWriter throws on a null string in Write.
            PlanPeriodsId = -1;
            Name = string.Empty;
            Summ = decimal.Zero;
        }

		#region Serialization

        public PlanPeriod(Stream stream)
        {
            Read(stream);
        }

		#region Implementation: ISerializableListItem

		/// <summary>
		/// Writes an Int32 id, a length-prefixed Name, four Int64 tick counts, a 16-byte decimal, a
		/// one-byte bool and the Int32 year; the writer is not disposed, so the caller's stream
		/// stays open.
		/// </summary>
		public void Write(Stream stream)
		{
			var writer = new BinaryWriter(stream);

			writer.Write(PlanPeriodsId);
			writer.Write(Name);
			// A missing date is written as 0 ticks, the same value a DateTime of 0 ticks would
			// produce.
			writer.Write(StartDate.HasValue ? StartDate.Value.Ticks : 0);
			writer.Write(EndDate.HasValue ? EndDate.Value.Ticks : 0);
			writer.Write(CloseDate.HasValue ? CloseDate.Value.Ticks : 0);
			writer.Write(DateEditRezume.HasValue ? DateEditRezume.Value.Ticks : 0);
			writer.Write(Summ);
			writer.Write(IsEnable);
			writer.Write(Year);

		}

		public void Read(Stream stream)
		{
			var reader = new BinaryReader(stream);

			PlanPeriodsId = reader.ReadInt32();
			Name = reader.ReadString();

			var startDate = reader.ReadInt64();
			// 0 ticks reads back as null, so a stored date whose Ticks is 0 also comes back as
			// null.
			StartDate = startDate == 0 ? (DateTime?)null : new DateTime(startDate);
			
			var endDate = reader.ReadInt64();
			EndDate = endDate == 0 ? (DateTime?)null : new DateTime(endDate);

			var closeDate = reader.ReadInt64();
			CloseDate = closeDate == 0 ? (DateTime?)null : new DateTime(closeDate);

			var dateEditRezume = reader.ReadInt64();
			DateEditRezume = dateEditRezume == 0 ? (DateTime?)null : new DateTime(dateEditRezume);

			Summ = reader.ReadDecimal();
			IsEnable = reader.ReadBoolean();
			Year = reader.ReadInt32();

		}

		/// <summary>
		/// Returns a new instance filled from the stream instead of changing this one.
		/// </summary>
		public ISerializableListItem OutRead(Stream stream)
		{
			return new PlanPeriod(stream);
		}
	    #endregion
	    #endregion
    }

    [DataContract]
    public class PlanPosCatalog
    {
        /// <summary>
        /// Both these fields and the public properties below carry DataMember, so a data contract
        /// payload holds each value twice, under the field name and the property name.
        /// </summary>
        [DataMember(Name = "_id")]
	    private int _id = -1;
        [DataMember(Name = "_planPosId")]
        private int _planPosId = -1;
        [DataMember(Name = "_nodeId")]
        private int _nodeId = default(int);
        [DataMember(Name = "_nodeName")]
        private string _nodeName = string.Empty;
        [DataMember(Name = "_nodeCode")]
        private string _nodeCode = string.Empty;
        [DataMember(Name = "_forIdenticalPlaceNames")]
        private int _forIdenticalPlaceNames = default(int);
        [DataMember(Name = "_forSmallBusinesses")]
        private int _forSmallBusinesses = default(int);
        [DataMember(Name = "_forOnlineCompetition")]
        private int _forOnlineCompetition = default(int);
        [DataMember(Name = "_forRuPreference")]
        private int _forRuPreference = default(int);
        [DataMember(Name = "_forDisabledsUnions")]
        private int _forDisabledsUnions = default(int);
        [DataMember(Name = "_forCriminalExecution")]
        private int _forCriminalExecution = default(int);
        [DataMember(Name = "_catalogType")]
		private CatalogMetaType _catalogType = CatalogMetaType.Undefined;

        [DataMember(Name = "Id")]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [DataMember(Name = "PlanPosId")]
        public int PlanPosId
        {
            get { return _planPosId; }
            set { _planPosId = value; }
        }

        [DataMember(Name = "NodeId")]
        public int NodeId
        {
            get { return _nodeId; }
            set { _nodeId = value; }
        }

        [DataMember(Name = "NodeName")]
        public string NodeName
        {
            get { return _nodeName; }
            set { _nodeName = value; }
        }

        [DataMember(Name = "NodeCode")]
        public string NodeCode
        {
            get { return _nodeCode; }
            set { _nodeCode = value; }
        }

        [DataMember(Name = "ForIdenticalPlaceNames")]
        public int ForIdenticalPlaceNames
        {
            get { return _forIdenticalPlaceNames; }
            set { _forIdenticalPlaceNames = value; }
        }

        [DataMember(Name = "ForSmallBusinesses")]
        public int ForSmallBusinesses
        {
            get { return _forSmallBusinesses; }
            set { _forSmallBusinesses = value; }
        }

        [DataMember(Name = "ForOnlineCompetition")]
        public int ForOnlineCompetition
        {
            get { return _forOnlineCompetition; }
            set { _forOnlineCompetition = value; }
        }

        [DataMember(Name = "ForRuPreference")]
        public int ForRuPreference
        {
            get { return _forRuPreference; }
            set { _forRuPreference = value; }
        }

        [DataMember(Name = "ForDisabledsUnions")]
        public int ForDisabledsUnions
        {
            get { return _forDisabledsUnions; }
            set { _forDisabledsUnions = value; }
        }

        [DataMember(Name = "ForCriminalExecution")]
        public int ForCriminalExecution
        {
            get { return _forCriminalExecution; }
            set { _forCriminalExecution = value; }
        }

        [DataMember(Name = "CatalogType")]
        public CatalogMetaType CatalogType
        {
            get { return _catalogType; }
            set { _catalogType = value; }
        }

        /// <summary>
        /// Computed from code and name, e.g. code "01" and name "Fuel" give "[01] Fuel"; the empty
        /// private setter lets a data contract deserializer assign the member without effect.
        /// </summary>
        [DataMember(Name = "Naimenovanie")]
        public string Naimenovanie { get { return $"[{_nodeCode ?? string.Empty}] {_nodeName ?? string.Empty}"; } private set { } }

        [DataMember(Name = "State")]
        public UnitState State { get; set; }

        /// <summary>
        /// Has no DataMember, so it travels only in the binary form.
        /// </summary>
        public int? CatalogTypeId { get; set; }

        public void Delete()
        {
            State = UnitState.Deleted;
        }

        public void New()
        {
            State = UnitState.Added;
        }

        public void SetUnchanged()
        {
            State = UnitState.Unchanged;
        }

        public PlanPosCatalog()
        {
           
        }

        #region Serialization

        /// <summary>
        /// Reads the layout that Write produces; field initializers still run first, but each field
        /// is then overwritten from the stream.
        /// </summary>
        public PlanPosCatalog(Stream stream)
        {
            var reader = new System.IO.BinaryReader(stream);

            _id = reader.ReadInt32();
            _planPosId = reader.ReadInt32();

            _nodeId = reader.ReadInt32();
            _nodeName = reader.ReadString();
            _nodeCode = reader.ReadString();
            _forIdenticalPlaceNames = reader.ReadInt32();
            // ForOnlineCompetition comes before ForSmallBusinesses here and in Write, unlike the
            // declaration order; both sides must keep the same order.
            _forOnlineCompetition = reader.ReadInt32();
            _forSmallBusinesses = reader.ReadInt32();
            _forRuPreference = reader.ReadInt32();
            _forDisabledsUnions = reader.ReadInt32();
            _forCriminalExecution = reader.ReadInt32();

            _catalogType = (CatalogMetaType)reader.ReadInt32();

            // A true flag means a CatalogTypeId value follows; on false the property stays null.
            if (reader.ReadBoolean())
                CatalogTypeId = reader.ReadInt32();

            State = (UnitState)reader.ReadInt32();

        }

        public void Write(Stream stream)
        {
            var writer = new System.IO.BinaryWriter(stream);

            writer.Write(_id);
            writer.Write(_planPosId);

            writer.Write(_nodeId);
            writer.Write(_nodeName);
            writer.Write(_nodeCode);
            writer.Write(_forIdenticalPlaceNames);
            writer.Write(_forOnlineCompetition);
            writer.Write(_forSmallBusinesses);
            writer.Write(_forRuPreference);
            writer.Write(_forDisabledsUnions);
            writer.Write(_forCriminalExecution);

            writer.Write((int)_catalogType);

            // A null CatalogTypeId costs one false byte; a value of 5 is written as true followed
            // by the Int32 5.
            writer.Write(CatalogTypeId.HasValue);
            if (CatalogTypeId.HasValue)
                writer.Write(CatalogTypeId.Value);

            // State is written last as its Int32 value, matching the final read in the stream
            // constructor.
            writer.Write((int) State);

        }

		/// <summary>
		/// Copies every field; State becomes the given state unless it is Undefined, so GetCopy()
		/// keeps the current state and GetCopy(UnitState.Added) marks the copy as added.
		/// </summary>
		public PlanPosCatalog GetCopy(UnitState state = UnitState.Undefined)
		{
			return new PlanPosCatalog
				   {
					   _planPosId = _planPosId,
					   _id = _id,
					   _catalogType = _catalogType,
					   _forIdenticalPlaceNames = _forIdenticalPlaceNames,
					   _forOnlineCompetition = _forOnlineCompetition,
					   _forSmallBusinesses = _forSmallBusinesses,
					   _forRuPreference = _forRuPreference,
					   _forDisabledsUnions = _forDisabledsUnions,
					   _forCriminalExecution = _forCriminalExecution,
					   _nodeCode = _nodeCode,
					   _nodeId = _nodeId,
					   _nodeName = _nodeName,
					   CatalogTypeId = CatalogTypeId,
					   State = state == UnitState.Undefined ? State : state
				   };
		}

        #endregion
    }
}
