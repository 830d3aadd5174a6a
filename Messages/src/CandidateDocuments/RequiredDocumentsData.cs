/*
 * Carries one competition's required documents, along with the document types and system types
 * offered for them, in DataContract and binary forms. _requiredDocuments also keeps deleted
 * records, so RequiredDocuments shows only live ones while GetChangedDocuments can still report
 * deletions. The binary layout is CompetitionId and CompetitionType, then count-prefixed document
 * types, system types and required documents.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Velvotra.Messages.Entities.CompetitionDocuments;

namespace Velvotra.Messages.CandidateDocuments
{
	[DataContract]
	public class RequiredDocumentsData : Velvotra.Serialization.ISerializable
	{
		[DataMember(Name = "CompetitionId")]
		public int CompetitionId { get; private set; }

		[DataMember(Name = "CompetitionType")]
		public int CompetitionType { get; private set; }

		[DataMember(Name = "DocumentTypes")]
		public IEnumerable<DocumentType> DocumentTypes
		{
			get { return _documentTypes; }
			private set { }
		}

		[DataMember(Name = "DocumentSystemTypes")]
		public DocumentSystemType[] DocumentSystemTypes { get; private set; }

		[DataMember(Name = "RequiredDocuments")]
		public IEnumerable<RequiredDocument> RequiredDocuments
		{
			// The filter is applied lazily on each enumeration, so it reflects later additions and
			// removals.
			get { return _requiredDocuments.Where(d => !d.IsDeleted); }
			private set { }
		}

		[DataMember(Name = "_requiredDocuments")]
		private List<RequiredDocument> _requiredDocuments = new List<RequiredDocument>();

		/// <summary>
		/// Типы документов, которые еще не выбраны в обязательные и желательные документы
		/// </summary>
		[DataMember(Name = "_documentTypes")]
		private List<DocumentType> _documentTypes = new List<DocumentType>();

		public RequiredDocumentsData(int competitionId, int competitionType, DocumentType[] documentTypes, DocumentSystemType[] documentSystemTypes, RequiredDocument[] requiredDocuments)
		{
			CompetitionId = competitionId;
			CompetitionType = competitionType;
			_documentTypes.AddRange(documentTypes);
			DocumentSystemTypes = documentSystemTypes;
			_requiredDocuments.AddRange(requiredDocuments);
		}

		/// <summary>
		/// DocumentSystemTypes stays null here. Write then writes a zero count for it, and reading
		/// that stream back yields an empty array.
		/// </summary>
		public RequiredDocumentsData(int competitionId, int competitionType, RequiredDocument[] requiredDocuments)
		{
			CompetitionId = competitionId;
			CompetitionType = competitionType;
			_requiredDocuments.AddRange(requiredDocuments);
		}

		/// <summary>
		/// Reads the sections in the order Write produces them; each item constructor consumes its
		/// own bytes from the same stream.
		/// </summary>
		public RequiredDocumentsData(Stream stream)
		{
			BinaryReader reader = new BinaryReader(stream);

			this.CompetitionId = reader.ReadInt32();
			this.CompetitionType = reader.ReadInt32();
			int docTypesCount = reader.ReadInt32();
			for (int i = 0; i < docTypesCount; i++)
			{
				this._documentTypes.Add(new DocumentType(stream));
			}
			int documentSystemTypesCount = reader.ReadInt32();
			this.DocumentSystemTypes = new DocumentSystemType[documentSystemTypesCount];
			for (int i = 0; i < DocumentSystemTypes.Length; i++)
			{
				this.DocumentSystemTypes[i] = new DocumentSystemType(stream);
			}

			_requiredDocuments = new List<RequiredDocument>();
			int documentsCount = reader.ReadInt32();
			for (int i = 0; i < documentsCount; i++)
			{
				_requiredDocuments.Add(new RequiredDocument(stream));
			}
		}

		public void SetDocumentsNameDisplay()
		{
		}

		public void AddDocument(RequiredDocument document)
		{
			_requiredDocuments.Add(document);
		}

		/// <summary>
		/// An Added record is dropped outright. Any other record is flagged Deleted, so it leaves
		/// RequiredDocuments but still appears in GetChangedDocuments. Example: an Unchanged record
		/// becomes Deleted and stays in the list.
		/// </summary>
		public void RemoveDocument(RequiredDocument document)
		{
			if (document.IsNew)
			{
				_requiredDocuments.Remove(document);
				return;
			}
			document.SetDeleted();
		}

		/// <summary>
		/// Includes Added, Changed and Deleted records, and is evaluated lazily like
		/// RequiredDocuments.
		/// </summary>
		public IEnumerable<RequiredDocument> GetChangedDocuments()
		{
			return _requiredDocuments.Where(x => x.IsChanged);
		}

		public void AddDocumentType(DocumentType docType)
		{
			_documentTypes.Add(docType);
		}

		/// <summary>
		/// Deleted records are written too, so they survive a round trip through the stream
		/// constructor.
		/// </summary>
		public void Write(Stream stream)
		{
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write(this.CompetitionId);
			writer.Write(CompetitionType);

			// A null list is written as a zero count with no items, which is what the stream
			// constructor expects.
			writer.Write(_documentTypes?.Count ?? 0);
			if (_documentTypes != null)
			{
				for (int i = 0; i < _documentTypes.Count; i++)
				{
					_documentTypes[i].Write(stream);
				}
			}
			writer.Write(DocumentSystemTypes?.Length ?? 0);
			if (DocumentSystemTypes != null)
			{
				for (int i = 0; i < DocumentSystemTypes.Length; i++)
				{
					DocumentSystemTypes[i].Write(stream);
				}
			}

			writer.Write(_requiredDocuments?.Count ?? 0);
			if (_requiredDocuments != null)
			{
				for (int i = 0; i < _requiredDocuments.Count; i++)
				{
					_requiredDocuments[i].Write(stream);
				}
			}
		}
	}
}
