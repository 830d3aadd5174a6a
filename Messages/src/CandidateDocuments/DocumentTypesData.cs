/*
 * Bundles four lists, system types, document types, competition types and user types, plus a row
 * count into one message. The message travels either by DataContract serialization or by a
 * hand-written binary format. Callers fill it through the constructors or the Add methods and look
 * items up by id. The stream constructor and Write must stay in step: RowsCount first, then each
 * list as a count followed by its items, in the order system types, types, competition types, user
 * types.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Velvotra.Messages.Entities.CompetitionDocuments;

namespace Velvotra.Messages.CandidateDocuments
{
    [DataContract]
    public class DocumentTypesData : Velvotra.Serialization.ISerializable
    {
        [DataMember(Name = "_systemTypes")]
        private List<DocumentSystemType> _systemTypes = new List<DocumentSystemType>();

        /// <summary>
        /// _userTypes has no DataMember, so DataContract serialization drops it. Only the binary
        /// format and the last constructor fill it.
        /// </summary>
        private List<MyItems> _userTypes = new List<MyItems>();

        /// <summary>
        /// DataContractSerializer creates objects without running constructors or field
        /// initializers, so the unserialized _userTypes would be null afterwards. This hook
        /// restores an empty list so UserTypes and Write keep working.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            if (_userTypes == null)
            {
                _userTypes = new List<MyItems>();
            }
        }

        [DataMember(Name = "_types")]
        private List<DocumentType> _types = new List<DocumentType>();

        [DataMember(Name = "_competitionTypes")]
        private List<MyItems> _competitionTypes = new List<MyItems>();

        /// <summary>
        /// The empty private setter lets the serializer emit this property while ignoring it on
        /// read; the data itself travels in _types.
        /// </summary>
        [DataMember(Name = "Types")]
        public IEnumerable<DocumentType> Types
        {
            get { return _types; }
            private set { }
        }

        /// <summary>
        /// Derived from _types, so any incoming value is ignored; with three types it reports 3.
        /// </summary>
        [DataMember(Name = "TypesCount")]
        public int TypesCount
        {
            get { return _types.Count; }
            private set { }
        }

        [DataMember(Name = "SystemTypes")]
        public IEnumerable<DocumentSystemType> SystemTypes
        {
            get { return _systemTypes; }
            private set { }
        }

        public IEnumerable<MyItems> UserTypes
        {
            get { return _userTypes; }
            private set { }
        }

        [DataMember(Name = "SystemTypesCount")]
        public int SystemTypesCount
        {
            get { return _systemTypes.Count; }
            private set { }
        }

        [DataMember(Name = "RowsCount")]
        public int RowsCount { get; set; }

        [DataMember(Name = "CompetitionTypes")]
        public List<MyItems> CompetitionTypes
        {
            get { return _competitionTypes; }
            set { _competitionTypes = value; }
        }

        /// <summary>
        /// List.AddRange throws on a null sequence, so both arguments must be non-null, though
        /// empty sequences are fine. Competition and user types stay empty and RowsCount stays 0.
        /// </summary>
        public DocumentTypesData(IEnumerable<DocumentSystemType> documentSystemTypes, IEnumerable<DocumentType> documentTypes)
        {
            _systemTypes.AddRange(documentSystemTypes);
            _types.AddRange(documentTypes);
        }

        public DocumentTypesData(IEnumerable<DocumentSystemType> documentSystemTypes, IEnumerable<MyItems> competitionTypes, IEnumerable<DocumentType> documentTypes, int rowsCount)
        {
            _systemTypes.AddRange(documentSystemTypes);
            _types.AddRange(documentTypes);
            _competitionTypes.AddRange(competitionTypes);
            RowsCount = rowsCount;
        }

        public DocumentTypesData(IEnumerable<DocumentSystemType> documentSystemTypes, IEnumerable<MyItems> competitionTypes, IEnumerable<DocumentType> documentTypes, IEnumerable<MyItems> userTypes, int rowsCount)
        {
            _systemTypes.AddRange(documentSystemTypes);
            _types.AddRange(documentTypes);
            _competitionTypes.AddRange(competitionTypes);
            _userTypes.AddRange(userTypes);
            RowsCount = rowsCount;
        }

        public void AddType(DocumentType type)
        {
            _types.Add(type);
        }

        public void AddTypeRange(DocumentType[] array)
        {
            _types.AddRange(array);
        }

        public void AddSystemType(DocumentSystemType type)
        {
            _systemTypes.Add(type);
        }

        public void AddSystemTypeRange(DocumentSystemType[] array)
        {
            _systemTypes.AddRange(array);
        }

        /// <summary>
        /// List.Find returns the first item with that id, or null when none matches, so callers
        /// must check for null.
        /// </summary>
        public DocumentSystemType GetDocumentSystemType(int systemTypeId)
        {
            return _systemTypes.Find((DocumentSystemType x) => x.Id == systemTypeId);
        }

        public DocumentType GetDocumentType(int typeId)
        {
            return _types.Find((DocumentType x) => x.Id == typeId);
        }

        /// <summary>
        /// Each item constructor reads its own fields from the same stream, so the counts read here
        /// and the item bytes interleave exactly as Write laid them out. Example: RowsCount 5 with
        /// a single system type reads as 5, 1, that type's bytes, then 0, 0, 0 for the three empty
        /// lists.
        /// </summary>
        public DocumentTypesData(Stream stream)
        {
            BinaryReader binaryReader = new BinaryReader(stream);
            RowsCount = binaryReader.ReadInt32();
            int count = binaryReader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                _systemTypes.Add(new DocumentSystemType(stream));
            }
            count = binaryReader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                _types.Add(new DocumentType(stream));
            }
            count = binaryReader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                _competitionTypes.Add(new MyItems(stream));
            }
            count = binaryReader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                _userTypes.Add(new MyItems(stream));
            }
        }

        /// <summary>
        /// Disposing a BinaryWriter closes its stream, so the writer is left open for the item
        /// writers and for whatever the caller writes next.
        /// </summary>
        public void Write(Stream stream)
        {
            BinaryWriter binaryWriter = new BinaryWriter(stream);
            binaryWriter.Write(RowsCount);
            binaryWriter.Write(_systemTypes.Count);
            foreach (DocumentSystemType systemType in _systemTypes)
            {
                systemType.Write(stream);
            }
            binaryWriter.Write(_types.Count);
            foreach (DocumentType type in _types)
            {
                type.Write(stream);
            }
            binaryWriter.Write(_competitionTypes.Count);
            foreach (MyItems competitionType in _competitionTypes)
            {
                competitionType.Write(stream);
            }
            binaryWriter.Write(_userTypes.Count);
            foreach (MyItems userType in _userTypes)
            {
                userType.Write(stream);
            }
        }
    }
}
