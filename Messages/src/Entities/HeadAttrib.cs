/*
 * Holds one attribute value of a document head, with a reason, a template link and an editing
 * flag, and tracks row state through BaseDataClass. The value is a boolean when Type is 2 and text
 * for any other Type. Tracked setters call SetState, and Write and Read share one binary layout.
 * GetCopy clones every field including row state. ReplaseHeadAttrib takes a default attribute's
 * description, and its value only where this attribute's own value is empty.
 */
using System;
using System.Data;
using System.IO;
using static Velvotra.Common.Constants;

namespace Velvotra.Messages.Entities
{
	public class HeadAttrib : BaseDataClass, IHeadAttrib
	{
		private bool _boolValue;
		private string _textValue;
		private bool _isEditingAttrib;
		private int? _reasonId;
		private string _reason;
		private int? _templatePosId;
		private int _attribId;

		public int Id { get; set; }

		public int AttribId
		{
			get => _attribId;

			set
			{
				SetState(_attribId, value);
				_attribId = value;
			}
		}

		public int ParentId { get; set; }
		public int Parent { get; set; }
		public int? TemplatePosId
		{
			get => _templatePosId;

			set
			{
				SetState(_templatePosId, value);
				_templatePosId = value;
			}
		}

		public string Name { get; set; }

		public bool BoolValue
		{
			get => _boolValue;

			set
			{
				SetState(_boolValue, value);
				_boolValue = value;
			}
		}

		public string TextValue
		{
			get => _textValue;

			set
			{
				SetState(_textValue, value);
				_textValue = value;
			}
		}

		public bool Required { get; set; }
		public int? MaxLength { get; set; }
		public int Type { get; set; }
		public HeadTemplateType TemplateType { get; set; }

		public bool IsEditingAttrib
		{
			get => _isEditingAttrib;

			set
			{
				SetState(_isEditingAttrib, value);
				_isEditingAttrib = value;
			}
		}

		public int? ReasonId
		{
			get => _reasonId;

			set
			{
				SetState(_reasonId, value);
				_reasonId = value;
			}
		}

		public string Reason
		{
			get => _reason;

			set
			{
				SetState(_reason, value);
				_reason = value;
			}
		}

		public string FieldName { get; set; }

		public bool IsDeleted => RowState == DataRowState.Deleted;
		public bool IsNew => RowState == DataRowState.Added;

		public HeadAttrib(Stream stream)
		{
			Read(stream);
		}

		/// <summary>
		/// A new attribute starts as editable; the stream constructor instead takes the flag from
		/// the stream.
		/// </summary>
		public HeadAttrib()
		{
			IsEditingAttrib = true;
		}

		public HeadAttrib(DocumentAttrib attrib)
		{
			AttribId = attrib.DocumentAttribId;
			Name = attrib.Name;
			Type = attrib.Type;
			FieldName = attrib.FieldName;
			IsEditingAttrib = true;
		}

		/// <summary>
		/// Layout: row state, ids, an optional TemplatePosId as presence bool plus value, the
		/// descriptive fields and values, then MaxLength and ReasonId in the same optional form,
		/// then Reason, FieldName and Parent. Read below consumes it in the same order. Null text
		/// is written as empty text, so it reads back as empty.
		/// </summary>
		public override void Write(Stream stream)
		{
			_writer = new BinaryWriter(stream);
			_writer.Write((int)_rowState);
			_writer.Write(Id);
			_writer.Write(AttribId);
			_writer.Write(ParentId);
			_writer.Write(TemplatePosId != null);
			if (TemplatePosId != null) _writer.Write(TemplatePosId.Value);
			_writer.Write(Name ?? string.Empty);
			_writer.Write(Type);
			_writer.Write((int)TemplateType);
			_writer.Write(_isEditingAttrib);
			_writer.Write(_boolValue);
			_writer.Write(_textValue ?? string.Empty);
			_writer.Write(Required);
			_writer.Write(MaxLength != null);
			if (MaxLength != null) _writer.Write(MaxLength.Value);
			_writer.Write(_reasonId != null);
			if (_reasonId != null) _writer.Write(_reasonId.Value);
			_writer.Write(_reason ?? string.Empty);
			_writer.Write(FieldName ?? string.Empty);
			_writer.Write(Parent);
		}

		public sealed override void Read(Stream stream)
		{
			_reader = new BinaryReader(stream);
			// Read first and applied last, so the serialized state replaces anything the tracked
			// setters changed while reading.
			var rs = (DataRowState)_reader.ReadInt32();
			Id = _reader.ReadInt32();
			AttribId = _reader.ReadInt32();
			ParentId = _reader.ReadInt32();
			if (_reader.ReadBoolean()) TemplatePosId = _reader.ReadInt32();
			Name = _reader.ReadString();
			Type = _reader.ReadInt32();
			TemplateType = (HeadTemplateType)_reader.ReadInt32();
			// These go straight to the backing fields and skip SetState, unlike AttribId and
			// TemplatePosId above.
			_isEditingAttrib = _reader.ReadBoolean();
			_boolValue = _reader.ReadBoolean();
			_textValue = _reader.ReadString();
			Required = _reader.ReadBoolean();
			if (_reader.ReadBoolean()) MaxLength = _reader.ReadInt32();
			if (_reader.ReadBoolean()) _reasonId = _reader.ReadInt32();
			_reason = _reader.ReadString();
			FieldName = _reader.ReadString();
			Parent = _reader.ReadInt32();
			RowState = rs;
		}

		private void SetModified()
		{
			if (RowState == DataRowState.Unchanged) RowState = DataRowState.Modified;
		}

		/// <summary>
		/// An Id above 0 makes the row Unchanged; an Id of 0 or below makes it Added.
		/// </summary>
		public override void ApplyChanges()
		{
			RowState = Id > 0 ? DataRowState.Unchanged : DataRowState.Added;
		}

		public HeadAttrib GetCopy()
		{
			return new HeadAttrib
			{
				Name = Name,
				Id = Id,
				ParentId = ParentId,
				TemplatePosId = TemplatePosId,
				AttribId = AttribId,
				_boolValue = _boolValue,
				Required = Required,
				MaxLength = MaxLength,
				_textValue = _textValue,
				Type = Type,
				TemplateType = TemplateType,
				_isEditingAttrib = _isEditingAttrib,
				_reasonId = _reasonId,
				_reason = _reason,
				FieldName = FieldName,
				Parent = Parent,
				RowState = RowState
			};
		}

		/// <summary>
		/// Type is replaced before the test, so the test uses the default's Type. With Type 2, a
		/// false BoolValue takes the default's bool. With any other Type, an empty or null
		/// TextValue takes the default's text. A true BoolValue or non-empty text is kept.
		/// </summary>
		public void ReplaseHeadAttrib(HeadAttrib defaultAttrib)
		{
			Name = defaultAttrib.Name;
			FieldName = defaultAttrib.FieldName;
			AttribId = defaultAttrib.AttribId;
			Required = defaultAttrib.Required;
			MaxLength = defaultAttrib.MaxLength;
			Type = defaultAttrib.Type;
			TemplateType = defaultAttrib.TemplateType;
			TemplatePosId = defaultAttrib.TemplatePosId;
			Parent = defaultAttrib.Parent;

			if (string.IsNullOrEmpty(TextValue) && Type != 2 || BoolValue == false && Type == 2)
			{
				if (Type == 2)
					BoolValue = defaultAttrib.BoolValue;
				else
					TextValue = defaultAttrib.TextValue;
			}
		}

		/// <summary>
		/// The values are cleared through their tracked setters before base.Delete, so the deletion
		/// is the last state change applied.
		/// </summary>
		public override void Delete()
		{
			BoolValue = false;
			TextValue = string.Empty;
			base.Delete();
		}
	}
}
