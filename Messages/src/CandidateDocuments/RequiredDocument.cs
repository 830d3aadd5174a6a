/*
 * Represents one document a competition requires: its priority, request chapter, type id and
 * substantiation text, plus an edit state marking it new, changed or deleted. The state methods
 * move a record between those states, and ApplyChanges resets it to Unchanged. Write and Read
 * share one binary layout, which CopyData reuses through a memory stream to build editing copies.
 */
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.CandidateDocuments
{
    [DataContract]
    public class RequiredDocument : Velvotra.Serialization.ISerializable
    {
        public enum Priorities
        {
            Mandatory = 1,
            Desirable = 2
        }

        public enum RequestChapters
        {
            First = 1,
            Second = 2
        }

        /// <summary>
        /// Id новой записи, если она автоматически создана
        /// </summary>
        [DataMember(Name = "_newId")]
        private int _newId = -1;

        [DataMember(Name = "Id")]
        public int Id { get; private set; }

        [DataMember(Name = "NameDisplay")]
        public string NameDisplay { get; set; }

        [DataMember(Name = "CandidateDocSystemType")]
        public string CandidateDocSystemType { get; set; }

        [DataMember(Name = "Priority")]
        public Priorities Priority { get; set; }

        [DataMember(Name = "PriorityDisplay")]
        public string PriorityDisplay
        {
            // Any Priority other than Mandatory, including undefined values, gets the
            // desirable-documents label.
            get { return Priority == Priorities.Mandatory ? "Обязательные документы" : "Желательные документы"; }
            private set { }
        }

        [DataMember(Name = "RequestChapter")]
        public RequestChapters RequestChapter { get; set; }

        [DataMember(Name = "RequestChapterDisplay")]
        public string RequestChapterDisplay
        {
            get { return RequestChapter == RequestChapters.First ? "Первые части заявки" : "Вторые части заявки"; }
            private set { }
        }

        [DataMember(Name = "CandidateDocTypeId")]
        public int CandidateDocTypeId { get; set; }

        [DataMember(Name = "SubstantiationRequirements")]
        public string SubstantiationRequirements { get; set; }

        [DataMember(Name = "State")]
        public UnitState State { get; private set; }

        public bool IsDeleted
        {
            get { return State == UnitState.Deleted; }
        }

        public bool IsNew
        {
            get { return State == UnitState.Added; }
        }

        /// <summary>
        /// True for Added, Changed and Deleted alike, so new and removed records both count as
        /// changes.
        /// </summary>
        public bool IsChanged
        {
            get { return State != UnitState.Unchanged; }
        }

        /// <summary>
        /// метод для использования кода справочника при записи значений при клонировании RequiredDocument
        /// </summary>
        public void StateAdd()
        {
            State = UnitState.Added;
        }

        /// <summary>
        /// A new record is Added and starts with the defaults: Mandatory priority, the second
        /// request chapter and an empty substantiation text.
        /// </summary>
        public RequiredDocument()
        {
            Id = _newId--;
            State = UnitState.Added;
            SetDefaultValues();
        }

        /// <summary>
        /// A record with a known id starts Unchanged and gets the same defaults as a new one.
        /// </summary>
        public RequiredDocument(int id)
        {
            Id = id;
            State = UnitState.Unchanged;
            SetDefaultValues();
        }

        private void SetDefaultValues()
        {
            this.Priority = Priorities.Mandatory;
            this.RequestChapter = RequestChapters.Second;
            this.SubstantiationRequirements = "";
        }

        /// <summary>
        /// Every field, State included, comes from the stream, so no defaults are applied.
        /// </summary>
        public RequiredDocument(Stream stream)
        {
            Read(stream);
        }

        /// <summary>
        /// The field order must match Write exactly; an extra or missing field shifts every later
        /// read.
        /// </summary>
        private void Read(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            Id = reader.ReadInt32();
            Priority = (Priorities)reader.ReadInt32();
            RequestChapter = (RequestChapters)reader.ReadInt32();
            CandidateDocTypeId = reader.ReadInt32();
            SubstantiationRequirements = reader.ReadString();
            NameDisplay = reader.ReadString();
            CandidateDocSystemType = reader.ReadString();
            this.State = (UnitState)reader.ReadInt32();
        }

        /// <summary>
        /// Only Unchanged becomes Changed; an Added record stays Added and a Deleted one stays
        /// Deleted.
        /// </summary>
        public void SetChanged()
        {
            if (State == UnitState.Unchanged)
                State = UnitState.Changed;
        }

        /// <summary>
        /// An Added record keeps its state; RequiredDocumentsData.RemoveDocument drops such records
        /// from its list instead.
        /// </summary>
        public void SetDeleted()
        {
            if (State != UnitState.Added)
                State = UnitState.Deleted;
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Id);
            writer.Write((int)Priority);
            writer.Write((int)RequestChapter);
            writer.Write(CandidateDocTypeId);
            // Unlike the two strings below, this one is written with no null fallback, so it must
            // not be null here. The defaults set it to an empty string.
            writer.Write(SubstantiationRequirements);
            writer.Write(NameDisplay ?? string.Empty);
            writer.Write(CandidateDocSystemType ?? string.Empty);
            writer.Write((int)State);
        }

        /// <summary>
        /// Copies by serializing source and reading the bytes into target, so every field in the
        /// binary layout is carried over, Id and State included. _newId is not part of the layout
        /// and is not copied.
        /// </summary>
        internal void CopyData(RequiredDocument source, RequiredDocument target)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                source.Write(ms);
                ms.Position = 0;
                target.Read(ms);
            }
        }

        public void ApplyChanges()
        {
            State = UnitState.Unchanged;
        }

        /// <summary>
        /// Создание объекта с подготовкой к редактированию
        /// </summary>
        /// <returns>Copy settings element for editing</returns>
        public RequiredDocument CreateEditingCopy()
        {
            // The default constructor supplies a fresh instance, then CopyData overwrites its Id
            // and State, so the copy keeps the source's Id.
            RequiredDocument requiredDocument = new RequiredDocument();
            CopyData(this, requiredDocument);
            requiredDocument.State = this.State;
            return requiredDocument;
        }


    }
}
