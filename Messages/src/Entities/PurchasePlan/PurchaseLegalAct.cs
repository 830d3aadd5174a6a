/*
 * Represents a purchase-plan legal-act record that carries a DataRowState inherited from
 * BaseDataClass. The base part is written and read first, followed by this class's fields, with
 * the nullable Date stored as a presence flag plus value. Among this class's members, only the
 * Paragraphs setter and Delete change RowState.
 */
using System;
using System.IO;
using Velvotra.Common;
using System.Data;

namespace Velvotra.Messages.Entities.PurchasePlan
{
    public class PurchaseLegalAct : BaseDataClass
    {
        private string _paragraphs;

        /// <summary>
        /// Идентификатор
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// Идентификатор родительского НПА
        /// </summary>
        public int ParentId { get; set; }
        /// <summary>
        /// Дата
        /// </summary>
        public DateTime? Date { get; set; }
        /// <summary>
        /// Наименование
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Номер
        /// </summary>
        public string Number { get; set; }
        /// <summary>
        /// Пункты
        /// </summary>
        public string Paragraphs
        {
            get { return _paragraphs; }
            set
            {
                // Marks the row Modified only from Unchanged and only on a real change. For
                // example, setting "1" to "2" on an Unchanged row gives Modified, while an Added
                // or Deleted row keeps its state.
                if (!string.Equals(_paragraphs, value) && RowState == DataRowState.Unchanged)
                    RowState = DataRowState.Modified;
                _paragraphs = value;
            }
        }

        /// <summary>
        /// Признак того, что запись приходит из ЕИС
        /// </summary>
        public bool FromEIS { get; set; }
        
        public PurchaseLegalAct(Stream stream)
        {
            Read(stream);
        }
        
        public PurchaseLegalAct()
        {
        }

        #region Реализация интерфейса ISerializable

        /// <summary>
        /// Записывает состояние объекта в поток
        /// </summary>
        /// <param name="stream">Инициализированный поток</param>
        public override void Write(Stream stream)
        {
            // The base part precedes this class's fields in the stream, and the inherited _writer
            // is used only after base.Write has run.
            base.Write(stream);
            _writer.Write(Id);
            _writer.Write(ParentId);
            // Null strings are written as empty, so after a round trip Name, Number and Paragraphs
            // come back as "" rather than null.
            _writer.Write(Name ?? String.Empty);
            _writer.Write(Number ?? String.Empty);
            _writer.Write(_paragraphs ?? String.Empty);
            _writer.Write(Date.HasValue);
            if(Date.HasValue)
                IOUtils.Write(_writer, Date.Value);
            _writer.Write(FromEIS);
        }

        /// <summary>
        /// Считывает состояние объекта из потока
        /// </summary>
        /// <param name="stream">Инициализированный поток</param>
        public sealed override void Read(Stream stream)
        {
            base.Read(stream);
            Id = _reader.ReadInt32();
            ParentId = _reader.ReadInt32();
            Name = _reader.ReadString();
            Number = _reader.ReadString();
            // Assigns the field directly, so reading bypasses the Paragraphs setter and does not
            // change RowState.
            _paragraphs = _reader.ReadString();
            if (_reader.ReadBoolean())
                Date = IOUtils.ReadDateTime(_reader);
            FromEIS = _reader.ReadBoolean();
        }

        #endregion

        public PurchaseLegalAct GetCopy()
        {
            // The copy takes _paragraphs through the field, so the setter never runs and the
            // copied RowState stays as set; _previousRowState is not copied.
            return new PurchaseLegalAct()
            {
                Id = Id,
                ParentId = ParentId,
                RowState = RowState,
                Date = Date,
                Name = Name,
                FromEIS = FromEIS,
                Number = Number,
                _paragraphs = _paragraphs,
            };
        }

        /// <summary>
        /// Устанавливает состояние записи в Удалённое
        /// </summary>
        public override void Delete()
        {
            // Keeps the state from before deletion: a second Delete call leaves the saved previous
            // state untouched instead of overwriting it with Deleted.
            if (RowState != DataRowState.Deleted)
                _previousRowState = RowState;

            RowState = DataRowState.Deleted;
        }
    }
}
