using System;
using System.IO;
using Velvotra.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Запрос на формирование отчета (история вызовов отчетов): отчет формируется на сервере,
    /// клиент следит за статусом и скачивает готовый файл.
    /// В потоке: состояние, Id, Status, Error, CreationDate, Description, ParametrsAsUserString, Format.
    /// </summary>
    public class ReportRequestMessage : BaseDataClass
    {
        public int Id { get; set; }

        /// <summary>Статус запроса: Constants.ReportRequestStatuses (READY, FAILED) или иной, пока отчет формируется.</summary>
        public string Status { get; set; }

        public string Error { get; set; }

        public DateTime CreationDate { get; set; }

        public string Description { get; set; }

        public string ParametrsAsUserString { get; set; }

        /// <summary>Имя формата отчета (ReportFormat.Name).</summary>
        public string Format { get; set; }

        public bool IsREADY
        {
            get { return Status == Constants.ReportRequestStatuses.READY; }
        }

        public bool IsFAILED
        {
            get { return Status == Constants.ReportRequestStatuses.FAILED; }
        }

        public ReportRequestMessage()
        {
        }

        public ReportRequestMessage(Stream stream)
        {
            Read(stream);
        }

        public override void Write(Stream stream)
        {
            base.Write(stream);
            _writer.Write(Id);
            _writer.WriteNullable(Status);
            _writer.WriteNullable(Error);
            _writer.Write(CreationDate);
            _writer.WriteNullable(Description);
            _writer.WriteNullable(ParametrsAsUserString);
            _writer.WriteNullable(Format);
        }

        public override void Read(Stream stream)
        {
            base.Read(stream);
            Id = _reader.ReadInt32();
            Status = _reader.ReadNullableString();
            Error = _reader.ReadNullableString();
            CreationDate = _reader.ReadDateTime();
            Description = _reader.ReadNullableString();
            ParametrsAsUserString = _reader.ReadNullableString();
            Format = _reader.ReadNullableString();
        }
    }
}
