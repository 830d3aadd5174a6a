/*
 * Checks the SOAP 1.1 wire shape of an authorization request. TypedMessageConverter turns the
 * typed AuthorizationRequest into a Message, and its body is read back as XML. The test expects
 * the element name in the platform namespace and the three fields as name=value pairs in
 * declaration order.
 */
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using Velvotra.Client.Operator.RTSWebService;
using Xunit;

namespace Velvotra.Tests.EtpIntegration
{
    public class RtsWebServiceMessagesTests
    {
        [Fact]
        public void Authorization_request_goes_out_as_the_Authorization_element_of_the_platform_namespace_with_its_fields_in_order()
        {
            var request = new AuthorizationRequest { Body = new AuthorizationRequestBody { indetifkey = "k", login = "operator", password = "p" } };
            var converter = TypedMessageConverter.Create(typeof(AuthorizationRequest), "http://rts-tender.ru/Authorization");

            var reader = converter.ToMessage(request, MessageVersion.Soap11).GetReaderAtBodyContents();
            // MoveToContent skips any leading whitespace, so ReadOuterXml returns the whole body
            // element.
            reader.MoveToContent();
            var body = System.Xml.Linq.XElement.Parse(reader.ReadOuterXml());

            Assert.Equal("{http://rts-tender.ru/}Authorization", body.Name.ToString());
            Assert.Equal(new[] { "indetifkey=k", "login=operator", "password=p" },
                System.Linq.Enumerable.Select(body.Elements(), x => x.Name.LocalName + "=" + x.Value));
        }
    }
}
