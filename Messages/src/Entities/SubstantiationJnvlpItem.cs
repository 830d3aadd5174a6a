/*
 * Represents one medicine entry from the JNVLP reference attached to a substantiation record,
 * together with its change state. The four id properties pass through SetState before they are
 * stored, while the descriptive strings and prices are plain properties. Instances are created
 * from a JNVLPItem, edited through a copy and written back with CommitChanges, or rebuilt from a
 * binary stream. Write(BinaryWriter) and Read(BinaryReader) define one field layout, and the two
 * must change together.
 */
using System.Data;
using System.IO;

namespace Velvotra.Messages.Entities
{
    public class SubstantiationJnvlpItem : BaseDataClass, ISerializableListItem
    {
        #region Public Properties

        /// <summary>
        /// Идентификатор записи в обосновании
        /// </summary>
        private int _id;
        public int Id
        {
            get => _id;
            set
            {
                // SetState receives the old and new values before the field is overwritten.
                SetState(_id, value);
                _id = value;
            }
        }


        /// <summary>
        /// Идентификатор в жнвлп
        /// </summary>
        private int _jnvlpId;
        public int JnvlpId
        {
            get => _jnvlpId;
            set
            {
                SetState(_jnvlpId, value);
                _jnvlpId = value;
            }
        }

        /// <summary>
        /// Идентификатор позиции из которой была сделана запись
        /// </summary>
        private int _sourcePositionId;
        public int SourcePositionId
        {
            get => _sourcePositionId;
            set
            {
                SetState(_sourcePositionId, value);
                _sourcePositionId = value;
            }
        }


        /// <summary>
        /// Идентификатор записи в обосновании, к которому мы прикрепляем узкое место
        /// </summary>
        private int _substantiationSourseId;
        public int SubstantiationSourseId
        {
            get => _substantiationSourseId;
            set
            {
                SetState(_substantiationSourseId, value);
                _substantiationSourseId = value;
            }
        }

        public string MNN { get; set; }
        public string Name { get; set; }
        public string Dosage { get; set; }
        public string Producer { get; set; }
        public decimal? Quantity { get; set; }
        public decimal? MaxPrice { get; set; }
        public string ReestrNumber { get; set; }
        public string DateReg { get; set; }
        public decimal? ProducerPrice { get; set; }
        public decimal? WholesalePrice { get; set; }
        public decimal? RetailPrice { get; set; }

        #endregion

        #region Props

        public bool IsDeleted => RowState == DataRowState.Deleted;
        public bool IsAdded => RowState == DataRowState.Added;
        /// <summary>
        /// A negative Id also counts as new, so a Modified row with Id -5 still reports IsNew.
        /// </summary>
        public bool IsNew => RowState == DataRowState.Added || Id < 0;

        #endregion

        /// <summary>
        /// Copies the reference entry's values, with item.Id becoming JnvlpId. Id, SourcePositionId
        /// and SubstantiationSourseId stay 0, and RowState is set to Added before any setter runs.
        /// </summary>
        public SubstantiationJnvlpItem(JNVLPItem item)
        {
            RowState = DataRowState.Added;
            JnvlpId = item.Id;
            MNN = item.MNN;
            Name = item.Name;
            Dosage = item.Dosage;
            Producer = item.Producer;
            Quantity = item.Quantity;
            MaxPrice = item.MaxPrice;
            ReestrNumber = item.ReestrNumber;
            DateReg = item.DateReg;
            ProducerPrice = item.ProducerPrice;
            WholesalePrice = item.WholesalePrice;
            RetailPrice = item.RetailPrice;
        }

        /// <summary>
        /// Only undoes a deletion, and rows in any other state are unchanged. An Id of -3 returns
        /// to Added, while an Id of 12 becomes Modified rather than whatever state it held before
        /// deletion.
        /// </summary>
        public void Revert()
        {
            if (RowState == DataRowState.Deleted)
            {
                RowState = Id < 0 ? DataRowState.Added : DataRowState.Modified;
            }
        }

        public override void Delete()
        {
            base.Delete();
        }

        /// <summary>
        /// Copies every field from pos, including Id, with the ids going through their setters.
        /// RowState is not copied.
        /// </summary>
        public void CommitChanges(SubstantiationJnvlpItem pos)
        {
            Id = pos.Id;
            JnvlpId = pos.JnvlpId;
            SourcePositionId = pos.SourcePositionId;
            SubstantiationSourseId = pos.SubstantiationSourseId;
            MNN = pos.MNN;
            Name = pos.Name;
            Dosage = pos.Dosage;
            Producer = pos.Producer;
            Quantity = pos.Quantity;
            MaxPrice = pos.MaxPrice;
            ReestrNumber = pos.ReestrNumber;
            DateReg = pos.DateReg;
            ProducerPrice = pos.ProducerPrice;
            WholesalePrice = pos.WholesalePrice;
            RetailPrice = pos.RetailPrice;
        }

        public SubstantiationJnvlpItem CreateEditingCopy()
        {
            var copy = new SubstantiationJnvlpItem();
            CopyData(this, copy);

            // RowState is assigned explicitly after CopyData, so the copy carries this item's
            // state.
            copy.RowState = RowState;

            return copy;
        }

        public SubstantiationJnvlpItem() { }

        /// <summary>
        /// Reads all fields from the stream's current position as soon as the instance is created.
        /// </summary>
        public SubstantiationJnvlpItem(Stream stream)
        {
            Read(stream);
        }

        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            Write(_writer);
        }

        public sealed override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            Read(_reader);
        }

        /// <summary>
        /// Builds a separate instance from the stream and leaves this instance unchanged.
        /// </summary>
        public ISerializableListItem OutRead(Stream stream)
        {
            return new SubstantiationJnvlpItem(stream);
        }

        /// <summary>
        /// The layout is RowState as an int32, then the four int32 ids, then the strings and
        /// prices. A null string is written as empty, so it reads back as "" rather than null. Each
        /// nullable decimal is written as a bool flag, with the 16-byte value following only when
        /// the flag is true. For example, a null Quantity costs one false byte, while 5.5 writes
        /// true and then the decimal.
        /// </summary>
        public override void Write(BinaryWriter writer)
        {
            writer.Write((int)RowState);
            writer.Write(Id);
            writer.Write(JnvlpId);
            writer.Write(SourcePositionId);
            writer.Write(SubstantiationSourseId);
            
            writer.Write(MNN ?? string.Empty);
            writer.Write(Name ?? string.Empty);
            writer.Write(Dosage ?? string.Empty);
            writer.Write(Producer ?? string.Empty);
            writer.Write(Quantity.HasValue);
            if (Quantity.HasValue) writer.Write(Quantity.Value);
            writer.Write(MaxPrice.HasValue);
            if (MaxPrice.HasValue) writer.Write(MaxPrice.Value);
            writer.Write(ReestrNumber ?? string.Empty);
            writer.Write(DateReg ?? string.Empty);
            writer.Write(ProducerPrice.HasValue);
            if (ProducerPrice.HasValue) writer.Write(ProducerPrice.Value);
            writer.Write(WholesalePrice.HasValue);
            if (WholesalePrice.HasValue) writer.Write(WholesalePrice.Value);
            writer.Write(RetailPrice.HasValue);
            if (RetailPrice.HasValue) writer.Write(RetailPrice.Value);
        }

        public override void Read(BinaryReader reader)
        {
            // The state is held in a local and applied only at the end, after the id setters have
            // run.
            var rowState = (DataRowState)reader.ReadInt32();
            Id = reader.ReadInt32();
            JnvlpId = reader.ReadInt32();
            SourcePositionId = reader.ReadInt32();
            SubstantiationSourseId = reader.ReadInt32();

            MNN = reader.ReadString();
            Name = reader.ReadString();
            Dosage = reader.ReadString();
            Producer = reader.ReadString();
            // When a flag is false the property is not assigned, so it keeps any value it already
            // held.
            if (reader.ReadBoolean())
                Quantity = reader.ReadDecimal();
            if (reader.ReadBoolean())
                MaxPrice = reader.ReadDecimal();
            ReestrNumber = reader.ReadString();
            DateReg = reader.ReadString();
            if (reader.ReadBoolean())
                ProducerPrice = reader.ReadDecimal();
            if (reader.ReadBoolean())
                WholesalePrice = reader.ReadDecimal();
            if (reader.ReadBoolean())
                RetailPrice = reader.ReadDecimal();

            // Restoring RowState last means the serialized state wins over anything the setters
            // set while reading.
            RowState = rowState;
        }
    }
}
