/*
 * Holds one contract position of a substantiation and tracks its row state. Most setters pass the
 * old and new value to SetState. Delete saves the price, quantity and cost values and then zeroes
 * them, and Revert can restore them. An editing copy made by CreateEditingCopy is written back
 * with CommitChanges. The binary layout starts with RowState and ends with the two cost values,
 * and Read(BinaryReader) must take the values in the same order that Write(BinaryWriter) writes
 * them.
 */
using Velvotra.Serialization;
using System;
using System.Data;
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    public class SubstantiationContractPosition : BaseDataClass, ISerializableListItem
    {
        /// <summary>
        /// Instances made here start as Added; the stream constructor takes RowState from the data
        /// it reads instead.
        /// </summary>
        public SubstantiationContractPosition()
        {
            RowState = DataRowState.Added;
        }

        private Int32 _id;
        public Int32 Id
        {
            get
            {
                return _id;
            }
            set
            {
                // SetState gets the old value while the field still holds it, so the assignment
                // has to stay after the call.
                SetState(_id, value);
                _id = value;
            }
        }

        private Int32 _contractPositionId;
        public Int32 ContractPositionId
        {
            get
            {
                return _contractPositionId;
            }
            set
            {
                SetState(_contractPositionId, value);
                _contractPositionId = value;
            }
        }

        private Int32 _sourcePositionId;
        public Int32 SourcePositionId
        {
            get
            {
                return _sourcePositionId;
            }
            set
            {
                SetState(_sourcePositionId, value);
                _sourcePositionId = value;
            }
        }

        private Int32 _substantiationSourseId;
        public Int32 SubstantiationSourseId
        {
            get
            {
                return _substantiationSourseId;
            }
            set
            {
                SetState(_substantiationSourseId, value);
                _substantiationSourseId = value;
            }
        }

        public String Name { get; set; }
        public String ContractReestrNumber { get; set; }

        public String ContractLink { get; set; } = String.Empty;
        public Decimal ContractQuantity { get; set; }

        public Decimal ContractPrice { get; set; }

        public String OkpdCode { get; set; }
        public String OkpdName { get; set; }
        public Int32? OkpdId { get; set; }
        /// <summary>
        /// Filled only when OkpdId has a value: code "01.11" and name "Wheat" give "[01.11] Wheat",
        /// while a null OkpdId gives an empty string even if the code and name are set.
        /// </summary>
        public String OkpdDisplayName => OkpdId.HasValue ? "[" + OkpdCode + "] " + OkpdName : "";

        private Decimal? _subPrice;
        public Decimal? SubPrice
        {
            get
            {
                return _subPrice;
            }
            set
            {
                SetState(_subPrice, value);
                _subPrice = value;
            }
        }
        private Decimal? _subQuantity;
        public Decimal? SubQuantity
        {
            get
            {
                return _subQuantity;
            }
            set
            {
                SetState(_subQuantity, value);
                _subQuantity = value;
            }
        }

        // стоимость материалов
        private Decimal? _consumablesCost;
		public Decimal? ConsumablesCost
		{
			get
			{
				return _consumablesCost;
			}
			set
			{
				SetState(_consumablesCost, value);
				_consumablesCost = value;
			}
		}

        // стоимость работ
        private Decimal? _maintenanceCost;
		public Decimal? MaintenanceCost
		{
			get
			{
				return _maintenanceCost;
			}
			set
			{
				SetState(_maintenanceCost, value);
				_maintenanceCost = value;
			}
		}

        /// <summary>
        /// Computed on every read and rounded to two places by MathUtils.Round; quantity 2 at price
        /// 10.50 gives 21.00, and after Delete both factors are 0, so the sum is 0.
        /// </summary>
        public Decimal Sum => MathUtils.Round(ContractQuantity * ContractPrice, 2);

        public Boolean HasProblems { get; set; }
        public Boolean IsDogovor { get; set; }
        public Boolean IsDeleted { get => RowState == DataRowState.Deleted; }
        public Boolean IsAdded { get => RowState == DataRowState.Added; }
        /// <summary>
        /// Unlike IsAdded, this is also true for a negative Id, which Revert treats as a record
        /// that has no stored row.
        /// </summary>
        public Boolean IsNew { get => (RowState == DataRowState.Added || Id < 0); }

        /// <summary>
        /// Does nothing unless the row is Deleted. The saved values are restored once and the flag
        /// is then cleared, and the cost fields are assigned directly, so their setters and
        /// SetState are skipped.
        /// </summary>
        public void Revert()
        {
            if (RowState == DataRowState.Deleted)
            {
                if (_hasDeletedValues)
                {
                    ContractPrice = _deletedPrice;
                    ContractQuantity = _deletedQuantity;
                    _consumablesCost = _deletedConsumablesCost;
                    _maintenanceCost = _deletedMaintenanceCost;
                    _hasDeletedValues = false;
                }
                // A negative Id goes back to Added and any other Id to Unchanged; Id -3 becomes
                // Added, Id 15 becomes Unchanged.
                RowState = Id < 0 ? DataRowState.Added : DataRowState.Unchanged;
            }
        }

        /// <summary>
        /// These hold the values Delete clears and are valid only while _hasDeletedValues is true.
        /// </summary>
        private Decimal _deletedPrice;
        private Decimal _deletedQuantity;
        private Decimal? _deletedConsumablesCost;
        private Decimal? _deletedMaintenanceCost;
        private Boolean _hasDeletedValues;

        /// <summary>
        /// Values are saved before base.Delete and zeroed after it. A second Delete before Revert
        /// saves the zeros over the earlier backup.
        /// </summary>
        public override void Delete()
        {
            _deletedPrice = ContractPrice;
            _deletedQuantity = ContractQuantity;
            _deletedConsumablesCost = _consumablesCost;
            _deletedMaintenanceCost = _maintenanceCost;
            _hasDeletedValues = true;
            base.Delete();
            ContractPrice = 0;
            ContractQuantity = 0;
            ConsumablesCost = null;
            MaintenanceCost = null;
        }

        /// <summary>
        /// CopyData fills the new instance. RowState is assigned afterwards because the constructor
        /// made the copy Added, and the copy has to carry the original's state.
        /// </summary>
        public SubstantiationContractPosition CreateEditingCopy()
        {
            SubstantiationContractPosition posN = new SubstantiationContractPosition();

            CopyData(this, posN);
            posN.RowState = this.RowState;

            return posN;
        }

        /// <summary>
        /// Copies every data property from the edited copy back through the setters; RowState and
        /// the values saved by Delete are left unchanged.
        /// </summary>
        public void CommitChanges(SubstantiationContractPosition pos)
        {
            Id = pos.Id;
            ContractPositionId = pos.ContractPositionId;
            Name = pos.Name;
            ContractReestrNumber = pos.ContractReestrNumber;

            SourcePositionId = pos.SourcePositionId;

            ContractPrice = pos.ContractPrice;
            ContractQuantity = pos.ContractQuantity;

            SubstantiationSourseId = pos.SubstantiationSourseId;

            OkpdCode = pos.OkpdCode;
            OkpdName = pos.OkpdName;
            OkpdId = pos.OkpdId;

            SubPrice = pos.SubPrice;
            SubQuantity = pos.SubQuantity;

            HasProblems = pos.HasProblems;
            IsDogovor = pos.IsDogovor;

            ConsumablesCost = pos.ConsumablesCost;
            MaintenanceCost = pos.MaintenanceCost;
            ContractLink = pos.ContractLink;
        }

        #region BinarySerialization
        /// <summary>
        /// Fills the instance only from the stream, so RowState ends up as the value stored in the
        /// data.
        /// </summary>
        public SubstantiationContractPosition(Stream stream)
        {
            Read(stream);
        }

        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            Write(_writer);
        }

        /// <summary>
        /// Sealed, so derived types cannot replace this entry point, which the stream constructor
        /// calls.
        /// </summary>
        public sealed override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            Read(_reader);
        }

        /// <summary>
        /// Returns a new instance read from the stream; the current instance is not changed.
        /// </summary>
        public ISerializableListItem OutRead(Stream stream)
        {
            return new SubstantiationContractPosition(stream);
        }

        /// <summary>
        /// Null strings are written as empty strings, so Name, the codes and the link come back as
        /// "" rather than null. Any field added here must go into Read at the same position, or
        /// every later value is read at the wrong offset.
        /// </summary>
        public override void Write(BinaryWriter writer)
        {
            writer.Write((Int32)RowState);
            writer.Write(Id);
            writer.Write(ContractPositionId);
            writer.Write(Name ?? string.Empty);
            writer.Write(ContractReestrNumber ?? string.Empty);
            writer.Write(OkpdCode ?? string.Empty);
            writer.Write(OkpdName ?? string.Empty);
            // A null OkpdId is written as a single false flag; a value such as 42 is written as a
            // true flag followed by the four-byte integer.
            writer.Write(OkpdId.HasValue);
            if (OkpdId.HasValue)
                writer.Write(OkpdId.Value);
            writer.Write(SourcePositionId);
            writer.Write(ContractPrice);
            writer.Write(ContractQuantity);
            writer.Write(SubstantiationSourseId);
            writer.Write(SubPrice.HasValue);
            if (SubPrice.HasValue)
                writer.Write(SubPrice.Value);
            writer.Write(SubQuantity.HasValue);
            if (SubQuantity.HasValue)
                writer.Write(SubQuantity.Value);
            writer.Write(HasProblems);
            writer.Write(IsDogovor);
            writer.Write(ContractLink ?? string.Empty);

            // стоимость материалов
			writer.Write(ConsumablesCost.HasValue);
			if (ConsumablesCost.HasValue)
				writer.Write(ConsumablesCost.Value);

			// стоимость работ
			writer.Write(MaintenanceCost.HasValue);
			if (MaintenanceCost.HasValue)
				writer.Write(MaintenanceCost.Value);
        }

        public override void Read(BinaryReader reader)
        {
            // RowState is read first but assigned only at the end. The setters below call SetState
            // while the fields are filled, and the stored state then replaces whatever state they
            // leave.
            DataRowState rs = (DataRowState)reader.ReadInt32();
            Id = reader.ReadInt32();
            ContractPositionId = reader.ReadInt32();
            Name = reader.ReadString();
            ContractReestrNumber = reader.ReadString();
            OkpdCode = reader.ReadString();
            OkpdName = reader.ReadString();
            // When a flag is false the property is not assigned and keeps its null default.
            if (reader.ReadBoolean())
                OkpdId = reader.ReadInt32();
            SourcePositionId = reader.ReadInt32();
            ContractPrice = reader.ReadDecimal();
            ContractQuantity = reader.ReadDecimal();
            SubstantiationSourseId = reader.ReadInt32();
            if (reader.ReadBoolean())
                SubPrice = reader.ReadDecimal();
            if (reader.ReadBoolean())
                SubQuantity = reader.ReadDecimal();
            HasProblems = reader.ReadBoolean();
			IsDogovor = reader.ReadBoolean();
			ContractLink = reader.ReadString() ?? string.Empty;

            // стоимость материалов
			if (reader.ReadBoolean())
				ConsumablesCost = reader.ReadDecimal();

			// стоимость работ
			if (reader.ReadBoolean())
				MaintenanceCost = reader.ReadDecimal();

			RowState = rs;
        }
        #endregion

        public override String ToString() => 
            $"id={Id}, contrPosId={ContractPositionId}, srcPosId={SourcePositionId}, sum={Sum}";
    }
}
