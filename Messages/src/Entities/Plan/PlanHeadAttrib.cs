/*
 * Holds one attribute of a plan document header for a plan position: its text or boolean value,
 * its template and reason references and its description fields. It also keeps a UnitState that
 * records whether the attribute was added, changed or deleted. Setters of the tracked values pass
 * the old and new value to SetState before storing, so State reacts only to real changes. Write
 * and the stream constructor must list the fields in the same order. GetCopy and Copy assign the
 * backing fields, so the assignments themselves trigger no tracking.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities.Plan
{
	/// <summary>
	/// Параметры построения шапки документа плана
	/// </summary>
	[DataContract]
	// ReSharper disable once InconsistentNaming
	public class PlanHeadAttrib : ISerializable
	{
		[DataMember(Name = "_templatePosId")]
        private int? _templatePosId;

		[DataMember(Name = "_attribTextValue")]
		private string _attribTextValue = String.Empty;

		[DataMember(Name = "_templateId")]
		private int? _templateId;

		[DataMember(Name = "_attribBoolValue")]
		private bool _attribBoolValue;

		[DataMember(Name = "_reasonId")]
		private int? _reasonId;

		/// <summary>
		/// Unlike _reasonId, this field and the Reason property carry no DataMember, so they stay
		/// out of the data contract. They still travel through Write, the stream constructor,
		/// GetCopy and Copy.
		/// </summary>
		private string _reason;

		/// <summary>
		/// Имя поля в классе 
		/// </summary>
		public string FieldName { get; set; }

		[DataMember(Name = "Id")]
		public int Id { get; set; }

		[DataMember(Name = "PlanPosId")]
		public int PlanPosId { get; set; }

		[DataMember(Name = "TemplatePosId")]
		public int? TemplatePosId
		{
			get { return _templatePosId; }
			set
			{
				// SetState must run before the assignment: once the field holds the new value, old
				// and new would compare equal and no change would be recorded.
				SetState(_templatePosId, value);
				_templatePosId = value;
			}
		}

		[DataMember(Name = "TemplateId")]
		public int? TemplateId
		{
			get { return _templateId; }
			set
			{
				// These setters leave Deleted records as they are, so an edit cannot revive a
				// deleted record.
				SetState(_templateId, value);
				_templateId = value;
			}
		}

		[DataMember(Name = "DocumentAttribId")]
        public int DocumentAttribId { get; set; }

        [DataMember(Name = "AttribBoolValue")]
        public bool AttribBoolValue
		{
            get { return _attribBoolValue; }
			set
			{
				SetState(_attribBoolValue, value);
                _attribBoolValue = value;
			}
		}
		[DataMember(Name = "AttribTextValue")]
		public string AttribTextValue
		{
			get {return _attribTextValue; }
			set
			{
				// Strings are compared by value, so null and an empty string differ: setting to
				// null an attribute that was read back as empty marks it Changed.
				SetState(_attribTextValue, value);
				_attribTextValue = value;
			}
		}

		[DataMember(Name="Required")]
		public bool Required { get; set; }

		[DataMember(Name = "MaxLength")]
		public int MaxLength { get; set; }

		/// <summary>
		/// имя атрибута шапки из описания
		/// </summary>
		[DataMember(Name="Name")]
		public string Name { get; set; }

		/// <summary>
		/// тип атрибута из описания
		/// </summary>
		[DataMember(Name = "Type")]
		public int Type { get; set; }

		[DataMember(Name = "ReasonId")]
		public int? ReasonId
		{
			get { return _reasonId; }
			set
			{
				SetState(_reasonId, value);
				_reasonId = value;
			}
		}

		public string Reason
		{
			get { return _reason; }
			set
			{
				SetState(_reason, value);
				_reason = value;
			}
		}

		/// <summary>
		/// State has a public setter with no checks, so assigning it directly bypasses the Added
		/// and Deleted rules of SetChanged and SetState.
		/// </summary>
		[DataMember(Name="State")]
		public UnitState State { get; set; }

		public void Delete()
		{
			State = UnitState.Deleted;
		}

		/// <summary>
		/// Set entity state to changed.
		/// </summary>
		public void SetChanged()
		{
			// Only Added is kept; a Deleted record becomes Changed here, unlike in SetState.
			if (State != UnitState.Added)
				State = UnitState.Changed;
		}

		/// <summary>
		/// Set entity state to unchanged.
		/// </summary>
		public void SetUnchanged()
		{
			State = UnitState.Unchanged;
		}

		internal void SetState<T>(T oldValue, T newValue)
		{
			// The static Equals handles nulls and boxed values, so two nulls count as equal while
			// null to 5 counts as a change; an Unchanged or Changed record then ends up Changed.
			if ((!Equals(oldValue, newValue)) && (State != UnitState.Deleted) && (State != UnitState.Added))
				State = UnitState.Changed;
		}

		#region -- ISerializable --

		/// <summary>
		/// Assigns backing fields directly, so loading triggers no change tracking. Each nullable
		/// int is preceded by a flag, and a false flag leaves it null. State is the last value read
		/// from the stream.
		/// </summary>
		public PlanHeadAttrib(Stream stream)
		{
			var reader = new BinaryReader(stream);
			Id = reader.ReadInt32();
			PlanPosId = reader.ReadInt32();
			DocumentAttribId = reader.ReadInt32();
			if (reader.ReadBoolean())
				_templatePosId = reader.ReadInt32();
			if (reader.ReadBoolean())
				_templateId = reader.ReadInt32();
			_attribBoolValue = reader.ReadBoolean();
			_attribTextValue = reader.ReadString();
			Required = reader.ReadBoolean();
			MaxLength = reader.ReadInt32();
			Name = reader.ReadString();
			Type = reader.ReadInt32();
			if (reader.ReadBoolean())
				_reasonId = reader.ReadInt32();
			FieldName = reader.ReadString();
			_reason = reader.ReadString();
			State = (UnitState) reader.ReadInt32();
		}

		#endregion

		public PlanHeadAttrib()
		{
			State = UnitState.Added;
		}

		#region -- ISerializable --

		public void Write(Stream stream)
		{
			var writer = new BinaryWriter(stream);
			writer.Write(Id);
			writer.Write(PlanPosId);
			writer.Write(DocumentAttribId);
			writer.Write(_templatePosId.HasValue);
			if (_templatePosId.HasValue)
				writer.Write(_templatePosId.Value);
			writer.Write(_templateId.HasValue);
			if (_templateId.HasValue)
				writer.Write(_templateId.Value);
			writer.Write(_attribBoolValue);
			writer.Write(_attribTextValue ?? String.Empty);
			writer.Write(Required);
			writer.Write(MaxLength);
			writer.Write(Name ?? String.Empty);
			writer.Write(Type);
			writer.Write(_reasonId.HasValue);
			if (_reasonId.HasValue)
				writer.Write(_reasonId.Value);
			writer.Write(FieldName ?? String.Empty);
			writer.Write(_reason ?? String.Empty);
			writer.Write((int)State);
		}

		#endregion

		/// <summary>
		/// Undefined means keep this record's State; any other argument, such as Added, replaces it
		/// in the copy.
		/// </summary>
		public PlanHeadAttrib GetCopy(UnitState state = UnitState.Undefined)
		{
			return new PlanHeadAttrib
			{
				_attribBoolValue = _attribBoolValue,
				_attribTextValue = _attribTextValue,
				DocumentAttribId = DocumentAttribId,
				Id = Id,
				MaxLength = MaxLength,
				Name = Name,
				Type = Type,
				PlanPosId = PlanPosId,
				_templatePosId = _templatePosId,
				_templateId = _templateId,
				Required = Required,
				_reasonId = _reasonId,
				_reason = _reason,
				FieldName = FieldName,
				State = state == UnitState.Undefined ? State : state
			};
		}

		/// <summary>
		/// Copies attr's values into this instance, takes attr's State and then calls SetChanged.
		/// The result is Added if attr was Added, and Changed in every other case, including
		/// Deleted and Unchanged.
		/// </summary>
		public void Copy(PlanHeadAttrib attr)
		{
			_attribBoolValue = attr._attribBoolValue;
			_attribTextValue = attr._attribTextValue;
			MaxLength = attr.MaxLength;
			FieldName = attr.FieldName;
			Name = attr.Name;
			Type = attr.Type;
			Required = attr.Required;
			Id = attr.Id;
			DocumentAttribId = attr.DocumentAttribId;
			PlanPosId = attr.PlanPosId;
			_reasonId = attr._reasonId;
			_reason = attr._reason;
			State = attr.State;
			SetChanged();
		}
	}
}
