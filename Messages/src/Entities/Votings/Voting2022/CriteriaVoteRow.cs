using Velvotra.Common;
using System.Data;
using System.IO;

namespace Velvotra.Messages.Entities.Votings.Voting2022
{
    /// <summary>
    /// Класс строк протокола голосования по критериям конкурса
    /// </summary>
    public class CriteriaVoteRow : BaseDataClass
    {
        /// <summary>
        /// Конструктор строки протокола
        /// </summary>
        public CriteriaVoteRow()
        {
        }

        private string _criteriaOffer = string.Empty;
        private decimal? _mark = null;
        private decimal? _rating = null;

        /// <summary>
        /// Код строки
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Критерий разлива
        /// </summary>
        public string CriteriaOffer
        {
            get => _criteriaOffer;
            set
            {
                // SetState is called before the field is updated, so it receives the new value and
                // the old value for comparison. The same pattern is used by Mark and Rating.
                SetState(value, _criteriaOffer);
                _criteriaOffer = value;
            }
        }

        /// <summary>
        /// Оценка по критерию разлива
        /// </summary>
        public decimal? Mark
        {
            get => _mark;
            set
            {
                SetState(value, _mark);
                _mark = value;
            }
        }

        /// <summary>
        /// Рейтинг критерия разлива
        /// </summary>
        public decimal? Rating
        {
            get => _rating;
            set
            {
                SetState(value, _rating);
                _rating = value;
            }
        }

        /// <summary>
        /// Код критерия лота
        /// </summary>
        public int LotCriteriaId { get; set; }

        /// <summary>
        /// Строка удалена
        /// </summary>        
        public bool IsDeleted => RowState == DataRowState.Deleted;

        /// <summary>
        /// Строка новая
        /// </summary>
        public bool IsNew => RowState == DataRowState.Added || Id <= 0;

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
            writer.Write((int)_rowState);
            writer.Write(Id);
            // Unlike the other string fields, this one has no null guard. CriteriaOffer starts as
            // an empty string, and Read always assigns a non-null value.
            writer.Write(CriteriaOffer);
            // Mark and Rating go through the nullable helpers, and Read must use the matching
            // ReadNullableDecimal calls in the same order.
            writer.WriteNullable(Mark);
            writer.WriteNullable(Rating);
            writer.Write(LotCriteriaId);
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
        public override void Read(BinaryReader reader)
        {
            var rowState = (DataRowState)reader.ReadInt32();
            Id = reader.ReadInt32();
            // Property setters run during reading and call SetState. That is why the transmitted
            // state is restored from the local at the end.
            CriteriaOffer = reader.ReadString();
            Mark = reader.ReadNullableDecimal();
            Rating = reader.ReadNullableDecimal();
            LotCriteriaId = reader.ReadInt32();
            // RowState is assigned after the setters so their state tracking does not override the
            // state read from the stream.
            RowState = rowState;
        }
    }
}
