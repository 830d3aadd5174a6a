/*
 * Tests how MasterOrderService.SendFiles uploads an order's documents, with the requests answered
 * by the delegate given to AnsweringServer. The constructor installs a new Parameters with a part
 * length of 1000 and one sending attempt, and writes a 2000-byte temp file. Dispose restores the
 * previous Parameters and deletes the file, so each test starts from the same settings and file.
 * As the assertions read it, SendFiles returns true when sending failed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Velvotra.Common;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Service;
using Velvotra.Common.WPF;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Orders;
using Velvotra.Tests.Server;
using Xunit;

namespace Velvotra.Tests.OrderMaster
{
    /// <summary>
    /// Tests that replace the global Parameters.Instance share this xUnit collection, so xUnit does
    /// not run them in parallel with each other.
    /// </summary>
    [Collection("Parameters")]
    public class MasterOrderFilesTests : IDisposable
    {
        /// <summary>
        /// Null when no Parameters existed yet; Dispose puts back whatever was here.
        /// </summary>
        private readonly Parameters _saved = Parameters.IsInitialized ? Parameters.Instance : null;
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own file name.
        /// </summary>
        private readonly string _file = Path.Combine(Path.GetTempPath(), "order-doc-" + Guid.NewGuid() + ".pdf");

        public MasterOrderFilesTests()
        {
            var parameters = new Parameters();
            parameters.AddParameter("FilePartLength", "1000");
            parameters.AddParameter("FilePartSendingAttempts", "1");
            Parameters.Instance = parameters;
            // With FilePartLength 1000, these 2000 zero bytes split into exactly two parts: 2000 /
            // 1000 = 2.
            File.WriteAllBytes(_file, new byte[2000]);
        }

        public void Dispose()
        {
            Parameters.Instance = _saved;
            File.Delete(_file);
        }

        private FullOrderData OrderWithDocument()
        {
            var order = new FullOrderData();
            order.Documents.Add(new OrderDocument("Техзадание", _file, "ТЗ") { SourceAddress = _file });
            return order;
        }

        [Fact]
        public void A_file_of_two_whole_parts_is_announced_and_sent_as_two_parts()
        {
            var requests = new List<ServerRequest>();
            bool failed;
            // The first-part request is answered with a fresh Guid, and every other request with
            // true.
            using (new AnsweringServer(r => { requests.Add(r); return r.Method == "SendDocumentFirstPart" ? (object)Guid.NewGuid() : true; }))
                failed = new MasterOrderService().SendFiles(new ConcurrentQueue<IHasFile>(), OrderWithDocument());

            Assert.False(failed);
            Assert.Equal(new[] { "SendDocumentFirstPart", "SendDocumentPart" }, requests.Select(r => r.Method).ToArray());
            // The first request's fourth argument is expected to be the part count: 2000 / 1000 =
            // 2.
            Assert.Equal(2, requests[0].Arguments[3]);
        }

        [Fact]
        public void A_document_the_server_does_not_take_is_reported_as_an_error()
        {
            FullOrderData order = OrderWithDocument();
            bool failed;
            using (new AnsweringServer(r => null))
                failed = new MasterOrderService().SendFiles(new ConcurrentQueue<IHasFile>(), order);

            Assert.True(failed);
            // A refused upload leaves the document without a TempFileGuid.
            Assert.Null(order.Documents[0].TempFileGuid);
        }
    }
}
