/*
 * Checks that edits made through PropertyPropWrapper's type descriptor reach the server. A
 * CatalogDS.Properties row is wrapped, one property is set by its display name, and the DataSet
 * passed to UpdateCatalog is inspected. The handler records every request and answers each with
 * null.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Velvotra.Common;
using Velvotra.DataSets;
using Velvotra.Messages;
using Velvotra.Tests.Server;
using Xunit;

namespace Velvotra.Tests.ClientCommon
{
    /// <summary>
    /// Свойство каталога в редакторе свойств (PropertyPropWrapper): правки уходят на сервер через UpdateCatalog.
    /// </summary>
    public class PropertyPropWrapperTests
    {
        /// <summary>
        /// Single throws unless exactly one UpdateCatalog request was recorded; its first argument
        /// is the DataSet that was sent, and the named table is read from it.
        /// </summary>
        private static DataTable Sent(List<ServerRequest> calls, string table) =>
            ((DataSet)calls.Single(c => c.Method == "UpdateCatalog").Arguments[0]).Tables[table];

        [Fact]
        public void Renamed_property_is_sent_to_the_server()
        {
            var row = (CatalogDS.PropertiesRow)new CatalogDS().Properties.Rows.Add(7, "Цвет", "S");
            // AcceptChanges makes the new row Unchanged, so the rename is its only pending change.
            row.AcceptChanges();
            var calls = new List<ServerRequest>();
            var wrapper = PropertyPropWrapper.WrapProperty(row);
            using (new AnsweringServer(r => { calls.Add(r); return null; }))
                TypeDescriptor.GetProperties(wrapper)["Название"].SetValue(wrapper, "Окраска");

            Assert.Equal("Окраска", Sent(calls, "Properties").Rows[0]["Prop_Name"]);
        }

        [Fact]
        public void Changed_choices_are_sent_to_the_server()
        {
            var row = (CatalogDS.PropertiesRow)CatalogCashDS.CatalogDS.Properties.Rows.Add(-47, "Размер", "E");
            row.AcceptChanges();
            var calls = new List<ServerRequest>();
            var wrapper = PropertyPropWrapper.WrapProperty(row);
            using (new AnsweringServer(r => { calls.Add(r); return null; }))
                TypeDescriptor.GetProperties(wrapper)["Значения"].SetValue(wrapper, new[] { "S", "M" });

            // The two values must come back as rows of Properties_Enum, in the order given, read
            // from their Enum_Value column.
            Assert.Equal(new object[] { "S", "M" }, Sent(calls, "Properties_Enum").Rows.Cast<DataRow>().Select(r => r["Enum_Value"]));
        }
    }
}
