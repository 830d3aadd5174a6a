// Written from its caller LotParametersEditForm (declared nowhere in the first commit).
using System.Runtime.Serialization;

namespace Velvotra.Messages
{
    /// <summary>
    /// Узел классификатора ОКДП: код и описание
    /// </summary>
    [DataContract]
    public class OKDPNode
    {
        [DataMember(Name = "Code")]
        public string Code { get; set; }

        [DataMember(Name = "Description")]
        public string Description { get; set; }
    }
}
