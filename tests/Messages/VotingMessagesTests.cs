/*
 * Serializer round-trip tests for commission and voting messages. They cover a session with
 * members and votes sent inside a ServerRequest, and a commission info reply holding a
 * competition, lots, session types and reasons. They also cover an array of reject reasons, a bare
 * offer extension, and the clone of a check list session. Each test compares the copy field by
 * field against the values it built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velvotra.Messages;
using Velvotra.Messages.Common;
using Velvotra.Messages.Votings;
using Velvotra.Serialization;
using Xunit;

namespace Velvotra.Tests.Messages
{
    public class VotingMessagesTests
    {
        [Fact]
        public void SaveVoting_request_carries_session_members_and_voting_results()
        {
            // The extension gets id 9, RG3 4, a comment and a status. Its Text is never set here,
            // so the expected value on the copy comes from the extension itself.
            var voting = new Voting { Name = "№1", Type = new VotingType { Id = 3 }, Extension = new OfferVotingExtension(9, 4, "цена", "REJECTED") };
            voting.Parameters.Add(new VotingParameter(2, "17"));
            // Results, ResultComments and RG3Results are keyed by member Id 5, the only member
            // added below.
            voting.Results[5] = -1;
            voting.ResultComments[5] = "цена";
            voting.RG3Results[5] = new List<int> { 4 };
            var session = new ComissionSession { Id = 8, SessionType = 2, Place = "Зал", Date = new DateTime(2021, 3, 5, 10, 0, 0) };
            session.Members.Add(new ComissionMember(5) { Name = "Иванов", Present = true, HasVote = true });
            session.Votings.Add(voting);

            var request = (ServerRequest)Serializer.Deserialize(Serializer.Serialize(
                new ServerRequest("user", "hash", "SaveVoting", new object[] { session, 2 })));

            var copy = (ComissionSession)request.Arguments[0];
            var member = copy.Members.Single();
            var vote = copy.Votings.Single();
            var extension = (OfferVotingExtension)vote.Extension;
            // IsSecretary was never set, so the default false is expected.
            Assert.Equal(new object[] { 8, 2, "Зал", session.Date, 5, "Иванов", true, true, false },
                new object[] { copy.Id, copy.SessionType, copy.Place, copy.Date, member.Id, member.Name, member.Present, member.HasVote, member.IsSecretary });
            // Parameters is looked up by the parameter id 2 given to VotingParameter, not by list
            // position.
            Assert.Equal(new object[] { "№1", 3, "17", -1, "цена", 4, 9, 4, "REJECTED", "Нет" },
                new object[] { vote.Name, vote.Type.Id, vote.Parameters[2].Value, vote.Results[5], vote.ResultComments[5], vote.RG3Results[5].Single(),
                    extension.Id, extension.RG3, extension.Status, extension.Text });
        }

        [Fact]
        public void ComissionInfo_reply_carries_competition_lots_session_types_and_reasons()
        {
            var competition = new CompetitionInfo(7, "Торги", "0001", "Active", 321, true, null, null);
            // The lot number is the second AddLot argument, 1, which is checked on the copy.
            competition.AddLot(11, 1, "Лот", 2, 1, 0);
            var info = new ComissionInfo { Competition = competition, CandidateReasons = new CandidateAccessReasonsData(), OffersReasons = new OffersReasonsData() };
            info.Members.Add(new ComissionMember(5) { Name = "Иванов", HasVote = true, IsSecretary = true });
            info.SessionTypes.Add(new ComissionSessionType { Id = 2, Session = 8 });
            // Session type 3 has no Session, which must come back as null rather than zero.
            info.SessionTypes.Add(new ComissionSessionType { Id = 3 });
            info.CandidateReasons.RG3.Add(new CandidateAccessReasonsData.RG3Class(10, "Нет документов", true, null));
            info.OffersReasons.Statuses.Add(new OffersReasonsData.StatusClass("ACCEPTED", "Принято"));

            var reply = (ServerReply)Serializer.Deserialize(Serializer.Serialize(new ServerReply(info, DateTime.Now)));

            var copy = (ComissionInfo)reply.Value;
            Assert.Equal(new object[] { 321, 1, 5, true, 8, null, 10, "ACCEPTED" },
                new object[] { copy.Competition.Type, copy.Competition.Lots.Single().Number, copy.Members.Single().Id, copy.Members.Single().IsSecretary,
                    copy.SessionTypes.Find(type => type.Id == 2).Session, copy.SessionTypes.Find(type => type.Id == 3).Session,
                    copy.CandidateReasons.RG3.Single().Id, copy.OffersReasons.Statuses.Single().Id });
        }

        [Fact]
        public void Reject_reasons_reply_carries_every_reason_though_each_closes_its_writer()
        {
            var reasons = new[]
            {
                new RejectReason(1, "Нет документов", "", true, 321, RejectReasonType.CandidateAccess, 0),
                new RejectReason(2, "Цена выше НМЦ", "", true, 321, RejectReasonType.CandidateAccess, 0)
            };

            // Both descriptions are expected back in order, so serializing one reason must not
            // stop the next from being written or read.
            var copy = (RejectReason[])((ServerReply)Serializer.Deserialize(Serializer.Serialize(new ServerReply(reasons, DateTime.Now)))).Value;

            Assert.Equal(new[] { "Нет документов", "Цена выше НМЦ" }, copy.Select(reason => reason.Description));
        }

        [Fact]
        public void Offer_extension_without_comment_or_status_is_serialized()
        {
            // A null comment and a null status are expected back as empty strings.
            var copy = Serializer.Clone(new OfferVotingExtension(9, 4, null, null));

            Assert.Equal(new object[] { 9, 4, "", "" }, new object[] { copy.Id, copy.RG3, copy.RG3Comment, copy.Status });
        }

        [Fact]
        public void Check_list_session_clone_is_edited_apart_from_the_session()
        {
            var session = new CheckListDocumentComissionSession { CheckListDocComissionSession_Id = 4 };
            session.VoitingResults.Add(new CheckListDocumentVoitingResult { CheckListWorkGroup_Id = 1, IsPresent = true });

            // Given one extra work group, the clone is expected to hold two results, one more than
            // the source.
            var clone = session.Clone(new List<CheckListWorkGroup> { new CheckListWorkGroup { CheckListWorkGroup_Id = 2 } });
            // Editing the clone's result must leave the source session's result unchanged, so the
            // results are copied, not shared.
            clone.VoitingResults[0].Yes = true;

            Assert.Equal(2, clone.VoitingResults.Count);
            Assert.False(session.VoitingResults.Single().Yes);
        }
    }
}
