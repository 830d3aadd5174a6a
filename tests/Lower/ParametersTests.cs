/*
 * Checks Parameters loaded from a name/value table. Lookups ignore case and trailing spaces in
 * names, and values are trimmed. The indexer yields a bool, and Replace fills the ${name}
 * placeholders it knows while leaving unknown ones as written.
 */
using System.Data;
using Velvotra.Common;
using Xunit;

namespace Velvotra.Tests.Lower
{
    public class ParametersTests
    {
        [Fact]
        public void LoadsParameterTableAndLooksUpByName()
        {
            var table = new DataTable();
            table.Columns.Add("name", typeof(string));
            table.Columns.Add("value", typeof(string));
            table.Rows.Add("ShowGoToSiteButton ", "Да");
            // This row has the same name differing only in case, and the test expects its "false"
            // not to override the earlier row.
            table.Rows.Add("showgotositebutton", "false");
            table.Rows.Add("UseOne", "1");
            table.Rows.Add("www_Adress", " http://127.0.0.1/ ");

            var parameters = new Parameters();
            parameters.LoadParameters(table);

            Assert.True(parameters["SHOWGOTOSITEBUTTON"]);
            // "1" is not read as true.
            Assert.False(parameters["UseOne"]);
            Assert.False(parameters["Missing"]);
            Assert.Equal("http://127.0.0.1/", parameters.GetValue("www_adress"));
            Assert.Equal(string.Empty, parameters.GetValue("Missing"));
            Assert.Equal("http://127.0.0.1/x ${none}", parameters.Replace("${WWW_ADRESS}x ${none}"));
        }
    }
}
