using System;
using System.Data;
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities.PurchasePlan223
{
    /// <summary>
    /// Строка бюджетных средств
    /// </summary>
    public class PurchasePlan223RowBudgetFinance : BaseDataClass
    {
        /// <summary>
        /// Baseline for SetRowStatus, set by ApplyChanges or CreateOriginalCopy.
        /// </summary>
        private PurchasePlan223RowBudgetFinance _originalCopy;

        private PurchasePlan223RowBudgetFinance _editingCopy;

        /// <summary>
        /// Идентификатор бюджетной обеспеченности
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Идентификатор типа бюджетных средств
        /// </summary>
        public int? BudgetFinanceTypeId { get; set; }

        /// <summary>
        /// Тип бюджетных средств
        /// </summary>
        public string BudgetFinanceType { get; set; }

        /// <summary>
        /// Целевая статья расходов в формате 223 обрезанная до XXX
        /// </summary>
        public string TargetCode { get; set; }

        /// <summary>
        /// Код вида расходов в формате 223 обрезанный до XXX
        /// </summary>
        public string KVR { get; set; }

        /// <summary>
        /// Реестровый номер контракта из источника
        /// </summary>
        public string ContractReestrNumber { get; set; }

        /// <summary>
        /// Срок окончания существования контракта из источника
        /// </summary>
        public DateTime? ContractEndStageDate { get; set; }

        /// <summary>
        /// Сумма
        /// </summary>
        public decimal Summ { get; set; }

        /// <summary>
        /// Редактируемая копия. Предназначена для редактирования без наложения изменений на себя.
        /// </summary>
        public PurchasePlan223RowBudgetFinance EditingCopy
        {
            get
            {
                if (_editingCopy == null)
                {
                    this.CreateEditingCopy();
                }

                return this._editingCopy;
            }
        }

        public PurchasePlan223RowBudgetFinance(Stream stream)
        {
            Read(stream);
        }

        public PurchasePlan223RowBudgetFinance()
        {
        }

        /// <inheritdoc />
        public override void Write(Stream stream)
        {
            base.Write(stream);

            _writer.Write(Id);
            _writer.Write(BudgetFinanceTypeId != null);

            if (BudgetFinanceTypeId != null)
            {
                _writer.Write(BudgetFinanceTypeId.Value);
            }

            _writer.Write(BudgetFinanceType ?? string.Empty);
            _writer.Write(TargetCode ?? string.Empty);
            _writer.Write(KVR ?? string.Empty);
            _writer.Write(ContractReestrNumber ?? string.Empty);

            // The date is written after a presence flag. If the flag is false on read, the
            // previous value is kept.
            _writer.Write(ContractEndStageDate != null);

            if (ContractEndStageDate != null)
            {
                IOUtils.Write(_writer, ContractEndStageDate.Value);
            }

            _writer.Write(Summ);
        }

        public override sealed void Read(Stream stream)
        {
            base.Read(stream);

            Id = _reader.ReadInt32();

            if (_reader.ReadBoolean())
            {
                BudgetFinanceTypeId = _reader.ReadInt32();
            }

            BudgetFinanceType = _reader.ReadString();
            TargetCode = _reader.ReadString();
            KVR = _reader.ReadString();
            ContractReestrNumber = _reader.ReadString();

            if (_reader.ReadBoolean())
            {
                ContractEndStageDate = IOUtils.ReadDateTime(_reader);
            }

            Summ = _reader.ReadDecimal();
        }

        /// <summary>
        /// Создает неизменную копию
        /// </summary>
        public void CreateOriginalCopy()
        {
            _originalCopy = GetCopyInternal();
        }

        /// <summary>
        /// Создает редактируемую копию
        /// </summary>
        public void CreateEditingCopy()
        {
            _editingCopy = GetCopyInternal();
        }

        /// <summary>
        /// Создает копию объекта
        /// </summary>
        /// <returns>Созданная копия</returns>
        private PurchasePlan223RowBudgetFinance GetCopyInternal()
        {
            // The copy shares this row's baseline reference, so the editing copy can be compared
            // against the same original.
            return new PurchasePlan223RowBudgetFinance
            {
                _originalCopy = this._originalCopy,
                Id = Id,
                BudgetFinanceTypeId = BudgetFinanceTypeId,
                BudgetFinanceType = BudgetFinanceType,
                TargetCode = TargetCode,
                KVR = KVR,
                ContractReestrNumber = ContractReestrNumber,
                ContractEndStageDate = ContractEndStageDate,
                Summ = Summ,
                RowState = RowState
            };
        }

        /// <summary>
        /// Создает копию объекта
        /// </summary>
        /// <param name="id">Идентификатор копии</param>
        /// <returns>Созданная копия</returns>
        public PurchasePlan223RowBudgetFinance GetCopy(int? id = null)
        {
            var purchasePlan223RowBudgetFinance = GetCopyInternal();
            // A duplicate is always a new row. When no id is given it keeps the source Id, which
            // makes it look stored if that Id is positive.
            purchasePlan223RowBudgetFinance.RowState = DataRowState.Added;
            purchasePlan223RowBudgetFinance.Id = id ?? purchasePlan223RowBudgetFinance.Id;

            return purchasePlan223RowBudgetFinance;
        }

        /// <summary>
        /// Вносит изменения в оригинальную копию
        /// </summary>
        public void CommitChanges()
        {
            // Requires that EditingCopy was accessed first.
            Id = _editingCopy.Id;
            BudgetFinanceTypeId = _editingCopy.BudgetFinanceTypeId;
            BudgetFinanceType = _editingCopy.BudgetFinanceType;
            TargetCode = _editingCopy.TargetCode;
            KVR = _editingCopy.KVR;
            ContractReestrNumber = _editingCopy.ContractReestrNumber;
            ContractEndStageDate = _editingCopy.ContractEndStageDate;
            Summ = _editingCopy.Summ;
            SetRowStatus();
        }

        /// <inheritdoc />
        public override void ApplyChanges()
        {
            base.ApplyChanges();
            CreateOriginalCopy();
        }

        /// <summary>
        /// Устанавливает статус строки
        /// </summary>
        /// <param name="standard">Неизменная копия для сравнения</param>
        public void SetRowStatus(PurchasePlan223RowBudgetFinance standard = null)
        {
            standard = standard ?? _originalCopy;

            // A non-positive Id always means Added, regardless of deletion.
            if (Id <= 0)
            {
                RowState = DataRowState.Added;
                return;
            }

            if (RowState == DataRowState.Deleted)
            {
                return;
            }

            // Compare returns true when the rows differ. It ignores Id, BudgetFinanceType text and
            // ContractEndStageDate.
            if (Compare(standard))
            {
                RowState = DataRowState.Modified;
            }
        }

        /// <summary>
        /// Производит проверку наличия изменений
        /// </summary>
        /// <returns>Наличие изменений</returns>
        public bool CheckChanges()
        {
            SetRowStatus();

            return IsChanged;
        }

        /// <summary>
        /// Проверяет, были ли изменения относительно указанной версии
        /// </summary>
        /// <param name="standard">Версия для сравнения</param>
        /// <returns>Наличие отличий от версии</returns>
        private bool Compare(PurchasePlan223RowBudgetFinance standard)
        {
            return this.BudgetFinanceTypeId != standard.BudgetFinanceTypeId
                || !string.Equals(TargetCode, standard.TargetCode)
                || !string.Equals(KVR, standard.KVR)
                || !string.Equals(ContractReestrNumber, standard.ContractReestrNumber)
                || this.Summ != standard.Summ;
        }

        /// <summary>
        /// Признак редактирования строки
        /// </summary>
        public bool IsEditing
        {
            get
            {
                // This is true when no editing copy exists, and also when the editing copy differs
                // from this row.
                return this._editingCopy == null || this.Compare(this._editingCopy);
            }
        }

        /// <summary>
        /// Признак удаленной записи
        /// </summary>
        public bool IsDeleted
        {
            get
            {
                return RowState == DataRowState.Deleted;
            }
        }

        /// <summary>
        /// Признак новой записи
        /// </summary>
        public bool IsNew
        {
            get
            {
                // Negative Ids mark new rows. Id 0 is not new here but counts as Added in
                // SetRowStatus.
                return Id < 0;
            }
        }
    }
}
