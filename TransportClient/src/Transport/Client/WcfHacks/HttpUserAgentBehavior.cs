/*
 * Stamps every outgoing WCF client request with a User-Agent header naming the running program and
 * its version. Once added to an endpoint's behaviors, ApplyClientBehavior registers the object as
 * a message inspector on the client runtime. After that, BeforeSendRequest runs before each send
 * and writes the header into the message's HTTP request property; the other interface members do
 * nothing.
 */
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace Velvotra.Transport.Client.WcfHacks
{
    /// <summary>
    /// Добавляет к каждому HTTP-запросу клиента заголовок User-Agent (имя и версия программы).
    /// </summary>
    public class HttpUserAgentBehavior : IEndpointBehavior, IClientMessageInspector
    {
        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            clientRuntime.MessageInspectors.Add(this);
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }

        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            HttpRequestMessageProperty property;
            // An HTTP property already on the message is reused, so headers set earlier are kept;
            // only when none exists is a new one added.
            if (request.Properties.ContainsKey(HttpRequestMessageProperty.Name))
            {
                property = (HttpRequestMessageProperty)request.Properties[HttpRequestMessageProperty.Name];
            }
            else
            {
                property = new HttpRequestMessageProperty();
                request.Properties.Add(HttpRequestMessageProperty.Name, property);
            }

            // Without an entry assembly, as when hosted from unmanaged code, the name and version
            // come from this library's own assembly instead.
            AssemblyName name = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName();
            property.Headers["User-Agent"] = string.Format("{0}/{1}", name.Name, name.Version);
            return null;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
        }
    }
}
