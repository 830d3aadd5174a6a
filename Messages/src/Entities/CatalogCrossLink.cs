/*
 * Holds one link from an owning record to a catalog node, with a code, a name, an optional
 * extended node and nineteen boolean restriction flags, and keeps row state for change tracking
 * through BaseDataClass. The tracked setters pass the old and new value to SetState before storing
 * it. The NodeId and ExpNodeId setters also clear dependent text when the id is negative or
 * absent. Instances are built from a CatalogItem, from another link or from a binary stream, and
 * Write and Read define one binary layout that must stay in step field for field. Static helpers
 * compare or copy just the flag set, or compare identity by meta type and node ids.
 */
using Velvotra.Common;
using static Velvotra.Common.Constants;
using Velvotra.Messages.Catalog;
using Velvotra.Serialization;
using System;
using System.Data;
using System.IO;

namespace Velvotra.Messages.Entities
{
	/// <summary>
	/// Перекрестные ссылки на каталоги 
	/// </summary>
	public sealed class CatalogCrossLink : BaseDataClass, ISerializableListItem
	{
		/// <summary>
		/// Owner id; it is written and read with the link, but Fill does not copy it.
		/// </summary>
		private int _parentId;
		private int _nodeId;
		private int? _expNodeId;

		/// <summary>
		/// Backing fields for the nineteen restriction flags. Write and Read handle them in one
		/// fixed order, so a new flag has to be added to both in the same position, and also to
		/// Fill, LegalProhibitionCopyTo and EqualLegalProhibition.
		/// </summary>
		private bool _ruPreference;
		private bool _disabledsUnions;
		private bool _criminalExecution;
		private bool _engineeringProducts;
		private bool _n19ContractPriceFormula;
		private bool _medicalDevices;
		private bool _pvcMedicalDevices;
		private bool _lightIndustry;
		private bool _foodIndustry;
		private bool _electronicProducts;
		private bool _woodEconomy;
		private bool _sportsGuns;
		private bool _onlineCompetition;
		private bool _storageSystems;
		private bool _industrialGoodsBan;
		private bool _industrialGoodsBanSpecial;
		private bool _industrialGoodsRestriction;
		private bool _forRuPreference2List;
		private bool _russianPurchaseRequired;
		private bool _basicUnit;

		#region Properties

		public int ParentId
		{
			get => _parentId;

			set
			{
				SetState(_parentId, value);
				_parentId = value;
			}
		}

		public int NodeId
		{
			get => _nodeId;

			set
			{
				SetState(_nodeId, value);
				_nodeId = value;

				// Zero and positive ids keep the current text. A negative id, such as the -1 used
				// when no CatalogItem is given, clears Code, Name and BasicUnit. Zero passes this
				// check yet still counts as not real in IsReal.
				if (_nodeId >= 0) return;

				Code = string.Empty;
				Name = string.Empty;
				BasicUnit = false;
			}
		}

		public bool Actual { get; set; }
		public string Name { get; set; }
		public string Code { get; set; }
		/// <summary>
		/// Empty for any node id of zero or below. For NodeId 7, Code "01.11" and Name "Wheat" it
		/// gives "[01.11] Wheat", and a null part prints as empty text.
		/// </summary>
		public string DisplayName => IsReal ? $"[{Code ?? string.Empty}] {Name ?? string.Empty}" : string.Empty;

		/// <summary>
		/// Мета-тип
		/// </summary>
		public CatalogMetaType MetaType { get; set; }

		/// <summary>
		/// Название мета-типа
		/// </summary>
		public string CatalogName { get; set; }

		/// <summary>
		/// Позиция реальная?
		/// </summary>
		public bool IsReal => NodeId > 0;
		public bool IsDeleted => RowState == DataRowState.Deleted;

		public int? CatalogTypeId { get; set; }

		public int? ExpNodeId
		{
			get => _expNodeId;

			set
			{
				SetState(_expNodeId, value);
				_expNodeId = value;
				// Only a present, non-negative value keeps ExpCode and ExpName; null or, say, -1
				// clears both, so ExpNodeId has to be set before its code and name.
				if (_expNodeId.HasValue && _expNodeId >= 0) return;

				ExpCode = string.Empty;
				ExpName = string.Empty;
			}
		}

		/// <summary>
		/// Название расширенного справчоника
		/// </summary>
		public string ExpName { get; set; }
		/// <summary>
		/// ОКПД2 код
		/// </summary>
		public string ExpCode { get; set; }

		/// <summary>
		/// ТРУ N1 версия
		/// </summary>
		public int TruVersion { get; set; }
		/// <summary>
		/// ТРУ N1 дата включения в ТРУ
		/// </summary>
		public DateTime? TruInclusionDate { get; set; }
		/// <summary>
		/// ТРУ N1 дата публикации
		/// </summary>
		public DateTime? TruPublishDate { get; set; }
		/// <summary>
		/// ТРУ N1 признак новой версии
		/// </summary>
		public bool TruHasNewVersion { get; set; }
		/// <summary>
		/// ТРУ N1 ссылка на ОС
		/// </summary>
		public string TruUrlOs { get; set; }
		/// <summary>
		/// ТРУ N1 изменения характеристик
		/// </summary>
		public string TruCharDiffs { get; set; }

		public bool ForStandartContracts { get; set; }
		/// <summary>
		/// Наименование расширенного справчоника и код
		/// </summary>
		public string ExpDisplayName => IsReal && ExpNodeId.HasValue ? $"[{ExpCode ?? string.Empty}] {ExpName ?? string.Empty}" : string.Empty;
		/// <summary>
		/// Наименование и код
		/// </summary>
		public string FullDisplayName => ExpNodeId.HasValue ? ExpDisplayName : DisplayName;
		/// <summary>
		/// Кол-во медицинских изделий в дочерних позициях
		/// </summary>
		public int CountMedicalProductChild { get; set; }
		/// <summary>
		/// Основная единица измерения
		/// </summary>
		public bool BasicUnit
		{
			get => _basicUnit;

			set
			{
				SetState(_basicUnit, value);
				_basicUnit = value;
			}
		}
		/// <summary>
		/// ТРУ с преференцией
		/// </summary>
		public bool RuPreference
		{
			get => _ruPreference;

			set
			{
				SetState(_ruPreference, value);
				_ruPreference = value;
			}
		}
		/// <summary>
		/// Запрет для инвалидов
		/// </summary>
		public bool DisabledsUnions
		{
			get => _disabledsUnions;

			set
			{
				SetState(_disabledsUnions, value);
				_disabledsUnions = value;
			}
		}
		/// <summary>
		/// Уголовно-исполнительная система
		/// </summary>
		public bool CriminalExecution
		{
			get => _criminalExecution;

			set
			{
				SetState(_criminalExecution, value);
				_criminalExecution = value;
			}
		}
		/// <summary>
		/// Машиностроительная продукция
		/// </summary>
		public bool EngineeringProducts
		{
			get => _engineeringProducts;

			set
			{
				SetState(_engineeringProducts, value);
				_engineeringProducts = value;
			}
		}
		public bool N19ContractPriceFormula
		{
			get => _n19ContractPriceFormula;

			set
			{
				SetState(_n19ContractPriceFormula, value);
				_n19ContractPriceFormula = value;
			}
		}
		/// <summary>
		/// Медицинские изделия
		/// </summary>
		public bool MedicalDevices
		{
			get => _medicalDevices;

			set
			{
				SetState(_medicalDevices, value);
				_medicalDevices = value;
			}
		}
		public bool PvcMedicalDevices
		{
			get => _pvcMedicalDevices;

			set
			{
				SetState(_pvcMedicalDevices, value);
				_pvcMedicalDevices = value;
			}
		}
		/// <summary>
		/// Лёгкая промышленность
		/// </summary>
		public bool LightIndustry
		{
			get => _lightIndustry;

			set
			{
				SetState(_lightIndustry, value);
				_lightIndustry = value;
			}
		}
		/// <summary>
		/// Продовольствие
		/// </summary>
		public bool FoodIndustry
		{
			get => _foodIndustry;

			set
			{
				SetState(_foodIndustry, value);
				_foodIndustry = value;
			}
		}
		/// <summary>
		/// Электронная продукция
		/// </summary>
		public bool ElectronicProducts
		{
			get => _electronicProducts;

			set
			{
				SetState(_electronicProducts, value);
				_electronicProducts = value;
			}
		}
		/// <summary>
		/// Лесная промышленность
		/// </summary>
		public bool WoodEconomy
		{
			get => _woodEconomy;

			set
			{
				SetState(_woodEconomy, value);
				_woodEconomy = value;
			}
		}
		/// <summary>
		/// Огнестрельное оружие и патроны
		/// </summary>
		public bool SportsGuns
		{
			get => _sportsGuns;

			set
			{
				SetState(_sportsGuns, value);
				_sportsGuns = value;
			}
		}
		public bool OnlineCompetition
		{
			get => _onlineCompetition;

			set
			{
				SetState(_onlineCompetition, value);
				_onlineCompetition = value;
			}
		}
		/// <summary>
		/// Системы хранения и складские помещения
		/// </summary>
		public bool StorageSystems
		{
			get => _storageSystems;

			set
			{
				SetState(_storageSystems, value);
				_storageSystems = value;
			}
		}
		/// <summary>
		/// Запрет на закупку ТРУ в рамках Закона 44-ФЗ (совместно с Министерством промышленности и торговли Российской Федерации)
		/// </summary>
		public bool IndustrialGoodsBan
		{
			get => _industrialGoodsBan;

			set
			{
				SetState(_industrialGoodsBan, value);
				_industrialGoodsBan = value;
			}
		}
		/// <summary>
		/// Запрет в отношении российских товаров и (или) иностранных товаров и на выполнение строительно-монтажных работ, оказание услуг иностранными лицами на территории Российской Федерации в рамках Закона 44-ФЗ  
		/// </summary>
		public bool IndustrialGoodsBanSpecial
		{
			get => _industrialGoodsBanSpecial;

			set
			{
				SetState(_industrialGoodsBanSpecial, value);
				_industrialGoodsBanSpecial = value;
			}
		}
		public bool IndustrialGoodsRestriction
		{
			get => _industrialGoodsRestriction;

			set
			{
				SetState(_industrialGoodsRestriction, value);
				_industrialGoodsRestriction = value;
			}
		}
		public bool ForRuPreference2List
		{
			get => _forRuPreference2List;

			set
			{
				SetState(_forRuPreference2List, value);
				_forRuPreference2List = value;
			}
		}
		public bool RussianPurchaseRequired
		{
			get => _russianPurchaseRequired;

			set
			{
				SetState(_russianPurchaseRequired, value);
				_russianPurchaseRequired = value;
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Reads the whole state from the stream's current position, in the layout that Write
		/// produces.
		/// </summary>
		public CatalogCrossLink(Stream stream)
		{
			Read(stream);
		}

		public CatalogCrossLink(BinaryReader br)
		{
			Read(br);
		}

		/// <summary>
		/// Only this constructor sets the base _previousRowState to Unchanged; the other
		/// constructors leave it as the base class gives it.
		/// </summary>
		public CatalogCrossLink()
		{
			_previousRowState = DataRowState.Unchanged;
		}

		/// <summary>
		/// A null item is allowed. Name and Code become null and NodeId becomes -1. Every flag then
		/// compares null &gt; 0, which is false.
		/// </summary>
		public CatalogCrossLink(CatalogItem item)
		{
			Name = item?.Name;
			Code = item?.Code;
			// Set after Name and Code so that the -1 fallback's setter can blank them to empty
			// text; setting it first would leave them null.
			NodeId = item?.Id ?? -1;

			CriminalExecution = item?.ForCriminalExecution > 0;
			DisabledsUnions = item?.ForDisabledsUnions > 0;
			RuPreference = item?.ForRuPreference > 0;
			EngineeringProducts = item?.EngineeringProducts > 0;
			LightIndustry = item?.LightIndustry > 0;
			N19ContractPriceFormula = item?.N19ContractPriceFormula > 0;
			MedicalDevices = item?.MedicalDevices > 0;
			PvcMedicalDevices = item?.PVCMedicalDevices > 0;
			OnlineCompetition = item?.ForOnlineCompetition > 0;
			FoodIndustry = item?.FoodIndustry > 0;
			ElectronicProducts = item?.ElectronicProducts > 0;
			EngineeringProducts = item?.EngineeringProducts > 0;
			WoodEconomy = item?.WoodEconomy > 0;
			SportsGuns = item?.SportsGuns > 0;
			StorageSystems = item?.StorageSystems > 0;
			IndustrialGoodsBan = item?.IndustrialGoodsBan > 0;
			IndustrialGoodsBanSpecial = item?.IndustrialGoodsBanSpecial > 0;
			IndustrialGoodsRestriction = item?.IndustrialGoodsRestriction > 0;
			ForRuPreference2List = item?.ForRuPreference2List > 0;
			RussianPurchaseRequired = item?.RussianPurchaseRequired > 0;
		}

		/// <summary>
		/// Copies through Fill with the extended node included, so ParentId and the Tru fields are
		/// not taken from node.
		/// </summary>
		public CatalogCrossLink(CatalogCrossLink node)
		{
			Fill(node);
		}

		#endregion

		#region Methods

		/// <summary>
		/// Wraps the caller's stream in a new BinaryWriter and uses the layout of the BinaryWriter
		/// overload.
		/// </summary>
		public override void Write(Stream stream)
		{
			Write(new BinaryWriter(stream));
		}

		/// <summary>
		/// Layout: row state as int, ParentId, NodeId, the nineteen flags only when NodeId &gt; 0,
		/// then the fixed fields. Each nullable int goes as a presence bool followed by the value,
		/// and the Tru fields come last. Read consumes exactly this sequence, so any change here
		/// needs the matching change there.
		/// </summary>
		public override void Write(BinaryWriter writer)
		{
			writer.Write((int)RowState);
			writer.Write(ParentId);
			writer.Write(NodeId);

			// A node of 0 or below writes no flags at all. Read applies the same NodeId test to
			// decide whether to read them, so both sides agree without a separate marker.
			if (NodeId > 0)
			{
				writer.Write(RuPreference);
				writer.Write(DisabledsUnions);
				writer.Write(CriminalExecution);
				writer.Write(EngineeringProducts);
				writer.Write(N19ContractPriceFormula);
				writer.Write(MedicalDevices);
				writer.Write(PvcMedicalDevices);
				writer.Write(LightIndustry);
				writer.Write(FoodIndustry);
				writer.Write(ElectronicProducts);
				writer.Write(WoodEconomy);
				writer.Write(SportsGuns);
				writer.Write(OnlineCompetition);
				writer.Write(StorageSystems);
				writer.Write(IndustrialGoodsBan);
				writer.Write(IndustrialGoodsBanSpecial);
				writer.Write(IndustrialGoodsRestriction);
				writer.Write(ForRuPreference2List);
				writer.Write(RussianPurchaseRequired);
			}
			writer.Write(Actual);
			writer.Write(Name ?? string.Empty);
			writer.Write(Code ?? string.Empty);
			writer.Write((int)MetaType);
			writer.Write(CatalogName ?? string.Empty);
			writer.Write(CatalogTypeId != null);
			if (CatalogTypeId != null) writer.Write(CatalogTypeId.Value);
			writer.Write(ExpNodeId != null);
			// ExpName is written only together with a present ExpNodeId, while ExpCode below is
			// always written.
			if (ExpNodeId != null)
			{
				writer.Write(ExpNodeId.Value);
				writer.Write(ExpName ?? string.Empty);
			}

			writer.Write(ExpCode ?? string.Empty);
			writer.Write(ForStandartContracts);
			writer.Write(BasicUnit);
			writer.Write(CountMedicalProductChild);
			writer.WriteNullable(TruCharDiffs);
			writer.WriteNullable(TruInclusionDate);
			writer.WriteNullable(TruPublishDate);
			writer.WriteNullable(TruUrlOs);
			writer.Write(TruVersion);
			writer.Write(TruHasNewVersion);
		}

		public override void Read(Stream stream)
		{
			Read(new BinaryReader(stream));
		}

		/// <summary>
		/// Factory for ISerializableListItem: returns a new link read from the stream's current
		/// position and leaves this instance unchanged.
		/// </summary>
		public ISerializableListItem OutRead(Stream stream)
		{
			return new CatalogCrossLink(stream);
		}

		public override void Read(BinaryReader reader)
		{
			// The row state is read first but applied last, after all setters have run, so the
			// stored state replaces any state those setters changed.
			var rs = (DataRowState)reader.ReadInt32();
			ParentId = reader.ReadInt32();
			// Read before the flags because its value decides whether they are present. A negative
			// id blanks Name and Code here, but they are read afterwards and still end up with the
			// stream's values.
			NodeId = reader.ReadInt32();

			if (NodeId > 0)
			{
				RuPreference = reader.ReadBoolean();
				DisabledsUnions = reader.ReadBoolean();
				CriminalExecution = reader.ReadBoolean();
				EngineeringProducts = reader.ReadBoolean();
				N19ContractPriceFormula = reader.ReadBoolean();
				MedicalDevices = reader.ReadBoolean();
				PvcMedicalDevices = reader.ReadBoolean();
				LightIndustry = reader.ReadBoolean();
				FoodIndustry = reader.ReadBoolean();
				ElectronicProducts = reader.ReadBoolean();
				WoodEconomy = reader.ReadBoolean();
				SportsGuns = reader.ReadBoolean();
				OnlineCompetition = reader.ReadBoolean();
				StorageSystems = reader.ReadBoolean();
				IndustrialGoodsBan = reader.ReadBoolean();
				IndustrialGoodsBanSpecial = reader.ReadBoolean();
				IndustrialGoodsRestriction = reader.ReadBoolean();
				ForRuPreference2List = reader.ReadBoolean();
				RussianPurchaseRequired = reader.ReadBoolean();
			}

			Actual = reader.ReadBoolean();
			Name = reader.ReadString();
			Code = reader.ReadString();
			MetaType = (CatalogMetaType)reader.ReadInt32();
			CatalogName = reader.ReadString();
			// When a presence flag is false, CatalogTypeId or ExpNodeId keeps its current value,
			// which is null on an instance built by the stream constructors.
			if (reader.ReadBoolean()) CatalogTypeId = reader.ReadInt32();
			if (reader.ReadBoolean())
			{
				// Set before ExpName and ExpCode are read, so a clearing setter cannot wipe the
				// values taken from the stream.
				ExpNodeId = reader.ReadInt32();
				ExpName = reader.ReadString();
			}
			ExpCode = reader.ReadString();
			ForStandartContracts = reader.ReadBoolean();
			BasicUnit = reader.ReadBoolean();
			CountMedicalProductChild = reader.ReadInt32();
			TruCharDiffs = reader.ReadNullableString();
			TruInclusionDate = reader.ReadNullableDateTime();
			TruPublishDate = reader.ReadNullableDateTime();
			TruUrlOs = reader.ReadNullableString();
			TruVersion = reader.ReadInt32();
			TruHasNewVersion = reader.ReadBoolean();
			RowState = rs;
		}

		/// <summary>
		/// Copies through CopyData into a fresh instance, then marks the copy Added when asNew is
		/// true; otherwise the copy takes this link's row state.
		/// </summary>
		public CatalogCrossLink GetCopy(bool asNew = false)
		{
			var node = new CatalogCrossLink();
			CopyData(this, node);
			node.RowState = asNew ? DataRowState.Added : RowState;
			return node;
		}

		/// <summary>
		/// Copies identity, text and flags from another link and leaves ParentId, row state and the
		/// Tru fields untouched. With withExp false, the extended node, code and name keep their
		/// current values.
		/// </summary>
		public void Fill(CatalogCrossLink okpd, bool withExp = true)
		{
			Actual = okpd.Actual;
			NodeId = okpd.NodeId;
			Name = okpd.Name;
			Code = okpd.Code;
			MetaType = okpd.MetaType;
			CatalogName = okpd.CatalogName;
			CatalogTypeId = okpd.CatalogTypeId;
			CountMedicalProductChild = okpd.CountMedicalProductChild;

			if (withExp)
			{
				// ExpNodeId goes first because its setter may clear ExpCode and ExpName; the next
				// two lines then restore okpd's values.
				ExpNodeId = okpd.ExpNodeId;
				ExpCode = okpd.ExpCode;
				ExpName = okpd.ExpName;
			}

			ForStandartContracts = okpd.ForStandartContracts;
			BasicUnit = okpd.BasicUnit;

			RuPreference = okpd.RuPreference;
			DisabledsUnions = okpd.DisabledsUnions;
			CriminalExecution = okpd.CriminalExecution;
			EngineeringProducts = okpd.EngineeringProducts;
			N19ContractPriceFormula = okpd.N19ContractPriceFormula;
			MedicalDevices = okpd.MedicalDevices;
			PvcMedicalDevices = okpd.PvcMedicalDevices;
			LightIndustry = okpd.LightIndustry;
			FoodIndustry = okpd.FoodIndustry;
			ElectronicProducts = okpd.ElectronicProducts;
			WoodEconomy = okpd.WoodEconomy;
			SportsGuns = okpd.SportsGuns;
			OnlineCompetition = okpd.OnlineCompetition;
			StorageSystems = okpd.StorageSystems;
			IndustrialGoodsBan = okpd.IndustrialGoodsBan;
			IndustrialGoodsBanSpecial = okpd.IndustrialGoodsBanSpecial;
			IndustrialGoodsRestriction = okpd.IndustrialGoodsRestriction;
			ForRuPreference2List = okpd.ForRuPreference2List;
			RussianPurchaseRequired = okpd.RussianPurchaseRequired;
		}

		/// <summary>
		/// With a null item only the catalog type below is set; NodeId, the text and the flags keep
		/// their values.
		/// </summary>
		public void Fill(CatalogItem okpd)
		{
			if (okpd != null)
			{
				NodeId = okpd.Id;
				Code = okpd.Code;
				Name = okpd.Name;

				CriminalExecution = okpd?.ForCriminalExecution > 0;
				DisabledsUnions = okpd?.ForDisabledsUnions > 0;
				RuPreference = okpd?.ForRuPreference > 0;
				EngineeringProducts = okpd?.EngineeringProducts > 0;
				LightIndustry = okpd?.LightIndustry > 0;
				N19ContractPriceFormula = okpd?.N19ContractPriceFormula > 0;
				MedicalDevices = okpd?.MedicalDevices > 0;
				PvcMedicalDevices = okpd?.PVCMedicalDevices > 0;
				OnlineCompetition = okpd?.ForOnlineCompetition > 0;
				FoodIndustry = okpd?.FoodIndustry > 0;
				ElectronicProducts = okpd?.ElectronicProducts > 0;
				EngineeringProducts = okpd?.EngineeringProducts > 0;
				WoodEconomy = okpd?.WoodEconomy > 0;
				SportsGuns = okpd?.SportsGuns > 0;
				StorageSystems = okpd?.StorageSystems > 0;
				IndustrialGoodsBan = okpd?.IndustrialGoodsBan > 0;
				IndustrialGoodsBanSpecial = okpd?.IndustrialGoodsBanSpecial > 0;
				IndustrialGoodsRestriction = okpd?.IndustrialGoodsRestriction > 0;
				ForRuPreference2List = okpd?.ForRuPreference2List > 0;
				RussianPurchaseRequired = okpd?.RussianPurchaseRequired > 0;
			}

			// Set even when okpd is null, so any link filled from a CatalogItem ends up with type
			// id 2 and meta type OKPD.
			CatalogTypeId = 2;
			MetaType = CatalogMetaType.OKPD;
		}

		/// <summary>
		/// GetCopy passes the new instance as the second argument to CopyData. With that argument
		/// order, this call takes okpd's data into this instance and then adopts okpd's row state
		/// instead of keeping its own.
		/// </summary>
		public void CopyTo(CatalogCrossLink okpd)
		{
			var state = okpd.RowState;
			CopyData(okpd, this);
			RowState = state;
		}

		/// <summary>
		/// Copies only the nineteen flags. The target's ids, text and row state are left as they
		/// are, though its flag setters still call SetState.
		/// </summary>
		public static void LegalProhibitionCopyTo(CatalogCrossLink source, CatalogCrossLink target)
		{
			target.RuPreference = source.RuPreference;
			target.DisabledsUnions = source.DisabledsUnions;
			target.CriminalExecution = source.CriminalExecution;
			target.EngineeringProducts = source.EngineeringProducts;
			target.N19ContractPriceFormula = source.N19ContractPriceFormula;
			target.MedicalDevices = source.MedicalDevices;
			target.PvcMedicalDevices = source.PvcMedicalDevices;
			target.LightIndustry = source.LightIndustry;
			target.FoodIndustry = source.FoodIndustry;
			target.ElectronicProducts = source.ElectronicProducts;
			target.WoodEconomy = source.WoodEconomy;
			target.SportsGuns = source.SportsGuns;
			target.OnlineCompetition = source.OnlineCompetition;
			target.StorageSystems = source.StorageSystems;
			target.IndustrialGoodsBan = source.IndustrialGoodsBan;
			target.IndustrialGoodsBanSpecial = source.IndustrialGoodsBanSpecial;
			target.IndustrialGoodsRestriction = source.IndustrialGoodsRestriction;
			target.ForRuPreference2List = source.ForRuPreference2List;
			target.RussianPurchaseRequired = source.RussianPurchaseRequired;
		}

		/// <summary>
		/// Two links match on meta type, node id and extended node id, with a missing extended id
		/// counted as 0. So ExpNodeId null and ExpNodeId 0 compare equal, while 0 and 5 do not.
		/// Names and codes are ignored.
		/// </summary>
		public static bool CodeEquals(CatalogCrossLink code1, CatalogCrossLink code2)
		{
			return code1.MetaType == code2.MetaType &&
				   code1.NodeId == code2.NodeId &&
				   (code1.ExpNodeId ?? 0) == (code2.ExpNodeId ?? 0);
		}

		/// <summary>
		/// An Added row stays Added and a Deleted row stays Deleted; Unchanged or Modified becomes
		/// Modified.
		/// </summary>
		public void Modified()
		{
			if (RowState != DataRowState.Added && RowState != DataRowState.Deleted) RowState = DataRowState.Modified;
		}

		/// <summary>
		/// BasicUnit is cleared after the base deletion, through its tracked setter.
		/// </summary>
		public override void Delete()
		{
			base.Delete();
			BasicUnit = false;
		}

		/// <summary>
		/// Marks the row Added whatever its current state.
		/// </summary>
		public void New()
		{
			RowState = DataRowState.Added;
		}

		/// <summary>
		/// True only when all nineteen flags match; these are the same flags that
		/// LegalProhibitionCopyTo copies. Ids and text are not compared.
		/// </summary>
		public static bool EqualLegalProhibition(CatalogCrossLink a, CatalogCrossLink b)
		{
			return a.RuPreference == b.RuPreference &&
				   a.DisabledsUnions == b.DisabledsUnions &&
				   a.CriminalExecution == b.CriminalExecution &&
				   a.EngineeringProducts == b.EngineeringProducts &&
				   a.N19ContractPriceFormula == b.N19ContractPriceFormula &&
				   a.MedicalDevices == b.MedicalDevices &&
				   a.PvcMedicalDevices == b.PvcMedicalDevices &&
				   a.LightIndustry == b.LightIndustry &&
				   a.FoodIndustry == b.FoodIndustry &&
				   a.ElectronicProducts == b.ElectronicProducts &&
				   a.WoodEconomy == b.WoodEconomy &&
				   a.SportsGuns == b.SportsGuns &&
				   a.OnlineCompetition == b.OnlineCompetition &&
				   a.StorageSystems == b.StorageSystems &&
				   a.IndustrialGoodsBan == b.IndustrialGoodsBan &&
				   a.IndustrialGoodsBanSpecial == b.IndustrialGoodsBanSpecial &&
				   a.IndustrialGoodsRestriction == b.IndustrialGoodsRestriction &&
				   a.ForRuPreference2List == b.ForRuPreference2List &&
				   a.RussianPurchaseRequired == b.RussianPurchaseRequired;
		}

		#endregion
	}
}
