/*
 * Holds one delivery stage with its dates, payment stage and positions, each with a row state.
 * Data setters report new and old values to SetState. Read and Write carry the stage, its
 * positions and its optional payment stage through a binary stream in one fixed order.
 * CommitChanges merges an edited copy, such as one made by GetCopy, back into this stage: matched
 * positions are refilled, unmatched ones deleted, and new ones added with negative Ids taken below
 * those in positionsInUse.
 */
using System;
using System.Linq;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Этап поставки
    /// </summary>
    public class DeliveryStage : BaseDataClass
    {
        int _number;
        DateTime? _beginDeliveryDate;
        DateTime? _endDeliveryDate;

        PaymentStage paymentStage;

        public bool IsDeleted => RowState == System.Data.DataRowState.Deleted;
        /// <summary>
        /// A stage counts as new either by its Added state or by a negative Id, such as the -1 that
        /// GetCopy gives.
        /// </summary>
        public bool IsNew => RowState == System.Data.DataRowState.Added || Id < 0;

        /// <summary>
        /// A stage reports changes when any of its positions does, even if its own state is
        /// Unchanged.
        /// </summary>
        public override bool IsChanged => RowState != System.Data.DataRowState.Unchanged || StagePositions.Any(p => p.IsChanged);

        /// <summary>
        /// Id этапа поставки
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Id поставки
        /// </summary>
        public int DeliveryId { get; set; }

        /// <summary>
        /// Код предприятия
        /// </summary>
        public int EntityId { get; set; }     

        /// <summary>
        /// Этап оплаты
        /// </summary>
        public PaymentStage PaymentStage
        {
            get => paymentStage;
            // Only PaymentStage, Number and the two dates go through SetState; Id, DeliveryId and
            // EntityId are plain properties.
            set { SetState(value, paymentStage); paymentStage = value; }
        }

        /// <summary>
        /// Имя этапа оплаты
        /// </summary>
        public string PaymentStageName => PaymentStage?.StageName ?? string.Empty;

        /// <summary>
        /// Номер этапа
        /// </summary>
        public int Number { get => _number; set { SetState(value, _number); _number = value; } }

        /// <summary>
        /// Дата начала этапа поставки
        /// </summary>
        public DateTime? BeginDeliveryDate { get => _beginDeliveryDate; set { SetState(value, _beginDeliveryDate); _beginDeliveryDate = value; } }

        /// <summary>
        /// Дата окончания этапа поставки
        /// </summary>
        public DateTime? EndDeliveryDate { get => _endDeliveryDate; set { SetState(value, _endDeliveryDate); _endDeliveryDate = value; } }

        /// <summary>
        /// Название этапа поставки
        /// </summary>
        public string StageName
        {
            get
            {
                // If either date is missing the name is just "Этап :". With both dates and Number
                // 2 it is "Этап №2 c <begin> до <end>:", with dates in the current culture's short
                // format.
                if (!BeginDeliveryDate.HasValue || !EndDeliveryDate.HasValue)
                    return "Этап :";
                return $"Этап №{Number} c {BeginDeliveryDate.Value.ToShortDateString()} до {EndDeliveryDate.Value.ToShortDateString()}:";
            }
        }

        /// <summary>
        /// Список позиций этапа поставки
        /// </summary>
        public System.Collections.Generic.List<DeliveryStagePosition> StagePositions { get; set; }

        public override void Delete()
        {
            base.Delete();
            StagePositions.ForEach(p => p.Delete());
        }

        public DeliveryStage()
        {
            // A new stage starts as Added with an empty list, so StagePositions is not null after
            // this constructor.
            RowState = System.Data.DataRowState.Added;
            StagePositions = new System.Collections.Generic.List<DeliveryStagePosition>();
        }

        public DeliveryStage(System.IO.Stream stream) { Read(stream); }

        public override void Read(System.IO.Stream stream)
        {
            _reader = new System.IO.BinaryReader(stream);
            // The state is kept in a local and assigned last, so whatever the setters do to
            // RowState while fields are read, the stored state is the one that stays.
            var state = (System.Data.DataRowState)_reader.ReadInt32();
            Id = _reader.ReadInt32();
            DeliveryId = _reader.ReadInt32();
            EntityId = _reader.ReadInt32();            
            Number = _reader.ReadInt32();
            // Each nullable date is a bool flag, followed by the DateTime.ToBinary value only when
            // the flag is true; FromBinary restores its Kind.
            if (_reader.ReadBoolean())           
                BeginDeliveryDate = DateTime.FromBinary(_reader.ReadInt64());
            if (_reader.ReadBoolean())            
                EndDeliveryDate = DateTime.FromBinary(_reader.ReadInt64());
            
            // Positions come before the payment stage, and Write must keep exactly this field
            // order or the stream is misread.
            StagePositions = GetCollectionFromStream<DeliveryStagePosition>(stream);

            if (_reader.ReadBoolean())            
                PaymentStage = new PaymentStage(stream);
            
            RowState = state;
        }

        public override void Write(System.IO.Stream stream)
        {
            _writer = new System.IO.BinaryWriter(stream);
            _writer.Write((int)_rowState);
            _writer.Write(Id);
            _writer.Write(DeliveryId);
            _writer.Write(EntityId);            
            _writer.Write(Number);
            _writer.Write(BeginDeliveryDate.HasValue);
            if (BeginDeliveryDate.HasValue)
                _writer.Write(BeginDeliveryDate.Value.ToBinary());
            _writer.Write(EndDeliveryDate.HasValue);
            if (EndDeliveryDate.HasValue)
                _writer.Write(EndDeliveryDate.Value.ToBinary());
            SetCollectionToStream(StagePositions, stream);
            _writer.Write(PaymentStage != null);
            if (PaymentStage != null)
                PaymentStage.Write(stream);
        }

        public override void ApplyChanges()
        {
            base.ApplyChanges();
            foreach (var p in StagePositions)
            {
                p.ApplyChanges();
            }
        }
        /// <summary>
        /// Принять изменеия в этапе
        /// </summary>
        public void CommitChanges(DeliveryStage editing, System.Collections.Generic.IEnumerable<DeliveryStagePosition> positionsInUse)
        {
            // EntityId is not copied, and PaymentStage becomes the same object that the edited
            // stage holds.
            Id = editing.Id;
            DeliveryId = editing.DeliveryId;                        
            Number = editing.Number;
            BeginDeliveryDate = editing.BeginDeliveryDate;
            EndDeliveryDate = editing.EndDeliveryDate;
            PaymentStage = editing.PaymentStage;

            CommitStagePositions(editing.StagePositions, positionsInUse);
        }
        /// <summary>
        /// Принять изменения позиций
        /// </summary>
        void CommitStagePositions(System.Collections.Generic.List<DeliveryStagePosition> editiongPositions, System.Collections.Generic.IEnumerable<DeliveryStagePosition> positionsInUse)
        {
            // Each existing position is matched by Id to an edited one that is not deleted. A
            // match revives a deleted position through SetChanged and refills it; no match deletes
            // it. Existing Ids {10, 11} against edited {10} keep 10 and delete 11.
            foreach (var prevPos in StagePositions)
            {
                var newPos = editiongPositions.FirstOrDefault(p => p.Id == prevPos.Id && !p.IsDeleted);
                if (newPos != null)
                {
                    if (prevPos.IsDeleted) prevPos.SetChanged();
                    prevPos.Fill(newPos);
                }
                else
                {
                    prevPos.Delete();
                }
            }

            // Edited positions whose Id is not yet in the list are new. ToList runs the filter
            // before AddStagePositions extends the list, so the added copies cannot change which
            // positions it picks.
            var newPositions = editiongPositions.Where(p => StagePositions.All(e => e.Id != p.Id) && !p.IsDeleted).ToList();
            AddStagePositions(newPositions, positionsInUse);
            // A position that is deleted and also new, by Added state or negative Id, has no
            // stored row, so it is dropped from the list rather than kept for deletion.
            StagePositions.RemoveAll(p => p.IsNew && p.IsDeleted);            
        }
        /// <summary>
        /// Добавить новые позиции
        /// </summary>
        void AddStagePositions(System.Collections.Generic.List<DeliveryStagePosition> tmp, System.Collections.Generic.IEnumerable<DeliveryStagePosition> positionsInUse)
        {
            // New Ids continue below the smallest one in use in any stage and never exceed -1, as
            // the calendar finds and deletes positions by Id across its stages. Ids {5, -2} give
            // -3, -4, ...; Ids {5, 7} give -1, -2, ....
            var minId = positionsInUse.Any() ? Math.Min(-1, positionsInUse.Min(p => p.Id) - 1) : -1;
            foreach (var pos in tmp)
            {
                // The stage stores a copy in Added state rather than the edited object, then
                // replaces the copy's -1 Id with the next free negative Id.
                var newP = pos.GetCopy();
                newP.Id = minId--;
                StagePositions.Add(newP);
            }
        }
        /// <summary>
        /// Установить состояние изменено
        /// </summary>
        public void SetChanged()
        {
            // An Added stage stays Added; every other state, Deleted included, becomes Modified.
            if (RowState != System.Data.DataRowState.Added)
                RowState = System.Data.DataRowState.Modified;
        }
        /// <summary>
        /// Создать копию
        /// </summary>
        public DeliveryStage GetCopy(bool asNew = true)
        {
            // With asNew the copy gets Id -1 and Added state; without it, Id and state are kept.
            // Positions are copied with their own Ids and states, and PaymentStage is shared.
            // RowState is set last, after the setters have run.
            return new DeliveryStage
            {
                Number = Number,
                Id = asNew ? -1 : Id,
                DeliveryId = DeliveryId,
                EntityId = EntityId,
                BeginDeliveryDate = BeginDeliveryDate,
                EndDeliveryDate = EndDeliveryDate,
                PaymentStage = PaymentStage,
                StagePositions = new System.Collections.Generic.List<DeliveryStagePosition>(StagePositions.Select(x => x.GetCopy(false))),
                RowState = asNew ? System.Data.DataRowState.Added : RowState
            };
        }
    }
}
