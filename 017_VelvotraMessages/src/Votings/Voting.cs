using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Votings
{
    //одно голосование комиссии (по заявке, лоту или критерию) с голосами её членов
    [DataContract]
    public class Voting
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
