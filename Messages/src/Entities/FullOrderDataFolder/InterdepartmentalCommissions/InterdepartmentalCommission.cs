/*
 * Represents one member of an interdepartmental commission with its own row state. A member can be
 * built from a database row, read from or written to a binary stream, and edited through a
 * separate copy. CreateEditingCopy hands out a copy carrying the same row state, and CommitChanges
 * copies the edited values back. Only PostId reports changes to SetState; the other properties are
 * plain.
 */
using System;
using System.Data;
using System.IO;

namespace Velvotra.Messages.Entities.FullOrderDataFolder.InterdepartmentalCommissions
{
    public class InterdepartmentalCommission : BaseDataClass
    {
        private int _postId;
        public int Id { get; set; }
        public int OrderId { get; set; }
        public int PostId
        {
            get { return _postId; }
            set
            {
                SetState<int>(_postId, value);
                _postId = value;
            }
        }
        public string Name { get; set; }
        public int InterdepartmentalComissionMembersId { get; set; }
        public bool Vote { get; set; }
        public int CommissionTypeId { get; set; }
        public bool IsRequired { get; set; }
        /// <summary>
        /// A member counts as new if it was added, or if its ID is negative whatever the state; for
        /// example, Id -1 with RowState Unchanged still counts as new.
        /// </summary>
        public bool IsNew { get { return RowState == DataRowState.Added || Id < 0; } }
        public bool IsDeleted { get { return RowState == DataRowState.Deleted; } }

        public InterdepartmentalCommission()
        {
            RowState = DataRowState.Added;
            Name = string.Empty;
        }

        /// <summary>
        /// Null columns fall back to an empty name and member ID 0, and mode becomes
        /// CommissionTypeId. PostId is set through its setter, so SetState sees the change.
        /// </summary>
        public InterdepartmentalCommission(DataRow memberRow, int mode)
        {
            RowState = DataRowState.Added;

            Name = !memberRow.IsNull("User_Name") ? memberRow["User_Name"].ToString() : String.Empty;
            InterdepartmentalComissionMembersId = !memberRow.IsNull("InterdepartmentalComissionMembers_Id") ? Convert.ToInt32(memberRow["InterdepartmentalComissionMembers_Id"]) : 0;
            CommissionTypeId = mode;
            PostId = 7;
            Vote = true;
        }

        public InterdepartmentalCommission(Stream stream)
            : base()
        {
            Read(stream);
        }

        /// <summary>
        /// Row state is written first, then the fields in Read's order. IsRequired is not written,
        /// so it comes back false.
        /// </summary>
        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            _writer.Write((int)_rowState);
            _writer.Write(Id);
            _writer.Write(OrderId);
            _writer.Write(PostId);
            _writer.Write(Name ?? string.Empty);
            _writer.Write(InterdepartmentalComissionMembersId);
            _writer.Write(Vote);
            _writer.Write(CommissionTypeId);
        }

        /// <summary>
        /// RowState is held in a local and assigned last, so the value from the stream is the one
        /// that remains after the PostId setter has called SetState.
        /// </summary>
        public sealed override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);

            DataRowState rowState = (DataRowState)_reader.ReadInt32();
            Id = _reader.ReadInt32();
            OrderId = _reader.ReadInt32();
            PostId = _reader.ReadInt32();
            Name = _reader.ReadString();
            InterdepartmentalComissionMembersId = _reader.ReadInt32();
            Vote = _reader.ReadBoolean();
            CommissionTypeId = _reader.ReadInt32();
            RowState = rowState;
        }

        public InterdepartmentalCommission CopyData()
        {
            var updatedCommissionMmeber = new InterdepartmentalCommission();
            CopyData(this, updatedCommissionMmeber);

            return updatedCommissionMmeber;
        }

        /// <summary>
        /// Copies field by field; RowState and IsRequired on this object are left as they were.
        /// </summary>
        public void CommitChanges(InterdepartmentalCommission editing)
        {
            Id = editing.Id;
            OrderId = editing.OrderId;
            PostId = editing.PostId;
            Name = editing.Name;
            InterdepartmentalComissionMembersId = editing.InterdepartmentalComissionMembersId;
            Vote = editing.Vote;
            CommissionTypeId = editing.CommissionTypeId;
        }

        public InterdepartmentalCommission CreateEditingCopy()
        {
            var editing = new InterdepartmentalCommission();
            CopyData(this, editing);
            editing.RowState = RowState;

            return editing;
        }
    }
}
