/*
 * Checks that reloading a CrossEntity with EntitySettings.Update refreshes only records already
 * present, matched by GetId.
 */
using System.Linq;
using Velvotra.Common.WPF.Tools.DataSource;
using Xunit;

namespace Velvotra.Tests.ClientCommon
{
    public class EntitySettingsTests
    {
        private class Row
        {
            public int Id;
        }

        [Fact]
        public void ReloadWithUpdateOnlyRefreshesPresentRecordsAndAddsNone()
        {
            var list = new CrossEntity<Row> { GetId = r => r.Id };
            list.RefreshRange(new[] { new Row { Id = 1 }, new Row { Id = 2 } });
            var fresh = new Row { Id = 1 };

            // Id 1 gets its new source object, id 2 is kept as it was, and id 3 is not added.
            list.ReloadRange(new[] { fresh, new Row { Id = 3 } }, EntitySettings.Update);

            Assert.Equal(new int?[] { 1, 2 }, list.Select(x => x.Id));
            Assert.Same(fresh, list[0].Source);
        }
    }
}
