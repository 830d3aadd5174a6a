/*
 * Holds one editable order: scalar fields, many child collections, a price substantiation and a
 * payment calendar. Most scalar setters pass the new and the current value to SetState of the base
 * class before storing the new value. IsChanged and ApplyChanges fan out from the order to every
 * child that carries its own state. Write and Read turn the whole graph into a binary stream and
 * back in one fixed field order, and Read rebuilds the criteria links at the end. The position and
 * qualifier helpers hand out negative ids to unsaved items, and positions are re-sorted and
 * renumbered after each add or delete.
 */
using Velvotra.Common;
using static Velvotra.Common.Constants;
using Velvotra.Messages.Entities.FullOrderDataFolder.InterdepartmentalCommissions;
using Velvotra.Messages.Orders;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace Velvotra.Messages.Entities
{
    using Common = Velvotra.Common;
	/// <summary>
	/// The parameterless constructor builds an empty unsaved order. The stream constructor fills
	/// everything from Read, so both leave the collections that IsChanged dereferences without a
	/// null check assigned.
	/// </summary>
	public class FullOrderData : BaseDataClass
	{
		#region private fields

		/// <summary>
		/// Backing fields for the properties whose setters call SetState. Each field is assigned
		/// only after SetState has seen the old value.
		/// </summary>
		private string _orderName;
		private int _year;
		private string _orderStatus;
		private bool? _isMedicalProduct;
		private bool? _isDrugPurchase;
		private bool? _hasNumericAmount;
		private decimal _orderSum;
		private int? _typeBudgetId;
		private int? _investProgramId;
		private int? _competitionType;
		private long? _placingWayId;
		private bool _isCentralizedPurchase;
		private int? _tradePlatformId;
		private int? _bankingSupportId;
		private decimal? _prepayment;
		private CompetitionGroup _competitionGroup;
		private NationalProject _nationalProject;
		private bool _isInterdepartmentalCommission;
		private string _sourcesOfFinancing;
		private int? _contactPersonId;
		private int? _contractServiceId;

		#endregion private fields

		/// <summary>
		/// Negative while the order is unsaved: the new-order constructor sets -1, and IsNew treats
		/// any negative id as new whatever RowState says.
		/// </summary>
		public int OrderId { get; set; }
		public int CustomerId { get; set; }
		public string CustomerName { get; set; }

		public string OrderName
		{
			get { return _orderName; }

			set
			{
				// SetState receives the new value first and the current field value second. The
				// field is overwritten only afterwards, so the old value is still there during the
				// call.
				SetState(value, _orderName);
				_orderName = value;
			}
		}

		public int Year
		{
			get { return _year; }

			set
			{
				SetState(value, _year);
				_year = value;
			}
		}

		public int OrderLotId { get; set; }
		public int PlanPosId { get; set; }
		public int PlanRootId { get; set; }
		/// <summary>
		/// Written and read only together with GRBS_Name, behind one presence flag. A name with a
		/// null id is not serialized.
		/// </summary>
		public int? GRBS_Id { get; set; }
		public string GRBS_Name { get; set; }
		/// <summary>
		/// RecipientId gates four more fields in Write and Read. It is also copied into new
		/// positions, copied positions, new qualifiers and new commission members.
		/// </summary>
		public int? RecipientId { get; set; }
		public string RecipientName { get; set; }
		public string RecipientLegalAddress { get; set; }
		public string RecipientOKTMO { get; set; }
		public bool RecipientCanSendPlanKbk { get; set; }

		public string OrderStatus
		{
			get { return _orderStatus; }
			set
			{
				SetState(value, _orderStatus);
				_orderStatus = value;
			}
		}
		/// <summary>
		/// A null IKZ is written as an empty string, so after a round trip it reads back as empty,
		/// not null.
		/// </summary>
		public string IKZ { get; set; }
		public CompetitionGroup CompetitionGroup
		{
			get => _competitionGroup;
			set
            {
				SetState(value, _competitionGroup);
				_competitionGroup = value;
			}
		}


		public bool? IsMedicalProduct
		{
			get { return _isMedicalProduct; }
			set
			{
				SetState(value, _isMedicalProduct);
				_isMedicalProduct = value;
			}
		}

		public bool? IsDrugPurchase
		{
			get { return _isDrugPurchase; }
			set
			{
				SetState(value, _isDrugPurchase);
				_isDrugPurchase = value;
			}
		}

		public bool? HasNumericAmount
		{
			get { return _hasNumericAmount; }
			set
			{
				SetState(value, _hasNumericAmount);
				_hasNumericAmount = value;
			}
		}

		public decimal OrderSum
		{
			get { return _orderSum; }
			set
			{
				SetState(value, _orderSum);
				_orderSum = value;
			}
		}

		/// <summary>
		/// Kept sorted by CompareId and numbered by SortPosition whenever positions are added or
		/// deleted through this class.
		/// </summary>
		public List<Position> Positions { get; set; }

		public int? TypeBudgetId
		{
			get { return _typeBudgetId; }
			set
			{
				SetState(value, _typeBudgetId);
				_typeBudgetId = value;
			}
		}

		public string SourcesOfFinancing
		{
			get { return _sourcesOfFinancing; }
			set
			{
				SetState(value, _sourcesOfFinancing);
				_sourcesOfFinancing = value;
			}
		}

		public int? TypeBudgetMunicipalTypeId { get; set; }

		public NationalProject NationalProject
		{
			get => _nationalProject;
			set
			{
				SetState(value, _nationalProject);
				_nationalProject = value;
			}
		}


		public int? InvestProgramId
		{
			get { return _investProgramId; }
			set
			{
				SetState(value, _investProgramId);
				_investProgramId = value;
			}
		}

		public List<QualifierYear> Qualifiers { get; set; }
		public PriceSubstantiation Substantiation { get; set; }

		public int? CompetitionType
		{
			get { return _competitionType; }
			set
			{
				SetState(value, _competitionType);
				_competitionType = value;
			}
		}

		public long? PlacingWayId
		{
			get { return _placingWayId; }

			set
			{
				SetState(value, _placingWayId);
				_placingWayId = value;
			}
		}

		public bool IsCentralizedPurchase
		{
			get { return _isCentralizedPurchase; }
			set
			{
				SetState(value, _isCentralizedPurchase);
				_isCentralizedPurchase = value;
			}
		}

		/// <summary>
		/// Serialized together with AuthorizedAgencyName only when not null. New commission members
		/// get -1 when it is null.
		/// </summary>
		public int? AuthorizedAgencyId { get; set; }
		public string AuthorizedAgencyName { get; set; }
		public bool ForJointTrades { get; set; }
		public int? OrganizerId { get; set; }
		public string OrganizerName { get; set; }

		public int? TradePlatformId
		{
			get { return _tradePlatformId; }
			set
			{
				SetState(value, _tradePlatformId);
				_tradePlatformId = value;
			}
		}

		public bool? CompetitionCh19St48 { get; set; }
		public int? MunicipalTypeId { get; set; }

		public int? BankingSupportId
		{
			get { return _bankingSupportId; }
			set
			{
				SetState(value, _bankingSupportId);
				_bankingSupportId = value;
			}
		}

		public List<Common.Guarantee> Guarantees { get; set; }
		/// <summary>
		/// Order_Head and Order_HeadContractProject are null-checked in IsChanged. ApplyChanges and
		/// Write use them directly, so they must be non-null there.
		/// </summary>
		public List<Uniform_Head> Order_Head { get; set; }
		public List<Uniform_Head> Order_HeadContractProject { get; set; }

		public decimal? Prepayment
		{
			get { return _prepayment; }
			set
			{
				SetState(value, _prepayment);
				_prepayment = value;
			}
		}

		public List<PreferenceCrossLink> Preferences { get; set; }
		public List<CandidateRequirement> CandidateRequirements { get; set; }
		public List<Uniform_RestrictionSection> RestrictionSection { get; set; }
		public List<UniformLotCriteria> UniformLotCriterias { get; set; }
		public List<Criteria> Criterias { get; set; }
		public PaymentCalendar PaymentCalendar { get; set; }
		public List<UniformEntity_CatalogKOKS> CatalogKOKS { get; set; }

		public int? ContactPersonId
		{
			get => _contactPersonId;
			set
			{
				// This setter and the one for ContractServiceId skip SetState when the value does
				// not change. The other setters call SetState on every assignment.
				if (_contactPersonId != value)
				{
					SetState(value, _contactPersonId);
					_contactPersonId = value;
				}
			}
		}

		public int? ContractServiceId
		{
			get => _contractServiceId;
			set
			{
				if (_contractServiceId != value)
				{
					SetState(value, _contractServiceId);
					_contractServiceId = value;
				}
			}
		}


		public List<OrderComissionInfo> ComissionMembers { get; set; }
		public List<OrderApproval> OrderApprovals { get; set; }
		public List<InterdepartmentalCommission> WorkGroup { get; set; }
		public List<InterdepartmentalCommission> InterdepartmentalCommission { get; set; }

		public bool IsInterdepartmentalCommission
		{
			get => _isInterdepartmentalCommission;
			set
			{
				SetState(value, _isInterdepartmentalCommission);
				_isInterdepartmentalCommission = value;
			}
		}
		public List<OrderDocument> Documents { get; set; }

		/// <summary>
		/// False when no competition group is set, so callers need no null check.
		/// </summary>
		public bool IsServiceCompetitionGroup => CompetitionGroup?.IsService ?? false;
		public bool IsProductCompetitionGroup => CompetitionGroup?.IsProduct ?? false;

        public string LastEditedPropertyName { get; set; }

		public bool IsDeleted => RowState == DataRowState.Deleted;
		/// <summary>
		/// An order counts as new either by row state or by a negative OrderId, for example -1 from
		/// the new-order constructor.
		/// </summary>
		public bool IsNew => RowState == DataRowState.Added || OrderId < 0;

		public override bool IsChanged
		{
			get
            {
				// True if this object's own row state is not Unchanged or if any child reports a
				// change. For guarantees, new and deleted items count too. Only Order_Head,
				// Order_HeadContractProject, Substantiation, ComissionMembers and PaymentCalendar
				// are null-guarded, so the other collections must be non-null. UniformLotCriterias
				// is not part of this check.
				return RowState != DataRowState.Unchanged
					|| Qualifiers.Any(p => p.IsChanged)
					|| (Order_Head?.Any(p => p.IsChanged) ?? false)
					|| (Order_HeadContractProject?.Any(p => p.IsChanged) ?? false)
					|| Positions.Any(p => p.IsChanged)
					|| Guarantees.Any(p => p.IsChanged || p.IsNew || p.IsDeleted)
					|| Preferences.Any(p => p.IsChanged)
					|| OrderApprovals.Any(p => p.IsChanged)
					|| Criterias.Any(p => p.IsChanged)
					|| CandidateRequirements.Any(p => p.IsChanged)
					|| RestrictionSection.Any(p => p.IsChanged)
					|| WorkGroup.Any(p => p.IsChanged)
					|| InterdepartmentalCommission.Any(p => p.IsChanged)
					|| Documents.Any(p => p.IsChanged)
					|| (Substantiation?.IsChanged ?? false)
					|| (ComissionMembers?.Any(p => p.IsChanged) ?? false)
					|| (PaymentCalendar?.IsChanged ?? false)
					|| CatalogKOKS.Any(p => p.IsChanged)
					;
			}
		}

		public override void ApplyChanges()
		{
			// Applies this object's own state first, then walks every child collection. Each
			// collection is iterated without a null check; only Substantiation and PaymentCalendar
			// are guarded. UniformLotCriterias is not visited.
			base.ApplyChanges();
			Substantiation?.ApplyChanges();
			foreach (var item in Qualifiers)
			{
				item.ApplyChanges();
			}
			foreach (var item in Order_Head)
			{
				item.ApplyChanges();
			}
			foreach (var item in Order_HeadContractProject)
			{
				item.ApplyChanges();
			}
			foreach (var item in Positions)
			{
				item.ApplyChanges();
			}
			foreach (var item in Guarantees)
			{
				item.ApplyChanges();
			}
			foreach (var item in Preferences)
			{
				item.ApplyChanges();
			}
			foreach (var item in OrderApprovals)
			{
				item.ApplyChanges();
			}
			foreach (var item in Criterias)
			{
				item.ApplyChanges();
			}
			foreach (var item in CandidateRequirements)
			{
				item.ApplyChanges();
			}
			foreach (var item in RestrictionSection)
			{
				item.ApplyChanges();
			}
			foreach (var item in WorkGroup)
			{
				item.ApplyChanges();
			}
			foreach (var item in InterdepartmentalCommission)
			{
				item.ApplyChanges();
			}
			foreach (var item in Documents)
			{
				item.ApplyChanges();
			}
			foreach (var item in ComissionMembers)
			{
				item.ApplyChanges();
			}
			foreach (var item in CatalogKOKS)
			{
				item.ApplyChanges();
			}
			PaymentCalendar?.ApplyChanges();
		}

		#region New order

		public FullOrderData()
		{
			// A fresh order starts as Added with id -1. Its status goes through the SetState
			// setter, and every collection starts empty so IsChanged, ApplyChanges and Write can
			// run at once.
			RowState = DataRowState.Added;
			OrderId = -1;
			OrderStatus = "TEMPORARY";
			Qualifiers = new List<QualifierYear>();
			Order_Head = new List<Uniform_Head>();
			Order_HeadContractProject = new List<Uniform_Head>();
			Positions = new List<Position>();
			Guarantees = new List<Common.Guarantee>();
			Preferences = new List<PreferenceCrossLink>();
			OrderApprovals = new List<OrderApproval>();
			UniformLotCriterias = new List<UniformLotCriteria>();
			Criterias = new List<Criteria>();
			Substantiation = new PriceSubstantiation();
			CandidateRequirements = new List<CandidateRequirement>();
			RestrictionSection = new List<Uniform_RestrictionSection>();
			WorkGroup = new List<InterdepartmentalCommission>();
			InterdepartmentalCommission = new List<InterdepartmentalCommission>();
			Documents = new List<OrderDocument>();
			ComissionMembers = new List<OrderComissionInfo>();
            PaymentCalendar = new PaymentCalendar();
			CatalogKOKS = new List<UniformEntity_CatalogKOKS>();
		}

		#endregion New order

		public FullOrderData(Stream stream)
		{
			// Nothing is initialised before Read, so Guarantees is still null when Read reaches
			// it, and Substantiation and PaymentCalendar stay null unless their flags are set.
			Read(stream);
		}

		#region Read/Write

		public override void Write(Stream stream)
		{
			// The layout is fixed and Read must consume it in exactly the same order. It is: row
			// state as int, fixed ints, strings with null written as empty, optional values behind
			// a bool presence flag, then the collections, then Substantiation and PaymentCalendar.
			_writer = new BinaryWriter(stream);

			_writer.Write((int)_rowState);
			_writer.Write(OrderId);
			_writer.Write(Year);
			_writer.Write(PlanPosId);
			_writer.Write(PlanRootId);
			_writer.Write(OrderLotId);
			_writer.Write(OrderName ?? string.Empty);
			_writer.Write(OrderStatus ?? string.Empty);

			// Presence flag pattern: true followed by the value, or just false. For example, a
			// null GRBS_Id costs one byte and its name is skipped.
			_writer.Write(GRBS_Id != null);
			if (GRBS_Id != null)
			{
				_writer.Write((int)GRBS_Id);
				_writer.Write(GRBS_Name ?? string.Empty);
			}

			_writer.Write(RecipientId != null);
			if (RecipientId != null)
			{
				_writer.Write((int)RecipientId);
				_writer.Write(RecipientName ?? string.Empty);
				_writer.Write(RecipientLegalAddress ?? string.Empty);
				_writer.Write(RecipientOKTMO ?? string.Empty);
				_writer.Write(RecipientCanSendPlanKbk);
			}

			_writer.Write(IKZ ?? string.Empty);

			_writer.Write(CompetitionGroup != null);
			if (CompetitionGroup != null)
			{
				// CompetitionGroup and NationalProject serialize themselves through this
				// BinaryWriter. The collections and the two trailing objects are given the raw
				// stream instead.
				CompetitionGroup.Write(_writer);
			}

			_writer.Write(IsMedicalProduct != null);
			if (IsMedicalProduct != null)
			{
				_writer.Write((bool)IsMedicalProduct);
			}

			_writer.Write(IsDrugPurchase != null);
			if (IsDrugPurchase != null)
			{
				_writer.Write((bool)IsDrugPurchase);
			}

			_writer.Write(HasNumericAmount != null);
			if (HasNumericAmount != null)
			{
				_writer.Write((bool)HasNumericAmount);
			}

			// OrderSum is always written as a 16-byte decimal, with no presence flag.
			_writer.Write(OrderSum);

			_writer.Write(TypeBudgetId != null);
			if (TypeBudgetId != null)
			{
				_writer.Write(((int)TypeBudgetId));
			}

			_writer.Write(NationalProject != null);
			if (NationalProject != null)
			{
				NationalProject.Write(_writer);
			}

			_writer.Write(InvestProgramId != null);
			if (InvestProgramId != null)
			{
				_writer.Write((int)InvestProgramId);
			}

			_writer.Write(CompetitionType != null);
			if (CompetitionType != null)
			{
				_writer.Write((int)CompetitionType);
			}

			_writer.Write(PlacingWayId != null);
			if (PlacingWayId != null)
			{
				_writer.Write((long)PlacingWayId);
			}

			_writer.Write(IsCentralizedPurchase);

			_writer.Write(AuthorizedAgencyId != null);
			if (AuthorizedAgencyId != null)
			{
				_writer.Write((int)AuthorizedAgencyId);
				_writer.Write(AuthorizedAgencyName ?? string.Empty);
			}

			_writer.Write(ForJointTrades);

			_writer.Write(OrganizerId != null);
			if (OrganizerId != null)
			{
				_writer.Write((int)OrganizerId);
				_writer.Write(OrganizerName ?? string.Empty);
			}

			_writer.Write(TradePlatformId != null);
			if (TradePlatformId != null)
			{
				_writer.Write((int)TradePlatformId);
			}

			_writer.Write(MunicipalTypeId != null);
			if (MunicipalTypeId != null)
			{
				_writer.Write((int)MunicipalTypeId);
			}

			_writer.Write(BankingSupportId != null);
			if (BankingSupportId != null)
			{
				_writer.Write((int)BankingSupportId);
			}

			_writer.Write(Prepayment != null);
			if (Prepayment != null)
			{
				_writer.Write((decimal)Prepayment);
			}

			_writer.Write(TypeBudgetMunicipalTypeId != null);
			if (TypeBudgetMunicipalTypeId != null)
			{
				_writer.Write((int)TypeBudgetMunicipalTypeId);
			}

			_writer.Write(IsInterdepartmentalCommission);

			// A null LastEditedPropertyName is written as empty, so it reads back as an empty
			// string.
			_writer.Write(LastEditedPropertyName ?? string.Empty);

			_writer.Write(ContactPersonId != null);
			if (ContactPersonId != null)
			{
				_writer.Write((int)ContactPersonId);
			}

			_writer.Write(ContractServiceId != null);
			if (ContractServiceId != null)
			{
				_writer.Write((int)ContractServiceId);
			}

			_writer.Write(CompetitionCh19St48 != null);
			if (CompetitionCh19St48 != null)
			{
				_writer.Write((bool)CompetitionCh19St48);
			}

			// SetCollectionToStream handles most collections. Guarantees is written inline as an
			// int count followed by each item's own Write, and Read mirrors this exactly.
			SetCollectionToStream(Positions, stream);
			SetCollectionToStream(Qualifiers, stream);
			_writer.Write(Guarantees.Count);
			foreach (var item in Guarantees)
			{
				item.Write(stream);
			}
			SetCollectionToStream(Order_Head, stream);
			SetCollectionToStream(Order_HeadContractProject, stream);
			SetCollectionToStream(UniformLotCriterias, stream);
			SetCollectionToStream(Criterias, stream);
			SetCollectionToStream(OrderApprovals, stream);
			SetCollectionToStream(Preferences, stream);
			SetCollectionToStream(CandidateRequirements, stream);
			SetCollectionToStream(RestrictionSection, stream);
			SetCollectionToStream(WorkGroup, stream);
			SetCollectionToStream(InterdepartmentalCommission, stream);
			SetCollectionToStream(Documents, stream);
			SetCollectionToStream(ComissionMembers, stream);
			SetCollectionToStream(CatalogKOKS, stream);


			// These two come last and are each preceded by a presence flag, so a null object is
			// written as a single false.
			_writer.Write(Substantiation != null);
			if (Substantiation != null)
			{
				Substantiation.Write(stream);
			}

			_writer.Write(PaymentCalendar != null);
			if (PaymentCalendar != null)
			{
				PaymentCalendar.Write(stream);
			}
		}

		public override sealed void Read(Stream stream)
		{
			// Mirrors Write field by field. Any change to the order or presence of fields in one
			// method must be made in the other, or every later value is read misaligned.
			_reader = new BinaryReader(stream);

			// The stored row state is held in a local and assigned only at the end, after all the
			// setters called below have run SetState.
			DataRowState rowState = (DataRowState)_reader.ReadInt32();
			OrderId = _reader.ReadInt32();
			Year = _reader.ReadInt32();
			PlanPosId = _reader.ReadInt32();
			PlanRootId = _reader.ReadInt32();
			OrderLotId = _reader.ReadInt32();
			// ReadString returns the empty string that Write put in place of null, so OrderName
			// and OrderStatus are never null after Read.
			OrderName = _reader.ReadString();
			OrderStatus = _reader.ReadString();

			// When a flag is false, the fields in that block keep their current value, which is
			// null on a freshly constructed instance.
			if (_reader.ReadBoolean())
			{
				GRBS_Id = _reader.ReadInt32();
				GRBS_Name = _reader.ReadString();
			}

			if (_reader.ReadBoolean())
			{
				RecipientId = _reader.ReadInt32();
				RecipientName = _reader.ReadString();
				RecipientLegalAddress = _reader.ReadString();
				RecipientOKTMO = _reader.ReadString();
				RecipientCanSendPlanKbk = _reader.ReadBoolean();
			}
			IKZ = _reader.ReadString();
			if (_reader.ReadBoolean())
            {
				CompetitionGroup = new CompetitionGroup(_reader);
			}
			if (_reader.ReadBoolean())
			{
				IsMedicalProduct = _reader.ReadBoolean();
			}

			if (_reader.ReadBoolean())
			{
				IsDrugPurchase = _reader.ReadBoolean();
			}

			if (_reader.ReadBoolean())
			{
				HasNumericAmount = _reader.ReadBoolean();
			}

			OrderSum = _reader.ReadDecimal();

			if (_reader.ReadBoolean())
			{
				TypeBudgetId = _reader.ReadInt32();
			}

			if (_reader.ReadBoolean())
			{
				NationalProject = new NationalProject(_reader);
			}


			if (_reader.ReadBoolean())
			{
				InvestProgramId = _reader.ReadInt32();
			}

			if (_reader.ReadBoolean())
			{
				CompetitionType = _reader.ReadInt32();
			}

			if (_reader.ReadBoolean())
			{
				PlacingWayId = _reader.ReadInt64();
			}

			IsCentralizedPurchase = _reader.ReadBoolean();

			if (_reader.ReadBoolean())
			{
				AuthorizedAgencyId = _reader.ReadInt32();
				AuthorizedAgencyName = _reader.ReadString();
			}

			ForJointTrades = _reader.ReadBoolean();

			if (_reader.ReadBoolean())
			{
				OrganizerId = _reader.ReadInt32();
				OrganizerName = _reader.ReadString();
			}

			if (_reader.ReadBoolean())
			{
				TradePlatformId = _reader.ReadInt32();
			}

			if (_reader.ReadBoolean())
			{
				MunicipalTypeId = _reader.ReadInt32();
			}

			if (_reader.ReadBoolean())
			{
				BankingSupportId = _reader.ReadInt32();
			}

			if (_reader.ReadBoolean())
			{
				Prepayment = _reader.ReadDecimal();
			}

			if (_reader.ReadBoolean())
			{
				TypeBudgetMunicipalTypeId = _reader.ReadInt32();
			}

			IsInterdepartmentalCommission = _reader.ReadBoolean();

			LastEditedPropertyName = _reader.ReadString();

			if (_reader.ReadBoolean())
			{
				ContactPersonId = _reader.ReadInt32();
			}

			if (_reader.ReadBoolean())
			{
				ContractServiceId = _reader.ReadInt32();
			}

			if (_reader.ReadBoolean())
			{
				CompetitionCh19St48 = _reader.ReadBoolean();
			}


			Positions = GetCollectionFromStream<Position>(stream);
			Qualifiers = GetCollectionFromStream<QualifierYear>(stream);
			// On the stream constructor Guarantees is null and a new list is created. On an
			// instance that already has guarantees, the read items are appended to them, while the
			// other collections are replaced.
			Guarantees = Guarantees ?? new List<Common.Guarantee>();
			int gCount = _reader.ReadInt32();
			for (int i = 0; i < gCount; i++)
			{
				Guarantees.Add(new Common.Guarantee(stream));
			}
			Order_Head = GetCollectionFromStream<Uniform_Head>(stream);
			Order_HeadContractProject = GetCollectionFromStream<Uniform_Head>(stream);
			UniformLotCriterias = GetCollectionFromStream<UniformLotCriteria>(stream);
			Criterias = GetCollectionFromStream<Criteria>(stream);
			OrderApprovals = GetCollectionFromStream<OrderApproval>(stream);
			Preferences = GetCollectionFromStream<PreferenceCrossLink>(stream);
			CandidateRequirements = GetCollectionFromStream<CandidateRequirement>(stream);
			RestrictionSection = GetCollectionFromStream<Uniform_RestrictionSection>(stream);
			WorkGroup = GetCollectionFromStream<InterdepartmentalCommission>(stream);
			InterdepartmentalCommission = GetCollectionFromStream<InterdepartmentalCommission>(stream);
			Documents = GetCollectionFromStream<OrderDocument>(stream);
			ComissionMembers = GetCollectionFromStream<OrderComissionInfo>(stream);
			CatalogKOKS = GetCollectionFromStream<UniformEntity_CatalogKOKS>(stream);


			// When the flag is false these stay at their current value, which is null after the
			// stream constructor.
			if (_reader.ReadBoolean())
			{
				Substantiation = new PriceSubstantiation(stream);
			}

			if (_reader.ReadBoolean())
			{
				PaymentCalendar = new PaymentCalendar(stream);
			}

			// Assigning the saved row state last replaces whatever state the setter calls above
			// left behind.
			RowState = rowState;
			// Runs after all lists are read, because the setup calls need the Criterias and
			// UniformLotCriterias just read.
			RefreshLinks();
		}

		public void RefreshLinks()
		{
			// Each call gets a new array built from the current lists. Call this again after those
			// lists are replaced or edited.
			Criteria.SetUpLinks_SetCriteriaParent(Criterias.ToArray());
			UniformLotCriteria.SetUpLinks_SetCriteria(UniformLotCriterias.ToArray(), Criterias.ToArray());
			UniformLotCriteria.SetUpLinks_SetUniformLotCriteriaParent(UniformLotCriterias.ToArray());
		}
		#endregion Read/Write

		public Position GetNewPosition()
		{
			// Id rule: with no positions, -1. Otherwise min(-1, smallest id - 1). For example, ids
			// {5, 7} give -1 and ids {5, -2} give -3, so each new id is below every existing
			// negative id. The order flags default to false when null. The position is not added
			// to the list.
			Position res = new Position
			{
				Id = Positions.Any() ? Math.Min(-1, Positions.Min(p => p.Id) - 1) : -1,
				DrugPurchase = IsDrugPurchase ?? false,
				HasNumericAmount = HasNumericAmount ?? false,
				MedicalProduct = IsMedicalProduct ?? false,
				GroupId = CompetitionGroup?.Id,
				RecipientId = RecipientId,
				ProductCompetitionGroup = IsProductCompetitionGroup
			};
			return res;
		}

		public void AddPosition(Position position)
		{
			// Marked new before insertion, then the whole list is re-sorted and renumbered.
			position.New();
			Positions.Add(position);
			SortPosition();
		}

		public void DetelePosition(int id)
		{
			// Unsaved positions matching the id are removed outright. Otherwise a saved one is
			// only marked deleted and stays in the list so the deletion can be applied later. An
			// unknown id changes nothing except the renumbering.
			if (Positions.RemoveAll(p => p.Id == id && p.IsNew) == 0)
			{
				Positions.FirstOrDefault(p => p.Id == id)?.Delete();
			}
			SortPosition();
		}

		public Position GetCopyPosition(int positionId)
		{
			// positionId must exist in Positions. Otherwise target is null and the assignments
			// below throw NullReferenceException. The copy gets the next negative id and is not
			// added to the list.
			Position target = Positions.FirstOrDefault(p => p.Id == positionId)?.GetCopy(Positions.Any() ? Math.Min(-1, Positions.Min(p => p.Id) - 1) : -1);
			target.DrugPurchase = IsDrugPurchase ?? false;
			target.MedicalProduct = IsMedicalProduct ?? false;
			target.HasNumericAmount = HasNumericAmount ?? false;
			target.GroupId = CompetitionGroup?.Id;
			target.RecipientId = RecipientId;
			target.RecipientName = RecipientName;
			return target;
		}

		private void SortPosition()
		{
			// After sorting, only non-deleted positions are numbered, starting from 1. Deleted
			// ones keep whatever Number they had.
			Positions.Sort(ComparePosition);
			int numPos = 0;
			foreach (var pos in Positions.Where(p => !p.IsDeleted))
			{
				pos.Number = ++numPos;
			}
		}

		private static int ComparePosition(Position x, Position y)
		{
			return CompareId(x.Id, y.Id);
		}

		private static int CompareId(int a, int b)
		{
			// For nonzero ids, saved positive ids come first in ascending order, then unsaved
			// negative ids from -1 downward, which is their creation order. For example, [3, -2,
			// 1, -1] sorts to [1, 3, -1, -2].
			if (a == b)
			{
				return 0;
			}

			// a > 0 и b > 0
			if (a > 0 && b > 0)
			{
				return a.CompareTo(b);
			}

			// a < 0 и b < 0
			if (a < 0 && b < 0)
			{
				return -a.CompareTo(b);
			}

			//a >0
			if (a > 0)
			{
				return -1;
			}
			return 1;
		}

		public Position CreateCopy(Position pos)
		{
			// Same id rule as GetNewPosition. The copy is neither added to Positions nor given the
			// order's flags.
			int newId = Positions.Any() ? Math.Min(-1, Positions.Min(p => p.Id) - 1) : -1;
			return pos.GetCopy(newId);
		}

		public void AddQualifier(QualifierYear qualifier)
		{
			// Any id the caller set is overwritten with the next negative id. The qualifier is
			// appended as given, with no call to New() and no sorting.
			qualifier.Id = Qualifiers.Any() ? Math.Min(-1, Qualifiers.Min(p => p.Id) - 1) : -1;
			qualifier.Recipient = RecipientId;
			Qualifiers.Add(qualifier);
		}

		public QualifierYear GetNewQualifier()
		{
			// Only the id is set, by the same negative-id rule, and the qualifier is not added to
			// the list.
			QualifierYear res = new QualifierYear
			{
				Id = Qualifiers.Any() ? Math.Min(-1, Qualifiers.Min(p => p.Id) - 1) : -1
			};
			return res;
		}

		public void DeleteQualifier(int id)
		{
			// Same rule as DetelePosition: new qualifiers are removed, saved ones marked deleted.
			// Qualifiers are not renumbered.
			if (Qualifiers.RemoveAll(p => p.Id == id && p.IsNew) == 0)
			{
				Qualifiers.FirstOrDefault(p => p.Id == id)?.Delete();
			}
		}

		public QualifierYear GetCopyQualifier(int qualifierId)
		{
			// Returns null when no qualifier has this id. The copy is not added.
			return Qualifiers.FirstOrDefault(p => p.Id == qualifierId)?.GetCopy(Qualifiers.Any() ? Math.Min(-1, Qualifiers.Min(p => p.Id) - 1) : -1);
		}

		public FullOrderData GetCopy()
		{
			// The copy starts as a new order (Added, id -1, empty lists), and CopyData from the
			// base class then fills it from this instance.
			FullOrderData res = new FullOrderData();
			CopyData(this, res);
			return res;
		}

		public Velvotra.Common.Constants.CompetitionType GetCompetitionType()
		{
			// CompetitionType must be set. Value on a null int? throws InvalidOperationException.
			return (Common.Constants.CompetitionType)CompetitionType.Value;
		}
		/// <summary>
		/// Three-way result: null when there is no non-deleted preference at all, otherwise whether
		/// a non-deleted one has this id. For example, with only deleted preferences it returns
		/// null, not false.
		/// </summary>
		public bool? HasPreference(int preferenceId) => Preferences.Any(x => !x.IsDeleted) ? Preferences.Any(x => !x.IsDeleted && x.PreferenceId == preferenceId) : (bool?)null;

		public OrderComissionInfo GetNewOrderComissionInfo()
		{
			// Missing recipient or authorized agency become -1. When the
			// UsePostByCustomerForNewComsissionMember parameter is on, Post is a fixed phrase
			// followed by RecipientName; otherwise it is empty. The member is not added to
			// ComissionMembers.
			OrderComissionInfo res = new OrderComissionInfo
			{
				OrderId = OrderId,
				CustomerId = RecipientId ?? -1,
				AuthorizedAgencyId = AuthorizedAgencyId ?? -1,
				Actual = true,
				InOrderWorkGroup = false,
				CanBeChairman = false,
				Post = Parameters.Instance["UsePostByCustomerForNewComsissionMember"] ? $"Представитель учреждения {RecipientName}" : ""
			};

			return res;
		}

		public void DeleteComissionMember(OrderComissionInfo source)
		{
			// Members are matched by ComissionMemberId, not by reference. Unsaved matches are
			// removed and a saved match is marked deleted.
			if (ComissionMembers.RemoveAll(p => p.ComissionMemberId == source.ComissionMemberId && p.IsNew) == 0)
			{
				ComissionMembers.FirstOrDefault(p => p.ComissionMemberId == source.ComissionMemberId)?.Delete();
			}
		}

		public PaymentCalendar GetNewPaymentCalendar(int orderId, int custId, string oktmo)
		{
			// Uses only the arguments, not this order's fields. The calendar gets Id -1 and is not
			// assigned to PaymentCalendar.
			var paymentCalendar = new Messages.Entities.PaymentCalendar { Id = -1, EntityId = orderId, CustId = custId, OKTMOCode = oktmo };
			return paymentCalendar;
		}
	}
}
