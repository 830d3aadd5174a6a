/*
 * Checks report format lookup by name, and that a copied report has its own parameters, so a value
 * set on the copy leaves the source's value null.
 */
using Velvotra.Common;
using Xunit;

namespace Velvotra.Tests.Reports
{
    public class ReportTests
    {
        [Fact]
        public void FormatListFindsFormatByName()
        {
            // UniversalReportForm выбирает формат через List.IndexOf(имя формата).
            Assert.Equal(1, ReportFormat.List.IndexOf("PDF"));
            // An unknown name gives -1 from IndexOf instead of an exception.
            Assert.Equal(-1, ReportFormat.List.IndexOf("NONE"));
            Assert.Equal(".docx", ReportFormat.GetExtensionByName("AWDOCX"));
        }

        [Fact]
        public void CopyKeepsSourceParameterValues()
        {
            var source = new Report(1, "R") { Title = "Отчет" };
            source.Parameters.Add(new ReportParameter("Order_Id", "Заказ", "int"));
            var copy = new Report(source);
            copy.Parameters["Order_Id"].Value = 5;

            Assert.Null(source.Parameters["Order_Id"].Value);
            Assert.True(copy.Parameters["Order_Id"].IsInt);
            Assert.Equal("Отчет", copy.Title);
        }
    }
}
