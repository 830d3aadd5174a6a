/*
 * Passes an accreditation document request through serialization and back. The temp file GUID and
 * the document name must survive the trip, while the local file path comes back null.
 */
using System;
using Velvotra.Messages;
using Velvotra.Messages.CandidateDocuments;
using Velvotra.Serialization;
using Xunit;

namespace Velvotra.Tests.ServerProxyMore
{
    public class AccreditationDocumentsTests
    {
        [Fact]
        public void SaveAccreditationDocuments_request_carries_new_file_guid_and_keeps_local_path_at_client()
        {
            var guid = Guid.NewGuid();
            var doc = new AccreditationDocumentsInfo { CandidateId = 3, DocumentName = "Устав", DateAdd = new DateTime(2026, 1, 2), Actual = true, TempFileGuid = guid, FilePath = @"C:\tmp\Устав.pdf" };
            var request = new ServerRequest("operator", null, "SaveAccreditationDocuments", new object[] { new[] { doc } });

            // Arguments[0] holds the document array, so the first element of that array is the
            // copy of the document that was sent.
            var copy = ((AccreditationDocumentsInfo[])((ServerRequest)Serializer.Deserialize(Serializer.Serialize(request))).Arguments[0])[0];

            Assert.Equal(guid, copy.TempFileGuid);
            // DateSetUnactual was never set on the source, so it stays null after the round trip.
            Assert.Null(copy.DateSetUnactual);
            Assert.Null(copy.FilePath);
            Assert.Equal("Устав", copy.DocumentName);
        }
    }
}
