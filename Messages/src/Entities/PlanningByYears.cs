/*
 * Holds a planning entry split into four periods: the current year, the first year, the second
 * year, and a bucket for the years after that. Each period has a quantity, a price and a sum, and
 * the entry also has a start and end year. Every property setter passes the old and new value to
 * SetState from BaseDataClass before storing. Sum setters store the value after
 * MathUtils.Round(value, 2). SetPrice, SetSum and SetQuantity change one period or all of them and
 * rederive the dependent value, and the binary Write and Read share one fixed field order.
 */
using Velvotra.Common;
using Velvotra.Serialization;
using System;
using System.IO;

namespace Velvotra.Messages.Entities

{
    public class PlanningByYears : BaseDataClass, ISerializableListItem
    {

        /// <summary>
        /// Quantities per period; the next-years period stands for every year after the second,
        /// matching the year &gt;= 3 branches in the setter helpers below.
        /// </summary>
        private decimal _nextYearsQuantity;
        private decimal _currentYearQuantity;
        private decimal _firstYearQuantity;
        private decimal _secondYearQuantity;

        private decimal _currentYearPrice;
        private decimal _firstYearPrice;
        private decimal _secondYearPrice;
        private decimal _nextYearsPrice;

        #region Quantity

        /// <summary>
        /// Like every setter in this class, SetState is given the old field value and the incoming
        /// value before the field is replaced.
        /// </summary>
        public decimal CurrentYearQuantity
        {
            get => _currentYearQuantity;
            set
            {
                SetState(_currentYearQuantity, value);
                _currentYearQuantity = value;
            }
        }

        public decimal FirstYearQuantity
        {
            get => _firstYearQuantity;
            set
            {
                SetState(_firstYearQuantity, value);
                _firstYearQuantity = value;
            }
        }

        public decimal SecondYearQuantity
        {
            get => _secondYearQuantity;
            set
            {
                SetState(_secondYearQuantity, value);
                _secondYearQuantity = value;
            }
        }

        public decimal NextYearsQuantity
        {
            get => _nextYearsQuantity;
            set
            {
                SetState(_nextYearsQuantity, value);
                _nextYearsQuantity = value;
            }
        }

        #endregion

        #region Sum

        /// <summary>
        /// Sums are stored rather than computed from price and quantity, so SetSum can keep a sum
        /// that its derived, rounded price does not reproduce exactly; TotalSum reads these fields.
        /// </summary>
        private decimal _currentYearSum;
        private decimal _firstYearSum;
        private decimal _secondYearSum;
        private decimal _nextYearsSum;

        public decimal CurrentYearSum
        {
            get => _currentYearSum;
            set
            {
                // SetState receives the unrounded value while the field keeps the rounded one, so
                // the value read back can differ from the one assigned.
                SetState(_currentYearSum, value);
                _currentYearSum = MathUtils.Round(value, 2);
            }
        }

        public decimal FirstYearSum
        {
            get => _firstYearSum;
            set
            {
                SetState(_firstYearSum, value);
                _firstYearSum = MathUtils.Round(value, 2);
            }
        }

        public decimal SecondYearSum
        {
            get => _secondYearSum;
            set
            {
                SetState(_secondYearSum, value);
                _secondYearSum = MathUtils.Round(value, 2);
            }
        }

        public decimal NextYearsSum
        {
            get => _nextYearsSum;
            set
            {
                SetState(_nextYearsSum, value);
                _nextYearsSum = MathUtils.Round(value, 2);
            }
        }

        #endregion

        #region Price
        public decimal CurrentYearPrice
        {
            get => _currentYearPrice;
            set
            {
                SetState(_currentYearPrice, value);
                _currentYearPrice = value;
            }
        }

        public decimal FirstYearPrice
        {
            get => _firstYearPrice;
            set
            {
                SetState(_firstYearPrice, value);
                _firstYearPrice = value;
            }
        }

        public decimal SecondYearPrice
        {
            get => _secondYearPrice;
            set
            {
                SetState(_secondYearPrice, value);
                _secondYearPrice = value;
            }
        }
        public decimal NextYearsPrice
        {
            get => _nextYearsPrice;
            set
            {
                SetState(_nextYearsPrice, value);
                _nextYearsPrice = value;
            }
        }

        #endregion

        /// <summary>
        /// The totals add all four periods regardless of StartYear and EndYear, so a period outside
        /// the year range still counts if it holds a value.
        /// </summary>
        public decimal TotalQuantity => CurrentYearQuantity + FirstYearQuantity + SecondYearQuantity + NextYearsQuantity;
        public decimal TotalSum => CurrentYearSum + FirstYearSum + SecondYearSum + NextYearsSum;
        /// <summary>
        /// With zero total quantity the current-year price is returned instead of dividing by zero;
        /// otherwise it is the weighted average, e.g. sums 100 and 50 over quantities 2 and 1 give
        /// 150 / 3 = 50.
        /// </summary>
        public decimal AvgPrice => TotalQuantity == decimal.Zero ? CurrentYearPrice : MathUtils.Round(TotalSum / TotalQuantity, 2);

        #region Year

        private int _startYear;
        private int _endYear;

        public int StartYear
        {
            get => _startYear;
            set
            {
                SetState(_startYear, value);
                _startYear = value;
            }
        }
        public int EndYear

        {
            get => _endYear;
            set
            {
                SetState(_endYear, value);
                _endYear = value;
            }
        }

        #endregion

        /// <summary>
        /// True whenever the two years differ, including when EndYear is below StartYear.
        /// </summary>
        public bool CrossYear => StartYear != EndYear;

        #region Constructor

        /// <summary>
        /// The reading constructors fill the object straight from serialized data; the
        /// parameterless one leaves every value at zero.
        /// </summary>
        public PlanningByYears(Stream stream)
        {
            Read(stream);
        }

        public PlanningByYears(BinaryReader reader)
        {
            Read(reader);
        }

        public PlanningByYears()
        {
        }
        #endregion

        #region ISerializableListItem
        public override void Write(Stream stream)
        {
            Write(new BinaryWriter(stream));
        }
        /// <summary>
        /// Layout: row state as Int32, start year, end year, then quantity, price and sum for the
        /// current, first, second and next-years periods. Read(BinaryReader) consumes exactly this
        /// order, so a new field must go into both at the same position.
        /// </summary>
        public override void Write(BinaryWriter writer)
        {
            writer.Write((Int32)RowState);
            writer.Write(StartYear);
            writer.Write(EndYear);
            writer.Write(CurrentYearQuantity);
            writer.Write(CurrentYearPrice);
            writer.Write(CurrentYearSum);
            writer.Write(FirstYearQuantity);
            writer.Write(FirstYearPrice);
            writer.Write(FirstYearSum);
            writer.Write(SecondYearQuantity);
            writer.Write(SecondYearPrice);
            writer.Write(SecondYearSum);
            writer.Write(NextYearsQuantity);
            writer.Write(NextYearsPrice);
            writer.Write(NextYearsSum);
        }

        /// <summary>
        /// Sealed, so the stream constructor that calls Read(stream) always runs this version.
        /// </summary>
        public sealed override void Read(Stream stream)
        {
            Read(new BinaryReader(stream));
        }

        /// <summary>
        /// Lets a caller holding only the interface build a fresh instance from a stream; the
        /// current instance is not changed.
        /// </summary>
        public ISerializableListItem OutRead(Stream stream)
        {
            return new PlanningByYears(stream);
        }

        public override void Read(BinaryReader reader)
        {
            // Row state is read first to match the layout but assigned only after all property
            // setters, so whatever their SetState calls do to it is replaced by the stored value.
            var rowState = (System.Data.DataRowState)reader.ReadInt32();
            StartYear = reader.ReadInt32();
            EndYear = reader.ReadInt32();
            CurrentYearQuantity = reader.ReadDecimal();
            CurrentYearPrice = reader.ReadDecimal();
            CurrentYearSum = reader.ReadDecimal();
            FirstYearQuantity = reader.ReadDecimal();
            FirstYearPrice = reader.ReadDecimal();
            FirstYearSum = reader.ReadDecimal();
            SecondYearQuantity = reader.ReadDecimal();
            SecondYearPrice = reader.ReadDecimal();
            SecondYearSum = reader.ReadDecimal();
            NextYearsQuantity = reader.ReadDecimal();
            NextYearsPrice = reader.ReadDecimal();
            NextYearsSum = reader.ReadDecimal();
            RowState = rowState;
        }

        #endregion

        #region GetCopy
        /// <summary>
        /// Get Copy Item
        /// </summary>
        /// <returns>Item</returns>
        internal PlanningByYears GetCopy(bool asNew = false)
        {
            var item = new PlanningByYears();
            CopyData(this, item);
            // CopyData carries the values; the row state is then written straight to the field,
            // set to Added when asNew is true and to the source's state otherwise.
            item._rowState = (asNew) ? System.Data.DataRowState.Added : this._rowState;
            return item;
        }
        #endregion

        /// <summary>
        /// When hasNumericAmount is false, each period is turned into a 1-or-0 quantity with sum
        /// equal to price times that quantity, and the current year always gets quantity 1 and sum
        /// equal to its price. A true argument changes nothing.
        /// </summary>
        public void SetHasNumericAmoun(bool hasNumericAmount)
        {
            if (!hasNumericAmount)
            {
                CurrentYearQuantity = 1;
                CurrentYearSum = _currentYearPrice;
                // yearsCount decides which later periods may stay; with EndYear two above
                // StartYear it is 2, so the first and second year can get quantity 1 but next
                // years always gets 0.
                var yearsCount = EndYear - StartYear;
                // The test reads the old sum field before the next line overwrites it, so a period
                // whose sum was zero or negative drops to quantity 0 and sum 0.
                FirstYearQuantity = _firstYearSum > 0 && yearsCount >= 1 ? 1 : 0;
                FirstYearSum = FirstYearQuantity * _firstYearPrice;
                SecondYearQuantity = _secondYearSum > 0 && yearsCount >= 2 ? 1 : 0;
                SecondYearSum = SecondYearQuantity * _secondYearPrice;
                NextYearsQuantity = _nextYearsSum > 0 && yearsCount >= 3 ? 1 : 0;
                NextYearsSum = NextYearsQuantity * _nextYearsPrice;
            }
        }
        /// <summary>
        /// year picks the period: -1, the default, updates all four; 0 the current year; 1 and 2
        /// the first and second year; any value of 3 or more the next-years period. A null year or
        /// any other negative value matches no branch and changes nothing.
        /// </summary>
        public void SetPrice(decimal price, int? year = -1)
        {
            if (year == -1 || year == 0)
            {
                CurrentYearPrice = price;
                // The sum is rederived from the new price and the existing quantity, then passed
                // through the sum setter's rounding; price 12.5 with quantity 3 stores 37.5.
                CurrentYearSum = CurrentYearPrice * CurrentYearQuantity;
            }
            if (year == -1 || year == 1)
            {
                FirstYearPrice = price;
                FirstYearSum = FirstYearPrice * FirstYearQuantity;
            }
            if (year == -1 || year == 2)
            {
                SecondYearPrice = price;
                SecondYearSum = SecondYearPrice * SecondYearQuantity;
            }
            if (year == -1 || year >= 3)
            {
                NextYearsPrice = price;
                NextYearsSum = NextYearsPrice * NextYearsQuantity;
            }
        }

        /// <summary>
        /// Same period selection as SetPrice; with -1 the same sum is written to every period, not
        /// split between them.
        /// </summary>
        public void SetSum(decimal sum, int? year = -1)
        {
            if (year == -1 || year == 0)
            {
                // A period with zero or negative quantity cannot hold a sum, so both its sum and
                // price become 0.
                CurrentYearSum = CurrentYearQuantity > decimal.Zero ? sum : decimal.Zero;
                // Price comes from the stored, already rounded sum: sum 100 with quantity 3 gives
                // 100 / 3, rounded to 33.33.
                CurrentYearPrice = CurrentYearQuantity > decimal.Zero ? MathUtils.Round(CurrentYearSum / CurrentYearQuantity, 2) :
                    decimal.Zero;
            }
            if (year == -1 || year == 1)
            {
                FirstYearSum = FirstYearQuantity > decimal.Zero ? sum : decimal.Zero;
                FirstYearPrice = FirstYearQuantity > decimal.Zero ? MathUtils.Round(FirstYearSum / FirstYearQuantity, 2) :
                    decimal.Zero;
            }
            if (year == -1 || year == 2)
            {
                SecondYearSum = SecondYearQuantity > decimal.Zero ? sum : decimal.Zero;
                SecondYearPrice = SecondYearQuantity > decimal.Zero ? MathUtils.Round(SecondYearSum / SecondYearQuantity, 2) :
                   decimal.Zero;
            }
            if (year == -1 || year >= 3)
            {
                NextYearsSum = NextYearsQuantity > decimal.Zero ? sum : decimal.Zero;
                NextYearsPrice = NextYearsQuantity > decimal.Zero ? MathUtils.Round(NextYearsSum / NextYearsQuantity, 2) :
                    decimal.Zero;
            }
        }

        /// <summary>
        /// Same period selection as SetPrice, but year is not nullable; each changed period's sum
        /// becomes its existing price times the new quantity.
        /// </summary>
        public void SetQuantity(decimal quantity, int year)
        {
            if (year == -1 || year == 0)
            {
                CurrentYearQuantity = quantity;
                CurrentYearSum = CurrentYearPrice * CurrentYearQuantity;
            }
            if (year == -1 || year == 1)
            {
                FirstYearQuantity = quantity;
                FirstYearSum = FirstYearPrice * FirstYearQuantity;
            }
            if (year == -1 || year == 2)
            {
                SecondYearQuantity = quantity;
                SecondYearSum = SecondYearPrice * SecondYearQuantity;
            }
            if (year == -1 || year >= 3)
            {
                NextYearsQuantity = quantity;
                NextYearsSum = NextYearsPrice * NextYearsQuantity;
            }
        }

        /// <summary>
        /// Copies the year range and all twelve period values through the setters, so each
        /// assignment passes through SetState and sum rounding; the row state of ed is not copied.
        /// </summary>
        public void Fill(PlanningByYears ed)
        {
            EndYear = ed.EndYear;
            StartYear = ed.StartYear;
            CurrentYearQuantity = ed.CurrentYearQuantity;
            CurrentYearPrice = ed.CurrentYearPrice;
            CurrentYearSum = ed.CurrentYearSum;
            FirstYearQuantity = ed.FirstYearQuantity;
            FirstYearPrice = ed.FirstYearPrice;
            FirstYearSum = ed.FirstYearSum;
            SecondYearQuantity = ed.SecondYearQuantity;
            SecondYearPrice = ed.SecondYearPrice;
            SecondYearSum = ed.SecondYearSum;
            NextYearsPrice = ed.NextYearsPrice;
            NextYearsQuantity = ed.NextYearsQuantity;
            NextYearsSum = ed.NextYearsSum;
        }
    }
}
