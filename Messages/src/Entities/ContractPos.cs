/*
 * Represents one item in a contract: name, node and enum references (an id, code and name for
 * each), prices, quantity, comment, catalog type, origin country and an edit state. New items come
 * from the contract-id constructor in the Added state, and ContractData.ContractsChangeId uses
 * that state to move them to a new contract id. After that, State changes only through Delete,
 * SetChanged and SetUnchanged, or by reading a stream. The stream constructor and Write exchange
 * sixteen values in one fixed order, with the state placed before the origin country.
 */
using System.Data.SqlClient;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class ContractPos : ISerializable
    {
        /// <summary>
        /// The defaults let a fresh position be written at once: ids start at -1, strings empty and
        /// numbers at 0. No string may be set to null before Write, since
        /// BinaryWriter.Write(string) throws on null.
        /// </summary>
        [DataMember(Name = "_id")]
        private int _id = -1;
        [DataMember(Name = "_contractId")]
        private int _contractId = -1;
        [DataMember(Name = "_namePos")]
        private string _namePos = string.Empty;
        [DataMember(Name = "_nodeId")]
        private int _nodeId;
        [DataMember(Name = "_nodeCode")]
        private string _nodeCode = string.Empty;
        [DataMember(Name = "_nodeName")]
        private string _nodeName = string.Empty;
        [DataMember(Name = "_enumId")]
        private int _enumId;
        [DataMember(Name = "_enumCode")]
        private string _enumCode = string.Empty;
        [DataMember(Name = "_enumName")]
        private string _enumName = string.Empty;
        /// <summary>
        /// MaxPrice, Quantity and Summ are stored as given; no member here derives one from
        /// another.
        /// </summary>
        [DataMember(Name = "_maxPrice")]
        private decimal _maxPrice;
        [DataMember(Name = "_quantity")]
        private decimal _quantity;
        [DataMember(Name = "_summ")]
        private decimal _summ;
        [DataMember(Name = "_comment")]
        private string _comment = string.Empty;
        [DataMember(Name = "_catalogType")]
        private int _catalogType;
        [DataMember(Name = "_originCountry")]
        private string _originCountry = string.Empty;


        [DataMember(Name = "Id")]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [DataMember(Name = "ContractId")]
        public int ContractId
        {
            get { return _contractId; }
            set { _contractId = value; }
        }

        [DataMember(Name = "NamePos")]
        public string NamePos
        {
            get { return _namePos; }
            set { _namePos = value; }
        }

        [DataMember(Name = "NodeId")]
        public int NodeId
        {
            get { return _nodeId; }
            set { _nodeId = value; }
        }

        [DataMember(Name = "NodeCode")]
        public string NodeCode
        {
            get { return _nodeCode; }
            set { _nodeCode = value; }
        }

        [DataMember(Name = "NodeName")]
        public string NodeName
        {
            get { return _nodeName; }
            set { _nodeName = value; }
        }

        [DataMember(Name = "EnumId")]
        public int EnumId
        {
            get { return _enumId; }
            set { _enumId = value; }
        }

        [DataMember(Name = "EnumCode")]
        public string EnumCode
        {
            get { return _enumCode; }
            set { _enumCode = value; }
        }

        [DataMember(Name = "EnumName")]
        public string EnumName
        {
            get { return _enumName; }
            set { _enumName = value; }
        }

        [DataMember(Name = "MaxPrice")]
        public decimal MaxPrice
        {
            get { return _maxPrice; }
            set { _maxPrice = value; }
        }

        [DataMember(Name = "Quantity")]
        public decimal Quantity
        {
            get { return _quantity; }
            set { _quantity = value; }
        }

        [DataMember(Name = "Summ")]
        public decimal Summ
        {
            get { return _summ; }
            set { _summ = value; }
        }

        [DataMember(Name = "Comment")]
        public string Comment
        {
            get { return _comment; }
            set { _comment = value; }
        }

        /// <summary>
        /// Set only by the state methods and the constructors; the parameterless constructor leaves
        /// it at the enum's default value.
        /// </summary>
        [DataMember(Name = "State")]
        public UnitState State { get; private set; }

        [DataMember(Name = "CatalogType")]
        public int CatalogType
        {
            get { return _catalogType; }
            set { _catalogType = value; }
        }

        [DataMember(Name = "OriginCountry")]
        public string OriginCountry
        {
            get { return _originCountry; }
            set { _originCountry = value; }
        }

        public void Delete()
        {
            State = UnitState.Deleted;
        }

        public void SetChanged()
        {
            State = UnitState.Changed;
        }

        public void SetUnchanged()
        {
            State = UnitState.Unchanged;
        }

        public ContractPos()
        {
        }

        /// <summary>
        /// Id stays -1 until it is set. ContractsChangeId later rewrites ContractId only for
        /// positions that are still Added.
        /// </summary>
        public ContractPos(int contractId)
        {
            _contractId = contractId;
            State = UnitState.Added;
        }

        /// <summary>
        /// Reads the values in Write's order. Each read advances the shared stream, so ContractData
        /// can read the next position as soon as this constructor returns.
        /// </summary>
        public ContractPos(Stream stream)
        {
            var reader = new BinaryReader(stream);

            _id = reader.ReadInt32();
            _contractId = reader.ReadInt32();
            _namePos = reader.ReadString();

            _nodeId = reader.ReadInt32();
            _nodeCode = reader.ReadString();
            _nodeName = reader.ReadString();

            _enumId = reader.ReadInt32();
            _enumCode = reader.ReadString();
            _enumName = reader.ReadString();

            _maxPrice = reader.ReadDecimal();
            _quantity = reader.ReadDecimal();
            _summ = reader.ReadDecimal();

            _comment = reader.ReadString();

            _catalogType = reader.ReadInt32();
            // State is read as an Int32 and cast, before the origin country, as in Write.
            State = (UnitState)reader.ReadInt32();
            _originCountry = reader.ReadString();
        }

        /// <summary>
        /// Writes the same sixteen values. The writer is left undisposed so the caller's stream
        /// stays open for the next item.
        /// </summary>
        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);

            writer.Write(_id);
            writer.Write(_contractId);
            writer.Write(_namePos);

            writer.Write(_nodeId);
            writer.Write(_nodeCode);
            writer.Write(_nodeName);

            writer.Write(_enumId);
            writer.Write(_enumCode);
            writer.Write(_enumName);

            // Each decimal takes a fixed 16 bytes in BinaryWriter's format.
            writer.Write(_maxPrice);
            writer.Write(_quantity);
            writer.Write(_summ);

            writer.Write(_comment);

            writer.Write(_catalogType);
            writer.Write((int)State);
            writer.Write(_originCountry);
        }
    }
}
