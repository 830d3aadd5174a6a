using System;
using System.Data;
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities.CoopCompTemplate
{
    /// <summary>
    /// Этап исполнения шаблона совместной закупки: Type 0 — этап оплаты, 1 — этап поставки.
    /// </summary>
    public class ExecutionStage : BaseDataClass
    {
        private ExecutionStage _originalCopy;

        public int Id { get; set; }

        /// <summary>Ид шаблона</summary>
        public int ParentId { get; set; }

        public int Type { get; set; }

        /// <summary>Номер этапа по порядку (без удалённых)</summary>
        public int StagesNumber { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public ExecutionStage()
        {
        }

        public ExecutionStage(Stream stream)
        {
            Read(stream);
        }

        public override void Write(Stream stream)
        {
            base.Write(stream);
            _writer.Write(Id);
            _writer.Write(ParentId);
            _writer.Write(Type);
            _writer.Write(StagesNumber);
            _writer.WriteNullable(StartDate);
            _writer.WriteNullable(EndDate);
        }

        public override void Read(Stream stream)
        {
            base.Read(stream);
            Id = _reader.ReadInt32();
            ParentId = _reader.ReadInt32();
            Type = _reader.ReadInt32();
            StagesNumber = _reader.ReadInt32();
            StartDate = _reader.ReadNullableDateTime();
            EndDate = _reader.ReadNullableDateTime();
        }

        /// <summary>
        /// Запоминает значения для последующего SetRowStatus.
        /// </summary>
        public void CreateOriginalCopy()
        {
            _originalCopy = (ExecutionStage)MemberwiseClone();
        }

        /// <summary>
        /// Как у шаблона: несохранённый этап (Id не больше 0) — Added; удалённый сохраняет состояние;
        /// иначе Modified, если значения отличаются от запомненных.
        /// </summary>
        public void SetRowStatus()
        {
            if (Id <= 0)
            {
                RowState = DataRowState.Added;
                return;
            }

            if (RowState == DataRowState.Deleted || _originalCopy == null)
                return;

            if (ParentId == _originalCopy.ParentId && Type == _originalCopy.Type &&
                StagesNumber == _originalCopy.StagesNumber && StartDate == _originalCopy.StartDate &&
                EndDate == _originalCopy.EndDate)
                return;

            RowState = DataRowState.Modified;
        }
    }
}
