/*
 * Carries a list of preliminary orders together with an owner list, serialized as two collections
 * in the same order by the stream constructor and Write. ApplyChanges forwards only to the orders,
 * never to the owners.
 */
using Velvotra.Common;
using Velvotra.Messages.Entities.Plan;
using System.Collections.Generic;
using System.IO;

namespace Velvotra.Messages.Entities.PreliminaryOrders
{
    public class PreliminaryOrderRegistrationData : BaseDirectories
    {
        public List<PreliminaryOrder> RegistrationOrders { get; set; }
        public List<MyItems> Owners { get; set; }

        /// <summary>
        /// Both lists start empty so Write and ApplyChanges work on a fresh instance.
        /// </summary>
        public PreliminaryOrderRegistrationData()
        {
            RegistrationOrders = RegistrationOrders ?? new List<PreliminaryOrder>();
            Owners = Owners ?? new List<MyItems>();
         }

        public PreliminaryOrderRegistrationData(Stream stream)
        {
            _reader = _reader ?? new BinaryReader(stream);
            RegistrationOrders = GetCollectionFromStream<PreliminaryOrder>(stream);
            Owners = GetCollectionFromStream<MyItems>(stream);
        }

        public override void Write(Stream stream)
        {
            _writer = _writer ?? new BinaryWriter(stream);
            SetCollectionToStream(RegistrationOrders, stream);
            SetCollectionToStream(Owners, stream);
        }

        public void ApplyChanges()
        {
            foreach(PreliminaryOrder order in RegistrationOrders)
            {
                order.ApplyChanges();
            }
        }
    }
}
