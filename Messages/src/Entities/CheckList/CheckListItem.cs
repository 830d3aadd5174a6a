/*
 * Represents one checklist row: an attribute-based entry with planned and real values, a deviation
 * cause, a proof document, a comment and a performance flag, plus display settings. The setters of
 * the editable values call SetState with the new and old values before storing. Write and Read
 * transfer the row's RowState as the first field. A row can be built empty, from a stream, or from
 * a CheckListItemAttrib that supplies its type, field name, read-only flags, name and visibility.
 */
using System;
using System.Data;
using System.IO;

namespace Velvotra.Messages.Entities.CheckList
{
    public class CheckListItem : BaseDataClass
    {
        public int Id { get; set; }
        public int AttribId { get; set; }
        public int? ParentItemId { get; set; }
        public string GroupName { get; set; }
        public string Name { get; set; }

        string _plannedValue;
        public string PlannedValue
        {
            get { return _plannedValue; }
            // SetState receives the new value first and the old value second, before the field
            // changes; each editable value below follows the same pattern.
            set { SetState(value, _plannedValue); _plannedValue = value; }
        }

        public bool PlannedValueReadOnly { get; set; }

        string _realValue;
        public string RealValue
        {
            get { return _realValue; }
            set { SetState(value, _realValue); _realValue = value; }
        }

        public bool RealValueReadOnly { get; set; }

        string _deviationCause;
        public string DeviationCause
        {
            get { return _deviationCause; }
            set { SetState(value, _deviationCause); _deviationCause = value; }
        }

        string _requirementProofDocument;
        public string RequirementProofDocument
        {
            get { return _requirementProofDocument; }
            set { SetState(value, _requirementProofDocument); _requirementProofDocument = value; }
        }

        bool _performance;
        public bool Performance
        {
            get { return _performance; }
            set { SetState(value, _performance); _performance = value; }
        }

        string _comment;
        public string Comment
        {
            get { return _comment; }
            set { SetState(value, _comment); _comment = value; }
        }

        public int Type { get; set; }
        public int StateNumber { get; set; }
        public int Sort { get; set; }
        public bool Visibility { get; set; }
        public string FieldName { get; set; }
        /// <summary>
        /// A row counts as new when it is Added or has no stored id, so a temporary id of -2 makes
        /// it new whatever its state.
        /// </summary>
        public bool IsNew => RowState == DataRowState.Added || Id <= 0;
        public bool IsDeleted => RowState == DataRowState.Deleted;

        public CheckListItem() :base()
        {
            }

        public CheckListItem(Stream stream) : base()
        {
            Read(stream);
        }

        /// <summary>
        /// Copies only the attribute's settings; Id and all values stay at their defaults.
        /// </summary>
        public CheckListItem(CheckListItemAttrib attrib)
        {
            Type = attrib.Type;
            AttribId = attrib.Id;
            FieldName = attrib.FieldName;
            PlannedValueReadOnly = attrib.PlannedValueReadOnly;
            RealValueReadOnly = attrib.RealValueReadOnly;
            Name = attrib.Name;
            Visibility = attrib.Display;
        }

        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            _writer.Write((int)RowState);
            _writer.Write(Id);
            _writer.Write(AttribId);
            // ParentItemId is written as a presence flag, followed by the Int32 only when a value
            // is set.
            _writer.Write(ParentItemId.HasValue);

            if (ParentItemId.HasValue)
                _writer.Write(ParentItemId.Value);

            _writer.Write(Type);
            _writer.Write(GroupName ?? string.Empty);
            _writer.Write(Name ?? string.Empty);
            _writer.Write(StateNumber);
            _writer.Write(Sort);
            _writer.Write(Visibility);
            _writer.Write(PlannedValueReadOnly);
            _writer.Write(RealValueReadOnly);
            // Null text values are written as empty strings and therefore read back as empty.
            _writer.Write(PlannedValue ?? string.Empty);
            _writer.Write(RealValue ?? string.Empty);
            _writer.Write(RequirementProofDocument ?? string.Empty);
            _writer.Write(Comment ?? string.Empty);
            _writer.Write(DeviationCause ?? string.Empty);
            _writer.Write(FieldName ?? string.Empty);
            _writer.Write(Performance);
        }

        public override sealed void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            // Row state is read first but assigned last, after the value setters have run and
            // called SetState, so the streamed state is what remains.
            DataRowState state = (DataRowState)_reader.ReadInt32();
            Id = _reader.ReadInt32();
            AttribId = _reader.ReadInt32();
            // When the flag is false, ParentItemId is not touched and stays null on a freshly
            // constructed item.
            if (_reader.ReadBoolean())
                ParentItemId = _reader.ReadInt32();
            Type = _reader.ReadInt32();
            GroupName = _reader.ReadString();
            Name = _reader.ReadString();
            StateNumber = _reader.ReadInt32();
            Sort = _reader.ReadInt32();
            Visibility = _reader.ReadBoolean();
            PlannedValueReadOnly = _reader.ReadBoolean();
            RealValueReadOnly = _reader.ReadBoolean();
            PlannedValue = _reader.ReadString();
            RealValue = _reader.ReadString();
            RequirementProofDocument = _reader.ReadString();
            Comment = _reader.ReadString();
            DeviationCause = _reader.ReadString();
            FieldName = _reader.ReadString();
            Performance = _reader.ReadBoolean();
            RowState = state;
        }
    }
}
