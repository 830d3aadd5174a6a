/*
 * Groups the candidate covers of one competition lot with the competition, the lot and up to three
 * session ids, and reports whether any cover changed. Covers are added without duplicates,
 * restored from the deleted state, and committed through ApplyChanges or AcceptChanges. Write and
 * Read share one binary layout: row state, competition, lot, three nullable session ids, then the
 * covers collection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Velvotra.Common;
using Velvotra.Messages.Common;
using Velvotra.Messages.Covers;
using Velvotra.Messages.Entities;

namespace Velvotra.Messages.Covers2022
{
    public class CandidateCoversData2022 : BaseDataClass
    {
        public List<CandidateCover2022> Covers { get; set; } = new List<CandidateCover2022>();

        public CandidateCoversData2022()
        {
        }

        public CompetitionInfo Competition { get;  set; }
        public CompetitionLotInfo CompetitionLotInfo { get; set; }

        /// <summary>
        /// Проверить, изменились ли результаты у какой-либо обложки
        /// </summary>
        public bool ResultChanged => Covers.Any(x => x.ResultChanged);

        public IEnumerable<CandidateCover2022> FullCoversCollection => Covers;

        /// <summary>
        /// Returns whether the item is still deleted after the attempt, so true means the restore
        /// did not take effect.
        /// </summary>
        public bool Restore(CandidateCover2022 item)
        {
            if (item.IsDeleted)
            {
                item.SetUnchangedState();
            }
            
            return item.IsDeleted;
        }

        public void Add(CandidateCover2022 item)
        {

            // Duplicates are found with the cover's own equality and rejected with an exception
            // rather than ignored.
            if (Covers.Contains(item))
                throw new ArgumentOutOfRangeException($"Cover already exists in collection (ID={item.Id})");

            Covers.Add(item);
        }

        public void Clear()
        {
            Covers.Clear();
        }

        /// <summary>
        /// Проверить, содержит ли коллекция объект
        /// </summary>
        private bool Contains(CandidateCover2022 item) =>  Covers.Contains(item);

        /// <summary>
        /// Same contract as the other Restore, for the cover type that keeps its state in
        /// UnitState.
        /// </summary>
        public bool Restore(CandidateCover item)
        {
            if (item.State == CandidateCover.UnitState.Deleted)
            {
                item.SetExist();
            }

            return item.State == CandidateCover.UnitState.Deleted;
        }

        public int? FirstSessionId { get; set; }
        public int? SecondSessionId { get; set; }
        public int? ThirdSessionId { get; set; }

        /// <summary>
        /// Применить изменения у всех обложек
        /// </summary>
        public void AcceptChanges()
        {
            // Unlike ApplyChanges, this does not call the base implementation for the collection
            // itself.
            foreach (CandidateCover2022 item in Covers)
            {
                item.ApplyChanges();
            }
        }

        #region Serializeble

        /// <summary>
        /// Only the covers are checked; the collection's own row state and session ids are not.
        /// </summary>
        public override bool IsChanged => Covers.Any(x => x.IsChanged);

        public override void ApplyChanges()
        {
            base.ApplyChanges();

            Covers?.ForEach(x =>
            {
                x.ApplyChanges();
            });
        }

        public CandidateCoversData2022(Stream stream)
        {
            Read(stream);
        }

        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            _writer.Write((int)RowState);

            // Competition and CompetitionLotInfo must be set before writing, since Write is called
            // on them directly.
            Competition.Write(_writer);
            CompetitionLotInfo.Write(_writer);
            IOUtils.WriteNullable(_writer, FirstSessionId);
            IOUtils.WriteNullable(_writer, SecondSessionId);
            IOUtils.WriteNullable(_writer, ThirdSessionId);

            SetCollectionToStream(Covers, _writer);
        }

        public sealed override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            DataRowState state = (DataRowState)_reader.ReadInt32();

            Competition = new CompetitionInfo(_reader);
            CompetitionLotInfo = new CompetitionLotInfo(_reader);
            FirstSessionId = IOUtils.ReadNullableInt32(_reader);
            SecondSessionId = IOUtils.ReadNullableInt32(_reader);
            ThirdSessionId = IOUtils.ReadNullableInt32(_reader);
            Covers = GetCollectionFromStream<CandidateCover2022>(_reader);

            // The stored state goes straight into the field, after everything else has been read.
            _rowState = state;
        }

        #endregion
    }
}
