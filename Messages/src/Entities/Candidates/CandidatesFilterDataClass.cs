/*
 * Holds the parameters of a paged, sorted candidate query and transfers them as a binary record.
 * Write emits the fields in a fixed order, and the stream constructor reads them back in that same
 * order. The array and nullable fields carry their own count or presence markers so the reader
 * knows how many values follow.
 */
using System;
using System.IO;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities.Candidates
{
    /// <summary>
    /// Данные отбора претендентов
    /// </summary>
    public class CandidatesFilterDataClass : ISerializable
    {
        /// <summary>
        /// Критерий фильтрации кандидатов
        /// </summary>
        public string Criteria {get;set;}

        /// <summary>
        /// Фильтр по виду работ
        /// </summary>
        public int[] OCC { get; set; }

        /// <summary>
        /// Фильтр по интегрированности
        /// </summary>
        public int? IsIntegrated { get; set; }

        /// <summary>
        /// Начальная строка для выгрузки
        /// </summary>
        public int StartRowNumber { get; set; }

        /// <summary>
        /// Количество записей для выгрузки
        /// </summary>
        public int RecordCount { get; set; }

        /// <summary>
        /// Видимость - ALL
        /// </summary>
        public int VisibleAll { get; set; }

        /// <summary>
        /// Имя колонки сортировки
        /// </summary>
        public string SortingFieldName { get; set; }

        /// <summary>
        /// Признак сортировки
        /// </summary>
        public bool IsAscending { get; set; }

        public CandidatesFilterDataClass()
        {
            
        }

        /// <summary>
        /// Reads one record written by Write. The stream must be positioned at the record's start,
        /// and it is left just after IsAscending.
        /// </summary>
        public CandidatesFilterDataClass(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            Criteria = reader.ReadString();

            // OCC is stored as an Int32 count followed by that many Int32 values. A count of 0
            // gives an empty array rather than null.
            int occCount = reader.ReadInt32();
            OCC = new int[occCount];
            for (int i = 0; i < occCount; ++i)
            {
                OCC[i] = reader.ReadInt32();
            }

            // A Boolean presence flag precedes IsIntegrated, and the Int32 is read only when the
            // flag is true: flag true with value 1 gives 1, flag false gives null.
            IsIntegrated = reader.ReadBoolean() ? reader.ReadInt32() : (int?) null;

            StartRowNumber = reader.ReadInt32();
            RecordCount = reader.ReadInt32();
            VisibleAll = reader.ReadInt32();
            SortingFieldName = reader.ReadString();
            IsAscending = reader.ReadBoolean();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            // Null Criteria and SortingFieldName are written as empty strings, so they come back
            // as empty.
            writer.Write(Criteria ?? String.Empty);

            // A null OCC is written as count 0 with no values, which matches the count-driven loop
            // on the reading side.
            writer.Write(OCC?.Length ?? 0);
            foreach (int occId in OCC ?? new int[0])
            {
                writer.Write(occId);
            }

            writer.Write(IsIntegrated.HasValue);
            if(IsIntegrated.HasValue)
                writer.Write(IsIntegrated.Value);

            writer.Write(StartRowNumber);
            writer.Write(RecordCount);
            writer.Write(VisibleAll);
            writer.Write(SortingFieldName ?? String.Empty);
            writer.Write(IsAscending);
        }
    }
}
