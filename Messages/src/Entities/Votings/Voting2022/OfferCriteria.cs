using System.IO;

namespace Velvotra.Messages.Entities.Votings.Voting2022
{
    /// <summary>
    /// Класс критерия лота по выбору лучшего разлива
    /// </summary>
    public class OfferCriteria : BaseDataClass
    {
        /// <summary>
        /// создание экземпляра
        /// </summary>
        public OfferCriteria()
        {
        }

        /// <summary>
        /// Код группы критериев
        /// </summary>
        public int ParentId { get; set; } = -1;

        /// <summary>
        /// id критерия в лоте
        /// </summary>
        public int LotCriteriaId { get; set; }

        /// <summary>
        /// id справочника критериев
        /// </summary>
        public int CriteriaId { get; set; }

        /// <summary>
        /// Наименование критерия
        /// </summary>
        public string CriteriaName { get; set; }

        /// <summary>
        /// Весовой коэффициент значимости
        /// </summary>
        public decimal WeightingFactor { get; set; }

        /// <summary>
        /// Наименование лучшего значения показателя
        /// </summary>
        public string BestOfferTypeName { get; set; }

        /// <summary>
        /// Запись в поток
        /// </summary>
        /// <param name="stream"></param>
        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            Write(_writer);
        }

        /// <summary>
        /// Запись в поток
        /// </summary>
        /// <param name="writer"></param>
        public override void Write(BinaryWriter writer)
        {
            // Field order on the wire: state, LotCriteriaId, CriteriaId, ParentId, name, weight,
            // best-value name. Read mirrors this exact order.
            writer.Write((int)RowState);
            writer.Write(LotCriteriaId);
            writer.Write(CriteriaId);
            writer.Write(ParentId);
            // CriteriaName has no null guard, so it must be set before writing. BestOfferTypeName
            // falls back to an empty string.
            writer.Write(CriteriaName);
            // The weight is written as a full 16-byte decimal, so its precision is kept exactly
            // across the wire.
            writer.Write(WeightingFactor);
            writer.Write(BestOfferTypeName ?? string.Empty);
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
            // The state is restored last, after all fields have been read.
            var rowState = (System.Data.DataRowState)reader.ReadInt32();
            LotCriteriaId = reader.ReadInt32();
            CriteriaId = reader.ReadInt32();
            ParentId = reader.ReadInt32();
            CriteriaName = reader.ReadString();
            WeightingFactor = reader.ReadDecimal();
            BestOfferTypeName = reader.ReadString();
            RowState = rowState;
        }
    }
}
