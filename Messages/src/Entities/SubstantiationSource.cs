/*
 * Holds one price substantiation source with its document details, address and file-load flag, and
 * tracks changes through the DataRowState handling of BaseDataClass. Most editable setters pass
 * old and new values to SetState, and setting SourceAddress to a different value also clears the
 * file-loaded flag. Records are written and read through a BinaryWriter or BinaryReader overload
 * that the Stream overloads wrap, and Read restores the written row state after all setters have
 * run. CreateEditingCopy, CommitChanges, Delete and Revert support editing a copy, applying it
 * back, clearing the source and undoing a deletion.
 */
using System;
using System.Data;
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    public class SubstantiationSource : BaseDataClass, IHasFile
    {
        private int _parentId;
        private int _id;
        private SubstantiationSourceType _sourceType;
        private int? _sourceUserTypeId;
        private DateTime? _incomingDate;
        private string _incomingNumber;
        private string _webAddress;
        private string _basicDocumentName;
        private string _sourceAddress;
        private bool _isFileLoaded;
        private bool _gisp;

        /// <summary>
        /// A newly created source starts as Added, so IsNew and IsAdded are true until the row
        /// state changes.
        /// </summary>
        public SubstantiationSource()
        {
            RowState = DataRowState.Added;
        }

        /// <summary>
        /// HolderId, TempFileGuid, SourceName and Sort are plain properties and do not go through
        /// SetState.
        /// </summary>
        public int HolderId { get; set; }

        public int ParentId
        {
            get { return _parentId; }
            set { SetState(_parentId, value); _parentId = value; }
        }

        public int Id
        {
            get { return _id; }
            set { SetState(_id, value); _id = value; }
        }

        public SubstantiationSourceType SourceType
        {
            get { return _sourceType; }
            set
            {
                SetState(_sourceType, value);
                _sourceType = value;
            }
        }

        public int? SourceUserTypeId
        {
            get { return _sourceUserTypeId; }
            set
            {
                SetState(_sourceUserTypeId, value);
                _sourceUserTypeId = value;
            }
        }

        public DateTime? IncomingDate
        {
            get { return _incomingDate; }
            set
            {
                SetState(_incomingDate, value);
                _incomingDate = value;
            }
        }

        public string IncomingNumber
        {
            get { return _incomingNumber; }
            set
            {
                SetState(_incomingNumber, value);
                _incomingNumber = value;
            }
        }

        public string WebAddress
        {
            get { return _webAddress; }
            set
            {
                SetState(_webAddress, value);
                _webAddress = value;
            }
        }

        public Guid? TempFileGuid { get; set; }

        public bool IsFileLoaded
        {
            // Reads true when the flag is set or when there is no address at all; for example,
            // with SourceAddress empty the result is true even though the stored flag is false.
            get { return _isFileLoaded || string.IsNullOrEmpty(this.SourceAddress); }
            set
            {
                _isFileLoaded = value;
            }
        }

        public string SourceAddress
        {
            get { return _sourceAddress; }
            set
            {
                SetState(_sourceAddress, value);
                // Only a real change of address clears the flag, and setting the same address
                // keeps it. For example, with the flag true and address "a", setting "b" makes the
                // stored flag false, while setting "a" again leaves it true.
                if (!Equals(_sourceAddress, value))
                {
                    this.IsFileLoaded = false;
                }
                _sourceAddress = value;
            }
        }

        public string SourceName { get; set; }


        public string BasicDocumentName
        {
            get { return _basicDocumentName; }
            set
            {
                SetState(_basicDocumentName, value);
                _basicDocumentName = value;
            }
        }

        public bool GISP
        {
            get { return _gisp; }
            set
            {
                SetState(_gisp, value);
                _gisp = value;
            }
        }

        public int Sort { get; set; }

        public bool IsDeleted
        {
            get { return this.RowState == DataRowState.Deleted; }
        }

        public bool IsAdded
        {
            get { return this.RowState == DataRowState.Added; }
        }

        public bool IsNew
        {
            // Also true for any negative Id whatever the row state, for example a Modified source
            // with Id -3.
            get { return this.RowState == DataRowState.Added || this.Id < 0; }
        }

        public bool IsVirtual
        {
            get
            {
                return PriceSubstantiation.IsVirtualSubstantiationSource(this.SourceType);
            }
        }
        
        public override bool IsChanged
        {
            // Virtual sources, as PriceSubstantiation decides from the source type, never report a
            // change.
            get { return base.IsChanged && !this.IsVirtual; }
        }

        public override void Delete()
        {
            // After the base deletion, the fields are cleared through the setters, so each cleared
            // value is still passed to SetState; SourceType keeps its value.
            base.Delete();

            this.BasicDocumentName = string.Empty;
            this.SourceAddress = string.Empty;
            this.IncomingDate = null;
            this.IncomingNumber = string.Empty;
            this.SourceType = this.SourceType;
            this.SourceUserTypeId = null;
            this.WebAddress = string.Empty;
            this.SourceName = string.Empty;
            this.GISP = false;
        }

        /// <summary>
        /// Gives a separate instance with the same data and row state to edit; CommitChanges
        /// applies it back.
        /// </summary>
        public SubstantiationSource CreateEditingCopy()
        {
            var newSource = new SubstantiationSource();
            CopyData(this, newSource);
            newSource.RowState = this.RowState;

            return newSource;
        }

        /// <summary>
        /// Обновляет данные текущего экземпляра данными, указанными в параметре
        /// </summary>
        /// <param name="source"></param>
        public void CommitChanges(SubstantiationSource source)
        {
            this.Id = source.Id;
            this.BasicDocumentName = source.BasicDocumentName;
            // SourceAddress is set before the raw flag below, because its setter clears the flag
            // when the address changes.
            this.SourceAddress = source.SourceAddress;
            this.IncomingDate = source.IncomingDate;
            this.IncomingNumber = source.IncomingNumber;
            this.ParentId = source.ParentId;
            this.HolderId = source.HolderId;
            this.SourceType = source.SourceType;
            this.SourceUserTypeId = source.SourceUserTypeId;
            this.WebAddress = source.WebAddress;
            this.SourceName = source.SourceName;
            this.GISP = source.GISP;
            this.Sort = source.Sort;
            this.TempFileGuid = source.TempFileGuid;
            // Copies the stored flag, not the computed IsFileLoaded, so an empty address does not
            // turn into a set flag.
            this._isFileLoaded = source._isFileLoaded;
        }
        public SubstantiationSource(Stream stream)
        {
            Read(stream);
        }

        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            // Delegates to the BinaryWriter overload, which can also be called with a writer
            // shared across several records.
            this.Write(_writer);
        }

        public sealed override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            this.Read(_reader);
        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write((int)RowState);

            writer.Write(Id);
            writer.Write(BasicDocumentName ?? string.Empty);
            writer.Write(SourceAddress ?? string.Empty);
            writer.Write(IncomingDate.HasValue);

            if (IncomingDate.HasValue)
            {
                IOUtils.Write(writer, IncomingDate.Value);
            }

            writer.Write(IncomingNumber ?? string.Empty);
            writer.Write(ParentId);
            writer.Write(HolderId);
            writer.Write((int)SourceType);
            writer.Write(SourceUserTypeId.HasValue);
            if (SourceUserTypeId.HasValue)
            {
                writer.Write(SourceUserTypeId.Value);
            }
            writer.Write(WebAddress ?? string.Empty);
            writer.Write(SourceName ?? string.Empty);
            writer.Write(GISP);
            // The raw flag is written, not the IsFileLoaded getter, so the stored value survives
            // the round trip.
            writer.Write(_isFileLoaded);
            writer.Write(TempFileGuid.HasValue);
            if (TempFileGuid.HasValue)
            {
                writer.Write(TempFileGuid.Value.ToString());
            }
            writer.Write(Sort);
        }

        public override void Read(BinaryReader reader)
        {
            DataRowState rowState = (DataRowState)reader.ReadInt32();
            Id = reader.ReadInt32();
            BasicDocumentName = reader.ReadString();
            // The address is read before the file flag, because setting it may clear the flag.
            SourceAddress = reader.ReadString();
            if (reader.ReadBoolean())
            {
                IncomingDate = IOUtils.ReadDateTime(reader);
            }
            IncomingNumber = reader.ReadString();
            ParentId = reader.ReadInt32();
            HolderId = reader.ReadInt32();
            SourceType = (SubstantiationSourceType)reader.ReadInt32();
            if (reader.ReadBoolean())
            {
                SourceUserTypeId = reader.ReadInt32();
            }
            WebAddress = reader.ReadString();
            SourceName = reader.ReadString();
            GISP = reader.ReadBoolean();
            IsFileLoaded = reader.ReadBoolean();
            if (reader.ReadBoolean())
            {
                TempFileGuid = new Guid(reader.ReadString());
            }
            Sort = reader.ReadInt32();

            // Applied last, so any row-state change made by the setters above is replaced by the
            // written one.
            RowState = rowState;
        }

        public void Revert()
        {
            // Only a deleted source is reverted: a negative Id returns to Added and any other Id
            // to Modified, for example Id -5 becomes Added and Id 17 becomes Modified.
            if (RowState == DataRowState.Deleted)
            {
                RowState = Id < 0 ? DataRowState.Added : DataRowState.Modified;
            }
        }
    }
}
