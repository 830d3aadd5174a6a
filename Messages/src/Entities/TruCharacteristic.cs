/*
 * Models one characteristic of a TRU item with its list of values and keeps two kinds of change
 * state: RowState for the characteristic's own fields, mostly set through SetState in the setters,
 * and ValueState for changes to the value list itself. Setting Id or TypeId pushes the new value
 * down into every item currently in Values, so the order in which properties are assigned decides
 * which value objects receive it. IsChanged combines both states with the values' own flags, and
 * ApplyChanges resets them. Binary read and write use presence flags for optional fields, and the
 * static Equals and ValueEquals compare characteristics by type and values rather than by
 * reference.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Характеристика ТРУ
    /// </summary>
    public class TruCharacteristic : BaseDataClass
    {
        private int? _id;
        /// <summary>
        /// Идентификатор
        /// </summary>
        public int? Id
        {
            get => _id;
            set
            {
                _id = value;
                // Only the items in the current list are updated; a list assigned later keeps
                // whatever ParentId its items already carry.
                foreach (var item in Values)
                {
                    item.ParentId = _id;
                }
            }
        }

        private int? _characteristicId;
        /// <summary>
        /// Идентификатор Типовой
        /// </summary>
        public int? CharacteristicId
        {
            get => _characteristicId;
            set
            {
                this.SetState(_characteristicId, value);
                _characteristicId = value;
            }
        }

        private string _name = string.Empty;
        /// <summary>
        /// Наименование
        /// </summary>
        public string Name
        {
            get => _name;
            set
            {
                this.SetState(_name, value);
                _name = value;
            }
        }

        /// <summary>
        /// Тип
        /// </summary>
        public Constants.TruCharacteristicType Type
        {
            // Type is a view over TypeId; setting it goes through the TypeId setter, so state
            // tracking and propagation to the values still apply.
            get => (Constants.TruCharacteristicType)_typeId;
            set => TypeId = (int)value;
        }

        private int _typeId = 1;
        /// <summary>
        /// Тип
        /// </summary>
        public int TypeId
        {
            get => _typeId;
            set
            {
                this.SetState(_typeId, value);
                _typeId = value;
                // Every value gets the same type as its characteristic; values added to the list
                // afterwards are not touched.
                foreach (var item in Values)
                {
                    item.TypeId = _typeId;
                }
            }
        }

        private List<TruCharacteristicValue> _values = new List<TruCharacteristicValue>();
        /// <summary>
        /// Значения
        /// </summary>
        public List<TruCharacteristicValue> Values
        {
            get => _values;
            set
            {
                // Marks the list modified when the item count changes or the new list contains any
                // new item, with a null list counting as 0 items. Example: replacing 2 values with
                // 3 sets Modified, while replacing 2 saved values with 2 other saved values leaves
                // ValueState as it was.
                if ((_values?.Count ?? 0) != (value?.Count ?? 0)
                    || value?.Any(p => p.IsNew) == true)
                {
                    ValueState = DataRowState.Modified;
                }
                _values = value;
            }
        }

        /// <summary>
        /// Состояние ValueState
        /// </summary>
        public DataRowState ValueState { get; set; } = DataRowState.Unchanged;

        /// <summary>
        /// A null Id is not negative, so a characteristic without an Id does not count as new.
        /// </summary>
        public bool IsNew => Id < 0;

        public override bool IsChanged => RowState != DataRowState.Unchanged || Values.Any(p => p.IsChanged) || ValueState != DataRowState.Unchanged;

        public bool IsDeleted => RowState == DataRowState.Deleted;

        /// <summary>
        /// Признак что у характеристики нет связи с катологом и не относится (или станет неактивным) к классу цирвератриках
        /// </summary>
        public bool IsStronglyNotManual { get; set; }

        /// <summary>
        /// Признак, по которому купирует доступ к некоторым свойствам класса
        /// </summary>
        public bool IsManual => !IsStronglyNotManual && !CharacteristicId.HasValue;

        private bool _actual;
        public bool Actual
        {
            // Reports true whenever there is no CharacteristicId or IsStronglyNotManual is set,
            // whatever was stored. Write saves the stored field, so with CharacteristicId null and
            // _actual false, Actual reads true while the stream holds false.
            get => _actual || !CharacteristicId.HasValue || IsStronglyNotManual;
            set => _actual = value;
        }

        private bool _isRequired;
        public bool IsRequired
        {
            // Follows the same rule as Actual: forced to true without a CharacteristicId or when
            // IsStronglyNotManual is set.
            get => _isRequired || !CharacteristicId.HasValue || IsStronglyNotManual;
            set => _isRequired = value;
        }

        private string _kindsEisCode;
        public string KindsEisCode
        {
            get => _kindsEisCode;
            set => _kindsEisCode = value;
        }

        private string _justification;
        public string Justification
        {
            get => _justification;
            set
            {
                this.SetState(_justification, value);
                _justification = value;
            }
        }

        private int? _changeType;
        public int? ChangeType
        {
            get => _changeType;
            set
            {
                this.SetState(_changeType, value);
                _changeType = value;
            }
        }

        /// <summary>
        /// Версия КТРУ
        /// </summary>
        private int? _versionKTRU;
        public int? VersionKTRU
        {
            get => _versionKTRU;
            set
            {
                _versionKTRU = value;
            }
        }

        public TruCharacteristic(Stream stream)
        {
            Read(stream);
        }

        public TruCharacteristic()
        {
            // Characteristics created in code start as Added; the stream constructor takes the
            // state from the record instead.
            RowState = DataRowState.Added;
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

        public override void Write(BinaryWriter writer)
        {
            writer.Write((int)RowState);
            // The layout is RowState, ValueState, Id, CharacteristicId, Name, TypeId, the three
            // flags, then KindsEisCode, ChangeType, Justification and VersionKTRU, followed by the
            // values; each nullable value is preceded by a Boolean presence flag.
            writer.Write((int)ValueState);

            writer.Write(Id.HasValue);
            if (Id.HasValue) writer.Write(Id.Value);

            writer.Write(CharacteristicId.HasValue);
            if (CharacteristicId.HasValue) writer.Write(CharacteristicId.Value);

            // A null Name or Justification is written as empty and reads back as an empty string.
            writer.Write(Name ?? string.Empty);
            writer.Write(TypeId);
            writer.Write(IsStronglyNotManual);
            // The raw backing fields are written here, not the computed Actual and IsRequired.
            writer.Write(_actual);
            writer.Write(_isRequired);
            writer.Write(_kindsEisCode != null);
            if (_kindsEisCode != null) writer.Write(_kindsEisCode);
            writer.Write(ChangeType.HasValue);
            if (ChangeType.HasValue) writer.Write(ChangeType.Value);
            writer.Write(Justification ?? string.Empty);
            writer.Write(_versionKTRU.HasValue);
            if (_versionKTRU.HasValue) writer.Write(_versionKTRU.Value);

            SetCollectionToStream(Values, writer);
        }

        public override void Read(BinaryReader reader)
        {
            // Both states are read first but applied at the end, because the property setters used
            // below, the Values setter in particular, can change them while the fields load.
            var rowState = (DataRowState)reader.ReadInt32();
            var valueState = (DataRowState)reader.ReadInt32();

            // Id and TypeId are set before the values are read, so their propagation reaches only
            // the previous list, and the loaded values are not overwritten by it.
            if (reader.ReadBoolean()) Id = reader.ReadInt32();
            if (reader.ReadBoolean())  CharacteristicId = reader.ReadInt32();

            Name = reader.ReadString();
            TypeId = reader.ReadInt32();
            IsStronglyNotManual = reader.ReadBoolean();
            // Written straight to the fields so that the computed getters do not affect what is
            // stored.
            _actual = reader.ReadBoolean();
            _isRequired = reader.ReadBoolean();
            if (reader.ReadBoolean()) _kindsEisCode = reader.ReadString();
            if (reader.ReadBoolean()) ChangeType = reader.ReadInt32();
            Justification = reader.ReadString();
            if (reader.ReadBoolean()) _versionKTRU = reader.ReadInt32();

            Values = GetCollectionFromStream<TruCharacteristicValue>(reader);

            RowState = rowState;
            ValueState = valueState;
        }

        public override void ApplyChanges()
        {
            base.ApplyChanges();
            foreach (var value in Values)
            {
                value.ApplyChanges();
            }
            // ValueState is kept apart from RowState and is reset here explicitly.
            ValueState = DataRowState.Unchanged;
        }

        public TruCharacteristic GetCopy(bool asNew = true)
        {
            // Values is assigned before Id and TypeId in the initializer, so both propagate into
            // the copied values; RowState comes last and overrides whatever the setters changed.
            // With asNew the copy gets Id -1 and state Added. Actual copies the stored field,
            // while IsRequired copies the computed value.
            return new TruCharacteristic
            {
                Name = Name,
                CharacteristicId = CharacteristicId,
                Values = Values.Select(p => p.GetCopy(asNew)).ToList(),
                IsStronglyNotManual = IsStronglyNotManual,
                Actual = _actual,
                Id = asNew ? -1 : Id,
                TypeId = TypeId,
                IsRequired = IsRequired,
                KindsEisCode = KindsEisCode,
                Justification = Justification,
                ChangeType = ChangeType,
                VersionKTRU = VersionKTRU,
                RowState = asNew ? DataRowState.Added : RowState,
            };
        }

        public void New()
        {
            RowState = DataRowState.Added;
        }

        public void SetChanged()
        {
            // A characteristic still marked Added stays Added rather than becoming Modified.
            if (RowState != DataRowState.Added)
            {
                RowState = DataRowState.Modified;
            }
        }

        /// <summary>
        /// Takes over another characteristic's data and value list; IsStronglyNotManual and Actual
        /// are left as they were.
        /// </summary>
        public void Fill(TruCharacteristic sourceValue)
        {
            // Pending changes in the current values are recorded before the list is replaced,
            // because they would be lost with it.
            if (Values.Any(p => p.IsChanged) || ValueState != DataRowState.Unchanged)
            {
                ValueState = DataRowState.Modified;
            }
            // The current list object may be shared with another characteristic, so it is
            // replaced with an empty list instead of being cleared.
            _values = new List<TruCharacteristicValue>();
            
            // Assigns the source's list instance itself. Comparing 0 against its count marks
            // ValueState Modified whenever the source has values, and the Id and TypeId
            // assignments that follow then rewrite ParentId and TypeId on value objects shared
            // with the source.
            Values = sourceValue.Values;
            Id = sourceValue.Id;
            CharacteristicId = sourceValue.CharacteristicId;
            Name = sourceValue.Name;
            TypeId = sourceValue.TypeId;
            IsRequired = sourceValue.IsRequired;
            KindsEisCode = sourceValue.KindsEisCode;
            Justification = sourceValue.Justification;
            ChangeType = sourceValue.ChangeType;
            VersionKTRU = sourceValue.VersionKTRU;
        }

        /// <summary>
        /// Сравнение характеристик
        /// </summary>
        public static bool ValueEquals(TruCharacteristicValue a, TruCharacteristicValue b)
        {
            // Values of different types never match, and only the String and Number types are
            // compared; any other type returns false even for identical values.
            if (a.Type != b.Type) return false;
            if (a.Type == Constants.TruCharacteristicType.String)
            {
                // Null and empty descriptions count as equal. Example: null against "" matches,
                // while "a" against "A" does not.
                return a.QualityDescription == b.QualityDescription || string.IsNullOrEmpty(a.QualityDescription) && string.IsNullOrEmpty(b.QualityDescription);
            }
            else if (a.Type == Constants.TruCharacteristicType.Number)
            {
                // Concrete values are compared only when both sides have one; otherwise the ranges
                // and notation ids decide. Example: a with ConcreteValue 5 and b with none falls
                // through to the range comparison.
                var concret = a.ConcreteValue.HasValue && b.ConcreteValue.HasValue;
                // The unit id must match in both branches.
                return a.EnumOkeuId == b.EnumOkeuId
                       && (concret && a.ConcreteValue == b.ConcreteValue
                           || !concret
                                && a.ValueMinRange == b.ValueMinRange
                                && a.ValueMaxRange == b.ValueMaxRange
                                && a.MinMathNotationId == b.MinMathNotationId
                                && a.MaxMathNotationId == b.MaxMathNotationId);
            }
            return false;
        }

        public static bool Equals(TruCharacteristic a, TruCharacteristic b)
        {
            if (a.Type != b.Type
                || a.Values.Count != b.Values.Count) return false;

            // Every value of a needs some equal value in b, but matches are not one-to-one, so the
            // result is not symmetric. Example: a {x, x} against b {x, y} is true, while a {x, y}
            // against b {x, x} is false because y finds no match.
            return a.Values.All(aValue => b.Values.Any(bValue => ValueEquals(aValue, bValue)));
        }
    }
}
