/*
 * Models one characteristic value in one of three forms: a qualitative description, a single
 * number, or a range bounded below, above or both with comparison signs. Most setters pass the old
 * and new value to the inherited SetState before storing. TextRange turns the current values into
 * display text and checks the qualitative, concrete and interval forms in that order. Write and
 * Read move every field through a BinaryWriter or BinaryReader in one matching order, with each
 * nullable part behind a presence flag. Read restores the row state last, and GetCopy clones the
 * values through the same setters.
 */
using System;
using System.Data;
using System.IO;
using Velvotra.Common;
using static Velvotra.Common.Constants;

namespace Velvotra.Messages.Entities
{
    public class TruCharacteristicValue : BaseDataClass
    {
        private static readonly string LessOrEqual = ((char)8804).ToString();
        private static readonly string Less = '<'.ToString();
        private static readonly string GreaterOrEqual = ((char)8805).ToString();
        private static readonly string Greater = '>'.ToString();

        private string _qualityDescription;
        private int? _enumOkeuId;
        private decimal? _concreteValue;
        private decimal? _valueMinRange;
        private decimal? _valueMaxRange;
        private string _enumOkeuName;

        public int? ParentId { get; set; }
        public int? TruCharacteristicValueId { get; set; }

        public string QualityDescription
        {
            get { return _qualityDescription; }
            set
            {
                SetState(_qualityDescription, value);

                _qualityDescription = value;
            }
        }

        public int? EnumOkeuId
        {
            get { return _enumOkeuId; }
            set
            {
                SetState(_enumOkeuId, value);

                _enumOkeuId = value;
            }
        }

        public string EnumOkeuName
        {
            // The name is hidden while no unit id is set, so clearing the id also makes the name
            // read as empty.
            get { return _enumOkeuId == null ? string.Empty : _enumOkeuName; }
            set { _enumOkeuName = value; }
        }

        public decimal? ConcreteValue
        {
            get { return _concreteValue; }
            set
            {
                SetState(_concreteValue, value);

                _concreteValue = value;
            }
        }

        public string ValueFormat { get; set; }

        /// <summary>
        /// With format "A", TextRange puts an explicit plus sign on positive bounds.
        /// </summary>
        public bool IsValueFormatA => ValueFormat == "A";

        public decimal? ValueMinRange
        {
            get { return _valueMinRange; }
            set
            {
                SetState(_valueMinRange, value);

                _valueMinRange = value;
            }
        }

        public decimal? ValueMaxRange
        {
            get { return _valueMaxRange; }
            set
            {
                SetState(_valueMaxRange, value);

                _valueMaxRange = value;
            }
        }

        /// <summary>
        /// New values start with Greater as the lower bound sign and Less as the upper one, unless
        /// a setter or Read replaces them.
        /// </summary>
        private int? _minMathNotationId = (int)MathNotation.Greater;

        public MathNotation MinMathNotation
        {
            // A null id reads as enum value 0, and setting 0 stores null, so the two mean the same
            // thing; for example, MinMathNotation = 0 leaves MinMathNotationId null.
            get { return (MathNotation)(_minMathNotationId ?? 0); }
            set { MinMathNotationId = value != 0 ? (int?)value : null; }
        }

        public int? MinMathNotationId
        {
            get { return _minMathNotationId; }
            set
            {
                SetState(_minMathNotationId, value);

                _minMathNotationId = value;
            }
        }

        private int? _maxMathNotationId = (int)MathNotation.Less;

        public MathNotation MaxMathNotation
        {
            get { return (MathNotation)(_maxMathNotationId ?? 0); }
            set { MaxMathNotationId = value != 0 ? (int?)value : null; }
        }

        public int? MaxMathNotationId
        {
            get { return _maxMathNotationId; }
            set
            {
                SetState(_maxMathNotationId, value);

                _maxMathNotationId = value;
            }
        }

        public TruCharacteristicType Type
        {
            get { return (TruCharacteristicType)TypeId; }
            set { TypeId = (int)value; }
        }

        public int TypeId { get; set; }

        public string TextRange
        {
            get
            {
                // Qualitative values return their description as it is, possibly null, before any
                // number is looked at.
                if (Type == TruCharacteristicType.Qualitative)
                {
                    return QualityDescription;
                }

                // A concrete value takes precedence over any range; for example, ConcreteValue 5
                // gives "5.000" under an English culture, since N3 follows the current culture.
                if (HasConcreteValue)
                {
                    return ConcreteValue?.ToString("N3");
                }

                // The connector is used only when both bounds are set; with neither bound the
                // method returns an empty string.
                var union = HasValueMaxRange && HasValueMinRange ? " и " : string.Empty;

                var strInterval = union;

                if (HasValueMinRange)
                {
                    // The lower bound's sign, or the passed word when the notation has no symbol,
                    // comes before the value; for example, Min 5 with Greater and format A gives "
                    // > +5.000", plus the connector if a maximum exists.
                    strInterval = " " + MathNotationToString(MinMathNotation, "от") + " " + ((IsValueFormatA && ValueMinRange > 0) ? "+" : "") + ValueMinRange?.ToString("N3") + union;
                }

                if (HasValueMaxRange)
                {
                    // The upper part is appended after the lower one; for Min 5 (Greater) and Max
                    // 10 (Less) without format A, the result is " > 5.000 и  < 10.000" under an
                    // English culture.
                    strInterval = strInterval + " " + MathNotationToString(MaxMathNotation, "до") + " " + ((IsValueFormatA && ValueMaxRange > 0) ? "+" : "") + ValueMaxRange?.ToString("N3");
                }

                return strInterval;
            }
        }

        public bool HasConcreteValue => ConcreteValue != null;

        public bool HasEnumOkeu => EnumOkeuId != null;

        public bool HasValueMinRange => ValueMinRange != null;

        public bool HasValueMaxRange => ValueMaxRange != null;

        public bool IsNew => RowState == DataRowState.Added;

        public bool IsExpanded => true;

        /// <summary>
        /// Builds the object only from the stream, so the row state comes from the data instead of
        /// defaulting to Added.
        /// </summary>
        public TruCharacteristicValue(Stream stream)
        {
            Read(stream);
        }

        public TruCharacteristicValue()
        {
            RowState = DataRowState.Added;
        }

        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            Write(_writer);
        }

        /// <summary>
        /// Sealed, so the call from the stream constructor cannot reach a subclass override of this
        /// overload.
        /// </summary>
        public sealed override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            Read(_reader);
        }

        public override void Write(BinaryWriter writer)
        {
            // The field order, including maximum before minimum, must match Read exactly. Each
            // nullable value is a boolean flag, followed by the value only when it is present.
            writer.Write((int)RowState);
            writer.Write(QualityDescription ?? string.Empty);
            writer.Write(ParentId != null);

            if (ParentId != null)
            {
                writer.Write(ParentId.Value);
            }

            writer.Write(TruCharacteristicValueId != null);

            if (TruCharacteristicValueId != null)
            {
                writer.Write(TruCharacteristicValueId.Value);
            }

            writer.Write(EnumOkeuId != null);

            if (EnumOkeuId != null)
            {
                writer.Write(EnumOkeuId.Value);
                writer.Write(EnumOkeuName ?? string.Empty);
            }

            writer.Write(ConcreteValue != null);

            if (ConcreteValue != null)
            {
                writer.Write(ConcreteValue.Value);
            }

            IOUtils.WriteNullable(writer, ValueFormat);

            writer.Write(ValueMaxRange != null);

            if (ValueMaxRange != null)
            {
                writer.Write(ValueMaxRange.Value);
                // A bound's notation is written only together with its bound, so an absent bound
                // carries no notation.
                writer.Write((int) MaxMathNotation);
            }

            writer.Write(ValueMinRange != null);

            if (ValueMinRange != null)
            {
                writer.Write(ValueMinRange.Value);
                writer.Write((int) MinMathNotation);
            }

            writer.Write(TypeId);
        }

        public override void Read(BinaryReader reader)
        {
            // The row state is read first but assigned last, so the transmitted state replaces
            // whatever the setters' SetState calls do to RowState while the fields are filled.
            var rowState = (DataRowState)reader.ReadInt32();

            QualityDescription = reader.ReadString();

            if (reader.ReadBoolean())
            {
                ParentId = reader.ReadInt32();
            }

            if (reader.ReadBoolean())
            {
                TruCharacteristicValueId = reader.ReadInt32();
            }

            if (reader.ReadBoolean())
            {
                EnumOkeuId = reader.ReadInt32();
                EnumOkeuName = reader.ReadString();
            }

            if (reader.ReadBoolean())
            {
                ConcreteValue = reader.ReadDecimal();
            }

            ValueFormat = IOUtils.ReadNullableString(reader);

            if (reader.ReadBoolean())
            {
                ValueMaxRange = reader.ReadDecimal();
                // When a bound is absent, its notation keeps its current value; on a fresh object
                // that is the Greater or Less default.
                MaxMathNotation = (MathNotation)reader.ReadInt32();
            }

            if (reader.ReadBoolean())
            {
                ValueMinRange = reader.ReadDecimal();
                MinMathNotation = (MathNotation)reader.ReadInt32();
            }

            TypeId = reader.ReadInt32();

            RowState = rowState;
        }

        public TruCharacteristicValue GetCopy(bool asNew = true)
        {
            // Values are copied through the setters. The notation ids are copied, so a null
            // notation stays null, while EnumOkeuName goes through its getter and arrives empty
            // when no unit id is set. RowState is set last, so asNew true gives Added and false
            // keeps the source's state.
            return new TruCharacteristicValue
                   {
                       ConcreteValue = ConcreteValue,
                       ValueFormat = ValueFormat,
                       TruCharacteristicValueId = TruCharacteristicValueId,
                       EnumOkeuId = EnumOkeuId,
                       EnumOkeuName = EnumOkeuName,
                       ValueMaxRange = ValueMaxRange,
                       ValueMinRange = ValueMinRange,
                       QualityDescription = QualityDescription,
                       TypeId = TypeId,
                       ParentId = ParentId,
                       MaxMathNotationId = MaxMathNotationId,
                       MinMathNotationId = MinMathNotationId,
                       RowState = asNew ? DataRowState.Added : RowState
                   };
        }

        /// <summary>
        /// Maps the four comparison notations to their symbols and returns defaultVal for any other
        /// value, including 0.
        /// </summary>
        public static string MathNotationToString(MathNotation notation, string defaultVal)
        {
            switch (notation)
            {
                case MathNotation.Greater:
                    return Greater;
                case MathNotation.GreaterOrEqual:
                    return GreaterOrEqual;
                case MathNotation.Less:
                    return Less;
                case MathNotation.LessOrEqual:
                    return LessOrEqual;
            }

            return defaultVal;
        }
    }
}
