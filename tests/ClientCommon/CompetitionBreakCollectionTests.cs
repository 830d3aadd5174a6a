/*
 * Checks that CompetitionBreakCollection merges overlapping breaks of the same competition into
 * the stored one. It also checks that the sum of breaks for a lot-closing window counts only
 * breaks of the given competition.
 */
using System;
using Velvotra.Common;
using Xunit;

namespace Velvotra.Tests.ClientCommon
{
    public class CompetitionBreakCollectionTests
    {
        [Fact]
        public void OverlappingBreakWidensTheStoredOneAndExtendsTheLotCloseWindow()
        {
            var day = new DateTime(2026, 1, 10);
            // Break 2 of competition 7 runs from 10:00 to 10:30. This is the object the collection
            // keeps and widens.
            var stored = new CompetitionBreak(2, 7, day.AddHours(10), day.AddHours(10.5), "", true);
            var breaks = new CompetitionBreakCollection();
            breaks.Add(stored);
            breaks.Add(new CompetitionBreak(1, 7, day.AddHours(10.25), day.AddHours(11), "", true));
            // This break belongs to competition 8, so it must not be merged into competition 7's
            // break and must not affect competition 7's sum.
            breaks.Add(new CompetitionBreak(3, 8, day.AddHours(10), day.AddHours(12), "", true));

            // Перерыв 1 не хранится: перерыв 2 расширен до 10:00-11:00.
            Assert.False(breaks.Contains(1));
            Assert.Equal(day.AddHours(11), stored.Finish);

            // Окно закрытия лота 9:50-10:05 задевает перерыв 10:00-11:00 и удлиняется на час; перерыв конкурса 8 не в счёт.
            long sum = breaks.GetLotBreaksSum(7, day.AddHours(9).AddMinutes(50).Ticks, TimeSpan.FromMinutes(15).Ticks);
            Assert.Equal(TimeSpan.FromHours(1).Ticks, sum);

            // Removing the widened break takes away id 2 only; the other competition's break 3
            // stays.
            breaks.Remove(stored);
            Assert.False(breaks.Contains(2));
            Assert.True(breaks.Contains(3));
        }
    }
}
