/*
 * Holds one year's price substantiation record (date, name, number, type and year) with an Id and
 * a row state. It is streamed after the base row state. Read mirrors Write field for field, with
 * presence flags before the date and the three strings. EqualTo compares content only, so records
 * that differ just in Id or state still match.
 */
using System;
using System.Data;
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Сведение (документ, акт...) подтверждения обоснования цены по году.
    /// В потоке: состояние, Id, дата и строки с флагами наличия, год.
    /// </summary>
    public class PlanPosSubsecYearAct : BaseDataClass, ISubsecYearAct
    {
        public int Id { get; set; }

        public DateTime? Date { get; set; }

        public string Name { get; set; }

        public string Number { get; set; }

        public string Type { get; set; }

        public int CurrentYear { get; set; }

        /// <summary>
        /// A negative Id also counts as new, so a record with a temporary negative Id is new even
        /// when its row state says otherwise.
        /// </summary>
        public bool IsNew => RowState == DataRowState.Added || Id < 0;

        public PlanPosSubsecYearAct()
        {
        }

        public PlanPosSubsecYearAct(Stream stream)
        {
            Read(stream);
        }

        /// <summary>
        /// Совпадают ли сведения (без учёта Id)
        /// </summary>
        public bool EqualTo(object planPosSubsecYearAct)
        {
            // Accepts any ISubsecYearAct; null or any other type gives false. Strings compare by
            // value, dates compare as nullable so two nulls match, and Id and row state are
            // ignored.
            var other = planPosSubsecYearAct as ISubsecYearAct;
            return other != null && other.Date == Date && other.Name == Name && other.Number == Number
                   && other.Type == Type && other.CurrentYear == CurrentYear;
        }

        public override void Write(Stream stream)
        {
            base.Write(stream);
            _writer.Write(Id);
            _writer.WriteNullable(Date);
            _writer.WriteNullable(Name);
            _writer.WriteNullable(Number);
            _writer.WriteNullable(Type);
            _writer.Write(CurrentYear);
        }

        public override void Read(Stream stream)
        {
            base.Read(stream);
            Id = _reader.ReadInt32();
            Date = _reader.ReadNullableDateTime();
            Name = _reader.ReadNullableString();
            Number = _reader.ReadNullableString();
            Type = _reader.ReadNullableString();
            CurrentYear = _reader.ReadInt32();
        }
    }
}
