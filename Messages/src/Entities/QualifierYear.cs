/*
 * Holds one yearly record made of six code segments, amounts, limits and national project details,
 * with edit tracking from BaseDataClass and a binary stream format. Tracked setters pass the old
 * and new value to SetState before storing, while the composite Code is built from the segments on
 * read and handed to Utils.SplitQualifier on write. Write and Read share one fixed field order,
 * with a presence flag before each optional value, and Read applies the stored RowState only after
 * every setter has run. Copy, commit and comparison methods let callers edit a detached copy and
 * match records by code, budget type and year.
 */
using System;
using System.Data;
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    using Utils = Velvotra.Common.Utils;
    /// <summary>
    /// Besides its data, the class acts as its own ISerializableListItem factory through OutRead
    /// and supplies code-based comparisons for finding matching records among several records.
    /// </summary>
    public class QualifierYear : BaseDataClass, IQualifier, ISerializableListItem
    {
        /// <summary>
        /// Backing fields for the tracked properties; the constructors assign some of them
        /// directly, so those values do not go through SetState.
        /// </summary>
        private decimal _sum;
        private int? _year;
        private int? _budgetTypeId;
        private string _customerCode;
        private string _functionalClassification;
        private string _targetArticle;
        private string _costsType;
        private string _kosgu;
        private string _additionalClassification;
        private int? _parentId;
        private string _codeDop;
        private decimal? _economy;
        private int? _nationalProjectId;

        /// <summary>
        /// Идентификатор записи
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Идентификатор записи родительского элемента
        /// </summary>
        public int? ParentId { get { return _parentId; } set { SetState(_parentId, value); _parentId = value; } }

        /// <summary>
        /// Объем
        /// </summary>
        public decimal Sum { get { return _sum; } set { SetState<decimal>(_sum, value); _sum = value; } }

        /// <summary>
        /// Лимит
        /// </summary>
        public decimal? LimitSum { get; set; }

        /// <summary>
        /// Остаток лимита
        /// </summary>
        public decimal? LimitBalance { get; set; }

        /// <summary>
        /// Остаток плана
        /// </summary>
        public decimal? Balance { get; set; }

        /// <summary>
        /// Год
        /// </summary>
        public int? Year { get { return _year; } set { SetState<int?>(_year, value); _year = value; } }

        /// <summary>
        /// Код бюджетной классификации
        /// </summary>
        public int? BudgetTypeId { get { return _budgetTypeId; } set { SetState<int?>(_budgetTypeId, value); _budgetTypeId = value; } }

        /// <summary>
        /// Код
        /// </summary>
        public string Code
        {
            // The getter concatenates the segments in fixed order, and a null segment adds
            // nothing, so the result is never null. For example, "905", "0702", "0210100000",
            // "611", "241" and a null AdditionalClassification give "90507020210100000611241".
            get { return CustomerCode + FunctionalClassification + TargetArticle + CostsType + Kosgu + AdditionalClassification; }
            // The string is not kept. Utils.SplitQualifier receives it together with the current
            // Year and this instance, so whatever the getter returns afterward depends on what
            // that call assigns. Because Year is passed in, callers such as CommitChanges set Year
            // before Code.
            set { SetState(Code, value); Utils.SplitQualifier(value, Year, this); }
        }

        /// <summary>
        /// Код без КОСГУ
        /// </summary>
        public string CodeWithoutKosgu
        {
            // Leaves out both Kosgu and AdditionalClassification. EqualsByCodeWithoutKosgu
            // compares this value, so two records that differ only in those two segments still
            // match.
            get { return CustomerCode + FunctionalClassification + TargetArticle + CostsType; }
        }

        /// <summary>
        /// Код заказчика
        /// </summary>
        public string CustomerCode { get { return _customerCode; } set { SetState(_customerCode, value); _customerCode = value; } }

        /// <summary>
        /// Функциональная классификация
        /// </summary>
        public string FunctionalClassification { get { return _functionalClassification; } set { SetState(_functionalClassification, value); _functionalClassification = value; } }

        /// <summary>
        /// Целевая статья
        /// </summary>
        public string TargetArticle { get { return _targetArticle; } set { SetState(_targetArticle, value); _targetArticle = value; } }

        /// <summary>
        /// Вид расходов
        /// </summary>
        public string CostsType { get { return _costsType; } set { SetState(_costsType, value); _costsType = value; } }

        /// <summary>
        /// Код по КОСГУ
        /// </summary>
        public string Kosgu { get { return _kosgu; } set { SetState(_kosgu, value); _kosgu = value; } }

        /// <summary>
        /// Дополнительная классификация
        /// </summary>
        public string AdditionalClassification { get { return _additionalClassification; } set { SetState(_additionalClassification, value); _additionalClassification = value; } }

        /// <summary>
        /// Has no SetState call, so changing it does not go through edit tracking, but Write and
        /// Read still carry it.
        /// </summary>
        public string BudgetTypeText { get; set; }

        /// <summary>
        /// Код дополнительного рагзреза
        /// </summary>
        public string CodeDop { get { return _codeDop; } set { SetState(_codeDop, value); _codeDop = value; } }
        public decimal? Economy { get { return _economy; } set { SetState(_economy, value); _economy = value; } }
        
        /// <summary>
        /// Идентификатор национального проекта
        /// </summary>
        public int? NationalProjectId { get { return _nationalProjectId; } set { SetState(_nationalProjectId, value); _nationalProjectId = value; } }

        /// <summary>
        /// Название национального проекта
        /// </summary>
        public string NationalProjectName { get; set; }

        /// <summary>
        /// Название родительского национального проекта
        /// </summary>
        public string ParentNationalProjectName { get; set; }

        /// <summary>
        /// Код национального проекта
        /// </summary>
        public string NationalProjectCode { get; set; }

        public string Comment { get; set; }

        /// <summary>
        /// Начало планового периода
        /// </summary>
        public int? PlanningPeriodStartYear { get; set; }

        /// <summary>
        /// Конец планового периода
        /// </summary>
        public int? PlanningPeriodEndYear { get; set; }

        /// <summary>
        /// Плановый период
        /// </summary>
        public string PlanningPeriod
        {
            get
            {
                // Both years are needed; if either is missing the result is an empty string, not a
                // half range. With start 5 and end 7 the result is "5 - 7".
                if (!PlanningPeriodStartYear.HasValue || !PlanningPeriodEndYear.HasValue)
                    return string.Empty;
                return $"{PlanningPeriodStartYear} - {PlanningPeriodEndYear}";
            }
        }

        /// <summary>
        /// Выходит за плановый период
        /// </summary>
        public bool IsBeyondPlanPeriod { get; set; }
        
        /// <summary>
        /// Признак нового объекта
        /// </summary>
        public bool IsNew { get { return Id < 0 || RowState == System.Data.DataRowState.Added; } }
        
        /// <summary>
        /// Признак удалённого объекта
        /// </summary>
        public bool IsDeleted { get { return RowState == System.Data.DataRowState.Deleted; } }

        /// <summary>
        /// Идентификатор получателя средств бюджета
        /// </summary>
        public int? Recipient { get; set; }

        /// <summary>
        /// Fills the object from a stream and does not chain to the parameterless constructor.
        /// Absent Year or BudgetTypeId therefore stay null instead of taking the defaults set
        /// there.
        /// </summary>
        public QualifierYear(Stream stream)
        {
            // Read is sealed, so this constructor always runs the implementation in this class,
            // even when the object is a derived type.
            Read(stream);
        }

        public QualifierYear()
        {
            // A freshly built record starts as Added, so IsNew is true even when Id is zero or
            // positive.
            RowState = System.Data.DataRowState.Added;
            // BudgetTypeId and Year are written to their fields directly, so these defaults do not
            // pass through SetState. The year comes from the local clock.
            _budgetTypeId = 0;
            _year = DateTime.Now.Year;
        }

        public override void Write(Stream stream)
        {
            // The writer is not disposed, because disposing a BinaryWriter closes the underlying
            // stream by default. Leaving it open lets list items be written one after another.
            _writer = new BinaryWriter(stream);
            // The field order from here to the end is the wire format. Read must consume exactly
            // the same sequence, so any field added or reordered has to change in both methods at
            // once.
            _writer.Write((Int32)_rowState);
            _writer.Write(Id);
            // Each nullable value is written as a boolean flag followed by the value only when the
            // flag is true. A missing ParentId therefore takes one byte.
            _writer.Write(ParentId.HasValue);
            if (ParentId.HasValue)
                _writer.Write(ParentId.Value);
            // Null strings are written as empty strings, so after a round trip a null segment
            // comes back as "" rather than null.
            _writer.Write(CustomerCode ?? string.Empty);
            _writer.Write(FunctionalClassification ?? string.Empty);
            _writer.Write(TargetArticle ?? string.Empty);
            _writer.Write(CostsType ?? string.Empty);
            _writer.Write(Kosgu ?? string.Empty);
            _writer.Write(AdditionalClassification ?? string.Empty);
            _writer.Write(CodeDop ?? string.Empty);
            _writer.Write(BudgetTypeId.HasValue);
            if (BudgetTypeId.HasValue)
                _writer.Write(BudgetTypeId.Value);
            _writer.Write(BudgetTypeText ?? string.Empty);
            _writer.Write(Year.HasValue);
            if (Year.HasValue)
                _writer.Write(Year.Value);
            _writer.Write(Sum);
            _writer.Write(Economy.HasValue);
            if (Economy.HasValue)
                _writer.Write(Economy.Value);
            _writer.Write(NationalProjectId.HasValue);
            // One flag covers the project id and its three text fields. If NationalProjectId is
            // null, the name and code fields are dropped even when they hold text.
            if (NationalProjectId.HasValue)
            {
                _writer.Write(NationalProjectId.Value);
                _writer.Write(NationalProjectName ?? string.Empty);
                _writer.Write(ParentNationalProjectName ?? string.Empty);
                _writer.Write(NationalProjectCode ?? string.Empty);
            }
            _writer.Write(LimitSum.HasValue);
            if (LimitSum.HasValue)
                _writer.Write(LimitSum.Value);
            _writer.Write(LimitBalance.HasValue);
            if (LimitBalance.HasValue)
                _writer.Write(LimitBalance.Value);
            _writer.Write(Balance.HasValue);
            if (Balance.HasValue)
                _writer.Write(Balance.Value);
            _writer.Write(Comment ?? string.Empty);
            _writer.Write(PlanningPeriodStartYear.HasValue);
            if (PlanningPeriodStartYear.HasValue)
                _writer.Write(PlanningPeriodStartYear.Value);
            _writer.Write(PlanningPeriodEndYear.HasValue);
            if (PlanningPeriodEndYear.HasValue)
                _writer.Write(PlanningPeriodEndYear.Value);
            _writer.Write(IsBeyondPlanPeriod);
            _writer.Write(Recipient.HasValue);
            if(Recipient.HasValue)
                _writer.Write(Recipient.Value);
        }

        /// <summary>
        /// This method mirrors Write step by step. Each flag read decides whether the value that
        /// follows is present, so a single mismatch shifts every later field.
        /// </summary>
        public sealed override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            // The stored row state is kept in a local variable because the property setters below
            // call SetState while the object is being filled.
            var rowState = (DataRowState)_reader.ReadInt32();
            Id = _reader.ReadInt32();
            if (_reader.ReadBoolean())
                ParentId = _reader.ReadInt32();
            CustomerCode = _reader.ReadString();
            FunctionalClassification = _reader.ReadString();
            TargetArticle = _reader.ReadString();
            CostsType = _reader.ReadString();
            Kosgu = _reader.ReadString();
            AdditionalClassification = _reader.ReadString();
            CodeDop = _reader.ReadString();
            if (_reader.ReadBoolean())
                BudgetTypeId = _reader.ReadInt32();
            BudgetTypeText = _reader.ReadString();
            if (_reader.ReadBoolean())
                Year = _reader.ReadInt32();
            Sum = _reader.ReadDecimal();
            if (_reader.ReadBoolean())
                Economy = _reader.ReadDecimal();
            if (_reader.ReadBoolean())
            {
                NationalProjectId = _reader.ReadInt32();
                NationalProjectName = _reader.ReadString();
                ParentNationalProjectName = _reader.ReadString();
                NationalProjectCode = _reader.ReadString();
            }
            if (_reader.ReadBoolean())
                LimitSum = _reader.ReadDecimal();
            if (_reader.ReadBoolean())
                LimitBalance = _reader.ReadDecimal();
            if (_reader.ReadBoolean())
                Balance = _reader.ReadDecimal();
            Comment = _reader.ReadString();
            if (_reader.ReadBoolean())
                PlanningPeriodStartYear = _reader.ReadInt32();
            if (_reader.ReadBoolean())
                PlanningPeriodEndYear = _reader.ReadInt32();
            IsBeyondPlanPeriod = _reader.ReadBoolean();
            if (_reader.ReadBoolean())
                Recipient = _reader.ReadInt32();

            // RowState is assigned last, so the state that was written wins over whatever the
            // setter calls above left behind.
            RowState = rowState;
        }

        /// <summary>
        /// Ignores this instance's data and builds a new record from the stream, so any instance
        /// can serve as the reader for a list of records.
        /// </summary>
        public ISerializableListItem OutRead(Stream stream)
        {
            return new QualifierYear(stream);
        }

        /// <summary>
        /// Copies identity, code, amounts and national project fields from the edited copy through
        /// the tracked setters. Limits, balances, comment, planning period and Recipient are left
        /// unchanged.
        /// </summary>
        public virtual void CommitChanges(QualifierYear edit)
        {
            Id = edit.Id;
            ParentId = edit.ParentId;
            // Year is set before Code because the Code setter passes Year to Utils.SplitQualifier.
            Year = edit.Year;
            Sum = edit.Sum;
            Economy = edit.Economy;
            Code = edit.Code;
            CodeDop = edit.CodeDop;
            BudgetTypeId = edit.BudgetTypeId;
            BudgetTypeText = edit.BudgetTypeText;
            NationalProjectId = edit.NationalProjectId;
            NationalProjectName = edit.NationalProjectName;
            NationalProjectCode = edit.NationalProjectCode;
            ParentNationalProjectName = edit.ParentNationalProjectName;
        }

        /// <summary>
        /// The new instance starts as Added from its constructor before CopyData runs. Only when an
        /// id is given are RowState forced back to Added and Id replaced, so the copy can be saved
        /// as a new record.
        /// </summary>
        public QualifierYear GetCopy(int? newQualifierId)
        {
            QualifierYear retVal = new QualifierYear();
            CopyData(this, retVal);
            if (newQualifierId.HasValue)
            {
                retVal.RowState = DataRowState.Added;
                retVal.Id = newQualifierId.Value;
            }
            return retVal;
        }

        /// <summary>
        /// Unlike GetCopy, this copies the current RowState explicitly, so an edited copy of an
        /// unchanged record keeps that state.
        /// </summary>
        public QualifierYear CreateEditingCopy()
        {
            QualifierYear q = new QualifierYear();
            CopyData(this, q);
            q.RowState = RowState;
            return q;
        }

        /// <summary>
        /// A null argument returns false. Year and BudgetTypeId are compared as nullables, so two
        /// nulls count as equal.
        /// </summary>
        public bool EqualsByCode(QualifierYear q)
        {
            if (q != null && string.Equals(Code, q.Code))
                if (BudgetTypeId == q.BudgetTypeId && Year == q.Year)
                    return true;
            return false;
        }

        /// <summary>
        /// Same as EqualsByCode but on the shortened code. object.Equals on two nullable ints
        /// treats two nulls as equal, just as == does for Year.
        /// </summary>
        public bool EqualsByCodeWithoutKosgu(QualifierYear q)
        {
            if (q != null && string.Equals(CodeWithoutKosgu, q.CodeWithoutKosgu)
                && object.Equals(BudgetTypeId, q.BudgetTypeId)
                && Year == q.Year)
                return true;
            return false;
        }

        /// <summary>
        /// Each of the five mapped segments is checked by Utils.IsEmptyCode, with the enum value
        /// passed as an int. Any other type, AdditionalClassification included, gives false.
        /// </summary>
        public bool IsEmptyCode(QualifierType type)
        {
            if (type == QualifierType.CustomerCode)
                return Utils.IsEmptyCode(CustomerCode, (int)type);
            if (type == QualifierType.FunctionalClassification)
                return Utils.IsEmptyCode(FunctionalClassification, (int)type);
            if (type == QualifierType.TargetArticle)
                return Utils.IsEmptyCode(TargetArticle, (int)type);
            if (type == QualifierType.CostsType)
                return Utils.IsEmptyCode(CostsType, (int)type);
            if (type == QualifierType.KOSGU)
                return Utils.IsEmptyCode(Kosgu, (int)type);
            return false;
        }

        /// <summary>
        /// Matches only on CostsType, Year and BudgetTypeId; every other code segment is ignored.
        /// The strings are compared by value with ==.
        /// </summary>
        public bool EqualsByKvr(QualifierYear q)
        {
            if (this.CostsType == q.CostsType && this.Year == q.Year && q.BudgetTypeId == this.BudgetTypeId)
                return true;
            return false;
        }
    }
}
