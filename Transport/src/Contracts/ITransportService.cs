/*
 * Declares a request/reply service contract whose two operations each take an EncryptedRequest and
 * return an EncryptedReply.
 */
using System.ServiceModel;

namespace Velvotra.Transport.Contracts
{
    [ServiceContract(Namespace = "ELLELIA")]
    public interface ITransportService
    {
        [OperationContract]
        EncryptedReply DispatchRequest(EncryptedRequest request);

        [OperationContract]
        EncryptedReply DispatchRequestDuplex(EncryptedRequest request);
    }
}
