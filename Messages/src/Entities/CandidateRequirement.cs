/*
 * Holds one requirement chosen for an object, together with its justification and content, and
 * serializes it after the base row data in a fixed field order. Only Foundation and Content report
 * edits through SetState; the other properties change without it. New marks the item as added, and
 * CopyData duplicates the values without the row state. OutRead builds a fresh instance from a
 * stream when a list is read.
 */
using System.Data;
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Требование к участникам, выбранное для объекта (заявки, позиции плана): ссылка на требование
    /// справочника CandidateReferenceRequirement, обоснование и содержание.
    /// </summary>
    public class CandidateRequirement : BaseDataClass, ISerializableListItem
    {
        private string _foundation;
        private string _content;

        public bool IsDeleted => RowState == DataRowState.Deleted;

        public bool IsNew => RowState == DataRowState.Added;

        /// <summary>Ид требования справочника</summary>
        public long? Id { get; set; }

        /// <summary>Ид родительского требования</summary>
        public long? ParentId { get; set; }

        /// <summary>Ид объекта, к которому отнесено требование</summary>
        public int ParentObjectId { get; set; }

        public string RequirementName { get; set; }

        public string ShortName { get; set; }

        public string Description { get; set; }

        public bool NeedFoundation { get; set; }

        public bool AllowContent { get; set; }

        /// <summary>Обоснование</summary>
        public string Foundation
        {
            get { return _foundation; }
            // SetState receives the previous value before the assignment replaces it; swapping the
            // two statements would pass the new value as both arguments.
            set { SetState(_foundation, value); _foundation = value; }
        }

        /// <summary>Содержание</summary>
        public string Content
        {
            get { return _content; }
            set { SetState(_content, value); _content = value; }
        }

        public CandidateRequirement()
        {
        }

        public CandidateRequirement(Stream stream)
        {
            Read(stream);
        }

        public void New()
        {
            RowState = DataRowState.Added;
        }

        public CandidateRequirement CopyData()
        {
            // Backing fields are assigned directly, so the copy's SetState is never called, and
            // RowState is not copied, leaving the copy with whatever state a new instance starts
            // with.
            return new CandidateRequirement
            {
                Id = Id,
                ParentId = ParentId,
                ParentObjectId = ParentObjectId,
                RequirementName = RequirementName,
                ShortName = ShortName,
                Description = Description,
                NeedFoundation = NeedFoundation,
                AllowContent = AllowContent,
                _foundation = _foundation,
                _content = _content
            };
        }

        public override void Write(Stream stream)
        {
            base.Write(stream);
            // Fields are written after base.Write, in exactly the order Read consumes them; adding
            // or reordering a field has to be done in both methods.
            _writer.WriteNullable(Id);
            _writer.WriteNullable(ParentId);
            _writer.Write(ParentObjectId);
            _writer.WriteNullable(RequirementName);
            _writer.WriteNullable(ShortName);
            _writer.WriteNullable(Description);
            _writer.Write(NeedFoundation);
            _writer.Write(AllowContent);
            _writer.WriteNullable(_foundation);
            _writer.WriteNullable(_content);
        }

        public override void Read(Stream stream)
        {
            base.Read(stream);
            Id = _reader.ReadNullableInt64();
            ParentId = _reader.ReadNullableInt64();
            ParentObjectId = _reader.ReadInt32();
            RequirementName = _reader.ReadNullableString();
            ShortName = _reader.ReadNullableString();
            Description = _reader.ReadNullableString();
            NeedFoundation = _reader.ReadBoolean();
            AllowContent = _reader.ReadBoolean();
            // Backing fields are filled directly, so loading does not go through SetState.
            _foundation = _reader.ReadNullableString();
            _content = _reader.ReadNullableString();
        }

        public ISerializableListItem OutRead(Stream stream)
        {
            // The current instance serves only as a factory here; the returned object is read from
            // the stream's current position.
            return new CandidateRequirement(stream);
        }
    }
}
