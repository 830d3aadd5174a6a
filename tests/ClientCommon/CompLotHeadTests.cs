/*
 * Checks which server request building a CompLotHead makes. The handler given to AnsweringServer
 * keeps each request it receives and answers with a DataSet whose Lot_Head and EnumOKEU tables
 * have columns but no rows. The asserts run while the form is still open.
 */
using System.Data;
using Velvotra.Common;
using Velvotra.Messages;
using Velvotra.Tests.Server;
using Xunit;

namespace Velvotra.Tests.ClientCommon
{
    /// <summary>
    /// Требования по лоту (CompLotHead): данные лота берутся с сервера при открытии формы.
    /// </summary>
    public class CompLotHeadTests
    {
        [Fact]
        public void Form_opens_with_the_requirements_of_its_lot_from_the_server()
        {
            var data = new DataSet();
            var head = data.Tables.Add("Lot_Head");
            head.Columns.Add("Lot_Head_Id", typeof(int));
            head.Columns.Add("Parent", typeof(int));
            head.Columns.Add("FieldName", typeof(string));
            head.Columns.Add("Criteria", typeof(bool));
            var okeu = data.Tables.Add("EnumOKEU");
            okeu.Columns.Add("Parent", typeof(int));
            okeu.Columns.Add("RusName", typeof(string));
            ServerRequest call = null;
            using (new AnsweringServer(r => { call = r; return data; }))
            using (new CompLotHead(8, 1))
            {
                // call holds the last request made while the form was built. Only the first
                // constructor argument, 8, is sent; the 1 is not.
                Assert.Equal("GetLotHeadByLot", call.Method);
                Assert.Equal(new object[] { 8 }, call.Arguments);
            }
        }
    }
}
