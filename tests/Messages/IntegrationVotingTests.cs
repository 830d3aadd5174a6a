/*
 * Covers three parts of the integration layer. A Customer and a VotingData2022 each survive a
 * Serializer round trip, and TimeMachine converts between local time and a configured server time
 * zone. The customer copy is also passed to SanityCheck, whose text names the customer by INN and
 * lists what is missing.
 */
using System;
using Velvotra.Integration;
using Velvotra.Integration.Utils;
using Velvotra.Integration.Units;
using Velvotra.Messages.Entities.Votings.Voting2022;
using ComissionMember = Velvotra.Messages.Votings.ComissionMember;
using Velvotra.Serialization;
using Xunit;

namespace Velvotra.Tests.Messages
{
    public class IntegrationVotingTests
    {
        [Fact]
        public void Customer_for_platform_survives_Serializer_round_trip_and_SanityCheck_names_gaps()
        {
            var customer = new Customer("7701000001") { FullName = "ГБУ", BankAccount = new BankAccount { BIK = "044525000" } };
            customer.LegalAddress.FullAddress = "Москва";
            customer.LegalAddress.RegionName = "Москва";
            customer.LegalAddress.RegionId = -1;
            customer.SBAST_Id = 12;

            var copy = (Customer)Serializer.Deserialize(Serializer.Serialize(customer));

            Assert.Equal(new object[] { "7701000001", "ГБУ", "Москва", -1, "044525000", 12 },
                new object[] { copy.INN, copy.FullName, copy.LegalAddress.RegionName, copy.LegalAddress.RegionId, copy.BankAccount.BIK, copy.SBAST_Id });
            string check = copy.SanityCheck();
            Assert.StartsWith("Заказчик, ИНН '7701000001'", check);
            Assert.Contains("Не задан физический адрес.", check);
            Assert.Contains("не найдено соответствие", check);
            Assert.DoesNotContain("банковский счет", check);
        }

        [Fact]
        public void Voting_members_keep_state_through_stream_and_presence_change_marks_voting_changed()
        {
            var voting = new VotingData2022 { CompId = 3 };
            voting.ComissionMembers.Add(new ComissionMember(5) { Name = "Иванов", HasVote = true });
            // ApplyChanges is called before serializing. The copy is expected to start with
            // IsChanged false, and setting one member's Present must flip it to true.
            voting.ApplyChanges();

            var copy = (VotingData2022)Serializer.Deserialize(Serializer.Serialize(voting));

            var member = Assert.Single(copy.ComissionMembers);
            Assert.Equal(new object[] { 5, "Иванов", true, false }, new object[] { member.Id, member.Name, member.HasVote, member.Present });
            Assert.False(copy.IsChanged);
            member.Present = true;
            Assert.True(copy.IsChanged);
        }

        [Fact]
        public void TimeMachine_shifts_dates_between_local_time_and_server_zone()
        {
            try
            {
                // The server zone is two hours ahead of the local base offset, so server time
                // 14:07:09 parses to local 12:07:09 and formats back as 14:07.
                TimeMachine.ServerTimeZone = TimeZoneInfo.CreateCustomTimeZone("S", TimeZoneInfo.Local.BaseUtcOffset.Add(TimeSpan.FromHours(2)), "S", "S");
                var local = TimeMachine.Parse("05-03-2021 14:07:09");
                Assert.Equal(new DateTime(2021, 3, 5, 12, 7, 9), local);
                Assert.Equal("05-03-2021 14:07", TimeMachine.ToString(local, "dd-MM-yyyy HH:mm"));
            }
            finally
            {
                // ServerTimeZone is static, so it is reset to null to leave no zone behind for
                // other tests.
                TimeMachine.ServerTimeZone = null;
            }
        }
    }
}
