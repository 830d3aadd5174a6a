/*
 * Holds the reference lists that planning screens draw on, such as trade types, measure units,
 * statuses, preferences, periods, placing ways, classifiers and substantiation dictionaries, and
 * carries them as a data contract or as a compact binary stream. The stream constructor rebuilds
 * every list by reading from the stream, and Write emits the same lists in the same order, so the
 * two must be changed together. Most lists are stored as count-prefixed runs whose elements read
 * and write themselves from the shared stream. A few helpers derive views over the preferences and
 * statuses, and others merge reference price intervals and classifiers without duplicates.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;
using Velvotra.Messages.Catalog;
using Velvotra.Messages.Entities.PurchasePlan;
using Velvotra.Messages.MeasureUnits;
using System.Linq;

namespace Velvotra.Messages.Entities.Plan.Plan2014
{
	/// <summary>
	/// Each list uses one of two storage styles. Those with explicit backing fields already have an
	/// empty list from the field initializers. The auto-properties get their lists from whichever
	/// constructor runs.
	/// </summary>
	[DataContract]
	public class PlanningInfo : BaseDirectories, ISubstantiationDictionary
	{
		/// <summary>
		/// Gives every auto-property list an empty instance, so callers can add to them and Write
		/// can take their counts without null checks.
		/// </summary>
		public PlanningInfo()
		{
			PlanDocumentTypes = new List<MyItems>();
			Properties = new List<MyItems>();
			BankingSupports = new List<MyItems>();
			PlanHeadReasons = new List<MyItems>();
			Organizers = new List<MyItems>();
			AuthorizedAgences = new List<MyItems>();
			SpecialGroups = new List<TenderPlanSpecialGroup>();
			TruMeasureUnitCross = new List<TruMeasureUnitCross>();
			LackSmbReasons = new List<MyItems>();
			PurchaseOkpdCodes = new List<string>();
			MessageList = new List<string>();
			DrugChangeReasonTypes = new List<DrugChangeReason>();
			ReferencePriceIntervals = new List<ReferencePriceInterval>();
			Classifiers = new List<CatalogCrossLink>();
			CandidateRequirements = new List<CandidateReferenceRequirement>();
			SubstantiationDictionaries = new SubstantiationDictionaries();
		}

		/// <summary>
		/// Reads the lists in exactly the order Write writes them. Any field added, removed or
		/// moved in one method must move the same way in the other, or every later read lands on
		/// the wrong bytes. This constructor does not chain to the default one, so each
		/// auto-property is assigned here from the stream.
		/// </summary>
		public PlanningInfo(Stream stream)
		{
			// A reader that is already set is kept. Otherwise one is opened over the given stream,
			// and each element constructor reads the following bytes of that same stream.
			_reader = _reader ?? new BinaryReader(stream);
			// Each hand-read block is a 32-bit count followed by that many elements. A count of 0
			// leaves the list empty, and the loop appends to the list the field initializer
			// already made.
			var count = _reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				_tradeTypes.Add(new TradeType(stream));
			}
			count = _reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				_measureUnits.Add(new MeasureUnit(stream));
			}
			count = _reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				_typeBudgetList.Add(new TypeBudget(stream));
			}
			count = _reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				_qualifiers.Add(new Qualifier(stream));
			}
			count = _reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				_statuses.Add(new PlanStatus(stream));
			}
			count = _reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				_preferences.Add(new Preference(stream));
			}
			count = _reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				_rezumes.Add(new PlanEditRezume(stream));
			}

			count = _reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				_performers.Add(new Performer(stream));
			}
			count = _reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				_periodTypes.Add(new PeriodType(stream));
			}
			count = _reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				_planPeriods.Add(new PlanPeriod(stream));
			}
			count = _reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				_tradeSubTypes.Add(new TradeSubType(stream));
			}
			count = _reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				_finansSupports.Add(new FinansSupportType(stream));
			}
			count = _reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				_deliveryWorksTypes.Add(new DeliveryWorksType(stream));
			}
			count = _reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				_guaranteeDefaultValues.Add(new GuaranteeDefaultValue(stream));
			}
			// These two lists are read by the shared collection helper, at the point where Write
			// puts them, between the guarantee defaults and the prohibitions.
			PlanDocumentTypes = GetCollectionFromStream<MyItems>(stream);
			Properties = GetCollectionFromStream<MyItems>(stream);
			count = _reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				_prohibitions.Add(new Prohibition(stream));
			}
			count = _reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				_templates.Add(new PlanHeadTemplate(stream));
			}
			count = _reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				_placingWays.Add(new PlacingWay(stream));
			}
			BankingSupports = GetCollectionFromStream<MyItems>(stream);
			PlanHeadReasons = GetCollectionFromStream<MyItems>(stream);
			Organizers = GetCollectionFromStream<MyItems>(stream);
			AuthorizedAgences = GetCollectionFromStream<MyItems>(stream);
			count = _reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				_competitionTypeJustifications.Add(new CompetitionTypeJustification(stream));
			}
			count = _reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				_purchasePositionQualifiers.Add(new PurchasePositionQualifier(stream));
			}
			SpecialGroups = GetCollectionFromStream<TenderPlanSpecialGroup>(stream);
			TruMeasureUnitCross = GetCollectionFromStream<TruMeasureUnitCross>(stream);
			LackSmbReasons = GetCollectionFromStream<MyItems>(stream);
			count = _reader.ReadInt32();
			// Needs a fresh list, because this constructor does not run the default one and the
			// property would otherwise still be null when the loop adds to it.
			PurchaseOkpdCodes = new List<string>();
			for (int i = 0; i < count; i++)
			{
				PurchaseOkpdCodes.Add(_reader.ReadString());
			}
			// The messages arrive as one string joined with '#'. Splitting drops empty pieces, so
			// a stored "a##b" comes back as ["a", "b"]. An empty message does not survive the
			// round trip, and a message containing '#' comes back as several.
			MessageList = _reader.ReadString().Split(new[] { '#' }).Where(p => !string.IsNullOrEmpty(p)).ToList();
			DrugChangeReasonTypes = GetCollectionFromStream<DrugChangeReason>(stream);
			ReferencePriceIntervals = GetCollectionFromStream<ReferencePriceInterval>(stream);
			Classifiers = GetCollectionFromStream<CatalogCrossLink>(stream);
			CandidateRequirements = GetCollectionFromStream<CandidateReferenceRequirement>(stream);
			// The substantiation dictionaries are read last, matching the final step of Write.
			SubstantiationDictionaries = new SubstantiationDictionaries(stream);
		}

		/// <summary>
		/// Writes the same sequence the stream constructor reads. Every list must be non-null here,
		/// since each block starts with its Count, and SubstantiationDictionaries must be set for
		/// the final call.
		/// </summary>
		public override void Write(Stream stream)
		{
			// The writer is created on the first call and kept for later calls. Element writers
			// are handed the stream itself, while counts and strings go through this writer.
			_writer = _writer ?? new BinaryWriter(stream);
			// Each block is written as a count followed by the elements, so with three trade types
			// the reader sees 3 and then three TradeType records.
			_writer.Write(_tradeTypes.Count);
			foreach (var item in _tradeTypes)
				item.Write(stream);

			_writer.Write(_measureUnits.Count);
			foreach (var item in _measureUnits)
				item.Write(stream);

			_writer.Write(_typeBudgetList.Count);
			foreach (var item in _typeBudgetList)
				item.Write(stream);

			_writer.Write(_qualifiers.Count);
			foreach (var item in _qualifiers)
				item.Write(stream);

			_writer.Write(_statuses.Count);
			foreach (var item in _statuses)
				item.Write(stream);

			_writer.Write(_preferences.Count);
			foreach (var item in _preferences)
				item.Write(stream);

			_writer.Write(_rezumes.Count);
			foreach (var item in _rezumes)
				item.Write(stream);

			_writer.Write(_performers.Count);
			foreach (var item in _performers)
				item.Write(stream);

			_writer.Write(_periodTypes.Count);
			foreach (var item in _periodTypes)
				item.Write(stream);
			_writer.Write(_planPeriods.Count);
			foreach (var item in _planPeriods)
				item.Write(stream);
			_writer.Write(_tradeSubTypes.Count);
			foreach (var item in _tradeSubTypes)
				item.Write(stream);

			_writer.Write(_finansSupports.Count);
			foreach (var item in _finansSupports)
				item.Write(stream);
			_writer.Write(_deliveryWorksTypes.Count);
			foreach (var item in _deliveryWorksTypes)
				item.Write(stream);
			_writer.Write(_guaranteeDefaultValues.Count);
			foreach (var item in _guaranteeDefaultValues)
				item.Write(stream);

			// These go through the shared collection helper at the same position where the
			// constructor calls GetCollectionFromStream.
			SetCollectionToStream(PlanDocumentTypes, stream);
			SetCollectionToStream(Properties, stream);

			_writer.Write(_prohibitions.Count);
			foreach (var item in _prohibitions)
				item.Write(stream);
			_writer.Write(_templates.Count);
			foreach (var item in _templates)
				item.Write(stream);
			_writer.Write(_placingWays.Count);
			foreach (var item in _placingWays)
				item.Write(stream);
			SetCollectionToStream(BankingSupports, stream);
			SetCollectionToStream(PlanHeadReasons, stream);
			SetCollectionToStream(Organizers, stream);
			SetCollectionToStream(AuthorizedAgences, stream);
			_writer.Write(_competitionTypeJustifications.Count);
			foreach (var item in _competitionTypeJustifications)
				item.Write(stream);

			_writer.Write(_purchasePositionQualifiers.Count);
			foreach (var item in _purchasePositionQualifiers)
				item.Write(stream);

			SetCollectionToStream(SpecialGroups, stream);
			SetCollectionToStream(TruMeasureUnitCross, stream);
			SetCollectionToStream(LackSmbReasons, stream);
			// OKPD codes are the one plain string list written element by element, as a count
			// followed by each string.
			_writer.Write(PurchaseOkpdCodes.Count);
			foreach (var item in PurchaseOkpdCodes)
			{
				_writer.Write(item);
			}
			// The messages are joined into one '#'-separated string rather than count-prefixed.
			// The reader splits it back and discards empty parts.
			_writer.Write(string.Join("#", MessageList));
			SetCollectionToStream(DrugChangeReasonTypes, stream);
			SetCollectionToStream(ReferencePriceIntervals, stream);
			SetCollectionToStream(Classifiers, stream);
			SetCollectionToStream(CandidateRequirements, stream);
			// The last step of the format, mirrored by the final line of the stream constructor.
			SubstantiationDictionaries.Write(stream);
		}

		[DataMember(Name = "TradeTypes")]
		public List<TradeType> TradeTypes
		{
			get
			{
				return _tradeTypes;
			}
			set
			{
				_tradeTypes = value;
			}
		}

		[DataMember(Name = "MeasureUnits")]
		public List<MeasureUnit> MeasureUnits
		{
			get { return _measureUnits; }
			set { _measureUnits = value; }
		}

		[DataMember(Name = "TypeBudget")]
		public List<TypeBudget> TypeBudget
		{
			get
			{
				return _typeBudgetList;
			}
			set
			{
				_typeBudgetList = value;
			}
		}

		[DataMember(Name = "Qualifiers")]
		public List<Qualifier> Qualifiers
		{
			get
			{
				return _qualifiers;
			}
			set
			{
				_qualifiers = value;
			}
		}

		[DataMember(Name = "Statuses")]
		public List<PlanStatus> Statuses
		{
			get
			{
				return _statuses;
			}
			set
			{
				_statuses = value;
			}
		}

		[DataMember(Name = "Preferences")]
		public List<Preference> Preferences
		{
			get
			{
				return _preferences;
			}
			set
			{
				_preferences = value;
			}
		}

		/// <summary>
		/// Builds a new filtered list on every get, here the preferences whose Type is Advantage.
		/// Adding to the returned list does not change _preferences, and the property has no
		/// setter.
		/// </summary>
		[DataMember(Name = "Advantages")]
		public List<Preference> Advantages
		{
			get
			{
				return _preferences.Where(p => p.Type == PreferenceType.Advantage).ToList();
			}
		}

		[DataMember(Name = "Features")]
		public List<Preference> Features
		{
			get
			{
				return _preferences.Where(p => p.Type == PreferenceType.Feature).ToList();
			}
		}

		[DataMember(Name = "Requirements")]
		public List<Preference> Requirements
		{
			get
			{
				return _preferences.Where(p => p.Type == PreferenceType.Requirement).ToList();
			}
		}

		[DataMember(Name = "Rezumes")]
		public List<PlanEditRezume> Rezumes
		{
			get
			{
				return _rezumes;
			}
			set
			{
				_rezumes = value;
			}
		}

		[DataMember(Name = "Performers")]
		public List<Performer> Performers
		{
			get
			{
				return _performers;
			}
			set
			{
				_performers = value;
			}
		}

		[DataMember(Name = "PeriodTypes")]
		public List<PeriodType> PeriodTypes
		{
			get
			{
				return _periodTypes;
			}
			set
			{
				_periodTypes = value;
			}
		}

		[DataMember(Name = "PlanPeriods")]
		public List<PlanPeriod> PlanPeriods
		{
			get
			{
				return _planPeriods;
			}
			set
			{
				_planPeriods = value;
			}
		}

		[DataMember(Name = "TradeSubTypes")]
		public List<TradeSubType> TradeSubTypes
		{
			get
			{
				return _tradeSubTypes;
			}
			set
			{
				_tradeSubTypes = value;
			}
		}

		[DataMember(Name = "FinansSupports")]
		public List<FinansSupportType> FinansSupports
		{
			get
			{
				return _finansSupports;
			}
			set
			{
				_finansSupports = value;
			}
		}

		[DataMember(Name = "DeliveryWorksTypes")]
		public List<DeliveryWorksType> DeliveryWorksTypes
		{
			get
			{
				return _deliveryWorksTypes;
			}
			set
			{
				_deliveryWorksTypes = value;
			}
		}

		[DataMember(Name = "GuaranteeDefaultValues")]
		public List<GuaranteeDefaultValue> GuaranteeDefaultValues
		{
			get
			{
				return _guaranteeDefaultValues;
			}
			set
			{
				_guaranteeDefaultValues = value;
			}
		}

		/// <summary>
		/// These MyItems lists are plain auto-properties. Unlike the field-backed lists, they are
		/// empty only if the default constructor ran or the stream supplied them.
		/// </summary>
		[DataMember(Name = "PlanDocumentTypes")]
		public List<MyItems> PlanDocumentTypes { get; set; }

		[DataMember(Name = "Properties")]
		public List<MyItems> Properties { get; set; }

		[DataMember(Name = "Prohibitions")]
		public List<Prohibition> Prohibitions
		{
			get
			{
				return _prohibitions;
			}
			set
			{
				_prohibitions = value;
			}
		}

		[DataMember(Name = "Templates")]
		public List<PlanHeadTemplate> Templates
		{
			get
			{
				return _templates;
			}
			set
			{
				_templates = value;
			}
		}

		[DataMember(Name = "PlacingWays")]
		public List<PlacingWay> PlacingWays
		{
			get { return _placingWays; }
			set { _placingWays = value; }
		}

		[DataMember(Name = "BankingSupports")]
		public List<MyItems> BankingSupports { get; set; }

		[DataMember(Name = "PlanHeadReasons")]
		public List<MyItems> PlanHeadReasons { get; set; }

		[DataMember(Name = "Organizers")]
		public List<MyItems> Organizers { get; set; }

		[DataMember(Name = "CompetitionTypeJustifications")]
		public List<CompetitionTypeJustification> CompetitionTypeJustifications
		{
			get { return _competitionTypeJustifications; }
			set { _competitionTypeJustifications = value; }
		}

		[DataMember(Name = "AuthorizedAgences")]
		public List<MyItems> AuthorizedAgences { get; set; }

		[DataMember(Name = "PurchasePositionQualifiers")]
		public List<PurchasePositionQualifier> PurchasePositionQualifiers
		{
			get { return _purchasePositionQualifiers; }
			set { _purchasePositionQualifiers = value; }
		}

		/// <summary>
		/// This and the auto-properties below carry no DataMember attribute, so data contract
		/// serialization of this class leaves them out. They are carried only by the binary stream
		/// format.
		/// </summary>
		public List<TenderPlanSpecialGroup> SpecialGroups { get; set; }

		public List<TruMeasureUnitCross> TruMeasureUnitCross { get; set; }

		public List<MyItems> LackSmbReasons { get; set; }

		public List<string> PurchaseOkpdCodes { get; set; }

		public List<string> MessageList { get; set; }

		public List<CatalogCrossLink> Classifiers { get; set; }

		public List<CandidateReferenceRequirement> CandidateRequirements { get; set; }

		public SubstantiationDictionaries SubstantiationDictionaries { get; set; }

		public List<DrugChangeReason> DrugChangeReasonTypes { get; set; }

		public List<ReferencePriceInterval> ReferencePriceIntervals { get; set; }

		/// <summary>
		/// The backing lists are marked as data members under their own names, as well as through
		/// their public properties, so each appears twice in the data contract.
		/// </summary>
		[DataMember(Name = "_tradeTypes")]
		List<TradeType> _tradeTypes = new List<TradeType>();

		[DataMember(Name = "_measureUnits")]
		List<MeasureUnit> _measureUnits = new List<MeasureUnit>();

		[DataMember(Name = "_typeBudgetList")]
		List<TypeBudget> _typeBudgetList = new List<TypeBudget>();

		[DataMember(Name = "_qualifiers")]
		List<Qualifier> _qualifiers = new List<Qualifier>();

		[DataMember(Name = "_statuses")]
		List<PlanStatus> _statuses = new List<PlanStatus>();

		[DataMember(Name = "_preferences")]
		List<Preference> _preferences = new List<Preference>();

		[DataMember(Name = "_rezumes")]
		List<PlanEditRezume> _rezumes = new List<PlanEditRezume>();

		[DataMember(Name = "_performers")]
		List<Performer> _performers = new List<Performer>();

		[DataMember(Name = "_periodTypes")]
		List<PeriodType> _periodTypes = new List<PeriodType>();

		[DataMember(Name = "_planPeriods")]
		List<PlanPeriod> _planPeriods = new List<PlanPeriod>();

		[DataMember(Name = "_tradeSubTypes")]
		List<TradeSubType> _tradeSubTypes = new List<TradeSubType>();

		[DataMember(Name = "_finansSupports")]
		List<FinansSupportType> _finansSupports = new List<FinansSupportType>();

		[DataMember(Name = "_deliveryWorksTypes")]
		List<DeliveryWorksType> _deliveryWorksTypes = new List<DeliveryWorksType>();

		[DataMember(Name = "_guaranteeDefaultValues")]
		List<GuaranteeDefaultValue> _guaranteeDefaultValues = new List<GuaranteeDefaultValue>();

		[DataMember(Name = "_prohibitions")]
		List<Prohibition> _prohibitions = new List<Prohibition>();

		[DataMember(Name = "_templates")]
		List<PlanHeadTemplate> _templates = new List<PlanHeadTemplate>();

		[DataMember(Name = "_placingWays")]
		List<PlacingWay> _placingWays = new List<PlacingWay>();

		[DataMember(Name = "_competitionTypeJustifications")]
		List<CompetitionTypeJustification> _competitionTypeJustifications = new List<CompetitionTypeJustification>();

		[DataMember(Name = "_purchasePositionQualifiers")]
		List<PurchasePositionQualifier> _purchasePositionQualifiers = new List<PurchasePositionQualifier>();

		/// <summary>
		/// Projects each status into a MyItems built from its Name and Value, in the same order.
		/// The result is a new list, so edits to it do not reach _statuses.
		/// </summary>
		public List<MyItems> GetItemsFromPlanStatuses()
		{
			return (from status in _statuses select new MyItems(status.Name, status.Value)).ToList();
		}

		/// <summary>
		/// Appends the given intervals whose Id is not yet in ReferencePriceIntervals, compared by
		/// Id only. For example, with existing Ids {1, 2} and incoming Ids {2, 3}, only the
		/// interval with Id 3 is added.
		/// </summary>
		public void Measure(List<ReferencePriceInterval> date)
		{
			var items = date.Where(interval => ReferencePriceIntervals.All(p => p.Id != interval.Id));
			ReferencePriceIntervals.AddRange(items);
		}

		/// <summary>
		/// Adds a new CatalogCrossLink built from the node, not the node itself. This happens only
		/// when the node is non-null, IsReal, and its NodeId is not already among the classifiers.
		/// </summary>
		public void AddClassifier(CatalogCrossLink node)
		{
			if (node != null && node.IsReal && Classifiers.All(p => p.NodeId != node.NodeId))
			{
				Classifiers.Add(new CatalogCrossLink(node));
			}
		}

		/// <summary>
		/// Accepts a catalog item only when it is non-null with a positive Id. The item's Id is
		/// checked against existing NodeIds, so both overloads use one duplicate rule.
		/// </summary>
		public void AddClassifier(CatalogItem node)
		{
			if (node != null && node.Id > 0 && Classifiers.All(p => p.NodeId != node.Id))
			{
				Classifiers.Add(new CatalogCrossLink(node));
			}
		}

		/// <summary>
		/// This and the properties below read straight through to SubstantiationDictionaries, which
		/// both constructors set. They fail if that property is later set to null.
		/// </summary>
		public List<SubstantiationFoundation> SubstantiationFoundations { get { return SubstantiationDictionaries.SubstantiationFoundations; } }

		public Dictionary<SubstantiationMethodType, string> SubstantiationMethodTypes
		{
			get { return SubstantiationDictionaries.SubstantiationMethodTypes; }
		}

		public List<SubstantiationMethodSubType> SubstantiationMethodSubTypes
		{
			get { return SubstantiationDictionaries.SubstantiationMethodSubTypes; }
		}

		public List<SubstantiationSourceUserType> SubstantiationSourceUserTypes
		{
			get { return SubstantiationDictionaries.SubstantiationSourceUserTypes; }
		}

		public List<SubstantiationDiffMethodBaseVariant> DiffMethodBaseVariants
		{
			get { return SubstantiationDictionaries.DiffMethodBaseVariants; }
		}
	}
}
