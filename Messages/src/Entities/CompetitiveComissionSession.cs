/*
 * A competition commission session with a date, a place, a remote flag and an optional session
 * type, tracked through the BaseDataClass row state. The Date and Place setters pass the new and
 * the old value to SetState before storing; the other properties are plain. The binary form starts
 * with the row state, followed by the fields, with each nullable field preceded by a presence
 * flag. The Stream overloads create a reader or writer, keep it in the base fields and delegate to
 * the reader/writer overloads, so a session can also be read from a reader shared with other data.
 */
using System;
using System.Data;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Сессию комиссии КЗ по проведению конкурса
    /// </summary>
    public class CompetitiveComissionSession : BaseDataClass
    {
        #region Основные поля для сериализации

        /// <summary>
        /// Идентификатор сессии комиссии КЗ по проведению конкурса;
        /// </summary>
        [DataMember(Name = "SessionId")]
        public int SessionId { get; set; }

        /// <summary>
        /// Идентификатор конкурса проводимого организатором торгов;
        /// </summary>
        [DataMember(Name = "CompId")]
        public int CompId { get; set; }

        /// <summary>
        /// Дата проведения;
        /// </summary>
        [DataMember(Name = "Date")]
        public DateTime? Date
        {
            get => _date;
            set
            {
                // SetState receives the incoming value and the still-current one, so it has to run
                // before _date is overwritten; if the order were swapped, it would see two equal
                // values.
                this.SetState(value, _date);
                _date = value;
            }
        }
        private DateTime?  _date;

        /// <summary>
        /// Признак - дистанционное заседание или нет;
        /// </summary>
        [DataMember(Name = "RemoteSession")]
        public bool RemoteSession { get; set; }

        /// <summary>
        /// Ссылка (Id) на тип сессии;
        /// </summary>
        [DataMember(Name = "SessionTypeId")]
        public int? SessionTypeId { get; set; }

        /// <summary>
        /// Место проведения;
        /// </summary>
        [DataMember(Name = "Place")]
        public string Place
        {
            get => _place;
            set
            {
                // The same ordering as for Date applies: SetState runs before _place changes.
                this.SetState(value, _place);
                _place = value;
            }
        }
        private string _place;

        #endregion

        /// <summary>
        /// Признак новой сессии
        /// </summary>
        public bool IsNew => SessionId <= 0 || RowState == DataRowState.Added;

        /// <summary>
        /// Помечает объект на удаление
        /// </summary>
        public override void Delete()
        {
            RowState = DataRowState.Deleted;
        }

        /// <summary>
        /// SetUnchanged and SetChanged set RowState directly, to Unchanged and Modified
        /// respectively.
        /// </summary>
        public void SetUnchanged()
        {
            RowState = DataRowState.Unchanged;
        }

        public void SetChanged()
        {
            RowState = DataRowState.Modified;
        }

        #region Конструкторы

        public CompetitiveComissionSession()
        {

        }

        /// <summary>
        /// Создает объект по коду конкурса
        /// </summary>
        /// <param name="compId">Код конкурса</param>
        public CompetitiveComissionSession(int compId)
        {
            CompId = compId;
            // The default date is today at 09:00; a session created at 14:30 still gets 09:00 of
            // that same day.
            Date = DateTime.Now.Date.AddHours(9);
            RemoteSession = true;
            // RowState is assigned after the Date setter has called SetState, so a new session
            // ends up Added whatever SetState did.
            RowState = DataRowState.Added;
        }

        public CompetitiveComissionSession(Stream stream)
        {
            Read(stream);
        }

        public CompetitiveComissionSession(BinaryReader reader)
        {
            Read(reader);
        }

        #endregion

        #region Реализация интерфейса ISerializable

        public sealed override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            Read(_reader);
        }

        public sealed override void Read(BinaryReader reader)
        {
            // The row state is held in a local variable until the end, because the Date and Place
            // setters call SetState; assigning it last makes the stored state match the written
            // one.
            var tmpRowState = (DataRowState)reader.ReadInt32();
            SessionId = reader.ReadInt32();
            CompId = reader.ReadInt32();
            if (reader.ReadBoolean())
            {
                // If the flag is false, Date keeps its prior value, which is null on a fresh
                // object.
                Date = reader.ReadDateTime();
            }
            RemoteSession = reader.ReadBoolean();
            if (reader.ReadBoolean())
                SessionTypeId = reader.ReadInt32();
            Place = reader.ReadString();
            RowState = tmpRowState;
        }

        public override void Write(BinaryWriter writer)
        {
            // This field order must match Read(BinaryReader): row state, SessionId, CompId, Date
            // flag and value, RemoteSession, SessionTypeId flag and value, then Place.
            writer.Write((int)RowState);
            writer.Write(SessionId);
            writer.Write(CompId);
            writer.Write(Date.HasValue);
            if (Date.HasValue)
            {
                writer.Write(Date.Value);
            }
            writer.Write(RemoteSession);
            writer.Write(SessionTypeId.HasValue);
            if (SessionTypeId.HasValue)
                writer.Write(SessionTypeId.Value);
            // A null Place is written as an empty string, so after reading it comes back as "".
            writer.Write(Place ?? string.Empty);
        }

        public override void Write(System.IO.Stream stream)
        {
            _writer = new BinaryWriter(stream);
            Write(_writer);
        }

        /// <summary>
        /// Проверка изменения даты
        /// </summary>
        /// <returns></returns>
        public bool DateChanged(CompetitiveComissionSession oldSession)
        {
            // This is a nullable comparison: two null dates count as unchanged, and null against
            // any value counts as changed. oldSession must not be null.
            if (Date != oldSession.Date )
            {
                return true;
            }

            return false;
        }
        
        #endregion

    }
}
