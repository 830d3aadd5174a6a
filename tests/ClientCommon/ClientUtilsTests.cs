/*
 * Covers two ClientUtils helpers. InvokeFileSending splits a file by the FilePartLength parameter
 * and sends it to an in-process answering server. UpdateDataSet must keep rows that were deleted
 * on the client. Parameters.Instance is replaced for the test and restored in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Velvotra.Common;
using Velvotra.Messages;
using Velvotra.Tests.Server;
using Xunit;

namespace Velvotra.Tests.ClientCommon
{
    /// <summary>
    /// Tests that replace the global Parameters.Instance share this collection, so they never run
    /// at the same time.
    /// </summary>
    [Collection("Parameters")]
    public class ClientUtilsTests : IDisposable
    {
        /// <summary>
        /// Captured before any test changes it; it is null when Parameters was never initialised.
        /// </summary>
        private readonly Parameters _saved = Parameters.IsInitialized ? Parameters.Instance : null;
        private readonly string _file = Path.Combine(Path.GetTempPath(), "client-utils-" + Guid.NewGuid() + ".pdf");

        public void Dispose()
        {
            Parameters.Instance = _saved;
            File.Delete(_file);
        }

        // A file of exactly two parts is announced as two parts, and two parts are sent.
        [Fact]
        public void FileOfExactlyTwoPartsIsAnnouncedAsTwoParts()
        {
            var parameters = new Parameters();
            // A 2000-byte file with 1000-byte parts divides exactly: 2000 / 1000 = 2 parts and no
            // empty third part. A single attempt means a failed send is not retried.
            parameters.AddParameter("FilePartLength", "1000");
            parameters.AddParameter("FilePartSendingAttempts", "1");
            Parameters.Instance = parameters;
            File.WriteAllBytes(_file, new byte[2000]);
            var requests = new List<ServerRequest>();

            // The answering server records each request. It replies with a Guid, the upload id, to
            // SendDocumentFirstPart and with true to every other method.
            using (new AnsweringServer(r => { requests.Add(r); return r.Method == "SendDocumentFirstPart" ? (object)Guid.NewGuid() : true; }))
            using (var bar = new FileDownloadStateBar())
                Assert.NotNull(ClientUtils.InvokeFileSending(_file, "Doc", bar));

            Assert.Equal(2, requests.Count);
            // The first request carries the announced part count as its fourth argument.
            Assert.Equal(2, requests[0].Arguments[3]);
        }

        // Two deleted rows side by side both stay deleted after the update.
        [Fact]
        public void UpdateKeepsTwoNeighbouringDeletedRowsDeleted()
        {
            var client = new DataSet();
            var table = client.Tables.Add("T");
            table.Columns.Add("Id", typeof(int));
            for (int i = 1; i <= 3; i++)
                table.Rows.Add(i);
            // AcceptChanges marks all three rows Unchanged, so the two Delete calls that follow
            // leave them in the Deleted state.
            client.AcceptChanges();
            table.Rows[0].Delete();
            table.Rows[1].Delete();

            // An empty server DataSet brings no rows back, so only rows the client did not delete
            // should remain.
            ClientUtils.UpdateDataSet(client, new DataSet());

            Assert.Equal(3, (int)Assert.Single(table.Rows.Cast<DataRow>())["Id"]);
        }
    }
}
