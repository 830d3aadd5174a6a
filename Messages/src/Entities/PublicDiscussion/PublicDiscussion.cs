/*
 * Holds a public discussion together with its comments, answers and documents, and converts that
 * tree to and from a binary stream. Each of the four classes has a stream constructor that reads
 * fields in a fixed order, and a Write method that emits the same fields in the same order.
 * PublicDiscussion drives the walk and hands the same stream to each nested comment and document;
 * comments hand it on to their answers and documents. Optional values are preceded by a one-byte
 * presence flag and lists by an Int32 count, so a reader and its writer must change together or
 * every later field is misread.
 */
using Velvotra.Serialization;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities.PublicDiscussion
{
    [DataContract]
    public class PublicDiscussion : ISerializable
    {
        /// <summary>
        /// Initialized to an empty list so the stream constructor can add to it and Write can read
        /// its Count; assigning null would make Write throw.
        /// </summary>
        public List<PublicDiscussionComment> Comments { get; set; } = new List<PublicDiscussionComment>();
        public List<PublicDiscussionDocument> Documents { get; set; } = new List<PublicDiscussionDocument>();
        /// <summary>
        /// Leaves State at the enum's default value, unlike the child types, which set
        /// UnitState.Unchanged.
        /// </summary>
        public PublicDiscussion()
        {
        }

        #region Summary
        /// <summary>
        /// Основной идентификатор публичного обсуждения организации.
        /// </summary>
        public int PublicDiscussionId { get; set; }
        /// <summary>
        /// Основной идентификатор типа нормативно-правового акта создающего данное публичное обсуждение для организации.
        /// </summary>
        public int TypeId { get; set; }
        /// <summary>
        /// Внешний ключ ID организации.
        /// </summary>
        public int? CompId { get; set; }
        /// <summary>
        /// Внешний ключ ID позиции предписания.
        /// </summary>
        public int? PlanPosId { get; set; }
        /// <summary>
        /// Код статуса публичного обсуждения.
        /// </summary>
        public string Status { get; set; }
        /// <summary>
        /// Наименование статуса публичного обсуждения.
        /// </summary>
        public string StatusText { get; set; }
        /// <summary>
        /// Основание закрытия публичного обсуждения.
        /// </summary>
        public string ReasonCompletion { get; set; }
        /// <summary>
        /// Комментарий к публичному обсуждению.
        /// </summary>
        public string Comment { get; set; }
        /// <summary>
        /// Дата начала осуществления публичного обсуждения (первоначальный срок).
        /// </summary>
        public DateTime? StartDateFirst { get; set; }
        /// <summary>
        /// Дата окончания осуществления публичного обсуждения (первоначальный срок).
        /// </summary>
        public DateTime? FinishDateFirst { get; set; }
        /// <summary>
        /// Дата фактического окончания осуществления публичного обсуждения.
        /// </summary>
        public DateTime? DatePublicDiscussion { get; set; }

        /// <summary>
        /// Текущее состояние в EndPoint'е
        /// </summary>
        public UnitState State { get; set; }
        /// <summary>
        /// Внешний ключ на ID решения публичного обсуждения.
        /// </summary>
        public int? DecisionId { get; set; }
        /// <summary>
        /// Решение публичного обсуждения.
        /// </summary>
        public string DecisionText { get; set; }
        /// <summary>
        /// Внешний ключ ID решения из оригинальной Базы.
        /// </summary>
        public int? DecisionIdOriginal { get; set; }
        #endregion
        /// <summary>
        /// Rebuilds a discussion written by Write, starting at the stream's current position and
        /// leaving the position just past the last field. The lists from the property initializers
        /// receive the nested items. Strings that Write replaced with empty strings come back as
        /// empty strings, not null.
        /// </summary>
        public PublicDiscussion(Stream stream)
            : this()
        {
            // The reader is not disposed, so the stream stays open for the nested constructors and
            // for the caller.
            var r = new BinaryReader(stream);


            PublicDiscussionId = r.ReadInt32();
            TypeId = r.ReadInt32();
            // A false flag leaves CompId null and no Int32 follows; a true flag is followed by the
            // four-byte value.
            if (r.ReadBoolean())
                CompId = r.ReadInt32();
            if (r.ReadBoolean())
                PlanPosId = r.ReadInt32();
            Status = r.ReadString();
            StatusText = r.ReadString();
            ReasonCompletion = r.ReadString();
            Comment = r.ReadString();
            // Each date is a presence flag followed, only when the flag is true, by whatever
            // IOUtils.ReadDateTime consumes.
            StartDateFirst = r.ReadBoolean() ? (DateTime?)IOUtils.ReadDateTime(r) : null;
            FinishDateFirst = r.ReadBoolean() ? (DateTime?)IOUtils.ReadDateTime(r) : null;
            DatePublicDiscussion = r.ReadBoolean() ? (DateTime?)IOUtils.ReadDateTime(r) : null;


            // Each comment reads itself from the same stream, including its own answers and
            // documents, so this count must be followed by exactly that many complete comment
            // records. A count of zero leaves the list empty.
            var comportionCommentsCount = r.ReadInt32();
            for (int i = 0; i < comportionCommentsCount; ++i)
                Comments.Add(new PublicDiscussionComment(stream));
            var documentsCount = r.ReadInt32();
            for (int i = 0; i < documentsCount; ++i)
                Documents.Add(new PublicDiscussionDocument(stream));
            // DecisionId, State and DecisionIdOriginal come after both lists, matching the tail of
            // Write rather than the declaration order.
            if (r.ReadBoolean())
                DecisionId = r.ReadInt32();
            State = (UnitState)r.ReadInt32();
            if (r.ReadBoolean())
                DecisionIdOriginal = r.ReadInt32();
        }
        /// <summary>
        /// Writes the discussion at the stream's current position in the layout the stream
        /// constructor expects. Status and StatusText are written without a null fallback, and
        /// BinaryWriter.Write(string) throws ArgumentNullException on null, so both must be set
        /// before calling. ReasonCompletion and Comment become empty strings instead.
        /// </summary>
        public void Write(Stream stream)
        {
            var w = new BinaryWriter(stream);

            w.Write(PublicDiscussionId);
            w.Write(TypeId);
            // Example: CompId = 7 writes a true byte and then 7 as a four-byte integer; CompId =
            // null writes only a false byte.
            w.Write(CompId.HasValue);
            if (CompId.HasValue)
                w.Write(CompId.Value);
            w.Write(PlanPosId.HasValue);
            if (PlanPosId.HasValue)
                w.Write(PlanPosId.Value);
            w.Write(Status);
            w.Write(StatusText);
            w.Write(ReasonCompletion ?? string.Empty);
            w.Write(Comment ?? string.Empty);
            w.Write(StartDateFirst.HasValue);
            if (StartDateFirst.HasValue)
                IOUtils.Write(w, StartDateFirst.Value);
            w.Write(FinishDateFirst.HasValue);
            if (FinishDateFirst.HasValue)
                IOUtils.Write(w, FinishDateFirst.Value);
            w.Write(DatePublicDiscussion.HasValue);
            if (DatePublicDiscussion.HasValue)
                IOUtils.Write(w, DatePublicDiscussion.Value);


            // The count is written before the items so the reader knows how many nested records to
            // consume. Each item writes through its own writer onto this same stream, so its bytes
            // land between this count and the documents count.
            w.Write(Comments.Count);
            foreach (var item in Comments)
                item.Write(stream);
            w.Write(Documents.Count);
            foreach (var item in Documents)
                item.Write(stream);
            w.Write(DecisionId.HasValue);
            if (DecisionId.HasValue)
                w.Write(DecisionId.Value);
            // State is stored as its integer value and read back by casting, so renumbering
            // UnitState members changes how stored data is interpreted.
            w.Write((int)State);
            w.Write(DecisionIdOriginal.HasValue);
            if (DecisionIdOriginal.HasValue)
                w.Write(DecisionIdOriginal.Value);
        }
    }

    /// <summary>
    /// Отзыв.
    /// </summary>
    public class PublicDiscussionComment : ISerializable
    {
        /// <summary>
        /// Основной идентификатор отзыва.
        /// </summary>
        public int CommentId { get; set; }
        /// <summary>
        /// Логин максимум 50 символов.
        /// </summary>
        public string UserId { get; set; }
        /// <summary>
        /// Видимость.
        /// </summary>
        public bool Visible { get; set; }
        /// <summary>
        /// Комментарий.
        /// </summary>
        public string Comment { get; set; }
        /// <summary>
        /// Код статуса отзыва.
        /// </summary>
        public string Status { get; set; }
        /// <summary>
        /// Наименование статуса отзыва.
        /// </summary>
        public string StatusText { get; set; }
        /// <summary>
        /// Фамилия и Инициалы.
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// Дата отзыва.
        /// </summary>
        public DateTime? Date { get; set; }

        /// <summary>
        /// Текущее состояние в EndPoint'е
        /// </summary>
        public UnitState State { get; set; }
        /// <summary>
        /// Список ответов замечаний.
        /// </summary>
        public List<PublicDiscussionAnswer> Answers { get; set; } = new List<PublicDiscussionAnswer>();
        /// <summary>
        /// Список документов.
        /// </summary>
        public List<PublicDiscussionDocument> Documents { get; set; } = new List<PublicDiscussionDocument>();
        /// <summary>
        /// Изначальный статус добавленного комментария. Используется для дальнейшей рассылки.
        /// </summary>
        public string OriginalStatus { get; set; }
        /// <summary>
        /// Комментарий при отклонении замечания администратором.
        /// </summary>
        public string RejectComment { get; set; }
        /// <summary>
        /// E-mail при отклонении замечания администратором.
        /// </summary>
        public string UserEmail { get; set; }
        /// <summary>
        /// New comments start as UnitState.Unchanged; the stream constructor overwrites this with
        /// the stored value.
        /// </summary>
        public PublicDiscussionComment()
        {
            State = UnitState.Unchanged;
        }
        /// <summary>
        /// Reads a comment in the order Write produces: the scalar fields and date, then the
        /// answers, State, the documents and finally the three trailing strings. State sits between
        /// the two lists, not after them.
        /// </summary>
        public PublicDiscussionComment(Stream stream)
            : this()
        {
            var r = new BinaryReader(stream);

            CommentId = r.ReadInt32();
            UserId = r.ReadString();
            Visible = r.ReadBoolean();
            Comment = r.ReadString();
            Status = r.ReadString();
            StatusText = r.ReadString();
            UserName = r.ReadString();
            Date = r.ReadBoolean() ? (DateTime?)IOUtils.ReadDateTime(r) : null;

            // Each answer brings its own documents, so a comment's bytes contain the full answer
            // subtrees before State.
            var answerCount = r.ReadInt32();
            for (int i = 0; i < answerCount; ++i)
                Answers.Add(new PublicDiscussionAnswer(stream));
            State = (UnitState)r.ReadInt32();
            var documentCount = r.ReadInt32();
            for (int i = 0; i < documentCount; ++i)
                Documents.Add(new PublicDiscussionDocument(stream));
            OriginalStatus = r.ReadString();
            RejectComment = r.ReadString();
            UserEmail = r.ReadString();
        }
        /// <summary>
        /// UserId, Status and OriginalStatus are written with no empty-string fallback, and
        /// BinaryWriter throws on null strings, so they must be set before calling. The other
        /// strings fall back to empty.
        /// </summary>
        public void Write(Stream stream)
        {
            var w = new BinaryWriter(stream);

            w.Write(CommentId);
            w.Write(UserId);
            w.Write(Visible);
            w.Write(Comment ?? string.Empty);
            w.Write(Status);
            w.Write(StatusText ?? string.Empty);
            w.Write(UserName ?? string.Empty);
            w.Write(Date.HasValue);
            if (Date.HasValue)
                IOUtils.Write(w, Date.Value);

            w.Write(Answers.Count);
            foreach (var item in Answers)
                item.Write(stream);
            w.Write((int)State);
            w.Write(Documents.Count);
            foreach (var item in Documents)
                item.Write(stream);
            w.Write(OriginalStatus);
            w.Write(RejectComment ?? string.Empty);
            w.Write(UserEmail ?? string.Empty);
        }
    }

    /// <summary>
    /// Ответ.
    /// </summary>
    public class PublicDiscussionAnswer : ISerializable
    {
        public List<PublicDiscussionDocument> Documents { get; set; } = new List<PublicDiscussionDocument>();
        public PublicDiscussionAnswer()
        {
            State = UnitState.Unchanged;
        }

        /// <summary>
        /// Основной идентификатор ответа.
        /// </summary>
        public int AnswerId { get; set; }
        /// <summary>
        /// Логин максимум 50 символов.
        /// </summary>
        public string UserId { get; set; }
        /// <summary>
        /// Видимость.
        /// </summary>
        public bool Visible { get; set; }
        /// <summary>
        /// Комментарий.
        /// </summary>
        public string Comment { get; set; }
        /// <summary>
        /// Фамилия и Инициалы.
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// Дата отзыва.
        /// </summary>
        public DateTime? Date { get; set; }

        /// <summary>
        /// Текущее состояние в EndPoint'е
        /// </summary>
        public UnitState State { get; set; }
        /// <summary>
        /// Внешний ключ ID комментария.
        /// </summary>
        public int CommentId { get; set; }
        /// <summary>
        /// Код статуса отзыва.
        /// </summary>
        public string Status { get; set; }
        /// <summary>
        /// Наименование статуса ответа.
        /// </summary>
        public string StatusText { get; set; }
        /// <summary>
        /// Reads an answer in Write's order; CommentId and the document list sit between State and
        /// the two status strings.
        /// </summary>
        public PublicDiscussionAnswer(Stream stream)
            : this()
        {
            var r = new BinaryReader(stream);

            AnswerId = r.ReadInt32();
            UserId = r.ReadString();
            Visible = r.ReadBoolean();
            Comment = r.ReadString();
            UserName = r.ReadString();
            Date = r.ReadBoolean() ? (DateTime?)IOUtils.ReadDateTime(r) : null;
            State = (UnitState)r.ReadInt32();
            CommentId = r.ReadInt32();
            var documentCount = r.ReadInt32();
            for (int i = 0; i < documentCount; ++i)
                Documents.Add(new PublicDiscussionDocument(stream));
            Status = r.ReadString();
            StatusText = r.ReadString();
        }
        /// <summary>
        /// UserId is the only string written without a null fallback, so it must be set before
        /// writing.
        /// </summary>
        public void Write(Stream stream)
        {
            var w = new BinaryWriter(stream);

            w.Write(AnswerId);
            w.Write(UserId);
            w.Write(Visible);
            w.Write(Comment ?? string.Empty);
            w.Write(UserName ?? string.Empty);
            w.Write(Date.HasValue);
            if (Date.HasValue)
                IOUtils.Write(w, Date.Value);
            w.Write((int)State);
            w.Write(CommentId);
            w.Write(Documents.Count);
            foreach (var item in Documents)
                item.Write(stream);
            w.Write(Status ?? string.Empty);
            w.Write(StatusText ?? string.Empty);
        }
    }

    /// <summary>
    /// Документ.
    /// </summary>
    public class PublicDiscussionDocument : ISerializable
    {
        /// <summary>
        /// Sets Unchanged for documents built in code. The stream constructor does not chain here
        /// and takes State from the stream instead.
        /// </summary>
        public PublicDiscussionDocument()
        {
            State = UnitState.Unchanged;
        }

        /// <summary>
        /// Основной идентификатор первичного документа.
        /// </summary>
        public int DocumentId { get; set; }
        /// <summary>
        /// Наименование файла.
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// Комментарий.
        /// </summary>
        public string Comment { get; set; }
        /// <summary>
        /// Видимость.
        /// </summary>
        public bool Visible { get; set; }
        /// <summary>
        /// Дата добавления.
        /// </summary>
        public DateTime? TS { get; set; }
        /// <summary>
        /// Дата публикации.
        /// </summary>
        public DateTime? PublicDate { get; set; }

        /// <summary>
        /// Текущее состояние в EndPoint'е
        /// </summary>
        public UnitState State { get; set; }
        /// <summary>
        /// Тело документа.
        /// </summary>
        public byte[] Body { get; set; }
        /// <summary>
        /// Путь физического расположения файла.
        /// </summary>
        public string Path { get; set; }
        /// <summary>
        /// Путь для временных файлов.
        /// </summary>
        public string TempFilePath { get; set; }
        /// <summary>
        /// Уникальный идентификатор для временных файлов.
        /// </summary>
        public Guid? TempFileGuid { get; set; }
        /// <summary>
        /// Копия объекта PublicDiscussionDocument.
        /// </summary>
        public PublicDiscussionDocument GetCopy()
        {
            // The copy carries every property except Body and Path, so it has no content bytes and
            // a null Path. The dates and the Guid are value types and are copied by value.
            return new PublicDiscussionDocument
            {
                DocumentId = DocumentId,
                FileName = FileName,
                Comment = Comment,
                Visible = Visible,
                TS = TS,
                PublicDate = PublicDate,
                State = State,
                TempFilePath = TempFilePath,
                TempFileGuid = TempFileGuid
            };
        }
        /// <summary>
        /// Reads a document in Write's layout. It does not call the parameterless constructor, and
        /// State is always read from the stream, so it needs no default.
        /// </summary>
        public PublicDiscussionDocument(Stream stream)
        {
            var r = new BinaryReader(stream);

            DocumentId = r.ReadInt32();
            FileName = r.ReadString();
            Comment = r.ReadString();
            Visible = r.ReadBoolean();
            TS = r.ReadBoolean() ? (DateTime?)IOUtils.ReadDateTime(r) : null;
            PublicDate = r.ReadBoolean() ? (DateTime?)IOUtils.ReadDateTime(r) : null;
            State = (UnitState)r.ReadInt32();
            // Body is present only when the flag is true, and the Int32 that follows gives the
            // number of bytes to read. Example: a 3-byte body is stored as true, 3, then the 3
            // bytes; null is stored as false only; an empty array is stored as true and 0.
            // ReadBytes returns fewer bytes than requested if the stream ends early.
            if (r.ReadBoolean())
            {
                var len = r.ReadInt32();
                Body = r.ReadBytes(len);
            }
            Path = r.ReadString();
            TempFilePath = r.ReadString();
            // The Guid is stored in its string form and parsed back by the Guid(string)
            // constructor.
            if (r.ReadBoolean())
                TempFileGuid = new Guid(r.ReadString());
        }
        /// <summary>
        /// FileName has no null fallback, and BinaryWriter throws on null strings, so it must be
        /// set. Path and TempFilePath are written as empty when null and are therefore read back as
        /// empty strings.
        /// </summary>
        public void Write(Stream stream)
        {
            var w = new BinaryWriter(stream);

            w.Write(DocumentId);
            w.Write(FileName);
            w.Write(Comment ?? string.Empty);
            w.Write(Visible);
            w.Write(TS.HasValue);
            if (TS.HasValue)
                IOUtils.Write(w, TS.Value);
            w.Write(PublicDate.HasValue);
            if (PublicDate.HasValue)
                IOUtils.Write(w, PublicDate.Value);
            w.Write((int)State);
            // The body is written as a presence flag, then its length, then the raw bytes, in the
            // order the reader consumes them.
            w.Write(Body != null);
            if (Body != null)
            {
                w.Write(Body.Length);
                w.Write(Body);
            }
            w.Write(Path ?? string.Empty);
            w.Write(TempFilePath ?? string.Empty);
            w.Write(TempFileGuid.HasValue);
            // ToString() gives the default hyphenated form, which the Guid(string) constructor in
            // the reader accepts.
            if (TempFileGuid.HasValue)
                w.Write(TempFileGuid.Value.ToString());
        }
    }
}
