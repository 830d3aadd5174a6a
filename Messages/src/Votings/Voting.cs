using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages.Votings
{
    //одно голосование комиссии (по заявке, лоту или критерию) с голосами её членов
    [DataContract]
    public class Voting : ISerializable
    {
        //название голосования (номер заявки, лота или критерия)
        [DataMember(Name = "Name")]
        public string Name { get; set; }

        //тип процедуры голосования
        [DataMember(Name = "Type")]
        public VotingType Type { get; set; }

        //параметры голосования по их Id
        [DataMember(Name = "Parameters")]
        public VotingParameterCollection Parameters { get; set; } = new VotingParameterCollection();

        //голоса членов комиссии по их Id: 1 - за, -1 - против, 0 - не голосовал
        [DataMember(Name = "Results")]
        public Dictionary<int, int> Results { get; set; } = new Dictionary<int, int>();

        //комментарии членов комиссии к голосу
        [DataMember(Name = "ResultComments")]
        public Dictionary<int, string> ResultComments { get; set; } = new Dictionary<int, string>();

        //причины отказа, выбранные членами комиссии
        [DataMember(Name = "RG3Results")]
        public Dictionary<int, List<int>> RG3Results { get; set; } = new Dictionary<int, List<int>>();

        //итог голосования (допуск заявки, статус предложения)
        [DataMember(Name = "Extension")]
        public VotingExtensionBase Extension { get; set; }

        public Voting()
        {
        }

        //порядок полей тот же, что пишет Write; параметры пишут себя сами, словари и итог читает Serializer
        public Voting(Stream stream)
        {
            var br = new BinaryReader(stream);
            Name = br.ReadNullableString();
            if (br.ReadBoolean())
                Type = new VotingType { Id = br.ReadInt32() };
            var count = br.ReadInt32();
            for (var i = 0; i < count; i++)
                Parameters.Add(new VotingParameter(br));
            Results = (Dictionary<int, int>)Serializer.Deserialize(br);
            ResultComments = (Dictionary<int, string>)Serializer.Deserialize(br);
            RG3Results = (Dictionary<int, List<int>>)Serializer.Deserialize(br);
            Extension = (VotingExtensionBase)Serializer.Deserialize(br);
        }

        public void Write(Stream stream)
        {
            var bw = new BinaryWriter(stream);
            bw.WriteNullable(Name);
            bw.Write(Type != null);
            if (Type != null)
                bw.Write(Type.Id);
            bw.Write(Parameters.Count);
            foreach (var parameter in Parameters)
                parameter.Write(bw);
            Serializer.Serialize(Results, bw);
            Serializer.Serialize(ResultComments, bw);
            Serializer.Serialize(RG3Results, bw);
            Serializer.Serialize(Extension, bw);
        }

        //в списках голосование показывается своим названием
        public override string ToString()
        {
            return Name;
        }
    }

    //тип процедуры голосования
    [DataContract]
    public class VotingType
    {
        [DataMember(Name = "Id")]
        public int Id { get; set; }
    }

    //параметры голосования, доступные по Id параметра
    public class VotingParameterCollection : KeyedCollection<int, VotingParameter>
    {
        protected override int GetKeyForItem(VotingParameter item)
        {
            return item.Id;
        }
    }
}
