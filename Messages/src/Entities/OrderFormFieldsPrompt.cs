/*
 * A prompt record for an order form field, holding an id, field name, display name, description
 * and an optional parent id. Its binary layout is the row state, the id, three strings, then a
 * presence flag followed by the parent id when set.
 */
using System;
using System.Data;
using System.IO;

namespace Velvotra.Messages.Entities
{
    public class OrderFormFieldsPrompt : BaseDataClass, ISerializableListItem, Velvotra.Serialization.ISerializable
    {
        public int OrderFormFieldsPromptId { get; set; }
        public String FieldName { get; set; }
        public String DisplayName { get; set; }
        public String FieldDescription { get; set; }
        public int? ParentFieldId { get; set; }

        public OrderFormFieldsPrompt()
        {
            // Strings start empty rather than null; the stream constructor sets them from the
            // stream instead.
            FieldName = String.Empty;
            DisplayName = String.Empty;
            FieldDescription = String.Empty;
        }

        public OrderFormFieldsPrompt(Stream stream)
        {
            Read(stream);
        }

        public override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            // Row state is read first because it leads the record, but it is assigned only after
            // all fields are set.
            DataRowState state = (DataRowState) _reader.ReadInt32();
            OrderFormFieldsPromptId = _reader.ReadInt32();
            FieldName = _reader.ReadString();
            DisplayName = _reader.ReadString();
            FieldDescription = _reader.ReadString();
            // ParentFieldId is read only when the flag is true; otherwise it stays null, matching
            // the HasValue flag written by Write.
            if (_reader.ReadBoolean())
                ParentFieldId = _reader.ReadInt32();

            RowState = state;
        }

        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            _writer.Write((int) _rowState);
            _writer.Write(OrderFormFieldsPromptId);
            // Null strings are written as empty, so they read back as "".
            _writer.Write(FieldName ?? String.Empty);
            _writer.Write(DisplayName ?? String.Empty);
            _writer.Write(FieldDescription ?? String.Empty);
            _writer.Write(ParentFieldId.HasValue);
            if (ParentFieldId.HasValue)
                _writer.Write(ParentFieldId.Value);
        }
        /// <summary>
        /// Returns a new prompt read from the stream, leaving this instance as it is.
        /// </summary>
        public ISerializableListItem OutRead(Stream stream)
        {
            return new OrderFormFieldsPrompt(stream);
        }
    }
}
