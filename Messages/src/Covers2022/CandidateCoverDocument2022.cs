/*
 * Holds one document attached to a candidate's cover: its name, extension, request chapter,
 * priority, document type and raw file bytes, together with a row state marking it as added,
 * changed or deleted. Property setters pass the new and old value to SetState before storing the
 * new one. The constructors and Read assign RowState last, so the state they choose wins over
 * whatever those SetState calls left. Read and Write share one binary layout, so the stream
 * constructor rebuilds a document written by Write field for field. GetCopy hands out a shallow
 * copy for editing, and CommitChanges pulls the edited values back with a private copy of the
 * body.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Velvotra.Common;
using Velvotra.Messages.Covers;

namespace Velvotra.Messages.Covers2022
{
    public class CandidateCoverDocument2022 : Entities.BaseDataClass, ICloneable, ICandidateCoverDocument, ISerializableListItem, Velvotra.Serialization.ISerializable
    {
        private int _id;
        private string _customName;
        private string _extension;
        private int? _candidateDocType;
        /// <summary>
        /// Defaults to 3, the lowest importance in the Priority scale.
        /// </summary>
        private int _priority = 3;

        private int _requestChapter;
        private byte[] _fileBody;

        public CandidateCoverDocument2022(int id, string name, string extension, int requestChapter, int priority, int? candidateDocType)
        {
            Id = id;
            CustomName = name;
            FileExtension = extension;

            this.Priority = 3;
            RequestChapter = 2;
            RequestChapter = requestChapter;
            Priority = priority;
            CandidateDocType = candidateDocType;

            // Set after the property setters, so a new document ends up Added whatever state their
            // SetState calls produced.
            RowState = DataRowState.Added;
        }

        /// <summary>
        /// RowState is not forced to Added here; Read restores whatever state was stored in the
        /// stream.
        /// </summary>
        public CandidateCoverDocument2022(Stream stream)
        {
            Read(stream);
        }

        public CandidateCoverDocument2022()
        {
            RowState = DataRowState.Added;
        }

        public int Id
        {
            get => _id;
            set => _id = value;
        }

        public string CustomName
        {
            get => _customName;
            set
            {
                this.SetState(value, _customName);
                _customName = value;
            }
        }

        public string FileExtension
        {
            get => _extension;
            set
            {
                this.SetState(value, _extension);
                _extension = value ?? string.Empty;
            }
        }

        public int? CandidateDocType
        {
            get => _candidateDocType;
            
            set
            {
                this.SetState(value, _candidateDocType);
                _candidateDocType = value;
            }
        }

        /// <summary>
        /// Важность. 0 - Не определено. 1 - Критична. 2 - Высокая. 3 - Низкая.
        /// </summary>
        public int Priority
        {
            get => _priority;
            set
            {
                this.SetState(value, _priority);
                _priority = value;
            }
        }

        /// <summary>
        /// Номер раздела заявки участника, 1 - Заявка на участие в запросе котировок.
        /// 2 - Заявка на участие в запросе предложений в электронной форме. 3 - Заявка на участие в открытом аукционе в электронной форме
        /// </summary>
        public int RequestChapter
        {
            get => _requestChapter;
            set
            {
                this.SetState(value, _requestChapter);
                _requestChapter = value;
            }
        }

        /// <summary>
        /// ID обложки
        /// </summary>
        public int CoverId { get; set; }

        /// <summary>
        /// Создание объекта из пустого документа
        /// </summary>
        public static CandidateCoverDocument2022 CreateNew(int id)
        {
            // Builds a blank document with Id 0, an empty name and extension, chapter 1, priority
            // 3 and no document type; it stays Added from the constructor.
            CandidateCoverDocument2022 document = new CandidateCoverDocument2022
                (0, string.Empty, string.Empty, 1, 3, null);
            return document;
        }

        public byte[] Body
        {
            get => _fileBody;
            private set { _fileBody = value; }
        }

        /// <summary>
        /// Returns false and leaves the body untouched when the file does not exist; otherwise it
        /// replaces the whole body. The body bypasses SetState, so loading a file does not by
        /// itself change RowState.
        /// </summary>
        public bool LoadFile(string filePath)
        {
            if (!File.Exists(filePath))
                return false;

            _fileBody = File.ReadAllBytes(filePath);
            return true;
        }

        /// <summary>
        /// An empty array counts as a body here, but Write stores it as length 0, and Read then
        /// leaves the body null.
        /// </summary>
        public bool HasBody => _fileBody != null;

        /// <summary>
        /// Пометить объект как удалённый
        /// </summary>
        internal void SetDeleted() => Delete();

        /// <summary>
        /// Не произошло загрузки в БД
        /// </summary>
        public bool IsNew => RowState == DataRowState.Added || Id < 0;

        /// <summary>
        /// Были изменения, состояние объекта не Unchanged
        /// </summary>
        public override bool IsChanged => RowState != DataRowState.Unchanged || Id < 0;

        /// <summary>
        /// Пометка «удалённый», то есть помечен на удаление при сохранении изменений в БД
        /// </summary>
        public bool IsDeleted => RowState == DataRowState.Deleted;

        public sealed override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            Read(_reader);
        }

        public ISerializableListItem OutRead(Stream stream)
        {
            return new CandidateCoverDocument2022(stream);
        }
        
        public sealed override void Read(BinaryReader reader)
        {
            // Fields are read in exactly the order Write emits them: state, Id, name, extension,
            // chapter, priority, document type, then a length-prefixed body.
            DataRowState state = (DataRowState)reader.ReadInt32();
            Id = reader.ReadInt32();
            CustomName = IOUtils.ReadNullableString(reader);
            FileExtension = IOUtils.ReadNullableString(reader);
            RequestChapter = reader.ReadInt32();
            Priority = reader.ReadInt32();
            CandidateDocType = IOUtils.ReadNullableInt32(reader);

            var count = reader.ReadInt32();
            // A stored length of 0 means no body, so Body stays null.
            if (count > 0)
            {
                Body = ReadBody(reader, count);
            }
            // Applied last because the setters above call SetState; this makes the stored state
            // the final one.
            RowState = state;
        }

        private static byte[] ReadBody(BinaryReader reader, int count)
        {
            Stream source = reader.BaseStream;
            // On a seekable stream, a length larger than the bytes left is rejected before
            // anything is allocated.
            if (source.CanSeek && count > source.Length - source.Position)
                throw new EndOfStreamException();

            using (var buffer = new MemoryStream())
            {
                // The body is copied in pieces of at most 81920 bytes, so memory grows only with
                // data actually read; a length of 200000 is read as 81920, 81920 and then 36160
                // bytes.
                var chunk = new byte[Math.Min(count, 81920)];
                int remaining = count;
                while (remaining > 0)
                {
                    int read = reader.Read(chunk, 0, Math.Min(remaining, chunk.Length));
                    // A zero read means the stream ended before the declared length, which is the
                    // only check available for streams that cannot report their length.
                    if (read <= 0)
                        throw new EndOfStreamException();
                    buffer.Write(chunk, 0, read);
                    remaining -= read;
                }
                return buffer.ToArray();
            }
        }

        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            Write(_writer);
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write((int)RowState);
            bw.Write(Id);
            IOUtils.WriteNullable(bw, CustomName);
            IOUtils.WriteNullable(bw, FileExtension);
            bw.Write(RequestChapter);
            bw.Write(Priority);
            IOUtils.WriteNullable(bw, CandidateDocType);

            if (HasBody)
            {
                // Length prefix that ReadBody uses to know how many bytes follow.
                bw.Write(_fileBody.Length);
                bw.Write(_fileBody, 0, _fileBody.Length);
            }
            else
            {
                bw.Write(0);
            }
        }

        public byte[] CopyFileBode()
        {
            if (!HasBody)
                return null;

            // ToArray returns a new array, so the caller cannot alter this document's body through
            // it.
            return _fileBody.ToArray();
        }

        public object Clone()
        {
            // MemberwiseClone is shallow: the clone and the original share the same body array
            // until one of them replaces it.
            return MemberwiseClone();
        }

        public CandidateCoverDocument2022 GetCopy()
        {
            return (CandidateCoverDocument2022)Clone();
        }

        public void CommitChanges(CandidateCoverDocument2022 editing)
        {
            // Id is stored without a SetState call, unlike the other fields copied here.
            Id = editing.Id;
            CustomName = editing.CustomName;
            FileExtension = editing.FileExtension;
            RequestChapter = editing.RequestChapter;
            Priority = editing.Priority;
            CandidateDocType = editing.CandidateDocType;
            // A private copy, so this document does not share the editing object's array.
            _fileBody = editing.CopyFileBode();
            // Copied last, so the edited object's state overrides whatever the setters above did
            // to RowState.
            RowState = editing.RowState;
        }
    }
}
