/*
 * Exercises CriteriaMarks in two ways: the first test reads and saves through ServerProxyCommon
 * against an AnsweringServer, while the others pass data through Read, a Write followed by the
 * stream constructor. They check the column headers, which cells a member may edit, and how a
 * member with no vote is shown.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Velvotra.Common;
using Velvotra.Common.WPF;
using Velvotra.Messages;
using Velvotra.Messages.Entities.MEF;
using Velvotra.Messages.Votings;
using Velvotra.Tests.Server;
using Xunit;

namespace Velvotra.Tests.CRF
{
    /// <summary>
    /// Строки и колонки UC_EvalutionCriteria (CriteriaMarks) над LotEvalutionCriteriasData: заявки 7 и 8, в ячейках
    /// заявок голоса членов комиссии 3 ("5") и 4 ("6").
    /// </summary>
    public class CriteriaMarkTests
    {
        [Fact]
        public void BidsReadFromServerAreNamed_AndChangedMemberVoteReachesSaveInItsBidsCell()
        {
            var data = Data(Row("1", "0", "Quality", "7", "8"));
            ServerRequest saved = null;
            // The handler returns the built data only for the read call and keeps the save
            // request, so its arguments can be inspected after the server is disposed.
            using (new AnsweringServer(r =>
            {
                if (r.Method == "SaveLotEvalutionCriteriasData")
                    saved = r;
                return r.Method == "GetLotEvalutionCriteriasData" ? data : null;
            }))
            {
                var marks = new CriteriaMarks(ServerProxyCommon.Instance.GetLotEvalutionCriteriasData(1, 2, 0, 0), null);
                // Columns run bid by bid and, within a bid, member by member: candidate name, "№"
                // and cover number, then the member id on a second line.
                Assert.Equal(new[] { "Участник 7, № 07\n3", "Участник 7, № 07\n4", "Участник 8, № 08\n3", "Участник 8, № 08\n4" },
                    marks.Columns.Select(column => column.Header));
                var mark = Assert.Single(marks);
                // Index 3 is the fourth column, bid 8 and member 4, whose stored vote is "6".
                Assert.Equal("6", mark[3]);
                mark[3] = "9";
                // The edited data reaches the server as the fifth argument of the save request,
                // which is read below as Arguments[4].
                marks.Save(1, 2, 0, 0);
            }

            var row = ((LotEvalutionCriteriasData)saved.Arguments[4])[0].CriteriaCollection[0];
            Assert.Equal("9", ((CriteriaMarkValues)row.GetValue("8")).GetValue("4"));
            // Bid 7's cell for member 4 still holds "6", so the edit touched only bid 8's cell.
            Assert.Equal("6", ((CriteriaMarkValues)row.GetValue("7")).GetValue("4"));
        }

        [Fact]
        public void CommissionVotesOnlyOnLeafCriteriaOfMarkableTypesWhereTheBidHasACell()
        {
            // CanEdit(0) asks about the first column, bid 7 and member 3; only criterion 2 (the
            // child of 1) and criterion 4 (Description) are expected to allow it.
            var marks = new CriteriaMarks(Read(Data(Row("1", "0", "Quality", "7"), Row("2", "1", "Quality", "7"), Row("3", "0", "Price", "7"),
                Row("4", "0", "Description", "7"), Row("5", "0", "Quality", "8"))), null);

            // критерий 1 имеет дочерний, критерий 3 (цена) комиссия не оценивает, у заявки 7 нет ячейки в критерии 5
            Assert.Equal(new[] { false, true, false, true, false }, marks.Select(mark => mark.CanEdit(0)));
        }

        [Fact]
        public void VotingMembersAreShownWithTheirNames_AndMemberWithoutVoteGetsZero()
        {
            // Member 5 has no vote in any cell, while member 4, who does have votes, is left out
            // of the list.
            var members = new List<ComissionMember> { new ComissionMember(3) { Name = "Иванов" }, new ComissionMember(5) { Name = "Петров" } };

            var marks = new CriteriaMarks(Read(Data(Row("1", "0", "Quality", "7"))), members);

            // член комиссии 4 не голосует на заседании
            Assert.Equal(new[] { "Участник 7, № 07\nИванов", "Участник 7, № 07\nПетров", "Участник 8, № 08\nИванов", "Участник 8, № 08\nПетров" },
                marks.Columns.Select(column => column.Header));
            // Column 0 is bid 7 and member 3, holding the stored "5"; column 1 is member 5, who
            // has no vote, and shows "0".
            Assert.Equal(new[] { "5", "0" }, new[] { marks[0][0], marks[0][1] });
        }

        private static LotEvalutionCriteriasData Data(params CriteriasCollection[] rows)
        {
            var data = new LotEvalutionCriteriasData();
            foreach (var bid in new[] { 7, 8 })
            {
                // The cover number "0" + 7 gives "07", which is the number the column headers
                // show.
                data.SetCandidateInfoCollection(bid, "Участник " + bid);
                data.SetCandidateCompCoverCollection(bid, "0" + bid);
            }
            var lot = new LotCriteriasData { LotNumber = 1, LotName = "Лот 1" };
            foreach (var row in rows)
                lot.CriteriaCollection.Add(row);
            data.Add(lot);
            return data;
        }

        private static CriteriasCollection Row(string id, string parent, string type, params string[] bids)
        {
            var row = new CriteriasCollection();
            row.SetValue("CriteriaId", id);
            row.SetValue("Parent", parent);
            row.SetValue("CriteriaName", "Критерий " + id);
            row.SetValue("CriteriaType", type);
            foreach (var bid in bids)
            {
                // Each bid gets its own cell object holding the same two votes, so an edit to one
                // bid's cell leaves the other bid's cell unchanged.
                var cell = new CriteriaMarkValues("0");
                cell.SetValue("3", "5");
                cell.SetValue("4", "6");
                row.SetValue(bid, cell);
            }
            return row;
        }

        // данные, как их читает клиент: записанные своим Write
        private static LotEvalutionCriteriasData Read(LotEvalutionCriteriasData data)
        {
            var stream = new MemoryStream();
            data.Write(stream);
            // Rewinds the stream so the constructor reads from the beginning of what Write
            // produced.
            stream.Position = 0;
            return new LotEvalutionCriteriasData(stream);
        }
    }
}
