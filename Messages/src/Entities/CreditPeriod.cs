/*
 * Holds a yearly day count for a credit period and tracks its edit state through the inherited
 * RowState. CreateEditingCopy and CommitChanges let edits happen on a separate instance and then
 * be copied back. A fixed binary layout of five Int32 values carries the entity over a stream.
 */
using Velvotra.Serialization;
using System;
using System.Data;
using System.IO;

namespace Velvotra.Messages.Entities
{
    public class CreditPeriod : BaseDataClass
    {
        public int ParenId { get; set; }

        public int Id { get; set; }

        public int Year { get; set; }

        private int _dayCount;

        public int DayCount
        {
            get => _dayCount;
            set { SetState(_dayCount, value); _dayCount = value; }
        }

        public CreditPeriod()
        {
            // New instances start as Added, so IsAdded and IsNew are true until the state is
            // changed elsewhere.
            RowState = DataRowState.Added;
        }
        public bool IsDeleted
        {
            get
            {
                return RowState == DataRowState.Deleted;
            }
        }
        public bool IsAdded
        {
            get
            {
                return RowState == DataRowState.Added;
            }
        }
        public bool IsNew
        {
            get
            {
                // An entity also counts as new when its Id is negative, e.g. Id -1 with RowState
                // Unchanged.
                return RowState == DataRowState.Added || Id < 0;
            }
        }
        public CreditPeriod CreateEditingCopy()
        {
            // RowState is set last in the initializer, so the copy ends with the source's state
            // after the DayCount setter has run.
            CreditPeriod result = new CreditPeriod
            {
                Id = Id,
                DayCount = DayCount,
                ParenId = ParenId,
                Year = Year,
                RowState = RowState
            };
            return result;
        }
        /// <summary>
        /// RowState is not copied back, and DayCount goes through its setter, so SetState sees the
        /// old and new counts.
        /// </summary>
        public void CommitChanges(CreditPeriod period)
        {
            Id = period.Id;
            DayCount = period.DayCount;
            ParenId = period.ParenId;
            Year = period.Year;
        }
        #region Сериализация

        public CreditPeriod(Stream stream)
        {
            Read(stream);
        }


        #region Methods: ISerializable Members
        public override void Write(Stream stream)
        {
            _writer = new System.IO.BinaryWriter(stream);
            Write(_writer);
        }

        public sealed override void Read(Stream stream)
        {
            _reader = new System.IO.BinaryReader(stream);
            Read(_reader);
        }

        public override void Write(BinaryWriter writer)
        {
            // Layout: row state, Id, DayCount, ParenId, Year, each a four-byte Int32, 20 bytes in
            // all; Read must follow the same order.
            writer.Write((Int32)RowState);

            writer.Write(Id);
            writer.Write(DayCount);
            writer.Write(ParenId);
            writer.Write(Year);

        }

        public override void Read(BinaryReader reader)
        {
            DataRowState dataRowState = (DataRowState)reader.ReadInt32();


            Id = reader.ReadInt32();
            DayCount = reader.ReadInt32();
            ParenId = reader.ReadInt32();
            Year = reader.ReadInt32();

            // Assigned after the fields so the state read from the stream is the one that stays,
            // whatever the DayCount setter did.
            RowState = dataRowState;

        }

        #endregion
        #endregion
    }
}
