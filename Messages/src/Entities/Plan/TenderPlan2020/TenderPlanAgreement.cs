/*
 * Holds one agreement of a tender plan: number, date, type, and sums for the current year, the
 * next two years and subsequent years. Every property setter passes old and new values to SetState
 * before storing, so changes feed the base row-state tracking. Read, Write and GetCopy all assign
 * RowState after the other fields, so an explicit state overrides whatever those setters did.
 */
using System;
using System.Data;
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities.Plan.TenderPlan2020
{
    public class TenderPlanAgreement : BaseDataClass
    {
        private int _id;
        private string _number;
        private DateTime? _date;
        private int _typeId;
        private decimal _currentYearSum;
        private decimal _firstYearSum;
        private decimal _secondYearSum;
        private decimal _subsecYearsSum;

        public int Id
        {
            get
            {
                return _id;
            }
            set
            {
                // SetState needs the old value, so the call must come before the field is
                // overwritten.
                SetState(_id, value);
                _id = value;
            }
        }

        public string Number
        {
            get
            {
                return _number;
            }
            set
            {
                SetState(_number, value);
                _number = value;
            }
        }

        public DateTime? Date
        {
            get
            {
                return _date;
            }
            set
            {
                SetState(_date, value);
                _date = value;
            }
        }

        public int TypeId
        {
            get
            {
                return _typeId;
            }
            set
            {
                SetState(_typeId, value);
                _typeId = value;
            }
        }

        public decimal CurrentYearSum
        {
            get
            {
                return _currentYearSum;
            }
            set
            {
                SetState(_currentYearSum, value);
                _currentYearSum = value;
            }
        }

        public decimal FirstYearSum
        {
            get
            {
                return _firstYearSum;
            }
            set
            {
                SetState(_firstYearSum, value);
                _firstYearSum = value;
            }
        }

        public decimal SecondYearSum
        {
            get
            {
                return _secondYearSum;
            }
            set
            {
                SetState(_secondYearSum, value);
                _secondYearSum = value;
            }
        }

        public decimal SubsecYearsSum
        {
            get
            {
                return _subsecYearsSum;
            }
            set
            {
                SetState(_subsecYearsSum, value);
                _subsecYearsSum = value;
            }
        }

        /// <summary>
        /// Decided by the ID alone, not by RowState: Id 0 or -2 is new and Id 5 is not, even if the
        /// row state says Added.
        /// </summary>
        public bool IsNew
        {
            get
            {
                return Id <= 0;
            }
        }

        public bool IsDeleted
        {
            get
            {
                return RowState == DataRowState.Deleted;
            }
        }

        public TenderPlanAgreement(Stream stream)
        {
            Read(stream);
        }

        /// <summary>
        /// A newly constructed agreement starts as Added; GetCopy's initializer runs after this and
        /// overwrites that state.
        /// </summary>
        public TenderPlanAgreement()
        {
            RowState = DataRowState.Added;
        }

        /// <summary>
        /// Layout: row state as int, Id, TypeId, Number (null written as empty), a date presence
        /// flag followed by the date only when present, then the four sums as decimals. Read must
        /// follow the same order.
        /// </summary>
        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);

            _writer.Write((int)RowState);
            _writer.Write(Id);
            _writer.Write(TypeId);
            _writer.Write(Number ?? string.Empty);
            _writer.Write(Date.HasValue);

            if (Date.HasValue)
                IOUtils.Write(_writer, Date.Value);

            _writer.Write(CurrentYearSum);
            _writer.Write(FirstYearSum);
            _writer.Write(SecondYearSum);
            _writer.Write(SubsecYearsSum);
        }

        public sealed override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);

            DataRowState rowState = (DataRowState)_reader.ReadInt32();

            Id = _reader.ReadInt32();
            TypeId = _reader.ReadInt32();
            Number = _reader.ReadString();

            // When the flag is false, Date is not assigned and stays null, as on any instance
            // built through this constructor.
            if (_reader.ReadBoolean())
                Date = IOUtils.ReadDateTime(_reader);

            CurrentYearSum = _reader.ReadDecimal();
            FirstYearSum = _reader.ReadDecimal();
            SecondYearSum = _reader.ReadDecimal();
            SubsecYearsSum = _reader.ReadDecimal();
            // Assigned last so the stored state replaces any change the setters above made through
            // SetState.
            RowState = rowState;
        }

        /// <summary>
        /// Object initializer assignments run in the listed order after the constructor sets Added,
        /// so RowState, placed last, gives the copy the source's state.
        /// </summary>
        public TenderPlanAgreement GetCopy()
        {
            var agreement = new TenderPlanAgreement
            {
                Id = Id,
                TypeId = TypeId,
                Number = Number,
                Date = Date,
                CurrentYearSum = CurrentYearSum,
                FirstYearSum = FirstYearSum,
                SecondYearSum = SecondYearSum,
                SubsecYearsSum = SubsecYearsSum,
                RowState = RowState
            };

            return agreement;
        }
    }
}
