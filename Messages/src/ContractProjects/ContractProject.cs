/*
 * Defines the messages for listing contract projects. These are a Header row per project, Status
 * and DocumentType lookups, a Filters object, a SendToEtpReply result, and a FetchListReply that
 * bundles arrays of headers, statuses and document types. Header, DocumentType and Status can be
 * filled from a SqlDataReader row by column name or from a binary stream. Each type writes fields
 * in the same order its stream constructor reads them. Each type opens its own BinaryReader or
 * BinaryWriter over the stream it is given, so nested records are read or written one after
 * another on that stream.
 */
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;
using Velvotra.Common;
using System.Data.SqlClient;

namespace Velvotra.Messages.ContractProjects
{
    /// <summary>
    /// One contract project row, with ids, codes, customer, subject and status.
    /// </summary>
    [DataContract]
    public class Header : ISerializable
    {
        [DataMember(Name = "_contractId")]
        private int _contractId;
        [DataMember(Name = "_competitionId")]
        private int _competitionId;
        [DataMember(Name = "_competitionCode")]
        private string _competitionCode;
        [DataMember(Name = "_oosCompetitionCode")]
        private string _oosCompetitionCode;
        [DataMember(Name = "_customerId")]
        private int _customerId;
        [DataMember(Name = "_customerName")]
        private string _customerName;
        [DataMember(Name = "_contractSubject")]
        private string _contractSubject;
        [DataMember(Name = "_contractStatusId")]
        private int _contractStatusId;
        [DataMember(Name = "_contractStatusName")]
        private string _contractStatusName;

        /// <summary>
        /// Reads fields in the order Write emits them; only OosCompetitionCode may be null, and the
        /// other strings use plain string reads.
        /// </summary>
        public Header(Stream stream)
        {
            var reader = new BinaryReader(stream);

            _contractId = reader.ReadInt32();
            _competitionId = reader.ReadInt32();
            _competitionCode = reader.ReadString();
            _oosCompetitionCode = reader.ReadNullableString();
            _customerId = reader.ReadInt32();
            _customerName = reader.ReadString();
            _contractSubject = reader.ReadString();
            _contractStatusId = reader.ReadInt32();
            _contractStatusName = reader.ReadString();
        }

        /// <summary>
        /// Maps named result columns to fields; only OosCompetitionCode is checked for DBNull, so
        /// every other column must hold a value or GetInt32 and GetString throw.
        /// </summary>
        public Header(SqlDataReader reader)
        {
            _contractId = reader.GetInt32(reader.GetOrdinal("ContractProjectId"));
            _competitionId = reader.GetInt32(reader.GetOrdinal("CompetitionId"));
            _competitionCode = reader.GetString(reader.GetOrdinal("CompetitionCode"));
            _oosCompetitionCode = reader.IsDBNull(reader.GetOrdinal("OosCompetitionCode")) ? null : reader.GetString(reader.GetOrdinal("OosCompetitionCode"));
            _customerId = reader.GetInt32(reader.GetOrdinal("CustomerId"));
            _customerName = reader.GetString(reader.GetOrdinal("CustomerName"));
            _contractSubject = reader.GetString(reader.GetOrdinal("Subject"));
            _contractStatusId = reader.GetInt32(reader.GetOrdinal("StatusId"));
            _contractStatusName = reader.GetString(reader.GetOrdinal("StatusName"));
        }

        #region ISerializable Members

        /// <summary>
        /// Writes the nine fields in the stream constructor's order; the plain string writes need
        /// non-null values.
        /// </summary>
        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);

            writer.Write(_contractId);
            writer.Write(_competitionId);
            writer.Write(_competitionCode);
            writer.WriteNullable(_oosCompetitionCode);
            writer.Write(_customerId);
            writer.Write(_customerName);
            writer.Write(_contractSubject);
            writer.Write(_contractStatusId);
            writer.Write(_contractStatusName);
        }

        #endregion

        [DataMember(Name = "ContractId")]
        public int ContractId
        {
            get { return _contractId; }
            // The empty setter discards any value, so these properties stay read-only views of the
            // fields.
            private set { }
        }
        [DataMember(Name = "CompetitionId")]
        public int CompetitionId
        {
            get { return _competitionId; }
            private set { }
        }
        [DataMember(Name = "CompetitionCode")]
        public string CompetitionCode
        {
            get { return _competitionCode; }
            private set { }
        }
        [DataMember(Name = "OosCompetitionCode")]
        public string OosCompetitionCode
        {
            get { return _oosCompetitionCode; }
            private set { }
        }
        [DataMember(Name = "CustomerId")]
        public int CustomerId
        {
            get { return _customerId; }
            private set { }
        }
        [DataMember(Name = "CustomerName")]
        public string CustomerName
        {
            get { return _customerName; }
            private set { }
        }
        [DataMember(Name = "Subject")]
        public string Subject
        {
            get { return _contractSubject; }
            private set { }
        }
        [DataMember(Name = "StatusId")]
        public int StatusId
        {
            get { return _contractStatusId; }
            private set { }
        }
        [DataMember(Name = "StatusName")]
        public string StatusName
        {
            get { return _contractStatusName; }
            private set { }
        }
    }

    /// <summary>
    /// A document type lookup entry with an id and a name.
    /// </summary>
    [DataContract]
    public class DocumentType : ISerializable
    {
        [DataMember(Name = "_typeId")]
        private int _typeId;
        [DataMember(Name = "_typeName")]
        private string _typeName;

        public DocumentType(Stream stream)
        {
            var reader = new BinaryReader(stream);

            _typeId = reader.ReadInt32();
            _typeName = reader.ReadString();
        }

        /// <summary>
        /// Reads the DocumentTypeId and Name columns of the current row.
        /// </summary>
        public DocumentType(SqlDataReader reader)
        {
            _typeId = reader.GetInt32(reader.GetOrdinal("DocumentTypeId"));
            _typeName = reader.GetString(reader.GetOrdinal("Name"));
        }

        #region ISerializable Members

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);

            writer.Write(_typeId);
            writer.Write(_typeName);
        }

        #endregion

        [DataMember(Name = "Id")]
        public int Id
        {
            get { return _typeId; }
            private set { }
        }

        [DataMember(Name = "Name")]
        public string Name
        {
            get { return _typeName; }
            private set { }
        }
    }

    /// <summary>
    /// Search criteria for contract projects: two codes and a status id.
    /// </summary>
    [DataContract]
    public class Filters : ISerializable
    {
        [DataMember(Name = "_competitionCode")]
        private string _competitionCode;
        [DataMember(Name = "_oosCompetitionCode")]
        private string _oosCompetitionCode;
        [DataMember(Name = "_statusId")]
        private int _statusId;

        /// <summary>
        /// Starts from the cleared state: both codes null and StatusId -1.
        /// </summary>
        public Filters()
        {
            Clear();
        }

        /// <summary>
        /// Does not call Clear; all three fields come from the stream, the codes through the
        /// nullable string read.
        /// </summary>
        public Filters(Stream stream)
        {
            var reader = new BinaryReader(stream);

            _competitionCode = reader.ReadNullableString();
            _oosCompetitionCode = reader.ReadNullableString();
            _statusId = reader.ReadInt32();
        }

        #region ISerializable Members

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);

            writer.WriteNullable(_competitionCode);
            writer.WriteNullable(_oosCompetitionCode);
            writer.Write(_statusId);
        }

        #endregion

        /// <summary>
        /// Resets every criterion and returns the same instance so the call can be chained.
        /// </summary>
        public Filters Clear()
        {
            _competitionCode = null;
            _oosCompetitionCode = null;
            _statusId = -1;

            return this;
        }

        [DataMember(Name = "CompetitionCode")]
        public string CompetitionCode
        {
            get
            {
                return _competitionCode;
            }
            set
            {
                // An empty string is stored as null, matching the cleared state; for example,
                // setting "" and then reading gives null.
                _competitionCode = string.IsNullOrEmpty(value) ? null : value;
            }
        }
        [DataMember(Name = "OosCompetitionCode")]
        public string OosCompetitionCode
        {
            get
            {
                return _oosCompetitionCode;
            }
            set
            {
                _oosCompetitionCode = string.IsNullOrEmpty(value) ? null : value;
            }
        }

        [DataMember(Name = "StatusId")]
        public int StatusId
        {
            get { return _statusId; }
            set { _statusId = value; }
        }
    }

    /// <summary>
    /// Result of a send operation, holding either an error message or a new Header.
    /// </summary>
    [DataContract]
    public class SendToEtpReply : ISerializable
    {
        [DataMember(Name = "_errorMessage")]
        private string _errorMessage;
        [DataMember(Name = "_header")]
        private Header _header;

        /// <summary>
        /// Error result: the header is left null.
        /// </summary>
        public SendToEtpReply(string errorMessage)
        {
            _errorMessage = errorMessage;
            _header = null;
        }

        /// <summary>
        /// Success result: the error message is left null.
        /// </summary>
        public SendToEtpReply(Header header)
        {
            _errorMessage = null;
            _header = header;
        }

        public SendToEtpReply(Stream stream)
        {
            var reader = new BinaryReader(stream);

            // The layout is a nullable error string, a boolean header flag, then the Header record
            // if the flag is true; the Header constructor opens its own reader on the same stream.
            _errorMessage = reader.ReadNullableString();

            var isNotNull = reader.ReadBoolean();
            _header = isNotNull ? new Header(stream) : null;
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);

            writer.WriteNullable(_errorMessage);

            // The flag tells the reader whether a Header record follows; with a null header, only
            // the error string and a false byte are written.
            var isNotNull = _header != null;
            writer.Write(isNotNull);
            if (isNotNull)
                _header.Write(stream);
        }

        [DataMember(Name = "ErrorMessage")]
        public string ErrorMessage
        {
            get { return _errorMessage; }
            private set { }
        }
        [DataMember(Name = "NewHeader")]
        public Header NewHeader
        {
            get { return _header; }
            private set { }
        }
    }

    /// <summary>
    /// A status lookup entry, built directly, from a row with StatusId and Name columns, or from a
    /// stream.
    /// </summary>
    [DataContract]
    public class Status : ISerializable
    {
        [DataMember(Name = "_statusId")]
        private int _statusId;
        [DataMember(Name = "_statusName")]
        private string _statusName;

        public Status(int id, string name)
        {
            _statusId = id;
            _statusName = name;
        }

        public Status(SqlDataReader reader)
        {
            _statusId = reader.GetInt32(reader.GetOrdinal("StatusId"));
            _statusName = reader.GetString(reader.GetOrdinal("Name"));
        }

        public Status(Stream stream)
        {
            var reader = new BinaryReader(stream);

            _statusId = reader.ReadInt32();
            _statusName = reader.ReadString();
        }

        #region ISerializable Members

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);

            writer.Write(_statusId);
            writer.Write(_statusName);
        }

        #endregion

        [DataMember(Name = "Id")]
        public int Id
        {
            get { return _statusId; }
            private set { }
        }

        [DataMember(Name = "Name")]
        public string Name
        {
            get { return _statusName; }
            private set { }
        }
    }

    [DataContract]
    public class FetchListReply : ISerializable
    {
        [DataMember(Name = "_contractProjects")]
        private Header[] _contractProjects;
        [DataMember(Name = "_statuses")]
        private Status[] _statuses;
        [DataMember(Name = "_docTypes")]
        private DocumentType[] _docTypes;

        /// <summary>
        /// Stores the arrays as given; Write reads their Length, so each must be non-null when the
        /// reply is written.
        /// </summary>
        public FetchListReply(Header[] foundContractProjects, Status[] statuses, DocumentType[] docTypes)
        {
            _contractProjects = foundContractProjects;
            _statuses = statuses;
            _docTypes = docTypes;
        }

        /// <summary>
        /// Reads three sections, each an int count followed by that many records from the stream:
        /// headers, then statuses, then document types.
        /// </summary>
        public FetchListReply(Stream stream)
        {
            var reader = new BinaryReader(stream);
            var len = reader.ReadInt32();

            _contractProjects = new Header[len];
            for (var i = 0; i < len; i++)
            {
                _contractProjects[i] = new Header(stream);
            }

            len = reader.ReadInt32();
            _statuses = new Status[len];
            for (var i = 0; i < len; i++)
            {
                _statuses[i] = new Status(stream);
            }

            len = reader.ReadInt32();
            _docTypes = new DocumentType[len];
            for(var i = 0; i < len; i++)
            {
                _docTypes[i] = new DocumentType(stream);
            }
        }

        #region ISerializable Members

        /// <summary>
        /// Example: 2 headers, 0 statuses and 1 document type are written as the count 2, two
        /// Header records, the count 0, the count 1 and one DocumentType record, which the stream
        /// constructor reads back in the same order.
        /// </summary>
        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);

            writer.Write(_contractProjects.Length);
            for (int i = 0; i < _contractProjects.Length; i++)
                _contractProjects[i].Write(stream);

            writer.Write(_statuses.Length);
            for (int i = 0; i < _statuses.Length; i++)
                _statuses[i].Write(stream);
            
            writer.Write(_docTypes.Length);
            for (int i = 0; i < _docTypes.Length; i++)
                _docTypes[i].Write(stream);
        }

        #endregion

        /// <summary>
        /// Like the other properties here, the empty setter discards values, and the getter returns
        /// the stored array itself.
        /// </summary>
        [DataMember(Name = "FoundContractProjects")]
        public Header[] FoundContractProjects
        {
            get { return _contractProjects; }
            private set { }
        }

        [DataMember(Name = "Statuses")]
        public Status[] Statuses
        {
            get { return _statuses; }
            private set { }
        }

        [DataMember(Name = "DocTypes")]
        public DocumentType[] DocTypes
        {
            get { return _docTypes; }
            private set { }
        }
    }
}
