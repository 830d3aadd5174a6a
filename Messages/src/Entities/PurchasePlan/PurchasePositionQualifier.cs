using System.Data;
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities.PurchasePlan
{
    /// <summary>
    /// Сопоставление позиции плана закупок и квалификатора
    /// </summary>
    public class PurchasePositionQualifier : BaseDataClass, IQualifier
    {
        /// <summary>
        /// Baseline from the last ApplyChanges or CreateOriginalCopy, used by SetRowStatus and
        /// HasCodeChanged.
        /// </summary>
        private PurchasePositionQualifier _originalCopy;

        private PurchasePositionQualifier _editingCopy;

        /// <summary>
        /// Идентификатор связи
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Идентификатор позиции плана закупок
        /// </summary>
        public int ParentId { get; set; }

        /// <summary>
        /// Код
        /// </summary>
        public string Code
        {
            get
            {
                // The full code is the six parts concatenated with no separator. A null part
                // counts as empty.
                return CustomerCode
                    + FunctionalClassification
                    + TargetArticle
                    + CostsType
                    + Kosgu
                    + AdditionalClassification;
            }

            set
            {
                // Splits the code back into its parts using Year, so Year should be set before
                // Code.
                Velvotra.Common.Utils.SplitQualifier(value, Year, this);
            }
        }

        /// <summary>
        /// Код главного распорядителя
        /// </summary>
        public string CustomerCode { get; set; }

        /// <summary>
        /// Код функциональной классификации
        /// </summary>
        public string FunctionalClassification { get; set; }

        /// <summary>
        /// Код целевой статьи
        /// </summary>
        public string TargetArticle { get; set; }

        /// <summary>
        /// Код вида расходов
        /// </summary>
        public string CostsType { get; set; }

        /// <summary>
        /// Код КОСГУ
        /// </summary>
        public string Kosgu { get; set; }

        /// <summary>
        /// Код дополнительной классификации
        /// </summary>
        public string AdditionalClassification { get; set; }

        /// <summary>
        /// Год
        /// </summary>
        public int? Year { get; set; }

        /// <summary>
        /// Сумма
        /// </summary>
        public decimal Sum { get; set; }

        /// <summary>
        /// Идентификатор типа бюджета
        /// </summary>
        public int? BudgetTypeId { get; set; }

        /// <summary>
        /// Наименование типа бюджета
        /// </summary>
        public string BudgetTypeText { get; set; }

        /// <summary>
        /// Сумма лимита
        /// </summary>
        public decimal? LimitSum { get; set; }

        /// <summary>
        /// Остаток лимита
        /// </summary>
        public decimal? LimitBalance { get; set; }

        /// <summary>
        /// Редактируемая копия. Предназначена для редактирования без наложения изменений на себя.
        /// </summary>
        public PurchasePositionQualifier EditingCopy
        {
            get
            {
                // Created lazily on first access and kept until CreateEditingCopy is called again.
                if (_editingCopy == null)
                {
                    CreateEditingCopy();
                }

                return _editingCopy;
            }
            private set { }
        }

        public PurchasePositionQualifier(Stream stream)
        {
            Read(stream);
        }

        public PurchasePositionQualifier()
        {
            // A new instance starts with BudgetTypeId set to 0, not null, so it is written with
            // the presence flag true.
            BudgetTypeId = 0;
        }

        /// <inheritdoc />
        public override void Write(Stream stream)
        {
            base.Write(stream);

            _writer.Write(Id);
            _writer.Write(ParentId);
            _writer.Write(CustomerCode ?? string.Empty);
            _writer.Write(FunctionalClassification ?? string.Empty);
            _writer.Write(TargetArticle ?? string.Empty);
            _writer.Write(CostsType ?? string.Empty);
            _writer.Write(Kosgu ?? string.Empty);
            _writer.Write(AdditionalClassification ?? string.Empty);

            // Each nullable value is written as a presence flag followed by the value only when
            // present. Read must follow the same order.
            _writer.Write(BudgetTypeId != null);
            if (BudgetTypeId != null)
                _writer.Write(BudgetTypeId.Value);

            _writer.Write(BudgetTypeText ?? string.Empty);

            _writer.Write(Year != null);
            if (Year != null)
                _writer.Write(Year.Value);

            _writer.Write(Sum);

            _writer.Write(LimitSum != null);
            if (LimitSum != null)
                _writer.Write(LimitSum.Value);

            _writer.Write(LimitBalance != null);
            if (LimitBalance != null)
                _writer.Write(LimitBalance.Value);
        }

        /// <inheritdoc />
        public override sealed void Read(Stream stream)
        {
            base.Read(stream);

            Id = _reader.ReadInt32();
            ParentId = _reader.ReadInt32();
            CustomerCode = _reader.ReadString();
            FunctionalClassification = _reader.ReadString();
            TargetArticle = _reader.ReadString();
            CostsType = _reader.ReadString();
            Kosgu = _reader.ReadString();
            AdditionalClassification = _reader.ReadString();

            // If a flag is false the property is not assigned, so it keeps its earlier value, not
            // null.
            if (_reader.ReadBoolean())
                BudgetTypeId = _reader.ReadInt32();

            BudgetTypeText = _reader.ReadString();

            if (_reader.ReadBoolean())
                Year = _reader.ReadInt32();

            Sum = _reader.ReadDecimal();

            if (_reader.ReadBoolean())
                LimitSum = _reader.ReadDecimal();

            if (_reader.ReadBoolean())
                LimitBalance = _reader.ReadDecimal();
        }

        /// <summary>
        /// Создает неизменную копию
        /// </summary>
        public void CreateOriginalCopy()
        {
            _originalCopy = this.GetCopy();
        }

        /// <summary>
        /// Создает редактируемую копию
        /// </summary>
        public void CreateEditingCopy()
        {
            _editingCopy = this.GetCopy();
        }

        /// <summary>
        /// Создает копию объекта
        /// </summary>
        /// <param name="getQualifierId">Идентификатор копии</param>
        /// <returns>Созданная копия</returns>
        public PurchasePositionQualifier GetCopy(int? getQualifierId = null)
        {
            // The copy holds neither the original nor the editing copy of this instance.
            var purchasePositionQualifier = new PurchasePositionQualifier
            {
                Id = getQualifierId ?? Id,
                ParentId = ParentId,
                BudgetTypeId = BudgetTypeId,
                BudgetTypeText = BudgetTypeText,
                LimitSum = LimitSum,
                LimitBalance = LimitBalance,
                CustomerCode = CustomerCode,
                FunctionalClassification = FunctionalClassification,
                TargetArticle = TargetArticle,
                CostsType = CostsType,
                Kosgu = Kosgu,
                AdditionalClassification = AdditionalClassification,
                Sum = Sum,
                Year = Year,
                RowState = RowState
            };

            return purchasePositionQualifier;
        }

        /// <summary>
        /// Вносит изменения в оригинальную копию
        /// </summary>
        public void CommitChanges()
        {
            // Requires that EditingCopy was accessed or created first, otherwise _editingCopy is
            // null.
            Id = _editingCopy.Id;
            ParentId = _editingCopy.ParentId;
            BudgetTypeId = _editingCopy.BudgetTypeId;
            BudgetTypeText = _editingCopy.BudgetTypeText;
            CustomerCode = _editingCopy.CustomerCode;
            FunctionalClassification = _editingCopy.FunctionalClassification;
            TargetArticle = _editingCopy.TargetArticle;
            CostsType = _editingCopy.CostsType;
            Kosgu = _editingCopy.Kosgu;
            AdditionalClassification = _editingCopy.AdditionalClassification;
            Sum = _editingCopy.Sum;
            Year = _editingCopy.Year;
            LimitSum = _editingCopy.LimitSum;
            LimitBalance = _editingCopy.LimitBalance;
            SetRowStatus();
        }

        /// <inheritdoc />
        public override void ApplyChanges()
        {
            base.ApplyChanges();
            // The baseline is refreshed after the base call, so later comparisons start from the
            // applied state.
            CreateOriginalCopy();
        }

        /// <summary>
        /// Устанавливает статус строки
        /// </summary>
        /// <param name="standard">Неизменная копия для сравнения</param>
        public void SetRowStatus(PurchasePositionQualifier standard = null)
        {
            standard = standard ?? _originalCopy;

            // A non-positive Id marks a record not yet stored. It is always Added, even if it was
            // deleted.
            if (Id <= 0)
            {
                RowState = DataRowState.Added;
                return;
            }

            if (RowState == DataRowState.Deleted)
            {
                return;
            }

            // Needs a baseline here. With no argument and no original copy this dereferences null.
            // Limit values and BudgetTypeText are compared as well.
            if (this.Id != standard.Id
                || this.ParentId != standard.ParentId
                || !Equals(this.BudgetTypeId, standard.BudgetTypeId)
                || !string.Equals(Code, standard.Code)
                || this.Sum != standard.Sum
                || Year != standard.Year
                || LimitSum != standard.LimitSum
                || LimitBalance != standard.LimitBalance
                || !string.Equals(BudgetTypeText, standard.BudgetTypeText))
            {
                // Never resets to Unchanged. Once Modified, a row stays Modified until
                // ApplyChanges.
                RowState = DataRowState.Modified;
            }
        }

        /// <summary>
        /// Проверяет, был ли изменен код вида расходов
        /// </summary>
        /// <returns>Был ли изменен код вида расходов</returns>
        public bool HasCodeChanged()
        {
            // With no original copy, any non-null CostsType counts as changed.
            return !string.Equals(this.CostsType, this._originalCopy?.CostsType);
        }
    }
}
