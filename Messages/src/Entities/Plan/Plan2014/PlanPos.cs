/*
 * Holds one plan position as a flat set of values that can be saved in two formats: as a data
 * contract, where each stored value is exposed both through its public property and through its
 * underscore-named backing field, and as a positional binary record written by Write and read back
 * by the Stream constructor. Several read-only text properties build display strings from the
 * stored flags, numbers and counts. The edit state becomes Added through New or the two creating
 * constructors, and Changed, Unchanged or Deleted through the other methods; both formats carry
 * it. The binary reader and writer must keep exactly the same field order and encoding, because
 * nothing in the record marks where a field starts.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

using Velvotra.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities.Plan.Plan2014
{
	/// <summary>
	/// Properties and backing fields are both data members, so the data contract output holds most
	/// values twice: once under the property name and once under the underscore name. The derived
	/// text properties appear once, because no field holds their computed value.
	/// DataContractSerializer does not run constructors or field initializers, so a member missing
	/// from the input stays at its CLR default (null strings, zero year) and does not get the
	/// initializer value.
	/// </summary>
	[DataContract]
	internal class PlanPos : ISerializable
	{
		#region Свойства

		/// <summary>
		/// The field initializer and the Stream constructor both start this at -1. The constructors
		/// that take an id set it, and RootId, to that same id.
		/// </summary>
		[DataMember (Name = "PlanPosId")]
		public int PlanPosId
		{
			get { return _planPosId; }
			set { _planPosId = value; }
		}

		[DataMember (Name = "RootId")]
		public int RootId
		{
			get { return _rootId; }
			set { _rootId = value; }
		}

		/// <summary>
		/// In the binary record a null here is written as 0, and the reader turns 0 back into null.
		/// A real id of 0 therefore comes back as null after a round trip.
		/// </summary>
		[DataMember (Name = "PlanReestrId")]
		public int? PlanReestrId
		{
			get { return _planReestrId; }
			set { _planReestrId = value; }
		}

		[DataMember (Name = "Summ")]
		public decimal Summ
		{
			get { return _summ; }
			set { _summ = value; }
		}

		/// <summary>
		/// TradeDate and ContractDate are stored in the binary record as raw ticks, with 0 standing
		/// for null. The later dates use a presence flag instead, so the two kinds must not be
		/// mixed up when either side is edited.
		/// </summary>
		[DataMember (Name = "TradeDate")]
		public DateTime? TradeDate
		{
			get { return _tradeDate; }
			set { _tradeDate = value; }
		}

		[DataMember (Name = "ContractDate")]
		public DateTime? ContractDate
		{
			get { return _contractDate; }
			set { _contractDate = value; }
		}

		[DataMember (Name = "CreationDate")]
		public DateTime? CreationDate
		{
			get { return _creationDate; }
			set { _creationDate = value; }
		}

		[DataMember (Name = "PublicDate")]
		public DateTime? PublicDate
		{
			get { return _publicDate; }
			set { _publicDate = value; }
		}

		[DataMember (Name = "CompType")]
		public int? CompType
		{
			get { return _compType; }
			set { _compType = value; }
		}

		/// <summary>
		/// Feeds FullCompTypeText. When this is null or empty, that property returns an empty
		/// string whatever the subtype text is.
		/// </summary>
		[DataMember (Name = "CompTypeText")]
		public string CompTypeText
		{
			get { return _compTypeText; }
			set { _compTypeText = value; }
		}

		/// <summary>
		/// New, Delete and the creating constructors set Status and StatusText together. For
		/// example, Delete writes "DELETED" and "Удалена" but leaves DateStatus as it was.
		/// </summary>
		[DataMember (Name = "Status")]
		public string Status
		{
			get { return _status; }
			set { _status = value; }
		}

		[DataMember (Name = "StatusText")]
		public string StatusText
		{
			get { return _statusText; }
			set { _statusText = value; }
		}

		[DataMember (Name = "DateStatus")]
		public DateTime? DateStatus
		{
			get { return _dateStatus; }
			set { _dateStatus = value; }
		}

		[DataMember (Name = "Quantity")]
		public decimal Quantity
		{
			get { return _quantity; }
			set { _quantity = value; }
		}

		[DataMember (Name = "QualifierCode")]
		public string QualifierCode
		{
			get { return _qualifierCode; }
			set { _qualifierCode = value; }
		}

		[DataMember (Name = "FinansSupport")] 
		public string FinansSupport
		{
			get { return _finansSupport; }
			set { _finansSupport = value; }
		}

		[DataMember (Name = "RequestProperties")]
		public string RequestProperties
		{
			get { return _requestProperties; }
			set { _requestProperties = value; }
		}

		/// <summary>
		/// GRBS_Id, PBS_Id, GroupId, EnumId and CustomerFinanceId all use the same binary encoding,
		/// where null is written as 0. A stored 0 therefore always reads back as null.
		/// </summary>
		[DataMember (Name = "GRBS_Id")]
		public int? GRBS_Id
		{
			get { return _GRBSId; }
			set { _GRBSId = value; }
		}

		[DataMember (Name = "GRBS")]
		public string GRBS
		{
			get { return _GRBS; }
			set { _GRBS = value; }
		}

		/// <summary>
		/// Defaults to "000" in both the field initializer and the Stream constructor. The binary
		/// reader then overwrites it with the stored value.
		/// </summary>
		[DataMember (Name = "CodeGRBS")]
		public string CodeGRBS
		{
			get { return _codeGRBS; }
			set { _codeGRBS = value; }
		}

		[DataMember (Name = "PBS_Id")]
		public int? PBS_Id
		{
			get { return _PBSId; }
			set { _PBSId = value; }
		}

		[DataMember (Name = "PBS")]
		public string PBS
		{
			get { return _PBS; }
			set { _PBS = value; }
		}

		/// <summary>
		/// The default comes from DateTime.Now when the object is constructed. Instances built on
		/// either side of a year change therefore get different default years.
		/// </summary>
		[DataMember (Name = "Year")]
		public int Year
		{
			get { return _year; }
			set { _year = value; }
		}

		[DataMember (Name = "Name")]
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		[DataMember (Name = "GroupId")]
		public int? GroupId
		{
			get { return _groupId; }
			set { _groupId = value; }
		}

		[DataMember (Name = "GroupName")]
		public string GroupName
		{
			get { return _groupName; }
			set { _groupName = value; }
		}

		[DataMember (Name = "GroupCode")]
		public string GroupCode
		{
			get { return _groupCode; }
			set { _groupCode = value; }
		}

		[DataMember (Name = "Level")]
		public int Level
		{
			get { return _level; }
			set { _level = value; }
		}

		[DataMember (Name = "Number")]
		public string Number
		{
			get { return _number; }
			set { _number = value; }
		}

		[DataMember (Name = "PreferenceId")]
		public int PreferenceId
		{
			get { return _preferenceId; }
			set { _preferenceId = value; }
		}

		[DataMember (Name = "PreferenceText")]
		public string PreferenceText
		{
			get { return _preferenceText; }
			set { _preferenceText = value; }
		}

		[DataMember (Name = "FinansSupportSum")]
		public decimal FinansSupportSum
		{
			get { return _finansSupportSumm; }
			set { _finansSupportSumm = value; }
		}

		[DataMember (Name = "FinansSupportPercent")]
		public decimal FinansSupportPercent
		{
			get { return _finansSupportPercent; }
			set { _finansSupportPercent = value; }
		}

		/// <summary>
		/// PositionQuantity and PositionPrice drive the fallback in PositionQuantityText and
		/// PositionPriceText. Because the binary reader turns a stored 0 into null, a zero quantity
		/// or price later shows the position count text instead of a number.
		/// </summary>
		[DataMember (Name = "PositionQuantity")]
		public decimal? PositionQuantity
		{
			get { return _positionQuantity; }
			set { _positionQuantity = value; }
		}

		[DataMember (Name = "PositionPrice")]
		public decimal? PositionPrice
		{
			get { return _price; }
			set { _price = value; }
		}

		/// <summary>
		/// Gates HasOrderText. When this is false, that text is empty even if OrderNumber holds a
		/// value.
		/// </summary>
		[DataMember (Name = "HasOrder")]
		public bool HasOrder
		{
			get { return _hasOrder; }
			set { _hasOrder = value; }
		}

		[DataMember (Name = "HasOrderText")]
		public string HasOrderText
		{
			// When HasOrder is false the result is empty. Otherwise it is the order number, or
			// "Заявки" when the number equals String.Empty. For example, true with "17" gives
			// "17", and true with "" gives "Заявки". A null number is not equal to String.Empty,
			// so it is returned as null.
			get { return _hasOrder ? _orderNumber != String.Empty ? _orderNumber : "Заявки" : String.Empty; }
			// DataContractSerializer needs a setter on a data member property. This empty one lets
			// deserialization succeed while dropping the incoming value, so the text is always
			// rebuilt from the fields.
			private set { }
		}

		/// <summary>
		/// Наличие торгов в позиции плана-графика.
		/// </summary>
		[DataMember (Name = "HasCompetitionText")]
		public string HasCompetitionText
		{
			// When HasCompetition is false the result is empty. Otherwise it is the stored custom
			// text, or "Торги" when that text is null or empty. For example, true with no custom
			// text gives "Торги".
			get { return _hasCompetition ? (string.IsNullOrEmpty(_hasCompetitionText) ? "Торги" : _hasCompetitionText) : String.Empty; }
			// Stores the custom text even while HasCompetition is false. The text only appears in
			// the getter once that flag is set.
			set { _hasCompetitionText = value; }
		}

		/// <summary>
		/// HasOrderText compares this by value with String.Empty to choose between the number and
		/// the fallback word.
		/// </summary>
		[DataMember (Name = "OrderNumber")]
		public string OrderNumber
		{
			get { return _orderNumber; }
			set { _orderNumber = value; }
		}

		[DataMember (Name = "HasNotheldOrder")]
		public bool HasNotheldOrder
		{
			get { return _hasNotheldOrder; }
			set { _hasNotheldOrder = value; }
		}

		[DataMember (Name = "OrderDateClose")]
		public DateTime? OrderDateClose
		{
			get { return _orderDateClose; }
			set { _orderDateClose = value; }
		}

		[DataMember (Name = "HasDogovor")]
		public bool HasDogovor
		{
			get { return _hasDogovor; }
			set { _hasDogovor = value; }
		}

		[DataMember (Name = "HasDogovorText")]
		public string HasDogovorText
		{
			// Uses the same rule as HasOrderText: empty without HasDogovor, otherwise
			// DogovorNumber, or "Договор" when the number equals String.Empty.
			get { return _hasDogovor ? _dogovorNumber != String.Empty ? _dogovorNumber : "Договор" : String.Empty; }
			private set { }
		}

		[DataMember (Name = "DogovorNumber")]
		public string DogovorNumber
		{
			get { return _dogovorNumber; }
			set { _dogovorNumber = value; }
		}

		[DataMember (Name = "EnumId")]
		public int? EnumId
		{
			get { return _enumId; }
			set { _enumId = value; }
		}

		[DataMember (Name = "EnumName")]
		public string EnumName
		{
			get { return _enumName; }
			set { _enumName = value; }
		}

		/// <summary>
		/// Supplies the "N наименований" fallback for PositionQuantityText, PositionPriceText and
		/// EnumNameText when their source value is null.
		/// </summary>
		[DataMember (Name = "CountPositions")]
		public int CountPositions
		{
			get { return _countPositions; }
			set { _countPositions = value; }
		}

		[DataMember (Name = "PositionQuantityText")]
		public string PositionQuantityText
		{
			// The "N2" format follows the current culture. For example, 1234.5 becomes "1,234.50"
			// under an en-US culture, while a null quantity with CountPositions 3 becomes "3
			// наименований".
			get { return _positionQuantity != null ? _positionQuantity.Value.ToString("N2") : _countPositions.ToString()+" наименований"; }
			private set { }
		}

		[DataMember (Name = "PositionPriceText")]
		public string PositionPriceText
		{
			// The "C2" format adds the current culture's currency symbol and two decimals. A null
			// price falls back to the count text, just as quantity does.
			get { return _price != null ? _price.Value.ToString("C2") : _countPositions.ToString()+" наименований"; }
			private set { }
		}

		[DataMember (Name = "EnumNameText")]
		public string EnumNameText
		{
			// The branch depends on EnumId, not on EnumName. An EnumId of 5 with an empty name
			// gives an empty string, and a null EnumId with CountPositions 2 gives "2
			// наименований".
			get { return _enumId != null ? _enumName : _countPositions.ToString()+" наименований"; }
			private set { }
		}

		[DataMember (Name = "CustomerFinanceId")]
		public int? CustomerFinanceId
		{
			get { return _customerFinanceId; }
			set { _customerFinanceId = value; }
		}

		[DataMember (Name = "CustomerFinanceName")]
		public string CustomerFinanceName
		{
			get { return _customerFinanceName; }
			set { _customerFinanceName = value; }
		}

		[DataMember (Name = "QualifierCodes")]
		public string QualifierCodes
		{
			get { return _qualifierCodes; }
			set { _qualifierCodes = value; }
		}

		[DataMember (Name = "IdenticalPlaceNames")]
		public string IdenticalPlaceNames
		{
			// Returns the stored names only when PeriodYear is set and below 2014. For example,
			// 2013 returns the field, while 2014, 2020 or null return an empty string. The setter
			// stores the value whatever the year is.
			get { return ((PeriodYear == null || PeriodYear >= 2014) ? string.Empty : _identicalPlaceNames); }
			set { _identicalPlaceNames = value; }
		}

		[DataMember (Name = "IsCanceled")]
		public bool IsCanceled
		{
			get { return _isCanceled; }
			set { _isCanceled = value; }
		}

		[DataMember (Name = "Owner")]
		public string Owner
		{
			get { return _owner; }
			set { _owner = value; }
		}

		[DataMember (Name = "OrderDate")]
		public DateTime? OrderDate
		{
			get { return _orderDate; }
			set { _orderDate = value; }
		}

		[DataMember (Name = "SrokDate")]
		public DateTime? SrokDate
		{
			get { return _srokDate; }
			set { _srokDate = value; }
		}

		[DataMember (Name = "EndContract")]
		public DateTime? EndContract
		{
			get { return _endContract; }
			set { _endContract = value; }
		}

		[DataMember (Name = "CountSigns")]
		public int CountSigns
		{
			get { return _countSigns; }
			set { _countSigns = value; }
		}
		[DataMember(Name = "CountSignsText")]
		public string CountSignsText
		{
			get
			{
				// Any count of zero or below gives "Нет", and any positive count gives "Да".
				return _countSigns > 0 ? "Да" : "Нет";
			}
			private set { ;}
		}


		[DataMember (Name = "ForOnlineCompetition")]
		public bool ForOnlineCompetition
		{
			get { return _forOnlineCompetition; }
			set { _forOnlineCompetition = value; }
		}

		[DataMember (Name = "ForSmallBusinesses")]
		public bool ForSmallBusinesses
		{
			get { return _forSmallBusinesses; }
			set { _forSmallBusinesses = value; }
		}

		[DataMember (Name = "OOSTenderPlanPostionReestrNumber")]
		public string OOSTenderPlanPostionReestrNumber
		{
			get { return _oosTenderPlanPostionReestrNumber; }
			set { _oosTenderPlanPostionReestrNumber = value; }
		}

		[DataMember (Name = "DogovorSum")]
		public decimal? DogovorSum
		{
			get { return _dogovorSum; }
			set { _dogovorSum = value; }
		}

		[DataMember (Name = "PrepaymentPercentage")]
		public decimal PrepaymentPercentage
		{
			get { return _prepaymentPercentage; }
			set { _prepaymentPercentage = value; }
		}

		[DataMember (Name = "OrderGuaranteePercentage")]
		public decimal OrderGuaranteePercentage
		{
			get { return _orderGuaranteePercentage; }
			set { _orderGuaranteePercentage = value; }
		}

		[DataMember (Name = "ContractGuaranteePercentage")]
		public decimal ContractGuaranteePercentage
		{
			get { return _contractGuaranteePercentage; }
			set { _contractGuaranteePercentage = value; }
		}

		[DataMember (Name = "Checked")]
		public bool Checked
		{
			get { return _checked; }
			set { _checked = value; }
		}

		/// <summary>
		/// Only the methods and constructors of this class change the state. The binary record
		/// stores it as an int, and the reader casts that int back without a range check.
		/// </summary>
		[DataMember (Name = "State")]
		public UnitState State { get; private set; }

		/// <summary>
		/// Marks the position Deleted and rewrites both status strings. Ids and all other data stay
		/// as they are.
		/// </summary>
		public void Delete ()
		{
			State = UnitState.Deleted;

			_status = "DELETED";
			_statusText = "Удалена";
		}
		/// <summary>
		/// Changes only the edit state. Status, StatusText and DateStatus are left untouched.
		/// </summary>
		public void SetChanged ()
		{
			State = UnitState.Changed;
		}

		public void SetUnchanged ()
		{
			State = UnitState.Unchanged;
		}
		#endregion
		#region 2014

		/// <summary>
		/// Размер обеспечения заявки
		/// </summary>
		[DataMember (Name = "OrderGuarantee")]
        public decimal OrderGuarantee
        {
            get { return _orderGuarantee; }
            set { _orderGuarantee = value; }
        }

        /// <summary>
        /// Размер обеспечения контракта
        /// </summary>
		[DataMember (Name = "ContractGuarantee")]
        public decimal ContractGuarantee
        {
            get { return _contractGuarantee; }
            set { _contractGuarantee = value; }
        }
        #endregion
		#region 2015
		[DataMember(Name = "CandidateProperties")]
		public string CandidateProperties 
		{
			get { return _candidateProperties; }
			set { _candidateProperties = value; }
		}

		[DataMember(Name = "PeriodID")] 
		public int? PeriodID
		{
			get { return _periodID; }
			set { _periodID = value; }
		}
		[DataMember(Name = "PeriodYear")]
		public int? PeriodYear
		{
			get { return _periodYear; }
			set { _periodYear = value; }
		}
		[DataMember(Name = "CompSubType")]
		public int? CompSubType
		{
			get { return _compSubType; }
			set { _compSubType = value; }
		}
		[DataMember(Name = "CompSubTypeText")]
		public string CompSubTypeText
		{
			get { return _compSubTypeText; }
			set { _compSubTypeText = value; }
		}
		[DataMember(Name = "NeedEditRezume")]
		public bool NeedEditRezume
		{
			get { return _needEditRezume; }
			set { _needEditRezume = value; }
		}

		/// <summary>
		/// Combines the purchase type text with its subtype text only when the two differ.
		/// </summary>
		[DataMember(Name = "FullCompTypeText")]
		public string FullCompTypeText
		{
			get
			{
				if (string.IsNullOrEmpty(CompTypeText))
				{
					return string.Empty;
				}
				// The comparison is ordinal and case-sensitive. For example, "A" with "A" gives
				// "A", "A" with "B" gives "A - B", and "A" with an empty subtype gives "A".
				if (string.IsNullOrEmpty(CompSubTypeText) || CompTypeText.Equals(CompSubTypeText))
				{
					return CompTypeText;
				}
				else
				{
					return CompTypeText + " - " + CompSubTypeText;
				}
			}
			private set { }
		}

		[DataMember(Name = "FeatureText")]
		public string FeatureText	// Характеристика закупаемого товара, работы, услуги
		{
			get { return _featureText; }
			set { _featureText = value; }
		}
		[DataMember(Name = "RequirementText")]
		public string RequirementText	// Требования к участникам размещения заказа
		{
			get { return _requirementText; }
			set { _requirementText = value; }
		}
		#endregion
		#region 2020
		/// <summary>
		/// Есть ли торги в позиции плана-графика.
		/// </summary>
		[DataMember(Name = "HasCompetition")]
		public bool HasCompetition
		{
			// Gates HasCompetitionText, which stays empty while this is false.
			get { return _hasCompetition; }
			set { _hasCompetition = value; }
		}
		
		[DataMember(Name = "CompId")]
		public int? CompId
		{
			get { return _compId; }
			set { _compId = value; }
		}

		[DataMember(Name = "PeriodTypeId")]
		public int? PeriodTypeId
		{
			get { return _periodTypeId; }
			set { _periodTypeId = value; }
		}
		[DataMember(Name = "CountIzm")]
		public int CountIzm
		{
			get { return _countIzm; }
			set { _countIzm = value; }
		}
		[DataMember(Name = "OOSDate")]
		public DateTime? OOSDate
		{
			get { return _oosDate; }
			set { _oosDate = value; }
		}

		[DataMember(Name = "TenderPlanId")]
		public int? TenderPlanId
		{
			get { return _tenderPlanId; }
			set { _tenderPlanId = value; }
		}
		#endregion

		/// <summary>
		/// Applies the same NEW status, timestamps and Added state as the creating constructors,
		/// but leaves the ids alone. The two DateTime.Now calls are separate and may differ by a
		/// few ticks.
		/// </summary>
		public void New ()
		{
			_status = "NEW";
            _statusText = "Новый";
            _dateStatus = DateTime.Now;
            _creationDate = DateTime.Now;

            State = UnitState.Added;
		}
		
		/// <summary>
		/// The initializers below give the defaults for new objects built in code: -1 ids, empty
		/// strings and the current year. The Stream constructor repeats the string defaults itself
		/// before reading.
		/// </summary>
		[DataMember (Name = "_planPosId")] private int _planPosId = -1;
		[DataMember (Name = "_rootId")] private int _rootId = -1;
		[DataMember (Name = "_planReestrId")] private int? _planReestrId;
		[DataMember (Name = "_summ")] private decimal _summ;
		[DataMember (Name = "_tradeDate")] private DateTime? _tradeDate;
		[DataMember (Name = "_contractDate")] private DateTime? _contractDate;
		[DataMember (Name = "_creationDate")] private DateTime? _creationDate;
		[DataMember (Name = "_publicDate")] private DateTime? _publicDate;
		[DataMember (Name = "_compType")] private int? _compType;
		[DataMember(Name = "_compTypeText")] private string _compTypeText = String.Empty;
		[DataMember (Name = "_status")] private string _status = String.Empty;
		[DataMember (Name = "_statusText")] private string _statusText = String.Empty;
		[DataMember (Name = "_dateStatus")] private DateTime? _dateStatus;
		[DataMember (Name = "_quantity")] private decimal _quantity;
		[DataMember (Name = "_qualifierCode")] private string _qualifierCode = String.Empty;
		[DataMember(Name = "_finansSupport")] private string _finansSupport = String.Empty;
		[DataMember (Name = "_requestProperties")] private string _requestProperties = String.Empty;
		[DataMember (Name = "_GRBSId")] private int? _GRBSId;
		[DataMember (Name = "_GRBS")] private string _GRBS = String.Empty;
		[DataMember (Name = "_PBSId")] private int? _PBSId;
		[DataMember (Name = "_PBS")] private string _PBS = String.Empty;
		/// <summary>
		/// Evaluated per instance, so the default year is the one current at construction time.
		/// </summary>
		[DataMember (Name = "_year")] private int _year = DateTime.Now.Year;
		[DataMember (Name = "_name")] private string _name = String.Empty;
		[DataMember (Name = "_groupId")] private int? _groupId;
		[DataMember (Name = "_groupName")] private string _groupName = String.Empty;
		[DataMember (Name = "_groupCode")] private string _groupCode = String.Empty;
		[DataMember (Name = "_level")] private int _level;
		[DataMember (Name = "_number")] private string _number = String.Empty;
		[DataMember (Name = "_preferenceId")] private int _preferenceId;
		[DataMember (Name = "_preferenceText")] private string _preferenceText = String.Empty;
		[DataMember (Name = "_finansSupportSumm")] private decimal _finansSupportSumm;
		[DataMember (Name = "_positionQuantity")] private decimal? _positionQuantity;
		[DataMember (Name = "_price")] private decimal? _price;
		[DataMember (Name = "_finansSupportPercent")] private decimal _finansSupportPercent;
		[DataMember (Name = "_hasOrder")] private bool _hasOrder;
		[DataMember (Name = "_hasNotheldOrder")] private bool _hasNotheldOrder;
		[DataMember (Name = "_orderDateClose")] private DateTime? _orderDateClose;
		[DataMember (Name = "_hasDogovor")] private bool _hasDogovor;
		[DataMember (Name = "_enumId")] private int? _enumId;
		[DataMember (Name = "_enumName")] private string _enumName = String.Empty;
		[DataMember (Name = "_countPositions")] private int _countPositions;
		[DataMember (Name = "_customerFinanceId")] private int? _customerFinanceId;
		[DataMember (Name = "_customerFinanceName")] private string _customerFinanceName = String.Empty;
		[DataMember (Name = "_qualifierCodes")] private string _qualifierCodes = String.Empty;
		[DataMember (Name = "_dogovorNumber")] private string _dogovorNumber = String.Empty;
		[DataMember (Name = "_orderNumber")] private string _orderNumber = String.Empty;
		[DataMember (Name = "_identicalPlaceNames")] private string _identicalPlaceNames = String.Empty;
		[DataMember (Name = "_isCanceled")] private bool _isCanceled;
		[DataMember (Name = "_owner")] private string _owner = String.Empty;
		[DataMember (Name = "_orderDate")] private DateTime? _orderDate;
		[DataMember (Name = "_srokDate")] private DateTime? _srokDate;
		[DataMember (Name = "_endContract")] private DateTime? _endContract;
		[DataMember(Name = "_codeGRBS")] private string _codeGRBS = "000";
		[DataMember (Name = "_countSigns")] private int _countSigns;
		[DataMember (Name = "_forOnlineCompetition")] private bool _forOnlineCompetition;
		[DataMember (Name = "_forSmallBusinesses")] private bool _forSmallBusinesses;
		[DataMember (Name = "_oosTenderPlanPostionReestrNumber")] private string _oosTenderPlanPostionReestrNumber = String.Empty;
		[DataMember (Name = "_dogovorSum")] private decimal? _dogovorSum;
		[DataMember (Name = "_checked")] private bool _checked;
		[DataMember (Name = "_orderGuarantee")] private decimal _orderGuarantee;
		[DataMember (Name = "_contractGuarantee")] private decimal _contractGuarantee;
		[DataMember(Name = "_candidateProperties")] private string _candidateProperties = string.Empty;
		[DataMember(Name = "_periodID")] private int? _periodID = null;
		[DataMember(Name = "_periodYear")] private int? _periodYear = null;
		[DataMember(Name = "_compSubType")] private int? _compSubType = null;
		[DataMember(Name = "_compSubTypeText")] private string _compSubTypeText = string.Empty;
		[DataMember(Name = "_needEditRezume")] private bool _needEditRezume = false;
		[DataMember(Name = "_featureText")] private string _featureText = string.Empty;
		[DataMember(Name = "_requirementText")] private string _requirementText = string.Empty;
		[DataMember(Name = "_hasCompetition")] private bool _hasCompetition;
		[DataMember(Name = "_hasCompetitionText")] private string _hasCompetitionText = string.Empty;
		[DataMember(Name = "_compId")] private int? _compId = null;
		[DataMember(Name = "_periodTypeId")] private int? _periodTypeId;
		[DataMember(Name = "_countIzm")] private int _countIzm;
		[DataMember(Name = "_oosDate")] private DateTime? _oosDate;
		[DataMember(Name = "_tenderPlanId")] private int? _tenderPlanId;
		[DataMember(Name = "_prepaymentPercentage")] private decimal _prepaymentPercentage;
		[DataMember(Name = "_orderGuaranteePercentage")] private decimal _orderGuaranteePercentage;
		[DataMember(Name = "_contractGuaranteePercentage")] private decimal _contractGuaranteePercentage;

		#region Конструкторы

		/// <summary>
		/// Relies entirely on the field initializers. State keeps the default value of UnitState
		/// until one of the state methods runs.
		/// </summary>
		public PlanPos ()
		{
		}
		
		/// <summary>
		/// Creates a fresh position with the given id as both PlanPosId and RootId. The position is
		/// already marked NEW and Added, so calling New afterwards is not needed.
		/// </summary>
		public PlanPos (int id, int planReestrId, int? GRBSId, string GRBS, int? PBSId, string PBS, int year)
		{
			_planPosId = id;
			_rootId = id;
			_planReestrId = planReestrId;
			_GRBSId = GRBSId;
			_GRBS = GRBS;
			_PBSId = PBSId;
			_PBS = PBS;
			_year = year;

			_status = "NEW";
			_statusText = "Новый";
			_dateStatus = DateTime.Now;
			_creationDate = DateTime.Now;

			State = UnitState.Added;
		}

		/// <summary>
		/// Builds a new Added position from another one under a new id, copying its plan, budget,
		/// item and period data. Number, Level, order and contract data, signs, DogovorSum,
		/// guarantee percentages, HasCompetition, CountIzm and the other fields not assigned here
		/// keep their defaults, and the status is reset to NEW with current timestamps.
		/// </summary>
		public PlanPos (int id, PlanPos planPos)
		{
			_planPosId = id;
			_rootId = id;
			_planReestrId = planPos.PlanReestrId;
			_GRBSId = planPos.GRBS_Id;
			_GRBS = planPos.GRBS;
			_PBSId = planPos.PBS_Id;
			_PBS = planPos.PBS;
			_year = planPos.Year;

			_summ = planPos.Summ;
			_tradeDate = planPos.TradeDate;
			_contractDate = planPos.ContractDate;
			_compType = planPos.CompType;
			_compTypeText = planPos.CompTypeText;

			_status = "NEW";
			_statusText = "Новый";
			_dateStatus = DateTime.Now;
			_creationDate = DateTime.Now;

			_quantity = planPos.Quantity;
			_qualifierCode = planPos.QualifierCode;
			_finansSupport = planPos.FinansSupport;
			_requestProperties = planPos.RequestProperties;

			_name = planPos.Name;
			_groupId = planPos.GroupId;
			_groupName = planPos.GroupName;
			_groupCode = planPos.GroupCode;

			_preferenceId = planPos.PreferenceId;
			_preferenceText = planPos.PreferenceText;
			_finansSupportSumm = planPos.FinansSupportSum;
			_finansSupportPercent = planPos.FinansSupportPercent;
			_positionQuantity = planPos.PositionQuantity;
			_price = planPos.PositionPrice;
			_enumId = planPos.EnumId;
			_enumName = planPos.EnumName;
			_countPositions = planPos.CountPositions;
			_customerFinanceId = planPos.CustomerFinanceId;
			_customerFinanceName = planPos.CustomerFinanceName;
			_qualifierCodes = planPos.QualifierCodes;
			// Copied through the source's getter, so the names arrive only when the source's
			// PeriodYear is set and below 2014. Otherwise an empty string is stored.
			_identicalPlaceNames = planPos.IdenticalPlaceNames;

			_orderDate = planPos.OrderDate;
			_srokDate = planPos.SrokDate;
			_endContract = planPos.EndContract;
			_forOnlineCompetition = planPos.ForOnlineCompetition;
			_forSmallBusinesses = planPos.ForSmallBusinesses;

			State = UnitState.Added;
			_orderGuarantee = planPos.OrderGuarantee;
			_contractGuarantee = planPos.ContractGuarantee;
			#region 2015
			_candidateProperties = planPos.CandidateProperties;
			_periodID = planPos.PeriodID;
			_periodYear = planPos.PeriodYear;
			_compSubType = planPos.CompSubType;
			_compSubTypeText = planPos.CompSubTypeText;
			#endregion
			#region 2020
			_periodTypeId = planPos.PeriodTypeId;
			#endregion
		}

		/// <summary>
		/// Reads one record in exactly the order Write produces it. The stream must be positioned
		/// at the start of a record, and a record that is too short makes BinaryReader throw
		/// EndOfStreamException. The reader is not disposed, so the caller's stream stays open for
		/// further reads.
		/// </summary>
		public PlanPos (Stream stream)
		{
			_planPosId = -1;
			_rootId = -1;
			_compTypeText = String.Empty;
			_status = String.Empty;
			_statusText = String.Empty;
			_qualifierCode = String.Empty;
			_finansSupport = String.Empty;
			_requestProperties = String.Empty;
			_GRBS = String.Empty;
			_PBS = String.Empty;
			_year = DateTime.Now.Year;
			_name = String.Empty;
			_groupName = String.Empty;
			_groupCode = String.Empty;
			_number = String.Empty;
			_preferenceText = String.Empty;
			_enumName = String.Empty;
			_customerFinanceName = String.Empty;
			_qualifierCodes = String.Empty;
			_dogovorNumber = String.Empty;
			_orderNumber = String.Empty;
			_identicalPlaceNames = String.Empty;
			_owner = String.Empty;
			_codeGRBS = "000";
			_oosTenderPlanPostionReestrNumber = String.Empty;
			_candidateProperties = String.Empty;
			_compSubTypeText = String.Empty;
			_featureText = String.Empty;
			_requirementText = String.Empty;
			_hasCompetitionText = String.Empty;

			// BinaryReader defaults to UTF-8 with length-prefixed strings, which matches the
			// BinaryWriter default that Write uses.
			var binRead = new BinaryReader(stream);
			_planPosId = binRead.ReadInt32();
			_rootId = binRead.ReadInt32();
			_planReestrId = binRead.ReadInt32();
			// Zero stands for null here, as it does for the other nullable ids read below.
			if (_planReestrId == 0)
				_planReestrId = null;
			_summ = binRead.ReadDecimal();

			long ticks = binRead.ReadInt64();
			// Zero ticks stand for null. A real DateTime.MinValue written this way would also read
			// back as null.
			if (ticks == 0L)
				_tradeDate = null;
			else
				_tradeDate = new DateTime(ticks);
			
			ticks = binRead.ReadInt64();
			if (ticks == 0L)
				_contractDate = null;
			else
				_contractDate = new DateTime(ticks);

			// Each flagged date is a presence boolean followed by a value that only
			// IOUtils.ReadDateTime reads. Its byte layout must match IOUtils.Write on the writing
			// side.
			_creationDate = binRead.ReadBoolean() ? IOUtils.ReadDateTime(binRead) : (DateTime?)null;
			_publicDate = binRead.ReadBoolean() ? IOUtils.ReadDateTime(binRead) : (DateTime?)null;
			// When the flag is false, the field keeps its initial null.
			if (binRead.ReadBoolean())
				_compType = binRead.ReadInt32();
			_compTypeText = binRead.ReadString();
			_status = binRead.ReadString();
			_statusText = binRead.ReadString();
			_dateStatus = binRead.ReadBoolean() ? IOUtils.ReadDateTime(binRead) : (DateTime?)null;
			_quantity = binRead.ReadDecimal();
			_qualifierCode = binRead.ReadString();
			_finansSupport = binRead.ReadString();
			_requestProperties = binRead.ReadString();
			_GRBSId = binRead.ReadInt32();
			if (_GRBSId == 0)
				_GRBSId = null;
			_GRBS = binRead.ReadString();
			_PBSId = binRead.ReadInt32();
			if (_PBSId == 0)
				_PBSId = null;
			_PBS = binRead.ReadString();
			_year = binRead.ReadInt32();
			_name = binRead.ReadString();
			_groupId = binRead.ReadInt32();
			if (_groupId == 0)
				_groupId = null;
			_groupName = binRead.ReadString();
			_groupCode = binRead.ReadString();
			_level = binRead.ReadInt32();
			_number = binRead.ReadString();
			_preferenceId = binRead.ReadInt32();
			_preferenceText = binRead.ReadString();
			_finansSupportSumm = binRead.ReadDecimal();
			// Zero decimals become null here, which then selects the count text in
			// PositionQuantityText and PositionPriceText.
			_positionQuantity = binRead.ReadDecimal();
			if (_positionQuantity == 0)
				_positionQuantity = null;
			_price = binRead.ReadDecimal();
			if (_price == 0)
				_price = null;
			_finansSupportPercent = binRead.ReadDecimal();
			_hasOrder = binRead.ReadBoolean();
			_hasNotheldOrder = binRead.ReadBoolean();
			_orderDateClose = binRead.ReadBoolean() ? IOUtils.ReadDateTime(binRead) : (DateTime?) null;
			_hasDogovor = binRead.ReadBoolean();
			_enumId = binRead.ReadInt32();
			if (_enumId == 0)
				_enumId = null;
			_enumName = binRead.ReadString();
			_countPositions = binRead.ReadInt32();
			_customerFinanceId = binRead.ReadInt32();
			if (_customerFinanceId == 0)
				_customerFinanceId = null;
			_customerFinanceName = binRead.ReadString();
			_qualifierCodes = binRead.ReadString();
			_dogovorNumber = binRead.ReadString();
			_orderNumber = binRead.ReadString();
			_identicalPlaceNames = binRead.ReadString();
			_isCanceled = binRead.ReadBoolean();
			// A false flag gives null, not the empty default, which matches the null case that
			// Write flags.
			_owner = binRead.ReadBoolean() ? binRead.ReadString() : null;
			_orderDate = binRead.ReadBoolean() ? IOUtils.ReadDateTime(binRead) : (DateTime?) null;
			_srokDate = binRead.ReadBoolean() ? IOUtils.ReadDateTime(binRead) : (DateTime?) null;
			_endContract = binRead.ReadBoolean() ? IOUtils.ReadDateTime(binRead) : (DateTime?) null;
			_countSigns = binRead.ReadInt32();
			_codeGRBS = binRead.ReadString();
			_forOnlineCompetition = binRead.ReadBoolean();
			_forSmallBusinesses = binRead.ReadBoolean();
			_oosTenderPlanPostionReestrNumber = binRead.ReadString();
			if (binRead.ReadBoolean())
				_dogovorSum = binRead.ReadDecimal();
			// The int is cast straight to UnitState, so an unexpected number becomes an unnamed
			// enum value instead of an error.
			State = (UnitState)binRead.ReadInt32();
			_orderGuarantee = binRead.ReadDecimal();
			_contractGuarantee = binRead.ReadDecimal();
			_candidateProperties = binRead.ReadString();
			if (binRead.ReadBoolean())
				_periodID = binRead.ReadInt32();
			if (binRead.ReadBoolean())
				_periodYear = binRead.ReadInt32();
			if (binRead.ReadBoolean())
				_compSubType = binRead.ReadInt32();
			_compSubTypeText = binRead.ReadString();
			_needEditRezume = binRead.ReadBoolean();
			_featureText = binRead.ReadString();
			_requirementText = binRead.ReadString();
			// The braces make no difference to the logic. The value is read only when the
			// preceding flag is true, mirroring Write.
			if (binRead.ReadBoolean())
			{
				_periodTypeId = binRead.ReadInt32();
			}
			_countIzm = binRead.ReadInt32();
			_hasCompetition = binRead.ReadBoolean();
			if (binRead.ReadBoolean())
				_oosDate = IOUtils.ReadDateTime(binRead);
			_hasCompetitionText = binRead.ReadString();
			// This is the last field of the record. Any field added later must be appended in the
			// same place in both this constructor and Write.
			if (binRead.ReadBoolean())
				_tenderPlanId = binRead.ReadInt32();
		}

		/// <summary>
		/// Appends one record to the stream in the fixed field order that the Stream constructor
		/// expects. The caller owns the stream, and the writer is neither disposed nor closed.
		/// _checked, _compId and the three guarantee and prepayment percentages are not written, so
		/// a binary round trip leaves them at their defaults.
		/// </summary>
		public void Write (Stream stream)
		{
			var binWriter = new BinaryWriter(stream);
			binWriter.Write(_planPosId);
			binWriter.Write(_rootId);
			// Null ids are written as 0, which the reader maps back to null.
			binWriter.Write(_planReestrId ?? 0);
			binWriter.Write(_summ);
			// Null dates here are written as 0 ticks, not flagged. This must stay in step with the
			// ticks check in the reader.
			binWriter.Write(_tradeDate != null ? _tradeDate.Value.Ticks : 0L);
			binWriter.Write(_contractDate != null ? _contractDate.Value.Ticks : 0L);
			binWriter.Write(_creationDate != null);
			if (_creationDate != null)
				IOUtils.Write(binWriter, _creationDate.Value);
			binWriter.Write(_publicDate != null);
			if (_publicDate != null)
				IOUtils.Write(binWriter, _publicDate.Value);
			binWriter.Write(_compType != null);
			if (_compType != null)
				binWriter.Write(_compType.Value);
			// BinaryWriter throws ArgumentNullException for a null string. The string fields
			// written without a ?? fallback must therefore be non-null when Write runs.
			binWriter.Write(_compTypeText);
			binWriter.Write(_status);
			binWriter.Write(_statusText);
			binWriter.Write(_dateStatus != null);
			if (_dateStatus != null)
				IOUtils.Write(binWriter, _dateStatus.Value);
			binWriter.Write(_quantity);
			binWriter.Write(_qualifierCode);
			binWriter.Write(_finansSupport);
			binWriter.Write(_requestProperties);
			binWriter.Write(_GRBSId ?? 0);
			binWriter.Write(_GRBS);
			binWriter.Write(_PBSId ?? 0);
			binWriter.Write(_PBS);
			binWriter.Write(_year);
			binWriter.Write(_name);
			binWriter.Write(_groupId ?? 0);
			binWriter.Write(_groupName);
			binWriter.Write(_groupCode);
			binWriter.Write(_level);
			binWriter.Write(_number);
			binWriter.Write(_preferenceId);
			binWriter.Write(_preferenceText);
			binWriter.Write(_finansSupportSumm);
			// Null decimals are written as 0, and the reader turns 0 back into null.
			binWriter.Write(_positionQuantity == null ? 0.0m : _positionQuantity.Value);
			binWriter.Write(_price == null ? 0.0m : _price.Value);
			binWriter.Write(_finansSupportPercent);
			binWriter.Write(_hasOrder);
			binWriter.Write(_hasNotheldOrder);
			binWriter.Write(_orderDateClose != null);
			if (_orderDateClose != null)
				IOUtils.Write(binWriter, _orderDateClose.Value);
			binWriter.Write(_hasDogovor);
			binWriter.Write(_enumId ?? 0);
			binWriter.Write(_enumName);
			binWriter.Write(_countPositions);
			binWriter.Write(_customerFinanceId ?? 0);
			binWriter.Write(_customerFinanceName);
			binWriter.Write(_qualifierCodes);
			binWriter.Write(_dogovorNumber);
			binWriter.Write(_orderNumber);
			binWriter.Write(_identicalPlaceNames);
			binWriter.Write(_isCanceled);
			// Owner is the one string written with a presence flag, so a null owner survives the
			// round trip as null.
			if (_owner == null)
				binWriter.Write(false);
			else
			{
				binWriter.Write(true);
				binWriter.Write(_owner);
			}
			binWriter.Write(_orderDate != null);
			if (_orderDate != null)
				IOUtils.Write(binWriter, _orderDate.Value);
			binWriter.Write(_srokDate != null);
			if (_srokDate != null)
				IOUtils.Write(binWriter, _srokDate.Value);
			binWriter.Write(_endContract != null);
			if (_endContract != null)
				IOUtils.Write(binWriter, _endContract.Value);
			binWriter.Write(_countSigns);
			binWriter.Write(_codeGRBS);
			binWriter.Write(_forOnlineCompetition);
			binWriter.Write(_forSmallBusinesses);
			binWriter.Write(_oosTenderPlanPostionReestrNumber);
			binWriter.Write(_dogovorSum != null);
			if (_dogovorSum != null)
				binWriter.Write(_dogovorSum.Value);
			// Written as its underlying int, which the reader casts back.
			binWriter.Write((int)State);
			binWriter.Write(_orderGuarantee);
			binWriter.Write(_contractGuarantee);
			// From here the strings fall back to empty when null, so a null value reads back as an
			// empty string.
			binWriter.Write(_candidateProperties ?? string.Empty);
			binWriter.Write(_periodID != null);
			if(_periodID != null)
				binWriter.Write(_periodID.Value);
			binWriter.Write(_periodYear != null);
			if (_periodYear != null)
				binWriter.Write(_periodYear.Value);
			binWriter.Write(_compSubType != null);
			if (_compSubType != null) 
				binWriter.Write(_compSubType.Value);
			binWriter.Write(_compSubTypeText ?? string.Empty);
			binWriter.Write(_needEditRezume);
			binWriter.Write(_featureText ?? string.Empty);
			binWriter.Write(_requirementText ?? string.Empty);
			binWriter.Write(_periodTypeId != null);
			if (_periodTypeId != null)
				binWriter.Write(_periodTypeId.Value);
			binWriter.Write(_countIzm);
			binWriter.Write(_hasCompetition);
			binWriter.Write(_oosDate != null);
			if (_oosDate != null)
				IOUtils.Write(binWriter, _oosDate.Value);
			binWriter.Write(_hasCompetitionText ?? string.Empty);
			// The flag and value pair must match the final read in the Stream constructor.
			binWriter.Write(_tenderPlanId != null);
			if (_tenderPlanId != null)
				binWriter.Write(_tenderPlanId.Value);
		}
		#endregion
	}
}
