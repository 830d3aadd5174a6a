/*
 * Declares the duplex transport contract: the same two dispatch operations plus ImHereDuplex and
 * NotifyServer. It names ITransportServiceDuplexCallback as the channel the service uses to push
 * messages back to clients.
 */
using System.ServiceModel;

namespace Velvotra.Transport.Contracts
{
    [ServiceContract(Namespace = "ELLELIA",
                     CallbackContract = typeof(ITransportServiceDuplexCallback))]
    public interface ITransportServiceDuplex
    {
        [OperationContract]
        EncryptedReply DispatchRequest(EncryptedRequest request);

        [OperationContract]
        EncryptedReply DispatchRequestDuplex(EncryptedRequest request);

        [OperationContract]
        void ImHereDuplex(EncryptedRequest request);

        /// <summary>
        /// Because this is one-way, the caller gets no reply or fault back.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void NotifyServer(string message);
    }
}
