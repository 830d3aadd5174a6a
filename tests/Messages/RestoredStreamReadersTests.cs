/*
 * Stream round-trip tests for cover directories, orders and candidate covers. Each object writes
 * itself to a MemoryStream, and a stream constructor reads it back. Where the reader must stop
 * exactly at the stream length, reads and writes must handle the same fields in the same order.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Velvotra.Messages.Covers;
using Velvotra.Messages.Covers2022;
using Velvotra.Messages.Entities.Plan.Plan2014;
using Velvotra.Messages.Orders;
using Velvotra.Messages.Votings;
using Xunit;

namespace Velvotra.Tests.Messages
{
    public class RestoredStreamReadersTests
    {
        [Fact]
        public void Cover_directories_read_offer_reasons_after_the_lists_and_before_order_reasons()
        {
            var directories = new CandidateCoverDirectories();
            // One reason is added with a null comment, plus one status; the comment is expected
            // back as an empty string.
            directories.OffersReasonsData.RG3.Add(new OffersReasonsData.RG3Class(7, "Не соответствует", true, null));
            directories.OffersReasonsData.Statuses.Add(new OffersReasonsData.StatusClass("REJECTED", "Отклонено"));
            var stream = new MemoryStream();
            directories.Write(stream);
            stream.Position = 0;

            var copy = new CandidateCoverDirectories(stream);

            var reason = Assert.Single(copy.OffersReasonsData.RG3);
            Assert.Equal(new object[] { 7, "Не соответствует", true, "" }, new object[] { reason.Id, reason.Description, reason.RequiredComment, reason.Comment });
            Assert.Equal("REJECTED", Assert.Single(copy.OffersReasonsData.Statuses).Id);
            Assert.Equal(stream.Length, stream.Position);
        }

        [Fact]
        public void Order_keeps_its_unused_plan_rows_through_the_stream()
        {
            var row = new MemoryStream();
            // A PlanningPosition with Id 12 is written and read back as a PlanPosition, the row
            // type that UnusedPlan holds.
            new PlanningPosition(12, 3, null, 150m).Write(row);
            row.Position = 0;
            var order = new Order();
            order.UnusedPlan.Add(new PlanPosition(row));
            var stream = new MemoryStream();
            order.Write(stream);
            stream.Position = 0;

            var copy = new Order(stream);

            Assert.Equal(new[] { 12 }, copy.UnusedPlan.Select(p => p.Id).ToArray());
            Assert.Equal(stream.Length, stream.Position);
        }

        [Fact]
        public void Cover_without_registry_number_keeps_its_original_refusal_reasons_through_two_stream_trips()
        {
            var cover = new CandidateCover(5, null, null, "", null, false, null, 3, "ООО Ромашка", "Москва", true, 0, null, 0m,
                null, 0, null, 0, null, null, null, new List<object> { 2 });

            // The cover is written and read twice, so the refusal reasons must survive re-reading
            // a cover that was itself read from a stream.
            var again = new CandidateCover(Written(new CandidateCover(Written(cover))));

            Assert.Equal(new object[] { 2 }, (List<object>)again.RefusalReasons);
            // Reasons read from a stream count as original, not as edited.
            Assert.False(again.RefusalReasonsChanged);
        }

        [Fact]
        public void Cover_with_rating_stage_and_resume_reads_back_unchanged()
        {
            var cover = new CandidateCover(5, "7", null, "R-1", null, false, null, 3, "ООО Ромашка", "Москва", true, 0, "Допущен", 0m,
                null, 0, null, 4, new System.DateTime(2015, 3, 1), null, new List<object> { 1 }) { StageId = 2 };
            // AcceptChanges clears pending edits, so a fresh read of the written cover must report
            // none either.
            cover.AcceptChanges();

            Assert.False(new CandidateCover(Written(cover)).HasChanges());
        }

        private static MemoryStream Written(CandidateCover cover)
        {
            var stream = new MemoryStream();
            cover.Write(stream);
            stream.Position = 0;
            return stream;
        }
    }
}
