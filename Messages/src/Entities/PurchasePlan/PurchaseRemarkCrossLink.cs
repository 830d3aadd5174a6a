/*
 * Links a remark to a root purchase position and tracks whether the remark has been fixed for that
 * position. The Fixed flag is compared with a saved baseline, and RowState moves between Unchanged
 * and Modified as the flag moves away from that baseline or back to it. The baseline is reset by
 * CreateOriginalCopy and ApplyChanges, and both the flag and the baseline are written to the
 * stream. Delete stores the previous state, and ReturnRowStatus puts it back.
 */
using System;
using System.Data;
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities.PurchasePlan
{
    /// <summary>
    /// Сопоставление замечания и позиции РГЗ
    /// </summary>
    public class PurchaseRemarkCrossLink : BaseDataClass
    {
        /// <summary>
        /// Идентификатор замечания
        /// </summary>
        public int RemarkId { get; set; }

        /// <summary>
        /// Идентификатор корневой позиции РГЗ
        /// </summary>
        public int RootPositionId { get; set; }

        /// <summary>
        /// Current value behind Fixed.
        /// </summary>
        private bool _fixed;

        /// <summary>
        /// Baseline for Fixed. The setter compares against it, and it is serialized so that a
        /// reader can restore change tracking as well as the value.
        /// </summary>
        private bool _savedFixed;

        /// <summary>
        /// Признак исправления
        /// </summary>
        public bool Fixed
        {
            get
            {
                return _fixed;
            }

            set
            {
                // The setter compares with the baseline, not with the previous value. Example: the
                // baseline is false and the row is Unchanged, so setting true makes it Modified,
                // and setting false again returns it to Unchanged. Rows that are Added or Deleted
                // keep their state.
                if (_savedFixed != value
                    && RowState == DataRowState.Unchanged)
                {
                    RowState = DataRowState.Modified;
                }
                else if (_savedFixed == value
                    && RowState == DataRowState.Modified)
                {
                    RowState = DataRowState.Unchanged;
                }

                _fixed = value;
            }
        }

        /// <summary>
        /// Признак изменения
        /// </summary>
        public bool IsChanged
        {
            get
            {
                // An Added row does not count as changed here.
                return RowState == DataRowState.Deleted || RowState == DataRowState.Modified;
            }

            private set { }
        }

        /// <summary>
        /// Дата последнего изменения позиции
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// Начало наименования записи с которой связано замечание
        /// </summary>
        public string PositionName { get; set; }

        /// <summary>
        /// Статус записи
        /// </summary>
        public string PositionStatusText { get; set; }

        /// <summary>
        /// Номер реестровой записи
        /// </summary>
        public string ReestrNumber { get; set; }

        /// <summary>
        /// Идентификационный код закупки
        /// </summary>
        public string IdentificationCode { get; set; }

        /// <summary>
        /// Признак создателя плана закупок
        /// </summary>
        public bool IsMine { get; set; }

        /// <summary>
        /// Идентификатор владельца
        /// </summary>
        public string OwnerId { get; set; }

        /// <summary>
        /// Наименование владельца
        /// </summary>
        public string OwnerName { get; set; }
        
        public PurchaseRemarkCrossLink(Stream stream)
        {
            Read(stream);
        }

        public PurchaseRemarkCrossLink()
        {
        }

        /// <inheritdoc />
        public override void Write(Stream stream)
        {
            // Base fields come first, and Read consumes them in the same position.
            base.Write(stream);

            _writer.Write(RemarkId);
            _writer.Write(RootPositionId);
            // Writes the raw fields instead of the property, so reading never runs the setter and
            // never changes RowState.
            _writer.Write(this._fixed);
            _writer.Write(this._savedFixed);
            _writer.Write(IsMine);
            IOUtils.Write(_writer, Date);
            _writer.Write(PositionName ?? string.Empty);
            _writer.Write(PositionStatusText ?? string.Empty);
            _writer.Write(ReestrNumber ?? string.Empty);
            _writer.Write(IdentificationCode ?? string.Empty);
            _writer.Write(OwnerId ?? string.Empty);
            _writer.Write(OwnerName ?? string.Empty);
        }

        /// <inheritdoc />
        public override sealed void Read(Stream stream)
        {
            base.Read(stream);

            RemarkId = _reader.ReadInt32();
            RootPositionId = _reader.ReadInt32();
            // Assigns the fields directly for the same reason, so the row state read by the base
            // stays as it was.
            this._fixed = _reader.ReadBoolean();
            this._savedFixed = _reader.ReadBoolean();
            IsMine = _reader.ReadBoolean();
            Date = IOUtils.ReadDateTime(_reader);
            PositionName = _reader.ReadString();
            PositionStatusText = _reader.ReadString();
            ReestrNumber = _reader.ReadString();
            IdentificationCode = _reader.ReadString();
            OwnerId = _reader.ReadString();
            OwnerName = _reader.ReadString();
        }

        /// <summary>
        /// Создает копию объекта
        /// </summary>
        /// <returns>Созданная копия</returns>
        public PurchaseRemarkCrossLink GetCopyInternal()
        {
            // Exact duplicate, including the current flag, the baseline and the row state.
            return new PurchaseRemarkCrossLink
            {
                RemarkId = RemarkId,
                RootPositionId = RootPositionId,
                _fixed = this._fixed,
                _savedFixed = this._savedFixed,
                IsMine = IsMine,
                Date = Date,
                PositionName = PositionName,
                PositionStatusText = PositionStatusText,
                ReestrNumber = ReestrNumber,
                IdentificationCode = IdentificationCode,
                OwnerId = OwnerId,
                OwnerName = OwnerName,
                RowState = RowState
            };
        }

        /// <summary>
        /// Создает копию объекта
        /// </summary>
        /// <returns>Созданная копия</returns>
        public PurchaseRemarkCrossLink GetCopy()
        {
            // Copy meant to be saved as a new row. _fixed is not copied, so the copy's Fixed
            // starts as false while its baseline keeps the source value.
            return new PurchaseRemarkCrossLink
            {
                RemarkId = RemarkId,
                RootPositionId = RootPositionId,
                _savedFixed = this._savedFixed,
                IsMine = IsMine,
                Date = Date,
                PositionName = PositionName,
                PositionStatusText = PositionStatusText,
                ReestrNumber = ReestrNumber,
                IdentificationCode = IdentificationCode,
                OwnerId = OwnerId,
                OwnerName = OwnerName,
                RowState = DataRowState.Added
            };
        }

        /// <summary>
        /// Создает неизменную копию
        /// </summary>
        public void CreateOriginalCopy()
        {
            // Takes the current flag as the new baseline but leaves RowState as it is.
            this._savedFixed = this._fixed;
        }

        
        /// <inheritdoc />
        public override void ApplyChanges()
        {
            base.ApplyChanges();
            // Runs after the base has handled its own state, so later Fixed changes are measured
            // from the value just accepted.
            this._savedFixed = this._fixed;
        }
        /// <inheritdoc />
        public override void Delete()
        {
            // Keeps the state the row had before deletion. A second Delete stores Deleted as that
            // state.
            this._previousRowState = RowState;
            RowState = DataRowState.Deleted;
        }

        /// <summary>
        /// Возвращает статус строки
        /// </summary>
        public void ReturnRowStatus()
        {
            // Restores whatever state Delete last stored.
            RowState = _previousRowState;
        }
    }
}
