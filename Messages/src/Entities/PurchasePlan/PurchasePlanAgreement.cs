/*
 * Represents a purchase plan agreement (number, date, type and four yearly sums) whose RowState
 * travels with it. Every property setter passes the old and new value to SetState before storing
 * the new one. Write and Read use their own layout, starting with RowState as an int, instead of
 * the base class's stream methods. Read restores the saved state only after all the setters have
 * run.
 */
using System;
using System.Data;
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities.PurchasePlan
{
    public class PurchasePlanAgreement : BaseDataClass
    {
        /// <summary>
        /// Backing fields let each setter hand the previous value to SetState before overwriting
        /// it.
        /// </summary>
        private int _id;
        private string _number;
        private DateTime? _date;
        private int _typeId;
        private decimal _currentYearSum;
        private decimal _firstYearSum;
        private decimal _secondYearSum;
        private decimal _subsecYearsSum;

        /// <summary>
        /// Идентификатор
        /// </summary>
        public int Id
        {
            get { return _id; }
            set
            {
                // The old value must still be in the field when SetState is called, so this call
                // comes before the assignment; every setter below keeps the same order.
                this.SetState(_id, value);
                _id = value;
            }
        }
        /// <summary>
        /// Номер
        /// </summary>
        public string Number
        {
            get { return _number; }
            set
            {
                this.SetState(_number, value);
                _number = value;
            }
        }
        /// <summary>
        /// Дата
        /// </summary>
        public DateTime? Date
        {
            get { return _date; }
            set
            {
                this.SetState(_date, value);
                _date = value;
            }
        }
        /// <summary>
        /// Идентификатор типа - связь с таблицей PurchasePlanAgreementType.
        /// </summary>
        public int TypeId
        {
            get { return _typeId; }
            set
            {
                this.SetState(_typeId, value);
                _typeId = value;
            }
        }
        /// <summary>
        /// Сумма текущего года
        /// </summary>
        public decimal CurrentYearSum
        {
            get { return _currentYearSum; }
            set
            {
                this.SetState(_currentYearSum, value);
                _currentYearSum = value;
            }
        }
        /// <summary>
        /// Сумма первого года
        /// </summary>
        public decimal FirstYearSum
        {
            get { return _firstYearSum; }
            set
            {
                this.SetState(_firstYearSum, value);
                _firstYearSum = value;
            }
        }
        /// <summary>
        /// Сумма второго года
        /// </summary>
        public decimal SecondYearSum
        {
            get { return _secondYearSum; }
            set
            {
                this.SetState(_secondYearSum, value);
                _secondYearSum = value;
            }
        }
        /// <summary>
        /// Сумма последующих лет
        /// </summary>
        public decimal SubsecYearsSum
        {
            get { return _subsecYearsSum; }
            set
            {
                this.SetState(_subsecYearsSum, value);
                _subsecYearsSum = value;
            }
        }

        public PurchasePlanAgreement(Stream stream)
        {
            Read(stream);
        }

        public PurchasePlanAgreement()
        {
            // A record created in code starts as Added; one read from a stream takes the state
            // stored there instead.
            RowState = DataRowState.Added;
        }

        #region Реализация интерфейса ISerializable

        /// <summary>
        /// Записывает состояние объекта в поток
        /// </summary>
        /// <param name="stream">Инициализированный поток</param>
        public override void Write(Stream stream)
        {
            // Creates a new writer over the given stream instead of calling base.Write. The layout
            // is: int RowState, int Id, int TypeId, string Number, bool date flag, optional date,
            // then four 16-byte decimals.
            _writer = new BinaryWriter(stream);
            _writer.Write((int)RowState);
            _writer.Write(Id);
            _writer.Write(TypeId);
            // A null Number is written as an empty string, so it comes back as "" after Read.
            _writer.Write(Number ?? String.Empty);
            _writer.Write(Date.HasValue);
            if (Date.HasValue)
                IOUtils.Write(_writer, Date.Value);

            _writer.Write(CurrentYearSum);
            _writer.Write(FirstYearSum);
            _writer.Write(SecondYearSum);
            _writer.Write(SubsecYearsSum);
        }

        /// <summary>
        /// Считывает состояние объекта из потока
        /// </summary>
        /// <param name="stream">Инициализированный поток</param>
        public sealed override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            // The stored state is held in a local because the setters below call SetState while
            // the fields are filled in; assigning RowState last makes the stored state win.
            DataRowState state = (DataRowState)_reader.ReadInt32();
            Id = _reader.ReadInt32();
            TypeId = _reader.ReadInt32();
            Number = _reader.ReadString();
            // When the flag is false, Date is not assigned and keeps its current value, which is
            // null for a freshly constructed object.
            if (_reader.ReadBoolean())
                Date = IOUtils.ReadDateTime(_reader);

            CurrentYearSum = _reader.ReadDecimal();
            FirstYearSum = _reader.ReadDecimal();
            SecondYearSum = _reader.ReadDecimal();
            SubsecYearsSum = _reader.ReadDecimal();
            RowState = state;
        }

        #endregion

        public PurchasePlanAgreement GetCopy()
        {
            // The new object starts as Added, and its setters call SetState as the initializer
            // runs. RowState is listed last so the copy ends with the source's state; for example,
            // an Unchanged source yields an Unchanged copy.
            return new PurchasePlanAgreement()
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
        }
    }
}
