/*
 * Tests that OrderDocumentService.DownloadDocument returns an empty path, and writes no file at
 * the target, when one part of a two-part download comes back null. Dispose deletes the target
 * path in case a file was written.
 */
using System;
using System.IO;
using Velvotra.Common;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Service;
using Velvotra.Messages.Orders;
using Velvotra.Tests.Server;
using Xunit;

namespace Velvotra.Tests.OrderMaster
{
    public class OrderDocumentServiceTests : IDisposable
    {
        private readonly string _file = Path.Combine(Path.GetTempPath(), "order-download-" + Guid.NewGuid() + ".pdf");

        public void Dispose() => File.Delete(_file);

        [Fact]
        public void A_download_with_a_missing_part_gives_no_file()
        {
            var info = new DownloadFileInfo();
            info.Parts.Add(new DownloadFileInfo());
            info.Parts.Add(new DownloadFileInfo());
            string path;
            // The file info lists two parts; the part request whose Arguments[1] is 0 gets two
            // bytes, and any other index, here the second part, gets null.
            using (new AnsweringServer(r => r.Method == "GetOrderDocumentFileInfo" ? info : (int)r.Arguments[1] == 0 ? new byte[] { 1, 2 } : null))
                path = new OrderDocumentService(0, null).DownloadDocument(new OrderDocument { Id = 5 }, _file);

            Assert.Equal(string.Empty, path);
            Assert.False(File.Exists(_file));
        }
    }
}
