/*
 * Models one pairing of a position with a price source and tracks edits through SetState and a
 * DataRowState, so added, changed and deleted records can be told apart. The tracked setters hand
 * the old and new value to SetState before storing. Editing works on a copy from CreateEditingCopy
 * whose values are pushed back with CommitChanges, while Delete and Revert move the row state.
 * Write and Read serialize the row state and then every value in one fixed order, with each
 * nullable decimal preceded by a presence flag.
 */
using System.Data;
using System.IO;

namespace Velvotra.Messages.Entities
{
    public class PositionSourcePair : BaseDataClass
    {
        /// <summary>
        /// A fresh record starts as Added; the stream constructor does not chain here and takes its
        /// state from the stream instead.
        /// </summary>
        public PositionSourcePair()
        {
            // Для обновлений в БД
            RowState = DataRowState.Added;
        }

        #region Identifications
        private int _positionId;
        /// <summary>
        /// Each tracked setter passes the old and new value to SetState before storing the new one,
        /// so even assigning the same value makes that call.
        /// </summary>
        public int PositionId { get => _positionId; set { this.SetState(_positionId, value); _positionId = value; } }
        private int _sourceId;
        /// <summary>
        /// ID источника цены (цена из РС, с сайта и т.д)
        /// </summary>
        public int SourceId { get => _sourceId; set { this.SetState(_sourceId, value); _sourceId = value; } }
        #endregion Identifications

        private decimal _price;
        private decimal? _consumablesCost;
        private decimal? _maintenanceCost;

        /// <summary>
        /// Цена
        /// </summary>
        public decimal Price { get => _price; set { this.SetState(_price, value); _price = value; } }

        /// <summary>
        /// Стоимость расходных материалов, необходимых для проведения испытаний, в т. ч. категоризированных
        /// </summary>
        public decimal? ConsumablesCost { get => _consumablesCost; set { this.SetState(_consumablesCost, value); _consumablesCost = value; } }

        /// <summary>
        /// Затраты на поставку, монтаж и введение в эксплуатацию техники и (или) оборудования
        /// </summary>
        public decimal? MaintenanceCost { get => _maintenanceCost; set { this.SetState(_maintenanceCost, value); _maintenanceCost = value; } }

        private string _tradeName;
        /// <summary>
        /// Тороговое наименование
        /// </summary>
        public string TradeName { get => _tradeName; set { this.SetState(_tradeName, value); _tradeName = value; } }

        private decimal _interestRate;
        /// <summary>
        /// Для заполнения поля размера процентной ставки источника СМЕТ-коммерческое предложение
        /// </summary>
        public decimal InterestRate { get => _interestRate; set { this.SetState(_interestRate, value); _interestRate = value; } }

        /// <summary>
        /// Unlike the tracked properties, these two setters do not call SetState, so changing only
        /// the source or method type is not reported to it.
        /// </summary>
        public SubstantiationSourceType SourceType { get; set; }
        public SubstantiationMethodType MethodType { get; set; }

        private decimal? _coefficient;
        /// <summary>
        /// Коэффициент
        /// </summary>
        public decimal? Coefficient { get => _coefficient; set { this.SetState(_coefficient, value); _coefficient = value; } }

        /// <summary>
        /// Ставка НДС
        /// </summary>
        private decimal? _valueAddedTax;
        /// <summary>
        /// Ставка НДС
        /// </summary>
        public decimal? ValueAddedTax { get => _valueAddedTax; set { this.SetState(_valueAddedTax, value); _valueAddedTax = value; } }

        /// <summary>
        /// Признак использования для расчета
        /// </summary>
        private bool _usedInCalculation;
        /// <summary>
        /// Признак использования для расчета
        /// </summary>
        public bool UsedInCalculation { get => _usedInCalculation; set { this.SetState(_usedInCalculation, value); _usedInCalculation = value; } }

        /// <summary>
        /// Defaults to true on a new record, but Delete sets it to false.
        /// </summary>
        private bool _withoutPurchase = true;
        /// <summary>
        /// Отсутствие закупок аналогичной номенклатуры в рамках или по причине ПП РФ
        /// </summary>
        public bool WithoutPurchase { get => _withoutPurchase; set { this.SetState(_withoutPurchase, value); _withoutPurchase = value; } }

        /// <summary>
        /// Defaults to true, and Delete keeps it true.
        /// </summary>
        private bool _coefficientApplied = true;
        /// <summary>
        /// Коэффициент применен или нет
        /// </summary>
        public bool CoefficientApplied { get => _coefficientApplied; set { this.SetState(_coefficientApplied, value); _coefficientApplied = value; } }

        public bool IsDeleted => RowState == DataRowState.Deleted;
        public bool IsAdded => RowState == DataRowState.Added;
        /// <summary>
        /// A record also counts as new when either id is negative, whatever its row state; for
        /// example, PositionId -1 with RowState Modified gives true.
        /// </summary>
        public bool IsNew => RowState == DataRowState.Added || PositionId < 0 || SourceId < 0;

        /// <summary>
        /// TRUE в случае, если это запись об этом источнике цены, которые раньше вводились из ЕИС/АИС, но в данный момент отключены<br/>
        /// При этом у записи обязательно должны быть PositionId и SourceId не меньше 0
        /// </summary>
        public bool IsVirtual => PriceSubstantiation.IsVirtualSubstantiationSource(SourceType);

        /// <summary>
        /// A virtual record never reports a change, even when the base logic sees one.
        /// </summary>
        public override bool IsChanged => base.IsChanged && !IsVirtual;

        /// <summary>
        /// Вернуть состояние записи назад (если была на удаление, то Modified)
        /// </summary>
        public void Revert()
        {
            // Only a deleted record is touched: with a negative id it goes back to Added (for
            // example, SourceId -2), otherwise to Modified; every other state is left as is.
            if (RowState == DataRowState.Deleted)
                this.RowState = PositionId < 0 || SourceId < 0 ? DataRowState.Added : DataRowState.Modified;
        }

        /// <summary>
        /// Создать идентичную копию с тем же состоянием записи
        /// </summary>
        public PositionSourcePair CreateEditingCopy()
        {
            // The new instance starts as Added from the constructor, so the state is copied after
            // CopyData to make the copy match this record.
            PositionSourcePair copy = new PositionSourcePair();
            this.CopyData(this, copy);
            copy.RowState = RowState;
            return copy;
        }

        /// <summary>
        /// Создать идентичную копию в состоянии Added, чтобы можно было вставить в базу
        /// </summary>
        public PositionSourcePair CreateNewCopy()
        {
            PositionSourcePair copy = new PositionSourcePair();
            this.CopyData(this, copy);
            copy.RowState = DataRowState.Added;
            return copy;
        }

        public override void Delete()
        {
            // The base deletion runs first, then the values are cleared through the tracked
            // setters, so each reset also goes through SetState.
            base.Delete();
            Price = 0;
            InterestRate = 0;
            Coefficient = null;
            TradeName = string.Empty;
            UsedInCalculation = false;
            WithoutPurchase = false;
            CoefficientApplied = true;
            ConsumablesCost = null;
            MaintenanceCost = null;
            ValueAddedTax = null;
        }

        public void CommitChanges(PositionSourcePair pair)
        {
            // Copies every value, including the untracked source and method types, but not the row
            // state, which stays with this record.
            PositionId = pair.PositionId;
            SourceId = pair.SourceId;
            Price = pair.Price;
            Coefficient = pair.Coefficient;
            SourceType = pair.SourceType;
            MethodType = pair.MethodType;
            TradeName = pair.TradeName;
            UsedInCalculation = pair.UsedInCalculation;
            InterestRate = pair.InterestRate;
            WithoutPurchase = pair.WithoutPurchase;
            CoefficientApplied = pair.CoefficientApplied;
            ConsumablesCost = pair.ConsumablesCost;
            MaintenanceCost = pair.MaintenanceCost;
            ValueAddedTax = pair.ValueAddedTax;
        }

        #region ISerializable
        public PositionSourcePair(Stream stream)
        {
            Read(stream);
        }

        public override void Write(Stream stream)
        {
            _writer = new(stream);
            Write(_writer);
        }

        /// <summary>
        /// Sealed so the call from the stream constructor cannot dispatch to an override in a
        /// derived class; a new reader is created on each call.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0022:Use expression body for method", Justification = "<Ожидание>")]
        public sealed override void Read(Stream stream)
        {
            _reader = new(stream);
            Read(_reader);
        }

        public override void Write(BinaryWriter writer)
        {
            // Layout: row state as int, both ids, price, flagged coefficient, both types as ints,
            // trade name with null written as empty, the usage flag, the rate, two more flags,
            // then three flagged decimals. Read must consume exactly this sequence.
            writer.Write((int)RowState);

            writer.Write(PositionId);
            writer.Write(SourceId);

            writer.Write(Price);
            // A flag precedes each nullable decimal so Read knows whether the value follows; a
            // null costs one byte.
            writer.Write(Coefficient.HasValue);
            if (Coefficient.HasValue)
                writer.Write(Coefficient.Value);

            writer.Write((int)SourceType);
            writer.Write((int)MethodType);
            writer.Write(TradeName ?? string.Empty);
            writer.Write(UsedInCalculation);
            writer.Write(InterestRate);
            writer.Write(WithoutPurchase);
            writer.Write(CoefficientApplied);

            writer.Write(ConsumablesCost.HasValue);
            if (ConsumablesCost.HasValue)
                writer.Write(ConsumablesCost.Value);

            writer.Write(MaintenanceCost.HasValue);
            if (MaintenanceCost.HasValue)
                writer.Write(MaintenanceCost.Value);

            writer.Write(ValueAddedTax.HasValue);
            if (ValueAddedTax.HasValue)
                writer.Write(ValueAddedTax.Value);
        }

        public override void Read(BinaryReader reader)
        {
            // The state is held in a local and assigned at the end, after all the setters and
            // their SetState calls have run, so the record ends up with exactly the state that was
            // written.
            DataRowState rowState = (DataRowState)reader.ReadInt32();
            PositionId = reader.ReadInt32();
            SourceId = reader.ReadInt32();
            Price = reader.ReadDecimal();

            // When the flag is false the field is not assigned and keeps its current value, which
            // on a newly constructed instance is null.
            if (reader.ReadBoolean())
                Coefficient = reader.ReadDecimal();

            SourceType = (SubstantiationSourceType)reader.ReadInt32();
            MethodType = (SubstantiationMethodType)reader.ReadInt32();
            TradeName = reader.ReadString();
            UsedInCalculation = reader.ReadBoolean();
            InterestRate = reader.ReadDecimal();
            WithoutPurchase = reader.ReadBoolean();
            CoefficientApplied = reader.ReadBoolean();

            if (reader.ReadBoolean())
                ConsumablesCost = reader.ReadDecimal();

            if (reader.ReadBoolean())
                MaintenanceCost = reader.ReadDecimal();
            if (reader.ReadBoolean())
                ValueAddedTax = reader.ReadDecimal();

            RowState = rowState;
        }

        public override string ToString()
        {
            // The coefficient part shows unapplied when CoefficientApplied is false, otherwise the
            // coefficient, which is empty when null.
            return $"{TradeName?.TruncateAndRestCenter(10)}, st={SourceType}, mt={MethodType}, uic={UsedInCalculation}, ccof={(!CoefficientApplied ? "unapplied" : Coefficient?.ToString())}";
        }
        #endregion ISerializable
    }
}
