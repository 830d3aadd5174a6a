/*
 * Carries one file attached to a ticket, optionally tied to one ticket message, and reads or
 * writes it in binary using the reader, writer and row state inherited from BaseDataClass. Besides
 * the record fields, it tracks whether the file content is loaded: assigning a different
 * SourceAddress clears the loaded flag, and an empty address counts as loaded. Read puts the flag
 * and the address straight into the fields so the setter logic does not run, and it applies the
 * row state only after every field is set.
 */
using System;
using System.Data;
using System.IO;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Файл обращения.
    /// </summary>
    public class TicketDocument : BaseDataClass, IHasFile
    {

        public int Id { set; get; }

        public int TicketId { set; get; }

        public int? TicketMessageId { set; get; }

        public DateTime TS { set; get; }

        public string DocumentName { set; get; }

        public string FileName { set; get; }

        private  bool _isFileLoaded = true;

        public bool IsDeleted => this.RowState == System.Data.DataRowState.Deleted;
        /// <summary>
        /// A negative Id marks a row that is not yet saved, so a document with Id -1 counts as new
        /// even if its RowState says otherwise.
        /// </summary>
        public bool IsNew => this.RowState == System.Data.DataRowState.Added || this.Id < 0;

        /// <summary>
        /// внутренний идентификатор документа во временном хранилище
        /// (используется при добавлении документа к объекту ещё до сохранения текущего объекта документа)
        /// </summary>
        private Guid? _tempFileGuid;

        public TicketDocument()
            : base()
        {
            DocumentName = string.Empty;
            FileName = string.Empty;
            // Going from null to an empty string counts as a change and clears the loaded flag,
            // but IsFileLoaded still reports true while the address is empty.
            SourceAddress = string.Empty;
        }

        public TicketDocument(Stream stream)
        {
            Read(stream);
        }

        /// <summary>
        /// внутренний идентификатор документа во временном хранилище
        /// </summary>
        public Guid? TempFileGuid
        {
            get { return _tempFileGuid; }
            set { _tempFileGuid = value; }
        }

        /// <summary>
        /// Файл загружен
        /// </summary>
        public bool IsFileLoaded
        {
            // Example: after SourceAddress = "x" the flag is false and this returns false; after
            // the address is set back to "" this returns true again, although the flag stays
            // false.
            get { return _isFileLoaded || string.IsNullOrEmpty(SourceAddress); }
            set { _isFileLoaded = value; }
        }

        private string _sourceAddress;
        public string SourceAddress
        {
            get => _sourceAddress;
            set
            {
                // Assigning the same address leaves the flag as it is; only a different value
                // marks the file as not loaded.
                if(!object.Equals(_sourceAddress, value))
                {
                    IsFileLoaded = false;
                }
                _sourceAddress = value;
            }
        }

        /// <summary>
        /// прочитать из потока
        /// </summary>
        /// <param name="stream"></param>
        public override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            var state = (DataRowState)_reader.ReadInt32();
            Id = _reader.ReadInt32();
            TicketId = _reader.ReadInt32();

            // A Boolean presence flag comes before the optional message id; when the flag is
            // false, the property keeps its current value.
            if (_reader.ReadBoolean())
            {
                TicketMessageId = _reader.ReadInt32();
            }

            // The time is stored as ticks, so the DateTime Kind is not kept and comes back as
            // Unspecified.
            TS = new DateTime(_reader.ReadInt64());
            DocumentName = _reader.ReadString();
            FileName = _reader.ReadString();
            _isFileLoaded = _reader.ReadBoolean();
            _sourceAddress = _reader.ReadString();

            // The optional temp-file Guid is stored as its string form behind a presence flag.
            if (_reader.ReadBoolean()) this._tempFileGuid = new Guid(_reader.ReadString());

            RowState = state;
        }

        /// <summary>
        /// записать в поток
        /// </summary>
        /// <param name="stream"></param>
        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            _writer.Write((int)_rowState);
            _writer.Write(Id);
            _writer.Write(TicketId);

            // Each optional value is preceded by a Boolean flag, the order Read expects.
            _writer.Write(TicketMessageId.HasValue);

            if (TicketMessageId.HasValue)
            {
                _writer.Write(TicketMessageId.Value);
            }

            _writer.Write(TS.Ticks);
            _writer.Write(DocumentName);
            _writer.Write(FileName);
            _writer.Write(_isFileLoaded);
            _writer.Write(_sourceAddress ?? string.Empty);

            _writer.Write(this._tempFileGuid.HasValue);

            if (_tempFileGuid.HasValue)
                _writer.Write(_tempFileGuid.Value.ToString());
        }
    }
}
