using System;
using System.Data;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;

namespace Velvotra.Messages.Entities.Plan
{
	/// <summary>
	/// Содержит данные о прикреплённых документах для ПЗ
	/// </summary>
	[DataContract]
	public class PlanDocument : BaseDataClass, IHasFile
	{
		/// <summary>
		/// Статус записи - добавлена, удалена, изменена или не изменена
		/// </summary>
		[DataMember(Name = "_state")]
		private UnitState _state;

		/// <summary>
		/// Идентификатор ячейки ПЗ, к которому прикреплён документ.
		/// </summary>
		[DataMember(Name = "_planPosId")]
		private int _planPosId;

		/// <summary>
		/// Идентификатор вида документа.
		/// </summary>
		[DataMember(Name = "_docTypeId")]
		private int _docTypeId;

		[DataMember(Name = "_id")]
		private int _id;
		[DataMember(Name = "_editDate")]
		private DateTime _editDate;

		/// <summary>
		/// Идентификатор документа.
		/// </summary>
		[DataMember(Name = "Id")]
		public int Id
		{
			get { return _id; }
			set { _id = value; }
		}
		
		/// <summary>
		/// Идентификатор ячейки ПЗ, к которому прикреплён документ.
		/// </summary>
		[DataMember(Name = "PlanPosId")]
		public int PlanPosId
		{
			get { return _planPosId; }
			set { _planPosId = value; }
		}

		/// <summary>
		/// Прикреплённый файл загружен на клиент.
		/// </summary>
		[DataMember(Name = "IsFileLoaded")]
		public bool IsFileLoaded
		{
			// Without a source address the file counts as loaded, so a document with no attachment
			// never reports a pending upload.
			get { return _isFileLoaded || String.IsNullOrEmpty(SourceAddress); }
			set { _isFileLoaded = value; }
		}

		/// <summary>
		/// Идентификатор временного файла на сервере
		/// </summary>
		[DataMember(Name = "TempFileGuid")]
		public Guid? TempFileGuid
		{
			get { return _tempFileGuid; }
			set { _tempFileGuid = value; }
		}

		/// <summary>
		/// Название документа из БД.
		/// </summary>
		[DataMember(Name = "DocumentName")]
		public string DocumentName
		{
			get { return _documentName; }
			set
			{
				if (!string.Equals(_documentName, value))
					SetChanged();
				_documentName = value;
			}
		}

		/// <summary>
		/// Адрес прикреплённого документа.
		/// </summary>
		[DataMember(Name = "SourceAddress")]
		public string SourceAddress
		{
			get { return _sourceAddress; }
			set
			{
				// Pointing at a different source marks the file as not loaded, which makes State
				// report Changed until the upload is applied.
				if (_sourceAddress != value)
					IsFileLoaded = false;
				_sourceAddress = value;
			}
		}

		/// <summary>
		/// Идентификатор вида документа
		/// </summary>
		[DataMember(Name = "DocTypeId")]
		public int DocTypeId
		{
			get { return _docTypeId; }
			set
			{
				if (_docTypeId != value)
					SetChanged();
				_docTypeId = value;
			}
		}

		/// <summary>
		/// Дата документа, прикрипл. к записи плана
		/// </summary>
		[DataMember(Name="EditDate")]
		public DateTime EditDate
		{
			get { return _editDate; }
			set
			{
				if (_editDate != value)
					SetChanged();
				_editDate = value;
			}
		}

		[DataMember(Name = "State")]
		public UnitState State
		{
			// State is derived: an Unchanged record whose file is not loaded reads as Changed, so
			// a new attachment alone is enough to send the record for saving.
			get
			{
				if (IsFileLoaded)
					return _state;
				return _state == UnitState.Unchanged ? UnitState.Changed : _state;
			}
			private set { _state = value; }
		}

		/// <summary>
		/// Имя документа в типе документа (справочник: Вид документа)
		/// </summary>
		[DataMember(Name = "DocumentTypeName")]
		public string DocumentTypeName
		{
			get { return _documentTypeName; }
			set { _documentTypeName = value; }
		}

		/// <summary>
		/// Признак, что документ не копируется
		/// </summary>
		[DataMember(Name = "NotCopied")]
		public bool NotCopied { get; set; }

		[DataMember(Name = "CoopCompTemplateDocId")]
		public int? CoopCompTemplateDocId { get; set; }

		[DataMember(Name = "PreliminaryOrderDocId")]
		public int? PreliminaryOrderDocId { get; set; }

		#region Implementation of IDeletableItem

		/// <summary>
		/// Reads the stored field rather than State, so the file-loaded override cannot hide a
		/// deletion.
		/// </summary>
		public bool IsDeleted { get { return _state == UnitState.Deleted; } }

		#endregion

		/// <summary>
		/// Follows the derived State, so a pending file counts as a change even when no field was
		/// edited.
		/// </summary>
		public override bool IsChanged { get { return State != UnitState.Unchanged; } }

		#region Implementation of IHasFile

		public string FileName { get; set; }

		public string DisplayFileName
		{
			get { return !string.IsNullOrEmpty(FileName) ? FileName : SourceAddress; }
		}

		#endregion

		#region Overrides of BaseDataClass

		/// <summary>
		/// Пометить запись на удаление
		/// </summary>
		public override void Delete()
		{
			base.Delete();
			// Runs after the base deletion so the unit state ends as Deleted whatever the base
			// call sets.
			State = UnitState.Deleted;
		}

		#endregion
		
		/// <summary>
		/// Указывает на то, что документ загружен с сервера.
		/// </summary>
		[DataMember(Name = "_isFileLoaded")]
		private bool _isFileLoaded = true;

		[DataMember(Name = "_tempFileGuid")]
		private Guid? _tempFileGuid;

		[DataMember(Name = "_documentName")]
		private string _documentName = String.Empty;

		[DataMember(Name = "_sourceAddress")]
		private string _sourceAddress;

		/// <summary>
		/// Имя документа в типе документа (справочник: Вид документа)
		/// </summary>
		[DataMember(Name = "_documentTypeName")]
		private string _documentTypeName = String.Empty;

		/// <summary>
		/// Set entity state to changed.
		/// </summary>
		public void SetChanged()
		{
			// An Added record stays Added, so edits before the first save are still inserted
			// rather than updated.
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

		/// <summary>
		/// Apply changes of entity.
		/// </summary>
		public override void ApplyChanges()
		{
			base.ApplyChanges();
			SetUnchanged();
		}

		/// <summary>
		/// Конструктор.
		/// </summary>
		public PlanDocument()
		{
			// A new document starts as Added; the stream constructor instead takes its state from
			// the stream.
			State = UnitState.Added;
		}

		public PlanDocument(Stream stream)
		{
			Read(stream);
		}

		public override void Write(Stream stream)
		{
			// The field order here is the wire format and must match Read exactly; any insertion
			// must be made in both places.
			_writer = new BinaryWriter(stream);
			_writer.Write((int) _rowState);
			_writer.Write(_id);
			_writer.Write(_planPosId);
			_writer.Write(_isFileLoaded);
			_writer.Write(_documentName ?? string.Empty);
			_writer.Write(_sourceAddress ?? string.Empty);
			_writer.Write(_docTypeId);
			IOUtils.Write(_writer, _editDate);
			// Like the other strings this one is written with an empty-string fallback for null.
			_writer.Write(_documentTypeName ?? string.Empty);
			_writer.Write(_tempFileGuid.HasValue);
			if (_tempFileGuid.HasValue)
				_writer.Write(_tempFileGuid.Value.ToString());
			_writer.Write(CoopCompTemplateDocId.HasValue);
			if (CoopCompTemplateDocId.HasValue)
				_writer.Write(CoopCompTemplateDocId.Value);
			_writer.Write(PreliminaryOrderDocId.HasValue);
			if (PreliminaryOrderDocId.HasValue)
				_writer.Write(PreliminaryOrderDocId.Value);
			_writer.Write(NotCopied);
			_writer.Write(FileName ?? String.Empty);
			// Writes the derived State, so a document with an unloaded file is read back as
			// Changed, not Unchanged.
			_writer.Write((int)State);
		}

		public PlanDocument GetCopy()
		{
			// Fields are set directly so the copy's state is not changed by the setters' change
			// tracking.
			return new PlanDocument
			{
				_id = _id,
				_planPosId = _planPosId,
				_docTypeId = _docTypeId,
				_documentName = _documentName,
				_isFileLoaded = _isFileLoaded,
				_sourceAddress = _sourceAddress,
				_tempFileGuid = _tempFileGuid,
				_editDate = _editDate,
				_documentTypeName = _documentTypeName,
				CoopCompTemplateDocId = CoopCompTemplateDocId,
				PreliminaryOrderDocId = PreliminaryOrderDocId,
				FileName = FileName,
				NotCopied = NotCopied,
				_state = _state,
			};
		}

		public override void Read(Stream stream)
		{
			_reader = new BinaryReader(stream);
			// Row state is read first but applied last, after every other field has been set.
			var rowState = (DataRowState) _reader.ReadInt32();
			_id = _reader.ReadInt32();
			_planPosId = _reader.ReadInt32();
			_isFileLoaded = _reader.ReadBoolean();
			_documentName = _reader.ReadString();
			_sourceAddress = _reader.ReadString();
			_docTypeId = _reader.ReadInt32();
			_editDate = IOUtils.ReadDateTime(_reader);
			_documentTypeName = _reader.ReadString();
			if (_reader.ReadBoolean())
				_tempFileGuid = new Guid(_reader.ReadString());
			if (_reader.ReadBoolean())
				CoopCompTemplateDocId = _reader.ReadInt32();
			if (_reader.ReadBoolean())
				PreliminaryOrderDocId = _reader.ReadInt32();
			NotCopied = _reader.ReadBoolean();
			FileName = _reader.ReadString();
			State = (UnitState)_reader.ReadInt32();
			// Applying the row state last keeps any tracking triggered by earlier assignments from
			// overriding the value from the stream.
			RowState = rowState;
		}
	}
}
