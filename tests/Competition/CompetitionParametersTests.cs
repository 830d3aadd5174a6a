/*
 * Checks two data helpers. Merging a server reply into the typed CompetitionParametersDS fills
 * typed rows and keeps extra tables. GetDataSetErrorsMessage reports row errors and column errors,
 * and returns an empty string when there are none.
 */
using System.Data;
using Velvotra.Common;
using Velvotra.DataSets;
using Xunit;

namespace Velvotra.Tests.Competition
{
    public class CompetitionParametersTests
    {
        [Fact]
        public void ServerDataMergesIntoTypedCompetitionRow()
        {
            // GetCompetitionInfo's reply: the Competition table plus tables the typed set does not declare.
            DataSet reply = new DataSet();
            DataTable competition = reply.Tables.Add("Competition");
            competition.Columns.Add("Id", typeof(int));
            competition.Columns.Add("Name", typeof(string));
            competition.Columns.Add("ReesterNumber", typeof(string));
            // Competition 7 has no registry number, which is the case where GetReestrNumber must
            // use the row's Id.
            competition.Rows.Add(7, "Поставка", null);
            competition.Rows.Add(8, "Ремонт", "0123-2026");
            // The typed set does not declare this table; Merge adds it instead of dropping it.
            reply.Tables.Add("EnumOKEU");

            CompetitionParametersDS data = new CompetitionParametersDS();
            data.Merge(reply);

            Assert.Equal("Поставка", data.Competition.FindById(7).Name);
            // The null ReesterNumber gives the Id as text, "7". Row 8 returns its own stored
            // number.
            Assert.Equal("7", data.Competition.FindById(7).GetReestrNumber());
            Assert.Equal("0123-2026", data.Competition.FindById(8).GetReestrNumber());
            Assert.True(data.Tables.Contains("EnumOKEU"));
        }

        [Fact]
        public void ErrorsMessageNamesTableRowAndColumnErrors()
        {
            DataSet data = new DataSet();
            DataTable lot = data.Tables.Add("Lot");
            lot.Columns.Add("Lot_Sum", typeof(decimal));
            DataRow row = lot.Rows.Add(1m);
            row.RowError = "нарушено ограничение";
            // The row gets both a row-level error and an error on one column; each must appear in
            // the message in its own format.
            row.SetColumnError("Lot_Sum", "пусто");

            string message = DataUtils.GetDataSetErrorsMessage(data);

            Assert.Contains("Lot: нарушено ограничение", message);
            Assert.Contains("Lot_Sum - пусто", message);
            // A DataSet without errors gives an empty string, not null.
            Assert.Equal(string.Empty, DataUtils.GetDataSetErrorsMessage(new DataSet()));
        }
    }
}
