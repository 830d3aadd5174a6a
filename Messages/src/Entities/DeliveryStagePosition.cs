/*
 * Holds one position of a delivery stage: its quantity, its names, the Id of the order position it
 * came from, and a row state. Read and Write mirror each other field by field. GetCopy and Fill
 * are what DeliveryStage uses to copy and merge positions.
 */
namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Позиция этапа поставки
    /// </summary>
    public class DeliveryStagePosition : BaseDataClass
    {
        decimal _quantity;
        /// <summary>
        /// Only DeliveryStageId and Quantity pass through SetState; Id, Number, Name, EnumOkeuName
        /// and CreatedFrom are plain properties.
        /// </summary>
        int _deliveryStageId;
        public bool IsDeleted => RowState == System.Data.DataRowState.Deleted;
        /// <summary>
        /// Negative Ids are the temporary ones given to copies before they are stored.
        /// </summary>
        public bool IsNew => RowState == System.Data.DataRowState.Added || Id < 0;

        /// <summary>
        /// Id позиции этапа поставки
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Номер по порядку
        /// </summary>
        public int Number { get; set; }

        /// <summary>
        /// Имя позиции этапа поставки
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Id этапа поставки
        /// </summary>
        public int DeliveryStageId { get => _deliveryStageId; set { SetState(value, _deliveryStageId); _deliveryStageId = value; } }

        /// <summary>
        /// Имя спецификации
        /// </summary>
        public string EnumOkeuName { get; set; }

        /// <summary>
        /// Создано из Id позиции заказ-наряда
        /// </summary>
        public int CreatedFrom { get; set; }

        /// <summary>
        /// Количество по этапу
        /// </summary>
        public decimal Quantity
        {
            get => _quantity;
            set { SetState(value, _quantity); _quantity = value; }
        }

        /// <summary>
        /// Reflects only this position's own state.
        /// </summary>
        public override bool IsChanged => RowState != System.Data.DataRowState.Unchanged;

        /// <summary>
        /// Added by default, so a position built in code counts as new.
        /// </summary>
        public DeliveryStagePosition() { RowState = System.Data.DataRowState.Added; }
        public DeliveryStagePosition(System.IO.Stream stream) { Read(stream); }

        /// <summary>
        /// Takes the number, the name and the Id (into CreatedFrom) from the order position, and an
        /// explicit enumOkeuName wins over the position's own. Quantity, Id and DeliveryStageId
        /// stay as they are, and the state is reset to Added.
        /// </summary>
        public void FillFromPosition(Position position, string enumOkeuName = null)
        {
            Number = position.Number;
            Name = position.Name;
            CreatedFrom = position.Id;
            EnumOkeuName = enumOkeuName ?? position?.EnumOkeuName;
            RowState = System.Data.DataRowState.Added;
        }

        public override void Read(System.IO.Stream stream)
        {
            _reader = new System.IO.BinaryReader(stream);
            // The state is read first and assigned last, after the setters for DeliveryStageId and
            // Quantity have run.
            System.Data.DataRowState state = (System.Data.DataRowState)_reader.ReadInt32();
            Id = _reader.ReadInt32();
            DeliveryStageId = _reader.ReadInt32();
            Number = _reader.ReadInt32();
            Name = _reader.ReadString();
            Quantity = _reader.ReadDecimal();
            EnumOkeuName = _reader.ReadString();
            CreatedFrom = _reader.ReadInt32();
            RowState = state;
        }

        public override void Write(System.IO.Stream stream)
        {
            _writer = new System.IO.BinaryWriter(stream);
            _writer.Write((int)_rowState);
            _writer.Write(Id);
            _writer.Write(DeliveryStageId);
            _writer.Write(Number);
            // Null strings are written as empty, so they read back as empty strings, not null.
            _writer.Write(Name ?? string.Empty);
            _writer.Write(Quantity);
            _writer.Write(EnumOkeuName ?? string.Empty);
            _writer.Write(CreatedFrom);
        }

        /// <summary>
        /// Установить состояние изменено
        /// </summary>
        public void SetChanged()
        {
            if (RowState != System.Data.DataRowState.Added)
                RowState = System.Data.DataRowState.Modified;
        }
        /// <summary>
        /// Создать копию
        /// </summary>
        public DeliveryStagePosition GetCopy(bool asNew = true)
        {
            // With asNew the copy gets Id -1 and Added state; otherwise Id and state are kept.
            // RowState is assigned last in the initializer, after the setters have run.
            return new DeliveryStagePosition
            {
                Number = Number,
                Name = Name,
                DeliveryStageId = DeliveryStageId,
                Id = asNew ? -1 : Id,
                Quantity = Quantity,
                CreatedFrom = CreatedFrom,
                EnumOkeuName = EnumOkeuName,
                RowState = asNew ? System.Data.DataRowState.Added : RowState
            };
        }

        public void Fill(DeliveryStagePosition sourceValue)
        {
            // Copies every data field, Id included, but not RowState; CommitStagePositions calls
            // SetChanged before this when the position was deleted.
            Id = sourceValue.Id;
            Number = sourceValue.Number;
            Name = sourceValue.Name;
            DeliveryStageId = sourceValue.DeliveryStageId;
            Quantity = sourceValue.Quantity;
            EnumOkeuName = sourceValue.EnumOkeuName;
            CreatedFrom = sourceValue.CreatedFrom;
        }
    }
}
