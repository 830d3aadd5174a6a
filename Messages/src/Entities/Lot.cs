using System.Runtime.Serialization;
using System.IO;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Lot of a purchase with its request statistics.
    /// </summary>
    [DataContract]
    public class Lot : ISerializable
    {
        [DataMember(Name = "_id")]
        int _id;

        /// <summary>
        /// Порядковый номер лота в операции
        /// </summary>
        [DataMember]
        int _number;

        [DataMember(Name = "_name")]
        string _name;

        [DataMember(Name = "_summ")]
        decimal _summ;

        [DataMember(Name = "_totalRequests")]
        int _totalRequests;

        [DataMember(Name = "_acceptedRequests")]
        int _acceptedRequests;

        [DataMember(Name = "_allRejected")]
        int _allRejected;

        /// <summary>Идентификатор лота</summary>
        [DataMember(Name = "Id")]
        public int Id { get { return _id; } set { _id = value; } }

        /// <summary>
        /// Наименование лота
        /// </summary>
        [DataMember(Name = "Name")]
        public string Name { get { return _name; } set { _name = value; } }

        /// <summary>
        /// Порядковый номер лота в операции
        /// </summary>
        [DataMember(Name = "Number")]
        public int Number { get { return _number; } set { _number = value; } }

        /// <summary>Сумма последнего изменения, лота или операции. (Для обычного отображения списка операций не используется)</summary>
        [DataMember(Name = "Summ")]
        public decimal Summ { get { return _summ; } set { _summ = value; } }

        /// <summary>Всего поступило заявок на данный лот. <br />(Для обычного списка операций не используется)</summary>
        [DataMember(Name = "TotalRequests")]
        public int TotalRequests { get { return _totalRequests; } set { _totalRequests = value; } }
        
        /// <summary>Зарегистрировано заявок на участие в данном лоте (было принято заявок). <br />(Для обычного списка операций не используется)</summary>
        [DataMember(Name = "AcceptedRequests")]
        public int AcceptedRequests { get { return _acceptedRequests; } set { _acceptedRequests = value; } }

        /// <summary>Всего отклонено заявок по данному лоту. <br />(Для обычного списка операций не используется)</summary>
        [DataMember(Name = "AllRejected")]
        public int AllRejected { get { return _allRejected; } set { _allRejected = value; } }

        public Lot(int id, string name)
        {
            _id = id;
            _name = name;
        }

        /// <summary>
        /// Chains to the reader overload so that a caller already holding a BinaryReader can read
        /// several lots from one reader.
        /// </summary>
        public Lot(Stream stream) : this(new BinaryReader(stream)) { }

        public Lot(BinaryReader br)
        {
            _id = br.ReadInt32();
            // The name comes before the number on the wire, which differs from the order of the
            // field declarations.
            _name = br.ReadString();
            _number = br.ReadInt32();
            _summ = br.ReadDecimal();
            _totalRequests = br.ReadInt32();
            _acceptedRequests = br.ReadInt32();
            _allRejected = br.ReadInt32();
        }

        public void Write(System.IO.Stream stream)
        {
            // The writer is neither flushed nor disposed; BinaryWriter over a stream writes
            // straight through, so nothing is lost.
            Write(new BinaryWriter(stream));
        }

        public void Write(System.IO.BinaryWriter writer)
        {
            writer.Write(_id);
            // A null name throws, and the (id, name) constructor does not guard against it.
            writer.Write(_name);
            writer.Write(_number);
            writer.Write(_summ);
            writer.Write(_totalRequests);
            writer.Write(_acceptedRequests);
            writer.Write(_allRejected);
        }

        

    }
}
