/*
 * Holds one order position: quantity, price and sum, classifier node, recipient, catalog
 * preference flags, TRU characteristics and edit state. A position is created empty (state Added),
 * filled from a typed dataset row, rebuilt from a DbDataReader in fixed column order, or read from
 * a binary stream that Write produces. Property setters mark the position Changed through
 * ChangeState or SetState, Delete marks it Deleted, and HasChanges also counts changes inside its
 * properties. Write and the Stream constructor must keep the same field order and presence bits,
 * or every later field is misread.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Velvotra.Common;
using static Velvotra.DataSets.OrderDS;
using Velvotra.Messages.Catalog;
using Velvotra.Messages.Common;
using Velvotra.Messages.Entities;
using Velvotra.Serialization;

namespace Velvotra.Messages.Orders
{
	[DataContract]
	public class OrderPosition : Velvotra.Serialization.ISerializable
	{
		[DataMember(Name = "_id")]
		private int? _id;

		[DataMember(Name = "_name")]
		private string _name;

		[DataMember(Name = "_quantity")]
		private decimal _quantity;

		[DataMember(Name = "_price")]
		private decimal _price;

		[DataMember(Name = "_sum")]
		private decimal _sum;

		[DataMember(Name = "_nodeId")]
		private int? _nodeId;

		[DataMember(Name = "_nodeName")]
		private string _nodeName;

		[DataMember(Name = "_code")]
		private string _code;

		[DataMember(Name = "_recipientId")]
		private int _recipientId;

		[DataMember(Name = "_recipientName")]
		private string _recipientName;

		[DataMember(Name = "_substantiationText")]
		private string _substantiationText;

		[DataMember(Name = "_usedInCompetitions")]
		private bool _usedInCompetitions;

		[DataMember(Name = "_mnnCatalogItem")]
		private MnnCatalogItem _mnnCatalogItem;

		[DataMember(Name = "_catalogMnnName")]
		private string _catalogMnnName;

		[DataMember(Name = "_comment")]
		private string _comment;

		[DataMember(Name = "_OKVEDId")]
		private int _OKVEDId;

		[DataMember(Name = "_OKVEDCode")]
		private string _OKVEDCode;

		[DataMember(Name = "_OKVEDName")]
		private string _OKVEDName;

		private string _drugChangeGrlsRef;

		private string _drugChangeComment;

		private string _requestProperties;

		private string _addCharacteristicInfoReason;

		private int _enumId;

		/// <summary>
		/// Edit state read by State and HasChanges; it has no DataMember, but Write and the Stream
		/// constructor carry it as an Int32.
		/// </summary>
		UnitState _state;

		#region Свойства каталога

		[DataMember(Name = "ForRuPreference")]
		public int ForRuPreference { get; set; }

		[DataMember(Name = "IdenticalPlaceCode")]
		public int IdenticalPlaceCode { get; set; }

		[DataMember(Name = "ForDisabledsUnions")]
		public int ForDisabledsUnions { get; set; }

		[DataMember(Name = "ForCriminalExecution")]
		public int ForCriminalExecution { get; set; }

		[DataMember(Name = "EngineeringProducts")]
		public int EngineeringProducts { get; set; }

		[DataMember(Name = "CatLightIndustry")]
		public int CatLightIndustry { get; set; }

		[DataMember(Name = "LightIndustry")]
		public int LightIndustry { get; set; }

		[DataMember(Name = "N19ContractPriceFormula")]
		public int N19ContractPriceFormula { get; set; }

		[DataMember(Name = "CatN19ContractPriceFormula")]
		public int CatN19ContractPriceFormula { get; set; }

		[DataMember(Name = "MedicalDevices")]
		public int MedicalDevices { get; set; }

		[DataMember(Name = "PVCMedicalDevices")]
		public int PVCMedicalDevices { get; set; }

		[DataMember(Name = "CatPVCMedicalDevices")]
		public int CatPVCMedicalDevices { get; set; }

		[DataMember(Name = "CatMedicalDevices")]
		public int CatMedicalDevices { get; set; }

		[DataMember(Name = "EssentialMedicines")]
		public int EssentialMedicines { get; set; }

		[DataMember(Name = "BanSoftware")]
		public int BanSoftware { get; set; }

		[DataMember(Name = "CriminalExecution")]
		public int CriminalExecution { get; set; }

		[DataMember(Name = "CatFoodIndustry")]
		public int CatFoodIndustry { get; set; }

		[DataMember(Name = "FoodIndustry")]
		public int FoodIndustry { get; set; }

		[DataMember(Name = "CatElectronicProducts")]
		public int CatElectronicProducts { get; set; }

		[DataMember(Name = "ElectronicProducts")]
		public int ElectronicProducts { get; set; }

		[DataMember(Name = "CatWoodEconomy")]
		public int CatWoodEconomy { get; set; }

		[DataMember(Name = "WoodEconomy")]
		public int WoodEconomy { get; set; }

		[DataMember(Name = "CatSportsGuns")]
		public int CatSportsGuns { get; set; }

		[DataMember(Name = "SportsGuns")]
		public int SportsGuns { get; set; }

		[DataMember(Name = "CatStent")]
		public int CatStent { get; set; }

		[DataMember(Name = "Stent")]
		public int Stent { get; set; }

		[DataMember(Name = "ForRuPreference2List")]
		public int ForRuPreference2List { get; set; }

		[DataMember(Name = "CurrentYearQuantity")]
		public decimal? CurrentYearQuantity { get; set; }

		/// <summary>
		/// Starts as true for positions made with the default or Stream constructor; the row
		/// constructor replaces it and yields false when the column is null.
		/// </summary>
		[DataMember(Name = "HasNumericAmount")]
		public bool HasNumericAmount { get; set; } = true;

		#endregion

		#region Свойства клсс

		[DataMember(Name = "_plan")]
		private List<PlacingPlan> _plan = new List<PlacingPlan>();

		[DataMember(Name = "_properties")]
		private List<PositionProperty> _properties = new List<PositionProperty>();

		[DataMember(Name = "_substantiations")]
		private List<SubstantiationSourceMessage> _substantiations = new List<SubstantiationSourceMessage>();

		[DataMember(Name = "_errors")]
		private List<string> _errors = new List<string>();

		/// <summary>
		/// Not carried by the binary format; only the row constructor fills it from the packed
		/// Characteristic column.
		/// </summary>
		public List<TruCharacteristic> Characteristics { get; set; } = new List<TruCharacteristic>();

		#endregion

		#region Consctructors

		public OrderPosition()
		{
			// A new position is Added, so HasChanges is true for it from the start, and
			// ChangeState leaves this state as it is.
			_state = UnitState.Added;
		}

		/// <summary>
		/// Copies one Order_PosRow column by column; fields whose columns are cast directly (id,
		/// quantity, MaxPrice, node, code, recipient id) require non-null values, while the others
		/// fall back to empty strings, zero or null. Values go straight into the fields, so the
		/// Price rounding is not applied here.
		/// </summary>
		public OrderPosition(Order_PosRow positionRow)
		{
			_id = (int) positionRow["Order_Pos_Id"];
			_name = positionRow.IsName_PosNull() ? "" : (string) positionRow["Name_Pos"];
			_quantity = (decimal) positionRow["Quantity"];
			_price = (decimal) positionRow["MaxPrice"];
			// A null Summ becomes 0, not null.
			_sum = positionRow.IsNull("Summ") ? decimal.Zero : (decimal) positionRow["Summ"];
			_nodeId = (int) positionRow["Node_Id"];
			_nodeName = (string) positionRow["Node_Name"];
			_code = (string) positionRow["Code"];
			_recipientId = (int) positionRow["Recipient_Id"];
			// Uses the Recipient column when Recipient_Name is null.
			_recipientName = (string) (positionRow.IsNull("Recipient_Name")
				? positionRow["Recipient"]
				: positionRow["Recipient_Name"]);
			_substantiationText = positionRow["Substantiation"].ToString();
			// The position counts as used in competitions whenever Lot_Numer holds any value.
			_usedInCompetitions = !positionRow.IsNull("Lot_Numer");
			_comment = positionRow["Comment"].ToString();

			N19ContractPriceFormula = !positionRow.IsNull("N19ContractPriceFormula") ? Convert.ToInt32(positionRow["N19ContractPriceFormula"]) : 0;
			CatN19ContractPriceFormula = !positionRow.IsNull("CatN19ContractPriceFormula") ? Convert.ToInt32(positionRow["CatN19ContractPriceFormula"]) : 0;
			MedicalDevices = !positionRow.IsNull("MedicalDevices") ? Convert.ToInt32(positionRow["MedicalDevices"]) : 0;
			PVCMedicalDevices = !positionRow.IsNull("PVCMedicalDevices") ? Convert.ToInt32(positionRow["PVCMedicalDevices"]) : 0;
			CatMedicalDevices = !positionRow.IsNull("CatMedicalDevices") ? Convert.ToInt32(positionRow["CatMedicalDevices"]) : 0;
			CatPVCMedicalDevices = !positionRow.IsNull("CatPVCMedicalDevices") ? Convert.ToInt32(positionRow["CatPVCMedicalDevices"]) : 0;
			// The row column names differ from some property names here: RuPreference feeds
			// ForRuPreference and DisabledsUnions feeds ForDisabledsUnions.
			ForRuPreference = !positionRow.IsNull("RuPreference") ? Convert.ToInt32(positionRow["RuPreference"]) : 0;
			ForRuPreference2List = !positionRow.IsNull("ForRuPreference2List") ? Convert.ToInt32(positionRow["ForRuPreference2List"]) : 0;
			EngineeringProducts = !positionRow.IsNull("EngineeringProducts") ? Convert.ToInt32(positionRow["EngineeringProducts"]) : 0;
			ForDisabledsUnions = !positionRow.IsNull("DisabledsUnions") ? Convert.ToInt32(positionRow["DisabledsUnions"]) : 0;
			LightIndustry = !positionRow.IsNull("LightIndustry") ? Convert.ToInt32(positionRow["LightIndustry"]) : 0;
			CatLightIndustry = !positionRow.IsNull("CatLightIndustry") ? Convert.ToInt32(positionRow["CatLightIndustry"]) : 0;
			BanSoftware = !positionRow.IsNull("BanSoftware") ? Convert.ToInt32(positionRow["BanSoftware"]) : 0;
			EssentialMedicines = !positionRow.IsNull("EssentialMedicines") ? Convert.ToInt32(positionRow["EssentialMedicines"]) : 0;
			CriminalExecution = !positionRow.IsNull("CriminalExecution") ? Convert.ToInt32(positionRow["CriminalExecution"]) : 0;
			ForCriminalExecution = !positionRow.IsNull("CriminalExecution") ? Convert.ToInt32(positionRow["CriminalExecution"]) : 0;
			FoodIndustry = !positionRow.IsNull("FoodIndustry") ? Convert.ToInt32(positionRow["FoodIndustry"]) : 0;
			CatFoodIndustry = !positionRow.IsNull("CatFoodIndustry") ? Convert.ToInt32(positionRow["CatFoodIndustry"]) : 0;
			ElectronicProducts = !positionRow.IsNull("ElectronicProducts") ? Convert.ToInt32(positionRow["ElectronicProducts"]) : 0;
			CatElectronicProducts = !positionRow.IsNull("CatElectronicProducts") ? Convert.ToInt32(positionRow["CatElectronicProducts"]) : 0;
			WoodEconomy = !positionRow.IsNull("WoodEconomy") ? Convert.ToInt32(positionRow["WoodEconomy"]) : 0;
			CatWoodEconomy = !positionRow.IsNull("CatWoodEconomy") ? Convert.ToInt32(positionRow["CatWoodEconomy"]) : 0;
			SportsGuns = !positionRow.IsNull("SportsGuns") ? Convert.ToInt32(positionRow["SportsGuns"]) : 0;
			CatSportsGuns = !positionRow.IsNull("CatSportsGuns") ? Convert.ToInt32(positionRow["CatSportsGuns"]) : 0;

			// Only a positive CatalogTRU_Id is kept; 0, a negative id or null gives TruId = null,
			// which makes HasTru false and switches ClasificatorDisplayName to the OKPD form.
			if (!positionRow.IsNull("CatalogTRU_Id") && Convert.ToInt32(positionRow["CatalogTRU_Id"]) > 0)
			{
				TruId = Convert.ToInt32(positionRow["CatalogTRU_Id"]);
			}
			else
			{
				TruId = null;
			}

			AddCharacteristicInfoReason = !positionRow.IsNull("AddCharacteristicInfoReason") ? positionRow["AddCharacteristicInfoReason"].ToString() : string.Empty;
			// A null column holds DBNull, whose ToString gives an empty string, so these end up
			// empty rather than null.
			TruCode = positionRow["TruCode"]?.ToString();
			TruName = positionRow["TruName"]?.ToString();

			HasDeletedCharacteristic = positionRow["HasDeletedCharacteristic"] is DBNull ? false : (bool)positionRow["HasDeletedCharacteristic"];

            // The Characteristic blob is an Int32 count followed by that many TruCharacteristic
            // records read one after another from the same stream; for example a count of 2 reads
            // two records. An empty array yields an empty list, and a null column keeps the
            // initial empty list.
            if (!positionRow.IsNull("Characteristic"))
            {
                var characteristics = new List<TruCharacteristic>();
                byte[] characteristicsData = (byte[])positionRow["Characteristic"];

                if (characteristicsData.Length > 0)
                {
                    var reader = new BinaryReader(new MemoryStream(characteristicsData));
                    int calody = reader.ReadInt32();
                    for (int i = 0; i < calody; i++)
                    {
                        characteristics.Add(new TruCharacteristic(reader.BaseStream));
                    }
                    reader.Close();
                }

                Characteristics = characteristics;
            }

			// The MNN item comes from the related CatalogMnnItemRow; its registration number and
			// name stay null when those columns are null.
			if (!positionRow.IsCatalogMnnIdNull())
			{
				CatalogMnnItemRow row = positionRow.CatalogMnnItemRow;
				_mnnCatalogItem = new MnnCatalogItem((int)row["CatalogMnnId"],
					row.IsRegistrationNumberNull() ? null : (string)row["RegistrationNumber"],
					row.IsMnnNameNull() ? null : (string)row["MnnName"]);
			}

			_catalogMnnName = positionRow.IsCatalogMnnNameNull() ? "" : (string)positionRow["CatalogMnnName"];

			CurrentYearQuantity = !positionRow.IsNull("CurrentYearQuantity")
				? Convert.ToDecimal(positionRow["CurrentYearQuantity"])
				: (decimal?)null;

			_OKVEDId = !positionRow.IsNull("OKBED_id") ? Convert.ToInt32(positionRow["OKBED_id"]) : 0;
			_OKVEDCode = !positionRow.IsNull("OKBED") ? (string)positionRow["OKBED"] : string.Empty;
			_OKVEDName = !positionRow.IsNull("OKBEDName") ? (string)positionRow["OKBEDName"] : string.Empty;


			Stent = !positionRow.IsNull("Stent") ? Convert.ToInt32(positionRow["Stent"]) : 0;
			CatStent = !positionRow.IsNull("CatStent") ? Convert.ToInt32(positionRow["CatStent"]) : 0;

			DrugChangeReasonName = !positionRow.IsNull("DrugChangeReasonName") ? (string)positionRow["DrugChangeReasonName"] : string.Empty;
			DrugChangeGrlsRef = !positionRow.IsNull("DrugChangeGrlsRef") ? (string)positionRow["DrugChangeGrlsRef"] : string.Empty;
			DrugChangeComment = !positionRow.IsNull("DrugChangeComment") ? (string)positionRow["DrugChangeComment"] : string.Empty;
			// Null maps to false here, overriding the default of true.
			HasNumericAmount = !positionRow.IsNull("HasNumericAmount") && (bool)positionRow["HasNumericAmount"];
		}

		#endregion

		#region Public methods

		public UnitState State
		{
			get { return _state; }
			// The setter does nothing, so the state changes only through Delete, ChangeState,
			// SetState or the Stream constructor.
			private set { }
		}

		public void Delete()
		{
			_state = UnitState.Deleted;
		}

		/// <summary>
		/// For an OKPD group only the preference flags are copied and the node stays untouched; for
		/// any other catalog type the group becomes the node and its properties replace the current
		/// ones. In the OKPD branch each Cat* flag gets the same group value as its plain
		/// counterpart.
		/// </summary>
		public void SetCatalogGroup(CatalogItem group)
		{
			if (group.CatalogType == CatalogMetaType.OKPD)
			{
				ForRuPreference = group.ForRuPreference;
				ForDisabledsUnions = group.ForDisabledsUnions;
				ForCriminalExecution = group.ForCriminalExecution;
				EngineeringProducts = group.EngineeringProducts;
				LightIndustry = group.LightIndustry;
				CatLightIndustry = group.LightIndustry;
				N19ContractPriceFormula = group.N19ContractPriceFormula;
				CatN19ContractPriceFormula = group.N19ContractPriceFormula;
				MedicalDevices = group.MedicalDevices;
				PVCMedicalDevices = group.PVCMedicalDevices;
				CatMedicalDevices = group.MedicalDevices;
				CatPVCMedicalDevices = group.PVCMedicalDevices;
				ForCriminalExecution = group.ForCriminalExecution;
				CriminalExecution = group.ForCriminalExecution;
				FoodIndustry = group.FoodIndustry;
				CatFoodIndustry = group.FoodIndustry;
				ElectronicProducts = group.ElectronicProducts;
				CatElectronicProducts = group.ElectronicProducts;
				WoodEconomy = group.WoodEconomy;
				CatWoodEconomy = group.WoodEconomy;
				SportsGuns = group.SportsGuns;
				CatSportsGuns = group.SportsGuns;
				ForRuPreference2List = group.ForRuPreference2List;
				return;
			}
			// These go through the property setters, so a NoChanges position becomes Changed.
			NodeId = group.Id;
			NodeName = group.Name;
			Code = group.Code;
			IdenticalPlaceCode = group.IdenticalPlaceCode;
			// Rebuilding the properties discards any values entered into the previous ones.
			FillPropertiesFromCatalogItem(group);
		}

		/// <summary>
		/// True when the position itself is not NoChanges or when any of its properties reports
		/// changes; plan rows, substantiations and characteristics are not checked.
		/// </summary>
		public bool HasChanges
		{
			get
			{
				if (_state != UnitState.NoChanges) return true;
				if (_properties.Any(prop => prop.HasChanges)) return true;
				return false;
			}
		}

		void FillPropertiesFromCatalogItem(CatalogItem catalogItem)
		{
			// Clearing first means a repeated call never leaves duplicates or properties from an
			// earlier group.
			_properties.Clear();
			PositionProperty newProp;
			foreach (var prop in catalogItem.Properties)
			{
				newProp = new PositionProperty(prop.ID, prop.Name, prop.Type);
				newProp.Enums.AddRange(prop.Enums);
				_properties.Add(newProp);
			}
		}

		/// <summary>
		/// Moves only NoChanges to Changed; Added and Deleted are kept, so editing a new position
		/// does not hide the fact that it must be inserted.
		/// </summary>
		void ChangeState()
		{
			if (_state == UnitState.NoChanges) _state = UnitState.Changed;
		}

		#endregion

		#region Public Properties

		[DataMember(Name = "ID")]
		public int? ID
		{
			get { return _id; }
			set
			{
				_id = value;
				ChangeState();
			}
		}

		[DataMember(Name = "Name")]
		public string Name
		{
			get { return _name; }
			set
			{
				_name = value;
				ChangeState();
			}
		}

		[DataMember(Name = "Quantity")]
		public decimal Quantity
		{
			get { return _quantity; }
			set
			{
				_quantity = value;
				ChangeState();
			}
		}

		[DataMember(Name = "Price")]
		public decimal Price
		{
			get { return _price; }
			set
			{
				// Values are rounded to 6 decimal places on assignment; the constructors write
				// _price and _sum directly and skip this rounding.
				_price = MathUtils.Round(value, 6);
				ChangeState();
			}
		}

		[DataMember(Name = "Sum")]
		public decimal Sum
		{
			get { return _sum; }
			set
			{
				_sum = MathUtils.Round(value, 6);
				ChangeState();
			}
		}


		[DataMember(Name = "NodeId")]
		public int? NodeId
		{
			get { return _nodeId; }
			set
			{
				_nodeId = value;
				ChangeState();
			}
		}

		[DataMember(Name = "NodeName")]
		public string NodeName
		{
			get { return _nodeName; }
			set
			{
				_nodeName = value;
				ChangeState();
			}
		}

		[DataMember(Name = "Code")]
		public string Code
		{
			get { return _code; }
			set
			{
				_code = value;
				ChangeState();
			}
		}

		[DataMember(Name = "RecipientId")]
		public int RecipientId
		{
			get { return _recipientId; }
			set
			{
				_recipientId = value;
				ChangeState();
			}
		}

		[DataMember(Name = "RecipientName")]
		public string RecipientName
		{
			get { return _recipientName; }
			set
			{
				_recipientName = value;
				ChangeState();
			}
		}

		[DataMember(Name = "SubstantiationText")]
		public string SubstantiationText
		{
			get { return _substantiationText; }
			set
			{
				_substantiationText = value;
				ChangeState();
			}
		}

		[DataMember(Name = "UsedInCompetitions")]
		public bool UsedInCompetitions
		{
			get { return _usedInCompetitions; }
			// Assignments are discarded; the value travels through the _usedInCompetitions member
			// and the constructors instead.
			private set { }
		}

		[DataMember(Name = "Plan")]
		public List<PlacingPlan> Plan
		{
			get { return _plan; }
			// The list is changed in place; the empty setter drops any replacement, and the _plan
			// member carries the contents during DataContract serialization.
			private set { }
		}

		[DataMember(Name = "Properties")]
		public List<PositionProperty> Properties
		{
			get { return _properties; }
			private set { }
		}


		[DataMember(Name = "Substantiations")]
		public List<SubstantiationSourceMessage> Substantiations
		{
			get { return _substantiations; }
			set { _substantiations = value; }
		}


		[DataMember(Name = "Errors")]
		public List<string> Errors
		{
			get { return _errors; }
			set { _errors = value; }
		}

		[DataMember(Name = "MnnCatalogItem")]
		public MnnCatalogItem MnnCatalogItem
		{
			get { return _mnnCatalogItem; }
			set
			{
				_mnnCatalogItem = value;
				ChangeState();
			}
		}

		[DataMember(Name = "CatalogMnnName")]
		public string CatalogMnnName
		{
			get { return _catalogMnnName; }
			set
			{
				_catalogMnnName = value;
				ChangeState();
			}
		}

		[DataMember(Name = "Comment")]
		public string Comment
		{
			get { return _comment; }
			set
			{
				_comment = value;
				ChangeState();
			}
		}

		[DataMember(Name = "OKVEDId")]
		public int OKVEDId
		{
			get { return _OKVEDId; }
			set
			{
				_OKVEDId = value;
				ChangeState();
			}
		}

		[DataMember(Name = "OKVEDCode")]
		public string OKVEDCode
		{
			get { return _OKVEDCode; }
			set
			{
				_OKVEDCode = value;
				ChangeState();
			}
		}

		[DataMember(Name = "OKVEDName")]
		public string OKVEDName
		{
			get { return _OKVEDName; }
			set
			{
				_OKVEDName = value;
				ChangeState();
			}
		}

		public string OkvedDisplayName
		{
			get
			{
				// Returns empty whenever OKVEDId is 0 or less, even if code and name are set;
				// otherwise, for example, id 5, code "01.1" and name "Crops" give "[01.1] Crops".
				if (OKVEDId <= 0)
				{
					return string.Empty;
				}

				return $"[{OKVEDCode ?? string.Empty}] {OKVEDName ?? string.Empty}";
			}
		}

		/// <summary>
		/// Plain auto-property: unlike the other drug-change fields, setting it does not touch the
		/// edit state.
		/// </summary>
		public string DrugChangeReasonName { get; set; }

		public string DrugChangeComment
		{
			get { return _drugChangeComment;}
			set
			{
				_drugChangeComment = value;
				ChangeState();
			}
		}

		public string DrugChangeGrlsRef
		{
			get { return _drugChangeGrlsRef; }
			set
			{
				_drugChangeGrlsRef = value;
				ChangeState();
			}
		}

		public string RequestProperties
		{
			get { return _requestProperties; }
			set
			{
				// SetState compares old and new values before the field is overwritten, so
				// assigning the same value leaves the state unchanged.
				this.SetState(_requestProperties, value);
				_requestProperties = value;
			}
		}

		public string AddCharacteristicInfoReason
		{
			// The stored reason is exposed only while MustSpecifyCharacteristic holds; otherwise
			// an empty string is returned, though the field keeps its value.
			get { return MustSpecifyCharacteristic ? _addCharacteristicInfoReason : string.Empty; }
			set
			{
				this.SetState(value, _addCharacteristicInfoReason);
				_addCharacteristicInfoReason = value;
			}
		}

		/// <summary>
		/// True only when a TRU is set and at least one characteristic is marked manual; a null
		/// Characteristics list counts as false.
		/// </summary>
		public bool MustSpecifyCharacteristic => HasTru && Characteristics?.Any(p => p.IsManual) == true;

		public bool HasCharacteristic => Characteristics?.Any() == true;

		public bool HasDeletedCharacteristic { get; set; }

		/// <summary>
		/// Unlike ChangeState, this switches to Changed from any state except Added and Deleted,
		/// and only when the values differ by Equals; for example, setting EnumId from 3 to 3
		/// changes nothing.
		/// </summary>
		private void SetState<T>(T oldValue, T newValue)
		{
			if (!Equals(oldValue, newValue) && State != UnitState.Added && State != UnitState.Deleted)
			{
				_state = UnitState.Changed;
			}
		}

		[DataMember(Name = "EnumId")]
		public int EnumId
		{
			get { return _enumId; }
			set
			{
				this.SetState(_enumId, value);
				_enumId = value;
			}
		}

		/// <summary>
		/// Полный код и имя позиции классификатора.
		/// Для совместимости.
		/// </summary>
		public string OkpdDisplayName
		{
			get
			{
				if (!NodeId.HasValue)
				{
					return string.Empty;
				}

				// Empty when NodeId is null; otherwise a null code or name is shown as empty, as
				// in "[] Name".
				return $"[{Code ?? string.Empty}] {NodeName ?? string.Empty}";
			}
		}

		public string ClasificatorDisplayName
		{
			get
			{
				// A TRU, when set, takes precedence over the OKPD node for display.
				if (TruId.HasValue)
				{
					return TruDisplayName;
				}

				return OkpdDisplayName;
			}
		}

		public int? TruId { get; set; }

		public string TruName { get; set; }

		public string TruCode { get; set; }

		public string TruDisplayName
		{
			get
			{
				if (!HasTru)
				{
					return string.Empty;
				}

				return $"[{TruCode ?? string.Empty}] {TruName ?? string.Empty}";
			}
		}

		public bool HasTru
		{
			get { return TruId.HasValue; }
		}

		#endregion

		#region ISerializable methods

		// deserialize from stream

		public OrderPosition(Stream stream)
		{
			// The first byte is a presence mask written by Write: 0x01 id, 0x02 name, 0x04 node
			// id, 0x08 node name, 0x10 recipient name, 0x20 substantiation text, 0x40 code, 0x80
			// comment. For example a mask of 0x03 means only id and name follow among the optional
			// fields.
			byte[] nulls = new byte[1];

			BinaryReader reader = new BinaryReader(stream);
			nulls[0] = reader.ReadByte();

			if ((nulls[0] & 0x01) != 0)
				_id = reader.ReadInt32();

			if ((nulls[0] & 0x02) != 0)
				_name = reader.ReadString();

			// Quantity, price, sum and recipient id are always present, so they are read
			// unconditionally between the optional fields, in exactly Write's order.
			_quantity = reader.ReadDecimal();
			_price = reader.ReadDecimal();
			_sum = reader.ReadDecimal();

			if ((nulls[0] & 0x04) != 0)
				_nodeId = reader.ReadInt32();

			if ((nulls[0] & 0x08) != 0)
				_nodeName = reader.ReadString();

			_recipientId = reader.ReadInt32();

			if ((nulls[0] & 0x10) != 0)
				_recipientName = reader.ReadString();

			if ((nulls[0] & 0x20) != 0)
				_substantiationText = reader.ReadString();

			if ((nulls[0] & 0x40) != 0)
				_code = reader.ReadString();

			if ((nulls[0] & 0x80) != 0)
				_comment = reader.ReadString();

			_usedInCompetitions = reader.ReadBoolean();

			int count = reader.ReadInt32();
			// Each nested list is an Int32 count followed by its items, and each item reads itself
			// from the same stream; a count of 0 or less reads nothing.
			for (; count > 0; --count)
				_plan.Add(new PlacingPlan(stream));

			count = reader.ReadInt32();
			for (; count > 0; --count)
				_properties.Add(new PositionProperty(stream));

			count = reader.ReadInt32();
			for (; count > 0; --count)
				_substantiations.Add(new SubstantiationSourceMessage(stream));

			// The stored state is restored as is, so a round trip keeps Added, Changed or Deleted.
			_state = (UnitState) reader.ReadInt32();

			count = reader.ReadInt32();
			for (; count > 0; --count)
				_errors.Add(reader.ReadString());

			// A boolean flag precedes each of these two optional values.
			if (reader.ReadBoolean())
				_mnnCatalogItem = new MnnCatalogItem(reader);

			if (reader.ReadBoolean())
				_catalogMnnName = reader.ReadString();

			// These trailing strings are always written, with null written as empty, so they come
			// back as empty strings rather than null.
			_OKVEDId = reader.ReadInt32();
			_OKVEDCode = reader.ReadString();
			_OKVEDName = reader.ReadString();
			DrugChangeReasonName = reader.ReadString();
			_drugChangeGrlsRef = reader.ReadString();
			_drugChangeComment = reader.ReadString();
		}

		/// <summary>
		/// Reads columns by position 0 to 12, so the query must return id, name, quantity, price,
		/// sum, node id, node name, code, recipient id, recipient name, substantiation,
		/// used-in-competitions and comment in that order; null columns leave the field at its
		/// default.
		/// </summary>
		public OrderPosition(DbDataReader reader)
		{
			if (!reader.IsDBNull(0)) _id = reader.GetInt32(0);
			if (!reader.IsDBNull(1)) _name = reader.GetString(1);
			if (!reader.IsDBNull(2)) _quantity = reader.GetDecimal(2);
			if (!reader.IsDBNull(3)) _price = reader.GetDecimal(3);
			if (!reader.IsDBNull(4)) _sum = reader.GetDecimal(4);
			if (!reader.IsDBNull(5)) _nodeId = reader.GetInt32(5);
			if (!reader.IsDBNull(6)) _nodeName = reader.GetString(6);
			if (!reader.IsDBNull(7)) _code = reader.GetString(7);
			if (!reader.IsDBNull(8)) _recipientId = reader.GetInt32(8);
			if (!reader.IsDBNull(9)) _recipientName = reader.GetString(9);
			if (!reader.IsDBNull(10)) _substantiationText = reader.GetString(10);
			if (!reader.IsDBNull(11)) _usedInCompetitions = reader.GetBoolean(11);
			if (!reader.IsDBNull(12)) _comment = reader.GetString(12);
		}

		// serialize into stream
		public void Write(Stream stream)
		{
			// Catalog flags, TRU data, characteristics, EnumId, RequestProperties and
			// HasNumericAmount are not part of this format and are lost in a stream round trip.
			byte[] nulls = new byte[1];

			if (_id != null) nulls[0] |= 0x01;
			if (_name != null) nulls[0] |= 0x02;
			if (_nodeId != null) nulls[0] |= 0x04;
			if (_nodeName != null) nulls[0] |= 0x08;
			if (_recipientName != null) nulls[0] |= 0x10;
			if (_substantiationText != null) nulls[0] |= 0x20;
			// The code bit is set only for a non-empty code, so an empty code is not written and
			// reads back as null.
			if (!string.IsNullOrEmpty(_code)) nulls[0] |= 0x40;
			if (_comment != null) nulls[0] |= 0x80;

			// The writer is not disposed, so the caller's stream stays open after writing.
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write(nulls[0]);

			if (_id != null) writer.Write((int)_id);
			if (_name != null) writer.Write(_name);

			writer.Write(_quantity);
			writer.Write(_price);
			writer.Write(_sum);

			if (_nodeId != null) writer.Write((int)_nodeId);
			if (_nodeName != null) writer.Write(_nodeName);

			writer.Write(_recipientId);

			if (_recipientName != null) writer.Write(_recipientName);
			if (_substantiationText != null) writer.Write(_substantiationText);
			if (!string.IsNullOrEmpty(_code)) writer.Write(_code);
			if (_comment != null) writer.Write(_comment);

			writer.Write(_usedInCompetitions);

			// Nested items write themselves straight to the stream between the writer's own calls,
			// and the Stream constructor reads them back in the same order.
			writer.Write(_plan.Count);
			for (int i = 0; i < _plan.Count; ++i)
				_plan[i].Write(stream);

			writer.Write(_properties.Count);
			for (int i = 0; i < _properties.Count; ++i)
				_properties[i].Write(stream);

			writer.Write(_substantiations.Count);
			for (int i = 0; i < _substantiations.Count; ++i)
				_substantiations[i].Write(stream);

			writer.Write((Int32) _state);

			writer.Write(_errors.Count);
			for (int i = 0; i < _errors.Count; ++i)
				writer.Write(_errors[i]);

			// Writes a presence flag before the optional MNN item and catalog MNN name, matching
			// the boolean checks on the reading side.
			writer.Write(_mnnCatalogItem != null);
			if (_mnnCatalogItem != null) _mnnCatalogItem.Write(writer);

			writer.Write(_catalogMnnName != null);
			if (_catalogMnnName != null) writer.Write(_catalogMnnName);

			writer.Write(_OKVEDId);
			writer.Write(_OKVEDCode ?? string.Empty);
			writer.Write(_OKVEDName ?? string.Empty);
			writer.Write(DrugChangeReasonName ?? string.Empty);
			writer.Write(_drugChangeGrlsRef ?? string.Empty);
			writer.Write(_drugChangeComment ?? string.Empty);
		}

		#endregion
	}
}
