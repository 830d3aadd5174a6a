/*
 * Checks lots as the client receives them: a LotsData sent through Serializer and back keeps its
 * values, reports no changes until a field is edited, and sorts by number; a second test builds
 * preference text from the static PreferencesGlobalInfo map.
 */
using System.Collections.Generic;
using Velvotra.Messages.Lots;
using Velvotra.Serialization;
using Xunit;

namespace Velvotra.Tests.COMP
{
    public class LotsDataTests
    {
        [Fact]
        public void Lots_come_back_from_the_server_unchanged_sorted_by_number_and_an_edit_marks_them_changed()
        {
            var data = new LotsData { Competition = { Type = 2, Name = "Торги", IsOwner = true } };
            data.Statuses.Add(new LotStatus { Id = 3, Name = "Завершён" });
            data.Lots.Add(new LotInfo { Id = 11, Number = 2, Name = "Второй", Sum = 10.5m, Status = data.Statuses[0], PreferenceId = new[] { 1 } });
            // This lot is added after lot 11 but has Number 1, so LotsSort must put Id 10 first.
            data.Lots.Add(new LotInfo { Id = 10, Number = 1, Name = "Первый" });

            var copy = (LotsData)Serializer.Deserialize(Serializer.Serialize(data));

            Assert.False(copy.HasChanges);
            Assert.Equal(new[] { 10, 11 }, copy.LotsSort.ConvertAll(x => x.Id));
            LotInfo second = copy.Lots.Find(x => x.Id == 11);
            Assert.Equal(new object[] { 10.5m, "Завершён", 1, true }, new object[] { second.Sum, second.Status.Name, second.PreferenceId[0], copy.Competition.IsOwner });
            Assert.Equal(copy.Statuses[0], second.Status);

            second.Summary = "Итоги";
            Assert.True(copy.HasChanges);
        }

        [Fact]
        public void Preference_text_names_only_the_known_preferences_of_the_lot()
        {
            // PreferencesGlobalInfo is static and shared across tests, so it is saved here and
            // restored in finally even when an assert fails.
            var saved = LotInfo.PreferencesGlobalInfo;
            try
            {
                LotInfo.PreferencesGlobalInfo = new Dictionary<int, string> { { 1, "СМП" }, { 2, "УИС" } };
                // Id 5 has no entry in the map and is left out, so ids 1, 5, 2 give the names for
                // 1 and 2 joined by a comma.
                Assert.Equal("СМП, УИС", new LotInfo { PreferenceId = new[] { 1, 5, 2 } }.PreferenceReturnText);
                Assert.Equal(string.Empty, new LotInfo().ConstraintReturnText);
            }
            finally
            {
                LotInfo.PreferencesGlobalInfo = saved;
            }
        }
    }
}
