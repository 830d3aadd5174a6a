/*
 * Carries a contract's attached documents between processes as binary data:
 * ContractDocumentsDataClass writes the contract header, a document count and then each
 * ContractDocumentDataClass into the same stream, and Read walks the stream in the same order.
 * Each Read and Write calls the base class first, so the base fields come before the fields here,
 * and the two methods must keep mirror orders. Nullable values travel as a presence flag followed
 * by the value only when it is set. Null strings are written as empty, so they come back as empty
 * strings.
 */
using System;
using System.IO;

namespace Velvotra.Messages.Entities.Contracts.WPF {
    public class ContractDocumentDataClass : BaseDataClass {
        public int? DocumentId { get; set; }
        public int DocumentTypeId { get; set; }
        public string DocumentName { get; set; }
        public string FileName { get; set; }
        public string ServerFileName { get; set; }
        public DateTime? DocumentDate { get; set; }
        public string DocumentRegNumber { get; set; }
        public string DocumentUrl { get; set; }
        /// <summary>
        /// Not serialized: Read and Write skip it, so messages gathered by AddErrorMessage stay on
        /// the local instance.
        /// </summary>
        public string ErrorMessages { get; set; }

        /// <summary>
        /// Derived from ServerFileName alone; the private setter discards any assignment.
        /// </summary>
        public bool IsFileLocatedOnTheServer { get { return !string.IsNullOrEmpty(ServerFileName); } private set { } }

        public ContractDocumentDataClass() {

        }

        public ContractDocumentDataClass(Stream stream) {
            Read(stream);
        }

        public override void Read(Stream stream) {
            base.Read(stream);
            // A false flag means no id was written, and the next value in the stream is the
            // document type id.
            DocumentId = _reader.ReadBoolean() ? _reader.ReadInt32() : (int?)null;
            DocumentTypeId = _reader.ReadInt32();
            DocumentName = _reader.ReadString();
            FileName = _reader.ReadString();
            ServerFileName = _reader.ReadString();
            DocumentDate = _reader.ReadBoolean() ? Velvotra.Common.IOUtils.ReadDateTime(_reader) : (DateTime?)null;
            DocumentRegNumber = _reader.ReadString();
            DocumentUrl = _reader.ReadString();
        }

        public override void Write(Stream stream) {
            base.Write(stream);
            _writer.Write(DocumentId.HasValue);
            if (DocumentId.HasValue)
                _writer.Write(DocumentId.Value);

            _writer.Write(DocumentTypeId);
            _writer.Write(DocumentName ?? string.Empty);
            _writer.Write(FileName ?? string.Empty);
            _writer.Write(ServerFileName ?? string.Empty);
            _writer.Write(DocumentDate.HasValue);
            if(DocumentDate.HasValue)
                Velvotra.Common.IOUtils.Write(_writer, DocumentDate.Value);
            _writer.Write(DocumentRegNumber ?? string.Empty);
            _writer.Write(DocumentUrl ?? string.Empty);
        }

        public void AddErrorMessage(string errorMessage) {
            // Joins messages with Environment.NewLine: adding "A" to an empty value gives "A", and
            // then adding "B" gives "A" + NewLine + "B".
            ErrorMessages = string.IsNullOrEmpty(ErrorMessages)
                ? errorMessage
                : ErrorMessages + Environment.NewLine + errorMessage;
        }
    }

    public class ContractDocumentsDataClass : BaseDataClass {
        public int ContractId { get; set; }
        public string ReestrNumber { get; set; }
        public string ContractStatus { get; set; }
        public DateTime? PublishDate { get; set; }
        public System.Collections.Generic.IList<ContractDocumentDataClass> DocumentsList { get; } = new System.Collections.Generic.List<ContractDocumentDataClass>();

        public ContractDocumentsDataClass(Stream stream) {
            Read(stream);
        }

        public ContractDocumentsDataClass() {

        }

        public override void Write(Stream stream) {
            base.Write(stream);
            _writer.Write(ContractId);
            _writer.Write(ReestrNumber ?? string.Empty);
            _writer.Write(ContractStatus ?? string.Empty);
            _writer.Write(PublishDate.HasValue);
            if (PublishDate.HasValue)
                Velvotra.Common.IOUtils.Write(_writer, PublishDate.Value);
            // The count comes before the items so Read knows how many documents to pull from the
            // stream; each item writes its own base fields and values to the same stream.
            _writer.Write(DocumentsList.Count);
            foreach(var item in DocumentsList) {
                item.Write(stream);
            }
        }
        public override void Read(Stream stream) {
            base.Read(stream);
            ContractId = _reader.ReadInt32();
            ReestrNumber = _reader.ReadString();
            ContractStatus = _reader.ReadString();
            PublishDate = _reader.ReadBoolean() ? Velvotra.Common.IOUtils.ReadDateTime(_reader) : (DateTime?)null;
            var documentsCount = _reader.ReadInt32();
            for(var i=0; i<documentsCount; i++) {
                // Documents are appended to the existing list without clearing it, so reading
                // twice into one instance yields both sets.
                DocumentsList.Add(new ContractDocumentDataClass(stream));
            }
        }

        public override void ApplyChanges() {
            // Cascades to each document after the contract's own changes are applied.
            base.ApplyChanges();
            foreach(var item in DocumentsList) {
                item.ApplyChanges();
            }
        }
    }
}
