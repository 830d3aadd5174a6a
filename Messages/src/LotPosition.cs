/*
 * Holds one position of an order lot: its name, quantity, prices, catalogue group, recipient,
 * OKVED and drug and TRU data, extra properties and characteristics, plus a lifecycle state. Most
 * public setters write their backing field and then call ChangeState, and HasChanges combines that
 * state with the dirty flags of the nested properties and characteristics. A position is built
 * empty, from a DataRow, or from a binary stream, and the stream constructor must read fields in
 * exactly the order Write emits them. SetCatalogGroup and SetOKVED copy catalogue data in and may
 * rebuild the property list from the catalogue item.
 */
using System;
using System.Linq;
using System.Data;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.IO;
using Velvotra.Common;
using Velvotra.Serialization;
using Velvotra.Messages.Catalog;
using Velvotra.Messages.Entities;

namespace Velvotra.Messages
{
    /// <summary>
    /// Both the private backing fields and the public properties are data members under different
    /// names, so a data-contract payload carries most values twice; renaming either member changes
    /// that payload.
    /// </summary>
    [DataContract]
    public class LotPosition : ISerializable
    {
        [DataMember(Name = "_plan")]
        private List<PlacingPlan> _plan = new List<PlacingPlan>();

        /// <summary>
        /// Read by HasChanges. Only the parameterless constructor sets Added and only Delete sets
        /// Deleted; the DataRow and stream constructors never assign it, so it keeps the enum's
        /// default there.
        /// </summary>
        [DataMember(Name = "_state")]
        private UnitState _state;

        [DataMember(Name = "_id")]
        private int? _id;
        /// <summary>
        /// Setters of this form store the value and then call ChangeState; the constructors write
        /// backing fields directly so that loading data does not itself count as a change.
        /// </summary>
        [DataMember(Name = "ID")]
        public int? ID
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
                ChangeState();
            }
        }

        [DataMember(Name = "_name")]
        private string _name;
        [DataMember(Name = "Name")]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                ChangeState();
            }
        }

        [DataMember(Name = "_quantity")]
        private decimal _quantity;
        [DataMember(Name = "Quantity")]
        public decimal Quantity
        {
            get
            {
                return _quantity;
            }
            set
            {
                _quantity = value;
                ChangeState();
            }
        }

        [DataMember(Name = "_price")]
        private decimal _price;
        [DataMember(Name = "Price")]
        public decimal Price
        {
            get
            {
                return _price;
            }
            set
            {
                // The field stores what MathUtils.Round returns for two decimal places, not the
                // raw value passed in.
                _price = Velvotra.Common.MathUtils.Round(value, 2);
                ChangeState();
            }
        }

        [DataMember(Name = "_sum")]
        private decimal _sum;
        [DataMember(Name = "Sum")]
        public decimal Sum
        {
            get
            {
                return _sum;
            }
            set
            {
                // Sum is stored as given after the same two-place rounding; nothing in this class
                // computes it from Quantity and Price.
                _sum = Velvotra.Common.MathUtils.Round(value, 2);
                ChangeState();
            }
        }

        [DataMember(Name = "_nodeId")]
        private int? _nodeId;
        /// <summary>
        /// Set by SetCatalogGroup; whether it has a value also decides whether SetOKVED rebuilds
        /// the property list.
        /// </summary>
        [DataMember(Name = "NodeId")]
        public int? NodeId
        {
            get
            {
                return _nodeId;
            }
            set
            {
                _nodeId = value;
                ChangeState();
            }
        }

        [DataMember(Name = "_nodeName")]
        private string _nodeName;
        [DataMember(Name = "NodeName")]
        public string NodeName
        {
            get
            {
                return _nodeName;
            }
            set
            {
                _nodeName = value;
                ChangeState();
            }
        }

        [DataMember(Name = "_code")]
        private string _code;
        [DataMember(Name = "Code")]
        public string Code
        {
            get
            {
                return _code;
            }
            set
            {
                _code = value;
                ChangeState();
            }
        }

        [DataMember(Name = "_recipientId")]
        private int? _recipientId;
        [DataMember(Name = "RecipientId")]
        public int? RecipientId
        {
            get
            {
                return _recipientId;
            }
            set
            {
                _recipientId = value;
                ChangeState();
            }
        }

        [DataMember(Name = "_recipientName")]
        private string _recipientName;
        [DataMember(Name = "RecipientName")]
        public string RecipientName
        {
            get
            {
                return _recipientName;
            }
            set
            {
                _recipientName = value;
                ChangeState();
            }
        }

        [DataMember(Name = "_catalogType")]
        private int _catalogType;
        [DataMember(Name = "CatalogType")]
        public int CatalogType
        {
            get { return _catalogType; }
            // This setter does not call ChangeState, so changing CatalogType alone does not make
            // HasChanges true.
            set { _catalogType = value; }
        }

        #region ОКВЭД
        /// <summary>
        /// The field name and its data member name differ from the OKVEDId property name; both
        /// names are serialized, so keep them as they are.
        /// </summary>
        [DataMember(Name = "_OKBED_id")]
        private Nullable<int> _OKBED_id;
        [DataMember(Name="OKVEDId")]
        public int? OKVEDId
        {
            get
            {
                return _OKBED_id;
            }
            set
            {
                _OKBED_id = value;
                ChangeState();            
            }
        }

        [DataMember(Name = "_OKVEDName")]
        private string _OKVEDName;
        [DataMember(Name = "OKVEDName")]
        public string OKVEDName
        {
            get
            {
                return _OKVEDName;
            }
            set
            {
                _OKVEDName = value;
                ChangeState();
            }
        }


        [DataMember(Name = "_enumOKEU_id")]
        private Nullable<int> _enumOKEU_id;
        [DataMember(Name="EnumOKEUId")]
        public int? EnumOKEUId
        {
            get
            {
                return _enumOKEU_id;
            }
            set
            {
                _enumOKEU_id = value;
                ChangeState();
            }
        }

        [DataMember(Name = "_codeOKVED")]
        private string _codeOKVED;
        /// <summary>
        /// код ОКВЭД
        /// </summary>
        [DataMember(Name="CodeOKVED")]
        public string CodeOKVED
        {
            get
            {
                return _codeOKVED;
            }
            set
            {
                _codeOKVED = value;
                ChangeState();
            }
        }
        #endregion ОКВЭД

        [DataMember(Name = "_properties")]
		private List<PositionProperty> _properties = new List<PositionProperty>();

        /// <summary>
        /// The empty private setter ignores anything assigned; the list contents travel through the
        /// _properties data member instead.
        /// </summary>
        [DataMember(Name = "Properties")]
        public List<PositionProperty> Properties
        {
            get { return _properties; }
            private set { }
        }

        [DataMember(Name = "_substantiations")]
        private List<SubstantiationSourceMessage> _substantiations = new List<SubstantiationSourceMessage>();

        [DataMember(Name = "_mustSpecifyDrugPackage")]
        private bool _mustSpecifyDrugPackage;
        /// <summary>
        /// Указывать форму выпуска
        /// </summary>
        [DataMember(Name = "MustSpecifyDrugPackage")]
        public bool MustSpecifyDrugPackage
        {
            get { return _mustSpecifyDrugPackage; }
            set
            {
                _mustSpecifyDrugPackage = value;
                ChangeState();
            }
        }

        /// <summary>
        /// Starts as an empty string, which is what remains when the DataRow has no matching
        /// column.
        /// </summary>
        [DataMember(Name = "_specifyDrugPackageReason")]
        private string _specifyDrugPackageReason=string.Empty;
        /// <summary>
        /// Обоснование невозможности указать форму выпуска
        /// </summary>
        [DataMember(Name = "SpecifyDrugPackageReason")]
        public string SpecifyDrugPackageReason
        {
            get 
            {
                return _specifyDrugPackageReason; 
            }
            set 
            { 
                _specifyDrugPackageReason = value;
                ChangeState();
            }
        }

        [DataMember(Name = "_catalogMnnName")]
        private string _catalogMnnName = string.Empty;
        /// <summary>
        /// МНН из справочника
        /// </summary>
        [DataMember(Name = "CatalogMnnName")]
        public string CatalogMnnName
        {
            get
            {
                return _catalogMnnName;
            }
            set
            {
                _catalogMnnName = value;
                ChangeState();
            }
        }

        /// <summary>
        /// ТРУ из справочника
        /// </summary>
        [DataMember(Name = "CatalogTRUId")]
        public int? CatalogTRUId
        {
            get
            {
                return this._catalogTRUId;
            }
            set
            {
                this._catalogTRUId = value;
                ChangeState();
            }
        }

        [DataMember(Name = "_catalogTRUId")]
        private int? _catalogTRUId;

        [DataMember(Name = "_addCharacteristicInfoReason")]
        private string _addCharacteristicInfoReason = string.Empty;

        [DataMember(Name = "AddCharacteristicInfoReason")]
        public string AddCharacteristicInfoReason
        {
            get
            {
                return this._addCharacteristicInfoReason;
            }
            set
            {
                this._addCharacteristicInfoReason = value;
                ChangeState();
            }
        }

        [DataMember(Name = "_truCode")]
        private string _truCode = string.Empty;
        [DataMember(Name = "TRUCode")]
        public string TRUCode
        {
            get
            {
                return this._truCode;
            }
            set
            {
                this._truCode = value;
                ChangeState();
            }
        }

        [DataMember(Name = "_truName")]
        private string _truName = string.Empty;
        [DataMember(Name = "TRUName")]
        public string TRUName
        {
            get
            {
                return this._truName;
            }
            set
            {
                this._truName = value;
                ChangeState();
            }
        }


        [DataMember(Name = "_jnvlpId")]
        private int? _jnvlpId;
        /// <summary>
        /// айди ЖНВЛП из бд из справочника
        /// </summary>
        [DataMember(Name = "CatalogJnvlpId")]
        public int? CatalogJnvlpId
        {
            get
            {
                return _jnvlpId;
            }
            set
            {
                _jnvlpId = value;
                ChangeState();
            }
        }

        [DataMember(Name = "_jnvlpName")]
        private string _jnvlpName = string.Empty;
        /// <summary>
        /// имя ЖНВЛП из бд 
        /// </summary>
        [DataMember(Name = "CatalogJnvlpName")]
        public string CatalogJnvlpName
        {
            get
            {
                return _jnvlpName;
            }
            set
            {
                _jnvlpName = value;
                ChangeState();
            }
        }

        [DataMember(Name = "_isJnvlp")]
        private bool? _isJnvlp;
        /// <summary>
        /// признак жнвлп. null - в заявке нечего не указано, да - жнвлп, нет - не жнвлп
        /// </summary>
        [DataMember(Name = "IsJNVLP")]
        public bool? IsJNVLP
        {
            get
            {
                return _isJnvlp;
            }
            set
            {
                _isJnvlp = value;
                ChangeState();
            }
        }

        [DataMember(Name = "_characteristics")]
        private List<TruCharacteristic> _characteristics = new List<TruCharacteristic>();
        /// <summary>
        /// As with Properties, assignments are ignored; FillCharacteristics is the way to replace
        /// the whole list.
        /// </summary>
        [DataMember(Name = "Characteristics")]
        public List<TruCharacteristic> Characteristics
        {
            get
            {
                return _characteristics;
            }
            private set { }
        }

        /// <summary>
        /// Not a data member, so it travels only through the binary Write and stream constructor.
        /// </summary>
        private int? _mnnId;
        /// <summary>
        /// мнн из справочника
        /// </summary>
        public int? MnnId
        {
            get
            {
                return _mnnId;
            }
            set
            {
                _mnnId = value;
                ChangeState();
            }
        }

        /// <summary>
        /// является ли мнн ручным
        /// </summary>
        public bool IsManualMnn
        {
            get
            {
                // Derived only from _mnnId: an MNN counts as manual whenever no catalogue id is
                // set.
                return _mnnId.HasValue ? false : true;
            }
        }

        /// <summary>
        /// Defaults to true and, like _mnnId, is carried only by the binary format.
        /// </summary>
        private bool _hasNumericAmount = true;
        public bool HasNumericAmount
        {
            get { return _hasNumericAmount; }
            set
            {
                this._hasNumericAmount = value;
                ChangeState();
            }
        }

        /// <summary>
        /// A new position starts as Added, which ChangeState never overwrites, so it reports
        /// HasChanges until its owner changes the state.
        /// </summary>
        public LotPosition()
        {
            _state = UnitState.Added;
        }

        /// <summary>
        /// Columns read before the optional block must exist and hold non-null values of the cast
        /// type; a DBNull value makes the cast throw InvalidCastException.
        /// </summary>
        public LotPosition(DataRow row)
        {
            _id = (int)row["Order_Pos_Id"];
            _name = (string)row["Name_Pos"];
            _quantity = (decimal)row["Quantity"];
            _price = (decimal)row["MaxPrice"];
            _sum = (decimal)row["Summ"];
            _nodeId = (int)row["Node_Id"];
            _nodeName = (string)row["Node_Name"];
            _code = (string)row["Code"];
            _recipientId = (int)row["Recipient_Id"];
            _recipientName = (string)row["Recipient_Name"];
            _OKBED_id = (int)row["OKBED_id"];
            _enumOKEU_id = (int)row["EnumOKEU_id"];
            // Each remaining column is read only when the table contains it, so older result sets
            // without these columns still load.
            if (row.Table.Columns.Contains("MustSpecifyDrugPackage"))
                this._mustSpecifyDrugPackage = (bool)row["MustSpecifyDrugPackage"];
            if (row.Table.Columns.Contains("SpecifyDrugPackageReason"))
                this._specifyDrugPackageReason = (string)row["SpecifyDrugPackageReason"];
            if (row.Table.Columns.Contains("CatalogMnnName"))
                this._catalogMnnName = (string)row["CatalogMnnName"];
            if (row.Table.Columns.Contains("CatalogTRU_Id"))
                this._catalogTRUId = (int)row["CatalogTRU_Id"];
            if (row.Table.Columns.Contains("AddCharacteristicInfoReason"))
                this._addCharacteristicInfoReason = (string)row["AddCharacteristicInfoReason"];
            // TRUCode and TRUName go through their setters, so they also call ChangeState, unlike
            // the other columns, which are written to fields.
            if (row.Table.Columns.Contains("TRUCode"))
                this.TRUCode = (string)row["TRUCode"];
            if (row.Table.Columns.Contains("TRUName"))
                this.TRUName = (string)row["TRUName"];
            if (row.Table.Columns.Contains("CatalogJNVLP_Id"))
                this._jnvlpId = (int)row["CatalogJNVLP_Id"];
            if (row.Table.Columns.Contains("JNVLPName"))
                this._jnvlpName = (string)row["JNVLPName"];
            if (row.Table.Columns.Contains("IsJNVLP"))
                this._isJnvlp = (bool)row["IsJNVLP"];
            if (row.Table.Columns.Contains("CatalogMnnId"))
                this._mnnId = (int)row["CatalogMnnId"];
            // Convert.ToBoolean also accepts numeric columns, for example 1 gives true and 0 gives
            // false.
            if (row.Table.Columns.Contains("HasNumericAmount"))
                this._hasNumericAmount = Convert.ToBoolean(row["HasNumericAmount"]);
        }

        /// <summary>
        /// Only Unchanged moves to Changed: Added stays Added and Deleted stays Deleted, so editing
        /// a deleted position does not undo the deletion.
        /// </summary>
        private void ChangeState()
        {
            if (_state == UnitState.Unchanged)
                _state = UnitState.Changed;
        }

        /// <summary>
        /// Overwrites any state, including Added.
        /// </summary>
        public void Delete()
        {
            _state = UnitState.Deleted;
        }

        /// <summary>
        /// The three setters each call ChangeState; the property list is then replaced by fresh
        /// copies of the group's properties, discarding values entered earlier.
        /// </summary>
        public void SetCatalogGroup(CatalogItem group)
        {
            this.NodeId = group.Id;
            this.NodeName = group.Name;
            this.Code = group.Code;

            var self = (LotPosition)this;
            self.FillPropertiesFromCatalogItem(group);
        }

        /// <summary>
        /// The three OKVED setters each mark the position changed whether or not the property list
        /// is rebuilt below.
        /// </summary>
        public void SetOKVED(CatalogItem item)
        {
            this.OKVEDId = item.Id;
            this.OKVEDName = item.Name;
            this.CodeOKVED = item.Code;

            var self = (LotPosition)this;
            // Setting OKVED fills the property list only when no catalogue group is set, so the
            // group's properties and their entered values are kept.
            if (!this.NodeId.HasValue)
                self.FillPropertiesFromCatalogItem(item);
        }

        /// <summary>
        /// True when the position's own state is anything but Unchanged, or when any property or
        /// characteristic reports a change; the first match ends the check.
        /// </summary>
        [DataMember(Name = "HasChanges")]
        public bool HasChanges
        {
            get
            {
                if (_state != UnitState.Unchanged)
                    return true;

                bool isPropsDirty = _properties.Any(prop => prop.HasChanges);
                if (isPropsDirty)
                    return true;

				// A characteristic counts as changed either through its IsChanged flag or through
				// a ValueState other than DataRowState.Unchanged.
				bool isCharacteristicsDirty = _characteristics.Any(prop => prop.IsChanged || prop.ValueState != DataRowState.Unchanged);
                if (isCharacteristicsDirty)
                    return true;
				
				return false;
            }
            // Present so the value can be serialized; any value read back is ignored and the
            // getter recomputes it.
            private set { }
        }

        /// <summary>
        /// Stores the caller's list reference, so later changes to that list show up here; it does
        /// not call ChangeState.
        /// </summary>
        public void FillCharacteristics(List<TruCharacteristic> characteristics)
        {
            this._characteristics = characteristics;
        }

        /// <summary>
        /// Clears the list first, then adds one new PositionProperty per catalogue property with
        /// the same ID, Name and Type, null as the fourth argument, and the same enum items; an
        /// item with no properties leaves the list empty.
        /// </summary>
        private void FillPropertiesFromCatalogItem(CatalogItem catalogItem)
        {
            _properties.Clear();
            foreach (PositionProperty prop in catalogItem.Properties)
            {
                PositionProperty newProp = new PositionProperty(prop.ID, prop.Name, prop.Type, null);
                newProp.Enums.AddRange(prop.Enums);
                _properties.Add(newProp);
            }
        }

        /// <summary>
        /// The reader is not disposed, so the stream stays open for the nested PositionProperty and
        /// TruCharacteristic constructors that read from it in turn.
        /// </summary>
        public LotPosition(Stream stream)
        {
            var reader = new BinaryReader(stream);
            // A boolean presence flag precedes each optional value; the value is read only when
            // the flag is true, otherwise the field stays null.
            if (reader.ReadBoolean())
                _id = reader.ReadInt32();
            _name = reader.ReadString();
            _quantity = reader.ReadDecimal();
            _price = reader.ReadDecimal();
            _sum = reader.ReadDecimal();
            if (reader.ReadBoolean())
                _nodeId = reader.ReadInt32();
            // Write emits false for both null and empty strings, so an empty node name comes back
            // as null.
            if (reader.ReadBoolean())
                _nodeName = reader.ReadString();
            if (reader.ReadBoolean())
                _code = reader.ReadString();
            if (reader.ReadBoolean())
                _OKBED_id = reader.ReadInt32();
            if (reader.ReadBoolean())
                _OKVEDName = reader.ReadString();
            if (reader.ReadBoolean())
                _codeOKVED = reader.ReadString();
            if (reader.ReadBoolean())
                _enumOKEU_id = reader.ReadInt32();
            if (reader.ReadBoolean())
                _recipientId = reader.ReadInt32();
            if (reader.ReadBoolean())
                _recipientName = reader.ReadString();

            // A count is read first, then that many properties, each reading its own fields from
            // the same stream; a zero or negative count adds none.
            for (int propsCount = reader.ReadInt32(); propsCount > 0; propsCount--)
            {
                _properties.Add(new PositionProperty(stream));
            }

            // From here on the order must stay identical to the second half of Write.
            _catalogType = reader.ReadInt32();
            this._mustSpecifyDrugPackage = reader.ReadBoolean();
            // These strings are always present in the stream because Write replaces null with an
            // empty string, so a null value comes back as an empty string.
            this._specifyDrugPackageReason = reader.ReadString();
            this._catalogMnnName = reader.ReadString();
            if (reader.ReadBoolean())
                this._catalogTRUId = reader.ReadInt32();
            this._addCharacteristicInfoReason = reader.ReadString();
            this._truCode = reader.ReadString();
            this._truName = reader.ReadString();
            if (reader.ReadBoolean())
                this._jnvlpId = reader.ReadInt32();
            this._jnvlpName = reader.ReadString();
            if (reader.ReadBoolean())
                this._isJnvlp = reader.ReadBoolean();
            // Characteristics follow the same count-then-items pattern as the properties above.
            for (int propsCount = reader.ReadInt32(); propsCount > 0; propsCount--)
            {
                _characteristics.Add(new TruCharacteristic(stream));
            }
            if (reader.ReadBoolean())
                this._mnnId = reader.ReadInt32();
            // The last field of the format; any field appended to Write must also be read after
            // this line.
            this._hasNumericAmount = reader.ReadBoolean();
        }

		/// <summary>
		/// Записывает позицию заявки в поток
		/// </summary>
        public void Write(Stream stream)
        {
            // The writer is not disposed, leaving the stream open for the caller and for the
            // nested Write calls on properties and characteristics.
            var writer = new BinaryWriter(stream);
            writer.Write(_id.HasValue);
            if (_id.HasValue)
                writer.Write(_id.Value);
            // Written with no presence flag, so Name must be non-null here; BinaryWriter.Write
            // throws ArgumentNullException for a null string.
            writer.Write(_name);
            writer.Write(_quantity);
            writer.Write(_price);
            writer.Write(_sum);
            writer.Write(_nodeId.HasValue);
            if (_nodeId.HasValue)
                writer.Write(_nodeId.Value);
            // An empty string is written as absent, for example a NodeName of "" writes only false
            // and is read back as null.
            writer.Write(!string.IsNullOrEmpty(_nodeName));
            if (!string.IsNullOrEmpty(_nodeName))
                writer.Write(_nodeName);
            writer.Write(!string.IsNullOrEmpty(_code));
            if (!string.IsNullOrEmpty(_code))
                writer.Write(_code);
            writer.Write(_OKBED_id.HasValue);
            if (_OKBED_id.HasValue)
                writer.Write(_OKBED_id.Value);
            writer.Write(!string.IsNullOrEmpty(_OKVEDName));
            if (!string.IsNullOrEmpty(_OKVEDName))
                writer.Write(_OKVEDName);
            writer.Write(!string.IsNullOrEmpty(_codeOKVED));
            if (!string.IsNullOrEmpty(_codeOKVED))
                writer.Write(_codeOKVED);
            writer.Write(_enumOKEU_id.HasValue);
            if (_enumOKEU_id.HasValue)
                writer.Write(_enumOKEU_id.Value);
            writer.Write(_recipientId.HasValue);
            if (_recipientId.HasValue)
                writer.Write(_recipientId.Value);
            writer.Write(!string.IsNullOrEmpty(_recipientName));
            if (!string.IsNullOrEmpty(_recipientName))
                writer.Write(_recipientName);

            // Writes the count before the items so the reader knows how many PositionProperty
            // records follow.
            writer.Write(_properties.Count);
            for (int i = 0; i < _properties.Count; i++)
            {
                _properties[i].Write(stream);
            }

            writer.Write(_catalogType);

            writer.Write(this._mustSpecifyDrugPackage);
            // The drug, TRU and JNVLP strings are always written, with null replaced by an empty
            // string, so they need no presence flag.
            writer.Write(this._specifyDrugPackageReason ?? string.Empty);
            writer.Write(this._catalogMnnName ?? string.Empty);
            writer.Write(this._catalogTRUId.HasValue);
            if (this._catalogTRUId.HasValue)
                writer.Write(this._catalogTRUId.Value);
            writer.Write(this._addCharacteristicInfoReason ?? string.Empty);
            writer.Write(this._truCode ?? string.Empty);
            writer.Write(this._truName ?? string.Empty);
            writer.Write(this._jnvlpId.HasValue);
            if (this._jnvlpId.HasValue)
                writer.Write(this._jnvlpId.Value);
            writer.Write(this._jnvlpName ?? string.Empty);
            // The three-state IsJNVLP uses two booleans: has a value, then the value, so null,
            // true and false all survive a round trip.
            writer.Write(this._isJnvlp.HasValue);
            if (this._isJnvlp.HasValue)
                writer.Write(this._isJnvlp.Value);
            writer.Write(this._characteristics.Count);
            for (int i = 0; i < _characteristics.Count; i++)
            {
                _characteristics[i].Write(stream);
            }
            writer.Write(this._mnnId.HasValue);
            if (this._mnnId.HasValue)
                writer.Write(this._mnnId.Value);
            // Must remain the final value so that it matches the final read in the stream
            // constructor.
            writer.Write(this._hasNumericAmount);
        }
    }
}
