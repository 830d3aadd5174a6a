/*
 * Represents one voting record with change tracking. Every setter passes the new and old value to
 * SetState before storing. The record travels through a binary stream as a row state, the scalar
 * fields and a nested collection of reject ids. Delete, IsChanged and ApplyChanges extend the base
 * behaviour to the VotingRejects children. CreateEditingCopy builds a separate copy that shares no
 * reject objects with the source.
 */
using Velvotra.Common;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace Velvotra.Messages.Entities.Votings
{
    public class VotingRow : BaseDataClass, ISerializableListItem, Velvotra.Serialization.ISerializable
    {
        /// <summary>
        /// A row created in code starts as Added. The stream constructor instead takes its state
        /// from the data.
        /// </summary>
        public VotingRow() { RowState = DataRowState.Added; }

        public VotingRow(Stream stream)
        {
            this.Read(stream);
        }

        private int _id;
        /// <summary>
        /// SetState runs before the field is assigned, so it still sees the old value.
        /// </summary>
        public int Id { get => _id; set { SetState(value, _id); _id = value; } }

        private int _competitionWorkGroupId;
        public int CompetitionWorkGroupId { get => _competitionWorkGroupId; set { SetState(value, _competitionWorkGroupId); _competitionWorkGroupId = value; } }

        private int _sourceId;
        public int SourceId { get => _sourceId; set { SetState(value, _sourceId); _sourceId = value; } }

        private bool? _voteResult;
        public bool? VoteResult { get => _voteResult; set { SetState(value, _voteResult); _voteResult = value; } }

        private string _resume;
        public string Resume { get => _resume; set { SetState(value, _resume); _resume = value; } }

        private int _competitiveCommissionSessionId;
        public int CompetitiveCommissionSessionId {
            get => _competitiveCommissionSessionId;
            set { SetState(value, _competitiveCommissionSessionId); _competitiveCommissionSessionId = value; }
        }


        #region Метод чтения записи таблицы из потока
        /// <summary>
        /// Sealed, so derived rows can only change the BinaryReader overload.
        /// </summary>
        public sealed override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            Read(_reader);
        }

        public ISerializableListItem OutRead(Stream stream)
        {
            return new  VotingRow(stream);
        }

        /// <summary>
        /// The row state is read first but assigned last. The setters below all go through
        /// SetState, so assigning RowState at the end keeps the value that came from the stream.
        /// </summary>
        public override void Read(BinaryReader reader)
        {
            var tmpRowState = (DataRowState)reader.ReadInt32();

            Id = reader.ReadInt32();
            CompetitionWorkGroupId = reader.ReadInt32();
            SourceId = reader.ReadInt32();
            // The session id comes before VoteResult here, unlike the declaration order; this must
            // stay in step with Write.
            CompetitiveCommissionSessionId = reader.ReadInt32();
            VoteResult = Velvotra.Common.IOUtils.ReadNullableBoolean(reader);
            Resume = reader.ReadString();
            VotingRejects = GetCollectionFromStream<BaseIdDataClass<int>>(reader);

            RowState = tmpRowState;
        }
        #endregion

        #region Метод записи таблицы в поток
        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            Write(_writer);
        }

        public override void Write(BinaryWriter writer)
        {
            // Writes the backing field directly as an Int32, matching the first value Read
            // consumes.
            writer.Write((int)_rowState);           // Состояние строки
            writer.Write(Id);
            writer.Write(CompetitionWorkGroupId);
            writer.Write(SourceId);
            writer.Write(CompetitiveCommissionSessionId);
            IOUtils.WriteNullable(writer, VoteResult);
            // A null Resume is written as an empty string, so after a round trip it reads back as
            // "" rather than null.
            writer.Write(Resume ?? string.Empty);

            SetCollectionToStream(VotingRejects, writer);  
        }
        #endregion

        public List<BaseIdDataClass<int>> VotingRejects { get; set; } = new List<BaseIdDataClass<int>>();

        public override void Delete()
        {
            base.Delete();
            VotingRejects?.ForEach(x => x.Delete());
        }

        /// <summary>
        /// A row counts as changed if it or any reject child changed. A null list adds nothing.
        /// </summary>
        public override bool IsChanged => base.IsChanged || (VotingRejects?.Any(x => x.IsChanged) ?? false);
        public override void ApplyChanges()
        {
            base.ApplyChanges();
            VotingRejects?.ForEach(x => x.ApplyChanges());
        }
        public bool IsDeleted => RowState == DataRowState.Deleted;

        /// <summary>
        /// A non-positive Id marks the row as new even when its state is not Added.
        /// </summary>
        public bool IsNew => Id <= 0 || RowState == DataRowState.Added;

        /// <summary>
        /// The rejects are rebuilt as fresh items holding only their Id, so editing the copy leaves
        /// the source's items untouched. RowState is set last to replace the Added state from the
        /// constructor and any change the setters made during copying.
        /// </summary>
        public virtual VotingRow CreateEditingCopy()
        {
            var copy = new VotingRow();
            CopyData(this, copy);
            copy.VotingRejects = VotingRejects.Select(x => new BaseIdDataClass<int>(x.Id)).ToList();
            copy.RowState = RowState;

            return copy;
        }
    }
}
