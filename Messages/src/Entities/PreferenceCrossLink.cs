/*
 * Links a parent to a preference of a given type, with an optional comment, and tracks edits in
 * the inherited row state. It writes its own binary layout without calling the base methods: row
 * state, ParentId, PreferenceId, Type, then Comment. Read consumes them in the same order.
 */
using Velvotra.Common;
using System;
using System.Data;
using System.IO;

namespace Velvotra.Messages.Entities
{
    public class PreferenceCrossLink : BaseDataClass
    {
        public int ParentId { get; set; }
        public int PreferenceId { get; set; }
        public PreferenceType Type { get; set; }
        public bool IsDeleted { get { return RowState == DataRowState.Deleted; } }
        public bool IsNew { get { return RowState == DataRowState.Added; } }


        private string _comment;
        public string Comment
        {
            get { return _comment; }
            set { SetState(_comment, value); _comment = value; }
        }


        public PreferenceCrossLink(System.IO.Stream stream)
        {
            Read(stream);
        }

        public PreferenceCrossLink()
        {
            _previousRowState = DataRowState.Unchanged;
        }

        public override void Write(System.IO.Stream stream)
        {
            _writer = new BinaryWriter(stream);
            _writer.Write((int)_rowState);
            _writer.Write(ParentId);
            _writer.Write(PreferenceId);
            _writer.Write((int)Type);
            // A null comment is written as an empty string, so it reads back as empty, not null.
            _writer.Write(Comment ?? string.Empty);
        }
        public override void Read(System.IO.Stream stream)
        {
            _reader = new BinaryReader(stream);
            // The stored state is kept in a local and assigned after Comment, so it overwrites
            // anything the Comment setter does to the row state.
            var rState = (DataRowState)_reader.ReadInt32();
            ParentId = _reader.ReadInt32();
            PreferenceId = _reader.ReadInt32();
            Type = (PreferenceType)_reader.ReadInt32();
            Comment = _reader.ReadString();
            _rowState = rState;
        }

        public override void Delete()
        {
            // The comment is cleared before the base deletion runs, so a deleted link carries an
            // empty comment.
            Comment = string.Empty;
            base.Delete();
        }

        public PreferenceCrossLink GetCopy()
        {
            // RowState is assigned last in the initializer, so the copy ends with the source's
            // state whatever the Comment setter did.
            return new PreferenceCrossLink
            {
                ParentId = this.ParentId,
                PreferenceId = this.PreferenceId,
                Type = this.Type,
                Comment = this.Comment,
                RowState = this.RowState
            };
        }
    }
}
