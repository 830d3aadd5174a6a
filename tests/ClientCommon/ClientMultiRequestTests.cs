/*
 * Sends a batched client request through the serializer to a simulated server and back. The
 * results must be read back one per call, in the order the methods were added.
 */
using System.Collections.Generic;
using Velvotra.Common;
using Velvotra.Messages;
using Velvotra.Serialization;
using Xunit;

namespace Velvotra.Tests.ClientCommon
{
    public class ClientMultiRequestTests
    {
        [Fact]
        public void RequestsGoOverTheWireAndResultsComeBackInOrderAdded()
        {
            var factory = new ClientMultiRequestFactory();
            factory.AddRequest("GetRuntimeUserMessages", new object[] { 5, false });
            factory.AddRequest("GetCurrentUserId");

            // Сервер получает запрос, отвечает по порядку и возвращает его же.
            var onServer = (ClientMultiRequest)Serializer.Clone<object>(factory.Request);
            Assert.Equal(new[] { "GetRuntimeUserMessages", "GetCurrentUserId" }, onServer.Methods);
            Assert.Equal(new object[] { 5, false }, onServer.Arguments[0]);
            // Results are appended in the same order as the methods, because the client reads them
            // by position and not by name.
            onServer.Results.Add(new List<bool> { true });
            onServer.Results.Add("user");
            factory.Request = (ClientMultiRequest)Serializer.Clone<object>(onServer);

            // Each call to GetRequestNextValue takes the next result in sequence. The type
            // argument must match what the server stored at that position.
            Assert.Equal(new List<bool> { true }, factory.GetRequestNextValue<List<bool>>());
            Assert.Equal("user", factory.GetRequestNextValue<string>());
        }
    }
}
