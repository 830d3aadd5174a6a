/*
 * Tests PlanStaticMethod.SendPlanDocuments with a 5-byte temp file, a part length of 1000 and two
 * sending attempts. The first test expects only the document that is neither loaded nor already
 * holding a TempFileGuid to be uploaded. That upload is a single SendDocumentFirstPart request,
 * the document takes the Guid the server answers, and the source file stays on disk. The second
 * test expects a null answer to end in an exception whose message contains the file path, with no
 * TempFileGuid set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Velvotra.Client.Operator.WPF.Planning;
using Velvotra.Common;
using Velvotra.Messages;
using Velvotra.Messages.Entities.Plan;
using Velvotra.Tests.Server;
using Xunit;

namespace Velvotra.Tests.Planning
{
    [Collection("Parameters")]
    public class PlanDocumentsSendingTests : IDisposable
    {
        private readonly Parameters _saved = Parameters.IsInitialized ? Parameters.Instance : null;
        private readonly string _file = Path.Combine(Path.GetTempPath(), "plan-doc-" + Guid.NewGuid() + ".pdf");

        public PlanDocumentsSendingTests()
        {
            var parameters = new Parameters();
            parameters.AddParameter("FilePartLength", "1000");
            parameters.AddParameter("FilePartSendingAttempts", "2");
            Parameters.Instance = parameters;
            File.WriteAllBytes(_file, new byte[] { 1, 2, 3, 4, 5 });
        }

        public void Dispose()
        {
            Parameters.Instance = _saved;
            File.Delete(_file);
        }

        [Fact]
        public void An_added_document_s_file_goes_up_by_SendDocumentFirstPart_and_the_document_takes_its_temp_guid()
        {
            // Already loaded, so no request is expected for it.
            var loaded = new PlanDocument { SourceAddress = _file, IsFileLoaded = true };
            // Already holds a temp Guid from an earlier send, so it is skipped as well.
            var sentBefore = new PlanDocument { SourceAddress = _file, TempFileGuid = Guid.NewGuid() };
            var added = new PlanDocument { SourceAddress = _file };
            var data = new SimplePlanPosData { PlanDocuments = new List<PlanDocument> { loaded, sentBefore, added } };
            var tempGuid = Guid.NewGuid();
            var requests = new List<ServerRequest>();

            // Every request is answered with tempGuid.
            using (new AnsweringServer(r => { requests.Add(r); return tempGuid; }))
                PlanStaticMethod.SendPlanDocuments(data, progress => { });

            // Exactly one request for three documents: only the added one is sent.
            var request = Assert.Single(requests);
            Assert.Equal("SendDocumentFirstPart", request.Method);
            Assert.Equal("PlanDocument", request.Arguments[0]);
            // The name sent to the server is the file name with ".tmp" appended.
            Assert.Equal(Path.GetFileName(_file) + ".tmp", request.Arguments[1]);
            // Five bytes fit in one 1000-byte part, so the whole file goes in the first request
            // and no SendDocumentPart follows.
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, request.Arguments[2]);
            Assert.Equal(tempGuid, added.TempFileGuid);
            Assert.Null(loaded.TempFileGuid);
            Assert.True(File.Exists(_file));
        }

        [Fact]
        public void A_file_the_server_does_not_take_fails_with_its_path_and_leaves_no_temp_guid()
        {
            var added = new PlanDocument { SourceAddress = _file };
            var data = new SimplePlanPosData { PlanDocuments = new List<PlanDocument> { added } };

            Exception error;
            // Record.Exception returns the exception thrown, or null if none was thrown.
            using (new AnsweringServer(r => null))
                error = Record.Exception(() => PlanStaticMethod.SendPlanDocuments(data, progress => { }));

            Assert.Contains(_file, error.Message);
            Assert.Null(added.TempFileGuid);
        }
    }
}
