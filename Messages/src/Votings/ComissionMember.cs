/*
 * Represents a commission member at a session, tracked as a data row whose state travels with it
 * in the binary record. Both Read overloads end in Read(BinaryReader), and both Write overloads
 * end in Write(BinaryWriter). These two methods keep the same field order, with the row state
 * first.
 */
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Messages.Entities;

namespace Velvotra.Messages.Votings
{
    //член комиссии на заседании (Velvotra.Integration.Units.ComissionMember - другой класс, для выгрузки состава комиссии)
    [DataContract]
    public class ComissionMember : BaseDataClass
    {
        //Id члена рабочей группы конкурса
        [DataMember(Name = "Id")]
        public int Id { get; private set; }

        [DataMember(Name = "Name")]
        public string Name { get; set; }

        //присутствует на заседании
        private bool _present;
        [DataMember(Name = "Present")]
        public bool Present
        {
            get { return _present; }
            set
            {
                SetState(_present, value);
                _present = value;
            }
        }

        //имеет право голоса
        [DataMember(Name = "HasVote")]
        public bool HasVote { get; set; }

        //секретарь комиссии
        [DataMember(Name = "IsSecretary")]
        public bool IsSecretary { get; set; }

        //должность и группа должностей (окно комиссии оператора)
        public string Post { get; set; }

        /// <summary>
        /// Post and PostGroup are neither data members nor part of the binary record, so any round
        /// trip loses them.
        /// </summary>
        public string PostGroup { get; set; }

        public ComissionMember()
        {
        }

        public ComissionMember(int id)
        {
            Id = id;
        }

        public ComissionMember(BinaryReader br)
        {
            Read(br);
        }

        public override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            Read(_reader);
        }

        //порядок полей тот же, что пишет Write; состояние строки - первым, присваивается последним
        public override void Read(BinaryReader br)
        {
            var rowState = (System.Data.DataRowState)br.ReadInt32();
            Id = br.ReadInt32();
            Name = br.ReadString();
            Present = br.ReadBoolean();
            HasVote = br.ReadBoolean();
            IsSecretary = br.ReadBoolean();
            // The state is assigned last because setting Present goes through SetState, so the
            // state read from the stream replaces anything that setter left behind.
            RowState = rowState;
        }

        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            Write(_writer);
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write((int)_rowState);
            bw.Write(Id);
            // A null Name is written as an empty string, so it comes back empty, not null.
            bw.Write(Name ?? string.Empty);
            bw.Write(Present);
            bw.Write(HasVote);
            bw.Write(IsSecretary);
        }
    }
}
