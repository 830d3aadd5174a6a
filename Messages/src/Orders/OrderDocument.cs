/*
 * Holds one document attached to an order: its database identity, name and file path, lock
 * details, status and type, temporary-file data and, optionally, the file bytes themselves. An
 * instance is built from parameters, from a data reader row plus separately supplied bytes, or
 * from a binary stream through Read. Write produces the binary layout that Read consumes, so both
 * must list the fields in the same order with the same presence flags. The file body can be handed
 * off with SeizeFileBody, and changing SourceAddress clears the loaded flag that IsFileLoaded
 * reports.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Messages.Entities;

namespace Velvotra.Messages.Orders
{
    [DataContract]
    public class OrderDocument : BaseDataClass, IHasFile
    {
        #region ConstructorsAndDestructor

        /// <summary>
        /// Creates an empty document marked as added with status NEW. The type id keeps its
        /// initializer value of -1, and the file counts as loaded because _isFileLoaded starts
        /// true.
        /// </summary>
        public OrderDocument() 
        {
            _status = "NEW";
            State = UnitState.Added;
            
        }
        /// <summary>
        /// Uses the given path both as the stored file name and as the temporary file path. markNew
        /// chooses the status: true gives NEW and false gives REGULAR. The type id is not taken
        /// here, so it stays -1 until SetOrderType is called.
        /// </summary>
        public OrderDocument(string documentName, 
            string documentFilePath, 
            string documentType, 
            bool markNew, 
            int orderId)
        {            
            _name = documentName;
            _fileName = documentFilePath;
            _TempFilePath = documentFilePath;
            _type = documentType;
            _status = markNew ? "NEW" : "REGULAR";
            _orderId = orderId;
            _state = UnitState.Added;
        }
        /// <summary>
        /// Works like the five-argument form with markNew set to true, except that the order id
        /// stays 0 until SetOrderId is called.
        /// </summary>
        public OrderDocument(string documentName,
            string documentFilePath,
            string documentType)
        {
            _name = documentName;
            _fileName = documentFilePath;
            _TempFilePath = documentFilePath;
            _type = documentType;
            _status = "NEW";
            _state = UnitState.Added;
        }

        /// <summary>
        /// Fills the document from the current row of dataReader, looking up each column by name.
        /// fileBody is stored as given, so passing null leaves HasFileBody false.
        /// </summary>
        public OrderDocument(DbDataReader dataReader, byte[] fileBody)
        {
            // The id columns, DocName, FileName, Status, CurrentUserIsLockOwner and FromMaster are
            // read without a DBNull check, so they must hold values.
            _id = dataReader.GetInt32(dataReader.GetOrdinal("OrderDoc_Id"));
            _orderId = dataReader.GetInt32(dataReader.GetOrdinal("Order_Id"));
            _typeId = dataReader.GetInt32(dataReader.GetOrdinal("OrderDocType_Id"));
            _name = dataReader.GetString(dataReader.GetOrdinal("DocName"));
            _fileName = dataReader.GetString(dataReader.GetOrdinal("FileName"));
            _comment = dataReader.IsDBNull(dataReader.GetOrdinal("Comment")) ? null : dataReader.GetString(dataReader.GetOrdinal("Comment"));
            // A null Lock column counts as not locked.
            _isLocked = !dataReader.IsDBNull(dataReader.GetOrdinal("Lock")) && dataReader.GetBoolean(dataReader.GetOrdinal("Lock"));
            _lockOwnerId = dataReader.IsDBNull(dataReader.GetOrdinal("User_Lock")) ? null : dataReader.GetString(dataReader.GetOrdinal("User_Lock"));
            _lockOwnerName = dataReader.IsDBNull(dataReader.GetOrdinal("LockOwnerName")) ? null : dataReader.GetString(dataReader.GetOrdinal("LockOwnerName"));
            _currentUserIsLockOwner = dataReader.GetBoolean(dataReader.GetOrdinal("CurrentUserIsLockOwner"));
            _status = dataReader.GetString(dataReader.GetOrdinal("Status"));
            // A null Type column becomes an empty string, not null.
            _type = dataReader.IsDBNull(dataReader.GetOrdinal("Type")) ? string.Empty : dataReader.GetString(dataReader.GetOrdinal("Type"));
            _dateAdd = dataReader.IsDBNull(dataReader.GetOrdinal("DateAdd")) ? (DateTime?) null : dataReader.GetDateTime(dataReader.GetOrdinal("DateAdd"));
            // Unlike Lock, a null Actual column counts as true.
            _actual = dataReader.IsDBNull(dataReader.GetOrdinal("Actual")) || dataReader.GetBoolean(dataReader.GetOrdinal("Actual"));
            _creatorName = dataReader.IsDBNull(dataReader.GetOrdinal("CreatorName")) ? null : dataReader.GetString(dataReader.GetOrdinal("CreatorName"));
            _signedBy = dataReader.IsDBNull(dataReader.GetOrdinal("SignedBy")) ? null : dataReader.GetString(dataReader.GetOrdinal("SignedBy"));
            FromMaster = dataReader.GetBoolean(dataReader.GetOrdinal("FromMaster"));
            _fileBody = fileBody;
        }
        /// <summary>
        /// Field initializers run before Read, so _TempFilePath starts as an empty string and
        /// _isFileLoaded as true. Read overwrites the fields the stream carries, and _TempFilePath
        /// and _TempFileGuid keep their initial values when their flags are false.
        /// </summary>
        public OrderDocument(Stream stream)
        {
            Read(stream);
        }
        /// <summary>
        /// Sets the identifying and descriptive fields directly. The state, lock data and date keep
        /// their defaults, and _TempFilePath stays empty.
        /// </summary>
        public OrderDocument(int id,
            int orderId,
            string name,
            string fileName,
            string status,
            int typeId,
            string type,
            string comment)
        {
            _id = id;
            _orderId = orderId;
            _name = name;
            _fileName = fileName;
            _comment = comment;
            _status = status;
            _type = type;
            _typeId = typeId;
        }
        #endregion

        #region Fields

        [DataMember(Name = "_id")]
        private int _id;
        [DataMember(Name = "_orderId")]
        private int _orderId;
        [DataMember(Name = "_name")]
        private string _name;
        [DataMember(Name = "_fileName")]
        private string _fileName;
        [DataMember(Name = "_comment")]
        private string _comment;
        [DataMember(Name = "_isLocked")]
        private bool _isLocked;
        [DataMember(Name = "_lockOwnerId")]
        private string _lockOwnerId;
        [DataMember(Name = "_lockOwnerName")]
        private string _lockOwnerName;
        [DataMember(Name = "_currentUserIsLockOwner")]
        private bool _currentUserIsLockOwner;
        [DataMember(Name = "_status")]
        private string _status;
        [DataMember(Name = "_type")]
        private string _type;
        [DataMember(Name = "_dateAdd")]
        private DateTime? _dateAdd;
        [DataMember(Name = "_actual")]
        private bool _actual;
        /// <summary>
        /// Null means no size is known; Write emits the size only behind a presence flag.
        /// </summary>
        [DataMember(Name = "_fileSize")]
        private long? _fileSize;

        [DataMember(Name = "_state")]
        private UnitState _state;

        /// <summary>
        /// An empty string, not null, means there is no temporary path, because Write compares
        /// against string.Empty to decide whether to emit one.
        /// </summary>
        [DataMember(Name = "_TempFilePath")]
        private string _TempFilePath = String.Empty;
        [DataMember(Name = "_TempFileGuid")]
        private Guid? _TempFileGuid;
        [DataMember(Name = "_mark")]
        private bool _mark;
        [DataMember(Name = "_creatorName")]
        private string _creatorName;
        [DataMember(Name = "_signedBy")]
        private string _signedBy;
        /// <summary>
        /// Raw file bytes. Null means this instance holds no body.
        /// </summary>
        [DataMember(Name = "_fileBody")]
        private byte[] _fileBody;
        /// <summary>
        /// Starts true; the SourceAddress setter clears it when the address changes.
        /// </summary>
        [DataMember(Name = "_isFileLoaded")]
        private bool _isFileLoaded = true;

        /// <summary>
        /// IsRequired = false lets data-contract input omit this member.
        /// </summary>
        [DataMember(Name = "_sourceAddress", IsRequired = false)]
        private string _sourceAddress;

        /// <summary>
        /// -1 stays in place until a constructor, the data reader or SetOrderType supplies a type
        /// id.
        /// </summary>
        [DataMember(Name = "_typeId")]
        private int _typeId = -1;


        #endregion Поля



        #region ISerializable Members

        /// <summary>
        /// Writes the document in a fixed binary order: row state, ids, name and file name, then
        /// each nullable string as a boolean presence flag followed by its value. Read consumes the
        /// fields one by one in this order, so any field added or moved here must be changed in
        /// Read the same way, or every later field is misread.
        /// </summary>
        public override void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write((int)_rowState);
            writer.Write(_id);
            writer.Write(_orderId);
            // A null name or file name is written as an empty string, so it reads back as empty,
            // not null.
            writer.Write(_name ?? String.Empty);
            writer.Write(_fileName ?? String.Empty);

            if (_comment != null)
            {
                writer.Write(true);
                writer.Write(_comment);
            }
            else
                writer.Write(false);

            writer.Write(_isLocked);

            if (_lockOwnerId != null)
            {
                writer.Write(true);
                writer.Write(_lockOwnerId);
            }
            else
                writer.Write(false);

            if (_lockOwnerName != null)
            {
                writer.Write(true);
                writer.Write(_lockOwnerName);
            }
            else
                writer.Write(false);

            writer.Write(_currentUserIsLockOwner);

            writer.Write(_status);
            writer.Write(_type ?? String.Empty);
            writer.Write(_typeId);
            // A missing date is written as 0, and Read turns 0 back into null.
            writer.Write(_dateAdd?.Ticks ?? 0);
            writer.Write(_actual);
            writer.Write((int)_state);
            // The path itself follows only when this flag is true.
            writer.Write(_TempFilePath != string.Empty);

            if (_TempFilePath != string.Empty)
                writer.Write(_TempFilePath);

            writer.Write(_TempFileGuid.HasValue);

            if (_TempFileGuid.HasValue)
                writer.Write(_TempFileGuid.Value.ToString());

            writer.Write(_mark);

            if (_creatorName != null)
            {
                writer.Write(true);
                writer.Write(_creatorName);
            }
            else
                writer.Write(false);

            if (_signedBy != null)
            {
                writer.Write(true);
                writer.Write(_signedBy);
            }
            else
                writer.Write(false);

            writer.Write(_isFileLoaded);
            // A null source address is written as empty. After a round trip SourceAddress is
            // therefore empty and IsFileLoaded reports true.
            writer.Write(_sourceAddress ?? String.Empty);

            writer.Write(_fileSize != null);
            if (_fileSize != null)
                writer.Write(_fileSize.Value);

            if (_fileBody != null)
            {
                writer.Write(true);
                // The byte count comes before the bytes so that Read knows how many to take. For
                // example, a 3-byte body is written as true, then 3, then the 3 bytes.
                writer.Write(_fileBody.Length);
                writer.Write(_fileBody);
            }
            else
                writer.Write(false);

            writer.Write(FromMaster);
        }
        /// <summary>
        /// Reads the layout produced by Write, in the same order. The row state comes first in the
        /// stream but is applied to RowState only after every other field has been read.
        /// </summary>
        public override void Read(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            DataRowState rowState = (DataRowState)reader.ReadInt32();
            _id = reader.ReadInt32();
            _orderId = reader.ReadInt32();
            _name = reader.ReadString();
            _fileName = reader.ReadString();
            _comment = reader.ReadBoolean() ? reader.ReadString() : null;
            _isLocked = reader.ReadBoolean();

            _lockOwnerId = reader.ReadBoolean() ? reader.ReadString() : null;
            _lockOwnerName = reader.ReadBoolean() ? reader.ReadString() : null;
            _currentUserIsLockOwner = reader.ReadBoolean();

            _status = reader.ReadString();
            _type = reader.ReadString();
            _typeId = reader.ReadInt32();
            Int64 dateTicks = reader.ReadInt64();
            // 0 means no date; any other value is converted with DateTime.FromBinary.
            _dateAdd = dateTicks == 0 ? (DateTime?)null : DateTime.FromBinary(dateTicks);
            _actual = reader.ReadBoolean();
            _state = (UnitState)reader.ReadInt32();

            if (reader.ReadBoolean())
                _TempFilePath = reader.ReadString();

            if (reader.ReadBoolean())
                _TempFileGuid = new Guid(reader.ReadString());

            _mark = reader.ReadBoolean();
            _creatorName = reader.ReadBoolean() ? reader.ReadString() : null;
            _signedBy = reader.ReadBoolean() ? reader.ReadString() : null;
            _isFileLoaded = reader.ReadBoolean();

            // Read without a flag to match Write, which always writes a string here.
            _sourceAddress = reader.ReadString();

            _fileSize = reader.ReadBoolean() ? reader.ReadInt64() : (long?)null;
            
            if(reader.ReadBoolean())
            {
                int length = reader.ReadInt32();
                _fileBody = reader.ReadBytes(length);
            }
            else
                _fileBody = null;

            FromMaster = reader.ReadBoolean();
            RowState = rowState;
        }

        #endregion ISerializable Members



        #region Properties

        [DataMember(Name = "Id")]
        public int Id 
        {
            get { return (_id); }
            set { _id = value; }
        }
        /// <summary>
        /// The empty private setters on this and the similar properties below discard any value
        /// assigned. The backing fields, which are data members themselves, carry the data, and the
        /// order id changes only through SetOrderId.
        /// </summary>
        [DataMember(Name = "OrderId")]
        public int OrderId { get { return (_orderId); } private set { } }
        [DataMember(Name = "Name")]
        public string Name { get { return (_name); } private set { } }
        [DataMember(Name = "FileName")]
        public string FileName 
        { 
            get { return (_fileName); }
            set { _fileName = value; }
        }
        [DataMember(Name = "Comment")]
        public string Comment { get { return (_comment); } private set { } }
        [DataMember(Name = "IsLocked")]
        public bool IsLocked { get { return (_isLocked); } private set { } }
        [DataMember(Name = "LockOwnerId")]
        public string LockOwnerId { get { return (_lockOwnerId); } private set { } }
        [DataMember(Name = "LockOwnerName")]
        public string LockOwnerName { get { return (_lockOwnerName); } private set { } }
        [DataMember(Name = "Status")]
        public string Status { get { return (_status); } private set { } }
        [DataMember(Name = "Type")]
        public string Type { get { return (_type); } private set { } }
        [DataMember(Name = "TypeId")]
        public int TypeId { get { return (_typeId); } private set { } }
        [DataMember(Name = "CurrentUserIsLockOwner")]
        public bool CurrentUserIsLockOwner { get { return (_currentUserIsLockOwner); } private set { } }
        /// <summary>
        /// True exactly when file bytes are held, so it becomes false after SeizeFileBody.
        /// </summary>
        [DataMember(Name = "HasFileBody")]
        public bool HasFileBody { get { return _fileBody != null; } private set{} }
        [DataMember(Name = "DateAdd")]
        public DateTime? DateAdd { get { return (_dateAdd); } private set { } }
        [DataMember(Name = "Actual")]
        public bool Actual { get { return _actual; } private set { } }

        [DataMember(Name = "State")]
        public UnitState State
        {
            get { return _state; }
            set { _state = value; }
        }

        [DataMember(Name = "TempFilePath")]
        public string TempFilePath
        {
            get { return _TempFilePath; }
            set { _TempFilePath = value; }
        }
        [DataMember(Name = "TempFileGuid")]
        public Guid? TempFileGuid
        {
            get { return _TempFileGuid; }
            set { _TempFileGuid = value; }
        }
        [DataMember(Name = "Mark")]
        public bool Mark
        {
            get { return _mark; }
            set { _mark = value; }
        }
        [DataMember(Name = "CreatorName")]
        public string CreatorName { get { return (_creatorName); } private set { } }
        [DataMember(Name = "SignedBy")]
        public string SignedBy { get { return (_signedBy); } private set { } }

        [DataMember(Name = "FileSize")]
        public long? FileSize
        {
            get { return _fileSize; }
            set { _fileSize = value; }
        }
        [DataMember(Name = "FileBody")]
        public byte[] FileBody
        {
            get { return _fileBody; }
            set { _fileBody = value; }
        }
        [DataMember(Name = "IsFileLoaded")]
        public bool IsFileLoaded
        {
            // Reports the file as loaded when the flag is set or when there is no source address
            // at all. A document with a null or empty SourceAddress therefore always counts as
            // loaded.
            get { return _isFileLoaded || string.IsNullOrEmpty(SourceAddress); }
            set { _isFileLoaded = value; }
        }

        [DataMember(Name = "SourceAddress")]
        public string SourceAddress
        {
            get
            {
                return _sourceAddress;
            }
            set
            {
                // A different address, compared with Equals so that null to null counts as no
                // change, clears the loaded flag before the value is stored. For example, moving
                // from null to a non-empty address makes IsFileLoaded false until it is set true
                // again, while assigning the same value leaves the flag alone.
                if (!Equals(_sourceAddress, value))
                {
                    IsFileLoaded = false;
                }
                _sourceAddress = value;
            }
        }

        [DataMember(Name = "FromMaster")]
        public bool FromMaster { get; set; }

        public bool IsDeleted { get { return RowState == DataRowState.Deleted; } }

        /// <summary>
        /// A negative Id makes the document count as new whatever its row state is.
        /// </summary>
        public bool IsNew { get { return RowState == DataRowState.Added || Id < 0; } }

        #endregion  Свойства

        #region Public methods

        /// <summary>
        /// Only sets the order id and records no state change.
        /// </summary>
        public void SetOrderId(int orderId) 
        {
            _orderId = orderId; 
        }
        public void SetOrderType(int orderTypeId)
        {
            _typeId = orderTypeId;
        }
        /// <summary>
        /// Returns the held bytes and clears the field, passing them to the caller. Afterwards
        /// HasFileBody is false, Write emits no body, and a second call returns null.
        /// </summary>
        public byte[] SeizeFileBody()
        {
            var fileBody = _fileBody;
            _fileBody = null;
            return fileBody;
        }

        #endregion
    }
}
