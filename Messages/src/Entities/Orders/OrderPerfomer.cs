/*
 * Describes a possible performer of an order by id, name and post, with a selection flag and a
 * unit state, all exposed as data-contract members.
 */
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities.Orders
{
    [DataContract]
    public class OrderPerfomer
    {
        [DataMember(Name = "ID")]
        public string ID { get; set; }

        [DataMember(Name = "Name")]
        public string Name { get; set; }

        [DataMember(Name = "Post")]
        public string Post { get; set; }

        [DataMember(Name = "Selected")]
        public bool Selected { get; set; }

        [DataMember(Name = "State")]
        public UnitState State { get; set; }

        /// <summary>
        /// Copies id, name and post into a new performer that is unselected and in the Added state,
        /// so the copy counts as a new unit whatever state this one is in.
        /// </summary>
        public OrderPerfomer CloneNew()
        {
            var res = new OrderPerfomer()
            {
                ID = ID,
                Name = Name,
                Post = Post,
                Selected = false,
                State = UnitState.Added
            };

            return res;
        }
    }
}
