using Velvotra.Common;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace Velvotra.Messages.Entities.Votings.Voting2022
{
    /// <summary>
    /// Класс Протокола голосования по критериям конкурса
    /// </summary>
    public class CriteriaVote : BaseDataClass
    {
        /// <summary>
        /// Код разлива
        /// </summary>
        public int OfferId { get; set; }

        /// <summary>
        /// Код кандидата в победители
        /// </summary>
        public string CandidateName { get; set; }

        /// <summary>
        /// Обложка кандидата в победители
        /// </summary>
        public string CoverName { get; set; }

        /// <summary>
        /// Протокол удален
        /// </summary>        
        public bool IsDeleted => RowState == DataRowState.Deleted;

        /// <summary>
        /// Протокол новый
        /// </summary>
        public bool IsNew => RowState == DataRowState.Added;

        /// <summary>
        /// Строки протокола
        /// </summary>
        public List<CriteriaVoteRow> CriteriaVoteRows { get; set; } = new List<CriteriaVoteRow>();

        /// <summary>
        /// Конструктор протокола данных
        /// </summary>
        public CriteriaVote(BinaryReader reader)
        {
            Read(reader);
        }

        /// <summary>
        /// Конструктор протокола данных
        /// </summary>
        public CriteriaVote()
        {
        }

        /// <summary>
        /// Флаг указывает что сущность изменена
        /// </summary>
        public override bool IsChanged
        {
            get
            {
                if (base.IsChanged)
                    return true;
                // The protocol counts as changed when it or any of its rows changed. A null row
                // list counts as unchanged.
                return CriteriaVoteRows?.Any(x => x.IsChanged) == true;
            }
        }

        /// <summary>
        /// Принять изменения
        /// </summary>        
        public override void ApplyChanges()
        {
            base.ApplyChanges();
            CriteriaVoteRows?.ForEach(x => x.ApplyChanges());
        }

        /// <summary>
        /// Удалить
        /// </summary>
        public override void Delete()
        {
            base.Delete();
            // Deleting a protocol also marks each of its rows deleted, so the rows travel with the
            // Deleted state on the next write.
            CriteriaVoteRows?.ForEach(x => x.Delete());
        }

        /// <summary>
        /// Записать в поток
        /// </summary>
        /// <param name="stream"></param>
        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            Write(_writer);
        }

        /// <summary>
        /// Записать
        /// </summary>
        /// <param name="writer"></param>
        public override void Write(BinaryWriter writer)
        {
            // The field order written here is the wire format and must match Read exactly: state,
            // OfferId, the two names, then the rows. Adding or reordering a field means changing
            // both methods together.
            writer.Write((int)_rowState);
            writer.Write(OfferId);
            // Null names are written as empty strings because BinaryWriter.Write(string) does not
            // accept null. A null name therefore comes back as an empty string after a round trip.
            writer.Write(CandidateName ?? string.Empty);
            writer.Write(CoverName ?? string.Empty);
            this.SetCollectionToStream(CriteriaVoteRows, writer);
        }

        /// <summary>
        /// Чтение из потока
        /// </summary>
        /// <param name="stream"></param>
        public override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            Read(_reader);
        }

        /// <summary>
        /// Чтение из потока
        /// </summary>
        /// <param name="reader"></param>
        public sealed override void Read(BinaryReader reader)
        {
            // The state is read into a local first and only assigned at the end, after every
            // property has been filled from the stream.
            var rowState = (DataRowState)reader.ReadInt32();
            OfferId = reader.ReadInt32();
            CandidateName = reader.ReadString();
            CoverName = reader.ReadString();
            CriteriaVoteRows = this.GetCollectionFromStream<CriteriaVoteRow>(reader);
            // This is assigned last so that setting the properties above cannot leave a different
            // state than the one that was transmitted.
            RowState = rowState;
        }
    }
}
