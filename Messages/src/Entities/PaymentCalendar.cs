/*
 * Holds a payment schedule with its stages and the qualifier positions inside them, and keeps
 * stage terms in step with the calendar's own terms. Each property setter records the change
 * through SetState and then pushes the value down. Mode flags reach every stage, while dates and
 * day counts are mirrored onto a stage only when exactly one non-deleted stage exists. New stages
 * and positions get negative Ids below any existing one, and SortStages places positive Ids before
 * negative ones. Edits go through CreateEditingCopy and then CommitChanges back into the original;
 * Read and Write must keep the same field order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace Velvotra.Messages.Entities
{

    /// <summary>
    /// График платежа
    /// </summary>
    public class PaymentCalendar : BaseDataClass
    {
        #region Поля:

        /// <summary>
        /// Backing fields for the setters below. Each setter hands the new and the old value to
        /// SetState before assigning, so tracking sees every assignment made through a property,
        /// including those made by Read, CommitChanges and GetCopy.
        /// </summary>
        bool _isRelativeTerms;
        DateTime? _startDate;
        DateTime? _endDate;
        int? _startDays;
        int? _termDays;
        string _OKTMOCode;
        int? _typeBudgetId;
        string _budgetCode;
        bool _isSeveralStages;
        bool _fromConclusion;
        bool _notEarlierConclusion;
        int? _startDaysType;
        int? _termDaysType;

        #endregion

        #region Свойства
        /// <summary>
        ///Коллекция этапов графика
        /// </summary>
        public List<PaymentStage> Stages { get; set; }

        /// <summary>
        /// Идентификатор объекта
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Идентификатор контракта
        /// </summary>
        public int EntityId { get; set; }

        /// <summary>
        /// Идентификатор заказчика
        /// </summary>
        public int CustId { get; set; }

        /// <summary>
        /// Признак Не ранее заключения контракта
        /// </summary>
        public bool NotEarlierConclusion
        {
            get
            {
                return _notEarlierConclusion;
            }
            set
            {
                SetState(value, _notEarlierConclusion);
                _notEarlierConclusion = value;

                // Установка в этапах признака НеРанееЗаключения
                if (_notEarlierConclusion)
                    FromConclusion = false;
                else
                {
                    // When cleared, every non-deleted stage gets false. When set, stages are left
                    // alone here and only a single live stage is updated below, so with two or
                    // more stages each keeps its own value. Setting true also runs the
                    // FromConclusion setter with false, whose false branch never calls back into
                    // this property, so the two setters cannot loop.
                    Stages?.Where(x => !x.IsDeleted)?.ToList()?.ForEach((s) =>
                    {
                        s.NotEarlierConclusion = _notEarlierConclusion;
                    });
                }

                // Обновление признака заключения контракта на единственном этапе
                if (Stages?.Count(x => !x.IsDeleted) == 1)
                {
                    // Example: one live stage plus one deleted stage gives a count of 1, so the
                    // live stage receives the flag and the deleted one is not touched.
                    Stages?.Where(x => !x.IsDeleted)?.ToList()?.ForEach((s) =>
                    {
                        s.NotEarlierConclusion = _notEarlierConclusion;
                    });
                }
            }
        }

        /// <summary>
        /// Признак От заключения контракта
        /// </summary>
        public bool FromConclusion
        {
            get
            {
                return _fromConclusion;
            }
            set
            {
                SetState(value, _fromConclusion);
                _fromConclusion = value;

                // Установка в этапах признака ОтЗаключения
                if (_fromConclusion)
                {
                    // From-conclusion terms have no fixed start. Clearing StartDate also clears
                    // BeginDate on a single live stage, and setting NotEarlierConclusion to false
                    // pushes false to every live stage. That setter only calls back into this one
                    // when given true, so no loop forms.
                    StartDate = default;
                    NotEarlierConclusion = false;
                }
                else
                {
                    Stages?.Where(x => !x.IsDeleted)?.ToList()?.ForEach((s) =>
                    {
                        s.FromConclusion = _fromConclusion;
                    });
                }

                // Обновление признака заключения контракта на единственном этапе
                if (Stages?.Count(x => !x.IsDeleted) == 1)
                {
                    Stages?.Where(x => !x.IsDeleted)?.ToList()?.ForEach((s) =>
                    {
                        s.FromConclusion = _fromConclusion;
                    });
                }
            }
        }

        /// <summary>
        /// Признак НесколькоЭтапов
        /// </summary>
        public bool IsSeveralStages
        {
            get
            {
                return _isSeveralStages;
            }
            set
            {
                SetState(value, _isSeveralStages);
                _isSeveralStages = value;

                // Unlike the term setters, this setter and IsRelativeTerms reach every stage,
                // deleted ones included, whatever the stage count.
                Stages?.ForEach((s) =>
                {
                    s.IsSeveralStages = _isSeveralStages;
                });
            }
        }

        /// <summary>
        /// Признак Указать сроки графика в относительной шкале
        /// </summary>
        public bool IsRelativeTerms
        {
            get
            {
                return _isRelativeTerms;
            }
            set
            {
                SetState(value, _isRelativeTerms);
                _isRelativeTerms = value;

                // Stages receive the new mode first. Then the terms of the other mode are reset to
                // default on the calendar and on every stage, so only one kind of term survives.
                // Example: switching to relative terms nulls StartDate and EndDate and clears both
                // conclusion flags. It also nulls BeginDate and EndDate on each of several stages,
                // which the StartDate setter alone would not reach.
                Stages?.ForEach((s) =>
                {
                    s.IsRelativeTerms = _isRelativeTerms;
                });

                if (_isRelativeTerms)
                {
                    StartDate = default;
                    EndDate = default;

                    FromConclusion = false;
                    NotEarlierConclusion = false;

                    Stages?.ForEach((s) =>
                    {
                        s.BeginDate = default;
                    });

                    Stages?.ForEach((s) =>
                    {
                        s.EndDate = default;
                    });

                    Stages?.ForEach((s) =>
                    {
                        s.FromConclusion = false;
                    });

                    Stages?.ForEach((s) =>
                    {
                        s.NotEarlierConclusion = false;
                    });
                }
                else
                {
                    // Switching back to absolute dates resets the four relative values to null,
                    // both on the calendar and on every stage.
                    StartDays = default;
                    TermDays = default;
                    StartDaysType = default;
                    TermDaysType = default;

                    Stages?.ForEach((s) =>
                    {
                        s.StartDays = default;
                    });

                    Stages?.ForEach((s) =>
                    {
                        s.TermDays = default;
                    });

                    Stages?.ForEach((s) =>
                    {
                        s.StartDaysType = default;
                    });

                    Stages?.ForEach((s) =>
                    {
                        s.TermDaysType = default;
                    });
                }
            }
        }

        /// <summary>
        /// Дата начала оказания услуг
        /// </summary>
        public DateTime? StartDate
        {
            get
            {
                return _startDate;
            }
            set
            {
                SetState(value, _startDate);
                _startDate = value;

                // Обновление даты начала оказания услуг на единственном этапе
                if (Stages?.Count(x => !x.IsDeleted) ==1)
                {
                    Stages?.Where(x => !x.IsDeleted)?.ToList()?.ForEach((s) =>
                    {
                        s.BeginDate = _startDate;
                    });
                }
            }
        }

        /// <summary>
        /// Дата окончания оказания услуг
        /// </summary>
        public DateTime? EndDate
        {
            get
            {
                return _endDate;
            }
            set
            {
                SetState(value, _endDate);
                _endDate = value;

                // Обновление даты окончания оказания услуг на единственном этапе
                if (Stages?.Count(x => !x.IsDeleted) == 1)
                {
                    Stages?.Where(x => !x.IsDeleted)?.ToList()?.ForEach((s) =>
                    {
                        s.EndDate = _endDate;
                    });
                }
            }
        }

        /// <summary>
        /// Количество дней до начала оказания услуг
        /// </summary>
        public int? StartDays
        {
            get
            {
                return _startDays;
            }
            set
            {
                SetState(value, _startDays);
                _startDays = value;

                // Обновление даты начала оказания услуг на единственном этапе
                if (Stages?.Count(x => !x.IsDeleted) == 1)
                {
                    Stages?.Where(x => !x.IsDeleted)?.ToList()?.ForEach((s) =>
                    {
                        s.StartDays = _startDays;
                    });
                }
            }
        }

        /// <summary>
        /// Срок оказания услуг
        /// </summary>
        public int? TermDays
        {
            get
            {
                return _termDays;
            }
            set
            {
                SetState(value, _termDays);
                _termDays = value;

                // Обновление срока оказания услуг на единственном этапе
                if (Stages?.Count(x => !x.IsDeleted) == 1)
                {
                    Stages?.Where(x => !x.IsDeleted)?.ToList()?.ForEach((s) =>
                    {
                        s.TermDays = _termDays;
                    });
                }
            }
        }

        /// <summary>
        /// Тип количества до начала оказания услуг: Рабочие, Календарные
        /// </summary>
        public int? StartDaysType
        {
            get
            {
                return _startDaysType;
            }
            set
            {
                SetState(value, _startDaysType);
                _startDaysType = value;

                // Обновление типа срока до начала оказания услуг на единственном этапе
                if (Stages?.Count(x => !x.IsDeleted) == 1)
                {
                    Stages?.Where(x => !x.IsDeleted)?.ToList()?.ForEach((s) =>
                    {
                        s.StartDaysType = _startDaysType;
                    });
                }
            }
        }

        /// <summary>
        /// Тип срока оказания услуг: Рабочие, Календарные
        /// </summary>
        public int? TermDaysType
        {
            get
            {
                return _termDaysType;
            }
            set
            {
                SetState(value, _termDaysType);
                _termDaysType = value;

                // Обновление срока оказания услуг на единственном этапе
                if (Stages?.Count(x => !x.IsDeleted) == 1)
                {
                    Stages?.Where(x => !x.IsDeleted)?.ToList()?.ForEach((s) =>
                    {
                        s.TermDaysType = _termDaysType;
                    });
                }
            }
        }

        /// <summary>
        /// Код ОКТМО
        /// </summary>
        public string OKTMOCode
        {
            get
            {
                return _OKTMOCode;
            }
            set
            {
                SetState(value, _OKTMOCode);
                _OKTMOCode = value;
            }
        }

        /// <summary>
        /// Идентификатор объекта, описывающего дополнительную классификацию бюджета
        /// </summary>
        public int? TypeBudgetId
        {
            get
            {
                return _typeBudgetId;
            }
            set
            {
                SetState(value, _typeBudgetId);
                _typeBudgetId = value;
            }
        }

        /// <summary>
        /// Дополнительный код бюджета ... Местный, На соисполнение, На плановый период, На второй год планового периода, Многолетний
        /// </summary>
        public string BudgetCode
        {
            get
            {
                return _budgetCode;
            }
            set
            {
                SetState(value, _budgetCode);
                _budgetCode = value;
            }
        }

        /// <summary>
        /// Перечень всех позиций квалификаторов во всех этапах
        /// </summary>
        IEnumerable<PaymentStageQualifier> Qualifiers => Stages.SelectMany(x => x.StageQualifiers);

        #endregion Properties

        /// <summary>
        /// Starts with an empty list, so the setters, Qualifiers and the Id-generating methods can
        /// use Stages at once.
        /// </summary>
        public PaymentCalendar()
        {
            Stages = new List<PaymentStage>();
        }

        /// <summary>
        /// Stages stays null until Read assigns it at its end, so the setters called during reading
        /// find no stages to update.
        /// </summary>
        public PaymentCalendar(Stream stream)
        {
            this.Read(stream);
        }

        public override bool IsChanged
        {
            get
            {
                // An unchanged calendar still counts as changed when any stage reports a change.
                // Every other row state counts as changed without looking at the stages.
                if (RowState == DataRowState.Unchanged)
                    return Stages.Any(p => p.IsChanged);
                return true;
            }
        }

        public override void Read(Stream stream)
        {
            // Field order and encoding must match Write exactly. A nullable value is preceded by a
            // presence flag; when the flag is false the property is not assigned and keeps its
            // current value.
            _reader = new BinaryReader(stream);
            Id = _reader.ReadInt32();
            EntityId = _reader.ReadInt32();
            CustId = _reader.ReadInt32();
            // Values go through the setters, so their cascades run here. The flags are read before
            // the dates, so clearing done by IsRelativeTerms or FromConclusion cannot wipe dates
            // that are read afterwards.
            IsRelativeTerms = _reader.ReadBoolean();
            IsSeveralStages = _reader.ReadBoolean();
            FromConclusion = _reader.ReadBoolean();
            NotEarlierConclusion = _reader.ReadBoolean();
            if (_reader.ReadBoolean())
                StartDate = DateTime.FromBinary(_reader.ReadInt64());
            if (_reader.ReadBoolean())
                EndDate = DateTime.FromBinary(_reader.ReadInt64());
            if (_reader.ReadBoolean())
                StartDays = _reader.ReadInt32();
            if (_reader.ReadBoolean())
                TermDays = _reader.ReadInt32();
            if (_reader.ReadBoolean())
                StartDaysType = _reader.ReadInt32();
            if (_reader.ReadBoolean())
                TermDaysType = _reader.ReadInt32();
            OKTMOCode = _reader.ReadString();
            if (_reader.ReadBoolean())
                TypeBudgetId = _reader.ReadInt32();
            BudgetCode = _reader.ReadString();
            // The stored row state is held in a local and assigned only after the stages are
            // loaded. This way it replaces whatever the SetState calls above left in RowState.
            var state = (DataRowState)_reader.ReadInt32();
            Stages = GetCollectionFromStream<PaymentStage>(stream);
            RowState = state;
        }

        public override void Write(Stream stream)
        {
            // Each nullable value is written as a bool flag, followed by the value only when
            // present. DateTime is written with ToBinary, which FromBinary in Read reverses.
            _writer = new BinaryWriter(stream);
            _writer.Write(Id);
            _writer.Write(EntityId);
            _writer.Write(CustId);
            _writer.Write(IsRelativeTerms);
            _writer.Write(IsSeveralStages);
            _writer.Write(FromConclusion);
            _writer.Write(NotEarlierConclusion);
            _writer.Write(StartDate.HasValue);
            if (StartDate.HasValue)
                _writer.Write(StartDate.Value.ToBinary());
            _writer.Write(EndDate.HasValue);
            if (EndDate.HasValue)
                _writer.Write(EndDate.Value.ToBinary());
            _writer.Write(StartDays.HasValue);
            if (StartDays.HasValue)
                _writer.Write(StartDays.Value);
            _writer.Write(TermDays.HasValue);
            if (TermDays.HasValue)
                _writer.Write(TermDays.Value);
            _writer.Write(StartDaysType.HasValue);
            if (StartDaysType.HasValue)
                _writer.Write(StartDaysType.Value);
            _writer.Write(TermDaysType.HasValue);
            if (TermDaysType.HasValue)
                _writer.Write(TermDaysType.Value);
            // Null strings are written as empty, so after a round trip OKTMOCode and BudgetCode
            // come back as empty strings, not null.
            _writer.Write(OKTMOCode ?? string.Empty);
            _writer.Write(TypeBudgetId.HasValue);
            if (TypeBudgetId.HasValue)
                _writer.Write(TypeBudgetId.Value);
            _writer.Write(BudgetCode ?? string.Empty);
            // Writes the _rowState field directly, at the same position where Read takes the state
            // back, just before the stage collection.
            _writer.Write((int)_rowState);
            SetCollectionToStream(Stages, stream);
        }

        public override void ApplyChanges()
        {
            // Applies changes on the calendar first and then on each stage in the list, deleted
            // ones included.
            base.ApplyChanges();

            foreach (var pos in Stages)
            {
                pos.ApplyChanges();
            }
        }

        public void CommitChanges(PaymentCalendar editing)
        {
            // Copies an edited calendar back through the setters, so cascades fire in this order:
            // mode flag, then conclusion flags, then dates and day counts. Because the explicit
            // values come after the flags, anything a flag's cascade resets is then overwritten
            // with the edited copy's value.
            Id = editing.Id;
            EntityId = editing.EntityId;
            CustId = editing.CustId;
            IsRelativeTerms = editing.IsRelativeTerms;
            IsSeveralStages = editing.IsSeveralStages;
            FromConclusion = editing.FromConclusion;
            NotEarlierConclusion = editing.NotEarlierConclusion;
            StartDate = editing.StartDate;
            EndDate = editing.EndDate;
            StartDays = editing.StartDays;
            TermDays = editing.TermDays;
            StartDaysType = editing.StartDaysType;
            TermDaysType = editing.TermDaysType;
            OKTMOCode = editing.OKTMOCode;
            TypeBudgetId = editing.TypeBudgetId;
            BudgetCode = editing.BudgetCode;

            // Stages are merged last, after the calendar values have already been pushed to
            // whichever stages the cascades reach.
            CommitStages(editing.Stages);
        }

        /// <summary>
        /// Merges by Id. Example: stored stages 4 and 5, and an editing copy holding 5 and a new
        /// -1. Stage 4 has no live match and is deleted, and stage 5 takes the edited values. Stage
        /// -1 matches no stored Id and is added with a fresh negative Id. A stored stage that was
        /// deleted but is live in the copy is first marked with SetChanged.
        /// </summary>
        private void CommitStages(List<PaymentStage> editiongStages)
        {
            foreach (var prevPos in Stages)
            {
                var curPos = editiongStages.FirstOrDefault(p => p.Id == prevPos.Id && !p.IsDeleted);
                if (curPos != null)
                {
                    if (prevPos.IsDeleted)
                        prevPos.SetChanged();
                    prevPos.CommitChanges(curPos);
                }
                else
                    prevPos.Delete();
            }

            // New stages are edited stages whose Ids are absent from the stored list. Deleted new
            // stages are skipped, since nothing stored matches them.
            var newStages = editiongStages.Where(p => Stages.All(e => e.Id != p.Id)).Where(p => !p.IsDeleted).ToList();

            AddStages(newStages);

            // Stages that are both new and deleted, including any deleted just above, are dropped
            // from the list rather than kept with a deleted mark.
            Stages.RemoveAll(p => p.IsNew && p.IsDeleted);
        }

        private void AddStages(List<PaymentStage> newStages)
        {
            // New Ids go below the smallest existing Id and never above -1. Example: Ids 5, 7 and
            // -2 give a start of -3, so two new stages get -3 and -4. Ids 5 and 7 alone give
            // min(-1, 4) = -1. Each stage is copied with GetCopy(true) and the copy's Id is
            // replaced.
            int startId = Stages.Any() ? Math.Min(-1, Stages.Min(p => p.Id) - 1) : -1;
            foreach (var pos in newStages)
            {
                var newPos = pos.GetCopy(true);
                newPos.Id = startId--;
                Stages.Add(newPos);
            }
        }

        public void DeleteStageQualifierByCreatedFrom(int posId)
        {
            foreach (var stage in Stages)
            {
                // New positions created from posId are removed outright first, so the loop below
                // marks as deleted only the ones that are not new.
                stage.StageQualifiers.RemoveAll(p => p.CreatedFrom == posId && p.IsNew);
                stage.StageQualifiers.ForEach(x =>
                {
                    if (x.CreatedFrom == posId)
                        x.Delete();
                });
            }
        }

        public void DeleteStagePosition(PaymentStageQualifier position)
        {
            // An added position is removed by Id from every stage's list. Any other position is
            // only marked deleted and stays in place.
            if (position.RowState == DataRowState.Added)
            {
                foreach (var stage in Stages)
                {
                    stage.StageQualifiers.RemoveAll(p => p.Id == position.Id);
                }
            }
            else
                position.Delete();
        }

        public void ClearStages()
        {
            // Order matters. Added positions and added stages leave the lists first, so only the
            // remaining stages are marked deleted, and they stay in Stages for Write.
            Stages.ForEach(s => s.StageQualifiers.RemoveAll(q => q.RowState == DataRowState.Added));
            Stages.RemoveAll(s => s.RowState == DataRowState.Added);
            Stages.ForEach(s => s.Delete());
        }

        /// <summary>
        /// Получить новый этап графика со всеми квалификаторами
        /// </summary>
        public PaymentStage GetNewPaymentStageWhithStageQualifiers(int orderId, List<QualifierYear> qualifiers)
        {
            // The stage joins Stages before any position is created, and each position joins it
            // before the next is made. Because of this, the Qualifiers-based Id keeps falling: in
            // an empty calendar the first three positions get -1, -2 and -3.
            var pos = GetNewPaymentStage(orderId);
            Stages.Add(pos);
            foreach (var qualifier in qualifiers)
            {
                // If a position was already created from the same qualifier Id, no new one is
                // made, so duplicates in the input list yield one position.
                var psq = pos.StageQualifiers.Find(q => q.CreatedFrom == qualifier.Id);
                if (psq == null)
                {
                    psq = GetNewPaymentStageQualifier(pos.Id);
                    psq.FillFromQualifier(qualifier);
                    pos.StageQualifiers.Add(psq);
                }
            }
            return pos;
        }

        public PaymentStage GetNewPaymentStage(int orderId)
        {
            // Id follows the same rule as AddStages, while Number counts only live stages.
            // Example: live stages numbered 1 and 2 and a deleted one numbered 3 give Number 3.
            // The stage is not added to Stages here.
            return new PaymentStage
            {
                Id = Stages.Any() ? Math.Min(-1, Stages.Min(p => p.Id) - 1) : -1,
                Number = Stages.Any(x => !x.IsDeleted) ? Stages.Where(x => !x.IsDeleted).Max(x => x.Number) + 1 : 1,
                EntityId = Id,
                IsRelativeTerms = IsRelativeTerms,
                IsSeveralStages = IsSeveralStages
            };
        }

        public PaymentStage GetNewDefaultPaymentStage(int orderId, List<QualifierYear> qualifiers)
        {
            // The new stage takes only the terms of the active mode. Without relative terms it
            // gets the dates and conclusion flags; with them it gets the day counts and their
            // types. The other group stays at default.
            var pos = new PaymentStage
            {
                Id = Stages.Any() ? Math.Min(-1, Stages.Min(p => p.Id) - 1) : -1,
                Number = Stages.Any(x => !x.IsDeleted) ? Stages.Where(x => !x.IsDeleted).Max(x => x.Number) + 1 : 1,
                EntityId = Id,
                IsRelativeTerms = IsRelativeTerms,
                IsSeveralStages = IsSeveralStages,
                FromConclusion = (!IsRelativeTerms) ? FromConclusion : false,
                NotEarlierConclusion = (!IsRelativeTerms) ? NotEarlierConclusion : false,
                BeginDate = (!IsRelativeTerms) ? StartDate : default,
                EndDate = (!IsRelativeTerms) ? EndDate : default,
                StartDays = IsRelativeTerms ? StartDays : default,
                TermDays = IsRelativeTerms ? TermDays : default,
                StartDaysType = IsRelativeTerms ? StartDaysType : default,
                TermDaysType = IsRelativeTerms ? TermDaysType : default

            };
            Stages.Add(pos);
            foreach (var qualifier in qualifiers)
            {
                var psq = pos.StageQualifiers.Find(q => q.CreatedFrom == qualifier.Id);
                if (psq == null)
                {
                    psq = GetNewPaymentStageQualifier(pos.Id);
                    psq.FillFromQualifier(qualifier);
                    // Unlike GetNewPaymentStageWhithStageQualifiers, each new position here also
                    // takes the qualifier's Sum.
                    psq.Summ = qualifier.Sum;
                    pos.StageQualifiers.Add(psq);
                }
            }
            return pos;
        }

        public PaymentStageQualifier GetNewPaymentStageQualifier(int stageId)
        {
            // Position Ids are counted across the positions of all stages, not per stage, so a new
            // one falls below every existing position in the calendar.
            return new PaymentStageQualifier
            {
                Id = Qualifiers.Any() ? Math.Min(-1, Qualifiers.Min(p => p.Id) - 1) : -1,
                PaymentStageId = stageId
            };
        }

        public PaymentCalendar GetCopy()
        {
            // The initializer runs the setters on a calendar whose constructor made an empty
            // Stages list, so their cascades reach no stages. The copied stages are assigned last,
            // and RowState is not set here.
            return new PaymentCalendar
            {
                Id = Id,
                EntityId = EntityId,
                CustId = CustId,
                IsRelativeTerms = IsRelativeTerms,
                IsSeveralStages = IsSeveralStages,
                FromConclusion = FromConclusion,
                NotEarlierConclusion = NotEarlierConclusion,
                StartDate = StartDate,
                EndDate = EndDate,
                StartDays = StartDays,
                TermDays = TermDays,
                StartDaysType = StartDaysType,
                TermDaysType = TermDaysType,
                OKTMOCode = OKTMOCode,
                TypeBudgetId = TypeBudgetId,
                BudgetCode = BudgetCode,
                Stages = new List<PaymentStage>(Stages.Select(x => x.GetCopy(false)))
            };
        }

        public PaymentCalendar CreateEditingCopy()
        {
            // Deleted stages are dropped from the copy, so the editor sees live stages only. When
            // the copy is committed, CommitStages finds no live match for those stored stages and
            // deletes them again.
            var newobj = new PaymentCalendar();
            CopyData(this, newobj);
            newobj.Stages.RemoveAll(p => p.IsDeleted);
            newobj.RowState = this.RowState;
            return newobj;
        }

        public void DeleteStage(PaymentStage stage)
        {
            // A stage added in this session is removed, together with every position whose
            // PaymentStageId points to it. Any other stage is only marked deleted and stays in the
            // list.
            if (stage.RowState == DataRowState.Added)
            {
                Stages.ForEach(x => x.StageQualifiers.RemoveAll(r => r.PaymentStageId == stage.Id));
                Stages.RemoveAll(p => p.Id == stage.Id);
            }
            else
                stage.Delete();
            // Renumbering runs in both cases, so the live stages keep consecutive numbers.
            SortStages();
        }

        private void SortStages()
        {
            // Sorts by Id, then numbers every non-deleted stage from 1. Deleted stages keep their
            // old Number.
            Stages.Sort(new Comparison<PaymentStage>(CompareStages));
            int i = 0;
            foreach (var pos in Stages.Where(p => p.RowState != DataRowState.Deleted))
            {
                pos.Number = ++i;
            }
        }

        private static int CompareStages(PaymentStage x, PaymentStage y)
        {
            return CompareId(x.Id, y.Id);
        }

        private static int CompareId(int a, int b)
        {
            // Positive Ids sort first in ascending order, followed by negative Ids from -1
            // downward, which is the order they were handed out. Example: 3, -2, 1, -1 sorts to 1,
            // 3, -1, -2.
            if (a == b)
                return 0;
            if (a > 0 && b > 0)
                return a.CompareTo(b);
            if (a < 0 && b < 0)
                return -(a.CompareTo(b));
            return (a > 0) ? -1 : 1;
        }

        public void ChangeSourcePositionId(int newId, int oldId)
        {
            // Points every position in any stage whose CreatedFrom equals oldId to newId instead.
            // Positions with any other source are left unchanged.
            foreach (var pos in Qualifiers)
            {
                if (pos.CreatedFrom == oldId)
                    pos.CreatedFrom = newId;
            }
        }
    }
}
