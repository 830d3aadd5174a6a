/*
 * Holds one payment stage and its per-KBK sums, and keeps them in step through RowState: Delete
 * and ApplyChanges cascade to the qualifiers, and IsChanged also looks at them. Editing goes
 * through a copy: GetCopy clones the stage with a rebuilt qualifier list, and after the copy is
 * edited, CommitChanges carries its values back. It matches qualifiers by Id, deletes those gone
 * from the copy and adds those new to it. Read and Write move the scalar fields in one fixed order
 * and then the qualifier collection, so both must change together.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Этап оплаты платёжного календаря (см. DeliveryStage у календаря поставки): сроки датами
    /// или в днях (IsRelativeTerms) и суммы по строкам КБК.
    /// В потоке: состояние, Id, EntityId, номер, признаки, даты и дни с флагами наличия, суммы по КБК.
    /// </summary>
    public class PaymentStage : BaseDataClass
    {
        public bool IsDeleted => RowState == DataRowState.Deleted;
        /// <summary>
        /// A negative Id also marks the stage as new; GetCopy with asNew sets it to -1.
        /// </summary>
        public bool IsNew => RowState == DataRowState.Added || Id < 0;

        /// <summary>
        /// The stage reports a change when only one of its KBK sums changed, even if its own row is
        /// Unchanged.
        /// </summary>
        public override bool IsChanged => RowState != DataRowState.Unchanged || StageQualifiers.Any(p => p.IsChanged);

        public int Id { get; set; }
        public int EntityId { get; set; }
        public int Number { get; set; }
        public bool IsRelativeTerms { get; set; }
        public bool IsSeveralStages { get; set; }
        public bool FromConclusion { get; set; }
        public bool NotEarlierConclusion { get; set; }
        public DateTime? BeginDate { get; set; }
        public DateTime? EndDate { get; set; }
        public int? StartDays { get; set; }
        public int? TermDays { get; set; }
        public int? StartDaysType { get; set; }
        public int? TermDaysType { get; set; }

        public List<PaymentStageQualifier> StageQualifiers { get; set; } = new List<PaymentStageQualifier>();

        public string StageName
        {
            get
            {
                // The dates appear in the name only when both are set. They use the current
                // culture's short date format.
                if (!BeginDate.HasValue || !EndDate.HasValue)
                    return $"Этап оплаты №{Number}";
                return $"Этап оплаты №{Number} c {BeginDate.Value.ToShortDateString()} до {EndDate.Value.ToShortDateString()}";
            }
        }

        /// <summary>
        /// A stage built in code starts as Added so that it is saved as an insert.
        /// </summary>
        public PaymentStage() { RowState = DataRowState.Added; }

        public PaymentStage(Stream stream) { Read(stream); }

        public override void Delete()
        {
            base.Delete();
            // Deleting a stage also marks every one of its KBK sums as deleted.
            StageQualifiers.ForEach(p => p.Delete());
        }

        public void SetChanged()
        {
            // A stage that is still Added stays Added, so it is saved as an insert and not as an
            // update.
            if (RowState != DataRowState.Added)
                RowState = DataRowState.Modified;
        }

        public override void ApplyChanges()
        {
            base.ApplyChanges();
            StageQualifiers.ForEach(p => p.ApplyChanges());
        }

        /// <summary>
        /// Копия этапа; с asNew — Id -1 и состояние Added. Суммы по КБК копируются.
        /// </summary>
        public PaymentStage GetCopy(bool asNew = true)
        {
            // MemberwiseClone is shallow, so the qualifier list is replaced next; otherwise the
            // copy and the original would share one list object.
            PaymentStage copy = (PaymentStage)MemberwiseClone();
            copy.StageQualifiers = StageQualifiers.Select(q => q.GetCopy()).ToList();
            if (asNew)
            {
                // Without asNew, the copy keeps the original Id and RowState.
                copy.Id = -1;
                copy.RowState = DataRowState.Added;
            }
            return copy;
        }

        /// <summary>
        /// Переносит значения отредактированной копии; суммы по КБК сопоставляются по Id:
        /// отсутствующие в копии помечаются удалёнными, новые добавляются.
        /// </summary>
        public void CommitChanges(PaymentStage editing)
        {
            // Only the values are assigned here; the stage's own RowState is not changed by this
            // method.
            Number = editing.Number;
            IsRelativeTerms = editing.IsRelativeTerms;
            IsSeveralStages = editing.IsSeveralStages;
            FromConclusion = editing.FromConclusion;
            NotEarlierConclusion = editing.NotEarlierConclusion;
            BeginDate = editing.BeginDate;
            EndDate = editing.EndDate;
            StartDays = editing.StartDays;
            TermDays = editing.TermDays;
            StartDaysType = editing.StartDaysType;
            TermDaysType = editing.TermDaysType;
            foreach (PaymentStageQualifier current in StageQualifiers)
            {
                // Matching is by Id. An item marked deleted in the edited copy counts as absent.
                PaymentStageQualifier edited = editing.StageQualifiers.FirstOrDefault(q => q.Id == current.Id && !q.IsDeleted);
                if (edited == null)
                {
                    // A sum that is missing from the copy is marked deleted rather than removed,
                    // so the deletion can be saved.
                    current.Delete();
                    continue;
                }
                // The sum is undeleted first, because an earlier commit may have marked it
                // deleted.
                current.SetUndeleteState();
                current.CreatedFrom = edited.CreatedFrom;
                current.QualifierCode = edited.QualifierCode;
                current.Summ = edited.Summ;
                // A sum that is still Added stays Added, so it is saved as an insert.
                if (current.RowState != DataRowState.Added)
                    current.SetModifiedState();
            }
            // These are sums in the copy whose Id is not yet in this stage. ToList runs the query
            // before AddRange modifies StageQualifiers; without it, the list would change while
            // All is still enumerating it.
            StageQualifiers.AddRange(editing.StageQualifiers
                .Where(q => !q.IsDeleted && StageQualifiers.All(c => c.Id != q.Id)).Select(q => q.GetCopy()).ToList());
            // Sums that are both new and deleted have never been saved, so they are dropped
            // instead of being kept as deletions.
            StageQualifiers.RemoveAll(q => q.IsNew && q.IsDeleted);
        }

        public override void Read(Stream stream)
        {
            // Read does not call base.Read; it creates its own reader and takes the row state as
            // the first int.
            _reader = new BinaryReader(stream);
            _rowState = (DataRowState)_reader.ReadInt32();
            Id = _reader.ReadInt32();
            EntityId = _reader.ReadInt32();
            Number = _reader.ReadInt32();
            IsRelativeTerms = _reader.ReadBoolean();
            IsSeveralStages = _reader.ReadBoolean();
            FromConclusion = _reader.ReadBoolean();
            NotEarlierConclusion = _reader.ReadBoolean();
            BeginDate = _reader.ReadNullableDateTime();
            EndDate = _reader.ReadNullableDateTime();
            StartDays = _reader.ReadNullableInt();
            TermDays = _reader.ReadNullableInt();
            StartDaysType = _reader.ReadNullableInt();
            TermDaysType = _reader.ReadNullableInt();
            // The sums are read last, matching SetCollectionToStream at the end of Write.
            StageQualifiers = GetCollectionFromStream<PaymentStageQualifier>(stream);
        }

        public override void Write(Stream stream)
        {
            base.Write(stream);
            _writer.Write(Id);
            _writer.Write(EntityId);
            _writer.Write(Number);
            _writer.Write(IsRelativeTerms);
            _writer.Write(IsSeveralStages);
            _writer.Write(FromConclusion);
            _writer.Write(NotEarlierConclusion);
            _writer.WriteNullable(BeginDate);
            _writer.WriteNullable(EndDate);
            _writer.WriteNullable(StartDays);
            _writer.WriteNullable(TermDays);
            _writer.WriteNullable(StartDaysType);
            _writer.WriteNullable(TermDaysType);
            SetCollectionToStream(StageQualifiers, stream);
        }
    }
}
