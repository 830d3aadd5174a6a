using System;
using System.Collections.Generic;
using System.IO;
using Velvotra.Common;
using Velvotra.Messages.Entities;
using Velvotra.Serialization;

namespace Velvotra.Messages
{
    /// <summary>
    /// Напоминание по дате торгов (или сроку сертификата): DateColumn - имя колонки даты,
    /// Date - сама дата, Param - параметры для текста напоминания (Comp_Id, CompCode, Type...).
    /// В потоке: состояние, DateColumn, Date, Name, UserName, признак публикации, Ground, Param.
    /// </summary>
    public class Reminder : BaseDataClass
    {
        /// <summary>Основание записи.</summary>
        public enum ReminderGround
        {
            Competition,
            Certificate
        }

        public string DateColumn { get; set; }

        public DateTime Date { get; set; }

        public ReminderGround Ground { get; set; }

        public Dictionary<string, string> Param { get; set; } = new Dictionary<string, string>();

        private string _name;
        private string _userName;
        private bool _publicateInCompDoc;

        public Reminder()
        {
        }

        public Reminder(Stream stream)
        {
            Read(stream);
        }

        public string GetName()
        {
            return _name;
        }

        public string GetUserName()
        {
            return _userName;
        }

        public DateTime getDate()
        {
            return Date;
        }

        /// <summary>Дней от сегодня до даты: 0 - сегодня, 1 - завтра, меньше 0 - дата прошла.</summary>
        public int DifferenceOfDay()
        {
            return (Date.Date - DateTime.Today).Days;
        }

        /// <summary>Время даты сегодня еще не наступило.</summary>
        public bool IsActualToday()
        {
            return Date > DateTime.Now;
        }

        /// <summary>По торгам есть опубликованный документ (протокол) для этой даты.</summary>
        public bool IsPublicateInCompDoc()
        {
            return _publicateInCompDoc;
        }

        public override void Write(Stream stream)
        {
            base.Write(stream);
            _writer.WriteNullable(DateColumn);
            _writer.Write(Date);
            _writer.WriteNullable(_name);
            _writer.WriteNullable(_userName);
            _writer.Write(_publicateInCompDoc);
            _writer.Write((int)Ground);
            _writer.Write(Param.Count);
            foreach (var pair in Param)
            {
                _writer.Write(pair.Key);
                _writer.WriteNullable(pair.Value);
            }
        }

        public override void Read(Stream stream)
        {
            base.Read(stream);
            DateColumn = _reader.ReadNullableString();
            Date = _reader.ReadDateTime();
            _name = _reader.ReadNullableString();
            _userName = _reader.ReadNullableString();
            _publicateInCompDoc = _reader.ReadBoolean();
            Ground = (ReminderGround)_reader.ReadInt32();
            Param = new Dictionary<string, string>();
            for (int i = _reader.ReadInt32(); i > 0; i--)
                Param.Add(_reader.ReadString(), _reader.ReadNullableString());
        }
    }
}
