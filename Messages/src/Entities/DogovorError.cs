/*
 * Describes one error entry for a contract: an id, text, a weight, a code and name pair, and a
 * sum, with the pair also exposed as a single formatted string. It travels either through
 * data-contract members or through a binary layout, where the Stream constructor reads fields in
 * the order Write writes them.
 */
using Velvotra.Serialization;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class DogovorError:ISerializable
    {
        [DataMember(Name = "Id")]
        public int Id { get; set; }

        [DataMember(Name = "Text")]
        public string Text { get; set; }

        [DataMember(Name = "Weight")]
        public int Weight { get; set; }
        
        [DataMember(Name = "ForIdenticalPlaceNamesCode")]
        public int ForIdenticalPlaceNamesCode { get; set; }

        [DataMember(Name = "ForIdenticalPlaceNamesName")]
        public string ForIdenticalPlaceNamesName { get; set; }

        [DataMember(Name = "Summ")]
        public decimal Summ { get; set; }

        /// <summary>
        /// Built from code and name, e.g. code 12 and name North give "[12] North"; the empty
        /// private setter lets deserialization accept the member while discarding its value.
        /// </summary>
        [DataMember(Name = "ForIdenticalPlaceNames")]
        public string ForIdenticalPlaceNames
        {
            get
            {
                return string.Format("[{0}] {1}", ForIdenticalPlaceNamesCode.ToString(), ForIdenticalPlaceNamesName);
            }
            private set { }
        }


        public DogovorError()
        {

        }
        
        public DogovorError(int id, string text, int weight, int code, string name, decimal sum) 
        {            
            Id = id;
            Text = text;
            Weight = weight;
            ForIdenticalPlaceNamesCode = code;
            ForIdenticalPlaceNamesName = name;
            Summ = sum;
        }

        /// <summary>
        /// Reads int, string, int, int, string, decimal, matching the order in Write.
        /// </summary>
        public DogovorError(Stream stream)
        {
            BinaryReader sr = new BinaryReader(stream);
            Id = sr.ReadInt32();
            Text = sr.ReadString();
            Weight = sr.ReadInt32();
            ForIdenticalPlaceNamesCode = sr.ReadInt32();
            ForIdenticalPlaceNamesName = sr.ReadString();
            Summ = sr.ReadDecimal();
        }

        /// <summary>
        /// Text and ForIdenticalPlaceNamesName have no default, so after the parameterless
        /// constructor they are null and BinaryWriter.Write(string) throws; they must be assigned
        /// before writing.
        /// </summary>
        public void Write(Stream stream)
        {
            BinaryWriter sw = new BinaryWriter(stream);
            sw.Write(Id);
            sw.Write(Text);
            sw.Write(Weight);
            sw.Write(ForIdenticalPlaceNamesCode);
            sw.Write(ForIdenticalPlaceNamesName);
            sw.Write(Summ);
        }
    }
}
