/*
 * Holds an id, name and description as untyped values for data-contract serialization, plus a
 * derived integer view of the id.
 */
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities.Contracts.WPF
{
    /// <summary>
    /// Класс для представления значения id, name и description доп параметров.
    /// </summary>
    [DataContract]
    public class AdditionalDataItemClass
    {
        [DataMember(Name = "Id")]
        public object Id { get; set; }
        [DataMember(Name = "GetIntId")]
        public int GetIntId
        {
            get
            {
                // Null Id or non-numeric text yields 0, since TryParse sets result to 0 on
                // failure: Id "42" gives 42, "abc" gives 0.
                int.TryParse(Id?.ToString(), out int result);
                return result;
            }
            // Any assignment is discarded, so the value always comes from Id.
            private set { }
        }
        [DataMember(Name = "Name")]
        public object Name { get; set; }
        [DataMember(Name = "Description")]
        public object Description { get; set; }
    }
}
