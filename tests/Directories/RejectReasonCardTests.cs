/*
 * Checks that a reject reason edited on a copy, including a law taken from the additional data,
 * reaches UpdateRejectReason with all its values once the request is serialized and deserialized.
 */
using System.Data;
using Velvotra.Common.WPF.RejectReasons;
using Velvotra.Messages;
using Velvotra.Messages.Votings;
using Velvotra.Serialization;
using Xunit;

namespace Velvotra.Tests.Directories
{
    /// <summary>
    /// Карточка причины отклонения (Wnd_RejectReason): что справочник причин отправляет в UpdateRejectReason.
    /// </summary>
    public class RejectReasonCardTests
    {
        [Fact]
        public void Reason_edited_with_a_law_from_the_additional_data_reaches_UpdateRejectReason_with_its_lists_values()
        {
            var laws = new DataTable("LawOfReject");
            laws.Columns.Add("Id", typeof(int));
            laws.Columns.Add("Name");
            var selected = new RejectReason(8, "Нет лицензии", "", true, 321, RejectReasonType.CandidateAccess, 0, new LawOfReject(laws.Rows.Add(1, "п. 1 ч. 1 ст. 31")));

            // Wnd_RejectReasonsDir.OpenEditForm: карточка правит копию, выбранное в ней уходит на сервер
            RejectReason edited = ClassCopyHelper.Copy(selected);
            // The copy's type, kind, platform and law are changed; its id and description must
            // stay.
            edited.CompetitionTypeId = 322;
            edited.RejectReasonType = RejectReasonType.SecondPart;
            edited.TradePlatformId = 2;
            edited.LawOfReject = new LawOfReject(laws.Rows.Add(4, "п. 1 ч. 4 ст. 67"));
            var request = new ServerRequest("operator", null, "UpdateRejectReason", new object[] { edited });
            // The round trip through Serializer reproduces what the server receives.
            var sent = (RejectReason)((ServerRequest)Serializer.Deserialize(Serializer.Serialize(request))).Arguments[0];

            Assert.Equal(8, sent.Id);
            Assert.Equal("Нет лицензии", sent.Description);
            Assert.Equal(322, sent.CompetitionTypeId);
            Assert.Equal(RejectReasonType.SecondPart, sent.RejectReasonType);
            Assert.Equal(2, sent.TradePlatformId);
            // The law arrives with the id and name of row 4, not those of the selected reason's
            // row 1.
            Assert.Equal(4, sent.LawOfReject.Id);
            Assert.Equal("п. 1 ч. 4 ст. 67", sent.LawOfReject.Name);
        }
    }
}
