using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Velvotra.Messages.Entities.Votings.Voting2022
{
    /// <summary>
    /// Класс данных протокола голосования по критериям конкурса
    /// </summary>
    public class CriteriaVoteData : BaseDataClass
    {
        /// <summary>
        /// Критерии конкурса для определения победителя
        /// </summary>
        public List<OfferCriteria> CriteriaOffers { get; set; } = new List<OfferCriteria>();

        /// <summary>
        /// Протоколы голосования по критериям конкурса
        /// </summary>
        public List<CriteriaVote> CriteriaVotes { get; set; } = new List<CriteriaVote>();

        /// <summary>
        /// Конструктор протокола данных
        /// </summary>
        public CriteriaVoteData()
        {
        }

        /// <summary>
        /// Конструктор протокола данных
        /// </summary>
        public CriteriaVoteData(BinaryReader reader)
        {
            Read(reader);
        }

        /// <summary>
        /// Флаг указывает что сущность изменена
        /// </summary>
        public override bool IsChanged => CriteriaVotes?.Any(x => x.IsChanged) == true;

        /// <summary>
        /// Принять изменения
        /// </summary>        
        public override void ApplyChanges()
        {
            base.ApplyChanges();
            CriteriaVotes?.ForEach(x => x.ApplyChanges());
        }

        /// <summary>
        /// Удалить
        /// </summary>
        public override void Delete()
        {
            base.Delete();
            // Delete cascades to the protocols only. The criteria list is left in its current
            // state.
            CriteriaVotes?.ForEach(x => x.Delete());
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
            // Layout: the state, then the criteria collection, then the protocols. Read consumes
            // them in the same order.
            writer.Write((int)RowState);
            this.SetCollectionToStream(CriteriaOffers, writer);
            this.SetCollectionToStream(CriteriaVotes, writer);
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
            // The state is kept in a local and assigned after both collections are read, so it
            // matches what was written.
            var rowState = (System.Data.DataRowState)reader.ReadInt32();            
            CriteriaOffers = this.GetCollectionFromStream<OfferCriteria>(reader);
            CriteriaVotes = this.GetCollectionFromStream<CriteriaVote>(reader);
            RowState = rowState;
        }
    }
}
