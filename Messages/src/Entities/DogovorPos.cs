/*
 * Holds one contract line item: its classifier node, enumeration, amounts, date and a UnitState
 * change marker that callers move through Delete, SetChanged, SetUnchanged and AcceptChanges. New
 * rows come from the id constructors, while the stream constructor and Write carry a row, state
 * included, across a binary boundary. Every backing field and its public property both carry
 * DataMember, so a data-contract serializer emits each value twice, under the field name and under
 * the property name. The OKDP/OKPD code and name properties are not stored at all but derived on
 * read from CatalogType and the node fields.
 */
namespace Velvotra.Messages.Entities
{
    using Serialization;
    using System;
    using System.IO;
    using System.Runtime.Serialization;
    using ISerializable = Velvotra.Serialization.ISerializable;

    /// <summary>
    /// Contract line item with a classifier node, amounts and a change state. The binary layout of
    /// Write and the stream constructor must stay in the same field order.
    /// </summary>
    [DataContract]
    public class DogovorPos : ISerializable
    {
        /// <summary>
        /// Leaves every field at its initializer (Id and DogovorId -1, strings empty,
        /// HasNumericAmount true), Characteristic null and State at the enum's default value;
        /// CreateCopy relies on this before overwriting everything.
        /// </summary>
        public DogovorPos()
        {
        }

        /// <summary>
        /// A new line item starts in the Added state so that it is later inserted rather than
        /// updated.
        /// </summary>
        public DogovorPos(int id, int dogovorId, bool forExecution)
        {
            // Only the ids and the execution flag are set; all other fields keep their
            // initializers, so for example NamePos is an empty string and NodeId is 0, which makes
            // NodeFullName report that no plan line is chosen.
            _id = id;
            _dogovorId = dogovorId;
            _forExecution = forExecution;
            this.State = UnitState.Added;
        }

        /// <summary>
        /// Builds an execution line from an existing plan line: the source Id becomes PosId,
        /// ForExecution is forced to true, CatalogType is forced to OKPD, and the copy is marked Added
        /// under the given id.
        /// </summary>
        public DogovorPos(int id, DogovorPos pos)
        {
            _id = id;
            _dogovorId = pos.DogovorId;
            _namePos = pos.NamePos;
            _nodeId = pos.NodeId;
            _nodeCode = pos.NodeCode;
            _nodeName = pos.NodeName;
            _enumId = pos.EnumId;
            _enumCode = pos.EnumCode;
            _enumName = pos.EnumName;
            _maxPrice = pos.MaxPrice;
            _quantity = pos.Quantity;
            _summ = pos.Summ;
            _comment = pos.Comment;
            this._forExecution = true;
            // The source row's Id becomes the link back to it; if that Id is 0 the link is lost on
            // a binary round trip, because 0 is read back as a null PosId.
            this._posId = pos.Id;
            _date = pos.Date;
            _identicalPlaceNamesCode = pos.IdenticalPlaceNamesCode;
            _identicalPlaceNames = pos.IdenticalPlaceNames;
            // Because the type is forced to OKPD, CodeOkpd and NameOkpd of the copy return the
            // copied node code and name, while CodeOkdp and NameOkdp return empty strings even if
            // the source was an OKDP row.
            _catalogType = (int)CatalogMetaType.OKPD;
            // HasNumericAmount is set to true instead of copied from pos, and Characteristic is
            // not copied at all, so the new line starts with a null Characteristic.
            _hasNumericAmount = true;
            this.State = UnitState.Added;
        }

        /// <summary>
        /// Reads fields in exactly the order Write emits them, State included, so a deserialized
        /// row keeps its pending insert, update or delete marker; strings come from ReadString and
        /// are never null afterwards.
        /// </summary>
        public DogovorPos(Stream stream)
        {
            var reader = new BinaryReader(stream);

            _id = reader.ReadInt32();
            _dogovorId = reader.ReadInt32();
            _namePos = reader.ReadString();
            _nodeId = reader.ReadInt32();
            _nodeCode = reader.ReadString();
            _nodeName = reader.ReadString();
            _enumId = reader.ReadInt32();
            _enumCode = reader.ReadString();
            _enumName = reader.ReadString();
            _maxPrice = reader.ReadDecimal();
            _quantity = reader.ReadDecimal();
            _summ = reader.ReadDecimal();
            _comment = reader.ReadString();
            _forExecution = reader.ReadBoolean();
            _posId = reader.ReadInt32();
            // Zero on the stream stands for a null PosId, matching Write's "?? 0"; a real PosId of
            // 0 therefore reads back as null.
            if (_posId == 0)
                _posId = null;
            // Only the tick count is stored, so the DateTime.Kind of the original value is not
            // kept and a read date always comes back as Unspecified.
            var dateInTicks = reader.ReadInt64();
            // Zero ticks stands for a null Date, so DateTime.MinValue cannot round-trip and comes
            // back as null.
            if (dateInTicks == 0) {
                _date = null;
            }
            else {
                _date = new DateTime(dateInTicks);
            }
            _identicalPlaceNamesCode = reader.ReadInt32();
            _identicalPlaceNames = reader.ReadString();
            _catalogType = reader.ReadInt32();
            _hasNumericAmount = reader.ReadBoolean();
            // The integer is cast to UnitState without a range check, so a value outside the
            // enum's members is accepted as is.
            this.State = (UnitState)reader.ReadInt32();
            // Characteristic is written as an empty string when null, so after a read it is never
            // null even if it was null before writing.
            this.Characteristic = reader.ReadString();
        }

        /// <summary>
        /// Does not dispose the BinaryWriter, so the caller keeps the stream open and can write
        /// further objects after this one.
        /// </summary>
        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);

            writer.Write(_id);
            writer.Write(_dogovorId);
            // The string fields go through BinaryWriter.Write(string), which throws on null; they
            // start as empty strings, but a setter can still assign null.
            writer.Write(_namePos);
            writer.Write(_nodeId);
            writer.Write(_nodeCode);
            writer.Write(_nodeName);
            writer.Write(_enumId);
            writer.Write(_enumCode);
            writer.Write(_enumName);
            writer.Write(_maxPrice);
            writer.Write(_quantity);
            writer.Write(_summ);
            writer.Write(_comment);
            writer.Write(_forExecution);
            // A null PosId is written as 0, for example PosId null gives four zero bytes, which
            // the reader turns back into null.
            writer.Write(_posId ?? 0);
            // A null Date is written as 0 ticks; a set Date is written as its Ticks, so the Kind
            // is dropped as described in the reader.
            writer.Write(_date?.Ticks ?? 0);
            writer.Write(_identicalPlaceNamesCode);
            writer.Write(_identicalPlaceNames);
            writer.Write(_catalogType);
            writer.Write(_hasNumericAmount);
            writer.Write((int)this.State);
            // Characteristic is the only string without an initializer, so it is coalesced here
            // while the other strings are written as they are.
            writer.Write(this.Characteristic ?? String.Empty);
        }

        #region Свойства

        /// <summary>
        /// Starts at -1 for objects made by the parameterless constructor; the other constructors
        /// overwrite it.
        /// </summary>
        [DataMember(Name = "_id")]
        private int _id = -1;

        [DataMember(Name = "Id")]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [DataMember(Name = "_dogovorId")]
        private int _dogovorId = -1;

        [DataMember(Name = "DogovorId")]
        public int DogovorId
        {
            get { return _dogovorId; }
            set { _dogovorId = value; }
        }

        [DataMember(Name = "_namePos")]
        private string _namePos = String.Empty;

        [DataMember(Name = "NamePos")]
        public string NamePos
        {
            get { return _namePos; }
            set { _namePos = value; }
        }

        [DataMember(Name = "_nodeId")]
        private int _nodeId;

        [DataMember(Name = "NodeId")]
        public int NodeId
        {
            get { return _nodeId; }
            set { _nodeId = value; }
        }

        [DataMember(Name = "_nodeCode")]
        private string _nodeCode = string.Empty;

        [DataMember(Name = "NodeCode")]
        public string NodeCode
        {
            get { return _nodeCode; }
            set { _nodeCode = value; }
        }

        [DataMember(Name = "_nodeName")]
        private string _nodeName = string.Empty;

        [DataMember(Name = "NodeName")]
        public string NodeName
        {
            get { return _nodeName; }
            set { _nodeName = value; }
        }

        [DataMember(Name = "_enumId")]
        private int _enumId;

        [DataMember(Name = "EnumId")]
        public int EnumId
        {
            get { return _enumId; }
            set { _enumId = value; }
        }

        [DataMember(Name = "_enumCode")]
        private string _enumCode = string.Empty;

        [DataMember(Name = "EnumCode")]
        public string EnumCode
        {
            get { return _enumCode; }
            set { _enumCode = value; }
        }

        [DataMember(Name = "_enumName")]
        private string _enumName = string.Empty;

        [DataMember(Name = "EnumName")]
        public string EnumName
        {
            get { return _enumName; }
            set { _enumName = value; }
        }

        [DataMember(Name = "_maxPrice")]
        private decimal _maxPrice;

        [DataMember(Name = "MaxPrice")]
        public decimal MaxPrice
        {
            get { return _maxPrice; }
            set { _maxPrice = value; }
        }

        [DataMember(Name = "_quantity")]
        private decimal _quantity;

        [DataMember(Name = "Quantity")]
        public decimal Quantity
        {
            get { return _quantity; }
            set { _quantity = value; }
        }

        [DataMember(Name = "_summ")]
        private decimal _summ;

        [DataMember(Name = "Summ")]
        public decimal Summ
        {
            get { return _summ; }
            set { _summ = value; }
        }

        [DataMember(Name = "_comment")]
        private string _comment = string.Empty;

        [DataMember(Name = "Comment")]
        public string Comment
        {
            get { return _comment; }
            set { _comment = value; }
        }

        [DataMember(Name = "_forExecution")]
        private bool _forExecution;

        [DataMember(Name = "ForExecution")]
        public bool ForExecution
        {
            get { return _forExecution; }
            set { _forExecution = value; }
        }


        [DataMember(Name = "_posId")]
        private int? _posId;

        [DataMember(Name = "PosId")]
        public int? PosId
        {
            get { return _posId; }
            set { _posId = value; }
        }

        [DataMember(Name = "_date")]
        private DateTime? _date;

        [DataMember(Name = "Date")]
        public DateTime? Date
        {
            get { return _date; }
            set { _date = value; }
        }

        [DataMember(Name = "_identicalPlaceNamesCode")]
        private int _identicalPlaceNamesCode;

        [DataMember(Name = "IdenticalPlaceNamesCode")]
        public int IdenticalPlaceNamesCode
        {
            get { return _identicalPlaceNamesCode; }
            set { _identicalPlaceNamesCode = value; }
        }

        [DataMember(Name = "_identicalPlaceNames")]
        private string _identicalPlaceNames = String.Empty;

        [DataMember(Name = "IdenticalPlaceNames")]
        public string IdenticalPlaceNames
        {
            get { return _identicalPlaceNames; }
            set { _identicalPlaceNames = value; }
        }

        // Код ОКДП
        [DataMember(Name = "CodeOkdp")]
        public string CodeOkdp
        {
            // The private setter is empty, so a value assigned during deserialization is discarded
            // and the getter always derives the result: with CatalogType OKDP and NodeCode "01.1"
            // this returns "01.1" while CodeOkpd returns an empty string; any other catalog type
            // gives empty strings from both.
            get { return CatalogType == (int)CatalogMetaType.OKDP ? _nodeCode : String.Empty; }
            private set { }
        }

        // Наименование ОКДП
        [DataMember(Name = "NameOkdp")]
        public string NameOkdp
        {
            // Same rule as CodeOkdp, applied to the node name instead of the code.
            get { return CatalogType == (int)CatalogMetaType.OKDP ? _nodeName : String.Empty; }
            private set { }
        }

        // Код ОКПД
        [DataMember(Name = "CodeOkpd")]
        public string CodeOkpd
        {
            // Returns the node code only when CatalogType is OKPD; the empty setter ignores any
            // assigned value.
            get { return CatalogType == (int)CatalogMetaType.OKPD ? _nodeCode : String.Empty; }
            private set { }
        }

        // Наименование ОКПД
        [DataMember(Name = "NameOkpd")]
        public string NameOkpd
        {
            // Returns the node name only when CatalogType is OKPD, otherwise an empty string.
            get { return CatalogType == (int)CatalogMetaType.OKPD ? _nodeName : String.Empty; }
            private set { }
        }

        [DataMember(Name = "_hasNumericAmount")]
        private bool _hasNumericAmount = true;

        [DataMember(Name = "HasNumericAmount")]
        public bool HasNumericAmount
        {
            get { return _hasNumericAmount; }
            set { _hasNumericAmount = value; }
        }

        [DataMember(Name = "State")]
        public UnitState State
        {
            // The private setter means State changes only through the constructors, the marker
            // methods, AcceptChanges and CreateCopy inside this class.
            get; private set;
        }

        [DataMember(Name = "_catalogType")]
        private int _catalogType;

        [DataMember(Name = "CatalogType")]
        public int CatalogType
        {
            get { return _catalogType; }
            set { _catalogType = value; }
        }

        /// <summary>
        /// Has no initializer, so it stays null unless set, copied by CreateCopy or AcceptChanges,
        /// or read from a stream.
        /// </summary>
        [DataMember(Name = "Characteristic")]
        public string Characteristic { get; set; }

        /// <summary>
        /// Полное наименование строки ОКДП\ОКПД (код + наименование)
        /// </summary>
        public string NodeFullName
        {
            get
            {
                // An id of zero or less means no node is chosen; for example NodeId 5 with code
                // "01.1" and name "X" gives "[01.1] X".
                return NodeId <= 0 ? "строка плана не выбрана" : $"[{NodeCode}] {NodeName}";
            }
        }
        #endregion

        /// <summary>
        /// Marks the row regardless of its current state, so an Added row that was never stored
        /// also becomes Deleted.
        /// </summary>
        public void Delete()
        {
            this.State = UnitState.Deleted;
        }

        public void SetChanged()
        {
            this.State = UnitState.Changed;
        }

        public void SetUnchanged()
        {
            // Resets the marker without touching any data, so the current values become the
            // baseline for the next change.
            this.State = UnitState.Unchanged;
        }

        /// <summary>
        /// Field-by-field copy that keeps the State, unlike the copy constructor, which resets it
        /// to Added.
        /// </summary>
        public DogovorPos CreateCopy()
        {
            // Unlike the (int, DogovorPos) constructor, this keeps Id, PosId, CatalogType,
            // HasNumericAmount and Characteristic exactly as they are in the source.
            return new DogovorPos
            {
                _id = this.Id,
                _dogovorId = this.DogovorId,
                _namePos = this.NamePos,
                _nodeId = this.NodeId,
                _nodeCode = this.NodeCode,
                _nodeName = this.NodeName,
                _enumId = this.EnumId,
                _enumCode = this.EnumCode,
                _enumName = this.EnumName,
                _maxPrice = this.MaxPrice,
                _quantity = this.Quantity,
                _summ = this.Summ,
                _comment = this.Comment,
                _forExecution = this.ForExecution,
                _posId = this.PosId,
                _date = this.Date,
                _identicalPlaceNamesCode = this.IdenticalPlaceNamesCode,
                _identicalPlaceNames = this.IdenticalPlaceNames,
                _catalogType = this.CatalogType,
                _hasNumericAmount = this.HasNumericAmount,
                Characteristic = this.Characteristic,
                State = this.State
            };
        }

        /// <summary>
        /// Takes every value from pos but keeps Added when already Added, so a row not yet inserted
        /// is not turned into an update; any other state, including Deleted, becomes Changed.
        /// </summary>
        public void AcceptChanges(DogovorPos pos)
        {
            // The Id is overwritten too, so after the call this object takes the identity of pos
            // and not just its values.
            _id = pos.Id;
            _dogovorId = pos.DogovorId;
            _namePos = pos.NamePos;
            _nodeId = pos.NodeId;
            _nodeCode = pos.NodeCode;
            _nodeName = pos.NodeName;
            _enumId = pos.EnumId;
            _enumCode = pos.EnumCode;
            _enumName = pos.EnumName;
            _maxPrice = pos.MaxPrice;
            _quantity = pos.Quantity;
            _summ = pos.Summ;
            _comment = pos.Comment;
            _forExecution = pos.ForExecution;
            _posId = pos.PosId;
            _date = pos.Date;
            _identicalPlaceNamesCode = pos.IdenticalPlaceNamesCode;
            _identicalPlaceNames = pos.IdenticalPlaceNames;
            _catalogType = pos.CatalogType;
            _hasNumericAmount = pos.HasNumericAmount;
            this.Characteristic = pos.Characteristic;
            // For example an Unchanged row becomes Changed, and a Changed row stays Changed.
            if (State != UnitState.Added)
                State = UnitState.Changed;
        }
    }
}
