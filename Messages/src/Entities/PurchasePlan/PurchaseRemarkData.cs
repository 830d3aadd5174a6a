/*
 * Represents a remark on a purchase plan together with its links to positions, and tracks changes
 * in two ways. The inherited RowState also reacts to changes in the linked positions, while
 * DataRowState reflects only the remark's own fields. Both are worked out by SetRowStatus against
 * a snapshot taken by CreateOriginalCopy or ApplyChanges. Serialization writes the remark's own
 * state, its fields and then the nested links. ChangeId carries a new Id down to every link.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Velvotra.Common;

namespace Velvotra.Messages.Entities.PurchasePlan
{
    /// <summary>
    /// Данные замечания
    /// </summary>
    public class PurchaseRemarkData : BaseDataClass
    {
        /// <summary>
        /// Baseline for SetRowStatus. It holds no positions, because each link keeps its own
        /// baseline. Calling SetRowStatus or CheckChanges without an argument needs this set unless
        /// Id &lt;= 0.
        /// </summary>
        private PurchaseRemarkData _originalCopy;

        /// <summary>
        /// Состояние записи
        /// </summary>
        public DataRowState DataRowState
        {
            // Separate from the inherited RowState. It is written to and read from the stream, and
            // changes to linked positions never alter it.
            get
            {
                return this._dataRowState;
            }

            set
            {
                this._dataRowState = value;
            }
        }

        /// <summary>
        /// Идентификатор замечания
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Идентификатор владельца замечания
        /// </summary>
        public string OwnerId { get; set; }

        /// <summary>
        /// Наименование владельца замечания
        /// </summary>
        public string OwnerName { get; set; }

        /// <summary>
        /// Признак создателя
        /// </summary>
        public bool IsMine { get; set; }

        /// <summary>
        /// Признак удаленной записи
        /// </summary>
        public bool IsDeleted { get; set; }

        /// <summary>
        /// Текст 
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Дата актуализации замечания
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// Идентификатор типа
        /// </summary>
        public int? TypeId { get; set; }

        /// <summary>
        /// Наименование типа
        /// </summary>
        public string TypeText { get; set; }

        /// <summary>
        /// Идентификатор плана закупок
        /// </summary>
        public int PurchasePlanId { get; set; }

        /// <summary>
        /// Статус
        /// </summary>
        public string StatusText
        {
            get
            {
                if (!IsDeleted)
                {
                    // The deleted flag wins over the Id. A negative Id gives the second text, and
                    // zero or a positive Id gives the first.
                    return Id >= 0 ? "Актуально" : "Новое";
                }

                return "Удалено";
            }
        }

        /// <summary>
        /// This initializer runs before either constructor body. The default constructor then sets
        /// Added, and the stream constructor overwrites it with the value read from the stream.
        /// </summary>
        private DataRowState _dataRowState = DataRowState.Unchanged;

        /// <summary>
        /// Сопоставления связанных позиций
        /// </summary>
        public List<PurchaseRemarkCrossLink> Positions { get; set; }

        public PurchaseRemarkData(Stream stream)
        {
            Read(stream);
        }

        /// <summary>
        /// A new remark starts as Added in its own state and with an empty Positions list, which
        /// the loops in CreateOriginalCopy, ApplyChanges and ChangeId need.
        /// </summary>
        public PurchaseRemarkData()
        {
            this.DataRowState = DataRowState.Added;
            this.Positions = new List<PurchaseRemarkCrossLink>();
        }

        /// <inheritdoc />
        public override void Write(Stream stream)
        {
            base.Write(stream);

            // Stored as an int after the base fields, and Read casts it back in the same position.
            _writer.Write((int)this._dataRowState);
            _writer.Write(Id);
            _writer.Write(PurchasePlanId);
            _writer.Write(OwnerId ?? string.Empty);
            _writer.Write(OwnerName ?? string.Empty);
            _writer.Write(IsMine);
            _writer.Write(IsDeleted);
            _writer.Write(Text ?? string.Empty);
            IOUtils.Write(_writer, Date);

            _writer.Write(TypeId != null);
            if (TypeId != null)
                _writer.Write(TypeId.Value);

            _writer.Write(TypeText ?? string.Empty);
            // The links are nested after the remark's own fields, and Read takes them back in the
            // same position.
            SetCollectionToStream(this.Positions, stream);
        }

        /// <inheritdoc />
        public override sealed void Read(Stream stream)
        {
            base.Read(stream);

            this._dataRowState = (DataRowState) _reader.ReadInt32();
            Id = _reader.ReadInt32();
            PurchasePlanId = _reader.ReadInt32();
            OwnerId = _reader.ReadString();
            OwnerName = _reader.ReadString();
            IsMine = _reader.ReadBoolean();
            IsDeleted = _reader.ReadBoolean();
            Text = _reader.ReadString();
            Date = IOUtils.ReadDateTime(_reader);

            if (_reader.ReadBoolean())
                TypeId = _reader.ReadInt32();

            TypeText = _reader.ReadString();
            Positions = this.GetCollectionFromStream<PurchaseRemarkCrossLink>(stream);
        }

        /// <summary>
        /// Создает неизменную копию
        /// </summary>
        public void CreateOriginalCopy()
        {
            // The snapshot covers only the remark's fields. Each link sets its own baseline, so
            // later Fixed changes are compared against these values.
            this._originalCopy = GetCopy();

            foreach (var prc in Positions)
            {
                prc.CreateOriginalCopy();
            }
        }

        /// <summary>
        /// Создает копию объекта
        /// </summary>
        /// <returns>Созданная копия</returns>
        private PurchaseRemarkData GetCopy()
        {
            // Positions are left as the empty list from the default constructor, so the snapshot
            // never holds links.
            return new PurchaseRemarkData
            {
                Id = Id,
                PurchasePlanId = PurchasePlanId,
                OwnerId = OwnerId,
                OwnerName = OwnerName,
                IsMine = IsMine,
                IsDeleted = IsDeleted,
                Text = Text,
                Date = Date,
                TypeId = TypeId,
                TypeText = TypeText,
                RowState = RowState
            };
        }

        /// <inheritdoc />
        public override void ApplyChanges()
        {
            // The snapshot is taken before the base resets the state, and then every link accepts
            // its changes and resets its own baseline.
            this.CreateOriginalCopy();
            base.ApplyChanges();

            foreach (var prc in Positions)
            {
                prc.ApplyChanges();
            }
        }

        /// <summary>
        /// Устанавливает статус строки
        /// </summary>
        /// <param name="standard">Неизменная копия для сравнения</param>
        public void SetRowStatus(PurchaseRemarkData standard = null)
        {
            // If no baseline is passed in, the snapshot from CreateOriginalCopy is used.
            standard = standard ?? this._originalCopy;

            // A row not yet saved (Id <= 0) is Added in both states, and no comparison is made, so
            // no baseline is needed here.
            if (Id <= 0)
            {
                RowState = DataRowState.Added;
                this._dataRowState = DataRowState.Added;

                return;
            }

            // Changes to linked positions mark the remark Modified through RowState even when its
            // own fields are equal, unless it is Deleted.
            if (RowState != DataRowState.Deleted
                && (Id != standard.Id
                    || !string.Equals(Text, standard.Text)
                    || TypeId != standard.TypeId
                    || this.Positions.Any(p => p.RowState != DataRowState.Unchanged)))
            {
                RowState = DataRowState.Modified;
            }

            if (RowState != DataRowState.Deleted
                && (Id != standard.Id
                    || !string.Equals(Text, standard.Text)
                    || TypeId != standard.TypeId))
            {
                // Example: if only one link's Fixed was toggled, RowState becomes Modified and
                // this state stays as it was. Neither state is set back to Unchanged here when the
                // fields match the baseline again.
                this._dataRowState = DataRowState.Modified;
            }
        }

        /// <summary>
        /// Производит проверку наличия изменений
        /// </summary>
        /// <returns>Наличие изменений</returns>
        public bool CheckChanges()
        {
            // Refreshes RowState against the snapshot first, then returns the inherited IsChanged.
            SetRowStatus();

            return IsChanged;
        }

        /// <summary>
        /// Изменяет идентификатор объекта
        /// </summary>
        /// <param name="newId">Новый идентификатор</param>
        public void ChangeId(int newId)
        {
            // Setting Id alone would leave the links pointing at the old remark. Example:
            // ChangeId(15) sets RemarkId to 15 on every link.
            Id = newId;

            foreach (var positionParentId in Positions)
            {
                positionParentId.RemarkId = Id;
            }
        }
    }
}
