/*
 * Declares the one-way callback through which the duplex service pushes EncryptedReply objects to
 * clients.
 */
using System.ServiceModel;

namespace Velvotra.Transport.Contracts
{
    public interface ITransportServiceDuplexCallback
    {
        [OperationContract(IsOneWay = true)]
        void BroadcastToClient(EncryptedReply reply);
    }
}
