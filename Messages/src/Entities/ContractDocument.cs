/*
 * Describes one document attached to a contract: display name, original file name, server-side
 * file name, type, and an edit state. State changes only through Delete, SetChanged and
 * SetUnchanged, through the four-argument constructor that marks a new record Added, or by reading
 * a stream. Write and the stream constructor exchange the same seven values in the same order.
 */
using System.Data.SqlClient;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class ContractDocument : ISerializable
    {
        /// <summary>
        /// Ids start at -1 and strings start empty, so a record built with the parameterless
        /// constructor can be written at once. BinaryWriter.Write(string) throws on null, so none
        /// of the string properties may be null when Write runs.
        /// </summary>
        [DataMember(Name = "_documentId")]
        private int _documentId = -1;
        [DataMember(Name = "_contractId")]
        private int _contractId = -1;
        [DataMember(Name = "_docName")]
        private string _docName = string.Empty;
        [DataMember(Name = "_fileName")]
        private string _fileName = string.Empty;
        [DataMember(Name = "_serverFileName")]
        private string _serverFileName = string.Empty;
        [DataMember(Name = "_typeId")]
        private int _typeId = 4; // Вид документа


        [DataMember(Name = "DocumentId")]
        public int DocumentId
        {
            get { return _documentId; }
            set { _documentId = value; }
        }

        [DataMember(Name = "ContractId")]
        public int ContractId
        {
            get { return _contractId; }
            set { _contractId = value; }
        }

        [DataMember(Name = "DocName")]
        public string DocName
        {
            get { return _docName; }
            set { _docName = value; }
        }

        [DataMember(Name = "FileName")]
        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        [DataMember(Name = "ServerFileName")]
        public string ServerFileName
        {
            get { return _serverFileName; }
            set { _serverFileName = value; }
        }

        [DataMember(Name = "State")]
        public UnitState State { get; private set; }

        [DataMember(Name = "TypeId")]
        public int TypeId
        {
            get { return _typeId; }
            set { _typeId = value; }
        }

        public void Delete()
        {
            State = UnitState.Deleted;
        }

        public void SetUnchanged()
        {
            State = UnitState.Unchanged;
        }
        public void SetChanged()
        {
            State = UnitState.Changed;
        }

        public ContractDocument()
        {

        }

        /// <summary>
        /// The new record has no document id yet (it stays -1) and an empty server file name.
        /// </summary>
        public ContractDocument(int contractId, string docName, string fileName, int typeId)
        {

            _contractId = contractId;
            _docName = docName;
            _fileName = fileName;
            _typeId = typeId;

            State = UnitState.Added;

        }

        public ContractDocument(Stream stream)
        {
            var reader = new BinaryReader(stream);

            _documentId = reader.ReadInt32();
            _contractId = reader.ReadInt32();
            _docName = reader.ReadString();
            _fileName = reader.ReadString();
            _serverFileName = reader.ReadString();
            _typeId = reader.ReadInt32();
            // State is read last, as its Int32 value cast back to UnitState, because Write puts it
            // last.
            State = (UnitState)reader.ReadInt32();
        }

        /// <summary>
        /// The order must match the stream constructor: document id, contract id, three strings,
        /// type id, then state.
        /// </summary>
        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);

            writer.Write(_documentId);
            writer.Write(_contractId);
            writer.Write(_docName);
            writer.Write(_fileName);
            writer.Write(_serverFileName);
            writer.Write(_typeId);
            writer.Write((int)State);
        }
    }

}
