/*
 * Holds one contract record, with identifiers, party names, amounts, dates, status text and edit
 * state, and carries it two ways: through data contract attributes and through a hand-written
 * binary layout. The Stream constructor and Write must read and write the same fields in the same
 * order, so any field added to one needs the same step at the same position in the other. Most
 * older nullable ids and PlanPosSumm are stored as 0 when absent and turned back into null on
 * read. Newer nullable values are stored as a boolean presence flag followed by the value. Balance
 * and UnfulfilledSumm are computed in their getters from other amounts, while their backing fields
 * travel separately.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;
using Velvotra.Serialization;
namespace Velvotra.Messages.Entities
{
	/// <summary>
	/// Both each backing field and its property carry a DataMember name, so data contract
	/// serialization emits each value twice: once under the underscore name and once under the
	/// property name. For Balance and UnfulfilledSumm, the property entry is the computed value,
	/// not the field.
	/// </summary>
	[DataContract]
	public class Dogovor : ISerializable
	{

		/// <summary>
		/// Defaults to -1, so an instance built by either non-stream constructor reports Id -1
		/// until it is assigned, and Write stores that -1 as is.
		/// </summary>
		[DataMember(Name = "_id")]
		private int _id = -1;

		[DataMember(Name = "Id")]
		public int Id
		{
			get { return _id; }
			set { _id = value; }
		}

		[DataMember(Name = "_date")]
		private DateTime? _date;

		[DataMember(Name = "Date")]
		public DateTime? Date
		{
			get { return _date;}
			set { _date = value;}
		}

		[DataMember(Name = "_numer")]
		private string _numer = string.Empty;

		[DataMember(Name = "Numer")]
		public string Numer
		{
			get { return _numer;}
			set { _numer = value;}
		}

		/// <summary>
		/// Absent customer is written as 0 and read back as null, so a real id of 0 cannot survive
		/// a binary round trip; the same holds for candidate, group, ground and plan position ids.
		/// </summary>
		[DataMember(Name = "_customerId")]
		private int? _customerId;

		[DataMember(Name = "CustomerId")]
		public int? CustomerId
		{
			get { return _customerId; }
			set { _customerId = value; }
		}

		[DataMember(Name = "_customerName")]
		private string _customerName = string.Empty;

		[DataMember(Name = "CustomerName")]
		public string CustomerName
		{
			get { return _customerName; }
			set { _customerName = value; }
		}

		[DataMember(Name = "_candidateId")]
		private int? _candidateId;

		[DataMember(Name = "CandidateId")]
		public int? CandidateId
		{
			get { return _candidateId; }
			set { _candidateId = value; }
		}

		[DataMember(Name = "_candidateName")]
		private string _candidateName = string.Empty;

		[DataMember(Name = "CandidateName")]
		public string CandidateName
		{
			get { return _candidateName; }
			set { _candidateName = value; }
		}

		[DataMember(Name = "_namePos")]
		private string _namePos = string.Empty;

		[DataMember(Name = "NamePos")]
		public string NamePos
		{
			get { return _namePos; }
			set { _namePos = value; }
		}

		/// <summary>
		/// Summ and ExecutionSumm are the two inputs of the Balance getter.
		/// </summary>
		[DataMember(Name = "_summ")]
		private decimal _summ;

		[DataMember(Name = "Summ")]
		public decimal Summ
		{
			get { return _summ; }
			set { _summ = value; }
		}


		[DataMember(Name = "_qualifierCode")]
		private string _qualifierCode = string.Empty;

		[DataMember(Name = "QualifierCode")]
		public string QualifierCode
		{
			get { return _qualifierCode; }
			set { _qualifierCode = value; }
		}

		[DataMember(Name = "_executionSumm")]
		private decimal _executionSumm;

		[DataMember(Name = "ExecutionSumm")]
		public decimal ExecutionSumm
		{
			get { return _executionSumm; }
			set { _executionSumm = value; }
		}

		/// <summary>
		/// QualifierSumm and SuppliedSumm are the two inputs of the UnfulfilledSumm getter.
		/// </summary>
		[DataMember(Name = "_qualifierSumm")]
		private decimal _qualifierSumm;

		[DataMember(Name = "QualifierSumm")]
		public decimal QualifierSumm
		{
			get { return _qualifierSumm; }
			set { _qualifierSumm = value; }
		}

		[DataMember(Name = "_suppliedSumm")]
		private decimal _suppliedSumm;

		[DataMember(Name = "SuppliedSumm")]
		public decimal SuppliedSumm
		{
			get { return _suppliedSumm; }
			set { _suppliedSumm = value; }
		}

		[DataMember(Name = "_unfulfilledSumm")]
		private decimal _unfulfilledSumm;

		[DataMember(Name = "UnfulfilledSumm")]
		public decimal UnfulfilledSumm
		{
			// Computed on each read: with QualifierSumm 1000 and SuppliedSumm 400 this returns
			// 600, whatever the setter last stored.
			get { return _qualifierSumm - _suppliedSumm; }
			// The setter only fills _unfulfilledSumm, which is what Write puts on the stream and
			// what the stream constructor restores.
			set { _unfulfilledSumm = value; }
		}

		[DataMember(Name = "_balance")]
		private decimal _balance;

		[DataMember(Name = "Balance")]
		public decimal Balance
		{
			get
			{
				// A set CloseDate forces the balance to 0 regardless of the amounts; otherwise
				// Summ 5000 and ExecutionSumm 1200 give 3800.
				if (_closeDate.HasValue)
					return decimal.Zero;
				else
					return (_summ - _executionSumm);
			}
			// Stored value goes to _balance for the binary stream only; the getter above never
			// reads it.
			set { _balance = value; }
		}

		[DataMember(Name = "_groupId")]
		private int? _groupId;

		[DataMember(Name = "GroupId")]
		public int? GroupId
		{
			get { return _groupId; }
			set { _groupId = value; }
		}

		[DataMember(Name = "_groupCode")]
		private string _groupCode = string.Empty;

		[DataMember(Name = "GroupCode")]
		public string GroupCode
		{
			get { return _groupCode; }
			set { _groupCode = value; }
		}

		[DataMember(Name = "_groupName")]
		private string _groupName = string.Empty;

		[DataMember(Name = "GroupName")]
		public string GroupName
		{
			get { return _groupName; }
			set { _groupName = value; }
		}

		[DataMember(Name = "_forIdenticalPlaceNames")]
		private int _forIdenticalPlaceNames;

		[DataMember(Name = "ForIdenticalPlaceNames")]
		public int ForIdenticalPlaceNames
		{
			get { return _forIdenticalPlaceNames; }
			set { _forIdenticalPlaceNames = value; }
		}

		[DataMember(Name = "_status")]
		private string _status = string.Empty;

		[DataMember(Name = "Status")]
		public string Status
		{
			get { return _status; }
			set { _status = value; }
		}

		[DataMember(Name = "_statusText")]
		private string _statusText = string.Empty;

		[DataMember(Name = "StatusText")]
		public string StatusText
		{
			get { return _statusText; }
			set { _statusText = value; }
		}

		[DataMember(Name = "_dateBegin")]
		private DateTime? _dateBegin;

		[DataMember(Name = "DateBegin")]
		public DateTime? DateBegin
		{
			get { return _dateBegin; }
			set { _dateBegin = value; }
		}

		[DataMember(Name = "_dateEnd")]
		private DateTime? _dateEnd;

		[DataMember(Name = "DateEnd")]
		public DateTime? DateEnd
		{
			get { return _dateEnd; }
			set { _dateEnd = value; }
		}

		[DataMember(Name = "_groundId")]
		private int? _groundId;

		[DataMember(Name = "GroundId")]
		public int? GroundId
		{
			get { return _groundId; }
			set { _groundId = value; }
		}

		[DataMember(Name = "_groundName")]
		private string _groundName = string.Empty;

		[DataMember(Name = "GroundName")]
		public string GroundName
		{
			get { return _groundName; }
			set { _groundName = value; }
		}

		[DataMember(Name = "_reestrNumber")]
		private string _reestrNumber = string.Empty;

		[DataMember(Name = "ReestrNumber")]
		public string ReestrNumber
		{
			get { return _reestrNumber; }
			set { _reestrNumber = value; }
		}

		[DataMember(Name = "_reestrDate")]
		private DateTime? _reestrDate;

		[DataMember(Name = "ReestrDate")]
		public DateTime? ReestrDate
		{
			get { return _reestrDate; }
			set { _reestrDate = value; }
		}

		[DataMember(Name = "_lastExecutionDate")]
		private DateTime? _lastExecutionDate;

		[DataMember(Name="LastExecutionDate")]
		public DateTime? LastExecutionDate
		{
			get { return _lastExecutionDate; }
			set { _lastExecutionDate = value;}
		}

		/// <summary>
		/// Whether this has a value decides the Balance getter's branch.
		/// </summary>
		[DataMember(Name = "_closeDate")]
		private DateTime? _closeDate;
		
		[DataMember(Name="CloseDate")]
		public DateTime? CloseDate
		{
			get { return _closeDate; }
			set { _closeDate = value;}
		}

		[DataMember(Name = "_closeSumm")]
		private decimal _closeSumm;

		[DataMember(Name="CloseSumm")]
		public decimal CloseSumm
		{
			get { return _closeSumm; }
			set { _closeSumm = value;}
		}

		[DataMember(Name = "_planPosId")]
		private int? _planPosId;

		[DataMember(Name = "PlanPosId")]
		public int? PlanPosId
		{
			get { return _planPosId; }
			set { _planPosId = value; }
		}

		/// <summary>
		/// Zero and null are the same on the binary stream: Write stores null as 0.0 and the stream
		/// constructor maps 0 back to null.
		/// </summary>
		[DataMember(Name = "_planPosSumm")]
		private decimal? _planPosSumm;

		[DataMember(Name = "PlanPosSumm")]
		public decimal? PlanPosSumm
		{
			get { return _planPosSumm; }
			set { _planPosSumm = value; }
		}

		[DataMember(Name = "_planPosNumber")]
		private string _planPosNumber = string.Empty;

		[DataMember(Name = "PlanPosNumber")]
		public string PlanPosNumber
		{
			get { return _planPosNumber;}
			set { _planPosNumber = value; }
		}

		[DataMember(Name = "_codeOKDP")]
		private string _codeOKDP = string.Empty;

		[DataMember(Name = "CodeOKDP")]
		public string CodeOKDP
		{
			get { return _codeOKDP;}
			set { _codeOKDP = value;}
		}

		[DataMember(Name = "_weight")]
		private int _weight;

		[DataMember(Name = "Weight")]
		public int Weight
		{
			get { return _weight; }
			set { _weight = value; }
		}

		[DataMember(Name = "_identicalPlaceNames")]
		private string _identicalPlaceNames = string.Empty;

		[DataMember(Name = "IdenticalPlaceNames")]
		public string IdenticalPlaceNames
		{
			get { return _identicalPlaceNames; }
			set { _identicalPlaceNames = value; }
		}

		/// <summary>
		/// These auto-properties start null; Write stores null as an empty string, so after a round
		/// trip they read back as "" rather than null.
		/// </summary>
		[DataMember(Name = "DeliveryTime")]
		public string DeliveryTime { get; set; }

		[DataMember(Name = "GuaranteePeriod")]
		public string GuaranteePeriod { get; set; }

		[DataMember(Name = "PaymentTime")]
		public string PaymentTime { get; set; }

		[DataMember(Name = "DeliveryConditions")]
		public string DeliveryConditions { get; set; }

		/// <summary>
		/// Unlike its neighbours, Performer is written with a presence flag, so null and "" stay
		/// distinct across a round trip.
		/// </summary>
		[DataMember(Name = "Performer")]
		public string Performer { get; set; }

		[DataMember(Name = "State")]
		public UnitState State { get; set; }

		/// <summary>
		/// Only marks the record; nothing is removed here, and the mark travels with State in both
		/// serializers.
		/// </summary>
		public void Delete()
		{
			State = UnitState.Deleted;
		}

		public void SetChanged()
		{
			State = UnitState.Changed;
		}

		public void SetUnchanged()
		{
			State = UnitState.Unchanged;
		}

        [DataMember(Name = "_codeOkpd")]
        private string _codeOkpd = string.Empty;

        [DataMember(Name="CodeOKPD")]
        public string CodeOKPD
        {
            get { return _codeOkpd; }
            set { _codeOkpd = value; }
        }

        [DataMember(Name="_allowEdit")]
        private bool _allowEdit = false;

        [DataMember(Name="AllowEdit")]
        public bool AllowEdit
        {
            get { return _allowEdit; }
            set { _allowEdit = value; }
        }

        [DataMember(Name = "_comment")]
        private string _comment = string.Empty;

        [DataMember(Name = "Comment")]
        public string Comment
        {
            get { return _comment; }
            set { _comment = value; }
        }

        [DataMember(Name = "_candidateEndDate")]
        private DateTime? _candidateEndDate;

        [DataMember(Name = "CandidateEndDate")]
        public DateTime? CandidateEndDate
        {
            get { return _candidateEndDate; }
            set { _candidateEndDate = value; }
        }

        [DataMember(Name="_customerEndDate")]
        private DateTime? _customerEndDate;

        [DataMember(Name="CustomerEndDate")]
        public DateTime? CustomerEndDate
        {    
            get { return _customerEndDate; }
            set { _customerEndDate = value; }
        }

        [DataMember(Name="_compSubType")] 
        private int? _compSubType;

        [DataMember(Name="CompSubType")]
        public int? CompSubType
        {
            get { return _compSubType;}
            set { _compSubType = value;}
        }

        [DataMember(Name="ToPublicPortal")]
        public bool ToPublicPortal { get; set; }

        [DataMember(Name="AuctionStartDate")]
        public DateTime? AuctionStartDate { get; set; }

        [DataMember(Name = "RegistrationDate")]
        public DateTime? RegistrationDate { get; set; }

        [DataMember(Name = "BiddingEndDate")]
        public DateTime? BiddingEndDate { get; set; }

        [DataMember(Name = "SumNMC")]
        public decimal? SumNMC { get; set; }

        [DataMember(Name = "ReasonForDecision")]
        public string ReasonForDecision { get; set; }

        [DataMember(Name = "SentToCandidateDate")]
        public DateTime? SentToCandidateDate { get; set; }

        [DataMember(Name = "CandidateSignDate")]
        public DateTime? CandidateSignDate { get; set; }

        [DataMember(Name = "TradePlatformsId")]
        public int? TradePlatformsId { get; set; }

        [DataMember(Name = "QuotationNumber")]
        public string QuotationNumber { get; set; }

        [DataMember(Name = "ReasonForDecisionId")]
        public int? ReasonForDecisionId { get; set; }

        [DataMember(Name = "TypeId")]
        public int? TypeId { get; set; }


        public Dogovor()
		{

		}

		/// <summary>
		/// Sets State to Added and fills the two status fields. The parameterless constructor
		/// leaves State at the enum's default value.
		/// </summary>
		public Dogovor(string status, string statusText)
		{
			_status = status;
			_statusText = statusText;
			State = UnitState.Added;
		}

		/// <summary>
		/// Reads fields in exactly the order Write emits them; a missing or reordered step shifts
		/// every later read. The reader is not disposed, so the caller's stream stays open. A
		/// stream that ends early makes the reader throw partway, leaving no usable object.
		/// </summary>
		public Dogovor(Stream stream)
		{
			BinaryReader reader = new BinaryReader(stream);

			_id = reader.ReadInt32();
			// Pattern for optional dates: a boolean presence flag, then the date through IOUtils
			// only when the flag is true.
			_date = reader.ReadBoolean() ? (DateTime?)IOUtils.ReadDateTime(reader) : (DateTime?)null;
			_numer = reader.ReadString();
			_customerId = reader.ReadInt32();
			// 0 is the on-stream marker for no customer, mirroring the 0 that Write substitutes
			// for null.
			if (_customerId == 0)
				_customerId = null;
			_customerName = reader.ReadString();
			_candidateId = reader.ReadInt32();
			if (_candidateId == 0)
				_candidateId = null;
			_candidateName = reader.ReadString();
			_namePos = reader.ReadString();
			_summ = reader.ReadDecimal();
			_qualifierCode = reader.ReadString();
			_executionSumm = reader.ReadDecimal();
			_groupId = reader.ReadInt32();
			if (_groupId == 0)
				_groupId = null;
			_groupName = reader.ReadString();
			_groupCode = reader.ReadString();
			_forIdenticalPlaceNames = reader.ReadInt32();
			_status = reader.ReadString();
			_statusText = reader.ReadString();
			_dateBegin = reader.ReadBoolean() ? (DateTime?)IOUtils.ReadDateTime(reader) : (DateTime?)null;
			_dateEnd = reader.ReadBoolean() ? (DateTime?)IOUtils.ReadDateTime(reader) : (DateTime?)null;
			_groundId = reader.ReadInt32();
			if (_groundId == 0)
				_groundId = null;

			_groundName = reader.ReadString();
			_reestrNumber = reader.ReadString();
			_reestrDate = reader.ReadBoolean() ? (DateTime?)IOUtils.ReadDateTime(reader) : (DateTime?)null;
			_lastExecutionDate = reader.ReadBoolean() ? (DateTime?)IOUtils.ReadDateTime(reader) : (DateTime?)null;
			_closeDate = reader.ReadBoolean() ? (DateTime?)IOUtils.ReadDateTime(reader) : (DateTime?)null;
			_closeSumm = reader.ReadDecimal();
			_planPosId = reader.ReadInt32();
			if (_planPosId == 0)
				_planPosId = null;

			// Read as a plain decimal and then mapped: a stored 0.00 becomes null.
			_planPosSumm = reader.ReadDecimal();
			if (_planPosSumm == 0)
				_planPosSumm = null;

			_planPosNumber = reader.ReadString();
			_suppliedSumm = reader.ReadDecimal();
			_qualifierSumm = reader.ReadDecimal();
			// Reads the string only when the preceding flag is true, so a record written with a
			// null Performer restores null.
			Performer = reader.ReadBoolean() ? reader.ReadString() : null;

			// These restore the stored fields only; the Balance and UnfulfilledSumm getters still
			// compute from the other amounts.
			_unfulfilledSumm = reader.ReadDecimal();
			_balance = reader.ReadDecimal();
			_codeOKDP = reader.ReadString();
			_identicalPlaceNames = reader.ReadString();
			_weight = reader.ReadInt32();
			_codeOkpd = reader.ReadString();
			_allowEdit = reader.ReadBoolean();
			// The int is cast straight to UnitState, matching the (int) cast in Write.
			State = (UnitState) reader.ReadInt32();
            _comment = reader.ReadString();
            _candidateEndDate = reader.ReadBoolean() ? (DateTime?)IOUtils.ReadDateTime(reader) : (DateTime?)null;
            _customerEndDate = reader.ReadBoolean() ? (DateTime?)IOUtils.ReadDateTime(reader) : (DateTime?)null;            
			// CompSubType uses a presence flag instead of the 0 marker, so a value of 0 survives a
			// round trip; the same applies to TradePlatformsId, ReasonForDecisionId and TypeId
			// below.
			_compSubType = reader.ReadBoolean() ? (int?)reader.ReadInt32() : (int?)null; 
            DeliveryTime = reader.ReadString();
            GuaranteePeriod= reader.ReadString();
            PaymentTime= reader.ReadString();
            DeliveryConditions = reader.ReadString();
            ToPublicPortal = reader.ReadBoolean();
			AuctionStartDate = reader.ReadBoolean() ? (DateTime?)IOUtils.ReadDateTime(reader) : (DateTime?)null;
            RegistrationDate = reader.ReadBoolean() ? (DateTime?)IOUtils.ReadDateTime(reader) : (DateTime?)null;
            BiddingEndDate = reader.ReadBoolean() ? (DateTime?)IOUtils.ReadDateTime(reader) : (DateTime?)null;
            // SumNMC has a presence flag, so 0 and null stay distinct, unlike PlanPosSumm.
            SumNMC = reader.ReadBoolean() ? (decimal?)reader.ReadDecimal() : (decimal?)null;
            ReasonForDecision = reader.ReadString();
            SentToCandidateDate = reader.ReadBoolean() ? (DateTime?)IOUtils.ReadDateTime(reader) : (DateTime?)null;
            CandidateSignDate = reader.ReadBoolean() ? (DateTime?)IOUtils.ReadDateTime(reader) : (DateTime?)null;
			TradePlatformsId = reader.ReadBoolean() ? (int?)reader.ReadInt32() : (int?)null;
            QuotationNumber = reader.ReadString();
            ReasonForDecisionId = reader.ReadBoolean() ? (int?)reader.ReadInt32() : (int?)null;
            TypeId = reader.ReadBoolean() ? (int?)reader.ReadInt32() : (int?)null;
        }

		/// <summary>
		/// Emits the layout the Stream constructor expects. Strings written without a ?? fallback
		/// must be non-null here, since BinaryWriter.Write(string) throws on null. The writer is
		/// not disposed, so the stream stays open for the caller.
		/// </summary>
		public void Write(Stream stream)
		{
			BinaryWriter writer = new BinaryWriter(stream);

			writer.Write(_id);
			// Presence flag first; the date follows only when present, and the reader checks the
			// same flag.
			writer.Write(_date.HasValue);
			if (_date.HasValue)
				IOUtils.Write(writer, _date.Value);
			writer.Write(_numer);
			// Null becomes 0, which the reader turns back into null.
			writer.Write(_customerId.HasValue ? _customerId.Value : 0);
			writer.Write(_customerName);
			writer.Write(_candidateId.HasValue ? _candidateId.Value : 0);
			writer.Write(_candidateName);
			writer.Write(_namePos);
			writer.Write(_summ);
			writer.Write(_qualifierCode);
			writer.Write(_executionSumm);
			writer.Write(_groupId.HasValue ? _groupId.Value : 0);
			writer.Write(_groupName);
			writer.Write(_groupCode);
			writer.Write(_forIdenticalPlaceNames);
			writer.Write(_status);
			writer.Write(_statusText);
			writer.Write(_dateBegin.HasValue);
			if (_dateBegin.HasValue)
				IOUtils.Write(writer, _dateBegin.Value);
			writer.Write(_dateEnd.HasValue);
			if (_dateEnd.HasValue)
				IOUtils.Write(writer, _dateEnd.Value);
			writer.Write(_groundId.HasValue ? _groundId.Value : 0);
			// Null becomes "", so a null ground name reads back as an empty string.
			writer.Write(_groundName ?? string.Empty);
			writer.Write(_reestrNumber);
			writer.Write(_reestrDate.HasValue);
			if (_reestrDate.HasValue)
				IOUtils.Write(writer, _reestrDate.Value);
			writer.Write(_lastExecutionDate.HasValue);
			if (_lastExecutionDate.HasValue)
				IOUtils.Write(writer, _lastExecutionDate.Value);
			writer.Write(_closeDate.HasValue);
			if (_closeDate.HasValue)
				IOUtils.Write(writer, _closeDate.Value);
			writer.Write(_closeSumm);
			writer.Write(_planPosId.HasValue ? _planPosId.Value : 0);
			// Null is written as 0.0, the same marker the reader maps back to null.
			writer.Write(_planPosSumm.HasValue ? _planPosSumm.Value : 0.0M);
			writer.Write(_planPosNumber ?? string.Empty);
			writer.Write(_suppliedSumm);
			writer.Write(_qualifierSumm);
			// The flag lets the reader tell null from an empty Performer.
			if (Performer == null)
			    writer.Write(false);
			else
			{
			    writer.Write(true);
			    writer.Write(Performer);
			}
			// Writes the stored fields, not the getter results. After setting QualifierSumm 1000
			// and SuppliedSumm 400 with _unfulfilledSumm left at 0, the stream carries 0 while the
			// UnfulfilledSumm property reports 600.
			writer.Write(_unfulfilledSumm);
			writer.Write(_balance);
			writer.Write(_codeOKDP);
			writer.Write(_identicalPlaceNames);
			writer.Write(_weight);
			writer.Write(_codeOkpd ?? string.Empty);
			writer.Write(_allowEdit);
			// Stored as its int value; the reader casts it back.
			writer.Write((int) State);
            writer.Write(_comment);
            writer.Write(_candidateEndDate.HasValue);
            if (_candidateEndDate.HasValue)
                IOUtils.Write(writer, _candidateEndDate.Value);
            writer.Write(_customerEndDate.HasValue);
            if (_customerEndDate.HasValue)
                IOUtils.Write(writer, _customerEndDate.Value);
			// Presence flag, then the value only when set, so the reader knows whether to read an
			// int.
			writer.Write(_compSubType.HasValue);
			if (_compSubType.HasValue)
				writer.Write(_compSubType.Value);
            // Null text fields are written as "", so nothing distinguishes null from empty for
            // these four after reading.
            writer.Write(DeliveryTime ?? string.Empty);
            writer.Write(GuaranteePeriod ?? string.Empty);
            writer.Write(PaymentTime ?? string.Empty);
            writer.Write(DeliveryConditions ?? string.Empty);
            writer.Write(ToPublicPortal);
			writer.Write(AuctionStartDate.HasValue);
			if (AuctionStartDate.HasValue)
				IOUtils.Write(writer, AuctionStartDate.Value);
            writer.Write(RegistrationDate.HasValue);  
            if (RegistrationDate.HasValue)            
                IOUtils.Write(writer, RegistrationDate.Value);
            writer.Write(BiddingEndDate.HasValue); 
            if (BiddingEndDate.HasValue)           
                IOUtils.Write(writer, BiddingEndDate.Value);
            // Flag then decimal, keeping a null SumNMC apart from 0.
            writer.Write(SumNMC.HasValue);            
            if (SumNMC.HasValue)                      
                writer.Write(SumNMC.Value);
            writer.Write(ReasonForDecision ?? string.Empty);
            writer.Write(SentToCandidateDate.HasValue);
            if (SentToCandidateDate.HasValue)
                IOUtils.Write(writer, SentToCandidateDate.Value);
            writer.Write(CandidateSignDate.HasValue);
            if (CandidateSignDate.HasValue)
                IOUtils.Write(writer, CandidateSignDate.Value);
			// Same flag-then-value form as CompSubType, so 0 and null stay distinct for these
			// three ids.
			writer.Write(TradePlatformsId.HasValue);
			if (TradePlatformsId.HasValue)
				writer.Write(TradePlatformsId.Value);
			writer.Write(QuotationNumber ?? string.Empty);
			writer.Write(ReasonForDecisionId.HasValue);
			if (ReasonForDecisionId.HasValue)
				writer.Write(ReasonForDecisionId.Value);
			// This must stay the last write for as long as it is the last read in the Stream
			// constructor.
			writer.Write(TypeId.HasValue);
			if (TypeId.HasValue)
				writer.Write(TypeId.Value);
		}
	}
}
