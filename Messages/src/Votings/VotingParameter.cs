/*
 * Carries one voting parameter, an id with a string value, and writes it to or reads it from a
 * binary stream in id-then-value order.
 */
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Votings
{
    //хранит информацию об одном параметре голосования
    [DataContract]
    public class VotingParameter : Velvotra.Serialization.ISelfSerializable
    {
        //Id параметра голосования
        [DataMember(Name = "Id")]
        public int Id { get; private set; }
        //Значение параметра голосавания
        [DataMember(Name = "Value")]
        public string Value { get; set; }
        
        //конструктор
        public VotingParameter(int id, string value)
        {
            Id = id;
            Value = value;
        }

        /// <summary>
        /// Equality and hash use Id alone, so two parameters with the same Id but different values
        /// count as equal, and a hash set keeps only the first.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is VotingParameter && ((VotingParameter)obj).Id == Id;
        }

        public override int GetHashCode()
        {
            return Id;
        }

        public VotingParameter(BinaryReader br)
        {
            Id = br.ReadInt32();
            Value = br.ReadString();
        }

        /// <summary>
        /// BinaryWriter.Write(string) throws on null, so Value must be set before writing.
        /// </summary>
        public void Write(BinaryWriter bw)
        {
            bw.Write(Id);
            bw.Write(Value);
        }
    }
}
